/*
 * Reward-dialog version of the dialog button handler. Each click finds its FunctionReward handler
 * in RewardEventDialog.m_ButtonEvent_List, removes the click effect and calls the handler with
 * this GameObject. It then destroys any open SignInDialogOperation. ShowBtn shows buttons by enum
 * name and greys out the disbtn one when isresult is false.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionRewardEvent : MonoBehaviour {
	
	public FunctionReward functionReward;
	public static TWFunctionClass functionClass;
	
	void Awake()
	{
		// Static, so the last Awake to run sets it. SetBtnDis needs at least one Awake to have
		// run.
		functionClass = new TWFunctionClass();
	}


	
	void OnClick() {
		
		foreach (KeyValuePair<FunctionReward,BtnRewardEventHandel> kv in RewardEventDialog .m_ButtonEvent_List ) {
			
			if (functionReward == kv.Key) {
				
				if (kv.Value != null) {

						if (TWFunctionClass.uiEffectTarget != null) {
							//按钮保存鼠标点击特效
							Destroy (TWFunctionClass.uiEffectTarget);
						}	

					kv.Value (gameObject);
				}
				break;
			}
		}

		//关闭窗口
		if (SignInDialogOperation.Instance != null) {
			// Runs even when no handler was registered for this button.
			Destroy (SignInDialogOperation.Instance.gameObject);
		} 
	}
	/// <summary>
	/// 设置按钮状态
	/// </summary>
	/// <param name="btnname">Btnname.</param>
	/// <param name="delname">Delname.</param>
	public static void ShowBtn(FunctionReward btn,ActionRewardEvent[] action,FunctionReward disbtn,bool isresult)
	{
		for (int i =0; i<action.Length;i++) {
			if(!isresult&&action [i].name==disbtn.ToString())
			{
				
				SetBtnDis(action [i].gameObject);
			}else if(action [i].name == btn.ToString())
			{
				
				action [i].gameObject.SetActive (true);	
			}
		}
	}
	
	private static void SetBtnDis(GameObject btn)
	{
		btn.SetActive (true);
		functionClass.PathChangeSprite (btn.transform,"Background", "yellow_small");
		btn.GetComponent<BoxCollider>().enabled=false;
		
	}
}
