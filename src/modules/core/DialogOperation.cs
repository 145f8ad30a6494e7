/*
 * Drives a popup dialog built from NGUI widgets. Awake registers the component as the static
 * Instance, empties the shared EventDialog handler list, hides the ActionEvent buttons found under
 * it and caches the button parent and background sprite. Show then registers caller handlers and
 * reveals their buttons, SetAnchorHeight fills the text labels and resizes the background to fit,
 * and SetPosition or SetDialogPosition place the window. Update closes the window on a left click,
 * except while input is blocked with handlers registered, or when a non-closable window's own
 * button was hit. Attribute text is split on 'β' into description and annotation parts, which
 * ResultIntroduce and SetAttributeLabel lay out line by line so the two columns stay level.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DialogOperation : MonoBehaviour
{
	/// <summary>
	/// Collected once in Awake; Update compares raycast hit names against these, so only these
	/// buttons can keep a non-closable window open.
	/// </summary>
	private ActionEvent[] action = null;	//按鈕組腳本集合
	private Transform buttonsTarget = null;	//按鈕父物體
	private UISprite btnBackGround = null;
	private UISprite spriteTarget = null;		// 窗口精灵

	private TWFunctionClass functionClass = null;	//方法类
	
	private UILabel labelTextTarget = null;	// 内容

	private UILabel labelDescText = null;
	
	/// <summary>
	/// Built by ResultIntroduce from the odd-numbered 'β' segments and read line by line by
	/// SetAttributeLabel.
	/// </summary>
	private string introduce; // 属性标注信息
	
	/// <summary>
	/// Built from the even-numbered 'β' segments with +=, so it keeps text added by earlier calls
	/// for the life of the component.
	/// </summary>
	private string desc; // 获取的说明信息
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so callers must check for null once the dialog is
	/// gone.
	/// </summary>
	public static DialogOperation Instance;	//自身实例

	/// <summary>
	/// True lets any left click close the window; Show sets it false so that clicks on the dialog
	/// buttons are ignored by Update.
	/// </summary>
	public bool isInputClose;					//是否开启点击任意位置关闭窗口
	void OnDestroy()
	{
		Instance = null;
	}

	void Awake()
	{
		// The list is static and shared, so handlers left by a previous dialog are dropped before
		// this one can block input in Update.
		EventDialog.m_ButtonEvent_List.Clear();
		Instance = this;
		functionClass = new TWFunctionClass ();
		isInputClose = true; //默认开启点击任意位置关闭窗口
		// GetComponentsInChildren skips inactive objects by default, so only buttons active at
		// this moment are collected and hidden.
		action = transform.GetComponentsInChildren<ActionEvent> ();	//获取所有按钮的组件事件
		if(action != null)	//控件全部隐藏
		{
			for(int i=0;i<action.Length;i++)
			{
				action[i].gameObject.SetActive(false);
			}
		}
		// Init needs children named "ButtonS" and "Sprite"; a missing "Sprite" makes Find return
		// null and GetComponent throw.
		Init();
	}
	private void Init()
	{
		buttonsTarget = transform.Find("ButtonS");	//窗口按钮父物体
		spriteTarget = transform.Find("Sprite").GetComponent<UISprite>();	//窗口背景框
		
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		panel.alpha = 1.0f;
		functionClass.DestoryRigibody(gameObject);
	}


	//推荐系统显示接口
	public void Show(bool result,FunctionButton btn,Dictionary<FunctionButton,BtnEventHandel> btnevent)
	{
		// Each handler is registered in the shared list, and ShowBtn gets the whole button array
		// to reveal the button for that key; btn and result are passed through unchanged.
		foreach(KeyValuePair<FunctionButton,BtnEventHandel> item in btnevent)
		{
			EventDialog.m_ButtonEvent_List.Add(item.Key, item.Value);
			ActionEvent.ShowBtn(item.Key,action,btn,result);
		}

		isInputClose = false;	//设置为点击框外部关闭窗口不成立的状态
	}


	/// <summary>
	/// 提示窗口关闭监听
	/// </summary>
	// 【框外点击关闭窗口监听】
	void Update()
	{
		if (Input.GetMouseButtonDown(0)) 
		{
			//判读是否数据加载时阻断用户输入
			if(WindowElementFunction.IsDeleteDialg() && EventDialog.m_ButtonEvent_List.Count != 0)
			{
				return;
			}
			else
			{
				if( isInputClose == false)	//用于判断当前窗口是否为带按钮确定关闭的特殊窗口
				{
					// The ray comes from the NGUI camera handling the current event; a hit whose
					// name matches a button keeps the window open, and a miss or any other hit
					// falls through to close it.
					Ray ray = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
					
					RaycastHit hit = new RaycastHit ();
					
					if(Physics.Raycast(ray,out hit))
					{
						for (int i = 0; i < action.Length; i++) {
							if (hit.transform.name == action [i].name) {
								return;
							}
						}
					}
				}
				// Reached by every left click not returned above, which includes every click when
				// isInputClose is true.
				functionClass.CloseWindow(gameObject);	//是否成功都关闭
			}
		}
	}
	

	/// <summary>
	/// 按钮窗口调整
	/// </summary>
	/// <param name="result">Result.</param>
	/// <param name="isbtn">If set to <c>true</c> isbtn.</param>
	///  <param name="straccommodate">数量。</param>
	///  <param name="text">文本数据。</param>
	public void SetAnchorHeight (bool result,bool isbtn, int straccommodate, string text)
	{
		// Null text leaves all labels and sizes unchanged.
		if(text == null)
		{
			return ;
		}
		//背景坐标变化
		int labelWidth = 0; //说明标签宽度
		int height = 0;		//精灵高度
		// result false selects the attribute layout, filling "LabelDesc" and "LabelIntroduce"
		// through ResultIntroduce; result true puts the whole text into "TextMessage".
		if(result == false)	//激发点关闭的提示(属性说明)
		{
			GameObject objDescLabel = transform.Find("LabelDesc").gameObject;
			objDescLabel.SetActive(true);
			labelDescText = objDescLabel.GetComponent<UILabel>();

			GameObject obj = transform.Find("LabelIntroduce").gameObject;
			obj.SetActive(true);
			labelTextTarget = obj.GetComponent<UILabel>();

			ResultIntroduce(text);

			// Rendered label height plus one extra line (font size plus line spacing) as padding.
			height = labelDescText.height + labelDescText.fontSize + labelDescText.spacingY;
			int strconvert = 0;
			string[] strone = (desc ?? string.Empty).Split('\n');
			for(int i=0;i<strone.Length;i++)
			{
				if(strconvert < JudgeStrLength(strone[i]))
				{
					strconvert = JudgeStrLength(strone[i]);
				}
			}
		
			// Width follows the longest description line as counted by JudgeStrLength: 6 counted
			// characters give 130 + 20 * 6 = 250, and above 10 the label's own width plus 130 is
			// used.
			if(strconvert > 10)
			{
				labelWidth = labelDescText.width + 130;
			}
			else
			{
				labelWidth = 130 + 20 * strconvert;
			}

			
			// Without buttons the background gets 10 extra width, no button row, and the button
			// placement below is skipped.
			if(isbtn == false)
			{
				spriteTarget.SetDimensions(labelWidth + 10,height);
				return ;
			}

		}
		else
		{
			GameObject obj = transform.Find("TextMessage").gameObject;
			obj.SetActive(true);
			labelTextTarget = obj.GetComponent<UILabel>();

			labelTextTarget.text = text;
			height = labelTextTarget.height + labelTextTarget.fontSize + labelTextTarget.spacingY;
			labelWidth = labelTextTarget.width + 20;
		}

		// 0 or 1 button clamps the width and adds 80 height for the button row, 2 buttons force
		// width 370, and 3 or more leave the background size as it was.
		ActionEvent[] btnCount = buttonsTarget.GetComponentsInChildren<ActionEvent>();
		if(btnCount.Length==1 || btnCount.Length==0)
		{

			// The break limits this to the first button, which is centred at y -13.
			for(int i=0;i<btnCount.Length;i++)
			{
				btnCount[i].transform.localPosition = new Vector3(0,-13,0);
				break;
			}

			// Example: a width of 180 becomes 250 and 400 becomes 370.
			if(labelWidth < 250)
			{
				labelWidth = 250;
			}
			else if(labelWidth > 370)
			{
				labelWidth = 370;
			}
			spriteTarget.SetDimensions(labelWidth,height+80);
		}
		else if(btnCount.Length==2)
		{
			spriteTarget.SetDimensions(370,height + 80);
		}

		// The row moves down by height minus 20 from its current y and is centred on the sprite
		// width; being relative, each call shifts it again.
		if(btnCount.Length > 0)
		{
			height-=20;
			buttonsTarget.localPosition = new Vector3(spriteTarget.width / 2 , buttonsTarget.localPosition.y-height,-8);
		}

	}

	/// <summary>
	/// 	返回有效内容的长度
	/// </summary>
	/// <returns>The chanese char.</returns>
	/// <param name="str">The string.</param>
	// 有效文本长度	 中文数量
	public int JudgeChaneseChar(string str)
	{
		// Counts only characters equal to code 65306; a null str throws.
		int back = 0;
		for (int i = 0; i < str.Length; i++) 
		{
			if(str[i] == 65306)
			{
				back++;
			}
		}
		return back;
	}

	/// <summary>
	/// 返回有效内容的长度
	/// </summary>
	/// <returns>The string length.</returns>
	/// <param name="str">The string.</param>
	// 有效文本长度
	private int JudgeStrLength(string str)
	{
		// Splitting on '[' and ']' leaves text outside brackets at even indices; "a1[2]3" gives
		// segments "a1", "2", "3", so 2 + 1 = 3, minus TheNumber over the whole string (3 / 2 =
		// 1), returning 2.
		string[] strStore1 = str.Split(new char[]{'[',']'}); //方括号以内的不用处理掉
		int strLength = 0;
		for(int i = 0; i < strStore1.Length; i++)
		{
			if(i % 2 == 0)
			{
				strLength += strStore1[i].Length;	//字符长度获取
			}
		}
		strLength -= TheNumber(str);
		return strLength;
	}


	/// <summary>
	///  计算空字符的长度
	/// </summary>
	/// <returns>
	///  空字符的长度
	/// </returns>
	/// <param name='str'>
	/// 判断字符串
	/// </param>
	private int NullCharLength(string str)		
	{
		int back = 0;
		for(int i = 0; i < str.Length; i++)
		{
			if(str[i] == ' ')
			{
				back++;
			}
		}
		
		// Spaces count in groups of four, rounded so 3 spaces give 1, 2 give 0 and 7 give 2.
		return ((back + 1) / 4);	// +1 求余数等于零
	}

	/// <summary>
	///  计算数字的文本字符长度，进行效果处理
	/// </summary>
	/// <returns>The number.</returns>
	//	计算所有数字的文本字符长度
	private int TheNumber(string str)
	{
		int backnum = 0;
		for(int i = 0; i < str.Length; i++)
		{
			if((str[i] <= '9' && str[i] >= '0') || str[i] == '%' || str[i] == '(' || str[i] == ')' || str[i] == '/')
			{
				backnum += 1;
			}
		}
		// Digits and % ( ) / count as half a character each, rounded down: "12%" gives 3 / 2 = 1.
		return backnum/2;
	}

	/// <summary>
	/// 		判断内容处理
	/// </summary>
	/// <param name="str">String.</param>
	public void ResultIntroduce(string str)		//标注信息赋值 文本内容
	{
		// Empty or null input leaves desc, introduce and both labels untouched.
		if(str == null || str == string.Empty)
		{
			return ;
		}

		
		int labelHeight = 0;
		int height = 0;
		
		// "Atk\nDefβ10\n5" splits into "Atk\nDef" for desc and "10\n5" for introduce.
		string[] strStore1 = str.Split('β');

		for(int i=0;i<strStore1.Length;i++)
		{
			if(i%2 == 0)
			{
				desc += strStore1[i];
			}
			else
			{
				introduce += strStore1[i];
			}
		}

		string[] strStore = desc.Split('\n');
		
		for(int i=0;i<strStore.Length;i++)
		{
			if(i == 0)
			{
				labelDescText.text += strStore[i];
				
				SetAttributeLabel(0,0);
			}
			else
			{
				labelDescText.text += "\n" + strStore[i];
			}
			// Lines the label grew by after appending description line i, so annotation line i+1
			// is pushed down that far; growth from 0 to 60 with fontSize 26 and spacingY 4 gives
			// 2.
			height = (labelDescText.height - labelHeight) / (labelDescText.fontSize + labelDescText.spacingY);
			SetAttributeLabel(i+1,height);

			labelHeight = labelDescText.height;
		}
	}
	private void SetAttributeLabel(int number,int height)
	{
		if((introduce == null || introduce == string.Empty))
		{
			return;
		}
		string[] strs = introduce.Split('\n');
		for(int i=0;i<strs.Length;i++)
		{
			if(number == i)
			{
				if(i == 0)
				{
					labelTextTarget.text += strs[i];
				}
				else
				{
					string kt = null;
					if(height < 2)
					{
						kt = "\n";
					}
					else
					{
						for(int j = 0; j < height; j++)
						{
							kt += "\n";
						}
					}
					labelTextTarget.text += kt + strs[i];
				}
				break;
			}
		}
	}
	/// <summary>
	/// 提示奖励时,文本问题处理
	/// </summary>
	/// <param name="text"></param>
	public void WarnMessageLabel(string text)
	{
		int id = 1;	//处理样式，修改父级
		labelTextTarget =  functionClass.PathChangeLabelText(transform,"LabelMessage",text);
		// Shrinks the background by 20, then puts "LabelMessage" at y equal to 110 minus the new
		// height: 300 becomes 280 and the label sits at -170.
		spriteTarget.SetDimensions (spriteTarget.width, spriteTarget.height-id*20);
		float x = spriteTarget.height - 110;			//确保文本不会超出窗口边框
		labelTextTarget.transform.localPosition = new Vector3 (spriteTarget.width / 2, -x, 0);
		labelTextTarget.gameObject.SetActive(true);
	}
	/// <summary>
	/// 为了wheel窗口可以动态变化
	/// </summary>
	public void SetDialogPosition()
	{
		Transform sprite = transform.Find ("Sprite");
		if(sprite != null)
		{
			UISprite sprites = sprite.gameObject.GetComponent<UISprite>();
			// Shifts left by half the background width relative to the current position, so each
			// call moves it again.
			transform.localPosition = new Vector3(transform.localPosition.x - sprites.width/2,transform.localPosition.y,transform.localPosition.z);
		}
	}
	/// <summary>
	/// 设置弹窗位置
	/// </summary>
	public void SetPosition(Transform root)
	{
		Transform sprite = transform.Find ("Sprite");

		// Dividing the root's world position by the menu panel scale gives local coordinates; the
		// dialog starts 80 below that point.
		Vector3 pos = root.position / TFMainMenuPanel.instance.scale;

		transform.localPosition = new Vector3 (pos.x, pos.y - 80f, pos.z);

		if(sprite != null)
		{
			UISprite sprites = sprite.gameObject.GetComponent<UISprite>();
			// Right edge past x 480 flips the dialog to the left of the root.
			if(sprites.width + transform.localPosition.x > 480)
			{
				transform.localPosition = new Vector3(transform.localPosition.x - sprites.width,transform.localPosition.y,pos.z);
			}
			
			// A dialog more than 80 below the origin whose height would reach past 320 below it is
			// raised by its own height.
			if(transform.localPosition.y + 80 < 0)
			{
				if(Mathf.Abs(transform.localPosition.y + 80) + sprites.height > 320)
				{
					Vector3 vec = new Vector3(transform.localPosition.x, transform.localPosition.y + sprites.height,pos.z);
					transform.localPosition = vec;
				}
			}

			// Roots at y 50 or below with a tall background are raised by height minus 320, then
			// pulled back so the window stays within the 320 limit.
			if(pos.y <= 50 && pos.y + sprites.height >= 320 )//High than the 2 threshold
			{
				Vector3 vec = new Vector3(transform.localPosition.x, transform.localPosition.y + (sprites.height - 320) ,pos.z);
				transform.localPosition = vec;

				if(transform.localPosition.y + sprites.height > 320)
				{
					float temp =  sprites.height - transform.localPosition.y;
					transform.localPosition = new Vector3(vec.x, transform.localPosition.y - temp + 20,vec.z);
					if(transform.localPosition.y < 0)
					{
						if(Mathf.Abs(transform.localPosition.y) + sprites.height > 320)
						{
							transform.localPosition = new Vector3(vec.x, 320 - sprites.height +10,vec.z);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// 用于改变弹窗按钮类型 例如 ：右侧按钮切换成取消
	/// </summary>
	/// <param name="right">右侧按钮字符串</param>
	/// <param name="center">中间</param>
	/// <param name="left">左侧</param>
	public void SetButtonLabelType(string right,string center,string left)
	{
		// An empty string leaves that button's label as it is; null differs from string.Empty and
		// is passed on to PathChangeLabelText.
		if(right!=string.Empty)
		{
			functionClass.PathChangeLabelText(transform,"ButtonS/BtnOtherRight/Label",right);
		}
		if(center!=string.Empty)
		{
			functionClass.PathChangeLabelText(transform,"ButtonS/BtnOtherCenter/Label",center);
		}
		if(left!=string.Empty)
		{
			functionClass.PathChangeLabelText(transform,"ButtonS/BtnOtherLeft/Label",left);
		}
	}
}
