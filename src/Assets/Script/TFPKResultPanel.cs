/*
 * Shows the outcome of a PK battle from TFPKManager.resultJsonDaata. Start stops music, fills the
 * gold, exploit and exp labels, shows the win or fail object with its sound, and starts that
 * side's fade-in 0.8 seconds later. The same data then updates the player and props, and adds one
 * card per prop to the grid. Closing fades the panel and, after a delay, destroys the PK manager,
 * which also removes this panel because it is created as that manager's child.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// PK结果界面.
/// </summary>
public class TFPKResultPanel : MonoBehaviour {
	/// <summary>
	/// Set in Awake and reset to null in OnDestroy.
	/// </summary>
	public static TFPKResultPanel instance;
	
	[SerializeField]
	private UIPanel AniPanel;//动效面板.
	[SerializeField]
	private GameObject fail;//失败面板.
	[SerializeField]
	private GameObject win;//成功面板.
	/// <summary>
	/// Indexes 0, 1 and 2 receive gold, exploit and exp, so at least three labels are needed.
	/// </summary>
	[SerializeField]
	private UILabel[] texts;
	private int gold;//金币.
	private int exploit;//功勋.
	private int exp;//经验.

	//资源
	GameObject pfbItemGetProp;//获得道具.

	[SerializeField]
	private UIGrid Gird;
	
	[SerializeField]
	private AudioClip audioFail;
	[SerializeField]
	private AudioClip audioSuccess;
	/// <summary>
	/// Static, and set by TFPKManager before this panel is created; it defaults to true.
	/// </summary>
	public static bool isWin=true;
	
	void Awake () {
		instance=this;
		// Starts invisible, so nothing shows until the delayed win or fail animation runs.
		AniPanel.alpha=0;
	}
	
	// Use this for initialization
	void Start () {
		InitPKResultData();
	}
	
	void OnDestroy(){
		instance=null;
		TFGameManager.instance.CollectAssets();
	}
	
	
	/// <summary>
	/// Inits the data.
	/// </summary>
	private void InitPKResultData(){
		
		TFLoadDataManage.instance.StopMusic();
		
		// Depends on TFPKManager having stored the fight reply before this panel starts.
		JsonData jsdata=TFPKManager.instance.resultJsonDaata;
		gold=(int)jsdata["gold"];
		exploit=(int)jsdata["exploit"];
		exp=(int)jsdata["exp"];
		texts[0].text=gold.ToString();
		texts[1].text=exploit.ToString();
		texts[2].text=exp.ToString();
		if(isWin){
			win.SetActive(true);
			TFAudioManager.PlayOneShot(gameObject,audioSuccess);
			Invoke("SetWinAnimation",0.8f);
			
		}else{
			fail.SetActive(true);
			TFAudioManager.PlayOneShot(gameObject,audioFail);
			Invoke("SetFailAnimation",0.8f);
		}

		SaveGetPropData();
	}
	
	private void SetWinAnimation(){
		TFUIAnimation.AddAlphaAnimation(AniPanel.gameObject,0,1,0.1f,0);
	}
	private void SetFailAnimation(){
		TFUIAnimation.AddScaleAnimation(AniPanel.gameObject, new Vector3(1.5f,1.5f,1),Vector3.one, 0.4f, 0);
		TFUIAnimation.AddAlphaAnimation(AniPanel.gameObject, 0,1, 0.2f, 0);
	}
	
	/// <summary>
	/// Closes the score panel.
	/// </summary>
	public void CloseScorePanel(){
		
		TFFightPanelAnimation.instance.CloseFightAnimationPanel();
		TFUIAnimation.AddAlphaAnimation(gameObject,1,0,0.35f,0);
		MagicMainMode.Instance.targetWindow.SetActive(true);
		StartCoroutine(ResetGameData());
	}
	IEnumerator ResetGameData(){
		// Waits out the 0.35-second fade before the PK manager is destroyed, which also destroys
		// this child panel.
		yield return new WaitForSeconds(0.6f);
		TFLoadDataManage.instance.PlayMusic(0);
		Destroy(TFPKManager.instance.gameObject);
		MagicMainMode.Instance.OpenWindowPK();
	}
	
	/// <summary>
	/// Saves the get prop data保存获得的道具数据.
	/// </summary>
	private void SaveGetPropData(){

		pfbItemGetProp=TFGameTool.LoadUIObject("ItemGetProp");
		
		JsonData jsdata=TFPKManager.instance.resultJsonDaata;
		
		//更新玩家数据
		JsonData jsplayer=jsdata["player"];
		ChangeServerData.GetInstance.PlayerDataUpdate(jsplayer);
		MainSceneOperation.Instance.UpdatePlayerInfo();
		
		//存储属性道具数据
		List<PropData> lsPropData=new List<PropData>();
		// "addList" holds newly gained props; each is saved and shown with its full stack count.
		JsonData jsprolistadd=jsdata["addList"];
		for(int i=0;i<jsprolistadd.Count;i++){
			PropData prop=ChangeServerData.GetInstance.UpdatePropData(jsprolistadd[i]);
			lsPropData.Add(prop);
			PropDataManage.GetInstance.SavePropData(prop);
		}
		
		//更新增加类型的属性道具
		List<GainPop> lsGetProp=new List<GainPop>();
		// "gainProp" holds extra stacks for props the player already has, as an id and an amount.
		JsonData jsgainprop=jsdata["gainProp"];
		for(int i=0;i<jsgainprop.Count;i++){
			GainPop gp=new GainPop();
			gp.id=(int)jsgainprop[i]["id"];
			gp.stackCount=(int)jsgainprop[i]["stackCount"];
			lsGetProp.Add(gp);
		}

		for(int i=0;i<lsPropData.Count;i++){
			CreateGetProp(lsPropData[i],lsPropData[i].propStackCount);
		}
		
		for(int i=0;i<lsGetProp.Count;i++){
			PropData prop=PropDataManage.GetInstance.GetPropDataServerId(lsGetProp[i].id);
			PropType proptype=PropDataManage.GetInstance.PropTypeBack(prop.propTypeID);
			// New stack is old plus gain; for example, 3 owned plus 2 gained stores 5, while the
			// card shows 2.
			int stackCount=prop.propStackCount+lsGetProp[i].stackCount;
			PropDataManage.GetInstance.ChangeStackCount(prop.propServerID,stackCount,proptype);
			CreateGetProp(prop,lsGetProp[i].stackCount);
		}

	}
	
	/// <summary>
	/// Creates the get prop. 创建获得的道具.
	/// </summary>
	/// <param name='prop'>
	/// Prop.
	/// </param>
	/// <param name='count'>
	/// Count.
	/// </param>
	private void CreateGetProp(PropData prop,int count){
		
		// Each card is parented to the grid; Reposition relays out all cards after each one is
		// added.
		GameObject go=TFGameTool.InstantiateUIObject(pfbItemGetProp,Gird.transform);
		
		UITexture uitexture=go.GetComponentInChildren<UITexture>();
		LoadTexture.GetInsatnce.FindBundleTexture(prop.propItemID, TextureType.Prop, uitexture.transform);
		UISprite sprite=go.GetComponentInChildren<UISprite>();
		sprite.spriteName="ground_"+prop.propQuality;
		
		UILabel namelabel=go.transform.Find("nameLabel").GetComponent<UILabel>();
		string color=TFWordWithTableClass.GetInstance().GetColorRGB(prop.propQuality);
		namelabel.text=color+prop.propName;
		
		UILabel numlabel=go.transform.Find("numLabel").GetComponent<UILabel>();
		numlabel.text=count.ToString();
		
		UIButton btn=go.GetComponent<UIButton>();
		// The closure captures this prop, so each card opens the tip for its own item.
		EventDelegate.Add(btn.onClick,delegate {
			UIButton bttn=UIButton.current;
			TWFunctionClass twf=new TWFunctionClass();
			twf.DialogPropGift(transform,bttn.transform,prop.propID,prop.propTypeID,true);
		});
		
		Gird.Reposition();
	}
	
	/// <summary>
	/// Clicks the open prop tip.
	/// </summary>
	void ClickOpenPropTip(){
		UIButton bt=UIButton.current;
		int id=int.Parse(bt.name);
		TWFunctionClass twf=new TWFunctionClass();
		twf.DialogPropGift(transform,bt.transform,id,0,false);
	}
	
	/// <summary>
	/// Clicks the open fail help.
	/// </summary>
	public void ClickOpenFailHelp(){
		TFFightPanelAnimation.instance.CloseFightAnimationPanel();
		TFUIAnimation.AddAlphaAnimation(gameObject,1,0,0.35f,0);
		TFGameManager.instance.ElementRoot.gameObject.SetActive(true);
		MainSceneOperation.Instance.SetMainElement(true);
		UIButton btn=UIButton.current;
		StartCoroutine(OpenFailHelpPanel(btn.name));
	}
	
	IEnumerator OpenFailHelpPanel(string id){
		yield return new WaitForSeconds(0.5f);
		// The pressed button's name picks the main-menu screen; any other name opens nothing, but
		// MagicMainMode is still destroyed.
		if(id=="Button1"){
			MainSceneOperation.Instance.BtnEvent(MainBtnEvent.BtnRecrute,gameObject);
		}else if(id=="Button2"){
			MainSceneOperation.Instance.BtnEvent(MainBtnEvent.BtnStrengthe,gameObject);
		}else if(id=="Button3"){
			MainSceneOperation.Instance.BtnEvent(MainBtnEvent.BtnTrain,gameObject);
		}
		Destroy(MagicMainMode.Instance.gameObject);
	}
	
	/// <summary>
	/// One gainProp entry: the prop's server id and how many stacks were added.
	/// </summary>
	public struct GainPop{
		public int id;
		public int stackCount;
	}
}
