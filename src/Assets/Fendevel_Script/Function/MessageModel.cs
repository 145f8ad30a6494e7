/*
 * Base MonoBehaviour for panels that talk to the server. WWWHeadquartersMsg posts a form as a
 * coroutine, shows a loading panel, parses the JSON reply and passes it to the virtual
 * HandOutMesssage. That method handles the common result codes, and subclasses override it to add
 * their own handling. The class also provides shared helpers to show a short warning popup, close
 * windows and remove every XXUI-tagged panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LitJson;

public class MessageModel : MonoBehaviour {
 
	TWFunctionClass mesFunction=new TWFunctionClass();


	/// <summary>
	/// 总部 底层 发送请求服务器 信息操作
	/// </summary>

	public IEnumerator WWWHeadquartersMsg(Dictionary<string,string>diction ,string curip,RequestMessageType mesgtype)
	{

		// Two request types run without the loading panel. The same test decides whether the panel
		// is closed on failure.
		if (mesgtype != RequestMessageType.TREASUREHUNT_STARTHUNT&&mesgtype!=RequestMessageType.FIRSTCHARGEOPEN) {
			
						TFNetWorkManager.instance.OpenLoadingPanel ();

				}
		
        WWWForm  form=new WWWForm ();

        // Each dictionary pair becomes one POST form field.
        foreach (KeyValuePair<string,string> kv in diction) {
			form.AddField (kv.Key, kv.Value);
		}

		WWW www=new WWW (curip, form);

		// The coroutine resumes once the request completes, whether it succeeded or failed.
		yield return www;

		if (www.error == null) {





						            // On success the loading panel is closed whatever the request
						            // type.
						            TFNetWorkManager.instance.CloseLoadingPanel ();
 


			// If the body is not valid JSON, JsonMapper.ToObject throws and HandOutMesssage is
			// never reached.
			JsonData mydata = JsonMapper.ToObject (www.text);
			HandOutMesssage (mydata,mesgtype);
}else
{
          
			
			string text="网络连接失败，请检测网络是否开启！";				
			TFTipPanelManager.GetInstance().OpenTipPanel (1,string.Empty, text, null);

			if (mesgtype != RequestMessageType.TREASUREHUNT_STARTHUNT&&mesgtype!=RequestMessageType.FIRSTCHARGEOPEN) {
				
				
				TFNetWorkManager.instance.CloseLoadingPanel ();
				
			}	

		}

		}
		
	

	/// <summary>
	/// 处理信息后的总方法
	/// </summary>
	/// <param name="json">Json.</param>
	/// <param name="mesgtype">Mesgtype.</param>
	public virtual void HandOutMesssage(JsonData json,RequestMessageType mesgtype)
	{

		string errorId=json ["result"].ToString();
	    // Result "1" means success and needs nothing here. "-1" asks the player to log in again,
	    // "6" opens the recharge prompt for too few diamonds, and any other code is shown as its
	    // mapped error text.
	    if(errorId !="1")
		{	if(errorId=="-1")
			{
			TFMainMenuPanel.instance.MissingLoginAgain();
			}else if(errorId=="6")
			{
				EventDelegate.Callback callback=delegate(){
					// Runs for either prompt button. Only the one named Sure removes XXUI panels
					// and opens recharge, plus the PK shop when PKFightOperation.Instance exists.
					UIButton btn=UIButton.current;
					if(btn.name=="Sure")
					{
						DeleteXXUIPanel();
						TFMainMenuPanel.instance.OpenRechargePanel();

						if(PKFightOperation.Instance!=null)
							PKFightOperation.Instance.ShopPanel();
					}
				};
				string word="您的钻石不足";
				string rechargeFirst=	"首次充值，N倍返还，点击【充值】查看奖励" ;
				TFTipPanelManager.GetInstance().OpenTipPanel(2,word, rechargeFirst,callback);
				TFTipPanelManager.GetInstance().SetButtonText("充值","取消");
				TFTipPanelManager.GetInstance().SetSureButtonImage();
			}else{

		    WarnWordsMessage(TFWordWithTableClass.GetInstance().OperateErrorMsg(errorId));


                                            }
		  }

		}

	/// <summary>
	/// 设置提示消息文字
	/// </summary>
	/// <param name="str">String.</param>
public	void  WarnWordsMessage(string str)
	{
		// The popup is placed at this panel's local position. Its DestroyWindow component removes
		// it 1.5 seconds after it starts.
		Vector3 pos=transform.localPosition;
		WindowElementFunction windowElementFunction=new WindowElementFunction();
		DestroyWindow windowOperation=windowElementFunction.DialogWarnWordsWindow(transform,pos);
		string text=str;
		windowOperation.SetLabelText(text);


	}

	/// <summary>
	/// 返回 引导结果 两个按钮 0,1 0 --取消 1 --确定
	/// </summary>
	/// <returns>The result button.</returns>
	public virtual List<GameObject> GuideResultBtn()
	{
		// The default returns an empty list. Subclasses can override it to supply guide buttons.
		List<GameObject> actionList= new List<GameObject>();
	
		return actionList;
	}
     
	/// <summary>
	/// 关闭所有窗口的主方法
	/// </summary>
	/// <param name="target">Target.</param>
	public	void CloseWindow(GameObject target)
	{
		// A null target returns early, so none of the shared cleanup below runs.
		if(target==null)
		{
			return;
		}
		Destroy(target);
		if(TWFunctionClass.uiEffectTarget!=null)
		{
			Destroy (TWFunctionClass.uiEffectTarget);
		}

		DrawPageFunction.pageData.isNumberPage=false;

		//清除资源列表
		TFGameManager.instance.CollectAssets ();

		if(DialogOperation.Instance!=null)
		{
			Destroy(DialogOperation.Instance.gameObject);
		}



	}

	
	
	/// <summary>
	/// 清除监听列表方法
	/// </summary>
	public void ClearDelete(GameObject target)
	{
		// The shared buy listener list is emptied before the window is closed.
		TWFunctionClass.buyPropEvent_List.Clear();		

		CloseWindow(target);
	}

	/// <summary>
	/// 销毁带有XXUI标签的游戏物体
	/// </summary>
	public void DeleteXXUIPanel()
	{
		GameObject[] objs=GameObject.FindGameObjectsWithTag("XXUI");
		for(int i=0;i<objs.Length;i++)
		{
			// Each tagged object goes through a fresh TWFunctionClass's ClearDelete, not through
			// this instance's own method.
			mesFunction.ClearDelete(objs[i]);	
		}
	}
}
