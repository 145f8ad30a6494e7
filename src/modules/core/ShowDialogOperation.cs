/*
 * Connects a dialog window to EventDialog's shared button-handler list: Show appends handlers,
 * FixedBtnMessage closes the window on CloseBtn, and ClearList empties the list.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/*
 * 以刚加载预设目录下窗口来对数据区域进行显示
 */

public class ShowDialogOperation : MonoBehaviour 
{
	private TWFunctionClass functionClass;

	private static Dictionary<string,int> kt;
	
	void Awake()
	{
		functionClass = new TWFunctionClass ();
	}
	public void Show(Dictionary<FunctionButton, BtnEventHandel> btnevent)
	{
		foreach(KeyValuePair<FunctionButton,BtnEventHandel> item in btnevent)
		{
			EventDialog.m_ButtonEvent_List.Add(item.Key, item.Value);	
		}
	}
	
	public void FixedBtnMessage()
	{
		// Reads the button NGUI is currently handling, so this is meant to be called from a button
		// click.
		UIButton trigger = UIButton.current;
		
		string name = trigger.name;
		
		// Only a button named CloseBtn acts; any other name does nothing.
		switch (name) 
		{
		case "CloseBtn":
			//关闭窗口
			functionClass.CloseWindow(gameObject);
			break;
		default:
			break;
		}
	}
	
	//生存事件窗口关闭前的数据清空
	public void ClearList()
	{
		if (EventDialog.m_ButtonEvent_List != null) 
		{
			EventDialog.m_ButtonEvent_List.Clear ();
		}
	}
}
