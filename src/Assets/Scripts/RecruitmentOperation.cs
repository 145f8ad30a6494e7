/*
 * Runs a recruitment window that shows server-supplied candidate heroes in a paged grid, lets the
 * player spend a key to re-roll the candidates and hire the selected one. UpdateHeroInterface
 * takes the "employees" JSON array and fills two parallel lists: hero XML data for display and
 * LastList entries holding each candidate's table id and coin cost. The grid and detail panel are
 * then drawn from those lists. Button and grid clicks set recruType, keyType and recHeroID, which
 * the two request methods send to the server. HandOutMesssage routes successful replies to
 * ReceieveRefresh or ReceieveRecruit, which update inventory, gold and the lists. Init must run
 * (on the first UpdateHeroInterface call) before any method that touches the cached transforms.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class RecruitmentOperation : MessageModel {

	public static RecruitmentOperation Instance;					//　招募实例
	
	/// <summary>
	/// Each index i maps to the label of button ButtonRecruit(i+1) in SetRecruitNumber; the values
	/// match what KeyType returns for 1001 to 1003.
	/// </summary>
	private int[] arrayRecritu = { 54, 55, 56 };                    // 招募钥匙（剩余钥匙的数量,招募等级一，二，三的钥匙）
	/// <summary>
	/// Set only by the ButtonRecruit1-3 cases; sent as the id of the refresh request and used to
	/// pick the prompt sprite after a refresh.
	/// </summary>
	private int recruType;						                    //　1001 - 1003 招募界面一、二、三
	private TWFunctionClass functionClass;					        //　ＴＷ功能类

	/// <summary>
	/// Filled in the same loop and order as m_Lastlist, but only m_Lastlist loses an entry when a
	/// hero is hired, so after a hire the two lists can differ in length.
	/// </summary>
	private List<HeroXmlData> m_HeroUpdate_List;                    //  后台数据 招募出来的魔导士XML
	/// <summary>
	/// RequestRecruit is sent only while this list is non-empty.
	/// </summary>
	private List<LastList> m_Lastlist;							    //　后台数据　召唤之后招募出来的魔导士id　还有金币数
	private WindowElementFunction windowClass;
	private Transform pageParent;						            //　招募系统展示魔导士页面父级obj
	private GameObject pageClone;						            //　复制出来的页面克隆预设体obj
	/// <summary>
	/// Table id of the hero shown in the detail panel; set from the first sorted hero or from the
	/// clicked grid item's texture name, and sent by RequestRecruit.
	/// </summary>
	private int recHeroID = 0;						                //　获取XML 魔导士ID　
	private Transform elementTarget;					            //　元素父级
	private Transform cardIcon;						                //　魔导士展示贴图
	private Transform cardName;					                    //　获取XML 魔导士名称
	private Transform coinsTarget;					                //　金币数量显示
	private Transform attribultLabel;				                //　魔导士描述，当前等级，战力..等
	private Transform debrisNumber;					                //　魔导士碎片数量
	private Transform skillIconTarget;				                //    魔导士技能
	private Transform buttonUpGrade;		                        //　魔导士升级icon
	private Transform nowClickRecruType;				            //　当前单击掉哪个招募类
	/// <summary>
	/// Highest colorId among candidates, counted only when it is 4 or more; RequestRefresh
	/// recomputes it, and SetPrompt shows orange text when it is 5 and purple otherwise.
	/// </summary>
	private int heroStar = 0;						                //　魔导士星级
	private GameObject heroRotate;					                //　模型隐藏显示处理
	private GameObject cardBackTarget;				                //　魔导士卡为空　卡背面显示
	private GameObject clickHeroTarget;				                //　单击哪个魔导士
	/// <summary>
	/// Compared against propID in SetRebisElement to find which hero-piece stack to show.
	/// </summary>
	private int[] arrayDebrisHero = { 40001 };			            //	神魔导士碎片类型
	/// <summary>
	/// Set in FixedButtonEvent from recruType and read again by BuyMessage when a purchase event
	/// fires.
	/// </summary>
	private int keyType;						                    //	钥匙类型　获取钥匙数量
	/// <summary>
	/// True until the first UpdateHeroInterface call, which runs Init once and clears it.
	/// </summary>
	private bool isFirst;
	private static Dictionary<string,int> mv;
	private HeroXmlData heroXmlData;
	/// <summary>
	/// Rebuilt at the end of SetRandHeroList and handed to UpdateHeroItem after a hire to find the
	/// next item to select.
	/// </summary>
	private List<GameObject> itemObj_List = new List<GameObject>(); //  魔导士列表的一级元素
	
	void OnDestroy()
	{
		// Undoes the registration made in Start, so the static event list no longer holds this
		// window's handler.
		TWFunctionClass.buyPropEvent_List.Remove(BuyMessage);
		this.m_HeroUpdate_List.Clear();
		this.m_Lastlist.Clear();
		Instance = null;
	}
	
	void Awake()
	{
		functionClass = new TWFunctionClass();
		this.isFirst = true;
		// Exposes this window through the static field until OnDestroy sets it back to null.
		Instance = this;
	}
	
	/// <summary>
	/// Returns the child at the given hierarchy path; Transform.Find yields null if the path does
	/// not exist. The next two methods work the same way for other buttons.
	/// </summary>
	public Transform Level2Guide1()
	{
		string target = "WindowPanel/CenterElement/Right/ButtonS/ButtonRecruit2";
		Transform trans = this.transform.Find(target);
		return trans;
	}
	
	public Transform Level2Guide2()
	{
		string target = "WindowPanel/CenterElement/Right/ButtonS/ButtonRecruitment";
		Transform trans = this.transform.Find(target);
		return trans;
	}
	
	public Transform Level2Guide3()
	{
		string target = "WindowPanel/CloseButton";
		Transform trans = this.transform.Find(target);
		return trans;
	}
	
	void Start()
	{
		// Subscribes BuyMessage so that buying a key updates the count on the recruit button last
		// clicked.
		TWFunctionClass.buyPropEvent_List.Add(BuyMessage);
		WindowElementFunction.PlayerData(transform, new Vector3(-341, -272, 0), "public_J", 1);
	}
	
	/// <summary>
	/// Shows the stack count of the single key prop matching keyType on the clicked recruit
	/// button's Label; shows 0 when no such prop exists.
	/// </summary>
	private void BuyMessage()
	{
		int count = 0;
		PropData prop = PropDataManage.GetInstance.GetPropDataByID(PropType.propType, keyType);
		if (prop != null)
		{
			count = prop.propStackCount;
		}
		this.functionClass.PathChangeLabelText(this.nowClickRecruType, "Label", count.ToString());
	}
	
	/// <summary>
	/// Resolves and caches every transform the display methods use, so it must run before
	/// SetRecruitNumber, SetRecruitHeroData or SetRandHeroList.
	/// </summary>
	private void Init()
	{
		this.m_HeroUpdate_List = new List<HeroXmlData>();
		windowClass = new WindowElementFunction();
		m_Lastlist = new List<LastList>();
		this.elementTarget = this.transform.Find("WindowPanel/CenterElement");
		this.heroRotate = this.elementTarget.Find("HeroElement/Rotation").gameObject;
		this.cardBackTarget = this.elementTarget.Find("HeroElement/CardBack").gameObject;
		this.cardIcon = this.heroRotate.transform.Find("positiveTage/positiveTage");
		this.cardName = this.elementTarget.Find("HeroElement/Role_Name");
		this.buttonUpGrade = this.heroRotate.transform.Find("positiveTage/Upgrade");
		this.coinsTarget = this.elementTarget.Find("Right/GoldInfo/gold_Value");
		this.attribultLabel = this.elementTarget.Find("Right/Attribule/Profession_Label");
		this.debrisNumber = this.elementTarget.Find("Right/DebrisRoleInfo/Label_Number");
		skillIconTarget = base.transform.Find("WindowPanel/CenterElement/Right/Attribule/Bottom/SkillBtn/SkillIcon");
		functionClass.ShowJudgeGold("WindowPanel/PlayerGold/LabelGold", base.transform);
	}
	
	//　根据后台数据展示每个招募类型钥匙的数量
	private void SetRecruitNumber()
	{
		// Sums every stack of each key type, since a key may be held in several props.
		int count = 0;
		for (int i = 0; i < this.arrayRecritu.Length; i++)
		{
			count = 0;
			List<PropData> props = PropDataManage.GetInstance.GetPropListDataByID(PropType.propType, arrayRecritu[i]);
			if(props != null)
			{
				for (int a = 0; a < props.Count; a++)
				{
					count += props[a].propStackCount;
				}
			}
			// Counts above 100 show "N" instead of a number; for example, stacks of 60 and 50 give
			// 110 and show "N", while exactly 100 shows "100".
			if (count > 100)
			{
				this.functionClass.PathChangeLabelText(this.elementTarget, "Right/ButtonS/ButtonRecruit" + (i + 1) + "/Label", "N");
			}
			else
			{
				this.functionClass.PathChangeLabelText(this.elementTarget, "Right/ButtonS/ButtonRecruit" + (i + 1) + "/Label", count.ToString());
			} 
		}
	}
	
	//　获取魔导士xml数据并展示
	private void SetRecruitHeroData()
	{
		// Resets the card rotation first so each newly shown hero starts face-up.
		ChangeImageDepth.instance.RestoreRotation ();
		
		UILabel label = this.attribultLabel.GetComponent<UILabel>();
		label.text = string.Empty;
		string colorCode = "[ffff00]";
		heroXmlData = StoreXMLDataManage.GetInstance.GetHeroIdData(this.recHeroID);
		if (heroXmlData == null)
		{
			// If the id has no XML data, the label stays empty and the other fields keep the
			// previous hero's values.
			return;
		}
		LoadTexture.GetInsatnce.FindBundleTexture(heroXmlData.itemIcon, TextureType.HeroCard, this.cardIcon);
		// Uses NGUI color markup: "[ffff00]" turns the field name yellow and "[-]" pops back to
		// the default color before the value. Level is always shown as 1, and PK power is computed
		// from attack and HP at level 1.
		label.text += "[-]" + colorCode + "等    级:[-]1\n" +
				      "[-]" + colorCode + "PK 战力:[-]" + StoreXMLDataManage.GetInstance.PKSkillPower(TFDataCalculate.CompValue(heroXmlData.attack, heroXmlData.attackArg, 1), TFDataCalculate.CompValue(heroXmlData.Hp, heroXmlData.HpArg, 1), heroXmlData.pkSkillId1) + "\n" +
				      "[-]" + colorCode + "攻    击:[-]" + heroXmlData.attack + "\n" +
				      "[-]" + colorCode + "攻    速:[-]" + heroXmlData.speed + "\n" +
				      "[-]" + colorCode + "范    围:[-]" + heroXmlData.rang + "\n" +
                      "[-]" + colorCode + "血    量:[-]" + heroXmlData.Hp;
		
		// Takes the cost from the first LastList entry with the same id; if none matches, the coin
		// label keeps its old text.
		for (int i = 0; i < this.m_Lastlist.Count; i++)
		{
			if (m_Lastlist[i].tabelId == this.recHeroID)
			{
				this.functionClass.ChangeLabelText(this.coinsTarget, m_Lastlist[i].coins.ToString());
				break;
			}
		}
		
        string grade = ChangeServerData.GetInstance.GetGrideDesc(heroXmlData.star, heroXmlData.colorId, heroXmlData.heroName);
		this.functionClass.ChangeLabelText(this.cardName, grade);
		this.functionClass.ChangeSprite(this.skillIconTarget, heroXmlData.towerSkill.ToString());
		string str = "WindowPanel/CenterElement/HeroElement/Rotation/";
		this.functionClass.PathChangeLabelText(this.transform, str + "reverseTage/Describe_Label", heroXmlData.heroDesc);
		this.functionClass.PathChangeSprite(this.transform, str + "positiveTage/Ground", "grade_1");
		
		str = "WindowPanel/CenterElement/Right/Attribule/Bottom/PKSkillBtn/SkillIcon";
		// Clears the PK skill sprite to "0" before SetPKSkillIcon applies the icon for pkSkillId1
		// - 1.
		this.functionClass.PathChangeSprite(this.transform, str, "0");
		WindowElementFunction.SetPKSkillIcon(this.transform, heroXmlData.pkSkillId1 - 1, str);
		
		if (heroXmlData != null && heroXmlData.upType > 0)
		{
			this.buttonUpGrade.gameObject.SetActive(true);
			// The sprite name is built from upType; for example, upType 2 gives "upgrade2_0".
			this.functionClass.ChangeSprite(this.buttonUpGrade, "upgrade" + heroXmlData.upType + "_0");
		}
		else
		{
			this.buttonUpGrade.gameObject.SetActive(false);
		}
	}
	
	//　固定按钮事件
	public void FixedButtonEvent()
	{
		UIButton obj = UIButton.current;
		// Cases that end in return handle the button fully; the three recruit-level cases break
		// and drop through to the key check and refresh request below the switch.
		switch (obj.name)
		{
		    //　关闭窗口
		    case "CloseButton":
            {
                if (TWFunctionClass.uiHeroEffect != null)
                {
                    Destroy(TWFunctionClass.uiHeroEffect);
                }
                functionClass.ClearDelete(this.gameObject);
                return;
            }
            // 点击招募后请求魔导士填充
            case "ButtonRecruitment":
            {
                // Hiring only makes sense while unhired candidates remain in m_Lastlist.
                if (this.m_Lastlist.Count > 0)
                {
                   RequestRecruit();
                }
                return;
            }
            //　点击招募一
            case "ButtonRecruit1":
            {
                this.recruType = 1001;
                this.nowClickRecruType = obj.transform;
                break;
            }
            //　点击招募二
            case "ButtonRecruit2":
            {
                this.recruType = 1002;
                this.nowClickRecruType = obj.transform;
                break;
            }
            //　点击招募三
            case "ButtonRecruit3":
            {
            	// Level three needs VIP 3 or higher; below that the player gets a warning and
            	// recruType keeps its previous value.
            	if (HeroDataManage.GetInstance.playerBasicData.VIPLevel >= 3)
            	{
                	this.recruType = 1003;
                	this.nowClickRecruType = obj.transform;
                }
                else
                {
                	MainSceneOperation.Instance.WarnWordsMessage("高级招募，VIP3开启！");
                	return;
                }
                break;
            }
            // 跳转背包　魔碎片
            case "DebrisRoleInfo":
            {
            	// Opens the backpack on the hero-piece tab and closes this window, unless
            	// IsDeleteDialg returns true.
            	if (!WindowElementFunction.IsDeleteDialg())
            	{
	                GameObject backpack = functionClass.AddUIWindow("XX_UI/Backpack_ui", "Backpack_ui");
	                BackpackOperation windowmanage = backpack.GetComponent<BackpackOperation>();
	                windowmanage.OpenPanelType(PropType.heroPieceType);
	                ClearDelete(this.gameObject);
            	}
            	return;
            }
            case "SkillBtn":
            {
            	// Both skill dialogs need hero data, so they do nothing until a hero has been
            	// shown.
            	if (heroXmlData != null)
            	{
            		PropDataManage.GetInstance.SetSkillDialog(transform, obj.gameObject,heroXmlData.towerSkill, heroXmlData.attack, -1);
            	}
            	return;
            }
            case "PKSkillBtn":
            {
            	if (heroXmlData != null)
            	{
            		PropDataManage.GetInstance.SetPKSkillDialog(transform, obj.gameObject, heroXmlData.heroId, 0);
            	}
            	return;
            }
		}
		// keyType stays 0 while recruType has not been set to 1001-1003, and the check below then
		// blocks the request.
		keyType = KeyType(this.recruType);
		// The refresh request is sent only when IsBuyProp returns true for one unit of this key.
		if (this.keyType != 0 && this.functionClass.IsBuyProp(this.keyType, 1,this.gameObject))
		{
			//　发送Json刷新招募魔导士
			this.RequestRefresh(false);
		}
	}
	
	//　招募类型钥匙类型
	private int KeyType(int recru)
	{
		// Maps 1001, 1002 and 1003 to key props 54, 55 and 56; any other value gives 0, meaning no
		// key.
		if (recru == 1001)
		{
			return 54;
		}
		if (recru == 1002)
		{
			return 55;
		}
		if (recru == 1003)
		{
			return 56;
		}
		return 0;
	}
	
	//　后台返回数据
	public override void HandOutMesssage(JsonData json, RequestMessageType mesgtype)
	{
		// The base handler runs first; after that only replies whose "result" is "1" are handled
		// here, and others are ignored.
		base.HandOutMesssage(json, mesgtype);
		string error = json["result"].ToString();
		if (error == "1")
		{
			switch (mesgtype)
			{
                case RequestMessageType.EMPLOYEE:
                {
                    this.ReceieveRefresh(json);
                    break;
                }
                case RequestMessageType.RECRUIT:
                {
                    this.ReceieveRecruit(json);
                    break;
                }
			}
		}
	}
	
	//　刷新招募界面Json
	public void UpdateHeroInterface(JsonData root)
	{
		// The previous lists are still empty on the first call, so the reset loop below never uses
		// pageParent before SetRandHeroList creates it.
		if (this.isFirst)
		{
			this.Init();
			this.isFirst = false;
		}
        this.SetRecruitNumber();
        SetRebisElement();
		if (this.m_HeroUpdate_List != null)
		{
			int page = 0;
			Transform target = null;
            // Returns each old grid slot to its empty background; item i sits on page i/6 at slot
            // i%6, so i = 7 resets Page_1/item_1.
            for (int i = 0; i < this.m_HeroUpdate_List.Count; i++)
            {
            	if (i % 6 == 0)
            	{
            		target = this.pageParent.Find("Panel/ClipPanel/Gird/Page_" + i / 6);
            		page = 0;
            	}
                Transform childGride = target.Find("item_" + page);
                windowClass.ReductionGride(childGride, "professBg_1");
                page ++;
            }
			m_HeroUpdate_List.Clear();
		}
		m_Lastlist.Clear();
		heroStar = 0;
		if (root.Count <= 0)
		{
			WindowElementFunction.NoHero(this.heroRotate, this.cardBackTarget, false);
		}
		else
		{
			WindowElementFunction.NoHero(this.heroRotate, this.cardBackTarget, true);
		}
		
		// Each entry gives a coin cost and a table id from the "items" field. The XML lookup is
		// added even if it is null, so both lists stay in step by index.
		for (int i = 0; i < root.Count ; i++)
		{
			if (root[i] != null)
			{
				LastList lastList = new LastList();
				lastList.coins = TFJSONDataType.GetInstance.JsonToInt(root[i]["coins"].ToString());
				lastList.tabelId = TFJSONDataType.GetInstance.JsonToInt(root[i]["items"].ToString()); 
				HeroXmlData hero = StoreXMLDataManage.GetInstance.GetHeroIdData(lastList.tabelId);
				this.m_HeroUpdate_List.Add(hero);
				this.m_Lastlist.Add(lastList);
				// Once an orange (colorId 5) candidate is seen, heroStar stays 5; otherwise it
				// takes the last colorId of 4 or more. For example, colors 5 then 4 leave 5, and 4
				// then 4 leave 4.
				if (hero != null && hero.colorId >= 4 && heroStar != 5)
				{
					heroStar = hero.colorId;
				}
			}
		}
        this.SetRandHeroList();
	}
    /// <summary>
    /// 设置神魔导士碎片
    /// </summary>
    private void SetRebisElement()
    {
        // Shows the stack count of the first hero-piece prop whose id is in arrayDebrisHero; if
        // none is found, the label keeps its text.
        List<PropData> props = PropDataManage.GetInstance.GetPropDataByPropType(PropType.heroPieceType);
        if (props == null)
        {
            return;
        }
        for (int i = 0; i < props.Count; i++)
        {
            for (int j = 0; j < arrayDebrisHero.Length;j++ )
            {
                if (arrayDebrisHero[j] == props[i].propID)
                {
                    functionClass.ChangeLabelText(this.debrisNumber, props[i].propStackCount.ToString());
                    return;
                }
            }
        }
    }
    /// <summary>
    /// 魔导士列表展示
    /// </summary>
    /// <param name="totalcount"></param>
    /// <param name="pagecount"></param>
    private void CreateGrid(int totalcount, int pagecount)
    {
        Transform parent = base.transform.Find("WindowPanel");
        //创建Grid
        DrawPageFunction.CreateGrid(totalcount, pagecount, 6, new Vector2(700, 168), 0, "professBg_1");
        //创建PageTarget
        this.pageParent = DrawPageFunction.CreatePageTarget(parent, 3, new Vector3(0, -40, 0), new Vector3(0,160,0));
    }
	//随机刷新的魔导士List
	public void SetRandHeroList()
	{
		// The grid is built only when pageParent is still null, with at least one full page of six
		// cells; for example, 4 heroes give CreateGrid(6, 6) and 9 give CreateGrid(9, 6).
		if (this.pageParent == null)
        {
            if (m_HeroUpdate_List.Count <= 6)
            {
                CreateGrid(6, 6);
            }
            else if (m_HeroUpdate_List.Count > 6)
            {
                CreateGrid(m_HeroUpdate_List.Count, 6);
            }
        }

        //清空魔导士信息
        if (m_HeroUpdate_List.Count == 0)
        {
        	this.functionClass.ChangeLabelText(this.coinsTarget, string.Empty);
			this.skillIconTarget.gameObject.SetActive(false);
			this.functionClass.PathChangeSprite(this.transform, "WindowPanel/CenterElement/Right/Attribule/Bottom/PKSkillBtn/SkillIcon", "00");
			this.functionClass.ChangeLabelText(this.cardName, string.Empty);
			UILabel lable = this.attribultLabel.GetComponent<UILabel>();
			lable.text = string.Empty;
			this.functionClass.ChangeTexture(this.cardIcon, null);
			this.buttonUpGrade.gameObject.SetActive(false);
			
			string str = "WindowPanel/CenterElement/HeroElement/Rotation/positiveTage/Ground";
			GameObject ground = this.transform.Find(str).gameObject;
			ground.SetActive(false);
			
			//  存储模型特效标志(新手用到)
            if (TWFunctionClass.uiHeroEffect != null)
            {
                Destroy(TWFunctionClass.uiHeroEffect);
            }
        	WindowElementFunction.NoHero(this.heroRotate, this.cardBackTarget, false);
        }
		List<HeroData> heroList = new List<HeroData>();
		for (int i = 0; i < this.m_HeroUpdate_List.Count; i++)
		{
			// Candidates are shown as level-1 heroes with no tower; serverID and tableId both take
			// the XML heroId.
			HeroData hero = new HeroData();
			hero.star = this.m_HeroUpdate_List[i].star;
			hero.color = this.m_HeroUpdate_List[i].colorId;
			hero.heroName = this.m_HeroUpdate_List[i].heroName;
			hero.serverID = this.m_HeroUpdate_List[i].heroId;
            hero.headIconID = this.m_HeroUpdate_List[i].headIconID;
            hero.tableId = this.m_HeroUpdate_List[i].heroId;
            hero.vocation = this.m_HeroUpdate_List[i].occurld; 
            hero.ownerTowerId = string.Empty;
            hero.curLevel = 1;
			heroList.Add(hero);
		}
		// The list is sorted before the first entry is chosen, so the default selection is
		// heroList[0] after sorting.
		heroList = HeroDataManage.GetInstance.StorHeroQuality(heroList);
		
		// 默认选择 heroList 第一个英雄
		if(heroList.Count > 0)
		{
			// Selects the first grid slot and shows its hero; clickHeroTarget is the item that
			// ReceieveRecruit later replaces after a hire.
			Transform firstGride = pageParent.Find("Panel/ClipPanel/Gird/Page_0/item_0");
			functionClass.SelectHeroEffect(firstGride);
			this.recHeroID = heroList[0].tableId;
			this.SetRecruitHeroData();
			clickHeroTarget = firstGride.gameObject;
		}
		DrawPageFunction.FillHeroItemElement(heroList, OnClickBtn, this.pageParent, TextureType.HeroHead, 6);

        // 设置难度等级
        Transform firstPage = pageParent.Find("Panel/ClipPanel/Gird/Page_0");
        string imageIcon = "recruitment_medium";
        int heroCount = heroList.Count;
        // Empty slots from max(count, 2) through 5 get difficulty marks: slots below 3 get medium
        // and slots 3 to 5 get high. For example, one hero gives heroCount 2, so slot 2 shows
        // medium and slots 3, 4 and 5 show high.
        if (heroCount < 2)
            heroCount = 2;
        for (int i = heroCount; i < 6; i++)
		{
            Transform icon = firstPage.Find("item_" + i + "/Checkmark");
            if( i >=3)
                imageIcon = "recruitment_high";
			functionClass.ChangeSprite(icon, imageIcon);
		}

        itemObj_List.Clear();
        itemObj_List = WindowElementFunction.ResultGameObject(heroList.Count, pageParent, 6);
	}
	
	private void OnClickBtn()
	{
		// The clicked item's texture name holds the hero table id; names "Icon" and "Texture" are
		// skipped, and any other name is passed to int.Parse, which throws if it is not numeric.
		UIEventTrigger obj = UIEventTrigger.current;
		UITexture icon = obj.GetComponentInChildren<UITexture>();
		if (icon.name != "Icon" && icon.name != "Texture")
    	{
            functionClass.SelectHeroEffect(obj.transform);
    		this.recHeroID = int.Parse(icon.name);
    		this.SetRecruitHeroData();
    		clickHeroTarget = obj.gameObject;
    	}
	}

    //　刷新招募界面填充
	private void ReceieveRefresh(JsonData json)
	{
		// Applies server inventory changes in order: stack updates, an added prop if its propId is
		// above 0, then removal of a prop by server id. The candidate list and diamond balance are
		// refreshed only after that.
		JsonData updateProp = json["updateProp"];  
        if (updateProp != null)
        {
            for (int i = 0; i < updateProp.Count; i++)
            {
                if (updateProp[i] != null)
                {
                    int id = (int)updateProp[i]["id"];
                    int stackCount = (int)updateProp[i]["stackCount"];
                    PropData prop = PropDataManage.GetInstance.GetPropByServerID(id);
                    PropType type = PropDataManage.GetInstance.PropTypeBack(prop.propTypeID);
                    PropDataManage.GetInstance.ChangeStackCount(id, stackCount, type);
                }
            }
        }
        JsonData addProp = json["addProp"];
        if (addProp != null)
        {
            if (addProp["propId"] != null)
            {
                int attribId = TFJSONDataType.GetInstance.JsonToInt(addProp["propId"].ToString());
                if (attribId > 0)
                {
                    PropData prop = ChangeServerData.GetInstance.UpdatePropData(addProp);
                    PropDataManage.GetInstance.SavePropData(prop);
                }
            }
        }
        JsonData deleteProp = json["deleteProp"];
        if (deleteProp != null)
        {
        	int id = (int)deleteProp["id"];
            if (id > 0)
            {
                PropData prop = new PropData();
                prop.propStackCount = 0;
                prop.propServerID = id;
                PropDataManage.GetInstance.RemovePropDataByServerID(PropType.propType, prop);
            }
        }
        JsonData employees = json["employees"];
        this.UpdateHeroInterface(employees);
        ChangeServerData.GetInstance.UpdateDiamond((int)json["resultDiamond"]);
		// Picks the prompt sprite from the recruit level that sent the refresh.
		switch (this.recruType)
		{
			case 1001:
				functionClass.PromptSpriteElement("2ming");
				break;
			case 1002:
				functionClass.PromptSpriteElement("3ming");
				break;
			case 1003:
				functionClass.PromptSpriteElement("6ming");
				break;
			default:
				break;
		}
	}

    //　招募魔导士
	private void ReceieveRecruit(JsonData json)
	{
		JsonData lastList = json["lastList"];
        if (lastList != null)
        {
        	// UpdateHeroItem returns the next item to select after the hired one leaves the grid,
        	// or null when none is left.
        	this.clickHeroTarget = WindowElementFunction.UpdateHeroItem(this.clickHeroTarget, this.itemObj_List);
			if (this.clickHeroTarget == null)
			{
				// With nothing left to select, the detail fields and skill sprites are blanked and
				// the selection effect on the first page is destroyed.
				this.functionClass.ChangeLabelText(this.cardName, string.Empty);
				this.functionClass.ChangeLabelText(this.attribultLabel, string.Empty);
				this.functionClass.ChangeLabelText(this.coinsTarget, string.Empty);
				this.functionClass.PathChangeSprite(this.transform, "WindowPanel/CenterElement/Right/Attribule/Bottom/SkillBtn/SkillIcon", "00");
				this.functionClass.PathChangeSprite(this.transform, "WindowPanel/CenterElement/Right/Attribule/Bottom/PKSkillBtn/SkillIcon", "00");

				WindowElementFunction.NoHero(this.heroRotate, this.cardBackTarget, false);
				
				Transform trans = this.pageParent.Find("Panel/ClipPanel/Gird/Page_0/Effect");
				if (trans != null)
				{
				    Destroy(trans.gameObject);
				}
        	}
        	else
        	{
                UITexture icon = this.clickHeroTarget.GetComponentInChildren<UITexture>();
                // Reads the new selection's hero id from its texture name, unless the name is
                // "Icon".
                if (icon.name != "Icon")
                {
            	    this.recHeroID = int.Parse(icon.name);
    		        this.SetRecruitHeroData();
			    }
        	}           
		}
		
		JsonData newHero = json["hero"];
		if (newHero != null)
        {
            HeroData hero = ChangeServerData.GetInstance.UpdateHeroData(newHero);
            HeroDataManage.GetInstance.SaveHeroData(hero);
            functionClass.PromptSpriteElement("Hero_Join");
            // 加载并存储物品模型魔导士
            HeroDataManage.GetInstance.StorHeroData(); 
            TFGameManager.instance.UpdateAddHeroData();
            // Removes only the first LastList entry with the hired hero's table id.
            // m_HeroUpdate_List is left as it is, so RequestRefresh's purple and orange check
            // counts only heroes not yet hired.
            for (int i = 0; i < m_Lastlist.Count; i++)
            {
            	if (m_Lastlist[i].tabelId == hero.tableId)
            	{
            		m_Lastlist.Remove(m_Lastlist[i]);
            		break;
            	}
            }
        }
        
        //　更新自身金币数量
        JsonData resultGold = json["resultGold"];
        if (resultGold != null)
        {
            // Writes the server's gold total into player data before the header and this window's
            // gold labels are redrawn.
            HeroDataManage.GetInstance.playerBasicData.gold = (int)resultGold;
            MainSceneOperation.Instance.UpdatePlayerInfo();
        }
        //　设置自己金币显示
        this.functionClass.ShowJudgeGold("WindowPanel/PlayerGold/LabelGold", this.transform);
		WindowElementFunction.PlayerData(this.transform, new Vector3(-341, -272, 0), "public_J", 1);
	}
	
	//　请求发送数据Employee
	private void RequestRefresh(bool isResult)
	{
		// When the caller has not already confirmed, finds the best colorId among remaining
		// candidates, matching them by table id. For example, colors 3 and 5 give heroStar 5, and
		// the orange confirmation is shown instead of a request.
		if (!isResult)
		{
			heroStar = 0;
			for (int i = 0; i < m_Lastlist.Count; i++)
			{
				for (int j = 0; j < m_HeroUpdate_List.Count; j++)
				{
                	if (m_Lastlist[i].tabelId == m_HeroUpdate_List[j].heroId && heroStar < m_HeroUpdate_List[j].colorId)
                	{
                		heroStar = m_HeroUpdate_List[j].colorId;
                		break;
                	}
				}
			}
			if (heroStar >= 4)
			{
				SetPrompt();
				return;
			}
		}
		// The type and id are sent both in the URL query and in the form fields.
		string url = TFJSONDataType.GetInstance.RequestPath("hero/operator.do;", "?type=employee&id=" + recruType);
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("type", "employee");
        dic.Add("id", recruType.ToString());
        StartCoroutine(WWWHeadquartersMsg(dic, url, RequestMessageType.EMPLOYEE));
	}

    //　请求发送数据Recruit
	private void RequestRecruit()
	{	
		// Hires the hero currently shown, using recHeroID.
		string url = TFJSONDataType.GetInstance.RequestPath("hero/operator.do;", "?type=recruit&id=" + recHeroID);
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("type", "recruit");
        dic.Add("id", recHeroID.ToString());
        StartCoroutine(WWWHeadquartersMsg(dic, url, RequestMessageType.RECRUIT));
	}
	
	//　别刷新出紫色和橙色提示
	private void SetPrompt()
	{
		// The confirm button calls BtnSure and the cancel button has no handler, so cancelling
		// sends no request.
		DialogOperation dialog = this.windowClass.MainDialogWindow(this.transform, this.transform);
		Dictionary<FunctionButton, BtnEventHandel> buttons = new Dictionary<FunctionButton, BtnEventHandel>();
		buttons.Add(FunctionButton.BtnSure, BtnSure);
		buttons.Add(FunctionButton.BtnCancel, null);
		string contextTitle = "[-][e600ff]紫色[-]";
		if (heroStar == 5)
		{
			contextTitle = "[-][ffc000]橙色[-]";
		}
		string context = "有【" + contextTitle + "】魔导士未被雇佣，是否继续招募？如果继续招募，未被雇佣的魔导士将消失";
		dialog.Show(true, FunctionButton.BtnCompound, buttons);
		dialog.SetAnchorHeight(true, true, 17, context);
		dialog.SetDialogPosition();
	}
	
	/// <summary>
	/// Resends the refresh with isResult true, which skips the confirmation check that led here.
	/// </summary>
	private void BtnSure(GameObject obj)
	{
		heroStar = 0;
		this.RequestRefresh(true);
	}

    // 招募后台数据类
    public class LastList
	{
		public int coins;					//　金币数
		public int tabelId;					//　ID
	}
}
