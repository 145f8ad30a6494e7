/*
 * Sends requests to a game server through Unity WWW coroutines, showing a loading panel while each
 * one is in flight, then parses the JSON reply's "result" field and fires the caller-assigned
 * handler delegates. Awake stores the singleton and builds the bootstrap URLs, and GetNetRayId
 * must run after serverIp is set so that each endpoint URL carries the session id. Callers assign
 * the handlers before starting a coroutine, and both coroutines clear all three afterwards, so a
 * handler set applies to one request only. jsRootData and GetResult keep the last parsed reply for
 * handlers to read.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class TFNetWorkManager : MonoBehaviour 
{
	public delegate void ServerResultHandler();

	public static string assetsUrl = ""; //游戏初始化资源地址
	public static string areaIpUrl = "";//存放服务器信息 动态服


	public static TFNetWorkManager instance;

	public static string rootUrl = "http://203.0.113.10:8080/tongji/";
	public JsonData jsRootData;

	public ServerResultHandler ResultSuccessEvent;
	public ServerResultHandler ResultFailEvent;
	public ServerResultHandler ResultSendEvent;

	public static string serverIp;
	public static string netRayId;
	public static string tryPlayUrl;    //试玩url
	public static string loginUrl;      //登陆url
	public static string registerUrl;   //注册url

	public static string towerUrl;        //塔url
	public static string levelUrl;        //关卡url
	public static string shopUrl;         //商店url
	public static string modiftyUrl;      //修改url
	public static string vipUrl;          //vipurl
	public static string autoBuyUrl;      //自动购买url
	public static string backUrl;         //意见反馈url
	public static string equipUrl;        //装备url
	public static string nameUrl;         //修改名字url
	public static string goFightUrl;      //出战url
	public static string pkFightUrl;      //演示战斗url


	private GameObject RequestPanel;
	private GameObject pfbRequestPanel;

	void Awake()
	{
		instance = this;
		assetsUrl  = rootUrl + "requestResource/operator.do";
		areaIpUrl  = rootUrl + "serverInfo/operator.do";

		// The prefab is loaded once here; OpenLoadingPanel instantiates copies of it.
		pfbRequestPanel = TFGameTool.LoadUIObject("RequestPanel");
	}

	public void GetNetRayId(JsonData jsdata)
	{
		// The session token is appended after a semicolon in the path, so serverIp plus
		// "tower/operator.do;jsessionid=abc" is the tower URL when the reply's jsessionid is
		// "abc".
		netRayId = "jsessionid=" + jsdata["jsessionid"].ToString();
		towerUrl = serverIp + "tower/operator.do;" + netRayId;
		levelUrl = serverIp + "guanqia/operator.do;" + netRayId;
		shopUrl = serverIp + "shop/operator.do;" + netRayId;;
		modiftyUrl = serverIp + "modifyPassword/operator.do;" + netRayId;
		vipUrl = serverIp + "vip/operator.do;" + netRayId;
		autoBuyUrl = serverIp + "autoBuy/operator.do;" + netRayId;
		backUrl = serverIp + "feedBack/operator.do;" + netRayId;
		equipUrl = serverIp + "equip/operator.do;" + netRayId;
		goFightUrl = serverIp + "battleArray/operator.do;" + netRayId;
		pkFightUrl = serverIp + "battleDemo/operator.do;" + netRayId;
	}


	private string getresult;

	public string GetResult
	{
		set {getresult = value; }
		get {return getresult; }
	}

	/// <summary>
	/// A null dicdata sends a plain GET. Only a result of "1" fires a handler (the success one).
	/// Any other result fires nothing, and the fail handler runs only on a network error.
	/// </summary>
	public IEnumerator InitPostDataToServer(string url, Dictionary<string,string> dicdata)
	{
		OpenLoadingPanel();
		WWW www = null;
		if(null!=dicdata)
		{
			WWWForm wform = new WWWForm();
			foreach(KeyValuePair<string,string> item in dicdata)
			{
				wform.AddField(item.Key,item.Value);
			}
			www = new WWW(url,wform);
		}
		else
		{
			www = new WWW(url);
		}
		yield return www;
		CloseLoadingPanel();
		if (www.error == null)
		{
			jsRootData = JsonMapper.ToObject(www.text);
			GetResult = jsRootData["result"].ToString();
			if(GetResult == "1")
			{
				if(null != ResultSuccessEvent)
				{
					ResultSuccessEvent();
				}
			}
		}
		else
		{
			if(null != ResultFailEvent)
			{
				ResultFailEvent();
			}
			Debug.Log(www.error);
		}
		ClearDelegate();
	}

	/// <summary>
	/// ResultSendEvent runs for every parsed reply before the outcome is checked. A result of "1"
	/// fires success, "-1" asks the main menu to log in again, and anything else fires fail. A
	/// network error shows a tip panel instead of the fail handler.
	/// </summary>
	public IEnumerator PostDataToServer(string url, Dictionary<string,string> dicdata)
	{
		OpenLoadingPanel();

		WWW www = null;

		if(null!=dicdata)
		{
			WWWForm wform = new WWWForm();
			foreach(KeyValuePair<string,string> item in dicdata)
			{
				wform.AddField(item.Key,item.Value);
			}
			www = new WWW(url,wform);
		}
		else
		{
			www = new WWW(url);
		}
		yield return www;

		CloseLoadingPanel();

		if (www.error == null)
		{
			jsRootData = JsonMapper.ToObject(www.text);
			GetResult = jsRootData["result"].ToString();
			if (null != ResultSendEvent)
			{
				ResultSendEvent();
			}

			if(GetResult == "1")
			{
				if(null != ResultSuccessEvent)
				{
					ResultSuccessEvent();
				}
			}
			else if(GetResult=="-1")
			{
				TFMainMenuPanel.instance.MissingLoginAgain();
			}else
			{
				if(null != ResultFailEvent)
				{
					ResultFailEvent();
				}
			}
		}
		else
		{
			string str = "网络连接失败，请检测网络是否开启！";
			TFTipPanelManager.GetInstance().OpenTipPanel(1, string.Empty, str, null);
			Debug.Log(www.error);
		}
		//每次请求 都清空委托
		ClearDelegate();
	}

	/// <summary>
	/// Subtracting a delegate from itself removes its whole invocation list and leaves null, so
	/// each loop ends after one pass.
	/// </summary>
	public void ClearDelegate()
	{
		while (null != ResultSuccessEvent)
		{
			ResultSuccessEvent -= ResultSuccessEvent;
		}
		while (null != ResultFailEvent)
		{
			ResultFailEvent -= ResultFailEvent;
		}
		while (null != ResultSendEvent)
		{
			ResultSendEvent -= ResultSendEvent;
		}
	}

	public void OpenLoadingPanel()
	{
		// Unity's null check treats a destroyed object as null, so after CloseLoadingPanel a fresh
		// panel is created, and at most one exists at a time.
		if (null == RequestPanel)
		{
			RequestPanel = TFGameTool.InstantiateUIObject(pfbRequestPanel);
		}
	}

	public void CloseLoadingPanel()
	{
		if (null != RequestPanel)
		{
			Destroy(RequestPanel);
		}
	}
}
