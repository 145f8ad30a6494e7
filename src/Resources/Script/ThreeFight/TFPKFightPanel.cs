/*
 * Builds and updates the PK fight screen. Awake publishes the singleton. Start finds the child
 * widgets, loads the hero-list and hero-info prefabs, and fills both players' headers and soul
 * lists from TFPKManager's leftFighter and rightFighter. Hero cards call CreatePKHero to add one
 * list item per side. Each item is named with its index and a side letter, and
 * ClickItemPKHeroOpenInfo later parses that name to find the hero and open an info popup. Between
 * bouts, callers set the names and win-streak badges, and ClickOverPK hands off to TFPKManager's
 * skip animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class TFPKFightPanel : MonoBehaviour
{
	public static TFPKFightPanel instance;

	//我方玩家的名字和个人信息labe
	UILabel leftName;
	UILabel leftPlayerInfo;
	UIGrid leftGrid;

	UILabel rightName;
	UILabel rightPlayerInfo;
	UIGrid rightGrid;

	//pk双方的名称
	UILabel leftCardName, rightCardName;
	//pk双方的连胜次数
	UISprite leftWinNum, rightWinNum;

	//创建的pk战魂列表
	[SerializeField]
	GameObject pfbItemSoul;
	UIGrid leftPKSpirit;
	UIGrid RightPKSpirit;

	//创建pk双方英雄列表
	GameObject pfbItemPKHero;
	GameObject pfbItemPKHeroInfo;

	void Awake ()
	{
		// The instance is set in Awake so other scripts' Start methods, such as TFHeroCard's, can
		// reach the panel.
		instance = this;
	}

	void Start ()
	{
		// FindGameObject must run before InitPKPlayerData and before any CreatePKHero call,
		// because both use the grids and prefabs it caches.
		FindGameObject ();
		InitPKPlayerData ();
		MagicMainMode.Instance.targetWindow.SetActive (false);

	}

	//查找物体
	void FindGameObject ()
	{
		leftName = transform.Find ("LeftTeam/Label1").GetComponent<UILabel> ();
		leftPlayerInfo = transform.Find ("LeftTeam/Label2").GetComponent<UILabel> ();
		leftGrid = transform.Find ("LeftTeam/PKHero").GetComponent<UIGrid> ();

		rightName = transform.Find ("RightTeam/Label1").GetComponent<UILabel> ();
		rightPlayerInfo = transform.Find ("RightTeam/Label2").GetComponent<UILabel> ();
		rightGrid = transform.Find ("RightTeam/PKHero").GetComponent<UIGrid> ();

		leftCardName = transform.Find ("PKInfo/LeftEven/LeftName").GetComponent<UILabel> ();
		rightCardName = transform.Find ("PKInfo/RightEven/RightName").GetComponent<UILabel> ();
		leftWinNum = transform.Find ("PKInfo/LeftEven/winNum/Num").GetComponent<UISprite> ();
		rightWinNum = transform.Find ("PKInfo/RightEven/winNum/Num").GetComponent<UISprite> ();

		leftPKSpirit = transform.Find ("LeftPKSpirit/Spirit").GetComponent<UIGrid> ();
		RightPKSpirit = transform.Find ("RightPKSpirit/Spirit").GetComponent<UIGrid> ();

		pfbItemPKHero = TFGameTool.LoadPKObject ("ItemPKHero");
		pfbItemPKHeroInfo = TFGameTool.LoadPKObject ("ItemPKHeroInfo");
	}

	//初始化双方玩家数据
	void InitPKPlayerData ()
	{
		leftName.text = TFPKManager.instance.leftFighter.playerName;
		// [FF0000]...[-] is NGUI colour markup, so only the VIP part is shown in red.
		string str = "LV:" + TFPKManager.instance.leftFighter.playerLevel + " [FF0000]VIP:" + TFPKManager.instance.leftFighter.vipLevel + "[-] 排名:" + TFPKManager.instance.leftFighter.currentRank;
		leftPlayerInfo.text = str;

		rightName.text = TFPKManager.instance.rightFighter.playerName;
		string str1 = "LV:" + TFPKManager.instance.rightFighter.playerLevel + " [FF0000]VIP:" + TFPKManager.instance.rightFighter.vipLevel + "[-] 排名:" + TFPKManager.instance.rightFighter.currentRank;
		rightPlayerInfo.text = str1;

		CreatePKSpirit (TFPKManager.instance.leftFighter.lsZhanhun, leftPKSpirit);
		CreatePKSpirit (TFPKManager.instance.rightFighter.lsZhanhun, RightPKSpirit);
	}

	//创建战魂
	void CreatePKSpirit (List<int> lsspirit, UIGrid grid)
	{
		int j = lsspirit.Count;
		for (int i = 0; i < j; i++) {
			GameObject obj = TFGameTool.InstantiateUIObject (pfbItemSoul, grid.transform);
			// Reposition lays out the grid again after each item is added.
			grid.Reposition ();
			// The soul id is stored as the object name, and the click handler reads it back from
			// the clicked trigger's name.
			obj.name = lsspirit [i].ToString ();

			var soulData = StoreXMLDataManage.GetInstance.GetSoulData (lsspirit [i]);

			UIEventTrigger trigger = obj.GetComponent<UIEventTrigger> ();
			EventDelegate.Add (trigger.onClick, delegate()
			{
				int idSoul = int.Parse (UIEventTrigger.current.name.Substring (0));
				WindowElementFunction wf = new WindowElementFunction ();
				wf.SoulDesc (transform, idSoul, obj.transform, null,false);
			});

			UILabel label = obj.transform.Find ("LabelType").GetComponent<UILabel> ();
			label.text = TFWordWithTableClass.GetInstance ().GetColorRGB (soulData.color) + soulData.name + "LV:" + soulData.level;
			UISprite icon = obj.transform.Find ("Icon").GetComponent<UISprite> ();
			icon.spriteName = soulData.fighticon.ToString ();
			icon.gameObject.SetActive (true);
			UISprite icon_color = obj.transform.Find ("Color").GetComponent<UISprite> ();
			icon_color.spriteName = "color_" + soulData.color;
			icon_color.gameObject.SetActive (true);
		}
	}

	//跳过pk过程
	public void ClickOverPK ()
	{
		// StopAllCoroutines only stops coroutines started on this panel before it is disabled.
		StopAllCoroutines ();
		TFPKManager.instance.PlayOverPKFightAnimation ();
		enabled = false;
	}

	//创建pk的英雄列表
	public GameObject CreatePKHero (int gridtype, PKHeroData pkherodata)
	{
		UIGrid grid = null;
		string heroType = string.Empty;
		if (gridtype == -1) {
			grid = leftGrid;
			heroType = "l";
		} else if (gridtype == 1) {
			grid = rightGrid;
			heroType = "r";
		}
		// childCount before instantiation is the new item's index. The first left hero is named
		// "0l" and the second "1l", and this index must match the order of lsLeftPKHeroData or
		// lsRightPKHeroData.
		int count = grid.transform.childCount;
		GameObject ItemHero = TFGameTool.InstantiateUIObject (pfbItemPKHero, grid.transform);
		grid.Reposition ();
		ItemHero.name = count + heroType;

		UIButton button = ItemHero.GetComponent<UIButton> ();
		EventDelegate.Add (button.onClick, ClickItemPKHeroOpenInfo);

		UILabel label = button.GetComponentInChildren<UILabel> ();
		label.text = TFWordWithTableClass.GetInstance ().GetColorRGB (pkherodata.heroData.color) + pkherodata.heroData.heroName + " LV:" + pkherodata.level;

		return ItemHero;
	}

	//点击英雄列表中的英雄显示其详细信息
	void ClickItemPKHeroOpenInfo ()
	{
		UIButton item = UIButton.current;
		// Only the first character is parsed as the list index; everything after it is the side
		// letter "l" or "r".
		int teaminid = int.Parse (item.name.Substring (0, 1));
		string teaminfo = item.name.Substring (1);

		PKHeroData herodata = (teaminfo == "l") ? TFPKManager.instance.lsLeftPKHeroData [teaminid] : TFPKManager.instance.lsRightPKHeroData [teaminid];
		//创建英雄详细信息
		CreatePKInfoPanel (item.transform, herodata);
	}

	//创建pk英雄的信息
	void CreatePKInfoPanel (Transform target, PKHeroData herodata)
	{
		//当前物体位置向上偏移20
		Transform obj = TFGameTool.InstantiateUIObject (pfbItemPKHeroInfo, target.parent, target.localPosition + new Vector3 (0f, 20f, 0f)).transform;
		//获取技能创建的物体
		UISprite skillicon = obj.Find ("Skill/icon").GetComponent<UISprite> ();
		// pkSkillId1 is a 1-based index into lsPKSkillData, so id 3 reads element 2. A value of 0
		// or less keeps the prefab's default icon.
		if (herodata.heroData.pkSkillId1 > 0) {
			skillicon.spriteName = TFGameManager.instance.mtfGameXmlData.lsPKSkillData [herodata.heroData.pkSkillId1 - 1].skillIcon.ToString ();
		}
		UILabel namelabel = obj.Find ("nameLabel").GetComponent<UILabel> ();
		namelabel.text = TFWordWithTableClass.GetInstance ().GetColorRGB (herodata.heroData.color) + herodata.heroData.heroName;

		UILabel joblabel = obj.Find ("jobLabel").GetComponent<UILabel> ();
		string namestr = string.Empty;
		// Vocation levels 1 to 4 each map to a title, and any other value leaves the job label
		// empty.
		if (herodata.vocationLevel == 1) {
			namestr = "初级魔导士";
		} else if (herodata.vocationLevel == 2) {
			namestr = "中级魔导士";
		} else if (herodata.vocationLevel == 3) {
			namestr = "高级魔导士";
		} else if (herodata.vocationLevel == 4) {
			namestr = "顶级魔导士";
		}
		joblabel.text = namestr;

		UILabel infolable = obj.Find ("infoLabel").GetComponent<UILabel> ();
		// Attack, speed, range and hp are shown in orange markup, one per line.
		string str = "攻击:[ffa500]" + herodata.atk + "[-]\n攻速:[ffa500]" + herodata.speed + "[-]\n范围:[ffa500]" + herodata.range + "[-]\n血量:[ffa500]" + herodata.hp;
		infolable.text = str;
	}

	/// <summary>
	/// 设置card每次打斗之前要设置的信息(例如名称连胜)
	/// </summary>
	/// <param name="leftname">leftname</param>
	/// <param name="rightname">rightname</param>
	public void SetPKCardInfo (string leftname, string rightname)
	{
		leftCardName.text = leftname;
		rightCardName.text = rightname;
	}

	//设置连胜次数
	public void SetCardWinNum (int direteam, int num)
	{
		// direteam 1 is the left card and 2 is the right card; any other value changes nothing.
		if (direteam == 1) {
			// A count of 0 hides the badge's parent. Otherwise the sprite name is "n0" plus the
			// number (3 gives "n03"), then the sprite is resized to its native size and pulsed.
			if (num == 0) {
				leftWinNum.transform.parent.gameObject.SetActive (false);
			} else {
				leftWinNum.transform.parent.gameObject.SetActive (true);
				leftWinNum.spriteName = "n0" + num.ToString ();
				leftWinNum.MakePixelPerfect ();
				AddCardWinNumEffect (leftWinNum);
			}
			return;
		}
		if (direteam == 2) {
			if (num == 0) {
				rightWinNum.transform.parent.gameObject.SetActive (false);
			} else {
				rightWinNum.transform.parent.gameObject.SetActive (true);
				rightWinNum.spriteName = "n0" + num.ToString ();
				rightWinNum.MakePixelPerfect ();
				AddCardWinNumEffect (rightWinNum);
			}
			return;
		}
	}

	//添加卡牌连胜次数的动画
	void AddCardWinNumEffect (UISprite sprite)
	{
		Vector3 fromscale = Vector3.one;
		Vector3 toscale = new Vector3 (1.3f, 1.3f, 1);
		// The pulse grows from 1 to 1.3 over 0.3 s, then shrinks back over 0.2 s.
		TFUIAnimation.AddScaleAnimation (sprite.gameObject, fromscale, toscale, 0.3f, 0f);
		TFUIAnimation.AddScaleAnimation (sprite.gameObject, toscale, fromscale, 0.2f, 0.3f);
	}
}
