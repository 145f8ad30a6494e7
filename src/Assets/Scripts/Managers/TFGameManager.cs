/*
 * Drives a Unity tower-defence session from startup to each fight's result. Startup shows a logo,
 * caches scene roots and loads prefabs, and login loads XML configuration on a staggered
 * coroutine. The server's level data then sets the current level, map and tower layout, and owned,
 * assigned and usable hero lists are built from it. Towers are spawned at map points with textures
 * loaded from asset bundles and cached per tower id. A fight spawns monsters on per-wave
 * coroutines and counts escapes, and the result is posted to the server before advancing the level
 * or changing the map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 游戏全局管理类
///</summary>
public class TFGameManager : MonoBehaviour
{     
	public static TFGameManager instance;//游戏管理主控单例
	/// <summary>
	/// Holds SystemInfo.deviceUniqueIdentifier, set in Awake.
	/// </summary>
	public static string macAddress;//客户端MAC地址，只有在pc设备的时候才发出mac地址

    [HideInInspector]
	public bool isLogin;//客户端是否已经初始化【用来处理逻辑的】
    public Transform ElementRoot;
    public Transform UIRoot;
    [HideInInspector]
    public int currentLevelMapId;//当前地图Id
    /// <summary>
    /// Derived only in the CurrentLevelId setter from the map's tower point list. It bounds the
    /// position keys that AnalyzeTowerData pre-fills.
    /// </summary>
    int currentMapTowerCount;//当前地图炮塔个数
    [HideInInspector]
    public int currentLevelWaveId;//当前波数id
    [HideInInspector]
    public int maxLevelId;//最大关卡Id
    int currentLevelId;//当前关卡Id
    /// <summary>
    /// Every 20 levels share one map. Setting level 45, for example, gives map 45 / 20 = 2 and
    /// reads that map's tower point count, so map data must already be loaded before any
    /// assignment.
    /// </summary>
    public int CurrentLevelId
    {
        get { return currentLevelId; }
        set
        {
            currentLevelId = value;
            currentLevelMapId = CurrentLevelId / 20;
            currentMapTowerCount = mtfGameXmlData.lsMapData[currentLevelMapId].lsTowerPoint.Count;
        }
    }
    Texture curMapTexture;//当前地图的贴图
    UITexture MapTexture;//地图贴图

    Transform MonsterParent;//怪物的父对象
    Transform TowerParent;//塔的父对象

    [HideInInspector]
    public Transform WaveGuide;//波数提示父对象

    [HideInInspector]
    public bool isInFight;//是否在战斗

    /// <summary>
    /// Counts monsters that have not been spawned yet. InstantiateMonster adds each wave's total
    /// and CreateMonster subtracts one per spawn, so zero means every monster is on the field.
    /// </summary>
    int surplusNum;//怪物剩余个数
    public TFGameXmlData mtfGameXmlData = new TFGameXmlData();//游戏配置信息

    public Dictionary<int, TowerTexture> dicTowerTexture = new Dictionary<int, TowerTexture>();//炮塔贴图容器

    [HideInInspector]
    public List<MonsterData> lsMonsterData = new List<MonsterData>();//初始化总怪物数据列表
    [HideInInspector]
    public List<MapMonsterData> lsMonsterLevelData = new List<MapMonsterData>();//怪物关卡数据列表

    /// <summary>
    /// Written through FailNum, which ignores writes outside a fight.
    /// </summary>
    int failNum;//怪物逃跑的个数
    /// <summary>
    /// Set by ResultWin once the last level is won; CheckChangeMap then stops advancing.
    /// </summary>
    bool isAllClear;//是否已通关最后一关
    [HideInInspector]
    public GameObject GameLogo;//游戏LOGO
    GameObject serverLabel;//服务器登录提示
    GameObject QuitPanel;
    public List<HeroData> lsAllOwnHero = new List<HeroData>();//拥有的所有英雄数据列表
    public List<HeroData> lsCanUseHero = new List<HeroData>();//可使用的英雄数据列表
    public List<HeroData> lsAccreditHero = new List<HeroData>();//已授有的英雄数据列表
    /// <summary>
    /// Keyed by 1-based tower position. Positions without a server record hold null, and an entry
    /// with heroId 0 is an assigned tower without a hero.
    /// </summary>
    public Dictionary<int, SingleTowerPoint> dicAccreditTowerData = new Dictionary<int, SingleTowerPoint>();//已授权的塔数据
    public List<TFTowerManager> lsTower = new List<TFTowerManager>();//塔列表
    /// <summary>
    /// Placeholders for positions with no tower record; EnterFightGame destroys them all.
    /// </summary>
    public List<GameObject> lsNullTower = new List<GameObject>();//没有授权的塔
    /// <summary>
    /// Hero-less towers created by CreateNullHeroTower, also destroyed when a fight starts.
    /// </summary>
    List<GameObject> lsNullHero = new List<GameObject>();//没有英雄的塔
    [HideInInspector]
    public List<VipAwardData> lsPrivilegeAward = new List<VipAwardData>();//领取特权礼包数据
    [HideInInspector]
    public List<VipAwardData> lsDayAward = new List<VipAwardData>();//领取每日礼包数据
    [HideInInspector]
    public List<GroupEquip> lsGroupEquip = new List<GroupEquip>();//套装的容器


    #region ---------------- Unity function
    /// <summary>
    /// Runs before Start, so the singleton exists when other scripts' Start methods use it. Audio
    /// flags default to 1 (on) when the preferences were never saved.
    /// </summary>
    void Awake()
    {
        instance = this;
		macAddress = SystemInfo.deviceUniqueIdentifier;
		
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        TFLoadDataManage.isPlayMusic = PlayerPrefs.GetInt("audioset1", 1) == 1 ? true : false;
        TFAudioManager.isOpenSound = PlayerPrefs.GetInt("audioset2", 1) == 1 ? true : false;
    }
    void Start()
    {
        // OpenGameLogo must run first because it parents the logo under UIRoot.parent and caches
        // the server label that later calls toggle.
        OpenGameLogo();//打开游戏界面

        TFAssetsManager.Instance().StartCheckGame();
        FindGameObject();
        LoadGameObject();
    }

	void Update()
	{
		// Escape, Home or Menu opens the quit prompt every time one is pressed.
		if(Input.GetKeyDown(KeyCode.Escape)||Input.GetKeyDown(KeyCode.Home)||Input.GetKeyDown(KeyCode.Menu))
		{
			TFTipPanelManager.GetInstance ().OpenQuitTipPanel ();
		}
	}
    #endregion

    /// <summary>
    /// Unloads unreferenced assets first, then forces a managed collection.
    /// </summary>
    public void CollectAssets()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    public void OpenGameLogo()//打开logo界面
    {
        pfbGameLogo = TFGameTool.LoadUIObject("GameLogo");
        GameLogo = TFGameTool.InstantiateUIObject(pfbGameLogo, UIRoot.parent);
        serverLabel = GameLogo.transform.Find("Label").gameObject;//加载服务器登录的提示
        // The "Label" child is cached here, so SetServerTipEnable only works after OpenGameLogo
        // has run.
        SetServerTipEnable(true);
    }
    public void SetServerTipEnable(bool isenable)//设置服务器登录提示的显示与隐藏
    {
        serverLabel.SetActive(isenable);
    }
    public void OpenWelcomePanel()
    {
        SetServerTipEnable(false);
        pfbWelcomePanel = TFGameTool.LoadUIObject("WelcomePanel");
        TFGameTool.InstantiateUIObject(pfbWelcomePanel, GameLogo.transform);
    }

    /// <summary>
    /// Runs as its own coroutine, so its one-second pauses do not delay the caller.
    /// </summary>
    IEnumerator LoadXmlData()//加载XML配置文件数据
    {
        mtfGameXmlData.LoadXmlType1();//最开始就需要加载的数据
        yield return new WaitForSeconds(1f);
        mtfGameXmlData.LoadXmlType2();//在登录成功之后才加载的数据
        yield return new WaitForSeconds(1f);
        mtfGameXmlData.LoadXmlType3();
    }

    /// <summary>
    /// Does nothing once isLogin is set by InitializeGameScene. Timeline from start: 0 s important
    /// XML load, 1 s initialization, 2 s LoadXmlData starts and type 1 loads, 2.5 s
    /// LoadXmlGameData, 3 s type 2, 4 s type 3. Other game data therefore loads before types 2 and
    /// 3.
    /// </summary>
    IEnumerator IELoadGameDate()
    {
        if (!isLogin)
        {
            //----------------  加载并初始化XML数据
            TFLoadDataManage.instance.LoadImportantXmlData();//加载Xml数据并初始化
            yield return new WaitForSeconds(1f);
            mtfGameXmlData.InitializeImportantXmlData();//初始化游戏配置信息主要数据

            yield return new WaitForSeconds(1f);
            StartCoroutine(LoadXmlData());

            yield return new WaitForSeconds(0.5f);
            //----------------  加载并初始化其他数据
            TFLoadDataManage.instance.LoadXmlGameData();
        }
    }
    public void LoadGameXmlDate()//加载游戏配置数据
    {
        StartCoroutine(IELoadGameDate());
    }
    GameObject pfbGameLogo;
    GameObject pfbWelcomePanel;
    GameObject pfbSkillPanel;
    GameObject pfbTower;
    GameObject pfbTowerNull;
    [HideInInspector]
    public GameObject pfbMonster;

    public void LoadGameObject()//加载指定预制体
    {
        pfbTower = TFGameTool.LoadDeputyPrefab("Tower");
        pfbTowerNull = TFGameTool.LoadDeputyPrefab("TowerNull");
        pfbSkillPanel = TFGameTool.LoadUIObject("SkillPanel");
        pfbMonster = TFGameTool.LoadDeputyPrefab("Monster");//NGUI的贴图动画
    }

    /// <summary>
    /// Caches scene children by name. The MonsterParent, TowerParent and WaveGuide fields stay null
    /// until this runs from Start, and WaveGuide is looked up beside ElementRoot, not under it.
    /// </summary>
    void FindGameObject()
    {
        MapTexture = ElementRoot.Find("MapTexture").GetComponent<UITexture>();
        MonsterParent = ElementRoot.Find("MonsterParent").transform;
        TowerParent = ElementRoot.Find("TowerParent");
        WaveGuide = ElementRoot.parent.Find("WaveGuide").transform;
    }
    /// <summary>
    /// Clears the two name lists from the XML data before the login-success handling, then parses
    /// the server's user data.
    /// </summary>
    public void InitializeGameData()//初始化登录成功之后的游戏数据
    {
        mtfGameXmlData.lsName1.Clear();
        mtfGameXmlData.lsName2.Clear();

        TFLoadDataManage.instance.XXLoginSuccess();
        AnalyzeInitData();
    }

    /// <summary>
    /// isLogin is set last, so a later LoadGameXmlDate call skips reloading.
    /// </summary>
    public void InitializeGameScene()//初始化游戏场景
    {
        TFLoadDataManage.instance.InitMainMenu();
        SetCurrentLevelInfo();
        InitializeTower();
        isLogin = true;
    }

    int monsterid;//怪物ID唯一
    /// <summary>
    /// The setter only takes effect during a fight. Each accepted write rechecks the fail
    /// condition.
    /// </summary>
    public int FailNum
    {
        get { return failNum; }
        set
        {
            if (isInFight)
            {
                failNum = value;
                CheckFailGame();
            }
        }
    }

    /// <summary>
    /// Refreshes the map texture and level animation only on a real map change after the first menu
    /// entry. The chapter index groups ten maps, e.g. map 12 gives ceil(13 / 10) - 1 = 1. The
    /// displayed wave is 1-based within the map, e.g. level 39 gives 40 % 20 = 0, shown as 20.
    /// </summary>
    public void SetCurrentLevelInfo()//设置当前关卡信息
    {
        if (TFMainMenuPanel.instance.defaultMapId != currentLevelMapId)//判断是否更换地图
        {
            TFMainMenuPanel.instance.defaultMapId = currentLevelMapId;
            TFMainMenuPanel.instance.isChangeMap = true;
            if (!TFMainMenuPanel.instance.isFirstEnterMainMenu)//第一次进入游戏主菜单
            {
                SetMapTexture();
                TFMainMenuPanel.instance.OpenLevelAnimationPanel();
            }
        }
        else
        {
            TFMainMenuPanel.instance.isChangeMap = false;
        }
        int chaptersIndex = Mathf.CeilToInt((currentLevelMapId + 1) / 10f) - 1;
        string chaptersStr = "[ffffff]" + mtfGameXmlData.lsChapters[chaptersIndex] + "[-]";//关卡名
        string desStr = "[33cc33]" + mtfGameXmlData.lsDescribe[currentLevelMapId] + "[-]";//波数和关卡描述
        TFMainMenuPanel.instance.mapInfoLabel.text = chaptersStr +"\n" +desStr;

        int currentwaveid = (currentLevelId + 1) % 20;
        int lastValue = currentwaveid == 0 ? 20 : currentwaveid;
        TFMainMenuPanel.instance.monsterWaveLabel.text = "第" + lastValue + "波";
    }

    public void SetMapTexture() //设置地图的贴图
    {
        // The bundle path comes from the current map's configured name.
        string mapurl = "MapTexture/" + mtfGameXmlData.lsMapData[currentLevelMapId].mapName + ".assetbundle";
        TFLoadAssets.instance.GetAssetsSD(mapurl, delegate(WWW www)
        {
            AssetBundle ast = www.assetBundle;
            curMapTexture = ast.mainAsset as Texture;
            MapTexture.mainTexture = curMapTexture;
            // Unload(false) frees the bundle but keeps the loaded texture that the UITexture now
            // uses.
            ast.Unload(false);
        });
    }

    /// <summary>
    /// 解析登录成功之后用户数据
    /// </summary>
    public void AnalyzeInitData()
    {
        // Existing towers, monsters and UI children are destroyed before any new data is applied.
        ClearGameData();//一进来就先清理游戏数据，为了更新LOGO界面背景

        ElementRoot.gameObject.SetActive(true);
        TFStrategyPanel.idBind = (int)TFNetWorkManager.instance.jsRootData["isBind"];//绑定标识
        // The setter runs here, before AnalyzeTowerData, because it computes currentMapTowerCount,
        // which decides how many positions get pre-filled.
        CurrentLevelId = (int)TFNetWorkManager.instance.jsRootData["num"] - 1;//关卡Id,为服务器端关卡Id+1
        // Wave index within the map, e.g. level 45 gives wave 5.
        currentLevelWaveId = CurrentLevelId % 20;//波数
        maxLevelId = currentLevelId;
        AnalyzeTowerData(TFNetWorkManager.instance.jsRootData["towerList"]);//塔的信息
        TFNoticePanel.noticeString = TFNetWorkManager.instance.jsRootData["annouContent"].ToString();
        SetMapTexture();
        SetPlayerHeroData();
    }

    /// <summary>
    /// 解析塔的信息
    /// </summary>
    /// <param name="jstowerList"></param>
    public void AnalyzeTowerData(JsonData jstowerList)//解析塔的字段
    {
        // Every position 1..currentMapTowerCount gets a null entry first, so the 1-based loops
        // over Count elsewhere can index each key. Server records then overwrite by their pos
        // value.
        dicAccreditTowerData.Clear();
        for (int i = 1; i <= currentMapTowerCount; i++)//对字典插入key值
        {
            dicAccreditTowerData[i] = null;
        }

        for (int i = 0; i < jstowerList.Count; i++)
        {
            SingleTowerPoint towerdata = new SingleTowerPoint();
            towerdata.heroId = (int)jstowerList[i]["heroId"];//英雄ID
            towerdata.towerServerId = (int)jstowerList[i]["id"];//塔Id
            towerdata.pointId = (int)jstowerList[i]["pos"];//塔位置
            towerdata.towreId = (int)jstowerList[i]["towerTableId"];//塔配置表里面的Id

            dicAccreditTowerData[towerdata.pointId] = towerdata;
        }
    }
    /// <summary>
    /// 设置玩家英雄数据
    /// </summary>
    public void SetPlayerHeroData()
    {
        GetPlayerAllHero();//得到所拥有的英雄数据
        GetPlayerAccreditHero();//得到授权英雄
        GetPlayerCanUseHero();//得到可用的英雄
    }
    /// <summary>
    /// 得到玩家所有的英雄数据
    /// </summary>
    public void GetPlayerAllHero()
    {
        lsAllOwnHero = HeroDataManage.GetInstance.GetAllHeroData();
    }
    /// <summary>
    /// 得到玩家授权的英雄数据
    /// </summary>
    void GetPlayerAccreditHero()
    {
        lsAccreditHero.Clear();

        // Walks positions 1..Count and adds the first owned hero whose serverID matches each
        // position's heroId. A position with no matching owned hero adds nothing.
        for (int i = 1; i <= dicAccreditTowerData.Count; i++)
        {
            if (dicAccreditTowerData[i] != null)//至少有一个是授权的英雄
            {
                for (int j = 0; j < lsAllOwnHero.Count; j++)
                {
                    if (dicAccreditTowerData[i].heroId == lsAllOwnHero[j].serverID)
                    {
                        lsAccreditHero.Add(lsAllOwnHero[j]);
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 得到玩家可用的英雄数据
    /// </summary>
    public void GetPlayerCanUseHero()
    {
        lsCanUseHero.Clear();

        // Copies the owned list, then removes each assigned hero by List.Remove. Within
        // SetPlayerHeroData these are the same instances taken from lsAllOwnHero.
        for (int i = 0; i < lsAllOwnHero.Count; i++)
        {
            lsCanUseHero.Add(lsAllOwnHero[i]);
        }
        for (int i = 0; i < lsAccreditHero.Count; i++)
        {
            lsCanUseHero.Remove(lsAccreditHero[i]);
        }

    }

    /// <summary>
    /// 更新添加英雄数据
    /// </summary>
    public void UpdateAddHeroData()
    {
        GetPlayerAllHero();
        GetPlayerCanUseHero();
    }
    /// <summary>
    /// 更新减少英雄数据
    /// </summary>
    public void UpdataReduceHeroData(int serverid)
    {
        // If the removed hero was on a tower, it is dropped from the assigned list. Its position's
        // heroId is then set to 0, a hero-less tower is spawned there, and the live tower carrying
        // it is destroyed. Otherwise only the usable list is rebuilt.
        GetPlayerAllHero();
        bool isFindHero = false;
        for (int i = 0; i < lsAccreditHero.Count; i++)
        {
            if (lsAccreditHero[i].serverID == serverid)
            {
                lsAccreditHero.Remove(lsAccreditHero[i]);
                isFindHero = true;
                break;
            }
        }
        if (isFindHero)
        {
            for (int i = 1; i <= dicAccreditTowerData.Count; i++)
            {
                if (dicAccreditTowerData[i] != null && dicAccreditTowerData[i].heroId == serverid)
                {
                    dicAccreditTowerData[i].heroId = 0;
                    CreateNullHeroTower(dicAccreditTowerData[i].pointId, dicAccreditTowerData[i].towreId);
                    break;
                }
            }
            for (int i = 0; i < lsTower.Count; i++)
            {
                if (lsTower[i].heroData.serverID == serverid)
                {
                    Destroy(lsTower[i].gameObject);
                    lsTower.Remove(lsTower[i]);
                    break;
                }
            }
        }
        else
        {
            GetPlayerCanUseHero();
        }
    }
    /// <summary>
    /// 更新英雄全部数据
    /// </summary>
    /// <param name="herodata"></param>
    public void UpdateHeroAllData(HeroData herodata)
    {
        GetPlayerAllHero();
        for (int i = 0; i < lsAccreditHero.Count; i++)
        {
            if (lsAccreditHero[i].serverID == herodata.serverID)
            {
                lsAccreditHero[i] = herodata;
                UpdateTowerHeroData(herodata);
                return;
            }
        }
        for (int i = 0; i < lsCanUseHero.Count; i++)
        {
            if (lsCanUseHero[i].serverID == herodata.serverID)
            {
                lsCanUseHero[i] = herodata;
                return;
            }
        }
    }

    /// <summary>
    /// Updates only the first live tower whose hero has the same serverID.
    /// </summary>
    private void UpdateTowerHeroData(HeroData herodata)//更新炮塔英雄数据
    {
        int attivetowerlengh = lsTower.Count;
        for (int i = 0; i < attivetowerlengh; i++)
        {
            if(lsTower[i].heroData.serverID ==herodata.serverID)
            {
                lsTower[i].heroData =herodata;
                lsTower[i].UpdateHeroDataValue();
                break;
            }
        }
    }

    /// <summary>
    /// Searches only assigned heroes and returns null when none matches.
    /// </summary>
    private HeroData CurrentHeroData(int heroserverid)//根据服务器端的id得到英雄数据
    {
        for (int j = 0; j < lsAccreditHero.Count; j++)
        {
            if (lsAccreditHero[j].serverID == heroserverid)
            {
                return lsAccreditHero[j];
            }
        }
        return null;
    }

    /// <summary>
    /// Each position gets one of three kinds of tower: a full tower when a hero is assigned, a
    /// hero-less tower when heroId is 0, or a placeholder when there is no record. On map 0,
    /// placeholders are made only outside the novice guide, and position 6 never gets one.
    /// </summary>
    void InitializeTower()//初始化炮塔
    {
        lsTower.Clear();
        lsNullTower.Clear();
        lsNullHero.Clear();

        for (int i = 1; i <= dicAccreditTowerData.Count; i++)//遍历所有的塔位置数据
        {
            if (dicAccreditTowerData[i] != null)
            {
                int heroid =dicAccreditTowerData[i].heroId;
                if (dicAccreditTowerData[i].heroId != 0)//必须是实例化有英雄的塔
                {
                    HeroData herodata =CurrentHeroData(heroid);
                    CreateCompleteTower(dicAccreditTowerData[i].pointId, dicAccreditTowerData[i].towreId,herodata);//实例化完整的炮塔
                }
                else//实例化没有英雄的塔
                {
                    CreateNullHeroTower(dicAccreditTowerData[i].pointId, dicAccreditTowerData[i].towreId);
                }
            }
            else//没有授权并且没配置的塔
            {
                if (currentLevelMapId == 0)//当小于第2关可以控制是否实例化
                {
                    if (!TFMainMenuPanel.instance.IsInGuide())//如果不处于新手引导章则实例化墙体
                    {
                        if (i != 6)//这个位置禁止实例化了
                        {
                            CreateNullTower(i);
                        }
                    }
                }
                else
                {
                    CreateNullTower(i);
                }
            }

        }
    }

    /// <summary>
    /// Uses cached textures when this tower id was loaded before. Otherwise they are applied in the
    /// bundle callback, so the returned manager may not have its textures yet.
    /// </summary>
    public TFTowerManager CreateCompleteTower(int posid, int towerid,HeroData herodata)
    {
        TFTowerManager towermanager =  CreateTower(posid,towerid,herodata);

        if (dicTowerTexture.ContainsKey(towerid))
        {
            SetTowerTexture(towermanager, towerid);
        }
        else
        {
            string url = "TowerTexture/Tower" + towerid + ".assetbundle";
            TFLoadAssets.instance.GetAssetsSD(url, delegate(WWW www)
            {
                LoadTowerImage(www, towerid);
                SetTowerTexture(towermanager, towerid);
            });
        }

        return towermanager;
    }

    void LoadTowerImage(WWW www,int towerid)//加载塔图片
    { 
        // Returns early if another request already cached this id, so each id is loaded once.
        if (dicTowerTexture.ContainsKey(towerid))
            return;
        AssetBundle ast = www.assetBundle;
        Object[] obj = ast.LoadAll();
         
        TowerTexture twt = new TowerTexture();

        for (int j = 0; j < obj.Length; j++)
        {
            Texture texture = obj[j] as Texture;
            // Textures are grouped by name prefix: "tower" for the tower frames, "tman2" for
            // attack, "weapon" for weapon frames and "tman1" for waiting. Names matching none are
            // dropped, and order within each list follows LoadAll.
            if (texture.name.Substring(0, 5) == "tower")//炮塔固定贴图
            {
                twt.lsTower.Add(texture);
            }
            else if (texture.name.Substring(0, 5) == "tman2")//炮手处于攻击状态
            {
                twt.lsTman.Add(texture);
            }
            else if (texture.name.Substring(0, 6) == "weapon")//武器序列图
            {
                twt.lsWeapon.Add(texture);
            }
            else if (texture.name.Substring(0, 5) == "tman1")//武器等待状态
            {
                twt.lsAwaitman.Add(texture);
            }
        }
        dicTowerTexture[towerid] = twt;
        ast.Unload(false);
    }

    /// <summary>
    /// posid is a 1-based position and towerid a 1-based index into the tower tables; for example,
    /// posid 3 reads tower point index 2. herodata must be non-null because its serverID is read
    /// below.
    /// </summary>
    TFTowerManager CreateTower(int posid, int towerid,HeroData herodata)
    {
        Vector3 towerpostion = mtfGameXmlData.lsMapData[currentLevelMapId].lsTowerPoint[posid - 1];//创建的塔位置
        GameObject objtower = TFGameTool.InstantiateUIObject(pfbTower, TowerParent.transform, towerpostion);//实例化塔
        objtower.name = "Tower" + towerid;
        TFTowerManager towermanager = objtower.GetComponent<TFTowerManager>();
        towermanager.isLookAtHitTarget = mtfGameXmlData.lsTowerAttribute[towerid - 1].islookattarget;//是否是拥有攻击面
        towermanager.curPostionId = posid;//位置id
        towermanager.towerData = mtfGameXmlData.lsTowerData[towerid - 1];
        towermanager.heroData = herodata;
        // The weapon prefab path joins the attribute's hit type and direction type.
        string weaponpath = mtfGameXmlData.lsTowerAttribute[towerid - 1].hittype;
        weaponpath += mtfGameXmlData.lsTowerAttribute[towerid - 1].directiontype;
        towermanager.pfbweapon = TFGameTool.LoadTowerWeapon(weaponpath);
        // Only towers made here go into lsTower; the other tower types are tracked elsewhere or
        // not at all.
        lsTower.Add(towermanager);

        HeroDataManage.GetInstance.StateTwoer(herodata.serverID, towerid.ToString());

        return towermanager;
    }

    /// <summary>
    /// Frame 0 of each list becomes the still image, so a tower id needs at least one "tower" and
    /// one "tman1" texture. The gunner child is raised by the tower's configured offsetY.
    /// </summary>
    private void SetTowerTexture(TFTowerManager towermanager, int towerid)
    {
        towermanager.towerAnimation.lsTexture = dicTowerTexture[towerid].lsTower;
        UITexture tower_Texture = towermanager.gameObject.GetComponent<UITexture>();
        tower_Texture.mainTexture = towermanager.towerAnimation.lsTexture[0];
        tower_Texture.MakePixelPerfect();

        TFAttactAnimation mhero = towermanager.transform.Find("mHero").GetComponent<TFAttactAnimation>();
        mhero.transform.localPosition = new Vector3(0, mtfGameXmlData.lsTowerAttribute[towerid - 1].offsetY, 0.0f);
        mhero.hitAnimation.lsTexture = dicTowerTexture[towerid].lsTman;
        mhero.awaitAnimation.lsTexture = dicTowerTexture[towerid].lsAwaitman;
        UITexture mherotexture = mhero.gameObject.GetComponent<UITexture>();
        mherotexture.mainTexture = mhero.awaitAnimation.lsTexture[0];
        mherotexture.MakePixelPerfect();
    }

    /// <summary>
    /// Builds a display-only tower: its TFTowerManager and gunner animation components are
    /// destroyed, and it is not added to lsTower. Textures come from the cache or the bundle
    /// callback, as for battle towers.
    /// </summary>
    public GameObject CreateUITower(int tid, Vector3 pos, Transform towerparent)
    {
        GameObject uiTower = TFGameTool.InstantiateUIObject(pfbTower, towerparent, pos);
        uiTower.name = "Tower" + tid;

        GameObject mhero = uiTower.transform.Find("mHero").gameObject;
        mhero.transform.localPosition = new Vector3(0, mtfGameXmlData.lsTowerAttribute[tid - 1].offsetY, 0.0f);

        TFTowerManager towerManager = uiTower.GetComponent<TFTowerManager>();
        Destroy(towerManager);
        TFAttactAnimation mother = mhero.GetComponent<TFAttactAnimation>();
        Destroy(mother);

        UITexture towertex = uiTower.GetComponent<UITexture>();
        UITexture mherotexture = mhero.gameObject.GetComponent<UITexture>();

        if (dicTowerTexture.ContainsKey(tid))
        {
            towertex.mainTexture = dicTowerTexture[tid].lsTower[0];
            towertex.MakePixelPerfect();

            mherotexture.mainTexture = dicTowerTexture[tid].lsAwaitman[0];
            mherotexture.MakePixelPerfect();
        }
        else
        {
            string url = "TowerTexture/Tower" + tid + ".assetbundle";
            TFLoadAssets.instance.GetAssetsSD(url, delegate(WWW www)
            {
                LoadTowerImage(www, tid);

                towertex.mainTexture = dicTowerTexture[tid].lsTower[0];
                towertex.MakePixelPerfect();

                mherotexture.mainTexture = dicTowerTexture[tid].lsAwaitman[0];
                mherotexture.MakePixelPerfect();
            });
        }

        return uiTower;
    }

    /// <summary>
    /// Only ids 1 through the cache's current count are checked. An id is removed when the inner
    /// scan over live towers ends without a curTowerId match.
    /// </summary>
    public void ClearTowerAssets()//清理炮塔素材
    {
        int towerdiclength = dicTowerTexture.Count;
        int actvietowerlength = lsTower.Count;
        bool isremove = false;
        for (int i = 0; i < towerdiclength; i++)
        {
             for (int j = 0; j < actvietowerlength; j++)
             {
                 if (lsTower[j].curTowerId == i + 1)
                 {
                     isremove = false;
                     break;
                 }
                 else
                 {
                     isremove = true;
                 }
             }
             if (isremove)
             {
                 dicTowerTexture.Remove(i + 1);
             }
        }
    }
    /// <summary>
    /// 创建没有英雄的炮塔
    /// </summary>
    /// <param name="posid"></param>
    /// <param name="towerid"></param>
    public void CreateNullHeroTower(int posid, int towerid)
    {
        Vector3 towerpostion = mtfGameXmlData.lsMapData[currentLevelMapId].lsTowerPoint[posid - 1];//创建的塔位置
        GameObject tower = TFGameTool.InstantiateUIObject(pfbTower, TowerParent.transform, towerpostion);//实例化塔
        tower.name = "TowerNull" + posid;
        TFTowerManager towermanager = tower.GetComponent<TFTowerManager>();
        // Marked as having no hero and kept out of lsTower. Textures are applied before the gunner
        // child is swapped for a "NullSign" marker.
        towermanager.isOwnHero = false;
        towermanager.curPostionId = posid;//位置id
        towermanager.towerData = mtfGameXmlData.lsTowerData[towerid - 1];
        if (dicTowerTexture.ContainsKey(towerid))
        {
            SetTowerTexture(towermanager, towerid);
            GameObject mhero = towermanager.transform.Find("mHero").gameObject;
            Destroy(mhero);
            // Destroy is deferred to the end of the frame, so the destroyed gunner's localPosition
            // can still be read to place the marker.
            TFGameTool.InstantiateUIObject(TFGameTool.LoadUIObject("NullSign"), tower.transform, mhero.transform.localPosition);
            lsNullHero.Add(tower);
        }
        else
        {
            string url = "TowerTexture/Tower" + towerid + ".assetbundle";
            TFLoadAssets.instance.GetAssetsSD(url, delegate(WWW www)
            {
                LoadTowerImage(www, towerid);
                SetTowerTexture(towermanager, towerid);

                GameObject mhero = towermanager.transform.Find("mHero").gameObject;
                Destroy(mhero);
                TFGameTool.InstantiateUIObject(TFGameTool.LoadUIObject("NullSign"), tower.transform, mhero.transform.localPosition);
                lsNullHero.Add(tower);
            });
        }
    }
    /// <summary>
    /// 创建没有权限的炮塔
    /// </summary>
    /// <param name="posid"></param>
    public GameObject CreateNullTower(int posid)
    {
        // Uses the TowerNull prefab with no manager setup. Placeholders are tracked only so that
        // EnterFightGame can remove them.
        Vector3 towerpostion = mtfGameXmlData.lsMapData[currentLevelMapId].lsTowerPoint[posid - 1];//创建的塔位置
        GameObject tower = TFGameTool.InstantiateUIObject(pfbTowerNull, TowerParent.transform, towerpostion);//实例化塔
        tower.name = "TowerNull" + posid;
        lsNullTower.Add(tower);
        return tower;
    }

    /// <summary>
    /// 进入战斗的准备工作
    /// </summary>
    public void EnterFightGame()
    {
        // Destroys both placeholder lists, then clears them so nothing stale remains.
        foreach (GameObject nulltower in lsNullTower)//把没有授权的炮塔显示状态关闭
        {
            Destroy(nulltower);
        }
        foreach (GameObject nullhero in lsNullHero)
        {
            Destroy(nullhero);
        }
        lsNullTower.Clear();
        lsNullHero.Clear();
        // isInFight must be true before FailNum is reset, because the setter ignores writes
        // outside a fight.
        isInFight = true;
        FailNum = 0;
        TFGameTool.InstantiateUIObject(pfbSkillPanel);
        SetCurrentLevelInfo();
    }

    void CheckFailGame()//怪物逃脱值
    {
        // Fires only when escapes exactly equal the configured limit during a fight. isInFight is
        // cleared first, so later escapes cannot trigger it again.
        if (failNum == mtfGameXmlData.failNum && isInFight)
        {
            TFFightManager.instance.ClearFightAssets();//清理战斗素材
            isInFight = false;
            // StopAllCoroutines ends every coroutine on this component, including pending
            // CreateMonster spawns.
            StopInstantiateMonster();//主要是为了把删掉的可能产生的怪物清除掉
            SendFightResultToServer();
        }
       
    }
    public void CheckSuccessGame()//怪物全部被消灭掉算胜利
    {
        // surplusNum of 0 means every monster has spawned; the child count check then requires one
        // child left under MonsterParent. A first play goes to the story. In the guide, a callback
        // registered for this level replaces the result post; otherwise the result is sent after 2
        // seconds.
        if (surplusNum == 0 && MonsterParent.childCount == 1 && isInFight)
        {
            TFFightManager.instance.ClearFightAssets();//清理战斗素材
            isInFight = false;
            if (TFWelcomePanel.isFirstPlayGame)
            {
                TFGameStoryPanel.instance.StoryOver();//播游戏故事
            }            
            else if (TFMainMenuPanel.instance.IsInGuide())//检查新手引导是否结束
            {
                if (TFGuideManager.GetInstance().dicNoviciateWaveOverFightGuide.ContainsKey(instance.CurrentLevelId))
                {
                    TFGuideManager.GetInstance().dicNoviciateWaveOverFightGuide[CurrentLevelId]();//攻击波数结束之后的引导事件
                }
                else
                {
                    // Invoke finds the method by name, so renaming SendFightResultToServer breaks
                    // this call silently.
                    Invoke("SendFightResultToServer", 2);//打完一波之后等2秒算输赢
                }
            }
            else
            {                
                Invoke("SendFightResultToServer", 2);//打完一波之后等2秒算输赢
            }
        }
    }

    public void SendFightResultToServer()
    {
        // Map and wave are sent 1-based. The success handler is assigned before posting, so it
        // belongs to this request.
        Dictionary<string, string> content = new Dictionary<string, string>() {
				{ "type",  "gameOver"},
				{ "mapId",  (instance.currentLevelMapId+1).ToString () },            
				{ "num", (currentLevelWaveId+1).ToString () },
                { "failNum", failNum.ToString()}          
			};
        TFNetWorkManager.instance.ResultSuccessEvent = delegate()
        {
            TFMainMenuPanel.instance.PlayOverFightAnimation();
            // Ten or more escapes count as a loss.
            if (failNum >= 10)
                ResultFail();
            else if (failNum < 10)
                ResultWin();
        };
        StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.levelUrl, content));
    }

    void ResultFail()
    {
        TFScorePanel.isWin = false;
    }

    /// <summary>
    /// Level 1199 is the last one advanced from. Winning it sets isAllClear instead. Otherwise the
    /// level and wave both go up, and maxLevelId tracks the highest level reached.
    /// </summary>
    void ResultWin()
    {
        TFScorePanel.isWin = true;
        if (CurrentLevelId < 1199)
        {
            CurrentLevelId++;
            currentLevelWaveId++;
            if (currentLevelId > maxLevelId)//更新最大关卡Id
            {
                maxLevelId = currentLevelId;
            }
        }
        else
        {
            isAllClear = true;
        }
    }
    public void CheckChangeMap()//是否更换地图
    {
        if (!isAllClear) //如果没有通关
        {
            // The wave reaches 20 only after ResultWin on a map's last level. For example, level
            // 39 at wave 19 becomes level 40, wave 20, which moves to map 2.
            if (currentLevelWaveId == 20)//一关打完
            {
                ChangeMapData();
            }
            else
            {
                ResetGameData();
                TFScorePanel.instance.CloseScorePanel();
            }
        }
        else
        {
            Debug.Log("通关了");
        }
    }
    void ChangeMapData()//地图更换之后加载的新地图数据
    {
        Dictionary<string, string> content = new Dictionary<string, string>() {
				{ "type",  "detail"},
				{ "mapId",  (currentLevelMapId+1).ToString () }        
			};
        TFNetWorkManager.instance.ResultSuccessEvent = delegate()
        {
            // The wave is recomputed from the already advanced level, so 40 gives 0. The new map's
            // tower list from the server then rebuilds assignments and the scene.
            currentLevelWaveId = CurrentLevelId % 20;//波数
            AnalyzeTowerData(TFNetWorkManager.instance.jsRootData["towerList"]) ;//塔的信息
            SetPlayerHeroData();
            ResetGameData();
            TFScorePanel.instance.CloseScorePanel();
        };
        StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.levelUrl, content));
    }
    /// <summary>
    /// 当打赢只过波数不过关时，清除怪物和武器
    /// </summary>
    public void ClearMonster()
    {
        DestroyParentChild(MonsterParent);
    }
    /// <summary>
    /// Clears towers, monsters and wave guides, then rebuilds the level labels, towers, waiting
    /// panel and guide wave in that order.
    /// </summary>
    public void ResetGameData()//更换地图之后游戏数据的初始化
    {
        DestroyParentChild(TowerParent.transform);
        DestroyParentChild(MonsterParent);
        DestroyParentChild(WaveGuide);
        SetCurrentLevelInfo();
        InitializeTower();
        TFMainMenuPanel.instance.InitializeWaitPanel();
        TFGuideManager.GetInstance().SetGuideWave();
    }
    public void DestroyParentChild(Transform target)//销毁父对象下的孩子
    {
        // Destroy is deferred, so childCount stays the same during the loop and every child is
        // visited.
        for (int i = 0; i < target.childCount; i++)
        {
            Destroy(target.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Unlike ResetGameData, this also clears UIRoot's children and leaves WaveGuide intact.
    /// </summary>
    public void ClearGameData()//游戏数据清除
    {
        DestroyParentChild(TowerParent.transform);
        DestroyParentChild(MonsterParent);
        DestroyParentChild(UIRoot);
    }

    public void StopInstantiateMonster()//停止怪物的实例化
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// 解析怪物列表Json数据
    /// </summary>
    /// <param name="jsdata"></param>
    public void AnalyzeMonsterData(JsonData jsdata)
    {
		// Monster types and wave rows are parsed into fresh lists. Float fields go through
		// ToString and float.Parse, so JSON integers and decimals both convert.
		TFLoadDataManage.instance.StopMusic ();
        int monstarteamplate = jsdata["monsterDataList"].Count;//怪物的种类
        int monsterleveltemplate = jsdata["monsterLevelDataList"].Count;//波数的格式
        lsMonsterData.Clear();
        for (int i = 0; i < monstarteamplate; i++)
        {
            JsonData data = jsdata["monsterDataList"][i];

            MonsterData monstertamplate = new MonsterData();
            monstertamplate.id = (int)data["id"];
            monstertamplate.img = data["img"].ToString();
            monstertamplate.hp = (int)data["hp"];
            monstertamplate.speed = float.Parse(data["speed"].ToString());
            monstertamplate.monsterType = (int)data["monsterType"];
            monstertamplate.scale = float.Parse(data["size"].ToString());

            lsMonsterData.Add(monstertamplate);
        }

        lsMonsterLevelData.Clear();
        for (int i = 0; i < monsterleveltemplate; i++)
        {
            JsonData data = jsdata["monsterLevelDataList"][i];

            MapMonsterData monsterleveldata = new MapMonsterData();
            monsterleveldata.monsterWave = (int)data["monsterWave"];
            monsterleveldata.startTime = float.Parse(data["startTime"].ToString());
            monsterleveldata.roadNum = (int)data["road_num"];
            monsterleveldata.cdTime = float.Parse(data["cdTime"].ToString());
            monsterleveldata.monsterId = (int)data["monsterId"];
            monsterleveldata.monsterNum = (int)data["monsterNum"];

            lsMonsterLevelData.Add(monsterleveldata);
        }
    }

    /// <summary>
    /// Starts one coroutine per wave row, all running in parallel, and sums their counts into
    /// surplusNum. For example, rows of 5 and 3 monsters give 8.
    /// </summary>
    public void InstantiateMonster()
    {
        monsterid = 0;
        surplusNum = 0;
        int monster_wave_length = lsMonsterLevelData.Count;

        for (int i = 0; i < monster_wave_length; i++)
        {
            StartCoroutine(CreateMonster(lsMonsterLevelData[i]));
            surplusNum += lsMonsterLevelData[i].monsterNum;
        }

        TFLoadDataManage.instance.PlayMusic(1);
    }
    /// <summary>
    /// Waits the row's startTime, then spawns monsterNum monsters with cdTime between them.
    /// monsterid is shared by all rows, so names stay unique across parallel coroutines.
    /// </summary>
    IEnumerator CreateMonster(MapMonsterData mapmonsterdata)
    {
        yield return new WaitForSeconds(mapmonsterdata.startTime);
        for (int j = 0; j < mapmonsterdata.monsterNum; j++)
        {
            monsterid++;
            GameObject monster = Instantiate(pfbMonster) as GameObject;
            monster.transform.parent = MonsterParent;
            monster.transform.localScale = Vector3.one;//需要NGUI
            TFMonsterManager monsterattribute = monster.GetComponentInChildren<TFMonsterManager>();
            // Takes the first monster type whose id matches. If none matches, monsterData is left
            // as the prefab set it.
            for (int i = 0; i < lsMonsterData.Count; i++)
            {
                if(mapmonsterdata.monsterId == lsMonsterData[i].id)
                {
                    monsterattribute.monsterData = lsMonsterData[i];
                    break;
                }
            }

            // road_num is 1-based. The monster starts at the first point of that path on the
            // current map.
            monsterattribute.wayId = mapmonsterdata.roadNum - 1;
            monster.transform.localPosition = mtfGameXmlData.lsMapData[currentLevelMapId].wayRoot.lsWayType[mapmonsterdata.roadNum - 1].lsPosPoint[0];//第一个点
            monster.name = "monster" + monsterid;
            surplusNum -= 1;
            yield return new WaitForSeconds(mapmonsterdata.cdTime);
        }
    }
}
