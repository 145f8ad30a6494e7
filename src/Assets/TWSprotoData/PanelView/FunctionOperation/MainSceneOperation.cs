/*
 * Drives the main game screen: it copies the player's figures from HeroDataManage into the HUD
 * labels, sends button presses either straight to a local UI window or to a server request, and
 * turns each server reply into a filled window. Requests go out through RequestMessage and its
 * sibling helpers, which start WWWHeadquartersMsg coroutines tagged with a RequestMessageType.
 * Replies come back through HandOutMesssage, which uses that tag to pick the matching Receieve
 * method. Start must run before UpdatePlayerInfo, the zoom toggle or the VIP label are used,
 * because it resolves the transforms they read. LoadAssetBundel and LoadBack load textures from
 * asset bundles behind the loading panel before a window is shown, and isZoom holds the collapse
 * state of the bottom-left menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;
/// <summary>
/// Derives from MessageModel and overrides its HandOutMesssage to receive the replies to the
/// requests started here.
/// </summary>
public class MainSceneOperation : MessageModel {
		
	
	/// <summary>
	/// Cached singleton filled lazily by Instance; SetMainElement also checks it before touching
	/// any element.
	/// </summary>
	private static MainSceneOperation instance;
	/// <summary>
	/// HUD label transforms are resolved once in Start by path under this object and stay null
	/// until Start has run.
	/// </summary>
	private Transform levelTarget;
	private Transform goldTarget;
	private Transform exploitTarget;
	private Transform diamondTarget;
	private Transform progressTarget;
	/// <summary>
	/// Parent of the three corner button groups and the VIP label; its TweenAlpha is faded by
	/// ZoomBottomLeft.
	/// </summary>
	private Transform zoomTarget;
	private Transform buttonRightBottom;
	private Transform buttonLeftBottom;
	private Transform buttonTopLeft;

	private WindowElementFunction windowfunction; 
	private TWFunctionClass functionClass;
	private GameObject fightTarget;

	/// <summary>
	/// These three strings are cached by UpdatePlayerInfo and read later by PlayerInfo, so the
	/// dialog shows whatever the last refresh stored.
	/// </summary>
	private string level;
	private string expData;
	private string playerName;
	/// <summary>
	/// False means the corner menus are expanded; ZoomBottomLeft flips it on each press.
	/// </summary>
	private bool isZoom;


    /// <summary>
    /// Holds the Android current activity captured in StartPay; it is left unset on other
    /// platforms.
    /// </summary>
    public static AndroidJavaObject activity;
    private static Dictionary<string, int> ki;

    /// <summary>
    /// Raised at the end of LoadAssetBundel with the object that received the texture, or with null
    /// when the texture path was not found.
    /// </summary>
    public static LoadAssetSuccessful LoadEventHandl;
	public delegate void LoadAssetSuccessful(GameObject obj);

	public MainSceneOperation () {
	}

	/// <summary>
	/// Looks up an existing component in the scene first, and only if none exists creates a new
	/// bare GameObject carrying one; the result is cached in instance.
	/// </summary>
	public static MainSceneOperation Instance
	{
		get {
			if(instance == null) {
				instance = (MainSceneOperation)UnityEngine.Object.FindObjectOfType(typeof(MainSceneOperation));
				if(instance == null) {
                    GameObject obj = new GameObject();
					instance = obj.AddComponent<MainSceneOperation>();
				}
			}
			return instance;
		}
	}
    /// <summary>
    /// Creates the helper objects in Awake so they exist before Start calls UpdatePlayerInfo, which
    /// uses functionClass.
    /// </summary>
    void Awake()
    {
        functionClass = new TWFunctionClass();
        windowfunction = new WindowElementFunction();
    }

	// Use this for initialization
	void Start () {
        // Resets this PlayerPrefs key to 0 every time the main scene starts.
        PlayerPrefs.SetInt("XXBuyDirectly", 0);
		zoomTarget = transform.Find("WindowPanel/ZoomTarget");
        string root = "WindowPanel/TopLeftAnchor/Element/";
        goldTarget = transform.Find(root + "Gold/Label");
        exploitTarget = transform.Find(root + "Exploit/Label");
        diamondTarget = transform.Find(root + "Diamond/Label");
        levelTarget = transform.Find(root + "Level/Label");
		// progressTarget is the Level node itself, the parent of levelTarget's label, because the
		// progress sprite sits beside that label.
		progressTarget = transform.Find(root + "Level");

		// The button groups are looked up under zoomTarget rather than this transform, since that
		// node is what the zoom tweens move.
		buttonLeftBottom = zoomTarget.Find("BottomLeftAnchor/Element/ButtonLeftBottom");
		buttonRightBottom = zoomTarget.Find("BottomRightAnchor/Element/ButtonRightBottom");
		buttonTopLeft =  zoomTarget.Find("TopLeftAnchor/Element/ButtonTopLeft");
		// Runs only after every transform above is resolved, because it writes into those labels.
		UpdatePlayerInfo();
        StartPay();
	}
    /// <summary>
    /// 开启集金
    /// </summary>
    private void StartPay()
    {
        // Runs only on Android: it fetches the current activity from UnityPlayer, stores it, and
        // calls the Java method "Max" on it with 10 and 20, discarding the int it returns.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
             activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call<int>("Max", 10, 20);
           
        }
    }
   
	/// <summary>
	/// Points the guide marker at the bottom-right element, offset by (-200, 170, 0), with the
	/// given caption.
	/// </summary>
	public void GuideFight() {
		fightTarget = transform.Find ("WindowPanel/BottomRightAnchor/Element").gameObject;
		GuideFunction.Instance.GuideTargetTilt (fightTarget.transform, new Vector3 (-200, 170, 0), "开始战斗");
	}


	/// <summary>
	/// Refreshes every HUD value from playerBasicData; it is also called again after a successful
	/// purchase so the labels match the new totals.
	/// </summary>
	public void UpdatePlayerInfo() {
        string levelstr = HeroDataManage.GetInstance.playerBasicData.level.ToString();
        functionClass.ChangeLabelText(levelTarget, levelstr);
        level = levelstr;
		
		string goldstr = HeroDataManage.GetInstance.playerBasicData.gold.ToString();
        // Gold and exploit pass through JudgeGold before display, and the same local variable is
        // reused for both values.
        goldstr = functionClass.JudgeGold(goldstr);
        functionClass.ChangeLabelText(goldTarget, goldstr);

        goldstr = HeroDataManage.GetInstance.playerBasicData.expLoit.ToString();
        goldstr = functionClass.JudgeGold(goldstr);
        functionClass.ChangeLabelText(exploitTarget, goldstr);

        UpdateDimonde();

        string exp = HeroDataManage.GetInstance.playerBasicData.exp.ToString();
        // Looks up the level table row for the current level; its heroExp is the experience needed
        // for that level and is the bar's maximum.
        PlayerXmlData xmldata = StoreXMLDataManage.GetInstance.GetPlayerDataByHeroLevel(int.Parse(level));
        functionClass.ComProgressSprite(progressTarget, "Progress", xmldata.heroExp, int.Parse(exp));
       
        // Example: exp 150 with heroExp 200 gives 0.75, so expData is "150/200(75%)"; exp 250
        // gives 125, which is clamped to "250/200(100%)".
        float expvalue = ((float)int.Parse(exp)) / ((float)xmldata.heroExp);
        expData = exp + "/" + xmldata.heroExp + "(" +
                     ((expvalue * 100 > 100f) ? 100 : (int)(expvalue * 100)) + "%)";

        // The VIP label is written only for a VIP level above 0; otherwise it keeps whatever text
        // it already has.
        if (HeroDataManage.GetInstance.playerBasicData.VIPLevel > 0)
        {
            string vipspan = "TopLeftAnchor/Element/ButtonTopLeft/ButtonVIP_2/VIPLevel";
            functionClass.PathChangeLabelText(zoomTarget, vipspan, HeroDataManage.GetInstance.playerBasicData.VIPLevel.ToString());
        }
        playerName = HeroDataManage.GetInstance.playerBasicData.nickName; 
	}

    /// <summary>
    /// Split out so the diamond label can be refreshed alone, without re-reading the rest of the
    /// player data.
    /// </summary>
    public void UpdateDimonde()
    {
        string goldstr = HeroDataManage.GetInstance.playerBasicData.diamond.ToString();
       
        goldstr = functionClass.JudgeGold(goldstr);
        functionClass.ChangeLabelText(diamondTarget, goldstr);
    }
    /// <summary>
    /// Handles taps on the HUD items: NGUI's UIButton.current is the button that fired, and its
    /// GameObject name selects the action. The numbers 1, 3 and 4 are ids in the consuming table
    /// for gold, exploit and diamond; any other name does nothing.
    /// </summary>
    public void FixedHeroBtn()
    {
        UIButton uibutton = UIButton.current;

        switch (uibutton.name)
        {
            case "Level":
                PlayerInfo(uibutton.transform);
                break;
            case "Gold":
                PromptDialog(uibutton.transform, 1, HeroDataManage.GetInstance.playerBasicData.gold.ToString());
                break;
            case "Exploit":
                PromptDialog(uibutton.transform, 3, HeroDataManage.GetInstance.playerBasicData.expLoit.ToString());
                break;
            case "Diamond":
                PromptDialog(uibutton.transform, 4, HeroDataManage.GetInstance.playerBasicData.diamond.ToString());
                break;
            case "Button":
                BtnEvent(MainBtnEvent.BtnPointFor, gameObject);
                break;

        }
    }
	
	
	/// <summary>
	/// Opens the info dialog next to the tapped item and fills it from the cached playerName, level
	/// and expData, so the text is only as fresh as the last UpdatePlayerInfo call.
	/// </summary>
	public void PlayerInfo(Transform root) 
    {
        DialogOperation dialog = windowfunction.MainDialogWindow(this.transform, root);

        // The β characters are separators inside the text handed to SetAnchorHeight, which lays
        // the dialog out from this string.
        string str = "β玩家  ID:β" + HeroDataManage.GetInstance.playerBasicData.playerId
                        + "β\n名    字:β\n" + playerName +"β\n等    级:β\n" + level + "β\n经    验:β\n" + expData;
        dialog.SetAnchorHeight(false, false, 17, str);
        // Widens the dialog sprite by 40 when one is found under this object; if it is missing,
        // the width is left as it is.
        Transform dialogsp = transform.Find("Dialog/Sprite");
        if (dialogsp != null)
        {
            UISprite sprite = dialogsp.gameObject.GetComponent<UISprite>();
            sprite.width += 40;
        }
        dialog.SetPosition(root);
	}

    /// <summary>
    /// Shows a currency tooltip: the display name and source text come from the consuming table
    /// entry for id, and the amount comes from str.
    /// </summary>
    public void PromptDialog(Transform root, int id, string str)
    {
        DialogOperation dialog = windowfunction.MainDialogWindow(this.transform, root);
        ConsumingXmlData data = StoreXMLDataManage.GetInstance.GetConsumingXmlData(id);

        string nameStr = string.Empty;
        // The loop body runs only at i == 0 and then breaks, so nameStr is data.name[0], four
        // spaces, then data.name[1]. The first two entries must exist; an empty name leaves
        // nameStr empty.
        for (int i = 0; i < data.name.Length; i += 2)
        {
            if (i == 0)
            {
                nameStr += data.name[i] + "    " + data.name[i + 1];
                break;
            }
        }
       
        string writeStr = "β" + nameStr + ":β" + str + "β\n来    源:β\n" + data.introduce;
        dialog.SetAnchorHeight(false, false, 17, writeStr);
        dialog.SetPosition(root);
        dialog = null;
    }
    /// <summary>
    /// Resets the flicker list to the single status and type taken from the reply's model, opens
    /// the Magic window, and hides the main screen elements after a 0.02 second wait.
    /// </summary>
    public IEnumerator OpenManorWindo(JsonData json)
    {
        JsonData model = json["model"];
        PKDataManage.Instance.m_MagicFlicker_List.Clear();
        FlickerList flick = new FlickerList();
        flick.status = (int)model["status"];
        flick.type = (int)model["type"];
        PKDataManage.Instance.m_MagicFlicker_List.Add(flick);
        functionClass.AddUIWindow("XX_UI/PKModel/Magic_ui", "Magic_ui");
        yield return new WaitForSeconds(0.02f);
        SetMainElement(false);
    }
	/// <summary>
	/// Routes a main-screen button. Some cases open a window at once; most send a request whose
	/// reply opens the window through HandOutMesssage. root is read only by the bottom-left zoom
	/// case.
	/// </summary>
	public void BtnEvent(MainBtnEvent mainbtn, GameObject root) {
		// Any open guide window is destroyed first, so a guide never stays on top of the newly
		// opened screen.
		if (GuideFunction.Instance.GuideWindow != null) {
			Destroy(GuideFunction.Instance.GuideWindow);
		}
		switch(mainbtn) {
		case MainBtnEvent.BtnCare:
            functionClass.AddUIWindow("XX_UI/Hero_ui", "Hero_ui");
			break;
		case MainBtnEvent.BtnCompetitive:
            RequestMessage("jingjichang","enterMagic",RequestMessageType.OPENMANOR);
			break;
		case MainBtnEvent.BtnFirstCharge:
            // Loads the first-charge texture before the window exists; LoadAssetBundel then opens
            // FirstCharge_ui and applies the texture to the BGPanel path.
            StartCoroutine(LoadAssetBundel("UITexture/FirstCharge", "XX_UI/FirstCharge_ui", "FirstCharge_ui", "FirstIndex/BackGround/BGPanel", gameObject));
			break;
		case MainBtnEvent.BtnDaily:
            RequestMessage("dailyTask", "enter", RequestMessageType.TASK_DAY);
			break;
		case MainBtnEvent.BtnActivity:
            RequestMessage("activity", "enter", RequestMessageType.ACTIVITY_OPEN);
			break;
		case MainBtnEvent.BtnMidas:
            RequestMessage("collect", "enter", RequestMessageType.MIDAS_OPENWINDOW);
			break;
		case MainBtnEvent.BtnSevenDays:
            RequestMessage("xinshouReward", "enter", RequestMessageType.SERVERDAYOPEN);
			break;
		case MainBtnEvent.BtnRanke:
            functionClass.AddUIWindow("XX_UI/GameRank_ui", "GameRank_ui");
			break;
		case MainBtnEvent.BtnRecrute:
            RequestMessage("hero","enterZhaomu",RequestMessageType.ENTERZHAOMU);
			break;
		case MainBtnEvent.BtnSign:
            RequestMessage("sign", "enter", RequestMessageType.SIGIN_OPENWINDOW);
			break;
		case MainBtnEvent.BtnTask:
            RequestMessage("mainTask", "enter", RequestMessageType.TASK_GENERALOPEN);
			break;
		case MainBtnEvent.BtnTreasureHunt:
            RequestMessage("choujiang", "enter", RequestMessageType.TREASUREHUNT_OPENWINDOW);
			break;
		case MainBtnEvent.BtnTrain:
				TrainingRequest(true);
				break;
		case MainBtnEvent.BtnBackpack:
            // The backpack is opened by LoadBack only after its item textures are loaded.
            StartCoroutine(LoadBack());
				break;
		case MainBtnEvent.BtnStrengthe:
            RequestMessage("equip", "enter", RequestMessageType.EQUIP_INTERFACE);
			break;
		case MainBtnEvent.BtnPointFor:
            RequestMessage("integration", "enter", RequestMessageType.POINTFOR);
			break;
		case MainBtnEvent.BtnBottomLeftZoom:
				// The arrow is the "Sprite" child of the pressed button, and its rotation tween
				// runs together with the menu slide.
				ZoomBottomLeft(root.transform.Find("Sprite"));
				break;
        case MainBtnEvent.BtnRecharge:
            TFMainMenuPanel.instance.OpenRechargePanel();
            break;
        case MainBtnEvent.BtnReward:
            functionClass.AddUIWindow("XX_UI/RewardModel/Reward_ui", "Reward_ui");
            break;
		}
	}


    //是否开启其他元素
    public void SetMainElement(bool result)
    {
        if (instance != null)
        {
            // Hiding is skipped when the singleton's object is already inactive; showing always
            // goes ahead.
            if (result == false && instance.gameObject.activeSelf == false)
            {
                return;
            }
            Transform t = transform.Find("TopLeft");
            if (t != null)
            {
                t.gameObject.SetActive(result);
            }
            t = transform.Find("TopRight");
            if (t != null)
            {
                t.gameObject.SetActive(result);
            }
            t = transform.Find("WindowPanel");
            if (t != null)
            {
                t.gameObject.SetActive(result);
            }
            TFGameManager.instance.ElementRoot.gameObject.SetActive(result);
        }
    }
    /// <summary>
    /// 背包界面
    /// </summary>
    public IEnumerator LoadBack()
    {
        TFNetWorkManager.instance.OpenLoadingPanel();
        // type is declared outside the loops, so it keeps its last value across groups, while path
        // is reset to "Prop/" for each group.
        TextureType type = TextureType.Prop;
        SortedDictionary<PropType, Dictionary<int, PropData>> prop_list = PropDataManage.GetInstance.GetPropAll;
        if (prop_list != null)
        {
            foreach (KeyValuePair<PropType, Dictionary<int, PropData>> item in prop_list)
            {
                string path = "Prop/";
                // The hero piece group reads from the hero head folder and stores its textures as
                // hero heads.
                if (item.Key == PropType.heroPieceType)
                {
                    path = "Hero/Head/";
                    type =  TextureType.HeroHead;
                }
                if (item.Value == null)
                {
                    continue;
                }
                foreach (KeyValuePair<int, PropData> data in item.Value)
                {
                    // Textures already recorded by LoadTexture are skipped, so a second opening
                    // loads only new items.
                    if (LoadTexture.GetInsatnce.IsBackLoadAsset(data.Value.propItemID))
                    {
                        continue;
                    }
                    // Each bundle is awaited before the next starts, so the loads run one after
                    // another; the callback files the bundle's main texture according to type.
                    yield return StartCoroutine(TFLoadAssets.instance.LoadLocalAssetsSD(path + data.Value.propItemID + ".assetbundle",
                        (www) =>
                        {
                            AssetBundle bundle = www.assetBundle;
                            Texture tex = bundle.mainAsset as Texture;
                            if (type == TextureType.HeroHead)
                            {
                                LoadTexture.GetInsatnce.AddHeroHeadTexture(tex);
                            }
                            else
                            {
                                LoadTexture.GetInsatnce.AddPropTexture(tex);
                            }                          
                        }));
                }
            }
        }

        // Waits one more frame before closing the loading panel and opening the window.
        yield return 0;
        TFNetWorkManager.instance.CloseLoadingPanel();
        functionClass.AddUIWindow("XX_UI/Backpack_ui", "Backpack_ui");
    }

   

	/// <summary>
	/// Toggles the corner menus: the first press plays the arrow rotation, the fade and all three
	/// slides forward, and the next press plays them in reverse, with isZoom recording which way
	/// was last played.
	/// </summary>
	private void ZoomBottomLeft(Transform root) {
		TweenRotation twr = root.GetComponent<TweenRotation>();
		TweenAlpha tw = zoomTarget.GetComponent<TweenAlpha>();
		if (!isZoom) {
			twr.PlayForward();
			tw.PlayForward(); 
			TargetZoom(buttonLeftBottom, false);
			TargetZoom(buttonTopLeft, false);
			TargetZoom(buttonRightBottom, false);
			isZoom = true;
		} else {
			twr.PlayReverse();
			tw.PlayReverse();
			TargetZoom(buttonLeftBottom, true);
			TargetZoom(buttonTopLeft, true);
			TargetZoom(buttonRightBottom, true);
			isZoom = false;
		}
	}

	/// <summary>
	/// A false result plays the target's TweenPosition forward, which collapses it; true plays it
	/// in reverse to bring it back.
	/// </summary>
	private void TargetZoom(Transform target, bool result) {
		TweenPosition tw = target.GetComponent<TweenPosition>();
		if (!result) {
			tw.PlayForward();
		} else {
			tw.PlayReverse();
		}
	}


    /// <summary>
    /// Opens the Advanced window and passes the server id to it for its first fill.
    /// </summary>
    public void AdvancedInterface(int serverid)
    {
        GameObject obj = functionClass.AddUIWindow("XX_UI/Advanced_ui", "Advanced_ui");
        AdvancedOPeration operation = obj.GetComponent<AdvancedOPeration>();
		operation.UpdateInterface(serverid);
		obj = null;
		operation = null;
    }
	
	/// <summary>
	/// Handles every reply to a request started here, after the base class has handled it.
	/// </summary>
	public override void HandOutMesssage (JsonData json, RequestMessageType mesgtype)
	{
		base.HandOutMesssage(json, mesgtype);
        // Purchase replies go out before the result check, because ReceieveBuyProp reads result
        // itself and fires its close and buy events even when the purchase fails.
        if (mesgtype == RequestMessageType.BUY_PROP)
        {
            ReceieveBuyProp(json);
            return;
        }
		// Every other reply type is handled only when result is "1"; any other value leaves the
		// reply to the base handler alone.
		string result = json["result"].ToString();
		if (result == "1") {
			switch (mesgtype) {
                case RequestMessageType.TRAIN_OPENINTFACE:
                    ReceieveTraining(json);
                    break;
                case RequestMessageType.ENTERZHAOMU:
                    JsonData lastList = json["lastList"];
                    // Three or more entries in lastList set the global isHire flag before the
                    // recruitment window opens.
                    if (lastList.Count >= 3)
                    {
                        ServerDataManage.isHire = true;
                    }
                    ReceieveRecruitment(lastList);
                    break;
                case RequestMessageType.EQUIP_INTERFACE:
                    ReceieveStrenInterface(json);
                    break;
                case RequestMessageType.MIDAS_OPENWINDOW:
                    ReceieveMidas(json);
                    break;
                case RequestMessageType.TREASUREHUNT_OPENWINDOW:
                    ReceieveTreasureHunt(json);
                    break;
                case RequestMessageType.SIGIN_OPENWINDOW:
                    ReceieveSiginIn(json);
                    break;
                case RequestMessageType.TASK_DAY://日常任务
                    ReceieveTaskDay(json);
                    break;
                case RequestMessageType.TASK_GENERALOPEN:
                    ReceieveGeneral(json);
                    break;
                case RequestMessageType.POINTFOR:
                    ReceievePointFor(json);
                    break;
                case RequestMessageType.ACTIVITY_OPEN:
                    ReceieveActivity(json);
                    break;
                case RequestMessageType.SERVERDAYOPEN:
                    ReceieveServerDays(json);
                    break;
                case RequestMessageType.OPENMANOR:
                    StartCoroutine(OpenManorWindo(json));
                    break;
			}
		}
	}

	/// <summary>
	/// Builds the request from the module name and action. Example: ("sign", "enter") gives path
	/// "sign/operator.do;" with query "?type=enter", and the same type goes in the form data. The
	/// reply comes back to HandOutMesssage tagged with msgtype.
	/// </summary>
	public void RequestMessage(string model, string type, RequestMessageType msgtype) {
		string url = TFJSONDataType.GetInstance.RequestPath(model +"/operator.do;", "?type=" + type);
		Dictionary<string,string> dic = new Dictionary<string, string>();
		dic.Add("type",type);
        StartCoroutine(WWWHeadquartersMsg(dic, url, msgtype));
	}
	/// <summary>
	/// 重新刷新美人
	/// </summary>
	public void RequestLastRefresh() {
		string url = TFJSONDataType.GetInstance.RequestPath("hero/operator.do;", "?type=enterZhaomu");
		Dictionary<string,string> dic = new Dictionary<string, string>();
		dic.Add("type","enterZhaomu");
        StartCoroutine(WWWHeadquartersMsg(dic, url, RequestMessageType.ENTERZHAOMU));
	}
	public void ReceieveRecruitment(JsonData json) {
        GameObject obj = functionClass.AddUIWindow("XX_UI/Recruitment_ui", "Recruitment_ui");
        RecruitmentOperation operation = obj.GetComponent<RecruitmentOperation>();
		operation.UpdateHeroInterface(json);
    }

	/// <summary>
	/// Sends the training "enter" request; the result argument is not read in this body.
	/// </summary>
	public void TrainingRequest(bool result) {
		string type = "?type=enter";
		string url = TFJSONDataType.GetInstance.RequestPath("train/operator.do;", type);
		Dictionary<string,string> dic = new Dictionary<string, string>();
		dic.Add("type","enter");
        StartCoroutine(WWWHeadquartersMsg(dic, url, RequestMessageType.TRAIN_OPENINTFACE));
	}

    /// <summary>
    /// Stores the training limits, replaces the local training queue with the server's list, then
    /// opens the window and gives it the remaining time.
    /// </summary>
    public void ReceieveTraining(JsonData json)
    {
        HeroDataManage.GetInstance.trainSize = TFJSONDataType.GetInstance.JsonToInt(json["trainSize"].ToString());
        HeroDataManage.GetInstance.maxTrainNum = TFJSONDataType.GetInstance.JsonToInt(json["maxTrainNum"].ToString());
        JsonData trainList = json["trainList"];
        // The queue is cleared first so repeated openings do not add the same entries twice.
        HeroDataManage.GetInstance.ClearTrainingQueue();
        for (int i = 0; i < trainList.Count; i++)
        {
            TrainingHeroQueueInfo info = ChangeServerData.GetInstance.TrainQueueUpdate(trainList[i]);
            HeroDataManage.GetInstance.SaveHeroTraining(info);
        }
        GameObject obj = functionClass.AddUIWindow("XX_UI/Train_ui", "Train_ui");
        TrainingOperation train = obj.GetComponent<TrainingOperation>();
        train.reMainTime = int.Parse(json["remainTime"].ToString());
    }

	public void RequestStrenInterface() {
        string url = TFJSONDataType.GetInstance.RequestPath("equip/operator.do;", "?type=enter");
		Dictionary<string,string> dic = new Dictionary<string, string>();
		dic.Add("type","enter");
        StartCoroutine(WWWHeadquartersMsg(dic, url, RequestMessageType.EQUIP_INTERFACE));
	}

	public void ReceieveStrenInterface(JsonData json) {
        GameObject obj = functionClass.AddUIWindow("XX_UI/Strengthen_ui", "Strengthen_ui");
        StrengthenOperation strenoperation = obj.GetComponent<StrengthenOperation>();
		// The probability and change values are nested under model, and the second one is read
		// from the "chanage" key.
		int probability = TFJSONDataType.GetInstance.JsonToInt(json["model"]["probability"].ToString());
		int changge = TFJSONDataType.GetInstance.JsonToInt(json["model"]["chanage"].ToString());
		int remain = int.Parse(json["remainTime"].ToString());
		strenoperation.OpwendStrenEvent(probability,changge,remain);
	}
	/// <summary>
	/// 点金功能
	/// </summary>
	public void RequestMidas() {
		string url = TFJSONDataType.GetInstance.RequestPath("collect/operator.do;", "?type=enter");
		Dictionary<string,string> dic = new Dictionary<string, string>();
		dic.Add("type","enter");
        StartCoroutine(WWWHeadquartersMsg(dic, url, RequestMessageType.MIDAS_OPENWINDOW));
	}
	/// <summary>
	/// Reads the collect counters and gain text, then passes them to the Midas window if it carries
	/// a MidasTouchOperation. The (int) casts need integer JSON values.
	/// </summary>
	public void ReceieveMidas(JsonData json) {
		int generl = (int)json["commonCollectTimes"];
		string record = json["consumePropNum"].ToString();
		string goldname = json["gainGold"].ToString();
		int special = (int)json["specialCollectTimes"];
        GameObject obj = functionClass.AddUIWindow("XX_UI/Midas_ui", "Midas_ui");
        MidasTouchOperation midas = obj.GetComponent<MidasTouchOperation>();
        if (midas != null)
        {
		    midas.MidasMessage(generl, special, goldname ,record);
        }
	}
	/// <summary>
	/// 寻宝
	/// </summary>
	public void RequestTreasureHunt() {
        string url = TFJSONDataType.GetInstance.RequestPath("choujiang/operator.do;", "?type=enter");
		Dictionary<string,string> dic = new Dictionary<string, string>();
		dic.Add("type","enter");
        StartCoroutine(WWWHeadquartersMsg(dic, url, RequestMessageType.TREASUREHUNT_OPENWINDOW));
	}

	/// <summary>
	/// Turns msgList into HuntRecord entries, each with a stack count of 1, and hands them to the
	/// window. It then loads the Xlow texture into the already open window by passing null ui
	/// paths.
	/// </summary>
	public void ReceieveTreasureHunt(JsonData json) {
        GameObject window = functionClass.AddUIWindow("XX_UI/TreasureHunt_ui", "TreasureHunt_ui");
        TreasureHuntOperation operation = window.GetComponent<TreasureHuntOperation>();
		if(operation != null) {
		    List<HuntRecord> records = new List<HuntRecord>();
            JsonData msgList = json["msgList"];
			for(int i = 0; i < msgList.Count; i++) {
				if(msgList[i] != null) {
					HuntRecord record = new HuntRecord();
					record.huntName = msgList[i]["itemName"].ToString();
					record.huntTypeId = (int)msgList[i]["typeId"];
					record.quality = (int)msgList[i]["color"];
                    record.playerName = msgList[i]["name"].ToString();
					record.stackCount = 1;
					records.Add(record);
				}
			}
			operation.HuntMessage(records);
            StartCoroutine(LoadAssetBundel("UITexture/Hunt/Xlow", null, null, "TreasureHuntType/LowTarget/Texture", window));
		}
	}

	/// <summary>
	/// 签到
	/// </summary>
	public void RequestSiginIn() {
        string url = TFJSONDataType.GetInstance.RequestPath("sign/operator.do;", "?type=enter");
		Dictionary<string,string> dic = new Dictionary<string, string>();
		dic.Add("type","enter");
        StartCoroutine(WWWHeadquartersMsg(dic, url, RequestMessageType.SIGIN_OPENWINDOW));
	}
	
	/// <summary>
	/// Passes the reward data, signed days and the three counters from the reply straight into the
	/// sign-in window's InitSigIn.
	/// </summary>
	public void ReceieveSiginIn(JsonData json) {
		string signData = json["heepReward"].ToString() ;
		string haschecks = json["hasSignDays"].ToString(); 
		int times = (int)json["fillCheckTimes"];
		int freetimes = (int)json["hasFreeTimes"];
        int baswfreetimes = (int)json["dayFreeTimes"];
        GameObject window = functionClass.AddUIWindow("XX_UI/SignIn_ui", "SignIn_ui");
        SignInOperation operation = window.GetComponent<SignInOperation>();
        operation.InitSigIn(signData,haschecks, times, freetimes, baswfreetimes);
	}

	/// <summary>
	/// Sends a purchase with the same values in the form data and the query. Example: propid 5 and
	/// number 2 give "?type=buy&amp;id=5&amp;num=2"; the reply is tagged BUY_PROP.
	/// </summary>
	public void SendPropDataToServer(int propid, int number) {
        Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("type","buy");
		dic.Add("id",propid.ToString());
		dic.Add("num",number.ToString());
		string parameter = "?type=buy&id=" + propid.ToString() + "&num=" + number.ToString();
		string url = TFJSONDataType.GetInstance.RequestPath("shop/operator.do;", parameter);
        StartCoroutine(WWWHeadquartersMsg(dic, url, RequestMessageType.BUY_PROP));
	}
	/// <summary>
	/// On success it shows the purchase prompt, sets diamonds to the server's value, merges the
	/// item lists and refreshes the HUD. Success or not, it then raises the shared close event and
	/// the buy callback.
	/// </summary>
	public void ReceieveBuyProp(JsonData json) {
        string result = json["result"].ToString();

        if (result == "1")
        {
            functionClass.PromptSpriteElement("goumeichenggong");
            HeroDataManage.GetInstance.playerBasicData.diamond = (int)json["resultDiamond"];

            JsonData updataList = json["updateList"];
            JsonData addList = json["addList"];
            JsonData heroList = json["heroList"];
            ServerDataManage.Instance.UpdateGiftData(updataList, addList, heroList);
            UpdatePlayerInfo();
        }
        if (TWFunctionClass.closePanelEvent != null)
        {
            TWFunctionClass.closePanelEvent();
        }
        if (TWFunctionClass.buyPropEvent_List != null)
        {
            // The loop breaks after its first pass, so only the first registered buy callback is
            // called.
            for(int i = 0; i < TWFunctionClass.buyPropEvent_List.Count; i++)
            {
                TWFunctionClass.buyPropEvent_List[i]();
                break;
            }
        }
	}
	
	/// <summary> 
	///  开始每日任务
	/// </summary>
	public void ReceieveTaskDay(JsonData json) {
		List<DayTask> ary = new List<DayTask>();
        JsonData dailyTaskList = json["dailyTaskList"];
		for(int i = 0; i < dailyTaskList.Count; i++) {
			if(dailyTaskList[i] != null) {
				DayTask day = new DayTask();
                day.status = (int)dailyTaskList[i]["status"];
				day.tableId = (int)dailyTaskList[i]["tableId"];
				day.taskValue = (int)dailyTaskList[i]["taskValue"];
				ary.Add(day);
			}
		}
		string hasReceives = json["hasReceive"].ToString();
        GameObject window =  functionClass.AddUIWindow("XX_UI/DayTask_ui", "DayTask_ui");
        DayTaskOperation operation = window.GetComponent<DayTaskOperation>();
		operation.InitTask(ary, hasReceives);
	}

	/// <summary>
	/// 开始玩家总任务
	/// </summary>
	public void ReceieveGeneral(JsonData json) {
        GameObject window = functionClass.AddUIWindow("XX_UI/GeneralTask_ui", "GeneralTask_ui");
        GeneralOperation operation = window.GetComponent<GeneralOperation>();
        operation.InitGeneTask(JsonServerData(json));
	}

	/// <summary>
	/// Converts mainTaskList into GeneralData entries; a missing list gives an empty result and
	/// null entries are skipped.
	/// </summary>
	public List<GeneralData> JsonServerData(JsonData json) {
		List<GeneralData> datas = new List<GeneralData>();
        JsonData mainTaskList = json["mainTaskList"];
        if (mainTaskList != null)
        {
            for (int i = 0; i < mainTaskList.Count; i++)
            {
                if (mainTaskList[i] != null)
                {
                    GeneralData item = new GeneralData();
                    item.status = (int)mainTaskList[i]["status"];
                    item.tableId = (int)mainTaskList[i]["tableId"];
                    item.type = (int)mainTaskList[i]["type"];
                    datas.Add(item);
                }
            }
        }
		return datas;
	}


	/// <summary>
	/// Fills the points window's lists from the reply and then calls InitPointFor; nothing is
	/// filled if the window has no PointForOperation.
	/// </summary>
	public void ReceievePointFor(JsonData json) {
        GameObject obj = functionClass.AddUIWindow("XX_UI/PointsFor_ui", "PointsFor_ui");
        PointForOperation operation = obj.GetComponent<PointForOperation>();
		if (operation != null) {
            JsonData mapList = json["mapList"];
			for (int i = 0; i < mapList.Count; i++) {
				if (mapList[i] != null) {
                    PointForServerData data = new PointForServerData();
					data.status = (int)mapList[i]["status"];
					data.mapId = (int)mapList[i]["mapId"];
					data.starNum = (int)mapList[i]["starNum"];
                    // Entries are appended to the window's existing lists, which are not cleared
                    // here.
                    operation.pointForList.Add(data);
				}
			}
            JsonData hasReceiveList = json["hasReceiveList"];
			// maxMapId ends as the largest claimed map id: [3, 7, 5] gives 7, and an empty list
			// leaves 0.
			operation.maxMapId = 0;
			for (int i = 0; i < hasReceiveList.Count; i++) {
				if (hasReceiveList[i] != null) {
                    int mapid = (int)hasReceiveList[i];
                    operation.hasReceieveList.Add(mapid);
					if (mapid > operation.maxMapId) {
						operation.maxMapId = mapid;
					}
				}
			}
			operation.InitPointFor();
		}
    }

    public void ReceieveActivity(JsonData json)
    {
        GameObject obj = functionClass.AddUIWindow("XX_UI/Activiity_ui", "Activiity_ui");
        ActivityOperation operation = obj.GetComponent<ActivityOperation>();
        operation.OpenMessage(json);
    }

    /// <summary>
    /// Sets the claimable day count and the claimed-days string on the seven-day window, then loads
    /// its background texture into it.
    /// </summary>
    public void ReceieveServerDays(JsonData json)
    {
        GameObject obj = functionClass.AddUIWindow("XX_UI/SeventDays_ui", "SeventDays_ui");
        SevenDaysOperation operation = obj.GetComponent<SevenDaysOperation>();
        operation.canReceiveDays = (int)json["canReceiveDays"];
        operation.hasReceive = json["hasReceive"].ToString();
		StartCoroutine(LoadAssetBundel("UITexture/SevenDay", null, null, "WindowPanel/BackGround/bgTex", obj));
    }
    /// <summary>
    /// Shows the loading panel, waits for the bundle, and keeps its main asset as a Texture, then
    /// waits one frame and closes the panel. With a uiPath it opens that window; otherwise it uses
    /// root. The texture is applied at texPath if found, and LoadEventHandl receives that object or
    /// null.
    /// </summary>
    public IEnumerator LoadAssetBundel(string assetpath, string uiPath, string uiname, string texPath, GameObject root)
    {
        Texture tex = null;
        TFNetWorkManager.instance.OpenLoadingPanel();
         yield return StartCoroutine( TFLoadAssets.instance.LoadLocalAssetsSD(assetpath + ".assetbundle",
                        (www) =>
                        {
                            AssetBundle bundle = www.assetBundle;
                            tex = bundle.mainAsset as Texture;
                        }));
        yield return 0;
        TFNetWorkManager.instance.CloseLoadingPanel();

        GameObject obj =  null;
        if (uiPath != null)
        {
            obj = functionClass.AddUIWindow(uiPath, uiname);
        }
        else
        {
            obj = root;
        }
        Transform textObj = obj.transform.Find(texPath);
        GameObject target = null;
        if (textObj != null)
        {
            functionClass.ChangeTexture(textObj, tex);
            target = textObj.gameObject;
        }
        if (LoadEventHandl != null)
        {
            LoadEventHandl(target);
        }
    }

    /// <summary>
    /// 首充奖励
    /// </summary>
    public void FirstChargeReward()
    {
        GameObject obj = functionClass.AddUIWindow("XX_UI/FirstCharge_ui", "FirstCharge_ui");
        FirstChargeOperation operation = obj.GetComponent<FirstChargeOperation>();
        operation.Init();
        StartCoroutine(Instance.LoadAssetBundel("UITexture/FirstCharge2", null, null, "FirstPayPanel/BackGround/BGPanelAsset", obj));
    }
}




/// <summary>
/// In LoadBack, Prop and HeroHead decide whether a loaded texture is added to the prop list or the
/// hero head list.
/// </summary>
public enum TextureType
{
    HeroHelf,
    HeroTotal,
	HeroSkill,
	Equip,
	Prop,
	TreasureHunt,
    HeroHead, //头像
	HeroCard,
}
