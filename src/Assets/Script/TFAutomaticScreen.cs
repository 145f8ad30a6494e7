using System;
using UnityEngine;

/// <summary>
/// TF automatic screen.
/// 自适应屏幕调整工具
/// </summary>
public class TFAutomaticScreen : MonoBehaviour {
	
	public float ManualWidth = 960;  //宽度
	public float ManualHeight = 640;  //高度

	
	void Start () {
		
	}
	  
	void Awake()
	{ 
		SetCameraSize(); 
	}
	
	/// <summary>
	/// Sets the size of the camera.
	/// </summary>
	private void SetCameraSize()
	{ 
		UIRoot root = gameObject.GetComponent<UIRoot>();
		if (root != null) 
		{ 
			if ((System.Convert.ToSingle(Screen.height) / Screen.width) > (System.Convert.ToSingle(ManualHeight) / ManualWidth)) 
			{
				root.manualHeight = Mathf.RoundToInt((System.Convert.ToSingle(ManualWidth) / Screen.width) * Screen.height);
			} else {
				root.manualHeight = (int)ManualHeight;
			} 
		} 
	} 

}
