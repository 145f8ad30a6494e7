/*
 * Provides shared Unity and NGUI helpers for the game's screens. They load prefabs from Resources
 * and parent them under a common UI root, set label text, sprites and textures on children found
 * by path, and fill progress bars. They also split delimited config strings and open item tooltip
 * and purchase dialogs. Instances hold no state of their own: the UI root, the latest window, the
 * reusable selection effects and the prompt animation are static fields, so every new instance
 * reads and replaces the same objects. Each successful instantiation through AddObjReturn first
 * destroys the active guide window.
 */
using UnityEngine;
using System.Collections.Generic;
public class TWFunctionClass
{
	public delegate void ClosePanelHandl();
	public delegate void BuyPropHandl();//b币购买响应
	/// <summary>
	/// 关闭窗口响应
	/// </summary>
	public static ClosePanelHandl closePanelEvent;

	/// <summary>
	/// Default parent for AddUIWindow(path, name), PromptSpriteElement and AudioTarget. It must be
	/// set first, because AddObjReturn and AddObj create nothing when the parent is null.
	/// </summary>
	public static Transform uiParent;//UI用的根节点
	public static GameObject DialogTarget;//弹出窗口
	public static GameObject promptDialogTarget;//弹出提示窗口
	/// <summary>
	/// Both AddUIWindow overloads overwrite this with the window they just created, so it only ever
	/// refers to the most recent one.
	/// </summary>
	public static GameObject UIDialogTarget;//UI响应窗口
	/// <summary>
	/// The single selection effect that EffectTarget creates once and then moves between targets;
	/// CloseWindow destroys it.
	/// </summary>
	public static GameObject uiEffectTarget;//UI特效窗口
	/// <summary>
	/// Kept apart from uiEffectTarget and managed the same way by SelectHeroEffect, but CloseWindow
	/// does not touch it.
	/// </summary>
	public static GameObject uiHeroEffect;//英雄界面特效
	/// <summary>
	/// UIEffectObj loads the Effect prefab itself only while this field is null.
	/// </summary>
	public static GameObject effectPrefab;//UI通用特效
	/// <summary>
	/// Holds the one live prompt; PromptSpriteElement destroys the previous prompt before creating
	/// the next.
	/// </summary>
	public static GameObject promptAnimation;//提示动画
	/// <summary>
	/// Caches the loaded audio prefab, not a scene instance; AudioTarget instantiates a fresh copy
	/// from it on each call.
	/// </summary>
	public static GameObject audioTarget;//音效

	/// <summary>
	/// b币购买响应
	/// </summary>
	public static List<BuyPropHandl> buyPropEvent_List = new List<BuyPropHandl>();

	/// <summary>
	/// 响应关闭所有UI功能界面功能（目前用于黑色水晶传送）
	/// </summary>
	public static void ClosePanelMessageEvent(ClosePanelHandl handl)
	{
		// Plain assignment replaces any earlier handler instead of adding to it, so only the last
		// registered handler is kept.
		closePanelEvent = handl;
	}

	//获取UI对象
	public GameObject AddUIWindow(string path, string windowName)
	{		
		// Returns null when the path loads nothing or the asset is not a GameObject, leaving
		// UIDialogTarget unchanged.
		GameObject obj = Resources.Load(path) as GameObject;
		if (obj == null)
		{
			return null;
		}
		// The copy goes under uiParent at local origin with unit scale. If uiParent is null,
		// AddObjReturn returns null and that null is stored in UIDialogTarget.
		obj = AddObjReturn(uiParent, obj, Vector3.zero, windowName);
		UIDialogTarget = obj;
		return obj;
	}
	
	//获取UI对象
	public GameObject AddUIWindow(string path, Transform parent, Vector3 postion, string name)
	{
		GameObject obj = Resources.Load(path) as GameObject;
		if (obj == null)
		{
			return null;
		}
		obj = AddObjReturn(parent, obj, postion, name);
		UIDialogTarget = obj;
		return obj;
	}
	
	//关闭窗口
	public void CloseWindow(GameObject target)
	{
		// A null target skips all cleanup, including the selection effect and the open dialog.
		if (target == null)
			return;
		if (uiEffectTarget != null)
		{
			// The static field is not cleared here. After Unity finishes destroying the object it
			// compares equal to null, which lets EffectTarget create a new effect later.
			GameObject.Destroy(uiEffectTarget);
		}
		DrawPageFunction.pageData.isNumberPage = false;
		GameObject.Destroy(target);
		TFGameManager.instance.CollectAssets();

		//立即销毁对话框
		if (DialogOperation.Instance != null)
		{
			GameObject.Destroy(DialogOperation.Instance.gameObject);
		}
	}
	
	public void ClearDelete(GameObject target)
	{
		// Empties the shared buy handler list before the window closes, so the next window starts
		// with no registered handlers.
		buyPropEvent_List.Clear();
		CloseWindow(target);
	}

	//添加一个对象并返回
	public GameObject AddObjReturn(Transform parent, GameObject target, Vector3 postion, string name)
	{
		if (target == null || parent == null)
			return null;
		// Runs only after both null checks pass, so each object actually instantiated here removes
		// any open guide window.
		if (GuideFunction.Instance.GuideWindow != null)
		{
			UnityEngine.GameObject.Destroy(GuideFunction.Instance.GuideWindow);
		}
		GameObject obj = GameObject.Instantiate(target) as GameObject;
		// Setting transform.parent keeps the world position, so local position and scale are reset
		// afterwards to place the copy relative to its new parent.
		obj.transform.parent = parent;
		obj.name = name;
		obj.transform.localPosition = postion;
		obj.transform.localScale = Vector3.one;
		// Forces the copy active even if the prefab was saved inactive.
		if (!obj.activeSelf)
		{
			obj.SetActive(true);
		}
		return obj;
	}

	//添加一个物体
	public void AddObj(Transform parent, GameObject target, Vector3 postion, string name)
	{
		// Unlike AddObjReturn, this leaves the guide window alone and does not hand back the
		// created object.
		if (target == null || parent == null)
			return;

		GameObject obj = GameObject.Instantiate(target) as GameObject;
		obj.transform.parent = parent;
		obj.name = name;
		obj.transform.localPosition = postion;
		obj.transform.localScale = Vector3.one;
		if (!obj.activeSelf)
		{
			obj.SetActive(true);
		}
	}

	//添加窗体
	public GameObject AddWindowObj(Transform parent, string path, Vector3 postion, string name)
	{
		if (parent == null)
			return null;
		// A failed load needs no check here, because AddObjReturn returns null for a null target.
		GameObject target = Resources.Load(path) as GameObject;
		target = AddObjReturn(parent, target, postion, name);

		return target;
	}

	//创建新的翻页点
	public GameObject NewPageTarget(int number, float positionX, float width, float height, Transform parent)
	{
		// Builds a draggable page marker from scratch. For example, number 3 at positionX 200
		// gives Page_3 at local (200, 0, 0), with a width by height collider whose centre sits 10
		// units down.
		GameObject target = new GameObject();
 		target.name = "Page_" + number;
		target.layer = LayerMask.NameToLayer("UI");
		target.transform.parent = parent;
		target.transform.localScale = Vector3.one;
		target.AddComponent<UIDragScrollView>();
		target.AddComponent<UISprite>();
		target.AddComponent<BoxCollider>();
		BoxCollider boxcollider = target.GetComponent<BoxCollider>();
		if (boxcollider != null)
		{
			boxcollider.size = new Vector3(width, height, 0);
			boxcollider.center = new Vector3(0, -10, 0);
		}
		target.transform.localPosition = new Vector3(positionX, 0, 0);
		return target;
	}

	//创建新的游戏对象
	public GameObject NewGameObject(string name, string layer, Transform parent)
	{
		GameObject newObj = new GameObject();
		newObj.transform.parent = parent;
		newObj.name = name;
		// The layer name must exist in the project's layer settings, since NameToLayer returns -1
		// for unknown names.
		newObj.layer = LayerMask.NameToLayer(layer);
		newObj.transform.localScale = Vector3.one;
		newObj.transform.localPosition = Vector3.zero;
		return newObj;
	}

	//根据图集添加组件到物体对象上
	public void AddComponentUITexture(GameObject target)
	{
		if (target == null)
			return;
		// Adds a UITexture only when none is present, so repeated calls leave exactly one.
		UITexture textureTarget = target.GetComponent<UITexture>();
		if (textureTarget != null)
			return;
		target.AddComponent<UITexture>();
	}
	//改变贴图
	public void ChangeTexture(Transform target, Texture tex)
	{
		if (target == null)
			return;
		// Expects a UITexture on the target; only the transform itself is checked for null.
		UITexture target_texture = target.GetComponent<UITexture>();
		target_texture.mainTexture = tex;
		// MakePixelPerfect resizes the widget to the texture's own pixel size.
		target_texture.MakePixelPerfect();
	}

	//改变贴图
	public void ChangeTexture(Transform target, Texture tex, int high, int width, string name)
	{
		if (target == null)
			return;
		UITexture target_texture = target.GetComponent<UITexture>();
		target_texture.mainTexture = tex;
		target_texture.name = name;
		// Gives the widget a fixed size from the two ints, in the order they were passed, instead
		// of the texture's own size.
		target_texture.SetDimensions(high, width);
	}

	//设置图片大小
	public void SetTextureSize(Transform target, int high, int width, string name)
	{
		if (target == null)
			return;
		UITexture target_texture = target.GetComponent<UITexture>();
		target_texture.name = name;
		target_texture.SetDimensions(high, width);
	}


	//改变贴图 原始比例
	public void ChangeTexture(Transform target, Texture tex, string name)
	{
		if (target == null)
			return;
		UITexture target_texture = target.GetComponent<UITexture>();
		target_texture.mainTexture = tex;
		target_texture.name = name;
		target_texture.MakePixelPerfect();
		// This overload also shows a hidden object; the other ChangeTexture overloads leave the
		// active state as it is.
		if (!target_texture.gameObject.activeSelf)
		{
			target_texture.gameObject.SetActive(true);
		}
	}

	//通过路径改变贴图
	public void PathChangeTexture(GameObject root, Texture tex, string path)
	{
		if (root == null)
			return;

		// path is a slash-separated child path relative to root, as Transform.Find expects. The
		// child must exist and carry a UITexture.
		Transform tran = root.transform.Find(path);
		UITexture target_texture = tran.GetComponent<UITexture>();
		target_texture.mainTexture = tex;
		target_texture.MakePixelPerfect();
	}

	public int ReturnIconName(GameObject obj)
	{
		// Reads the first UITexture on obj or its children and treats its object name as a numeric
		// icon id. A texture object named 1005 yields 1005; one still named Texture, or no texture
		// at all, yields -1.
		UITexture textureName = obj.GetComponentInChildren<UITexture>();
		
		if(textureName != null)
		{
		    if(textureName.name == "Texture")
			{
				return -1;
			}
	    	// Any name other than Texture must be an integer string, otherwise int.Parse throws.
	    	return int.Parse(textureName.name);
		}
		
		return -1;
	}


	//改变标签文字
	public void ChangeLabelText(Transform label_obj, string txt)
	{
		if (label_obj == null)
			return;

		// A missing UILabel is ignored. A found label is activated so that a hidden label shows
		// the new text.
		UILabel label = label_obj.GetComponent<UILabel>();
		if (label == null)
			return;
		label.text = txt;
		if (!label.gameObject.activeSelf)
		{
			label.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Expects root and a UILabel on it to be present.
	/// </summary>
	public static void SetLabelDepth(Transform root,int depth)
	{
		UILabel label = root.gameObject.GetComponent<UILabel>();
		label.depth = depth;
	}

	//改变标签文字
	public void NameLabelText(Transform label_obj, string txt, string name)
	{
		if (label_obj == null)
			return;
		
		UILabel label = label_obj.GetComponent<UILabel>();
		if (label == null)
			return;
		label.text = txt;
		// A component's name is its GameObject's name, so this renames the label's object; the
		// texture and sprite overloads that take a name do the same.
		label.name = name;
		if (!label.gameObject.activeSelf)
		{
			label.gameObject.SetActive(true);
		}
	}

	//改变标签文字
	public void ChangeLabelText(UILabel label, string txt)
	{
		if (label == null)
			return;
		label.text = txt;
	}
	//改变标签文字
	public UILabel ChangeLabelText(GameObject label_obj, int txt)
	{
		if (label_obj == null)
			return null;
		
		UILabel label = label_obj.GetComponent<UILabel>();
		if (label == null)
			return null;
		// Returns the label so the caller can adjust it further, or null when the object or its
		// UILabel is missing.
		label.text = txt.ToString();
		return label;
	}

	//改变标签文字
	public void ChangeLabelText(GameObject label_obj, string txt)
	{
		if (label_obj == null)
			return;
		
		UILabel label = label_obj.GetComponent<UILabel>();
		if (label == null)
			return;
		label.text = txt;
	}

	//通过路径改变标签文字
	public UILabel PathChangeLabelText(Transform root, string path, string txt)
	{
		if (root == null)
			return null;

		// Returns null when the child path does not resolve or has no UILabel. Otherwise returns
		// the label, activated if it was hidden.
		Transform trans = root.Find(path);
		if (trans == null)
			return null;
		UILabel target_text = trans.GetComponent<UILabel>();

		if (target_text == null)
			return null;
		target_text.text = txt;
		if (!target_text.gameObject.activeSelf)
		{
			target_text.gameObject.SetActive(true);
		}
		return target_text;
	}

	public UILabel GetLabeText(Transform root)
	{
		if (root == null)
			return null;

		// Looks only at root itself; children are not searched.
		UILabel target_text = root.GetComponent<UILabel>();
		
		if (target_text == null)
			return null;

		return target_text;
	}

	//通过路径改变标签文字
	public UILabel ChangeLabeText(Transform root, string path, int txt)
	{
		if (root == null)
			return null;
		
		Transform trans = root.Find(path);
		if (trans == null)
			return null;
		UILabel target_text = trans.GetComponent<UILabel>();
		if (target_text == null)
			return null;
		// Same lookup as PathChangeLabelText, but writes a number and does not reactivate a hidden
		// label.
		target_text.text = txt.ToString();
		return target_text;
	}

	//改变标签文字
	public void ChangeLabeText(Transform root, string text)
	{
		if (root == null)
			return;
		
		UILabel label = root.gameObject.GetComponent<UILabel>();
		if (label != null)
		{
			label.text = text;
		}
	}

	//设置按钮图片
	public void SetButtonSprite(Transform root, string noname, string sprname)
	{
		// GetComponentsInChildren includes root itself. Only the first sprite whose object is not
		// named noname is changed before the loop returns, so later sprites keep their images.
		UISprite[] sprites = root.GetComponentsInChildren<UISprite>();
		if (sprites != null)
		{
			for (int i = 0; i < sprites.Length; i++)
			{
				if (sprites[i].name != noname)
				{
					sprites[i].spriteName = sprname;
					sprites[i].MakePixelPerfect();
					return;
				}
			}
		}
	}

	//改变精灵图片
	public void ChangeSprite(Transform root, string pic_name)
	{
		if (root == null)
			return;

		UISprite target_sprite = root.GetComponent<UISprite>();

		if (target_sprite == null)
			return;
		target_sprite.spriteName = pic_name;
		// MakePixelPerfect sizes the sprite to its atlas image; the object is then shown if
		// hidden.
		target_sprite.MakePixelPerfect();
		if (!target_sprite.gameObject.activeSelf)
		{
			target_sprite.gameObject.SetActive(true);
		}
	}

	//改变精灵图片及名称
	public void ChangeSprite(Transform obj, string pic_name, string name)
	{
		if (obj == null)
			return;
		
		UISprite spirte = obj.GetComponent<UISprite>();
		
		if (spirte == null)
			return;
		spirte.spriteName = pic_name;
		spirte.MakePixelPerfect();
		spirte.name = name;
		if (!spirte.gameObject.activeSelf)
		{
			spirte.gameObject.SetActive(true);
		}
	}

	//改变精灵图片的宽高
	public void ChangeSprite(Transform obj, string pic_name, int high, int width)
	{
		if (obj == null)
			return;
		
		UISprite spirte = obj.GetComponent<UISprite>();
		
		if (spirte == null)
			return;
		spirte.spriteName = pic_name;
		// Uses a fixed size instead of MakePixelPerfect, passing the two ints to SetDimensions in
		// the given order.
		spirte.SetDimensions(high, width);
		if (!spirte.gameObject.activeSelf)
		{
			spirte.gameObject.SetActive(true);
		}
	}

	//通过精灵物体改变精灵图片
	public void ChangeSprite(UISprite spriteTarget, string pic_name)
	{
		if (spriteTarget == null)
			return;

		spriteTarget.spriteName = pic_name;
		// This overload neither checks nor changes the active state.
		spriteTarget.MakePixelPerfect();
	}

	//改变精灵图片
	public void PathChangeSprite(Transform root, string path, string pic_name)
	{
		if (root == null)
			return;

		Transform trans = root.Find(path);
		if (trans == null)
			return;
		
		// Delegates to ChangeSprite, which also resizes to pixel size and activates the object.
		ChangeSprite(trans, pic_name);
	}


	/// <summary>
	/// 设置固定宽高的精灵图
	/// </summary>
	public void PathSpriteOriginalSize(Transform root, string path, string pic_name)
	{
		if (root == null)
		{
			return;
		}
		else
		{
			Transform trans = root.Find(path);
			if(trans!= null)
			{
				UISprite sprite = trans.GetComponent<UISprite>();
				if (sprite == null)
				{
					return;
				}
				else
				{
					// Keeps the sprite's current dimensions, since MakePixelPerfect is not called
					// here, unlike in PathChangeSprite.
					sprite.spriteName = pic_name;
					if(!sprite.gameObject.activeSelf)
					{
						sprite.gameObject.SetActive(true);
					}
				}
			}
		}
	}
    #region//加入UIbutton Method
	//改变按钮图片
	public void ChangeButtonSprite(Transform root, string normaName, string pressedName)
	{
		if (root == null)
			return;

		UIButton target_button = root.GetComponent<UIButton>();

		if (target_button == null)
			return;
		// Hover uses the normal image, so hovering shows no change; only pressing swaps to
		// pressedName.
		target_button.normalSprite = normaName;
		target_button.hoverSprite = normaName;
		target_button.pressedSprite = pressedName;

		// The child Background sprite is set to the normal image straight away. If that child or
		// its sprite is missing, the method ends quietly with the button fields already set.
		root = root.Find("Background");
		if (root == null)
			return;

		UISprite target_sprite = root.GetComponent<UISprite>();

		if (target_sprite == null)
			return;
		target_sprite.spriteName = normaName;
	}
	#endregion
	/// <summary>
	/// 添加动画效果
	/// </summary>
	public void AddTweenRotation(GameObject target, Vector3 from, Vector3 to, float duration)
	{
		if (target != null)
		{
			target.AddComponent<TweenRotation>();
			TweenRotation rotation = target.GetComponent<TweenRotation>() as TweenRotation;
			rotation.from = from;
			rotation.to = to;
			rotation.duration = duration;
		}
	}
	/// <summary>
	/// 装填物体上的图集
	/// </summary>
	public void FillItemElementImage(GameObject item, string bgName, string spriteName)
	{
		
		// bgName is a child path. A missing child gives null, which ChangeSprite ignores.
		Transform trans = item.transform.Find(bgName);
		
		ChangeSprite(trans, spriteName);
	}

	/// <summary>
	/// 装填物体上的标签
	/// </summary>
	public void FillItemElementLabel(GameObject item, string labelpath, string labelText)
	{
		Transform trans = item.transform.Find(labelpath);

		// A missing child or label is ignored by ChangeLabelText.
		ChangeLabelText(trans, labelText);
	}

	/// <summary>
	/// 装填物体上的带颜色的标签
	/// </summary>
	public void FillItemElementColor(GameObject item, string labelpath, int colorID, string labelText)
	{
		
		// The colour string is prepended directly with no closing [-], unlike in AcceptMesg.
		string colorStr = TFWordWithTableClass.GetInstance().GetColorRGB(colorID);

		FillItemElementLabel(item, labelpath, colorStr + labelText);
	}

	/// <summary>
	/// 接收消息
	/// </summary>
	public void AcceptMesg(int heroid, int number, Transform root)
	{
		// Wraps the hero's colour name in the GetColorRGB string and a closing [-], then inserts
		// it into the text of root's child Label at character index number; index 0 puts it in
		// front. String.Insert throws when number exceeds the text length.
		HeroData herodata = HeroDataManage.GetInstance.GetHeroIdData(heroid);
		
		string colorname = TFWordWithTableClass.GetInstance().GetColorName(herodata.color);
		
		colorname = TFWordWithTableClass.GetInstance().GetColorRGB(herodata.color) + colorname + "[-]";
		
		GameObject messagetag = root.Find("Label").gameObject;
		
		UILabel messagelabel = messagetag.GetComponent<UILabel>();
		
		
		
		string unieque = messagelabel.text.Insert(number, colorname);
		
		messagelabel.text = unieque;

		
	}

	//恢复面板位置	 
	public void RestorePanel(GameObject target, Vector3 position, Vector2 offset)
	{
		if (target == null)
		{
			return;
		}
		// Position and clipOffset are restored together to reset a scrolled view; target must
		// carry a UIPanel.
		target.transform.localPosition = position;
		
		UIPanel panel = target.GetComponent<UIPanel>();
		
		panel.clipOffset = offset;
	}
	
	/// <summary>
	/// 删除字符串中的中括号及值
	/// </summary>
	public string DeleteColorValue(string str)
	{
		// Text outside brackets lands at even indexes after the split. For example, [ff0000]Red[-]
		// splits into "", ff0000, Red, -, "", and the even parts join to Red.
		string[] temp = str.Split(new char[] { '[', ']' });
		
		string intstr = string.Empty;
		
		for (int i = 0; i < temp.Length; i++)
		{
			if (i % 2 == 0)
			{
				intstr += temp[i];

			}
		}
		return intstr;
	}
	
	//完成进度精灵图的变化
	public void ComProgressSprite(Transform target, string path, int maximum, int value)
	{
		// A child with a UISlider shows progress through the slider; any other child must carry a
		// UISprite, whose fillAmount is used instead.
		Transform trans = target.Find(path);

		if (trans != null)
		{
			UISlider slider = trans.GetComponent<UISlider>();
			if (slider == null)
			{
				UISprite sprite = trans.GetComponent<UISprite>();
				// For example, value 3 with maximum 4 fills 0.75 of the sprite.
				sprite.fillAmount = Value(value, maximum);
			}
			else
			{
				float val = Value(value, maximum);
				if (val == 0)
				{
					// A slider at zero progress is hidden by scaling it to zero, and its value is
					// left as before. Any nonzero progress restores unit scale before the value is
					// set.
					trans.localScale = Vector3.zero;  
					return;
				}
				else
				{
					trans.localScale = Vector3.one;
				}
				slider.value = Value(value, maximum);
			}
		}
	}
	
	private float Value(int value, int maximum)
	{
		// Computes value / maximum clamped to at most 1. Examples: 3 of 4 gives 0.75; 5 of 4 gives
		// 1; value 0 gives 0 even when maximum is 0; 5 of 0 divides to infinity and is clamped to
		// 1.
		float val = 0;
		
		if (value != 0)
		{
			val = value / (float)maximum;
		}
		if (val > 1)
		{
			val = 1;
		}
		return val;
	}
	
	//特殊进度
	public void SpecialComProgress(Transform target, string path, float val)
	{
		Transform trans = target.Find(path);
		
		if (trans != null)
		{
			UISprite sprite = trans.GetComponent<UISprite>();
			// Only the upper bound is clamped; a negative val reaches fillAmount unchanged.
			if (val > 1)
			{
				val = 1;
			}
			sprite.fillAmount = val;
		}
	}

	/// <summary>
	/// 判断金钱的输出类型
	/// </summary>
	public string JudgeGold(string str)
	{
		// Chooses units by digit count, not by value. 123456789 has 9 characters, giving 1.23
		// truncated to 1亿; 150000 has 6, giving 15万; 99999 has 5 and is returned unchanged.
		// Truncation drops the remainder, so 199999 shows 19万.
		float gold = 0;
		
		if (str.Length >= 9)
		{
			gold = float.Parse(str) / 100000000;
			
			str = (int)gold + "亿";
		}
		else if (str.Length >= 6 && str.Length < 9)
		{
			gold = float.Parse(str) / 10000;
			
			str = (int)gold + "万";
		}
		return str;
	}

	public void DestoryRigibody(GameObject root)
	{
		// GetComponentsInChildren includes root and active children only. Only the Rigidbody
		// components are destroyed; the objects stay.
		Rigidbody[] rbArr = root.GetComponentsInChildren<Rigidbody>();
		for (int i = 0; i < rbArr.Length; i++)
		{
			if (rbArr[i] != null)
			{
				UnityEngine.Object.Destroy(rbArr[i]);
			}
		}
	}

	/// <summary>
	/// 货币显示
	/// </summary>
	public void ShowJudgeGold(string path, Transform root)
	{
		//显示金钱
		string gold = JudgeGold(HeroDataManage.GetInstance.playerBasicData.gold.ToString());
		// Formats the player's current gold with JudgeGold and writes it to the label at path
		// under root.
		PathChangeLabelText(root, path, gold);
	}

	/// <summary>
	/// 货币显示
	/// </summary>
	public void ShowJudgeExploit(string path, Transform root)
	{
		//显示功勋
		string exploit = JudgeGold(HeroDataManage.GetInstance.playerBasicData.expLoit.ToString());
		// Exploit uses the same digit-count formatting as gold.
		PathChangeLabelText(root, path, exploit);
	}
	/// <summary>
	/// 英雄操作
	/// </summary>
	public void DialogHeroGift(Transform parent, Transform root, int id)
	{
		TFDataCalculate dataCalcu = new TFDataCalculate();

		// No dialog opens when the attribute text comes back empty.
		string str = dataCalcu.HeroAttributeValue(id, AttributeType.HeroBasic);

		if (str == string.Empty)
			return;
		
		WindowElementFunction windowEleFun = new WindowElementFunction();
		//装备操作
		DialogOperation diaOpera = windowEleFun.DialogWindow(parent.parent, root);
		
		// The dialog is created under parent's parent, and root is passed both to DialogWindow and
		// SetPosition to place it.
		diaOpera.SetAnchorHeight(false, false, 13, str);
		
		diaOpera.SetPosition(root);

	}
	
	/// <summary>
	/// 弹出物品信息
	/// </summary>
	public void DialogPropGift(Transform parent, Transform root, int id, int typeid, bool isxmldata)
	{		
		PropData propdata = null;
		
		// Non-XML ids are looked up first as server props, falling back to the XML tables. XML ids
		// with typeid 51 open the hero tooltip instead.
		if (!isxmldata)
		{
			propdata = PropDataManage.GetInstance.GetPropByServerID(id);
			if (propdata == null)
			{
				propdata = StoreXMLDataManage.GetInstance.GetXmlTotalData(id, typeid);
			}
		}
		else
		{
			if (typeid == 51)//英雄
			{
				DialogHeroGift(parent, root, id);
				return;
			}
			propdata = StoreXMLDataManage.GetInstance.GetXmlTotalData(id, typeid);
		}



		// A record with propID 0 counts as no data, and nothing opens.
		if (propdata == null || (propdata != null && propdata.propID == 0))
			return;
		
		PropType proptype = PropDataManage.GetInstance.PropTypeBack(propdata.propTypeID);
		
		
		
		WindowElementFunction windowdimm = new WindowElementFunction();
		
		TFDataCalculate dataCalcu = new TFDataCalculate();
		
		// Created only after valid data is found, unlike NoBagDialogPropData.
		DialogOperation diaOpera = windowdimm.DialogWindow(parent.parent, root.transform);
		
		string propstr = dataCalcu.PropIntroduce(proptype, propdata);
		
		diaOpera.SetAnchorHeight(false, false, 13, propstr);
		
		diaOpera.SetPosition(root.transform);
		
	}

	public void NoBagDialogPropData(Transform parent, Transform root, int id, int typeid, bool isxmldata)
	{
		WindowElementFunction windowdimm = new WindowElementFunction();

		TFDataCalculate dataCalcu = new TFDataCalculate();

		// This dialog opens before any lookup, so it is already open without text when no data is
		// found or the hero branch returns.
		DialogOperation diaOpera = windowdimm.NoEffectDialogWindow(parent.parent, root.transform);

		PropData propdata = null;

		if (!isxmldata)
		{
			// Server lookup only, with no XML fallback as in DialogPropGift; propID 0 is not
			// filtered out here.
			propdata = PropDataManage.GetInstance.GetPropByServerID(id);
		}
		else
		{
			if (typeid == 51)//英雄
			{
				DialogHeroGift(parent, root, id);
				return;
			}

			propdata = StoreXMLDataManage.GetInstance.GetXmlTotalData(id, typeid);
		}

		if (propdata == null)
			return;

		PropType proptype = PropDataManage.GetInstance.PropTypeBack(propdata.propTypeID);

		string propstr = dataCalcu.PropIntroduce(proptype, propdata);

		diaOpera.SetAnchorHeight(false, false, 13, propstr);

		diaOpera.SetPosition(root.transform);
	}

	/// <summary>
	/// 精灵图片提示形式
	/// </summary>
	public void PromptSpriteElement(string sprname)
	{
		// Keeps one prompt at a time: the previous one is destroyed, a new PromptSprite is placed
		// under uiParent, its child Sprite is set, and the copy destroys itself after 2 seconds.
		if (promptAnimation != null)
		{
			GameObject.Destroy(promptAnimation);
		}
	    promptAnimation = AddWindowObj(uiParent, "XX_UI/UIEffect/PromptSprite", Vector3.zero, "Prompt");
	
		Transform trans_obj = promptAnimation.transform.Find("Sprite");

		ChangeSprite(trans_obj, sprname);

		GameObject.Destroy(promptAnimation, 2.0f);
	}
	

	/// <summary>
	/// 签到的信息截取
	/// </summary>
	public string SignInStrInterception(string text, int number)
	{
		
		
		// Splits on '|' into segments, then each segment on ':', and joins field number of every
		// segment with ':'. For example, a:b|c:d with number 1 gives b:d. Null or empty text gives
		// an empty string.
		string strpath = string.Empty;
		
		if (text == string.Empty || text == null)
		{
			return strpath;
		}
		else
		{
			
			string[] temptext = text.Split(new char[] { '|' });
			for (int j = 0; j < temptext.Length; j++)
			{
				string[] tempstr = temptext[j].Split(new char[] { ':' });
				
				for (int i = 0; i < tempstr.Length; i++)
				{
					if (i == number)
					{
						if (j == 0)
						{
							strpath = strpath + tempstr[i];
						}
						else
						{
							// Every segment after the first adds a ':' even when the first segment
							// had no field at number, so the result can start with ':'.
							strpath = strpath + ":" + tempstr[i];
						}
						break;
					}
				}
			}
			return strpath;
		}
	}


	/// <summary>
	/// 高级信息截取
	/// </summary>
	public static List<string> AdvancedStrInterception(string text)
	{
		
		// Keeps the second ':' field of each ',' segment. For example, 1:10,2:20 gives 10 and 20;
		// segments without ':' are skipped.
		List<string> listtext = new List<string>();
		
		string[] temptext = text.Split(new char[] { ',' });
		for (int j = 0; j < temptext.Length; j++)
		{
			string[] tempstr = temptext[j].Split(new char[] { ':' });
			
			for (int i = 0; i < tempstr.Length; i++)
			{
				if (i == 1)
				{
					listtext.Add(tempstr[i]);
					break;
				}
			}
		}

		return listtext;
	}

	public List<string> StrInterceptionCross(string str)
	{
		// Every '_' piece is kept, including empty ones, so a__b gives a, an empty string and b.
		string[] temptext = str.Split(new char[] { '_' });
		
		List<string> listtext = new List<string>();
		for (int i = 0; i < temptext.Length; i++)
		{
			listtext.Add(temptext[i]);
		}
		return listtext;
	}
   

   /// <summary>
	/// 解析属性
	/// </summary>
	/// <returns>The text.</returns>
	/// <param name="text">Text.</param>
	/// <param name="ch">Ch.</param>
	public static List<string> StrInterception(string text, char ch)
	{
		
		
		List<string> listtext = new List<string>();
		
		// Empty or null input yields a one-item list holding -1 as text rather than an empty list,
		// so callers always get at least one entry.
		if (text == null || text == string.Empty)
		{
			listtext.Add(-1 + "");
			return listtext;
		}
		
		string[] temptext = text.Split(new char[] { ch });
		for (int i = 0; i < temptext.Length; i++)
		{
			listtext.Add(temptext[i]);
		}
		
		return listtext;
	}

	public static List<int> StrInterResultInt(string text, char ch)
	{
		List<int> listtext = new List<int>();

		if (text == null || text == string.Empty)
		{
			// Same -1 sentinel as StrInterception; each piece must be an integer string, or
			// int.Parse throws.
			listtext.Add(-1);
			return listtext;
		}

		string[] temptext = text.Split(new char[] { ch });
		for (int i = 0; i < temptext.Length; i++)
		{
			listtext.Add(int.Parse(temptext[i]));
		}

		return listtext;
	}

	/// <summary>
	/// 解析int
	/// </summary>
	/// <returns>The call back.</returns>
	/// <param name="text">Text.</param>
	/// <param name="ch">Ch.</param>
	public List<int> IntCallBack(string text, char ch)
	{
		List<int> intList = new List<int>();
		
		if (text == null || text == string.Empty)
		{
			// Unlike StrInterResultInt, empty input gives an empty list.
			return intList;
		}
		
		string[] temptext = text.Split(new char[] { ch });
		for (int i = 0; i < temptext.Length; i++)
		{
			intList.Add(int.Parse(temptext[i]));
		}
		
		return intList;
	}
	


	//改变选择状态
	public void ChangeSelectState(GameObject nextclick, GameObject nowclick)
	{
		// nextclick is deselected and nowclick selected, in that order. Passing the same object
		// for both leaves it selected, and each object needs a child named Selected.
		GameObject selected = null;

		if (nextclick != null)
		{
			selected = nextclick.transform.Find("Selected").gameObject;
			selected.SetActive(false);
		}
		
		if (nowclick != null)
		{
			selected = nowclick.transform.Find("Selected").gameObject;
			selected.SetActive(true);
		}
	}
 
	/// <summary>
	/// 选中特效
	/// </summary>
	public void EffectTarget(Transform root)
	{
		// One shared effect: it is created on first use, or after being destroyed, and otherwise
		// moved to the new root.
		if (uiEffectTarget == null)
		{
			uiEffectTarget = UIEffectObj(root);
		}
		else
		{
			
			// Reparented as a sibling of root and placed at root's local position, so it sits over
			// root in the same parent space.
			uiEffectTarget.transform.parent = root.parent;
			uiEffectTarget.transform.localPosition = root.transform.localPosition;
		}
		
	}

	/// <summary>
	/// 英雄界面特效
	/// </summary>
	public void SelectHeroEffect(Transform root)
	{
		// Same create-or-move pattern as EffectTarget, kept in its own field so the hero screen's
		// effect is separate.
		if (uiHeroEffect == null)
		{
			uiHeroEffect = UIEffectObj(root);
		}
		else
		{
			
			uiHeroEffect.transform.parent = root.parent;
			uiHeroEffect.transform.localPosition = root.transform.localPosition;
		}
		
	}

	/// <summary>
	/// UI特效
	/// </summary>
	public GameObject UIEffectObj(Transform root)
	{
		
		
		GameObject effect = null;
		
		if (effectPrefab == null)
		{
			// The effect copy becomes a sibling of root at root's local position.
			effect = Resources.Load("XX_UI/UIEffect/Effect") as GameObject;
		}

	    GameObject obj = AddObjReturn(root.parent, effect, root.transform.localPosition, "Effect");

		Transform bgTrans = root.Find("Background");
		
		if (bgTrans != null)
		{
			UISprite bg = bgTrans.GetComponent<UISprite>();
			
			UI2DSprite sprite = obj.GetComponent<UI2DSprite>();
			
			// Drawn one depth above root's Background sprite so it renders on top of it.
			sprite.depth = bg.depth + 1;
			
			// Backgrounds taller than 84 get the enlarged effect scale; smaller ones keep unit
			// scale from AddObjReturn.
			if(bg.height > 84)
			{
				float scale = 1.5238096f;//124*1.5238096 = 189  1.3333333
				sprite.transform.localScale = new Vector3(scale, scale, 0);
			}
		}
		return obj;
	}

	/// <summary>
	/// B币购买
	/// </summary>
	public void TFBuyProp(int id, int num, GameObject parent)
	{
		// The dialog opens first; it is filled only when consuming data exists for id.
		GameObject buydialog = AddUIWindow("XX_UI/Public_ui/BuyDialog", "BuyDialog");
		
		ConsumingXmlData data = StoreXMLDataManage.GetInstance.GetConsumingXmlData(id);
		
		if (data != null)
		{
			BuyDialogOperation buydiaoper = buydialog.GetComponent<BuyDialogOperation>();
			
			buydiaoper.SetElement(num, data);	
		}
	}
	
	/// <summary>
	/// 是否弹出购买物品窗体
	/// </summary>
	public bool IsBuyProp(int id, int number, GameObject target)
	{
        // Returns true when the stack already covers number. For example, 5 owned with 3 needed
        // gives true.
        PropData propdata = PropDataManage.GetInstance.GetPropDataByID(PropType.propType, id);
		
		if (propdata != null && propdata.propStackCount >= number)
		{
			return true;
		}
		else
		{
			//b币购买
			if (HeroDataManage.GetInstance.playerBasicData.isAutoBuy == "0")
			{
				TFBuyProp(id, number, target);
			}
			else
			{
				return true;
			}

		}
		return false;
	}

	/// <summary>
	/// 创建物品奖励对话框
	/// </summary>
	public GameObject CreateRewardDialog(int id, string path, int pagecount, int clu, ItemRewardType type)
	{
		// path serves both as the file name under Public_ui and as the window's object name.
		GameObject winobj = AddUIWindow("XX_UI/Public_ui/" + path, path);
		
		ItemRewardDialog rewdal = winobj.GetComponent<ItemRewardDialog>();
		
		rewdal.InitItemReward(id, pagecount, clu, type);
		
		return winobj;
	}
		
	public void AudioTarget(string clip)
	{
		if (audioTarget == null)
		{
			audioTarget = Resources.Load("XX_UI/UIEffect/UIAudio") as GameObject;
		}
		
		// A new audio object is created on every call, and the clip is passed to TFEffectUI
		// afterwards.
		AddObj(uiParent, audioTarget, Vector3.zero, "UIAudioEffect");
		
		TFEffectUI.instance.SetAudioType(clip);
	}
	

	public static List<GameObject> GetUIButtonList(GameObject obj, string path)
	{
		// path lists child paths separated by ':', and missing children are skipped. An empty path
		// becomes the single name -1 through StrInterception.
		List<string> strlist = StrInterception(path, ':');
		List<GameObject> objlist = new List<GameObject>();
		for (int i = 0; i < strlist.Count; i++)
		{
			Transform tran = obj.transform.Find(strlist[i]);
			if (tran != null)
			{
				objlist.Add(tran.gameObject);
			}
		}
		return objlist;
	}


	/// <summary>
	/// UIButton响应按钮事件
	/// </summary>
	public static void RegisteredBtnEvent(Transform root,string path,EventDelegate.Callback btnEvent,ButtonType btnType)
	{
		if(root!= null)
		{
			// A null or empty path registers on root itself. ButtonType.UIButton uses
			// UIButton.onClick; any other type uses UIEventTrigger.onClick, which must exist on
			// the target.
			Transform btnTrans = string.IsNullOrEmpty(path) ? root : root.Find(path);
			
			if(btnTrans!=null)
			{
				if(btnType == ButtonType.UIButton)
				{
					UIButton btn = btnTrans.gameObject.GetComponent<UIButton>();
					
					EventDelegate.Add(btn.onClick, btnEvent);
				}
				else
				{
					UIEventTrigger eventtrigger = btnTrans.gameObject.GetComponent<UIEventTrigger>();
					
					EventDelegate.Add(eventtrigger.onClick, btnEvent);
				}
			}		
		}
	}

	public static void BtnEvent(Transform root, EventDelegate.Callback btnEvent, ButtonType btnType)
	{
		if (root != null)
		{
			// Same registration as RegisteredBtnEvent, but always on root itself without a child
			// path.
			if (btnType == ButtonType.UIButton)
			{
				UIButton btn = root.gameObject.GetComponent<UIButton>();
				
				EventDelegate.Add(btn.onClick, btnEvent);
			}
			else
			{
				UIEventTrigger eventtrigger = root.gameObject.GetComponent<UIEventTrigger>();
				
				EventDelegate.Add(eventtrigger.onClick, btnEvent);
			}
		}
	}
}
