/*
 * Drives a three-tier treasure-hunt window: picking a tier, showing how many hunt items the player
 * holds, listing that tier's prizes in a paged grid, and sending search requests. Each tier toggle
 * sets four linked fields (huntTypeId, huntId, pagePath, treasureHuntNumber) and then calls
 * SetPropData to refresh labels, the banner texture and the grid. A search first buys any missing
 * hunt items, then checks bag space against gridCount, then posts to the server. HandOutMesssage
 * starts a timed animation in Update. On a successful response, ReceieveHunt builds a hidden
 * reward dialog that Update reveals when the animation ends. Start must run before any search,
 * because gridCount and important_List are created there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

//宝屋系统
public class TreasureHuntOperation : MessageModel {
    //从XML获取数据的方法
    private TWFunctionClass functionClass;
    //宝屋类型的ID
    private int huntId;
    //当前宝屋的ID
    private string huntTypeId = "1001";
    /// <summary>
    /// Prop ID of the current tier's hunt item (61, 62 or 63, set together with the tier), used
    /// both to read the held stack and to buy more.
    /// </summary>
    private int treasureHuntNumber;
    /// <summary>
    /// Set to 1 or 10 by the search buttons and sent to the server as searchNum.
    /// </summary>
    private int searchNum;
    //当前页的路径
    private string pagePath;
    //页面的父对象，为setActivity使用
    private Transform pageParent;
    //重要道具的List
    private List<PropData> important_List;
    /// <summary>
    /// Gates the animation timeline in Update; set by HandOutMesssage and cleared 2.8 seconds after
    /// nowTime.
    /// </summary>
    private bool isHunt;
    private GameObject elementTarget;
    private TweenAlpha alpha;
    private GameObject animationTarget;
    private GameObject animationPrefab;
    public List<Texture> huntNow_List;
    /// <summary>
    /// Time of the last effect restart; with nextTime = 1 the effect is recreated about once a
    /// second while isHunt is true.
    /// </summary>
    private float timee;
    private float nextTime;
    private int number;
    /// <summary>
    /// Time the last server response arrived; the fade-out and the end of the timeline are measured
    /// from it.
    /// </summary>
    private float nowTime;
    //提示框
    private GameObject showDialog;
    private GameObject highBox;
    private GameObject mediumBox;
    /// <summary>
    /// Slot limit that each item category is checked against in IsHunt; computed in Start.
    /// </summary>
    private int gridCount;

    void OnDestroy() {
        // The buy-event list is static, so the handler is removed here, or a purchase after this
        // window is destroyed would still call ShowPropNumber on it.
        TWFunctionClass.buyPropEvent_List.Remove(BuyMessage);
        important_List.Clear();
        huntNow_List.Clear();
    }
    
    // Use this for initialization
    void Awake() {
        functionClass = new TWFunctionClass();
        // LoadSucceed unsubscribes itself, so it runs for only the first load event after Awake.
        MainSceneOperation.LoadEventHandl += LoadSucceed;
    }

    // Use this for initialization
    void Start() {
        //默认初级
        huntId = 1;
        important_List = new List<PropData>();
        pagePath = "TreasureHuntType/LowTarget";
        // While active, these objects take clicks that FixedBtnMessage turns into VIP warnings;
        // they are hidden from VIPLevel 1 (medium) and 4 (high) upward, which lets the toggles
        // underneath be used.
        highBox = transform.Find("ToggleS/HighBoxCollide").gameObject;
        mediumBox =transform.Find("ToggleS/MediumBoxCollide").gameObject;

        if (HeroDataManage.GetInstance.playerBasicData.VIPLevel >= 1) {
            mediumBox.SetActive(false);
        }

        if (HeroDataManage.GetInstance.playerBasicData.VIPLevel >= 4) {
            highBox.SetActive(false);
        }
        
        //拥有宝屋的个数
        treasureHuntNumber = 61;
        // Needs important_List and pagePath from the lines above; it builds the low-tier grid
        // before any toggle is pressed.
        SetPropData();

        Init();

        TWFunctionClass.buyPropEvent_List.Add(BuyMessage);

        PlayerXmlData _pxData = StoreXMLDataManage.GetInstance.GetPlayerDataByHeroLevel(HeroDataManage.GetInstance.playerBasicData.level);

        VIPLimitXMLDdata vipXml = StoreXMLDataManage.GetInstance.GetVIPLimitDatd();
        //格子的数据---->(网络/宝屋返回的道具是可能有限制的)
        gridCount = _pxData.heroPackNum + vipXml.packNum;
    }


    void LoadSucceed(GameObject obj) {
        MainSceneOperation.LoadEventHandl -= LoadSucceed;
        base.gameObject.SetActive(true);
        WindowElementFunction.SetTextureSize(obj,
            new Vector2(758, 251));
    }

    /// <summary>
    /// Maps the page's texture path to a bundle name under UITexture/Hunt/, e.g. the medium path
    /// loads UITexture/Hunt/Xmedium.assetbundle.
    /// </summary>
    IEnumerator WaitLoadTexture(string huntPath) {
        Texture tex = null;
        string hunt = "UITexture/Hunt/";
        switch (huntPath) {
            case "TreasureHuntType/LowTarget/Texture":
                hunt = hunt + "Xlow";
                break;
            case "TreasureHuntType/MediumTarget/Texture":
                hunt = hunt + "Xmedium";
                break;
            case "TreasureHuntType/HighTarget/Texture":
                hunt = hunt + "Xhigh";
                break;
        }
        //加载宝物的寻找按钮
        yield return StartCoroutine(TFLoadAssets.instance.LoadLocalAssetsSD(hunt + ".assetbundle", delegate(WWW www) {
            // Runs once the bundle is loaded; the bundle's main asset is used as the banner
            // texture and resized to 758x251.
            AssetBundle assetbundle = www.assetBundle;
            tex = assetbundle.mainAsset as Texture;
            Transform huntTarget = transform.Find(huntPath);
            //更改贴图
            if (huntTarget != null) {
                functionClass.ChangeTexture(huntTarget, tex);
                //设置贴图的大小
                WindowElementFunction.SetTextureSize(huntTarget.gameObject,
                    new Vector2(758, 251));
            }
        }));
    }


    //购买道具后调用
    private void BuyMessage() {
        ShowPropNumber();
    }

    private void Init() {

        animationPrefab = Resources.Load("XX_UI/UIEffect/Hunt") as GameObject;
        //获得需要隐藏Collder的物体
        elementTarget = transform.Find("Element").gameObject;
        alpha = elementTarget.GetComponent<TweenAlpha>();
        elementTarget.SetActive(false);
        //时间间隔
        nextTime = 1;
        timee = Time.time;
        //重置当前场景的资源
        TFGameManager.instance.CollectAssets();
    }


    // Update is called once per frame
    void Update() {
        // Timeline after a response: each second the fade-in replays and the effect is rebuilt;
        // from 2 s the fade reverses; at 2.8 s everything stops, the reward dialog appears and
        // assets are collected.
        if (isHunt) {
            if (Time.time - timee >= nextTime) {
                //开始动画
                alpha.PlayForward();
                timee = Time.time;
                Animation();
            }

            //UI渐隐
            if (Time.time - nowTime >= 2) {
                alpha.PlayReverse();
            }

            if (Time.time - nowTime >= 2.8f) {
                isHunt = false;
                elementTarget.SetActive(false);
                if (showDialog != null) {
                    showDialog.SetActive(true);
                }
                if (animationTarget != null) {
                    Destroy(animationTarget);
                }
                //回收资源
                TFGameManager.instance.CollectAssets();
            }
        }
    }


    /// <summary>
    /// Destroys the previous effect instance first, so at most one copy sits under elementTarget,
    /// placed 80 units to the left.
    /// </summary>
    private void Animation() {
        if (animationTarget != null) {
            Destroy(animationTarget);
        }
        animationTarget = functionClass.AddObjReturn(elementTarget.transform, animationPrefab, new Vector3(-80, 0, 0), "animation");
    }

    //设置需要显示的物品的个数
    public void HuntMessage(List<HuntRecord> huntlist) {
        if (huntlist == null) {
            return;
        }
        GameObject label = transform.Find("VerticalLabel/Panel/ClipPanel/Label").gameObject;
        UILabel widget = null;
        if (label == null) {
            return;
        }
        string playername = string.Empty;
        string conent = string.Empty;
        //寻宝的信息
        for (int i = 0; i < huntlist.Count; i++) {
            if (huntlist[i].huntTypeId == 1001) {
                conent = "通过【初级宝屋】获得了";
            } else if (huntlist[i].huntTypeId == 1002) {
                conent = "通过【中级宝屋】获得了";
            } else if (huntlist[i].huntTypeId == 1003) {
                conent = "通过【高级宝屋】获得了";
            }
            //添加颜色
            string huntName = TFWordWithTableClass.GetInstance().GetColorRGB(huntlist[i].quality) +
                              huntlist[i].huntName;
            //获得的连接字符串
            conent = conent + "【[-]" + huntName + "[-]】" + "*" + huntlist[i].stackCount;
            //获得的名字字符串
            playername = playername + "恭喜，【" + huntlist[i].playerName + "】" + conent + "\n";
        }

        widget = label.GetComponent<UILabel>();
        //设置文本的高度大小
        if (widget == null) {
            return;
        }
        // One line of height per record plus one spare: fontSize 20, spacingY 4 and 5 records give
        // 24 * 6 = 144.
        widget.height = (widget.fontSize + widget.spacingY) * (huntlist.Count + 1);
        widget.text = playername;
        //开始动画了，要不然看不出什么了
        TweenPosition tw = label.GetComponent<TweenPosition>();
        if (tw != null) {
            // The label scrolls up past its own height plus 150; with height 144 and integer
            // arithmetic, (144 + 150) / 50 * 2 = 5 * 2 = 10 seconds.
            tw.to = new Vector3(0, widget.height + 150, 0);
            tw.duration = (widget.height + 150) / 50 * 2;
            tw.PlayForward();
        }
    }


    //创造网格，翻转页面
    private void CreateGrid(int totalcount, int pagecount) {
        Transform Grid = transform.Find(pagePath);
        DrawPageFunction.CreateGrid(totalcount, pagecount, 6, new Vector2(650, 180), 0,
            "ground_1");
        // The returned page object is kept in pageParent so SetPropData can fill it with the prize
        // cells.
        pageParent = DrawPageFunction.CreatePageTarget(Grid, 3, new Vector3(0, -90, 0), new Vector3(0, -175, 0));
    }

    //显示该寻宝卷的个数
    private void ShowPropNumber() {
        // Shows 0 when the player holds none of the current tier's item; the same count is written
        // to both the one-search and ten-search labels.
        PropData prop = PropDataManage.GetInstance.GetPropDataByID(PropType.propType, treasureHuntNumber);
        int huntNumber = 0;
        if (prop != null) {
            huntNumber = prop.propStackCount;
        }
        functionClass.PathChangeLabelText(transform, pagePath + "/OneLabel/LabelValue", "当前拥有：" + huntNumber);
        functionClass.PathChangeLabelText(transform, pagePath + "/TenLabel/LabelValue", "当前拥有：" + huntNumber);
    }
    
    //加载数据
     public void SetPropData() {
         ShowPropNumber();
         //如果页面已经存在了
         Transform targetPage = transform.Find(pagePath+"/Panelparent");
         //获取当前宝屋的图片路径
         Transform hunt = transform.Find(pagePath + "/Texture");
         if (hunt != null) {
             UITexture targetTexture = hunt.GetComponent<UITexture>();
             //判断当前贴图是否为空了
             if (targetTexture != null && targetTexture.mainTexture == null) {
                 StartCoroutine(WaitLoadTexture(pagePath + "/Texture"));
             } 
         }
         
         //    设置方框数据
         SetImportantData();
         if (targetPage == null) {
             // At least 6 cells: 4 prizes still build 6 cells, while 9 prizes build 9.
             if (important_List.Count < 6) {
                 CreateGrid(6, 6);
             } else {
                 CreateGrid(important_List.Count, important_List.Count);
             }
             WindowElementFunction business = new WindowElementFunction();
             business.SetXmlPropData(important_List, pageParent, 6,
                 OnClickEquipBtn, OnClickHeroBtn);
         }
     }

    //设置重要道具数据
    private void SetImportantData() {
        important_List.Clear();
        // huntId (1 to 3) selects the tier's prize rows from the XML data; each row is turned into
        // a full PropData by item ID and type.
        List<HuntXmlData> hunt_List = StoreXMLDataManage.GetInstance.GetHuntTypeData(huntId);
        PropData Temppropdata = new PropData();
        for (int i = 0; i < hunt_List.Count; i++) {
            Temppropdata = StoreXMLDataManage.GetInstance.GetXmlTotalData(hunt_List[i].itemId, hunt_List[i].itemType);
            important_List.Add(Temppropdata);
        }
    }

    //点击道具碎片按钮之后调用函数
    private void OnClickEquipBtn() {
        // The clicked cell's texture name holds the prop's server ID; the matching entry in
        // important_List supplies its type ID, staying 0 if none matches and taking the last match
        // if several do.
        UIEventTrigger TargetTrigger = UIEventTrigger.current;
        UITexture tex = TargetTrigger.GetComponentInChildren<UITexture>();
        int proptypeid = 0;
        for (int i = 0; i < important_List.Count; i++) {
            if (important_List[i].propServerID == int.Parse(tex.name)) {
                proptypeid = important_List[i].propTypeID;
            }
        }

        functionClass.DialogPropGift(transform, TargetTrigger.transform, int.Parse(tex.name), proptypeid, true);
        functionClass.EffectTarget(TargetTrigger.transform);
    }

    //点击武将碎片按钮之后调用函数
    private void OnClickHeroBtn() {
        UIEventTrigger TargetTrigger = UIEventTrigger.current;
        UITexture tex = TargetTrigger.GetComponentInChildren<UITexture>();
        functionClass.DialogHeroGift(transform, TargetTrigger.transform, int.Parse(tex.name));
    }

    public void FixedBtnMessage() {
        UIButton Btn = UIButton.current;
        // Dispatches on the name of the pressed button; names with no case are ignored.
        switch (Btn.name) {
            case "CloseButton":
                StartCoroutine(WindowElementFunction.WaitCloseBuyWindow(gameObject));
                break;
            // The four fields must change together: huntTypeId goes to the server, huntId picks
            // XML rows and the background bundle, pagePath the page, and treasureHuntNumber the
            // item prop ID.
            case "ToggleHigh":
                //寻宝类型id（1001；1002；1003）
                huntTypeId = "1003";
                huntId = 3;
                pagePath = "TreasureHuntType/HighTarget";
                treasureHuntNumber = 63;
                SetPropData();
                break;
            case "ToggleMedium":
                huntTypeId = "1002";
                huntId = 2;
                pagePath = "TreasureHuntType/MediumTarget";
                treasureHuntNumber = 62;
                SetPropData();
                break;
            case "ToggleLow":
                huntTypeId = "1001";
                huntId = 1;
                pagePath = "TreasureHuntType/LowTarget";
                treasureHuntNumber = 61;
                SetPropData();
                break;
            case "ButtonOne":
                searchNum = 1;
                SetHUntInfo();
                break;
            case "ButtonTen":
                searchNum = 10;
                SetHUntInfo();
                break;
            case "MediumBoxCollide":
                MainSceneOperation.Instance.WarnWordsMessage("中级宝屋，VIP1开启！");
                break;
            case "HighBoxCollide":
                MainSceneOperation.Instance.WarnWordsMessage("高级宝屋，VIP4开启！");
                break;
        }
    }

    /// <summary>
    /// Buys only the shortfall: holding 3 with searchNum 10 asks IsBuyProp for 7 and requests only
    /// if it returns true; holding 10 or more requests at once.
    /// </summary>
    private void SetHUntInfo() {
        //如果持有宝物的数量比较少
        int huntCount = 0;
        PropData prop = PropDataManage.GetInstance.GetPropDataByID(PropType.propType, treasureHuntNumber);
        if (prop != null) {
            huntCount = prop.propStackCount;

        }
        if (huntCount < searchNum) {
            huntCount = searchNum - huntCount;
            //判断鑽石是否購買成功
            if (functionClass.IsBuyProp(treasureHuntNumber, huntCount, gameObject)) {
                RequestHunt();
            }
        } else {
            RequestHunt();
        }
    }

    IEnumerator RequestServer() {
        // Loads the tier's background bundle (XHuntBg plus huntId) and shows elementTarget only
        // after it is applied, so the animation has its backdrop.
        yield return StartCoroutine(TFLoadAssets.instance.LoadLocalAssetsSD("UITexture/Hunt/XHuntBg" + huntId + ".assetbundle", delegate (WWW www) {
            AssetBundle assetbundle = www.assetBundle;
            Texture tex = assetbundle.mainAsset as Texture;
            Transform targetBg = elementTarget.transform.Find("HuntBG/Texture");
            //更改贴图
            if (targetBg != null) {
                functionClass.ChangeTexture(targetBg, tex);
                //设置贴图的大小
                WindowElementFunction.SetTextureSize(targetBg.gameObject, new Vector2(960, 400));
            }
            elementTarget.SetActive(true);
        }));
    }

    /// <summary>
    /// 接受服务器返回的消息
    /// </summary>
    public override void HandOutMesssage(JsonData json, RequestMessageType mesgtype) {
        base.HandOutMesssage(json, mesgtype);
        // nowTime and isHunt are set after every response whatever the result, so Update's
        // timeline runs even when no reward was handled.
        string result = json["result"].ToString();

        switch (result) {
            case "1":
                switch (mesgtype) {
                    case RequestMessageType.TREASUREHUNT_STARTHUNT:
                        ReceieveHunt(json);
                        break;
                }
                break;
        }
        nowTime = Time.time;
        isHunt = true;
    }

    //请求服务器寻宝挑战
    private void RequestHunt() {
        // A search is refused with a warning when any item category is at or above the slot limit.
        if (!IsHunt()) {
            WarnWordsMessage("请先清理背包");
            return;
        }

        TFGameManager.instance.CollectAssets();
        // The same three values go both into the URL query and into the posted form.
        string Path = "?type=search&searchNum=" + searchNum + "&id=" + huntTypeId;
        string UrlPath = TFJSONDataType.GetInstance.RequestPath("choujiang/operator.do;", Path);
        Dictionary<string, string> postFormDic = new Dictionary<string, string>();
        postFormDic.Add("type", "search");
        postFormDic.Add("searchNum", searchNum.ToString());
        postFormDic.Add("id", huntTypeId);
        StartCoroutine(WWWHeadquartersMsg(postFormDic, UrlPath, RequestMessageType.TREASUREHUNT_STARTHUNT));
    }

    //判断是否物品已经溢出了
    private bool IsHunt() {
        // Returns false as soon as any of the five categories (props, boxes, equipment, equipment
        // pieces, hero pieces) has gridCount or more entries.
        List<PropData> propData_List = PropDataManage.GetInstance.GetPropDataByPropType(PropType.propType);
        if (propData_List.Count >= gridCount) {
            return false;
        }
        propData_List = PropDataManage.GetInstance.GetPropDataByPropType(PropType.boxtype);
        if (propData_List.Count >= gridCount) {
            return false;
        }
        propData_List = PropDataManage.GetInstance.GetPropDataByPropType(PropType.equiptype);
        if (propData_List.Count >= gridCount) {
            return false;
        }
        propData_List = PropDataManage.GetInstance.GetPropDataByPropType(PropType.equipPieceType);
        if (propData_List.Count >= gridCount) {
            return false;
        }
        propData_List = PropDataManage.GetInstance.GetPropDataByPropType(PropType.heroPieceType);
        if (propData_List.Count >= gridCount) {
            return false;
        }
        return true;
    }

    //收到寻宝挑战消息
    private void ReceieveHunt(JsonData json) {
        //remove数据
        JsonData removePorpJson = json["removeprop"];
        // Applies the server's removeprop data to the local prop store before the counts are
        // redrawn by ShowPropNumber.
        ServerDataManage.Instance.UpdateNowOperation(removePorpJson, PropType.propType);
        //显示获得的数据
        showDialog = functionClass.AddUIWindow("XX_UI/Public_ui/SignInDialog", "SignInDialog");
        // Kept hidden until Update's timeline ends, so the reward appears after the search
        // animation.
        showDialog.SetActive(false);
        ItemRewardDialog item = showDialog.GetComponent<ItemRewardDialog>();
        SignInDialogOperation sign = showDialog.GetComponent<SignInDialogOperation>();
        Dictionary<FunctionReward, BtnRewardEventHandel> itemDic =
            new Dictionary<FunctionReward, BtnRewardEventHandel>();
        // The dialog's BtnNice button repeats the search with the same searchNum through
        // BtnNiceHunt.
        itemDic.Add(FunctionReward.BtnNice, BtnNiceHunt);
        sign.Show(itemDic);
        item.ReceieveHunt(json, 4, 4);

        // The server's resultDiamond replaces the local diamond count.
        ChangeServerData.GetInstance.UpdateDiamond((int)json["resultDiamond"]);
        ShowPropNumber();
        // Starts the background load, which in turn shows the animated element.
        StartCoroutine(RequestServer());
    }

    private void BtnNiceHunt(GameObject obj) {
        SetHUntInfo();
    }

    //道具碎片的点击之后事件
    private void EquipClick() {
        UIEventTrigger TargetTrigger = UIEventTrigger.current;
        UITexture tex = TargetTrigger.GetComponentInChildren<UITexture>();
        // Unlike OnClickEquipBtn, this passes type ID 0 and false and plays no effect on the
        // clicked cell.
        functionClass.DialogPropGift(transform, TargetTrigger.transform, int.Parse(tex.name), 0, false);
    }

    //武将碎片的点击之后事件
    private void HeroClick() {
        UIEventTrigger TargetTrigger = UIEventTrigger.current;
        UITexture tex = TargetTrigger.GetComponentInChildren<UITexture>();
        functionClass.DialogHeroGift(transform, TargetTrigger.transform, int.Parse(tex.name));
    }
}
