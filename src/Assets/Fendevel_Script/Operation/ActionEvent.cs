/*
 * Click handler for dialog buttons. Each button carries a FunctionButton value and looks up the
 * handler registered for it in EventDialog.m_ButtonEvent_List. It runs that handler with its own
 * GameObject, then closes the dialog unless it is the sell button. ShowBtn shows or greys out
 * buttons by matching GameObject names to enum names.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionEvent : MonoBehaviour {
	
	public FunctionButton functionButton;
	public static TWFunctionClass functionClass;
	
	void Awake()
	{
		// functionClass is static and reassigned by every instance's Awake. SetBtnDis depends on
		// at least one Awake having run.
		functionClass = new TWFunctionClass();
	}

	void OnClick() {

		foreach (KeyValuePair<FunctionButton,BtnEventHandel> kv in EventDialog .m_ButtonEvent_List ) {
			
			if (functionButton == kv.Key) {
				
				if (kv.Value != null) {
					
					if(functionButton!=FunctionButton.BtnSell)
					{
						if (TWFunctionClass.uiEffectTarget != null) {
							//按钮保存鼠标点击特效
							Destroy (TWFunctionClass.uiEffectTarget);
						}	
					}
					
					kv.Value (gameObject);
				}
				break;
			}
		}

		if (functionButton != FunctionButton.BtnSell) {
			//关闭窗口
			if (DialogOperation.Instance != null) {
				Destroy (DialogOperation.Instance.gameObject);
			} else if (transform.parent.parent.gameObject.name != "UI") {

				Destroy (transform.parent.parent.gameObject);
			}
		}
	}
	/// <summary>
	/// 设置按钮状态
	/// </summary>
	/// <param name="btnname">Btnname.</param>
	/// <param name="delname">Delname.</param>
	public static void ShowBtn(FunctionButton btn,ActionEvent[] action,FunctionButton disbtn,bool isresult)
	{
		for (int i =0; i<action.Length;i++) {
			// When isresult is false, the button named after disbtn is shown greyed with its
			// collider off, so it cannot be clicked. The one named after btn is simply shown.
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
