/*
 * Loads a file through WWW and hands the result to a callback. It first tries the local resource
 * folder; if that fails, it tries the streaming assets ExternalRes folder. When neither loads, it
 * only logs a warning and the callback is never called.
 */
using System.Collections;
using UnityEngine;

public class TFLoadAssets : MonoBehaviour
{
	public delegate void HandleLoadOver (WWW www);

	public static TFLoadAssets instance;
	void Awake()
	{
		instance = this;
	}
		
	public IEnumerator LoadLocalAssetsSD(string filename,HandleLoadOver overevent)
	{
		string localpath = TFAssetsManager.localResUrl + filename ;
		WWW www = new WWW (localpath);  
		yield return www;  
		if (www.error == null)
		{
			overevent(www);
		}
		else
		{
			string filepath = TFAssetsManager.streamingPath + "ExternalRes/" + filename ;
			www = new WWW (filepath);  
			yield return www;  
			if (www.error == null)
			{
				overevent(www);
			}
			else
			{
				Debug.LogWarning("没有找到文件呀" + filepath );
			}
		}

		// The check looks at whichever request ran last. The asset bundle is unloaded with false,
		// keeping assets already taken from it, only after the callback has used it.
		if (www.error == null && www.isDone)
		{
			www.assetBundle.Unload (false);
			www.Dispose();
		}
	}

	public void GetAssetsSD(string filename, HandleLoadOver overevent)
	{
		StartCoroutine(LoadLocalAssetsSD(filename,overevent));
	}
}
