/*
 * Shows the exchange offers for one medal type as paged items, lets the player choose a quantity
 * in a pop-up dialog, sends the exchange request and applies the server's reply to local prop
 * data. Start loads the dialog prefab, wires the close button and three tab toggles, then builds
 * the first tab. Each toggle sets medalType before calling CreateItem, which reloads the held
 * count and the offer list for that type. ExchangeBtn stores the chosen offer's id, price, item
 * type and material in fields that ReceieveExchange reads later, so a reply is applied to the
 * offer of the most recently opened dialog.
 */
using UnityEngine;
using System.Collections.Generic;
public class ExchangeOperation : MessageModel {
    /*function*/
    TWFunctionClass functionClass;
    Transform pageParent;
    
    GameObject inputLabel;
    /// <summary>
    /// Quantity shown in the dialog; it is reset to 1 when a dialog opens and after a successful
    /// exchange, and re-read from the label before each Add or Reduce.
    /// </summary>
    int inputNumber;

    GameObject consumLabel;

   
	GameObject inputPrefab;

    int unitPrice;   //每个道具消耗
    int totalRema;   //总共剩余

    /*data*/
    int medalType;
    WindowElementFunction windowfunction = new WindowElementFunction();
    List<PkExchange> m_pkExchange_List;
    int exchangeID;
    /// <summary>
    /// exchangePropType and material are filled by UnitPrice and read by ReceieveExchange, to
    /// choose the reply branch and to deduct the spent material.
    /// </summary>
    int exchangePropType;
    int material;
    //显示剩余数量
    Transform medalTexture, labelNumber;
    UILabel label;
	// Use this for initialization
	void Start () {
        medalType = 101;
        inputNumber = 1;
        m_pkExchange_List = new List<PkExchange>();
        functionClass = new TWFunctionClass();
        // These starting values do not last: CreateItem replaces totalRema with the held stack
        // count and ExchangeBtn replaces unitPrice.
        unitPrice = 100;
        totalRema = 1005;
		inputPrefab = Resources.Load("XX_UI/PKModel/InputNumberDialog") as GameObject;
        //显示剩余令牌数量

        medalTexture = transform.Find("TargetWindow/Texture");
        labelNumber = transform.Find("TargetWindow/LabelNumber");
        if (labelNumber != null){
            label = labelNumber.GetComponent<UILabel>();
        }
        InitBtnEvent();
        CreateItem("LowPanel");
	}
    //剩余令牌数量
    private void UpdateMadelNumber() {
        functionClass.ChangeLabelText(labelNumber, "剩余令牌: " + totalRema);
        LoadTexture.GetInsatnce.PropTextureSize(medalType, medalTexture, new Vector2(30, 30));
        // Places the medal icon just right of the count text at x = label width + 40 + label x, so
        // a label 120 wide at x -200 puts the icon at -40; y is fixed at 213.
        medalTexture.localPosition = new Vector3(label.width + 40 + labelNumber.localPosition.x, 213f, 0);
    }
    private void CreateItem(string type) {
        // The held count is reset and re-read whenever a tab is built, so a missing prop record
        // leaves it at 0 and Add then refuses any quantity with a nonzero price.
        totalRema = 0;
        PropData medalData =PropDataManage.GetInstance.GetPropDataByID(PropType.propType, medalType);
        if (medalData != null) {
            totalRema = medalData.propStackCount;
        }
        UpdateMadelNumber();

        //获取当前类型数据
        m_pkExchange_List = StoreXMLDataManage.GetInstance.GetPKExchange(medalType);
        if (m_pkExchange_List == null) {
            return;
        }

        Transform otherPanel = transform.Find("TargetWindow/MedalType/" + type);
        if (otherPanel == null) {
            return;
        }
        Transform parent = otherPanel.Find("Panelparent");
        // A Panelparent child means this tab's pages already exist, so they are not rebuilt: the
        // clip panel is only restored with zero position and offset and page numbering restarts,
        // with UICenterOnChild switched off during the reset.
        if (parent != null) {
            GameObject grid = parent.Find("Panel/ClipPanel/Gird").gameObject;
            UICenterOnChild center = grid.GetComponent<UICenterOnChild>();
            center.enabled = false;
            GameObject clipPanel = parent.Find("Panel/ClipPanel").gameObject;
            functionClass.RestorePanel(clipPanel,Vector3.zero, Vector2.zero);
            WindowElementFunction.StartPageNumber(clipPanel);
            center.enabled = true;
            return;
        }
        // The static CreatePageItem fields are set before the page target is created because
        // OtherPagePanel reads them in Awake to decide how many items to lay out.
        CreatePageItem.totalCount = m_pkExchange_List.Count;
		CreatePageItem.prefabItem = Resources.Load("XX_UI/PKModel/Exchange_item") as GameObject;
        pageParent = DrawPageFunction.CreateOtherPageTarget(otherPanel, new Vector3(0, -200, 0), new Vector3(0, -36, 0), 
            "XX_UI/PKModel/ExchangePagePanel");
        FindPropItem();
    }
    private void FindPropItem() {    
        Transform t_page = null;
        int lineCout = 0;
        for (int i = 0; i < m_pkExchange_List.Count; i++) {
            // Every 10 offers move to the next page and restart the slot counter; for example,
            // offer index 23 goes to Page_2, slot item_3.
            if (i % 10 == 0) {
                t_page = pageParent.Find("Panel/ClipPanel/Gird/Page_" + i / 10);
                lineCout = 0;
            }
            Transform item = t_page.Find("item_" + lineCout);
            SetItemElement(item, m_pkExchange_List[i].id);
            // The slot counter advances before the possible continue below, so an offer with
            // missing prop data still uses its slot and keeps its named exchange button.
            lineCout++;
            Transform t_medalTexture = item.Find("markTexture");
            LoadTexture.GetInsatnce.PropTextureSize(medalType, t_medalTexture, new Vector2(30, 30));
            // Item type 71 is drawn from soul data with its own click handler; every other type
            // goes through the generic prop display with equip and hero click handlers.
            if (m_pkExchange_List[i].itemType == 71) {
                SetItemSoulElement(item, m_pkExchange_List[i].itemId, m_pkExchange_List[i].materialNum);
            }
            else {
                PropData soulData = StoreXMLDataManage.GetInstance.GetXmlTotalData(m_pkExchange_List[i].itemId, m_pkExchange_List[i].itemType);
                if (soulData == null)
                    continue;
                // The offer's materialNum is written into the fetched record's stack count before
                // display, which matches the number the soul branch writes into TopLeft_Number.
                soulData.propStackCount = m_pkExchange_List[i].materialNum;
                WindowElementFunction winFuntion = new WindowElementFunction();
                winFuntion.SetXmlASinglePropData(soulData, OnClickEquipBtn, OnClickHeroBtn, item);
            }
        }
    }
    private void OnClickEquipBtn() {
        UIEventTrigger obj = UIEventTrigger.current;
        // The child texture of the clicked trigger is named after the item id; the first offer
        // with that item id supplies the prop type, which stays 0 if none matches.
        UITexture texture = obj.GetComponentInChildren<UITexture>();
        int propType = 0;
        for (int i = 0; i < m_pkExchange_List.Count; i++) {
            if (m_pkExchange_List[i].itemId == int.Parse(texture.name)) {
                propType = m_pkExchange_List[i].itemType;
                break;
            }
        }
        functionClass.DialogPropGift(transform, obj.transform, int.Parse(texture.name), propType, true);
        functionClass.EffectTarget(obj.transform);
    }
    private void OnClickHeroBtn() {
        UIEventTrigger obj = UIEventTrigger.current;
        UITexture texture = obj.GetComponentInChildren<UITexture>();
        functionClass.DialogHeroGift(transform, obj.transform, int.Parse(texture.name));
    }
    private void SetItemElement(Transform item, int id) {
        Transform t_btn = item.Find("Button");
        if (t_btn != null) {
            // Renaming the button to Btn_<id> is what lets ExchangeBtn recover the offer id from
            // UIButton.current.
            t_btn.name = "Btn_" + id;
            UIButton btnClone = t_btn.gameObject.GetComponent<UIButton>();
            EventDelegate.Add(btnClone.onClick, ExchangeBtn);
        }
    }
    private void SetItemSoulElement(Transform item, int id, int count) {
        SoulXmlData soulData = StoreXMLDataManage.GetInstance.GetSoulData(id);
        if (soulData != null) {
            functionClass.PathChangeLabelText(item, "TopLeft_Number", count.ToString());
            string s_color = TFWordWithTableClass.GetInstance().GetColorRGB(soulData.color);
            functionClass.PathChangeLabelText(item, "Bottom_name", s_color + soulData.level + "级战魂" + soulData.name);
            functionClass.PathChangeSprite(item, "Color", "color_" + soulData.color);
            functionClass.PathChangeSprite(item, "Icon", soulData.fighticon.ToString());
            TWFunctionClass.BtnEvent(item, SoulItemBtnEvent, ButtonType.UIEventTrigger);
            if (item != null) {
                UISprite[] allSpirt = item.gameObject.GetComponentsInChildren<UISprite>();
                for (int i = 0; i < allSpirt.Length; i++) {
                    // The first child sprite whose name begins with Icon is renamed Icon_<soul
                    // id>, so the soul id travels with the sprite name; the length check keeps
                    // Substring from throwing on shorter names.
                    if (allSpirt[i].name.Length >= 4) {
                        if (allSpirt[i].name.Substring(0, 4) == "Icon") {
                            allSpirt[i].name = "Icon_" + soulData.id;
                            break;
                        }
                    }
                }
            }
        }
    }
    public void SoulItemBtnEvent() {
        UIEventTrigger obj = UIEventTrigger.current;
        int soulId = WindowElementFunction.SoulIDValue(obj.gameObject);
        windowfunction.SoulDesc(transform, soulId, obj.transform, null, false);
        functionClass.EffectTarget(obj.transform);
    }
    private void InitBtnEvent() {
        ///*关闭按钮*/
        string path = "TargetWindow/CloseButton";
        TWFunctionClass.RegisteredBtnEvent(transform, path, delegate {
            CloseWindow(gameObject);
            }, ButtonType.UIButton);

        path = "TargetWindow/ButtonS/Toggle_Low";
        TWFunctionClass.RegisteredBtnEvent(transform, path, delegate {
            medalType = 101;
            CreateItem("LowPanel");
        },ButtonType.UIEventTrigger);

        path = "TargetWindow/ButtonS/Toggle_Medium";
        TWFunctionClass.RegisteredBtnEvent(transform, path, delegate {
            medalType = 102;
            CreateItem("MediumPanel");
        }, ButtonType.UIEventTrigger);

        path = "TargetWindow/ButtonS/Toggle_High";
        TWFunctionClass.RegisteredBtnEvent(transform, path, delegate {
            medalType = 103;
            CreateItem("HighPanel");
        }, ButtonType.UIEventTrigger);
        
    }
    /*
     * 兑换按钮显示输入窗口
     */
    public void ExchangeBtn() {
        inputNumber = 1;
        UIButton obj = UIButton.current;
        // Strips the four-character Btn_ prefix set in SetItemElement, so a button named Btn_42
        // yields id 42.
        exchangeID = int.Parse(obj.name.Substring(4, obj.name.Length - 4));
        unitPrice = UnitPrice();
        // A new dialog is created on each click, and its labels are cached in inputLabel and
        // consumLabel for UpdateInputData and UpdateNumber.
        Transform rootInput = functionClass.AddObjReturn(transform, inputPrefab, Vector3.zero, "InputNumber").transform;
        inputLabel = rootInput.Find("InputNumber/Label").gameObject;
        consumLabel = rootInput.Find("Label").gameObject;
        TWFunctionClass.RegisteredBtnEvent(rootInput, "Add", delegate 
        {
            UpdateInputData(true);
        }, ButtonType.UIButton);

        TWFunctionClass.RegisteredBtnEvent(rootInput, "Reduce", delegate
        {
            UpdateInputData(false);
        }, ButtonType.UIButton);

        TWFunctionClass.RegisteredBtnEvent(rootInput, "BtnCancel", delegate
        {
            StartCoroutine(WindowElementFunction.WaitCloseSamllWindow(rootInput.gameObject));

        }, ButtonType.UIEventTrigger);
        // Exchange sends the request without closing the dialog; ReceieveExchange later refreshes
        // the cached dialog labels in place.
        TWFunctionClass.RegisteredBtnEvent(rootInput, "BtnExchange",BuyPropRequest, ButtonType.UIEventTrigger);
        UpdateNumber();
    }
    /// <summary>
    /// Returns the materialNum of the offer with exchangeID, or 0 if no offer matches; on a miss,
    /// exchangePropType and material keep their earlier values.
    /// </summary>
    private int UnitPrice() {
        for (int i = 0; i < m_pkExchange_List.Count; i++) {
            if (m_pkExchange_List[i].id == exchangeID) {
                exchangePropType = m_pkExchange_List[i].itemType;
                material = m_pkExchange_List[i].materialId;
                return m_pkExchange_List[i].materialNum;
            }
        }
        return 0;
    }
    //兑换请求
    public void BuyPropRequest() {
        // The quantity and offer id are sent both in the query string and in the form fields.
        string url = TFJSONDataType.GetInstance.RequestPath("pkExchange/operator.do;", "?type=exchange&num=" + inputNumber + "&id=" + exchangeID);
        Dictionary<string, string> req = new Dictionary<string, string>();
        req.Add("type", "exchange");
        req.Add("num", inputNumber.ToString());
        req.Add("id", exchangeID.ToString());
        StartCoroutine(WWWHeadquartersMsg(req, url, RequestMessageType.EXCHANGE));
    }
    public void UpdateInputData(bool isAdd) {
        UILabel label = inputLabel.GetComponent<UILabel>();
        inputNumber = int.Parse(label.text);
        if (isAdd) {
            // Add stops at 99 and then backs off if the total cost would exceed the held count:
            // with price 100 and 350 held, going from 3 to 4 costs 400, so the quantity returns to
            // 3 and a warning shows without refreshing the labels.
            if (inputNumber < 99) {
                inputNumber++;
            }
            if (inputNumber * unitPrice > totalRema) {
                inputNumber--;
                WarnWordsMessage("令牌不足");
                return;
            }
        }
        else {
            // Reduce stops at 0 and has no cost check, because lowering the quantity can only
            // lower the cost.
            if (inputNumber > 0) {
                inputNumber--;
            }
        }
        UpdateNumber();

    }
    private void UpdateNumber() {
        // Shows the total cost over the held count, so quantity 3 at price 100 with 1005 held ends
        // in 300/1005.
        string text = "消耗 " + inputNumber * unitPrice + "/" + totalRema;
        functionClass.ChangeLabelText(consumLabel, text);
        functionClass.ChangeLabelText(inputLabel, inputNumber.ToString());
    }
    public override void HandOutMesssage(LitJson.JsonData json, RequestMessageType mesgtype) {
        base.HandOutMesssage(json, mesgtype);
        // Only replies whose result is 1 are processed, and of those only EXCHANGE; everything
        // else is left to the base call above.
        string result = json["result"].ToString();
        if (result == "1") {
            switch (mesgtype) {
                case RequestMessageType.EXCHANGE:
                    ReceieveExchange(json);
                    break;
                default:
                    break;
            }
        }
    }
    private void ReceieveExchange(LitJson.JsonData json) {
        WarnWordsMessage("兑换成功");
        // The cost uses the quantity still held in inputNumber, so this must run before
        // inputNumber is reset; for example, 3 at price 100 takes 1005 down to 705, and the same
        // amount is removed from the stored material stack.
        totalRema -= inputNumber * unitPrice;
        PropDataManage.GetInstance.UpdateStackCountByTableId(material, inputNumber * unitPrice, PropType.propType);
        inputNumber = 1;
        UpdateMadelNumber();
        UpdateNumber();

        // Soul rewards come back under zhanhun and update soul data. Other rewards change the
        // stack of an existing prop when updateProp carries a nonzero id, or add a new prop built
        // from addPropBase.
        if (exchangePropType == 71) {
            LitJson.JsonData soulInfo = json["zhanhun"];
            ServerSoulData data = PkServerData.Instance.JsonSoulData(soulInfo);
            PKDataManage.Instance.UpdateSoulValueByServerID(data);
        }
        else {
            LitJson.JsonData updateProp = json["updateProp"];
            int id = (int)updateProp["id"];
            if (id != 0) {
                PropType type = PropDataManage.GetInstance.PropTypeBack(exchangePropType);
                PropDataManage.GetInstance.ChangeStackCount(id, (int)updateProp["stackCount"], type);
            }
            else {
                LitJson.JsonData addProp = json["addPropBase"];
                PropData propData = ChangeServerData.GetInstance.UpdatePropData(addProp);
                PropDataManage.GetInstance.SavePropData(propData);
            }
        }
    }
}
