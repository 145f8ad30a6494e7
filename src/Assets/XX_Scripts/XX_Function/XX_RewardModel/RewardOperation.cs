/*
 * Concrete reward hub. Start loads prefabs and server-side state and builds the entry buttons.
 * FixedMessage routes entry clicks to the base class's request methods or to the passion dialog,
 * and HandOutMesssage dispatches successful server replies by message type. growthRece and
 * monthReceNumber count claimable rewards while dialogs are built and drop by one per claim. At
 * zero, the feature's global state flag is cleared and its entry effect is removed. GrowthClick
 * and monthClick remember the clicked button so the reply can disable the right one.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class RewardOperation : RewardModel {

    public Transform monthClick;            // 月卡点击
    public int monthReceNumber = 0;         // 月卡领取奖励 ，标记月卡已领取
    /// <summary>
    /// Number of entry buttons: set to 3 in Start and raised to 4 by SetItem while the cat feature
    /// is open.
    /// </summary>
    public int rewardModelCount = 0;         // 界面数量

    // Use this for initialization
    void Start()
    {
        rewardModelCount = 3;
        // Must be created before SetItem, because SetItem and every UI helper call go through
        // functionClass.
        functionClass = new TWFunctionClass();
        prefabEffect = Resources.Load("XX_UI/UIEffect/BtnModelEffect") as GameObject;
        prefabGrowth = Resources.Load("XX_UI/RewardModel/GrowthItem") as GameObject;
        parentTarget = transform.Find("ItemS");
        // The template item is a child of ItemS; copies are added under the same parent.
        prefabItem = parentTarget.Find("RewardItem").gameObject;
        m_GrowthList = ChangeServerData.GetInstance.m_GrowthList;
        playLevel = HeroDataManage.GetInstance.playerBasicData.level;

        SetItem();
    }

    /// <summary>
    /// 设置格子
    /// </summary>
    public void SetItem()
    {
        // Up to four buttons per row, 140 apart starting at (70, -50). A fifth item would start a
        // new row at y = -190.
        float x = 70;
        float y = -50;
        int k = 0;
        Vector3 addVector3 = Vector3.zero;
        // 抓猫系统验证开启
        if (ChangeServerData.catHasRecNumber == 0)
        {
            rewardModelCount = rewardModelCount + 1;
        }
        for (int i = 0; i < rewardModelCount; i++)
        {
            if (i != 0 && i % 4 == 0)
            {
                k = 0;
                y -= 140;
            }
            addVector3 = new Vector3(x + k *140, y, 0);
            GameObject item = functionClass.AddObjReturn(parentTarget, prefabItem, addVector3, "item_" + i);
            // Each item is renamed to its feature name, and FixedMessage and SetEffect branch on
            // that name.
            item.name = ItemClick(i);
            SetEffect(item, true);
            k++;
        }
    }

    /// <summary>
    /// 根据编号获得按钮名称
    /// </summary>
    /// <param name="number"></param>
    public string ItemClick( int number)
    {
        // 猫处理特殊化
        if(ChangeServerData.catHasRecNumber == 0 && (number + 1) == rewardModelCount)
        {
            return "CatBtn";
        }
        string eventName = string.Empty;
        switch(number)
        {
            case 0: eventName = "PassionBtn"; break;
            case 1: eventName = "GrowthBtn"; break;
            case 2: eventName = "MonthBtn"; break;
        }
        return eventName;
    }

    public void SetEffect(GameObject obj, bool isEffect)
    {
        string iconName = string.Empty;
        string spriteName = string.Empty;
        // The passion button shows the texture for prop 58 and returns early, so the sprite
        // changes at the end are skipped.
        if(obj.name == "PassionBtn")
        {
            Transform trans = obj.transform.Find("Texture");
            LoadTexture.GetInsatnce.FindBundleTexture(58, TextureType.Prop, trans);
            if(MainUpdateOpenModel.Instance.IsRewardEffect())
            Effect(obj);
            return;
        }
        else if (obj.name == "GrowthBtn")
        {
            iconName = "jijin";
            spriteName = "Growth";
            // A state value of 1 in ChangeServerData means a reward is waiting, so the entry gets
            // a highlight effect. The cat button never gets one here.
            if(ChangeServerData.GrowthReceState == 1)
            {
                Effect(obj);
            }
        }
        else if (obj.name == "MonthBtn")
        {
            iconName = "biaotiyueka";
            spriteName = "mothZi";
            if (ChangeServerData.monthReceState == 1)
            {
                Effect(obj);
            }
        }
        else if (obj.name == "CatBtn")
        {
            iconName = "mao";
            spriteName = "zi";
        }
        functionClass.PathChangeSprite(obj.transform, "SpriteIcon", iconName);
        functionClass.PathChangeSprite(obj.transform, "Sprite", spriteName);
    }

    public void Effect(GameObject obj)
    {
        // 入口图标特效开启
        Transform trans = obj.transform.Find("Effect");
        // Adds the effect only once, so repeated calls do not stack copies.
        if(trans == null)
            functionClass.AddObj(obj.transform, prefabEffect, Vector3.zero, "Effect");
    }

    /// <summary>
    /// 共用按钮Event
    /// </summary>
    public void FixedMessage()
    {
        UIButton obj = UIButton.current;
        // 已打开界面时不响应点击事件
        if (rewardDialogPanel != null)
        {
            return;
        }
        switch(obj.name)
        {
            case "PassionBtn":
                SetPassionPanel();
                break;
            case "GrowthBtn":
                RequestGrowthOpen();
                break;
            case "CatBtn":
                RequestOpenCat();
                break;
            case "MonthBtn":
                RequestOpenMonth();
                break;
            case "CloseBtn":
                // Closes the whole hub object rather than a dialog.
                StartCoroutine(WaitFordClose(gameObject));
                break;
        }
    }

    public void SetPassionPanel()
    {
        rewardDialogPanel = functionClass.AddUIWindow("XX_UI/RewardModel/RewardDialog", "RewardDialog");
        Transform trans = rewardDialogPanel.transform.Find("RewButton");

        if (trans != null)
        {
            // The claim button gets a handler only while the passion reward effect is active;
            // otherwise it is shown disabled.
            if (MainUpdateOpenModel.Instance.IsRewardEffect())
            {
                UIButton btn = trans.gameObject.GetComponent<UIButton>();

                EventDelegate.Add(btn.onClick, new EventDelegate(delegate ()
                {
                    RequestReward();
                }));
            }
            else
            {
                SetBtnState(trans);
            } 
        }
        CloseBtn();

        ConsumingXmlData prop = StoreXMLDataManage.GetInstance.GetConsumingXmlData(58);
        // If no data exists for prop 58, the dialog stays without its reward item details.
        if (prop == null) return;
        int color = TFWordWithTableClass.GetInstance().GetColorID(prop.quality);
        string rgb = TFWordWithTableClass.GetInstance().GetColorRGB(color);
        string regard = rgb + prop.name;
        functionClass.PathChangeLabelText(rewardDialogPanel.transform, "RewardItem/LabelName", regard);
        // The reward count label is fixed at "5", not taken from data.
        functionClass.PathChangeLabelText(rewardDialogPanel.transform, "RewardItem/LabelNumber", "5");

        trans = rewardDialogPanel.transform.Find("RewardItem/Texture");
        LoadTexture.GetInsatnce.FindBundleTexture(58, TextureType.Prop, trans);

        // The background sprite name is built from the quality colour id, for example color 3
        // gives "ground_3".
        functionClass.PathChangeSprite(rewardDialogPanel.transform, "RewardItem/Background", "ground_" + color);

        Transform btnItem = rewardDialogPanel.transform.Find("RewardItem");
        UIEventTrigger btnTrigger = btnItem.gameObject.GetComponent<UIEventTrigger>();
        EventDelegate.Add(btnTrigger.onClick, new EventDelegate(delegate () {
            functionClass.DialogPropGift(transform, btnItem, 58, 11, true);
            functionClass.EffectTarget(btnItem);
        }));
    }
    #region 响应服务器消息
    public override void HandOutMesssage(JsonData json, RequestMessageType mesgtype)
    {
        // The base handler always runs first. Feature handling happens only when "result" is "1",
        // so failed replies reach only the base class.
        base.HandOutMesssage(json, mesgtype);
        string result = json["result"].ToString();
        if (result == "1")
        {
            switch (mesgtype)
            {
                case RequestMessageType.REWARDRECEIEVE:
                    ReceieveReward(json);
                    break;
                case RequestMessageType.REWARDCAT:              // 抓猫界面
                    SetCatPanel(json);
                    break;
                case RequestMessageType.REWARDCATRECEIEVE:      // 抓猫钻石兑换
                    // The message uses obtaionDiamond from the previous config before
                    // SetDiamondNumber replaces it with the new reply's value.
                    WarnWordsMessage("恭喜您获得钻石 +" + obtaionDiamond);
                    // 刷新钻石界面
                    SetDiamondNumber(json);
                    ChangeServerData.GetInstance.UpdateDiamond((int)json["resultDiamond"]);
                    break;
                case RequestMessageType.REWARDGROWTHFUNDOPEN:
                    growthRece = 0;
                    SetGrowthFund(json);
                    break;
                case RequestMessageType.REWARDGROWTHFUNDRECE:
                    ReceieveGrowth(json);
                    break;
                case RequestMessageType.REWARDGROWTHFUNDBUY:
                    // GrowthClick is the buy button, set when it was clicked in SetGrowthFund.
                    SetBtnState(GrowthClick);
                    functionClass.PathChangeLabelText(GrowthClick, "Label", "已购买");
                    WarnWordsMessage("购买成功");
                    BuySuccessd();
                    break;
                case RequestMessageType.REWARDMONTHOPEN:        // 打开月卡
                    // Reset before building the panel, because SetMonthState counts claimable
                    // cards while the panel is built.
                    monthReceNumber = 0;
                    SetMonthPanel(json);
                    break;
                case RequestMessageType.REWARDMOTHRECE:         // 月卡领取奖励
                    ChangeServerData.GetInstance.UpdateDiamond((int)json["resultDiamond"]);
                    ReceieveMonth();
                    break;
            }
        }
    }
    #endregion

    #region 成长基金领取
    /// <summary>
    /// 成长基金领取奖励
    /// </summary>
    /// <param name="json"></param>
    public void ReceieveGrowth(JsonData json)
    {
        // Disables the tier button stored by GrowthBtnEvent and marks it as claimed.
        SetBtnState(GrowthClick);
        functionClass.PathChangeLabelText(GrowthClick, "Label", "已领取");

        ChangeServerData.GetInstance.UpdateDiamond((int)json["resultDiamond"]);
        WarnWordsMessage("恭喜您获得钻石 +" + obtaionDiamond);

        growthRece--;
        // When the last claimable tier has been claimed, the growth state is cleared and its entry
        // effect removed. DeleteEffect may then also clear the hub's entry effect.
        if(growthRece <= 0)
        {
            ChangeServerData.GrowthReceState = 0;
            DeleteEffect("GrowthBtn");
        }
    }
    #endregion

    #region 月卡功能模块
    /// <summary>
    /// 设置月卡
    /// </summary>
    public void SetMonthPanel(JsonData json)
    {
        JsonData josn = json["monthCardList"];
        monthCard_list.Clear();
        List<int> list = new List<int>();
        // "dayDiamond" is a comma-separated list of daily diamond amounts, one per card slot in
        // order.
        list = functionClass.IntCallBack(json["dayDiamond"].ToString(), ',');
        for (int i = 0; i < josn.Count; i ++)
        {
            // Null entries in the card list are skipped.
            if(josn[i] != null)
            {
                MonthCardList data = new MonthCardList();
                data.gainDiamond = (int)josn[i]["gainDiamond"];
                data.state = (int)josn[i]["status"];
                data.times = (int)josn[i]["times"];
                data.type = (int)josn[i]["type"];
                monthCard_list.Add(data);
            }
        }
        
        rewardDialogPanel = functionClass.AddUIWindow("XX_UI/RewardModel/MonthDialog", "MonthDialog");
        // The dialog has three card slots, item_1 to item_3, and each slot index is matched
        // against a card's type.
        for(int i = 1; i < 4; i ++)
        {
            Transform sppare = rewardDialogPanel.transform.Find("ParentItem/item_" + i);
            SetDiamond(i, sppare, list);// 设置钻石数量
            bool isStateButton = false;
            Transform btnBuy = sppare.Find("ButtonBuy");
            UIButton btnPay = btnBuy.gameObject.GetComponent<UIButton>();
            // Each slot's buy button leads to the recharge panel after every "XXUI"-tagged object
            // is cleared.
            EventDelegate.Add(btnPay.onClick, new EventDelegate(delegate () {
                GameObject[] allObj = GameObject.FindGameObjectsWithTag("XXUI");
                for (int j = 0; j < allObj.Length; j++)
                {
                    functionClass.ClearDelete(allObj[j]);
                }
                TFMainMenuPanel.instance.OpenRechargePanel();
            }));// 充值

            for(int k = 0; k < monthCard_list.Count; k ++)
            {
                if(i == monthCard_list[k].type)
                {
                    isStateButton = true;
                    SetMonthState(sppare, monthCard_list[k]);
                    break;
                }
            }
            if (isStateButton)
            {
                // Only slot 1's buy button is disabled and labelled as bought when owned. Owned
                // cards in slots 2 and 3 keep their buy button active.
                if(i == 1)
                {
                    SetBtnState(btnBuy);
                    functionClass.PathChangeLabelText(btnBuy, "Label", "已购买");
                }
                continue;
            }
            else
            {
                // A card the player does not own gets its claim button disabled.
                sppare = sppare.Find("Button");
                SetBtnState(sppare);
            }
        }
        CloseBtn();
    }

    /// <summary>
    /// 设置钻石
    /// </summary>
    /// <param name="number"></param>
    /// <param name="root"></param>
    /// <param name="list"></param>
    public void SetDiamond(int number, Transform root, List<int> list)
    {
        // Both loops pick the entry at index number - 1: slot 2 takes price index 1 and list[1].
        // If that index does not exist, the label is left unchanged.
        for(int k = 0; k < TFGameManager.instance.mtfGameXmlData.lsSpecialPriceData.Count; k ++)
        {
            if((number - 1) == k)
            {
                functionClass.PathChangeLabelText(root, "price", TFGameManager.instance.mtfGameXmlData.lsSpecialPriceData[k].rmb + " ¥");
                break;
            }
        }

        for(int i = 0; i < list.Count; i ++)
        {
            if((i + 1) == number)
            {
                functionClass.PathChangeLabelText(root, "Element/Diamon", list[i].ToString());
                break;
            }
        }
    }

    /// <summary>
    /// 设置月卡状态
    /// </summary>
    /// <param name="root"></param>
    /// <param name="month"></param>
    public void SetMonthState(Transform root, MonthCardList month)
    {
        Transform btn = root.Find("Button");
        // State 2 means already claimed today, so the button is disabled and shows the tomorrow
        // text. State 0 means disabled with the default label. Any other state is claimable and
        // adds 1 to monthReceNumber.
        if (month.state == 2)
        {
            SetBtnState(btn);
            functionClass.PathChangeLabelText(btn, "Label", "明日领取");
        }
        else if (month.state == 0)
        {
            SetBtnState(btn);
        }
        else
        {
            monthReceNumber++;
            UIButton btnMonth = btn.gameObject.GetComponent<UIButton>();
            EventDelegate.Add(btnMonth.onClick, MonthBtmEvent);
        }
        // This "remaining days" prefix is six characters long; ReceieveMonth relies on that when
        // it reads the number back.
        functionClass.PathChangeLabelText(root, "Times", "剩余天数: " + month.times);
    }

    /// <summary>
    /// 领取月卡钻石
    /// </summary>
    public void MonthBtmEvent()
    {
        UIButton obj = UIButton.current;
        monthClick = obj.transform;
        // The slot index comes from the parent's name: "item_2" has length 6, so character 5 gives
        // 2.
        string b = obj.transform.parent.name;
        // 获得点击索引
        if(b.Length > 5)
        {
            b = b.Substring(5, 1);
            int a = int.Parse(b);
            for(int i = 0; i < monthCard_list.Count; i ++)
            {
                if(monthCard_list[i].type == a)
                {
                    obtaionDiamond = monthCard_list[i].gainDiamond.ToString();
                    break;
                }
            }
            // The id sent is the slot index plus 6. Example: slot 2 sends "8".
            a += 6;
            RequestReceieveMonth(a.ToString());
        }
    }

    /// <summary>
    /// 领取月卡钻石
    /// </summary>
    public void ReceieveMonth()
    {
        SetBtnState(monthClick);
        WarnWordsMessage("恭喜您获得钻石 +" + obtaionDiamond);
        functionClass.PathChangeLabelText(monthClick, "Label", "明日领取");
        Transform trans = monthClick.parent.Find("Times");
        UILabel uiLabel = trans.gameObject.GetComponent<UILabel>();
        // Reads the number after the six-character prefix written by SetMonthState, for example 5
        // from that text followed by "5". It then counts down one day, never below 0.
        int number = int.Parse(uiLabel.text.Substring(6, uiLabel.text.Length - 6));
        if(number > 0)
        {
            number--;
        }
        functionClass.PathChangeLabelText(monthClick.parent, "Times" ,"剩余天数: " + number);

        monthReceNumber--;
        // Clears the month state and the entry effect only when the counter is exactly 0.
        if(monthReceNumber == 0)
        {
            ChangeServerData.monthReceState = 0;
            DeleteEffect("MonthBtn");
        }
    }
    #endregion
}
