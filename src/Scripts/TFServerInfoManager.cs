/*
 * Fetches the server area list and turns the chosen server into connection URLs. GetInstance finds
 * or creates the one component. InitAllServerArea reads version and platform from a resource,
 * posts a request and, on success, fills lsAllServer and lsLastServer from the JSON reply. It then
 * opens the welcome panel. SetConnectAddress must run after that list is filled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;  
using System;
using LitJson;

[System.Serializable]
public class ServerArea
{
	public int id;
	public string name;
	public string ip;
	public string port;
	public string projectName;
	public string status;
	public string serverarea;

	public ServerArea(int id,string name, string ip, string port, string projectName, string status ,string serverarea)
	{
		this.id = id;
		this.name = name;
		this.ip = ip;
		this.port = port;
		this.projectName = projectName;
		this.status = status;
		this.serverarea = serverarea;
	}
}


public class TFServerAreaManager : MonoBehaviour
{
	private static TFServerAreaManager instance;

	/// <summary>
	/// Reuses an existing component in the scene before creating a new GameObject for one.
	/// </summary>
	public static TFServerAreaManager GetInstance()
	{
		if (null == instance)
		{
			instance = GameObject.FindObjectOfType<TFServerAreaManager>();
			if (null == instance)
			{
				instance = new GameObject("ServerAreaManager").AddComponent<TFServerAreaManager>();
			}
		}
		return instance;
	}

	public void ClearInstance()
	{
		Destroy(this.gameObject);
	}

	//所有区服
	public List<ServerArea> lsAllServer = new List<ServerArea>();
	public List<int> lsLastServer = new List<int>();
	public static int serverId;

	private string curPlatformId;
	private string curAppVersion;
	private string serverAppVersion;

	public void InitAllServerArea()
	{
		GetAppData();
		//设备号 每一个IOS 或者Android的平台初始值clientid都不一样
		int count2 = PlayerPrefs.GetInt("logintimes");
		Dictionary<string, string> dic = new Dictionary<string, string> ();
		// A login count of 0 sends the device's mac address; later logins send the saved username
		// instead. Both send the platform id.
		if(count2 == 0)
		{
			dic["macAddress"] = TFGameManager.macAddress;
			dic["platform"] = curPlatformId;
		}else
		{
			string str_UserName = PlayerPrefs.GetString("username");
			dic["username"] = str_UserName;
			dic["platform"] = curPlatformId;
		}

		TFNetWorkManager.instance.ResultSuccessEvent = delegate {
			AnalyzeServerData();
		};
		TFNetWorkManager.instance.ResultFailEvent = delegate {
			string msg = "网络不给力，请检测网络是否开启。点击【确定】刷新试试！";
			// On failure a tip panel offers to retry the whole request through this same method.
			TFTipPanelManager.GetInstance().OpenTipPanel(1, string.Empty, msg, InitAllServerArea);
		};
		StartCoroutine(TFNetWorkManager.instance.InitPostDataToServer(TFNetWorkManager.areaIpUrl, dic));
	}

	private void GetAppData()
	{
		//读取配置文件 方便每个客户端的包能读出当前版本号和平台ID
		TextAsset rowGameTime = (TextAsset)Resources.Load("AppData") as TextAsset;
		if (null != rowGameTime)
		{
			// The AppData text is expected as version and platform joined by '_'. Any other split
			// count leaves both fields unset.
			string[] strs = rowGameTime.text.Split('_');
			if (strs.Length == 2)
			{
				curAppVersion = strs[0];
				curPlatformId = strs[1];
			}
		}
	}

	private void AnalyzeServerData()
	{
		lsAllServer.Clear();

		serverAppVersion = TFNetWorkManager.instance.jsRootData["testServer"]["version"].ToString();
		// When the reply's test-server version equals the app's version, only the test server is
		// listed; otherwise the full list and the last-used ids are read.
		if(serverAppVersion == curAppVersion)
		{
			JsonData jsserverdata = TFNetWorkManager.instance.jsRootData["testServer"];
			int id = (int)jsserverdata["id"];
			string name = jsserverdata["servername"].ToString();
			string ip = jsserverdata["server_ip"].ToString();
			string port = jsserverdata["fyport"].ToString();
			string projec = jsserverdata["server_info"].ToString();
			string status = jsserverdata["status"].ToString();
			string serverarea = jsserverdata["serverarea"].ToString();
			ServerArea data = new ServerArea(id, name, ip, port, projec, status ,serverarea);
			lsAllServer.Add(data);
		}
		else
		{
			int allserver = TFNetWorkManager.instance.jsRootData["serverList"].Count;
			for(int i=0;i<allserver;i++)
			{
				JsonData jsserverdata = TFNetWorkManager.instance.jsRootData["serverList"][i];
				int id = (int)jsserverdata["id"];
				string name = jsserverdata["servername"].ToString();
				string ip = jsserverdata["server_ip"].ToString();
				string port = jsserverdata["fyport"].ToString();
				string projec = jsserverdata["server_info"].ToString();
				string status = jsserverdata["status"].ToString();
				string serverarea = jsserverdata["serverarea"].ToString();
				ServerArea data = new ServerArea(id, name, ip, port, projec, status ,serverarea);
				lsAllServer.Add(data);
			}

			int lastserver = TFNetWorkManager.instance.jsRootData["lastServerIdList"].Count;
			for (int i = 0; i < lastserver; i++)
			{
				int id = (int)TFNetWorkManager.instance.jsRootData["lastServerIdList"][i];
				// allserver equals lsAllServer's count here because the list was cleared first.
				// Ids not in the list are dropped, and Contains skips ids already recorded in
				// lsLastServer.
				for (int j = 0; j < allserver; j++)
				{
					if (id == lsAllServer[j].id) 
					{
						if (!lsLastServer.Contains(id))
						{
							lsLastServer.Add(id);
							break;
						}
					}
				}
			}
		}

		TFGameManager.instance.OpenWelcomePanel();
		TFLoadDataManage.instance.PlayMusic(0);
	}

	public void SetConnectAddress()
	{
		int curserverid = PlayerPrefs.GetInt("serverid");
		// Raises a saved id below 1 to 1; for example 0 becomes 1, while 3 stays 3.
		curserverid = Mathf.Clamp(curserverid,1,curserverid);
		// The saved id is a 1-based position in lsAllServer, not a ServerArea.id. Saved id 2 reads
		// lsAllServer[1], and serverId takes that entry's id.
		string ip = lsAllServer[curserverid-1].ip + ":" +  lsAllServer[curserverid-1].port +"/"+ lsAllServer[curserverid-1].projectName + "/";
		TFNetWorkManager.serverIp = "http://" + ip;
		TFNetWorkManager.tryPlayUrl = TFNetWorkManager.serverIp + "login/operator.do";
		TFNetWorkManager.loginUrl = TFNetWorkManager.serverIp + "login/operator.do";   //登陆url
		// Registration is built from rootUrl, not from the selected server.
		TFNetWorkManager.registerUrl = TFNetWorkManager.rootUrl + "registerUser/operator.do" ;  //注册url
		serverId = lsAllServer[curserverid - 1].id;
	}
}
