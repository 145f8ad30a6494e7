/*
 * Holds the static table mapping each FunctionButton to its click handler, which panels fill and
 * ActionEvent reads, plus a lazily created instance.
 */
using UnityEngine;
using System.Collections.Generic;


public class EventDialog {

	//事件字典集合
	public static   Dictionary<FunctionButton,BtnEventHandel> m_ButtonEvent_List=new Dictionary<FunctionButton, BtnEventHandel>();
	
	private static EventDialog instance;
	/// <summary>
	/// 伪单例模式
	/// </summary>
	/// <value>The get instance.</value>
	public static EventDialog GetInstance
	{
		get{
			if (instance==null) {
				instance=new EventDialog();
			}
			return instance;
		}

	}
}
