/*
 * Base logic for a reward hub with four features: a timed passion reward, a growth fund, a cat
 * diamond exchange and a month card. Each feature's Request method builds a URL and a matching
 * parameter table, then starts WWWHeadquartersMsg with a RequestMessageType. The response returns
 * through the subclass's HandOutMesssage, which calls the matching Set or Receive method here.
 * Those methods open a dialog with functionClass.AddUIWindow, keep it in rewardDialogPanel, hook
 * NGUI button delegates and call CloseBtn. Shared fields such as obtaionDiamond and GrowthClick
 * carry the amount and the clicked button from the click to the response. functionClass, the
 * prefabs, m_GrowthList and playLevel are not set here; RewardOperation.Start assigns them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Extends MessageModel, which supplies WWWHeadquartersMsg, HandOutMesssage, CloseWindow and
/// WarnWordsMessage. The open dialog is tracked in one field, so only one reward dialog is handled
/// at a time.
/// </summary>
public class RewardModel : MessageModel {

    protected GameObject prefabEffect;              // 特效
    protected GameObject prefabItem;                // 物品
    protected GameObject prefabGrowth;              // 成长基金组件
    /// <summary>
    /// Helper object for building UI. Every method that touches the UI dereferences it, so it must
    /// be created before any of them run.
    /// </summary>
    protected TWFunctionClass functionClass = null; // 特效调用方法
    protected Transform parentTarget;               // 父对象
    /// <summary>
    /// Holds the open dialog, or null when none is open. The subclass's FixedMessage ignores entry
    /// clicks while it is non-null, and WaitFordClose sets it back to null.
    /// </summary>
    protected GameObject rewardDialogPanel;         // 资源板
    /// <summary>
    /// Taken from the server's "times" field when the cat dialog opens. Values above 50 make the
    /// panel report that every reward is already claimed.
    /// </summary>
    protected int catNumber = 0;                     // 抓猫次数
    /// <summary>
    /// Diamond amount kept between a claim click and its server reply, so that the success message
    /// can show it.
    /// </summary>
    protected string obtaionDiamond;                // 获得钻石
    /// <summary>
    /// Captured once in the subclass's Start. A level-up while the object is alive does not change
    /// which growth tiers count as reached.
    /// </summary>
    protected int playLevel = 0;                    // 当前玩家等级
    #region 成长基金变量
    /// <summary>
    /// Server-side growth tiers. Each entry pairs a level with its diamond text and is searched by
    /// level.
    /// </summary>
    protected List<GrowthData> m_GrowthList = new List<GrowthData>();   // 获得成长基金数据
    /// <summary>
    /// Levels already claimed, parsed from the comma-separated "hasReceive" string.
    /// </summary>
    protected List<int> listGrowthInt = new List<int>();                  // 已领取成长基金列表
    /// <summary>
    /// Count of growth tiers that are reached but not yet claimed. The subclass resets it to 0
    /// before SetGrowthFund, IsBtnState adds 1 for each such tier, and each claim subtracts 1.
    /// </summary>
    protected int growthRece;                       // 成长基金领取奖励 ，标记成长基金已领取
    /// <summary>
    /// The button behind the pending growth request (buy or claim), so the response handler can
    /// disable it.
    /// </summary>
    protected Transform GrowthClick;                // 成长按钮
    /// <summary>
    /// Raw "hasBuy" value from the server. "0" means not bought; any other value is treated as
    /// bought.
    /// </summary>
    protected string buyState;                      // 购买状态
    #endregion 
    #region 月卡变量
    /// <summary>
    /// One month card entry from the server. Here type is matched against the dialog slot index 1
    /// to 3, and state picks how the claim button looks.
    /// </summary>
    public class MonthCardList
    {
        public int gainDiamond;
        public int state;
        public int times;
        public int type;
    }
    protected List<MonthCardList> monthCard_list = new List<MonthCardList>();
    #endregion  


    /// <summary>
    /// 共用按钮Event
    /// </summary>
    public void CloseBtn()
    {
        // Dialogs without a CloseBtn child simply get no close handler.
        Transform close = rewardDialogPanel.transform.Find("CloseBtn");
        if (close == null) return;

        UIButton btnClose = close.gameObject.GetComponent<UIButton>();
        // Closing is deferred through a coroutine, not done inside the click callback itself.
        EventDelegate.Add(btnClose.onClick, new EventDelegate(delegate() {
            StartCoroutine(WaitFordClose(rewardDialogPanel));
        }));
    }

    public IEnumerator WaitFordClose(GameObject obj)
    {
        // Waits 0.1 seconds before destroying the window, so the click that triggered the close
        // finishes first.
        yield return new WaitForSeconds(0.1f);
        CloseWindow(obj);
        // Cleared only after the window is closed, which lets entry buttons respond again.
        rewardDialogPanel = null;
    }

    public void SetBtnState(Transform find)
    {
        // Marks a button as used by swapping its Background sprite and disabling its BoxCollider.
        // Clicks are blocked by the collider, not by removing delegates. Assumes the BoxCollider
        // exists.
        functionClass.PathChangeSprite(find, "Background", "yellow_small");
        BoxCollider box = find.gameObject.GetComponent<BoxCollider>();
        box.enabled = false;
    }

    public void DeleteEffect(string btnModel)
    {
        // Effects live under ItemS/<button name>/Effect, where the subclass's Effect method adds
        // them.
        Transform trans = transform.Find("ItemS/" + btnModel + "/Effect");
        if (trans != null)
            Destroy(trans.gameObject);
        // 如果没有入口图标特效，在入口上灭掉整图标特效
        if (ChangeServerData.GrowthReceState == 0
            && ChangeServerData.monthReceState == 0 && !MainUpdateOpenModel.Instance.IsRewardEffect())
        {
            // The hub's entry effect is turned off only when the growth state, the month state and
            // the passion reward effect are all off.
            MainUpdateOpenModel.Instance.SetBtnEffect(14, false, true);
        }
    }
    
    #region 成长基金模块
    /// <summary>
    /// 请求打开成长基金
    /// </summary>
	public void RequestGrowthOpen()
    {
        // The query string in the URL and the table entries repeat the same parameters.
        string url = TFJSONDataType.GetInstance.RequestPath("chengzhang/operator.do;", "?type=enter");
        Dictionary<string, string> table = new Dictionary<string, string>();
        table.Add("type", "enter");
        StartCoroutine(WWWHeadquartersMsg(table, url, RequestMessageType.REWARDGROWTHFUNDOPEN));
    }

    /// <summary>
    /// 成长基金领取奖励
    /// </summary>
    /// <param name="level"></param>
    public void RequestGrowthRece(string level)
    {
        // The level is sent both in the URL query and in the table. The reply is routed as
        // REWARDGROWTHFUNDRECE.
        string url = TFJSONDataType.GetInstance.RequestPath("chengzhang/operator.do;", "?type=receive&level=" + level);
        Dictionary<string, string> table = new Dictionary<string, string>();
        table.Add("type", "receive");
        table.Add("level", level);
        StartCoroutine(WWWHeadquartersMsg(table, url, RequestMessageType.REWARDGROWTHFUNDRECE));
    }

    /// <summary>
    /// 成长基金购买
    /// </summary>
    public void RequestGrowthBuy()
    {
        string url = TFJSONDataType.GetInstance.RequestPath("chengzhang/operator.do;", "?type=buy");
        Dictionary<string, string> table = new Dictionary<string, string>();
        table.Add("type", "buy");
        StartCoroutine(WWWHeadquartersMsg(table, url, RequestMessageType.REWARDGROWTHFUNDBUY));
    }

    /// <summary>
    /// 购买成功
    /// </summary>
    public void BuySuccessd()
    {
        // Runs after a successful buy and turns on the buttons of every tier at or below
        // playLevel. It reads each tier's level back from its label rather than from GrowthLevel.
        Transform parent = rewardDialogPanel.transform.Find("ParentItem");
        for (int i = 0; i < 7; i++)
        {
            Transform item = parent.Find("item_" + i);
            Transform levelPare = item.Find("Level");
            UILabel label = levelPare.gameObject.GetComponent<UILabel>();
            // The level label is written as the number followed by a suffix, for example "25级", so
            // the first two characters parse to 25. This works because every tier level is two
            // digits.
            int number = int.Parse(label.text.Substring(0, 2));
            if (number <= playLevel)
            {
                item = item.Find("Button");
                BoxCollider box = item.gameObject.GetComponent<BoxCollider>();
                box.enabled = true;

                UIButton btn = item.GetComponent<UIButton>();
                // Adds the claim handler at purchase time. Before purchase, SetBtnState left these
                // buttons with no handler.
                EventDelegate.Add(btn.onClick, GrowthBtnEvent);

                Transform trans = item.Find("Background");
                if (trans != null)
                {
                    UISprite sprite = trans.gameObject.GetComponent<UISprite>();
                    sprite.spriteName = "btn_2";
                }
            }
        }
    }

    /// <summary>
    /// 设置成长基金
    /// </summary>
    /// <param name="json"></param>
    public void SetGrowthFund(JsonData json)
    {
        // "hasReceive" is a comma-separated list of claimed levels, for example "10,15", which
        // becomes [10, 15] in listGrowthInt.
        string receiveLevel = json["hasReceive"].ToString();
        buyState = json["hasBuy"].ToString();
        listGrowthInt.Clear();
        listGrowthInt = functionClass.IntCallBack(receiveLevel, ',');
        // Opening the dialog here is what makes FixedMessage ignore entry clicks until it closes.
        rewardDialogPanel = functionClass.AddUIWindow("XX_UI/RewardModel/GrowthDialog", "GrowthDialog");

        Transform btnBuy = rewardDialogPanel.transform.Find("BuyButton");
        if (btnBuy != null)
        {
            if (buyState == "0")
            {
                UIButton btn = btnBuy.gameObject.GetComponent<UIButton>();

                // GrowthClick is set to the buy button, so the REWARDGROWTHFUNDBUY handler can
                // disable it and relabel it as bought.
                EventDelegate.Add(btn.onClick, new EventDelegate(delegate () {
                    RequestGrowthBuy();
                    GrowthClick = btn.transform;
                }));
            }
            else
            {
                SetBtnState(btnBuy);
                functionClass.PathChangeLabelText(btnBuy, "Label", "已购买");
            }
        }
        btnBuy = rewardDialogPanel.transform.Find("PayButton");
        if (btnBuy != null)
        {
            UIButton btnPay = btnBuy.gameObject.GetComponent<UIButton>();
            EventDelegate.Add(btnPay.onClick, new EventDelegate(delegate () {
                // Before opening the recharge panel, every object tagged "XXUI" is passed to
                // ClearDelete.
                GameObject[] allObj = GameObject.FindGameObjectsWithTag("XXUI");
                for (int i = 0; i < allObj.Length; i++)
                {
                    functionClass.ClearDelete(allObj[i]);
                }
                TFMainMenuPanel.instance.OpenRechargePanel();
            }));
        }
        Transform parent = rewardDialogPanel.transform.Find("ParentItem");
        if (parent != null)
        {
            for (int i = 0; i < 7; i++)
            {
                // Seven tier items are laid out in a row, 124 apart starting at x = 62: item 0 at
                // 62 and item 6 at 806.
                GameObject item = functionClass.AddObjReturn(parent, prefabGrowth, new Vector3(62 + i * 124, -50f, 0), "item_" + i);
                // IsBtnState is evaluated once per item here, so growthRece ends up counting this
                // dialog's claimable tiers.
                SetBtnState(item, i, IsBtnState(i));
            }
        }
        CloseBtn();
    }

    public bool IsBtnState(int number)
    {
        // A tier is claimable only if its level is at or below playLevel and the level is not in
        // listGrowthInt. Example: with playLevel 22 and claimed [10], index 1 (level 15) returns
        // true, index 0 returns false, and index 2 (level 20) returns true.
        int level = GrowthLevel(number);
        if (level > playLevel) return false;
        for (int i = 0; i < listGrowthInt.Count; i++)
        {
            if (listGrowthInt[i] == level)
            {
                return false;
            }
        }
        // Side effect: each call that returns true increments growthRece, so calling it more than
        // once per tier inflates the count.
        growthRece++;
        return true;
    }
    public void SetBtnState(GameObject obj, int number, bool state)
    {
        GameObject btn = obj.transform.Find("Button").gameObject;
        // When the fund is not bought, every tier is disabled and shows the claim label, whatever
        // its level.
        if (buyState == "0")
        {
            SetBtnState(btn.transform);
            functionClass.PathChangeLabelText(btn.transform, "Label", "领取");
        }
        else if (!state)
        {
            SetBtnState(btn.transform);
            // Tiers above the player's level are disabled but keep their default label. Only
            // reached tiers that were already claimed get the "claimed" text.
            if (GrowthLevel(number) <= playLevel)
            {
                functionClass.PathChangeLabelText(btn.transform, "Label", "已领取");
            }
        }
        else
        {
            UIButton btnBuy = btn.GetComponent<UIButton>();
            EventDelegate.Add(btnBuy.onClick, GrowthBtnEvent);
        }
        int level = GrowthLevel(number);            // 等级
        functionClass.PathChangeLabelText(obj.transform, "Level", level.ToString() + "级");
        // Falls back to "0" when m_GrowthList has no entry for this level.
        string diamond = "0";
        for (int i = 0; i < m_GrowthList.Count; i++)
        {
            if (m_GrowthList[i].level == level)
            {
                diamond = m_GrowthList[i].diamond;
                break;
            }
        }
        functionClass.PathChangeLabelText(obj.transform, "Element/Number", diamond);
    }

    public void GrowthBtnEvent()
    {
        // Shared by all tier buttons. The clicked button comes from UIButton.current, and its
        // sibling "Level" label gives the tier.
        UIButton obj = UIButton.current;
        Transform trans = obj.transform.parent.Find("Level");
        UILabel level = trans.gameObject.GetComponent<UILabel>();
        
        // Same two-character parse as BuySuccessd: "40级" gives 40.
        int number = int.Parse(level.text.Substring(0, 2));
        for (int i = 0; i < m_GrowthList.Count; i ++ )
        {
            if(m_GrowthList[i].level == number)
            {
                obtaionDiamond = m_GrowthList[i].diamond;
                break;
            }
        }
        // GrowthClick is stored after the request starts. The reply arrives in a later callback,
        // where ReceieveGrowth disables this button.
        RequestGrowthRece(number.ToString());
        GrowthClick = obj.transform;
    }

    /// <summary>
    /// 根据编号获得等级
    /// </summary>
    /// <param name="number"></param>
    /// <returns></returns>
    public int GrowthLevel(int number)
    {
        // Maps item index to tier level: 0→10, 1→15, 2→20, 3→25, 4→30, 5→40, 6→50. Any other index
        // gives 0.
        int level = 0;
        switch (number)
        {
            case 0: level = 10; break;
            case 1: level = 15; break;
            case 2: level = 20; break;
            case 3: level = 25; break;
            case 4: level = 30; break;
            case 5: level = 40; break;
            case 6: level = 50; break;
        }
        return level;
    }
    #endregion

    #region 激情事件
    /// <summary>
    /// 请求领取激情时间
    /// </summary>
    public void RequestReward()
    {
        string url = TFJSONDataType.GetInstance.RequestPath("clientJob/operator.do;", "?type=gainZhandouLing");
        Dictionary<string, string> table = new Dictionary<string, string>();
        table.Add("type", "gainZhandouLing");
        StartCoroutine(WWWHeadquartersMsg(table, url, RequestMessageType.REWARDRECEIEVE));
    }

    /// <summary>
    /// 奖励物品
    /// </summary>
    /// <param name="json"></param>
    public void ReceieveReward(JsonData json)
    {
        /// 标记下午已领取奖励
        System.DateTime localTime = new System.DateTime();
        // Local device time, not server time, picks which slot is marked. Hours 12–15 set
        // midReceieve, hours 18–23 set nightReceive, and any other hour sets neither.
        localTime = System.DateTime.Now;
        if (localTime.Hour >= 12 && localTime.Hour < 16)
            ChangeServerData.midReceieve = "1";
        else if (localTime.Hour >= 18 && localTime.Hour <= 23)
            ChangeServerData.nightReceive = "1";

        functionClass.PromptSpriteElement("lingqu");
        // The server's "propBase" updates prop data first. A stored entry for prop 58 then decides
        // whether the prop is saved new or its stack count is changed.
        PropData prop = ChangeServerData.GetInstance.UpdatePropData(json["propBase"]);
        PropData data = PropDataManage.GetInstance.GetPropDataByID(PropType.propType, 58);
        if (data == null)
        {
            PropDataManage.GetInstance.SavePropData(prop);
        }
        else
        {
            PropDataManage.GetInstance.ChangeStackCount(prop.propServerID, prop.propStackCount, PropType.propType);
        }
        // Assumes the passion dialog is still open, because rewardDialogPanel is dereferenced
        // without a null check.
        Transform trans = rewardDialogPanel.transform.Find("RewButton");
        SetBtnState(trans);
        DeleteEffect("PassionBtn");
    }
    #endregion 

    #region 抓猫模块
    /// <summary>
    /// 请求打开猫系统
    /// </summary>
    public void RequestOpenCat()
    {
        string url = TFJSONDataType.GetInstance.RequestPath("zhaocai/operator.do;", "?type=enter");
        Dictionary<string, string> table = new Dictionary<string, string>();
        table.Add("type", "enter");
        StartCoroutine(WWWHeadquartersMsg(table, url, RequestMessageType.REWARDCAT));
    }

    /// <summary>
    /// 向服务器端请求兑换钻石
    /// </summary>
	public void RequestRewardCat()
    {
        string url = TFJSONDataType.GetInstance.RequestPath("zhaocai/operator.do;", "?type=exchange");
        Dictionary<string, string> table = new Dictionary<string, string>();
        table.Add("type", "exchange");
        StartCoroutine(WWWHeadquartersMsg(table, url, RequestMessageType.REWARDCATRECEIEVE));
        // At 50 or more exchanges the cat feature is flagged as finished locally, and its entry
        // effect is removed right away, before the server replies.
        if (catNumber >= 50)
        {
            ChangeServerData.catHasRecNumber = 1;
            Transform effect = transform.Find("ItemS/CatBtn/Effect");
            if (effect != null)
                Destroy(effect.gameObject);
        }
    }

    public void SetCatPanel(JsonData josn)
    {
        // The exchange count comes from the "enter" response and gates both the claim button and
        // the early exit below.
        catNumber = int.Parse(josn["times"].ToString());

        rewardDialogPanel = functionClass.AddUIWindow("XX_UI/RewardModel/CatDialog", "CatDialog");
        Transform trans = rewardDialogPanel.transform.Find("RewButton");
        if (trans != null)
        {
            UIButton btn = trans.gameObject.GetComponent<UIButton>();
            EventDelegate.Add(btn.onClick, new EventDelegate(delegate()
            {
                // The click handler reads catNumber when clicked, not the value from when it was
                // wired.
                if(catNumber > 50)
                {
                    WarnWordsMessage("您已获得全部奖励");
                }
                else
                {
                    RequestRewardCat();
                }
            }));
        }
        CloseBtn();
        // When the feature is done, the dialog stays open with the close button wired, but the
        // entry button is destroyed. The method returns before the diamond labels and the timer
        // are filled.
        if (catNumber > 50 || ChangeServerData.catHasRecNumber == 1)
        {
            WarnWordsMessage("您已获得全部奖励");
            /// 抓猫系统关闭
            Transform trans02 = transform.Find("ItemS/CatBtn");
            if (trans02 != null)
                Destroy(trans02.gameObject);
            return;
        }
        SetDiamondNumber(josn);

        /// 剩余时间显示
        trans = rewardDialogPanel.transform.Find("Time");
        if (trans != null)
        {
            CatUpdateTime update = trans.gameObject.GetComponent<CatUpdateTime>();
            if (update != null)
            {
                // The remaining-time widget is started from the server's "currentTime" and "day"
                // fields.
                update.ShowInit(josn["currentTime"].ToString(), josn["day"].ToString());
            }
        }
        
    }

    /// <summary>
    /// 设置钻石数量
    /// </summary>
    public void SetDiamondNumber(JsonData josn)
    {
        // Also called after each exchange reply to refresh the numbers, so the same limit check
        // applies there.
        if (catNumber > 50)
        {
            WarnWordsMessage("您已获得全部奖励");
            return;
        }

        JsonData item = josn["config"];
        string diamond = "[-][00f2ff]" + item["diamond"].ToString();
        // Stores the return amount for the next exchange's success message. This is why the
        // response handler shows the message before calling this method again.
        obtaionDiamond = item["returnDiamond"].ToString();
        Debug.Log("obtaionDiamond :" + obtaionDiamond);
        string catDiamond = "[-][00f2ff]" + obtaionDiamond;

        Transform trans = rewardDialogPanel.transform.Find("Diamond");
        if (trans != null)
        {
            string str = "[ffe720]您给我  [-][ffe720]钻石，我可以把它变成  [-][ffe720]钻石";
            UILabel btnClose = trans.gameObject.GetComponent<UILabel>();
            // The two inserts go into fixed character positions in the template. The second offset
            // adds diamond.Length because the first insert has already pushed the later text to
            // the right.
            str = str.Insert(12, diamond);
            str = str.Insert(35 + diamond.Length, catDiamond);
            btnClose.text = str;
        }
        functionClass.PathChangeLabelText(rewardDialogPanel.transform, "Item0/Number", diamond);
        functionClass.PathChangeLabelText(rewardDialogPanel.transform, "Item1/Number", catDiamond);
    }
    #endregion

    #region 月卡模块
    /// <summary>
    /// 请求打开月卡
    /// </summary>
    public void RequestOpenMonth()
    {
        string url = TFJSONDataType.GetInstance.RequestPath("monthCard/operator.do;", "?type=enter");
        Dictionary<string, string> table = new Dictionary<string, string>();
        table.Add("type", "enter");
        StartCoroutine(WWWHeadquartersMsg(table, url, RequestMessageType.REWARDMONTHOPEN));
    }

    /// <summary>
    /// 请求月卡领取
    /// </summary>
    /// <param name="id"></param>
    public void RequestReceieveMonth(string id)
    {
        // The card id is sent both in the URL query and in the table. The reply is routed as
        // REWARDMOTHRECE.
        string url = TFJSONDataType.GetInstance.RequestPath("monthCard/operator.do;", "?type=receive&id=" + id);
        Dictionary<string, string> table = new Dictionary<string, string>();
        table.Add("type", "receive");
        table.Add("id", id);
        StartCoroutine(WWWHeadquartersMsg(table, url, RequestMessageType.REWARDMOTHRECE));
    }
    #endregion
}
