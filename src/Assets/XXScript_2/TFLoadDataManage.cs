/*
 * Plays background music, loads XML tables and fills the data managers after login. It also keeps
 * the shared paging data and slot-filling helpers used by paged grids. TFLoadDataManage becomes
 * the static instance in Awake. Two coroutines read XML tables in timed groups, and XXLoginSuccess
 * clears the managers and refills them from TFNetWorkManager's login JSON. DrawPageFunction holds
 * one static DrawPageData that CreateGrid fills and TFPagePanel reads on waking, so CreateGrid
 * must run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.Collections;


public class TFLoadDataManage : MessageModel {

    public static TFLoadDataManage instance;
	public static bool isPlayMusic;
	/// <summary>
	/// 主界面背景音乐
	/// </summary>
	[SerializeField]
	AudioClip BGAudio;
	/// <summary>
	/// 战斗背景音乐
	/// </summary>
	[SerializeField]
	AudioClip FightAudio;
	/// <summary>
	/// PK背景音乐
	/// </summary>
	[SerializeField]
	AudioClip PKAudio;

	public AudioSource audioComp;

	void Awake()
	{
		// The last instance to wake replaces any earlier one in the static field.
		instance = this;
	}

    /// <summary>
    ///  音乐类型
    /// </summary>
    /// <param name="musicid"> 0:主界面背景音乐,1:战斗场景背景 </param>
    /// <returns></returns>
	public void PlayMusic(int musicid)
	{
		// Nothing plays while the static isPlayMusic switch is off. Id 0 always restarts the main
		// clip. Ids 1 and 2 start their clip only if it isn't already loaded, so repeated calls
		// keep it playing. Any other id only turns looping on.
		if(!isPlayMusic)
		{
			return;
		}
		audioComp.loop = true;

		if(musicid == 0)
		{
			audioComp.clip = BGAudio; 
			audioComp.Play();
		}else if(musicid == 1 && audioComp.clip != FightAudio)
		{
			audioComp.clip = FightAudio;
			audioComp.Play();
		}else if(musicid == 2  && audioComp.clip != PKAudio)
		{
			audioComp.clip = PKAudio;
			audioComp.Play();
		}
	}

    /// <summary>
    /// 停止播放所有背景音乐
    /// </summary>
	public void StopMusic()
	{
		audioComp.Stop();
	}
    /// <summary>
    /// 背景音乐开关
    /// </summary>
	public void ChangeMusicStatus()
	{
		// Applies the current value of isPlayMusic. When it is off, playback stops. When it is on,
		// the main clip starts only if nothing is playing.
		if(!isPlayMusic)
		{
			audioComp.Stop();
		}else if(isPlayMusic && !audioComp.isPlaying)
		{
			PlayMusic(0);
		}
	}


    public void LoadImportantXmlData()
    {
        StartCoroutine(IELoadImportantXmlData());
    }

    /// <summary>
    /// LoadImportantXmlData returns at once. The reads are split into groups with half-second waits
    /// between them, so the chip tables are read about one second after the coroutine starts.
    /// </summary>
    IEnumerator IELoadImportantXmlData()
    {
		
		ReadXML.GetInstance().ReadHeroXML();



		ReadXML.GetInstance().PKSoulXmlData ();

		yield return new WaitForSeconds (0.5f);

		ReadXML.GetInstance().ReadPlayerXML();

		ReadXML.GetInstance().ReadLevelMoneyData();

		yield return new WaitForSeconds (0.5f);

		ReadXML.GetInstance().ReadPropChipXML("Document/EquipChip.assetbundle");

		ReadXML.GetInstance().ReadPropChipXML("Document/HeroChip.assetbundle");





    }

    /// <summary>
    /// 加载必要的数据
    /// </summary>
    public void LoadXmlGameData()
    {
        StartCoroutine(IELoadXmlGameData());
    }
    /// <summary>
    /// Follows the same pattern with four waits, so the PK reward and exchange tables are read
    /// about two seconds after the start.
    /// </summary>
    IEnumerator IELoadXmlGameData()
    {


		    
		ReadXML.GetInstance().ReadEquipXML();
		
		yield return new WaitForSeconds(0.5f);

		ReadXML.GetInstance().ReadHeroLevelXml();

		ReadXML.GetInstance().ReadGeneralTaskXml();

		ReadXML.GetInstance().ReadConsumingXML();

		yield return new WaitForSeconds(0.5f);

		ReadXML.GetInstance().ReadItemRewardXml("Document/DayTaskRewardXML.assetbundle",ItemRewardType.DayTask);

		ReadXML.GetInstance().ReadDayTaskXml();

		ReadXML.GetInstance().ReadGiftBagXml();

		yield return new WaitForSeconds(0.5f);

		ReadXML.GetInstance().ReadHuntXml();

		ReadXML.GetInstance().ReadItemRewardXml("Document/SignInXML.assetbundle",ItemRewardType.SignIn);

		ReadXML.GetInstance().ReadPointForXml();

		yield return new WaitForSeconds(0.5f);

		ReadXML.GetInstance().PKRewardData ();

		ReadXML.GetInstance().PKExchangeData ();
    }

	/// <summary>
	/// 小小登录成功后
	/// </summary>
	public void XXLoginSuccess()
	{
		// ClearData runs first because lists such as the growth list and the training queue are
		// filled with Add. Without it, a second login would duplicate their entries. The (int)
		// casts require integer JSON values; LitJson throws on any other kind.
		ClearData();
		JsonData json = TFNetWorkManager.instance.jsRootData;
		TFJSONDataType.GetInstance.LogingIpstr = json["jsessionid"].ToString();
		JsonData bag = json["bag"];
		JsonData hero = json["heroList"];
		JsonData player = json["player"];
		JsonData hide = json["hideBag"];
		JsonData train = json["trainList"];
        JsonData activity = json["activityConfigList"];
        JsonData recruit = json["activityRecruitConfigList"];
		JsonData xinshou = json ["xinshouList"];
		JsonData marqueue = json["marqueueList"];
		JsonData msgList = json["msgList"];
		JsonData flicker = json["flickerList"];
		JsonData chengzhang = json["chengzhangList"];
		JsonData pkMsgList = json["pkMsgList"];
		
		ChangeServerData.magicPrompt = (int)json ["magic"];

		ChangeServerData.catHasRecNumber = (int)json["isZhaocaiEnd"];
		// Null array entries are skipped here and in every loop below.
		for(int i = 0; i < chengzhang.Count;i++)
		{
			if(chengzhang[i] != null)
			{
				GrowthData grow = new GrowthData();
				grow.level = (int)chengzhang[i]["lv"];
				grow.diamond = chengzhang[i]["diamond"].ToString();
				ChangeServerData.GetInstance.m_GrowthList.Add(grow);
			}
		}
		ChangeServerData.GetInstance.JsonUpdatePtompt(flicker);
		ChangeServerData.GetInstance.UpdateHuntPrompt(msgList);
		ChangeServerData.GetInstance.UpdatePrompt(marqueue);
		ChangeServerData.GetInstance.UpdatePKPrompt (pkMsgList);
		ServerDataManage.Instance.SetHiddenState((int)json["xinshouReceiveDays"],(int)json["firstRechargeGiftStatus"]);
		for (int i = 0; i < bag.Count; i++)
		{
			if(bag[i] != null)
			{
				PropData data = ChangeServerData.GetInstance.UpdatePropData(bag[i]);
				PropDataManage.GetInstance.SavePropData(data);
			}
		}
		
		for(int i = 0; i < hide.Count ;i++)
		{
			if(hide[i] != null)
			{
				PropData data = ChangeServerData.GetInstance.UpdatePropData(hide[i]);
				PropDataManage.GetInstance.SaverHideBagData(data);
			}
		}
		
		for(int i = 0; i < hero.Count; i++)
		{
			if(hero[i] != null)
			{
				HeroData data = ChangeServerData.GetInstance.UpdateHeroData(hero[i]);
				HeroDataManage.GetInstance.SaveHeroData(data);
			}
		}
		// Called once, after all heroes are saved.
		HeroDataManage.GetInstance.StorHeroData();
		
		for(int i = 0; i < train.Count;i++)
		{
			if(train[i] != null)
			{
				TrainingHeroQueueInfo data = ChangeServerData.GetInstance.TrainQueueUpdate(train[i]);
				HeroDataManage.GetInstance.m_TrainQueue_list.Add(data);
			}
		}
		ChangeServerData.GetInstance.PlayerDataUpdate(player);

		
		
		HeroDataManage.GetInstance.playerBasicData.VIPAdd = (int)json["vipAdd"];
		HeroDataManage.GetInstance.playerBasicData.VIPLevel = (int)json["vip"];
		HeroDataManage.GetInstance.playerBasicData.isAutoBuy = json["isAutoBuy"].ToString();
		// needExploit is parsed only while the list is empty. ClearData doesn't clear this list,
		// so the value from the first login is kept for later logins.
		if(HeroDataManage.GetInstance.m_NeedHeroExploit.Count == 0)
		{
			string talentstr = json["needExploit"].ToString();
			HeroDataManage.GetInstance.m_NeedHeroExploit = 	TWFunctionClass.AdvancedStrInterception (talentstr);
		}
        for (int i = 0; i < activity.Count;i++)
        {
            if( activity[i] != null)
            {
                ChangeServerData.GetInstance.JsonServerActivity(activity[i]);
            }
        }
        for (int i = 0; i < recruit.Count; i++)
        {
            if(recruit[i] != null)
            {
                ChangeServerData.GetInstance.JsonServerActivityRecruit(recruit[i]);
            }
        }
        
		for(int i = 0; i < xinshou.Count; i++)
		{
			if(xinshou[i] != null)
			{
				SevenData seven = new SevenData();
				seven.days = (int)xinshou[i]["days"];
				// The gift string is split on ':'. If that gives ["12", "3"], giftId becomes 12
				// and giftNumber 3, and any further parts are ignored. A single part leaves
				// giftNumber unset, and a non-numeric part makes int.Parse throw.
				List<string> sevenstr = TWFunctionClass.StrInterception(xinshou[i]["gift"].ToString(),':');
				for(int n = 0;n < sevenstr.Count;n++ )
				{
					if(n == 0)
					{
						seven.giftId = int.Parse(sevenstr[n]);
					}else if(n == 1)
					{
						seven.giftNumber = int.Parse(sevenstr[n]);
						break;
					}
				}
				sevenstr.Clear();
				// heroChip is split the same way into an ID and a count.
				sevenstr = TWFunctionClass.StrInterception(xinshou[i]["heroChip"].ToString(),':');
				for(int n = 0;n < sevenstr.Count;n++ )
				{
					if(n == 0)
					{
						seven.heroChipID = int.Parse(sevenstr[n]);
					}else if(n == 1)
					{
						seven.heroChipNumber = int.Parse(sevenstr[n]);
						break;
					}
				}
				SevenDayDataManage.Instance.SaverServerData(seven);
			}
		}
        ///获取午餐、晚餐奖励领取状态
        ChangeServerData.midReceieve = json["midReceive"].ToString();
        ChangeServerData.nightReceive = json["nightReceive"].ToString();
    }


	/// <summary>
	/// 清除资料
	/// </summary>
	public void ClearData()
	{
		// Empties the collections that XXLoginSuccess refills. m_NeedHeroExploit and the
		// ChangeServerData static values are left alone.
		PropDataManage.GetInstance.m_PropType_List.Clear ();
		PropDataManage.GetInstance.m_HideBag_List.Clear ();
		HeroDataManage.GetInstance.m_HeroData_Lsit.Clear ();
		HeroDataManage.GetInstance.m_DictHeroArg_List.Clear ();
		HeroDataManage.GetInstance.m_TrainQueue_list.Clear ();
        ActivityDataManage.Instance.m_ActivityConfigList.Clear();
        ActivityDataManage.Instance.m_ActivityRecruitConfigList.Clear();
        SevenDayDataManage.Instance.m_ServerData_list.Clear();
		ServerDataManage.Instance.m_FlickerList.Clear ();
		ChangeServerData.GetInstance.m_GrowthList.Clear ();

    }

    /// <summary>
    ///		加载主界面(背包)的 UI
    /// </summary>
    public void InitMainMenu()
    {
        // The shared UI parent is set to the game manager's UI root before the main window is
        // added under it.
        TWFunctionClass.uiParent = TFGameManager.instance.UIRoot; 
		TWFunctionClass function = new TWFunctionClass();
		function.AddWindowObj(TWFunctionClass.uiParent,"XX_UI/Main_ui", Vector3.zero,"Main_ui");
    }

}


/// <summary>
/// Holds the settings for one paged grid, read by TFPagePanel. column is slots per row and pageLine
/// is slots per page. lockOnset is the first locked slot, and 0 means none. panelSize ends up in
/// the x and y of the clip region.
/// </summary>
public class DrawPageData
{
    /// <summary>
    /// 列--多少格为一行进行换行
    /// </summary>
    public int column;
    /// <summary>
    /// 行--多少个为一行分页,0--多少为一页显示
    /// </summary>
    public int pageLine;
	/// <summary>
	/// 总格子数
	/// </summary>
	public int totalCount;
	/// <summary>
	/// 格子背景
	/// </summary>
	public string bgName;
	/// <summary>
	/// 锁背景
	/// </summary>
	public string lockName;
    /// <summary>
    /// 第几个格子开始锁 count(0-1) co == 0
    /// </summary>
    public int lockOnset;
	/// <summary>
	/// 过渡点状态
	/// </summary>
	public string normal;
	/// <summary>
	/// 页数点状态
	/// </summary>
    public string currentPage;
	/// <summary>
	/// panel最大数值
	/// </summary>
	public Vector2 panelSize;
    /// <summary>
    /// 是否用纯数字来显示页数
    /// </summary>
    public bool isNumberPage;
    /// <summary>
    /// 是否用纯数字来显示页数
    /// </summary>
    public bool isNumber;

   
}

/// <summary>
/// Holds the display values for one grid slot, built from a prop by PropElement or from a hero by
/// HeroChildElement. bgFrame and topLeft hold sprite names.
/// </summary>
public class FillChildElement
{
    public int iconId;
    public int propType;
    public int serverId;
    public string bgFrame;
    public string topLeft;
    public int colorId;
    public int elementLevel;
    public string elementName;
    public int elementNumber;

    public bool isOutbound;
	public bool isPrepared;
}

public class DrawPageFunction
{
	/// <summary>
	/// There is one shared instance. Each CreateGrid call overwrites it, and a TFPagePanel uses
	/// whatever it holds at Awake.
	/// </summary>
	public static DrawPageData pageData = new DrawPageData();
	public static WindowElementFunction windowfunction = new WindowElementFunction();
	public static TWFunctionClass functionClass = new TWFunctionClass ();
    /// <summary>
    /// CreatePageTarget and CreateVecPanelTarget store these prefabs after loading them the first
    /// time.
    /// </summary>
    public static GameObject pagePrefab;
    public static GameObject vecPanelPrefab;

    /// <summary>
    /// 获取数据
    /// </summary>
    /// <param name="totalcount">格子总数</param>
    /// <param name="pagecount"></param>
    public static void CreateGrid(int totalcount,int pagecount,int column,Vector2 panelsive,int lockonset,string bgname)
    {
        // The dot sprites are fixed as public_2 and public_3, and the lock sprite as lock.
        // isNumberPage and isNumber aren't set here, so they keep any earlier values.
        pageData.column = column;
        pageData.pageLine = pagecount;
		pageData.totalCount = totalcount;
		pageData.normal = "public_2";
		pageData.currentPage = "public_3";
		pageData.bgName = bgname;
		pageData.lockName = "lock";
		pageData.lockOnset = lockonset;
		pageData.panelSize = panelsive;
    }


	/// <summary>
	/// 道具分页
	/// </summary>
	/// <param name="prop_list"></param>
	/// <param name="clickBtn"></param>
	/// <param name="pagecount"></param>
	public static void FillPropItemElement(List<PropData> prop_list, EventDelegate.Callback clickBtn, Transform parent,TextureType type,int pagecount)
	{
		// Each prop is converted with PropElement in list order. The list goes to SetItemElement
		// along with the page size.
		List<FillChildElement> prop_childElement = new List<FillChildElement>();
		for (int i = 0; i < prop_list.Count; i++)
		{
			FillChildElement propData = PropElement(prop_list[i]);
			prop_childElement.Add(propData);
		}
		windowfunction.SetItemElement(prop_childElement, parent, type, clickBtn, pagecount);

	}

    /// <summary>
    /// 背包道具分页
    /// </summary>
    /// <param name="prop_list"></param>
    /// <param name="clickBtn"></param>
    /// <param name="pagecount"></param>
    public static void FillPropItemBack(List<PropData> prop_list, EventDelegate.Callback clickBtn, Transform pageparent, TextureType type,int pagecount)
    {
        List<FillChildElement> prop_childElement = new List<FillChildElement>();
        for (int i = 0; i < prop_list.Count; i++)
        {
            FillChildElement propData = PropElement(prop_list[i]);
            prop_childElement.Add(propData);
        }
        Transform prop_tfTarget = null;

        Transform grid  = null;
        int page = 0;
        // Fills slots that already exist instead of creating them. Prop i goes to page i/pagecount
        // and slot i%pagecount, so with pagecount 12, prop 14 lands in Page_1/item_2.
        for (int i = 0; i < prop_childElement.Count; i++)
        {
            if (i % pagecount == 0)
            {
                grid = pageparent.Find("Panel/ClipPanel/Gird/Page_" + i / pagecount);
                page = 0;
            }
            prop_tfTarget = grid.Find("item_" + page);
            windowfunction.SetSingleItemElement(prop_childElement[i], prop_tfTarget,type, clickBtn);
            Transform level = prop_tfTarget.Find("Bottom_Level");
            // The level and name children are renamed to carry the level and the quality. After
            // the rename, Find("Bottom_Level") and Find("Bottom_name") no longer match them on
            // this slot.
            if(level != null)
				level.name = prop_childElement[i].elementLevel.ToString();

			level = prop_tfTarget.Find("Bottom_name");
			if(level != null)
				level.name = "Quality_"+prop_childElement[i].colorId.ToString();
            page ++;
        }
    }

    /// <summary>
    /// 基类道具结构
    /// </summary>
    /// <param name="prop"></param>
    /// <returns></returns>
    public static FillChildElement PropElement(PropData prop)
    {
		FillChildElement element = new FillChildElement();
		
		// The quality maps to a colour id, which also picks the frame sprite: colour 3 gives
		// ground_3.
		int color = TFWordWithTableClass.GetInstance().GetColorID(prop.propQuality);
		element.bgFrame = "ground_" + color;
		element.colorId = color;
		element.elementName = prop.propName;
		element.serverId = prop.propServerID;
		element.iconId = prop.propItemID;
		element.elementNumber = prop.propStackCount;
		element.elementLevel = prop.propLevel;
		element.propType = prop.propTypeID;
		// isPrepared is computed only for equipment and equipment pieces. For every other type it
		// stays false.
		if(prop.propTypeID == (int)PropType.equiptype || prop.propTypeID == (int)PropType.equipPieceType)
		{		
			element.isPrepared = ChangeServerData.GetInstance.Prepared(prop.isRandom, prop.propTypeID, prop.propID);
		}
		
		// topLeft stays null unless a hero owns the prop.
		if(prop.propOwnerHeroId > 0 )
		{
			element.topLeft = "yiequip";
		}

		return element;
    }
	/// <summary>
	/// 英雄分页
	/// </summary>
	/// <param name="hero_list"></param>
	/// <param name="clickBtn"></param>
	/// <param name="parent"></param>
	/// <param name="type"></param>
	/// <param name="pagecount"></param>
	public static void FillHeroItemElement(List<HeroData> hero_list, EventDelegate.Callback clickBtn, Transform parent,TextureType type,int pagecount = 6)
	{
		// Works like FillPropItemElement but for heroes, with six slots per page by default.
		List<FillChildElement> hero_childElement = new List<FillChildElement>();
		for (int i = 0; i < hero_list.Count; i++)
		{
			FillChildElement heroData = HeroChildElement(hero_list[i]);
			hero_childElement.Add(heroData);
		}
		
		windowfunction.SetItemElement(hero_childElement, parent, type, clickBtn,pagecount);


	}
	/// <summary>
	/// 英雄元素
	/// </summary>
	/// <param name="hero"></param>
	/// <returns></returns>
	public static FillChildElement HeroChildElement(HeroData hero)
	{
		FillChildElement element = new FillChildElement();	
		element.bgFrame = "professBg_" + hero.star;
		element.colorId = hero.color;
		element.elementName = hero.heroName;
		element.serverId = hero.serverID;
		element.iconId = hero.headIconID;
		element.elementLevel = hero.curLevel;
		element.propType = (int)PropType.heroType;
		element.topLeft = "profession_"+hero.vocation;
		// A hero counts as outbound whenever ownerTowerId is anything but the empty string, null
		// included.
		if(hero.ownerTowerId == string.Empty)
		{
			element.isOutbound = false;
		}else{
			element.isOutbound = true;
		}
		
		return element;
	}
	/// <summary>
	/// 整体移动的scrollViewPari
	/// </summary>
	/// <param name="parent"></param>
	/// <param name="depth"></param>
	/// <param name="point"></param>
	/// <param name="vect3"></param>
	/// <returns></returns>
	public static Transform CreateVecPanelTarget(Transform parent,int depth,Vector3 point, Vector3 vect3,string path)
	{
      
        // The prefab is cached on first use, so only the first call's path is loaded. Later calls
        // reuse it whatever path they pass. Depth goes to both the outer panel and its ClipPanel
        // child.
        if (vecPanelPrefab == null)
        {
            vecPanelPrefab = Resources.Load(path) as GameObject;
        }

		TWFunctionClass function = new TWFunctionClass();
        GameObject target = function.AddObjReturn(parent, vecPanelPrefab, vect3, "Panelparent");
        UIPanel panel = target.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.depth = depth;
        }
        panel = target.transform.Find("ClipPanel").GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.depth = depth;
        }
		return target.transform;
	}
    /// <summary>
    /// 其他翻页
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="point"></param>
    /// <param name="vect3"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    public static Transform CreateOtherPageTarget(Transform parent,Vector3 point,Vector3 vect3, string path)
    {

        // Loads the prefab again on every call, with no caching, and moves its pageNumber child to
        // point.
        GameObject prefab = Resources.Load(path) as GameObject;
        GameObject target = functionClass.AddObjReturn(parent, prefab, vect3, "Panelparent");
        
        Transform numTarget = target.transform.Find("pageNumber");
        numTarget.localPosition = point;

        return target.transform;
    }

    /// <summary>
    /// 整体移动的scrollViewPari
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="depth"></param>
    /// <param name="point"></param>
    /// <param name="vect3"></param>
    /// <returns></returns>
    public static Transform CreatePageTarget(Transform parent, int depth, Vector3 point, Vector3 vect3)
    {
        // Uses the fixed PagePanel prefab, cached after the first load. The same depth goes to the
        // outer, clip and page-number panels, and the page-number child moves to point.
        if (pagePrefab == null)
        {
            pagePrefab = Resources.Load("XX_UI/Public_ui/PagePanel") as GameObject;
        }

        TWFunctionClass function = new TWFunctionClass();
        GameObject target = function.AddObjReturn(parent, pagePrefab, vect3, "Panelparent");
        UIPanel panel = target.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.depth = depth;
        }
        panel = target.transform.Find("Panel/ClipPanel").GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.depth = depth;
        }

        GameObject numberTarget = target.transform.Find("pageNumber").gameObject;
        numberTarget.transform.localPosition  = point;
        panel = numberTarget.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.depth = depth;
        }
        return target.transform;
    }

}
