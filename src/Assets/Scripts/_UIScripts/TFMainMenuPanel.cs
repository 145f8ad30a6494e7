/*
 * Runs the main menu as a singleton panel. It loads UI prefabs at start, opens menu panels on
 * request, and sends level, world map, shop, auto-buy and quick-battle requests to the server.
 * Each request sets a handler on the shared network manager's event field and then starts the
 * PostDataToServer coroutine. The handler reads the parsed reply from jsRootData. Assigning the
 * handler replaces whatever handler was set there before. Level star and reward data are cached
 * here for other panels to read, and a repeating call asks the game manager to collect assets
 * every 30 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class TFMainMenuPanel : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake. Other scripts, and the server callbacks below, reach this panel through
	/// it.
	/// </summary>
	public static TFMainMenuPanel instance;

	/// <summary>
	/// Upper bound on the current level id for IsInGuide.
	/// </summary>
	[HideInInspector]public int guideCount = 12;
	[HideInInspector]public float scale;
	public UILabel mapInfoLabel;
	public UILabel monsterWaveLabel;
	public GameObject WindowPanel;
	private GameObject selectEffect;
	/// <summary>
	/// Raw star entries from the server, each split by ConvertLevelStarData into wave, star count
	/// and status.
	/// </summary>
	[HideInInspector]public List<string> lsStringLevelStarData = new List<string>();
	/// <summary>
	/// Keyed by monster wave minus one, so wave 1 is stored at key 0.
	/// </summary>
	public Dictionary<int, LevelData> dicLevelData = new Dictionary<int, LevelData>();
	[HideInInspector]public bool isFirstEnterMainMenu;
	[HideInInspector]public int defaultMapId;
	/// <summary>
	/// While true, the next OpenSelectLevel asks for reward data and reparses it. Its callback
	/// clears the flag afterwards.
	/// </summary>
	[HideInInspector]public bool isChangeMap;
	/// <summary>
	/// One entry per reward row in the server reply, each holding the awards from that row's four
	/// columns.
	/// </summary>
	[HideInInspector]public List<VipAwardData> lsLevelRewardData = new List<VipAwardData>();

	/// <summary>
	/// Held prop with id 58. When it is null, the player is counted as holding zero.
	/// </summary>
	public PropData FightPropCards;
	public UILabel fightCardsLabel;
	private GameObject QuickFightPanel;

	[HideInInspector]public GameObject pfbTowerArea;
	[HideInInspector]public GameObject pfbTowerButton;
	private GameObject pfbHeroSmallTipPanel;
	[HideInInspector]private GameObject pfbFightAnimationPanel;
	private GameObject pfbScorePanel;
	private GameObject pfbFighLevelPanel;
  private GameObject pfbShopPanel;
	private GameObject pfbStrategyPanel;
	private GameObject pfbVipPanel;
	private GameObject pfbSelectEffect;
	private GameObject pfbWorldMapPanel;
	private GameObject pfbQuickFightPanel;
	private GameObject pfbBuildTowerEffect;
	private GameObject pfbNoticePanel;
	[HideInInspector]public GameObject pfbTextureAnimation;
	/// <summary>
	/// Filled from the asset bundle in StartQuickFight and handed to the quick-fight animation as
	/// the same list. It is cleared after the quick-battle reply.
	/// </summary>
	private List<Texture> lsQuickTexture = new List<Texture>();

	/// <summary>
	/// Sets instance in Awake rather than Start, so other scripts can use it from their own Start.
	/// </summary>
	void Awake(){
		instance = this;
		defaultMapId = -1;
		isChangeMap = false;
		pfbTextureAnimation = TFGameTool.LoadDeputyPrefab("TextureAnimation");
	}

	void Start () {
		isFirstEnterMainMenu = true;
		// Only the x component of the UI root scale is kept.
		scale = FindObjectOfType<UIRoot>().transform.localScale.x;
		pfbTowerArea = TFGameTool.LoadUIObject("TowerArea");
		pfbTowerButton = TFGameTool.LoadUIObject("TowerButton");
		pfbFighLevelPanel = TFGameTool.LoadUIObject("FightLevelPanel");
		pfbScorePanel = TFGameTool.LoadUIObject("ScorePanel");
		pfbWorldMapPanel = TFGameTool.LoadUIObject("WorldMapPanel");
		pfbFightAnimationPanel = TFGameTool.LoadUIObject("FightAnimationPanel");
		pfbBuildTowerEffect = TFGameTool.LoadDeputyPrefab("BuildTowerEffect");
		pfbSelectEffect = Resources.Load("XX_UI/UIEffect/Effect") as GameObject;
		pfbQuickFightPanel = TFGameTool.LoadUIObject("QuickFightPanel");
		pfbNoticePanel = TFGameTool.LoadUIObject("NoticePanel");

		InitializeWaitPanel();
		UpdateFightCardsCount();

		if(TFWelcomePanel.isFirstPlayGame == false){

			// The guide wave is set before IsInGuide is checked.
			TFGuideManager.GetInstance().SetGuideWave();
			if(IsInGuide() == false){
				// isFirstEnterMainMenu stays true on a first play or while the player is still in
				// the guide.
				isFirstEnterMainMenu = false;
				StartCoroutine(YieldOpenNoticePanel());
				MainUpdateOpenModel.Instance.SetModelHidd();
			}
		}
		// CollectAssets is invoked by name: first after 30 seconds, then every 30 seconds.
		// Renaming the method breaks this call.
		InvokeRepeating("CollectAssets",30f,30f);
	}

	private void CollectAssets(){
		TFGameManager.instance.CollectAssets();
	}

	/// <summary>
	/// Returns false when maxLevelId is above the current level. Otherwise it returns true only
	/// below guideCount. Example: max 5, current 5, guideCount 12 gives true; max 8, current 5
	/// gives false.
	/// </summary>
	public bool IsInGuide(){
		if(TFGameManager.instance.maxLevelId > TFGameManager.instance.CurrentLevelId)
			return false;
		else{
			if(TFGameManager.instance.CurrentLevelId < guideCount)
				return true;
			else 
				return false;
		}
	}

	/// <summary>
	/// Polls every 0.1 seconds until the welcome panel instance is gone. It then opens the notice,
	/// whose close button opens the level animation panel.
	/// </summary>
	IEnumerator YieldOpenNoticePanel(){
		while(null != TFWelcomePanel.instance){
			yield return new WaitForSeconds(0.1f);
		}
		OpenNoticePanel(OpenLevelAnimationPanel);
	}

	/// <summary>
	/// The callback is added to the close button's onClick, so it runs when the player closes the
	/// notice. A null callback adds nothing.
	/// </summary>
	public void OpenNoticePanel(EventDelegate.Callback callback){
		GameObject notice = TFGameTool.InstantiateUIObject(pfbNoticePanel);
		if(callback != null){
			UIButton close = notice.transform.Find("AnchorTop/Panel/CloseButton").GetComponent<UIButton>();
			EventDelegate.Add(close.onClick,callback);
		}
	}

	public void OpenLevelAnimationPanel(){
		GameObject lvasset = TFGameTool.LoadUIObject("LevelAnimationPanel");
		TFGameTool.InstantiateUIObject(lvasset);
	}

	/// <summary>
	/// Reloads the effect prefab if it is still null. The same size is applied to width and height,
	/// so the sprite is always square.
	/// </summary>
	public GameObject CreateSelectEffect(Transform parent,Vector3 pos,int size,int depth,float scale){
		if(null == pfbSelectEffect){
			pfbSelectEffect = Resources.Load("XX_UI/UIEffect/Effect") as GameObject;
		}
		GameObject obj = TFGameTool.InstantiateUIObject(pfbSelectEffect,parent,pos,scale);
		UI2DSprite sprite = obj.GetComponent<UI2DSprite>();
		sprite.SetDimensions(size,size);
		sprite.depth = depth;
		return obj;
	}

	public void CreateBuildTowerEffect(Vector3 pos){
		TFGameTool.InstantiateUIObject(pfbBuildTowerEffect,pos);
	}

	public GameObject OpenHeroSmallTipPanel(Transform parent){
		if(null == pfbHeroSmallTipPanel){
			pfbHeroSmallTipPanel = TFGameTool.LoadUIObject("HeroTipPanel");
		}
		return TFGameTool.InstantiateUIObject(pfbHeroSmallTipPanel,parent);
	}

	/// <summary>
	/// Linear search that matches on items, not id. It returns the first match, or null when none
	/// matches.
	/// </summary>
	public ShopData GetShopDataById(int goodsid){
		ShopData sData = null;
		foreach(ShopData data in TFGameManager.instance.mtfGameXmlData.lsShopData){
			if(data.items == goodsid )
			{
				sData = data;
				return sData;
			}
		}
		return null;
	}

	public void InitializeWaitPanel(){
		WindowPanel.SetActive(true);
	}

	public void ClickOpenWroldMap(){
		if(!TFGameManager.instance.isInFight){
			OpenWorldMap();
		}
	}

	/// <summary>
	/// At least one tower must be deployed before levels can be selected; otherwise a tip is shown.
	/// </summary>
	public void ClickOpenSelectLevelPanel(){
		if(TFGameManager.instance.lsTower.Count > 0){
			OpenSelectLevel();
		}else{
			TFTipPanelManager.GetInstance().OpenSmallTipPanel("请先派驻英雄再战斗");
		}
	}
	
	private void OpenSelectLevel(){

		Dictionary<string, string> postDic = null;
		// hasSend is included exactly when the reply's reward list will be parsed: after a map
		// change, or when no rewards are cached. The mapId sent is currentLevelMapId plus one, so
		// map 0 is sent as "1".
		if(isChangeMap || instance.lsLevelRewardData.Count == 0){
			postDic = new Dictionary<string, string>(){
				{"type","searchone"},
				{"mapId",(TFGameManager.instance.currentLevelMapId + 1).ToString()},
				{"hasSend","1"}
			};
		}else{
			postDic = new Dictionary<string, string>(){
				{"type","searchone"},
				{"mapId",(TFGameManager.instance.currentLevelMapId + 1).ToString()}
			};
		}

		// Repeats the request's condition, so rewards are reparsed only for requests that asked
		// for them. Stars are parsed every time before the level panel is created under this
		// panel.
		TFNetWorkManager.instance.ResultSuccessEvent = delegate(){
			if(isChangeMap || instance.lsLevelRewardData.Count == 0){
				AnalyzeLevelRewardData();
				isChangeMap = false;
			}
			AnalyzeLevelStarData();
			TFGameTool.InstantiateUIObject(pfbFighLevelPanel,transform);
		};
		StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.levelUrl,postDic));
	}

	public void AnalyzeLevelStarData(){
		lsStringLevelStarData.Clear();

		for(int i = 0; i < TFNetWorkManager.instance.jsRootData["guanqiaStarList"].Count;i ++){
			lsStringLevelStarData.Add(TFNetWorkManager.instance.jsRootData["guanqiaStarList"][i].ToString());
		}

		ConvertLevelStarData();
	}

	/// <summary>
	/// Example: "3_2_1" gives wave 3, 2 stars and status 1, stored at key 2. A later entry with the
	/// same wave overwrites an earlier one. An entry with fewer than three parts, or with
	/// non-numeric parts, throws.
	/// </summary>
	private void ConvertLevelStarData(){
		dicLevelData.Clear();
		for(int i = 0; i < lsStringLevelStarData.Count; i++){
			string[] ldata = instance.lsStringLevelStarData[i].Split('_');
			int monster = int.Parse(ldata[0]);
			LevelData data = new LevelData();
			data.monterwave = monster;
			data.starnum = int.Parse(ldata[1]);
			data.status = int.Parse(ldata[2]);
			dicLevelData[monster - 1] = data;
		}
	}

	/// <summary>
	/// Each row needs at least four columns. Every award from every column is flattened into one
	/// VipAwardData per row.
	/// </summary>
	private void AnalyzeLevelRewardData(){
		JsonData lsReward = TFNetWorkManager.instance.jsRootData["guanqiaRewardList"];
		lsLevelRewardData.Clear();
		for(int i = 0; i < lsReward.Count; i++){
			VipAwardData awardgold = new VipAwardData();
			for(int j = 0; j < 4; j ++){
				string itemMessage = lsReward[i][j].ToString();
				// Column 0 maps to type 1, column 1 to 2, column 2 to 3 and column 3 to 11.
				int type = j == 3 ? 11 : j + 1;
				List<Award> ldata = TFGameManager.instance.mtfGameXmlData.AddAwardItems(itemMessage,type);
				foreach(Award award in ldata){
					awardgold.lsVipAward.Add(award);
				}
			}
			lsLevelRewardData.Add(awardgold);
		}
	}

  /// <summary>
  /// The window panel is hidden and the static fight type and enter flag are set before the
  /// animation panel is created, which reads them.
  /// </summary>
  public void PlayStartFightAnimation(){
		WindowPanel.SetActive(false);
		TFFightPanelAnimation.fightType = TFFightPanelAnimation.FightType.Normal;
		TFFightPanelAnimation.isEnterGame = true;
		OpenFightAnimationPanel();
	}

	public void OpenFightAnimationPanel(){
		TFGameTool.InstantiateUIObject(pfbFightAnimationPanel);
	}

	/// <summary>
	/// Reuses the same animation panel with isEnterGame false and adds the score panel on top.
	/// </summary>
	public void PlayOverFightAnimation(){
		TFFightPanelAnimation.isEnterGame = false;
		OpenFightAnimationPanel();
		TFGameTool.InstantiateUIObject(pfbScorePanel);
	}

  public void ClickOpenShopPanel(){
		if(null == pfbShopPanel){
			pfbShopPanel = TFGameTool.LoadUIObject("ShopPanel");
		}
		TFGameTool.InstantiateUIObject(pfbShopPanel,this.transform);
	}

	/// <summary>
	/// Unlike ClickOpenShopPanel, the panel is created without this transform as parent.
	/// currentitemid is set to 3 right after instantiation.
	/// </summary>
	public void OpenRechargePanel(){
		if(null == pfbShopPanel){
			pfbShopPanel = TFGameTool.LoadUIObject("ShopPanel");
		}
		TFShopPanel panel = TFGameTool.InstantiateUIObject(pfbShopPanel).GetComponent<TFShopPanel>();
		panel.currentitemid = 3;
	}

  /// <summary>
  /// Uses ResultSendEvent instead of ResultSuccessEvent, so GetResultEvent must check the result
  /// code itself.
  /// </summary>
  public void BuyGoodsSendDataToServer(ShopData shopdata,int goodscount){
		Dictionary<string,string> postDic = new Dictionary<string, string>(){
			{"type","buy"},
			{"id",shopdata.id.ToString()},
			{"num",goodscount.ToString()}
		};
		TFNetWorkManager.instance.ResultSendEvent = GetResultEvent;
		StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.shopUrl,postDic));
	}
	
	/// <summary>
	/// Result "6" opens a two-button tip wired to ClickRechargeButton. Result "1" shows a success
	/// tip and applies the reply. Any other code shows nothing here.
	/// </summary>
	public void GetResultEvent(){
		if(TFNetWorkManager.instance.GetResult == "6"){
				string tipOne = "您的砖石不足";
				string tipTwo = "首次充值，N倍返还，点击【充值】查看奖励";
				TFTipPanelManager.GetInstance().OpenTipPanel(2,tipOne,tipTwo,ClickRechargeButton);
				TFTipPanelManager.GetInstance().SetButtonText("充值","关闭");
		}else if(TFNetWorkManager.instance.GetResult == "1"){
				string tipStr = "购买成功!";
				TFTipPanelManager.GetInstance().OpenSmallTipPanel(tipStr);
				AnalyzeResultData();
		}
	}

  /// <summary>
  /// The diamond count is overwritten with the server's total. The updated, added and hero lists
  /// are passed on together.
  /// </summary>
  private void AnalyzeResultData(){
		JsonData jsData = TFNetWorkManager.instance.jsRootData;
		HeroDataManage.GetInstance.playerBasicData.diamond = (int)jsData["resultDiamond"];
		JsonData updateList = jsData["updateList"];
		JsonData addList = jsData["addList"];
		JsonData playerHero = jsData["heroList"];
		ServerDataManage.Instance.UpdateGiftData(updateList,addList,playerHero);
	}

	/// <summary>
	/// Runs for either tip button; only the button named "Sure" selects shop tab 3.
	/// </summary>
	public void ClickRechargeButton(){
		if(UIButton.current.name == "Sure"){
			TFShopPanel.instance.ShopItems[3].value = true;
		}
	}

	/// <summary>
	/// dicMapStar is cleared before the request so stars from an earlier map view do not remain.
	/// The callback creates the panel and then fills the dictionary keyed by each entry's num.
	/// </summary>
	public void OpenWorldMap(){
		TFWorldMapPanel.dicMapStar.Clear();
		Dictionary<string,string> postDic = new Dictionary<string, string>(){
			{"type","worldMap"}
		};
		TFNetWorkManager.instance.ResultSuccessEvent = delegate(){
			TFGameTool.InstantiateUIObject(pfbWorldMapPanel);
			JsonData worldMapData = TFNetWorkManager.instance.jsRootData["guanqiaStarList"];
			for(int i = 0; i < worldMapData.Count; i ++){
				int mapid = (int)worldMapData[i]["num"];
				int mapstar = (int)worldMapData[i]["star"];
				TFWorldMapPanel.dicMapStar[mapid] = mapstar;
			}
		};
		StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.levelUrl,postDic));
	}

	public void ClickOpenVipePanel(){
		if(pfbVipPanel == null){
			pfbVipPanel = TFGameTool.LoadUIObject("VipPanel");
		}
		TFGameTool.InstantiateUIObject(pfbVipPanel);
	}

	public void ClickOpenStrategyPanel(){
		if(null == pfbStrategyPanel){
			pfbStrategyPanel = TFGameTool.LoadUIObject("StrategyPanel");
		}
		TFGameTool.InstantiateUIObject(pfbStrategyPanel);
	}

	public void SetAutoBuy(){
		// Flips the stored flag between "1" and "0". The new value is written locally only in the
		// success callback.
		string curvalue = HeroDataManage.GetInstance.playerBasicData.isAutoBuy == "1" ? "0" : "1";
		Dictionary<string,string> postDic = new Dictionary<string, string>(){
			{"value",curvalue}
		};
		TFNetWorkManager.instance.ResultSuccessEvent = delegate(){
			HeroDataManage.GetInstance.playerBasicData.isAutoBuy = curvalue;
		};
		StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.autoBuyUrl,postDic));
	}

	public void EnterSetLevel(int curmapid){
		OpenWorldMap();
	}

	/// <summary>
	/// The label shows held cards over the limit, where the limit is 15 plus fightNum from the VIP
	/// row at index VIPLevel. Example: VIP row fightNum 5 and 4 cards held give "4/20".
	/// </summary>
	public void UpdateFightCardsCount(){
		FightPropCards = PropDataManage.GetInstance.GetPropDataByID(PropType.propType,58);
		int vipLevel = HeroDataManage.GetInstance.playerBasicData.VIPLevel;
		int vipFight = 15 + TFGameManager.instance.mtfGameXmlData.lsVipData[vipLevel].fightNum;
		int stackCount = 0;
		if(FightPropCards == null){
			stackCount = 0;
		}else{
			stackCount = FightPropCards.propStackCount;
		}
		fightCardsLabel.text = stackCount + "/" + vipFight;
		if(FightPropCards != null)
		PropDataManage.GetInstance.ChangeStackCount(FightPropCards.propServerID,stackCount --,PropType.propType);
	}

	/// <summary>
	/// Opens a two-button tip that routes the choice to LoginAgain.
	/// </summary>
	public void MissingLoginAgain(){
		string tipStr = "您长时间未操作，请重新登录!";
		TFTipPanelManager.GetInstance().OpenTipPanel(2,string.Empty,tipStr,LoginAgain);
	}

	/// <summary>
	/// On "Sure", every UI root child except this panel is deactivated before logging in again.
	/// </summary>
	private void LoginAgain(){
		if(UIButton.current.name == "Sure"){
			for (int i = 0;i < TFGameManager.instance.UIRoot.childCount; i++) {
				if(TFGameManager.instance.UIRoot.GetChild(i) != instance.transform)
					TFGameManager.instance.UIRoot.GetChild(i).gameObject.SetActive(false);
			}
			TFWelcomePanel.GetInstance().LoginGameAgain();
		}
	}

	/// <summary>
	/// Appends every texture in the bundle to lsQuickTexture. Unload(false) frees the bundle but
	/// keeps the loaded textures, and the animation starts afterwards.
	/// </summary>
	public void StartQuickFight(){
		string path = "UITexture/QuickFightTexture.assetbundle";
		StartCoroutine(TFLoadAssets.instance.LoadLocalAssetsSD(path,delegate(WWW www) {
			AssetBundle ab = www.assetBundle;
			UnityEngine.Object[] textureObjs = ab.LoadAll();
			for(int i = 0; i < textureObjs.Length; i ++){
				lsQuickTexture.Add(textureObjs[i] as Texture);
			}
			ab.Unload(false);
			PlayQuickFightAnimation();
		}));
	}

	/// <summary>
	/// Loops the frames at speed 0.2 and names GetQuickFightData on this object as the animation's
	/// event function.
	/// </summary>
	private void PlayQuickFightAnimation(){
		QuickFightPanel = TFGameTool.InstantiateUIObject(pfbQuickFightPanel,transform);
		TFPlayTextureAnimation anim = QuickFightPanel.GetComponentInChildren<TFPlayTextureAnimation>();
		anim.currentAnimation.frameSpeed = 0.2f;
		anim.currentAnimation.lsTexture = lsQuickTexture;
		anim.currentAnimation.isOnce = false;
		anim.currentAnimation.eventTarget = gameObject;
		anim.currentAnimation.functionName = "GetQuickFightData";
	}

	/// <summary>
	/// Destroys the animation panel first. It then sends the map, wave and battle count held in
	/// TFScorePanel's statics. On success it marks a win, shows the score panel, subtracts the
	/// battle count from the card stack, refreshes the label and clears the textures.
	/// </summary>
	public void GetQuickFightData(){
		Destroy(QuickFightPanel);
		Dictionary<string,string> postDic = new Dictionary<string, string>(){
			{"type","quickBattle"},
			{"mapId",TFScorePanel.selectMapId.ToString()},
			{"currBoshu",TFScorePanel.selectWave.ToString()},
			{"battleTimes",TFScorePanel.fightTimes.ToString()}
		};
		TFNetWorkManager.instance.ResultSuccessEvent = delegate(){
			TFScorePanel.isWin = true;
			TFGameTool.InstantiateUIObject(pfbScorePanel);
			instance.FightPropCards.propStackCount -= TFScorePanel.fightTimes;
			instance.UpdateFightCardsCount();
			lsQuickTexture.Clear();
		};
		StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.levelUrl,postDic));
	}
}
