/*
 * Gets hold of the Android activity and passes a UnionPay order number to its Java-side MessagePay
 * method. The Instance property reuses any UnionpayMessage already in the scene and otherwise
 * creates a new GameObject carrying one. The activity is fetched in Start and only on Android. On
 * other platforms it stays null and MessagePay cannot be used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 处理银联交互数据并创建一个回调对象
/// </summary>
public class UnionpayMessage : MonoBehaviour
{
    private static UnionpayMessage instance;
    public static UnionpayMessage Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(UnionpayMessage)) as UnionpayMessage;
                if (instance == null)
                {
                    GameObject obj = new GameObject();
                    instance = obj.AddComponent<UnionpayMessage>();
                }
            }
            return instance;
        }
    }
    
    public static AndroidJavaObject activity;
    private void Start()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            // The current activity is taken from Unity's UnityPlayer Java class.
            activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call<int>("Max", 10, 20);
        }
    }
    
    /// <summary>
    /// Fetches an order number from a fixed test endpoint. If the request reports no error, it
    /// starts payment with the response text.
    /// </summary>
    public IEnumerator TestHttp()///<发送测试链接请求,返回订单号，并开始支付>
    {
        string url = "http://203.0.113.10:8080/sim/gettn";
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            MessagePay(www.text);
        }
    }
    
    public void MessagePay(string tn)
    {
        // Relies on activity having been set by Start on Android.
        activity.Call("MessagePay", tn);
    }
}
