/*
 * Drives a Unity first-recharge window with two views: an intro view, and a reward view that shows
 * a hero, two equips and a box, plus server requests for the offer status and for claiming it.
 * Awake hooks LoadAssetSuccessful to the main scene's asset-loaded event. Init, or the HandBtn
 * coroutine, swaps in LoadAssetPay, which fills the reward view. Each handler unsubscribes itself
 * so it runs for only one load. The status reply sets chargeState, which decides whether ButtonPay
 * claims the reward or opens the recharge shop.
 */
using UnityEngine;
using LitJson;
using System.Collections;
using System.Collections.Generic;

public class FirstChargeOperation : MessageModel 
{
    private TWFunctionClass functionClass;
    //首冲
    private GameObject firstIndex;
    //首冲领奖
    private GameObject firstPay;
    //奖励显示
    private HeroXmlData heroXmlData;

    private TFDataCalculate tfDataCalculate;

    /// <summary>
    /// Offer status from the server. 0, which is also the value before any reply, means ButtonPay
    /// opens the shop. 1 means the reward can be claimed. 2 means it was claimed and the button is
    /// disabled. Any other value makes ButtonPay do nothing.
    /// </summary>
    private int chargeState = 0;
    void Awake()
    {
        functionClass = new TWFunctionClass();
        tfDataCalculate = new TFDataCalculate();
        // Registered in Awake so the first background load raises the intro view.
        MainSceneOperation.LoadEventHandl += LoadAssetSuccessful;
    }

    public void Init()
    {
        // Init skips the intro: it drops the intro handler so only the reward handler reacts to
        // the next load.
        MainSceneOperation.LoadEventHandl -= LoadAssetSuccessful;
        MainSceneOperation.LoadEventHandl += LoadAssetPay;
        // Found here because ReceieveFirst writes to firstPay and may run before LoadAssetPay
        // fires.
        firstPay = transform.Find("FirstPayPanel").gameObject;

        RequestFirst();
    }

    void LoadAssetSuccessful(GameObject obj)
    {
        MainSceneOperation.LoadEventHandl -= LoadAssetSuccessful;
        firstIndex = transform.Find("FirstIndex").gameObject;
        firstPay = transform.Find("FirstPayPanel").gameObject;
        // obj is the loaded background; the intro uses an 876x576 size, and the reward view uses
        // 703x498.
        WindowElementFunction.SetTextureSize(obj, new Vector2(876, 576));
        firstIndex.SetActive(true);   
    }

    /// <summary>
    /// 载入是否领奖
    /// </summary>
    /// <param name="obj"></param>
    void LoadAssetPay(GameObject obj)
    {
        MainSceneOperation.LoadEventHandl -= LoadAssetPay;
        firstPay = transform.Find("FirstPayPanel").gameObject;
        WindowElementFunction.SetTextureSize(obj, new Vector2(703, 498));
        firstPay.SetActive(true);
        // Filled after the panel is active, from the XML tables rather than the server reply.
        UpdatePayPanel();
    }

    /// <summary>
    /// 刷新是否领奖
    /// </summary>
    public void UpdatePayPanel()
    { 
        // Fixed hero id. If no row exists, the hero labels and icons are left as they are.
        heroXmlData = StoreXMLDataManage.GetInstance.GetHeroIdData(40501);
        if (heroXmlData != null)
        {
            string str= tfDataCalculate.SetAttribut(heroXmlData.attack, heroXmlData.speed,heroXmlData.rang, heroXmlData.Hp);
            functionClass.PathChangeLabelText(firstPay.transform, "HeroAttribute", str);
            functionClass.PathChangeSprite(firstPay.transform, "SkillBtn/SkillIcon", heroXmlData.towerSkill.ToString());
            // The PK icon is reset to "0" first, then replaced using pkSkillId1 - 1 as an index.
            functionClass.PathChangeSprite(firstPay.transform, "PKSkillBtn/SkillIcon", "0");
            WindowElementFunction.SetPKSkillIcon(firstPay.transform, heroXmlData.pkSkillId1 - 1, "PKSkillBtn/SkillIcon");
        }
        // These ids match those in EventBtn, so the tooltip shows the same item as the card.
        PropAttribute(10078, "Equip1");
        PropAttribute(10698, "Equip2");

        //豪华宝箱
        ConsumingXmlData exspendData = StoreXMLDataManage.GetInstance.GetConsumingXmlData(1);
        if (exspendData != null)
        {
            Transform tt = firstPay.transform.Find("Equip3/Texture");
            LoadTexture.GetInsatnce.FindBundleTexture(exspendData.itemIcon,TextureType.Prop, tt);
            functionClass.PathChangeLabelText(firstPay.transform, "Equip3/Label", exspendData.introduce);
        }    
    }

    /// <summary>
    /// 更改属性
    /// </summary>
    /// <param name="tableid"></param>
    /// <param name="path"></param>
    void PropAttribute(int tableid, string path)
    {
        EquipXmlData equipdata = StoreXMLDataManage.GetInstance.GetEquipDataById(tableid);
        if (equipdata == null) return;
        Transform tt = firstPay.transform.Find(path +"/Texture");
        LoadTexture.GetInsatnce.FindBundleTexture(equipdata.itemIcon, TextureType.Prop, tt);
        // Value returns null for stats of zero or less, and C# concatenation treats null as empty.
        // For example, attack 50 with rang 0 gives just the attack part.
        string scriptLabel = Value("攻击: ", equipdata.attack);
        scriptLabel += Value("范围: ", equipdata.rang);
        functionClass.PathChangeLabelText(firstPay.transform, path + "/Label1", scriptLabel);
        scriptLabel = null;
        scriptLabel = Value("攻速: ", equipdata.speed);
        scriptLabel += Value("血量: ", equipdata.Hp);
        functionClass.PathChangeLabelText(firstPay.transform, path + "/Label2", scriptLabel);
    }

    string Value(string text, int value)
    {
        if (value <= 0) return null;
        // NGUI colour markup: the caption is yellow and the number uses the label's default
        // colour.
        return "[ffff00]"+text+"[-]"+value;
    }
    public void FixedBtnMessage()
    {
        // Dispatch is by GameObject name, so the prefab's button names must match these cases.
        UIButton btn = UIButton.current;
        switch(btn.name)
        {
            case "CloseIndex": CloseWindow(gameObject); break;
            case "CloseButton": CloseWindow(gameObject); break;
            case "HandBtn": StartCoroutine(WaitOpenWindow()); break;
            case "ButtonPay":
                // State 2 never reaches here from a click, because ReceieveFirst disabled the
                // button's collider.
                if (chargeState == 1)
                {
                    RequestReward();
                }
                else if (chargeState == 0)
                {
                    StartCoroutine(WaitOpenShop());
                }
                break;
            case "SkillBtn":
                PropDataManage.GetInstance.SetSkillDialog(transform, btn.gameObject, heroXmlData.towerSkill, heroXmlData.attack, 0);
                break;
            case "PKSkillBtn":
                PropDataManage.GetInstance.SetPKSkillDialog(this.transform, btn.gameObject,heroXmlData.heroId,0);
                break;

        }
    }
    /// <summary>
    /// Hides the reward view and shows the loading panel briefly before closing this window and
    /// opening the recharge panel.
    /// </summary>
    IEnumerator WaitOpenShop()
    {
        firstPay.SetActive(false);
        TFNetWorkManager.instance.OpenLoadingPanel();
        yield return new WaitForSeconds(0.15f);
        CloseWindow(this.gameObject);
        TFNetWorkManager.instance.CloseLoadingPanel();
        TFMainMenuPanel.instance.OpenRechargePanel();
    }
    /// <summary>
    /// Switches from the intro view to the reward view.
    /// </summary>
    IEnumerator WaitOpenWindow()
    {
        yield return new WaitForSeconds(0.2f);
        // Subscribed before the bundle load starts so LoadAssetPay catches the FirstCharge2
        // background.
        MainSceneOperation.LoadEventHandl += LoadAssetPay;
        Destroy(firstIndex);
        
        // Sent before the load; the reply updates firstPay, which LoadAssetSuccessful already
        // looked up.
        RequestFirst();

        yield return new WaitForSeconds(0.2f);
        StartCoroutine(MainSceneOperation.Instance.LoadAssetBundel("UITexture/FirstCharge2", null, null, "FirstPayPanel/BackGround/BGPanelAsset", this.gameObject));
    }
    public void EventBtn()
    {
        UIEventTrigger btn = UIEventTrigger.current;
        switch (btn.name)
        {
            case "Equip1": functionClass.NoBagDialogPropData(transform, btn.transform, 10078,31, true); break;
            case "Equip2": functionClass.NoBagDialogPropData(transform, btn.transform, 10698, 31, true); break;
            // The box uses id 1 and type 1, matching the consuming-data row 1 shown as Equip3.
            case "Equip3": functionClass.NoBagDialogPropData(transform, btn.transform,1,1, true); break;
        }
    }
    #region 请求消息
    public override void HandOutMesssage(JsonData json, RequestMessageType mesgtype)
    {
        base.HandOutMesssage(json, mesgtype);
        // Only a result of "1" is acted on; other results pass through the base handler alone.
        string result = json["result"].ToString();
        if (result == "1")
        {
            switch (mesgtype)
            {
                case RequestMessageType.FIRSTCHARGEOPEN: ReceieveFirst(json); break;
                case RequestMessageType.FIRSTCHARGERECEIEVE:
                    // After a successful claim, rewards are shown as box-type items and the main
                    // menu's first-charge button is refreshed.
                    GeneralTaskDataManage.Instance.ActivityRewardData(json, PropType.boxtype);
                    MainUpdateOpenModel.Instance.SetFirstModelBtn();
                    break;
            }
        }
    }

   

    #region 初充
    public void RequestFirst()
    {
        // The request type goes both in the path query and in the form fields.
        string requestStr1 = TFJSONDataType.GetInstance.RequestPath("shop/operator.do;", "?type=firstRechargeEnter");
        Dictionary<string, string> heroData = new Dictionary<string, string>();
        heroData.Add("type", "firstRechargeEnter");
        StartCoroutine(WWWHeadquartersMsg(heroData, requestStr1, RequestMessageType.FIRSTCHARGEOPEN));
    }
    /// <summary>
    /// 接收初充信息
    /// </summary>
    /// <param name="json"></param>
    void ReceieveFirst(JsonData json)
    {
        // LitJson's int cast requires the field to hold an integer.
        chargeState = (int)json["firstRechargeGiftStatus"];
        if (chargeState == 1)
        {
            functionClass.PathChangeLabelText(firstPay.transform, "ButtonPay/Label", "领 取");
        }
        else if (chargeState == 2)
        {
            functionClass.PathChangeLabelText(firstPay.transform, "ButtonPay/Label", "已领取");
            GameObject obj = firstPay.transform.Find("ButtonPay").gameObject;
            BoxCollider box=obj.GetComponent<BoxCollider>();
            // Disabling the collider stops clicks. The sprite change only alters the button's
            // look.
            box.enabled = false;
            UIButton but = obj.GetComponent<UIButton>();
            but.normalSprite = "yellow_small";
        }
    }
 

    /// <summary>
    /// 领取奖品
    /// </summary>
    void RequestReward()
    {
        // Same endpoint as RequestFirst; only the type value differs, and the reply is routed as
        // FIRSTCHARGERECEIEVE.
        string requestStr1 = TFJSONDataType.GetInstance.RequestPath("shop/operator.do;", "?type=firstRechargeReceive");
        Dictionary<string, string> heroData = new Dictionary<string, string>();
        heroData.Add("type", "firstRechargeReceive");
        StartCoroutine(WWWHeadquartersMsg(heroData, requestStr1, RequestMessageType.FIRSTCHARGERECEIEVE));
    }
    #endregion
    #endregion
}

/// <summary>
/// Plain field holder; the empty constructor leaves every field at 0 or null until set.
/// </summary>
public class RankData
{
    public int One;//排名
    public string Two;//出售玩家姓名
    public int Three;
    public int Four;
    public int five;
    public RankData()
    { 
    
    }
}
