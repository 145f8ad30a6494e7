/*
 * Drives one PK battle from opening to result. Start posts an "enter" request whose reply fills
 * lsSelectHero with owned heroes. ClickPKFight posts the fight request, and its reply is parsed
 * into fighters, hero lists and battle cards. LoadPKCardFightAsset then loads one card texture per
 * distinct icon, followed by two hit-effect bundles, and the fight panel is spawned only when all
 * of these have arrived. PlayOverPKFightAnimation ends the battle in one of two ways, chosen by
 * pkFIghtType. Network handlers are assigned with "=", so each request replaces the
 * TFNetWorkManager callback set before it.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// PK战斗管理器.
/// 控制PK界面的开启与关闭,获取PK相关数据
/// date:2014.11.3
/// </summary>
public class TFPKManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake and read by other classes such as TFPKResultPanel; the most recently awakened
	/// instance wins.
	/// </summary>
	public static TFPKManager instance;
	/// <summary>
	/// The lis select hero.
	/// </summary>
	public List<HeroData> lsSelectHero = new List<HeroData>();
	
	/// <summary>
	/// The dic hero card image.
	/// </summary>
	public Dictionary<int, Texture> dicHeroCardImage = new Dictionary<int, Texture>();

	/// <summary>
	/// Keyed 1 and 2, one list of textures per PKSkillEffect bundle, filled by LoadHitSkillEffect.
	/// </summary>
	public Dictionary<int, List<Texture>> dicHitSkillEffect = new Dictionary<int, List<Texture>>();
	
	[HideInInspector]
	public List<PKHeroData> lsLeftPKHeroData = new List<PKHeroData>();
	[HideInInspector]
	public List<PKHeroData> lsRightPKHeroData = new List<PKHeroData>();
	
	[HideInInspector]
	public bool isLeftWin;

	[HideInInspector]
	public List<FightCardData> lsFightCardData = new List<FightCardData>();
	[HideInInspector]
	public FighterData leftFighter;
	[HideInInspector]
	public FighterData rightFighter;

	[HideInInspector]
	public JsonData resultJsonDaata;

	private GameObject TargetWindow;
	private int selfID;
	public int otherID;
	/// <summary>
	/// Decides what PlayOverPKFightAnimation does; within this class only ClickPKFight sets it,
	/// always to Now.
	/// </summary>
	public PKFightType pkFIghtType = PKFightType.Now;

	private GameObject pfbGoFightPanel;
	private GameObject pfbPKFightPanel;
	private GameObject pfbPKResultPanel;
	
	public enum PKFightType{
		/// <summary>
		/// 正在进行的pk对战.
		/// </summary>
		Now,
		/// <summary>
		/// 过去的pk对战.
		/// </summary>
		Past
	};

	void Awake () {
		instance = this;
	}
	void Start(){
		// Read before any request, because ClickPKFight sends it as playerId1.
		selfID=HeroDataManage.GetInstance.playerBasicData.playerId;
		InitPkHeroData();
		TargetWindow=transform.Find("TargetWindow").gameObject;
		pfbGoFightPanel=TFGameTool.LoadPKObject("GoFightPanel");
		pfbPKFightPanel=TFGameTool.LoadPKObject("PKFightPanel");
		pfbPKResultPanel=TFGameTool.LoadPKObject("PKResultPanel");
	}
	/// <summary>
	/// Inits the pk hero data 初始化pk本人的出战魔导士.
	/// </summary>
	private void InitPkHeroData(){
		Dictionary<string,string> dic=new Dictionary<string, string>(){{"type","enter"}};
		
		// The handler must be in place before the coroutine posts, so that the reply is parsed by
		// AnalyzePkHero.
		TFNetWorkManager.instance.ResultSuccessEvent=delegate {
			AnalyzePkHero();
		};
		StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.goFightUrl,dic));
	}

	/// <summary>
	/// Analyzes the pk hero.解析pk魔导士.
	/// </summary>
	private void AnalyzePkHero(){
		// "arrayList" is a comma-separated list of hero server ids. For example, "12,7," gives 12
		// and 7, and its empty trailing piece is skipped; "12" alone takes the else branch.
		// int.Parse throws on any non-numeric piece.
		string res=TFNetWorkManager.instance.jsRootData["arrayList"].ToString();
		if(string.IsNullOrEmpty(res)==false){
			if(res.Contains(",")){
				string[] reses=res.Split(',');
				for(int i=0;i<reses.Length;i++){
					if(string.IsNullOrEmpty(reses[i])==false){
						int getId=int.Parse(reses[i]);
						InitAddSelectHero(getId);
					}
				}
			}else{
				int getId=int.Parse(res);
				InitAddSelectHero(getId);
			}
		}
	}
	
	private void InitAddSelectHero(int id){
		// Linear search of owned heroes by serverID. The first match not already selected is
		// added, up to 10 in total, so a duplicate id never adds the same hero twice.
		int count=TFGameManager.instance.lsAllOwnHero.Count;
		for(int i=0;i<count;i++){
			if(TFGameManager.instance.lsAllOwnHero[i].serverID==id){
				if(!lsSelectHero.Contains(TFGameManager.instance.lsAllOwnHero[i])&&lsSelectHero.Count<10){
					lsSelectHero.Add(TFGameManager.instance.lsAllOwnHero[i]);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the PK fight panel active.
	/// </summary>
	/// <param name='isenable'>
	/// If set to <c>true</c> isenable.
	/// </param>
	public void SetPKFightPanelActive(bool isenable){
		TargetWindow.SetActive(isenable);
	}
	
	/// <summary>
	/// Opens the go fight panel.
	/// </summary>
	public void OpenGoFightPanel(){
		SetPKFightPanelActive(false);
		TFGameTool.InstantiateUIObject(pfbGoFightPanel);
	}
	
	/// <summary>
	/// Clicks the PK fight.
	/// </summary>
	public void ClickPKFight(){
		// At least one selected hero is required; otherwise a tip is shown whose callback can open
		// the hero-selection panel.
		if(instance.lsSelectHero.Count>0){
			pkFIghtType=PKFightType.Now;
			
			Dictionary<string,string> dic=new Dictionary<string, string>{
				{"playerId1",selfID.ToString()},
				{"playerId2",otherID.ToString()}
			};
			
			TFNetWorkManager.instance.ResultSendEvent=delegate {
				// Server codes 151 and 150 each get their own tip; this handler shows nothing for
				// any other code.
				if(TFNetWorkManager.instance.GetResult=="151"){
					string info="结算期间(21:00-21:30)不能PK战斗!";
					TFTipPanelManager.GetInstance().OpenTipPanel(1,string.Empty,info);
				}else if(TFNetWorkManager.instance.GetResult=="150"){
					string info="对方还未选择出战魔导士,暂不能PK对方!";
					TFTipPanelManager.GetInstance().OpenTipPanel(1,string.Empty,info);
				}
			};
			
			TFNetWorkManager.instance.ResultSuccessEvent=delegate{
				// The fight starts from the same jsRootData that is then kept for the result
				// panel.
				EnterPKFight(TFNetWorkManager.instance.jsRootData);
				resultJsonDaata=TFNetWorkManager.instance.jsRootData;
			};
			StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.pkFightUrl,dic));
		}else{
			string tip="请先选择出战魔导士再PK战斗!";
			TFTipPanelManager.GetInstance().OpenTipPanel(1,string.Empty,tip,TipSelectHero);
		}

	}

	/// <summary>
	/// Tips the select hero.
	/// </summary>
	void TipSelectHero(){
		UIButton buttom=UIButton.current;
		// Only a click on the button named "Sure" reopens selection; any other button closes the
		// tip without action.
		if(buttom.name=="Sure"){
			OpenGoFightPanel();
			Debug.Log("确定打开");
		}
	}
	
	/// <summary>
	/// Enters the pk fight.
	/// </summary>
	/// <param name='jsdata'>
	/// Jsdata.
	/// </param>
	public void EnterPKFight(JsonData jsdata){
		// Order matters: music stops, the reply is parsed into the lists, and only then does the
		// animation panel open, which leads to asset loading from those lists.
		TFLoadDataManage.instance.StopMusic();
		AnalyzePKData(jsdata);
		OpenPKFightAnimationPanel();
	}
	/// <summary>
	/// Analyzes the PK data.
	/// </summary>
	/// <param name='jsdata'>
	/// Jsdata.
	/// </param>
	private void AnalyzePKData(JsonData jsdata){
		// Clearing first keeps heroes and cards from an earlier battle out of this one.
		lsLeftPKHeroData.Clear();
		lsRightPKHeroData.Clear();
		lsFightCardData.Clear();
		
		JsonData jsplayerleft=jsdata["leftFighter"];
		leftFighter=AnalyzePKPlayerInfo(jsplayerleft);
		
		JsonData jsplayerright=jsdata["rightFighter"];
		rightFighter=AnalyzePKPlayerInfo(jsplayerright);
		
		// Only win == 1 counts as a left victory; any other value is a loss.
		isLeftWin=leftFighter.win==1?true:false;
		
		int countleft=jsdata["leftList"].Count;
		for(int i=0;i<countleft;i++){
			JsonData jsheroleft=jsdata["leftList"][i];
			PKHeroData pkhero=AnalyzePKHeroData(jsheroleft);
			lsLeftPKHeroData.Add(pkhero);
		}
		
		int countright=jsdata["rightList"].Count;
		for(int i=0;i<countright;i++){
			JsonData jsherright=jsdata["rightList"][i];
			PKHeroData pkhero=AnalyzePKHeroData(jsherright);
			lsRightPKHeroData.Add(pkhero);
		}
		
		int countcard=jsdata["battleProgressList"].Count;
		// Each progress entry becomes one FightCardData. It pairs the left attacker, attack type
		// and skill (HitCardData) with the right side's outcome: dodge, crit, block, damage,
		// deaths, explosion and buff strings (HurtCardData).
		for(int i=0;i<countcard;i++){
			JsonData jscard=jsdata["battleProgressList"][i];
			
			FightCardData ctrlcarddata=new FightCardData();
			int leftid=(int)jscard["leftHeroId"];
			int atktype=(int)jscard["atkType"];
			int skillid=(int)jscard["skillId"];
			HitCardData hitcarddata=new HitCardData(leftid,atktype,skillid);
			ctrlcarddata.hitCardData=hitcarddata;
			
			int rightid=(int)jscard["rightHeroId"];
			int shanbi=(int)jscard["shanbi"];
			int baoji=(int)jscard["baoji"];
			int gedang=(int)jscard["gedang"];
			int atkhp=(int)jscard["atkHp"];
			int rigsiwang=(int)jscard["rightSiwang"];
			int boom=(int)jscard["boom"];
			int boomhp=(int)jscard["boomHp"];
			int lefsiwang=(int)jscard["leftSiwang"];
			string leftbufftype=(string)jscard["leftBuffEffect"];
			string rightbufftype=(string)jscard["rightBuffEffect"];
			
			HurtCardData hurtcarddata=new HurtCardData(rightid,shanbi,baoji,gedang,atkhp,rigsiwang,boom,boomhp,lefsiwang,leftbufftype,rightbufftype);
			ctrlcarddata.hurtCardData=hurtcarddata;
			
			lsFightCardData.Add(ctrlcarddata);
		}

	}
	/// <summary>
	/// Analyzes the pk player info.
	/// </summary>
	/// <returns>
	/// The pk player info.
	/// </returns>
	/// <param name='jsplayer'>
	/// Jsplayer.
	/// </param>
	private FighterData AnalyzePKPlayerInfo(JsonData jsplayer){
		// Every key read here must be present in the fighter object, with the JSON type its cast
		// expects.
		string playername=(string)jsplayer["playerName"];
		int playerlevel=(int)jsplayer["playerLevel"];
		int vip=(int)jsplayer["vipLevel"];
		int rank=(int)jsplayer["currentRank"];
		string skillids=(string)jsplayer["zhanhunIds"];
		int win=(int)jsplayer["win"];
		
		FighterData playerdata=new FighterData(playername,playerlevel,vip,rank,skillids,win);
		
		return playerdata;
	}
	/// <summary>
	/// Analyzes the PK hero data.
	/// </summary>
	/// <returns>
	/// The PK hero data.
	/// </returns>
	/// <param name='jshero'>
	/// Jshero.
	/// </param>
	private PKHeroData AnalyzePKHeroData(JsonData jshero){
		// Builds one hero from its stats; tableId, level and vocationLevel are passed on to
		// PKHeroData.
		int natk=(int)jshero["atk"];
		int nhp=(int)jshero["hp"];
		int nid=(int)jshero["id"];
		int nrange=(int)jshero["range"];
		int nspeed=(int)jshero["speed"];
		int ntableid=(int)jshero["tableId"];
		int nlevel=(int)jshero["level"];
		int vocationlevel=(int)jshero["vocationLevel"];
		
		PKHeroData pkhero=new PKHeroData(natk,nhp,nid,nrange,nspeed,ntableid,nlevel,vocationlevel);
		return pkhero;
	}
	
	/// <summary>
	/// Opens the PK fight animation panel.
	/// </summary>
	private void OpenPKFightAnimationPanel(){
		// fightType and isEnterGame are static flags that must be set before the main menu opens
		// the animation panel.
		TFPKManager.instance.SetPKFightPanelActive(false);
		TFFightPanelAnimation.fightType=TFFightPanelAnimation.FightType.PK;
		TFFightPanelAnimation.isEnterGame=true;
		TFMainMenuPanel.instance.OpenFightAnimationPanel();
	}
	/// <summary>
	/// Loads the PK card fight asset.
	/// </summary>
	public void LoadPKCardFightAsset(){
		#region getCardCount
		// Maps consecutive indexes to distinct itemIconIds from both teams. For example, left
		// icons 5,5,8 and right icons 8,3 give {0:5, 1:8, 2:3}, so cardcount is 3.
		Dictionary<int,int> dicIndexid=new Dictionary<int, int>();
		int lcounthf=lsLeftPKHeroData.Count;
		for(int i=0;i<lcounthf;i++){
			int hid=lsLeftPKHeroData[i].heroData.itemIconId;
			if(!dicIndexid.ContainsValue(hid)){		
				int nindex=dicIndexid.Count;
				dicIndexid[nindex]=hid;
			}
		}
		
		int rcounthf=lsRightPKHeroData.Count;
		for(int i=0;i<rcounthf;i++){
			int hid=lsRightPKHeroData[i].heroData.itemIconId;
			if(!dicIndexid.ContainsValue(hid)){		
				int nindex=dicIndexid.Count;
				dicIndexid[nindex]=hid;
			}
		}
		
		
		int cardcount=dicIndexid.Count;
		#endregion
		
		
		// Completion is counted by dictionary size. With no heroes on either side, cardcount is 0,
		// no load starts, and LoadHitSkillEffect is not reached from here.
		dicHeroCardImage.Clear();
		
		for(int i=0;i<cardcount;i++){
			int tableid=dicIndexid[i];
			if(!dicHeroCardImage.ContainsKey(tableid)){
				string name="Hero/Card/"+tableid+".assetbundle";
				
				// tableid is declared inside the loop, so each callback stores its texture under
				// its own id.
				TFLoadAssets.instance.GetAssetsSD(name, delegate(WWW www) {
					AssetBundle ab=www.assetBundle;
					Texture texture=ab.mainAsset as Texture;
					dicHeroCardImage[tableid]=texture;
					// Unload(false) frees the bundle but keeps the already-loaded texture.
					ab.Unload(false);
					if(dicHeroCardImage.Count==cardcount){
						LoadHitSkillEffect();
					}
				});
			}
		}
	}

	/// <summary>
	/// Loads the hit skill effect.
	/// </summary>
	public void LoadHitSkillEffect(){
		dicHitSkillEffect.Clear();
		// Loads PKSkillEffect/1 and /2; skillnameid is per-iteration, so each callback fills its
		// own key.
		for(int i=0;i<2;i++){
			int skillnameid=i+1;
			if(!dicHitSkillEffect.ContainsKey(skillnameid)){
				string name="PKSkillEffect/"+skillnameid+".assetbundle";
				TFLoadAssets.instance.GetAssetsSD(name, delegate (WWW www) {
					AssetBundle ab=www.assetBundle;
					UnityEngine.Object[] obs=ab.LoadAll();
					List<Texture> texturess=new List<Texture>();
					for(int j=0;j<obs.Length;j++){
						texturess.Add(obs[j] as Texture);
					}
					dicHitSkillEffect[skillnameid]=texturess;
					
					// Whichever bundle finishes second spawns the fight panel under this object
					// and tells the animation panel that loading is over.
					if(dicHitSkillEffect.Count==2){
						TFGameTool.InstantiateUIObject(pfbPKFightPanel,transform);
						TFFightPanelAnimation.instance.LoadPKFightAssetsOver();
					}

					ab.Unload(false);
					
				});	
			}	
		}
	}

	/// <summary>
	/// Starts the card PK.
	/// </summary>
	public void StartCardPK(){
		TFCardManager.instance.PlayPKFight();
	}
	
	/// <summary>
	/// Plays the over PK fight animation.
	/// </summary>
	public void PlayOverPKFightAnimation(){
		// Now: TFPKResultPanel.isWin is set before the result panel is created, because the panel
		// reads it in Start. Battle data is cleared one second later.
		if(pkFIghtType==PKFightType.Now){
			TFFightPanelAnimation.isEnterGame=false;
			TFMainMenuPanel.instance.OpenFightAnimationPanel();
			TFPKResultPanel.isWin=isLeftWin;
			TFGameTool.InstantiateUIObject(pfbPKResultPanel,transform);
			
			Invoke("ClearPKData",1);
		}else if(pkFIghtType==PKFightType.Past){
			// Past: no result panel is shown; the PK window and music are restored and battle data
			// is cleared at once.
			MagicMainMode.Instance.targetWindow.SetActive(true);
			SetPKFightPanelActive(true);
			TFLoadDataManage.instance.PlayMusic(0);
			PKFightOperation.Instance.SetLabelDepth(10);
			ClearPKData();
		}
	}
	
	private void ClearPKData(){
		// Only card data and the fight panel are removed; hero lists and resultJsonDaata stay for
		// the result panel.
		lsFightCardData.Clear();
		if(null!=TFPKFightPanel.instance){
			Destroy(TFPKFightPanel.instance.gameObject);
		}
	}
}
