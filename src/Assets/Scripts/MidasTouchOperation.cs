/*
 * Drives a gold-collection panel with two actions: a common collect, shown against a fixed daily
 * limit of 10, and a special collect that costs item 59 and is limited by the VIP master number
 * plus 10. MidasMessage must run before any button handling, because it creates functionClass and
 * sets the counters and cost that every later method reads. Button clicks go through
 * FixedBtnMessage, which throttles each action for 0.6 seconds and starts a request coroutine.
 * Replies come back through HandOutMesssage, which updates the counters, gold and labels. The
 * buy-event hook added in Start refreshes the shown item count after a purchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class MidasTouchOperation : MessageModel 
{
    // 普通剩余次数
    private int commonCount;

    /// <summary>
    /// Today's special-collect count, compared against vipSpecialNum to choose between buying and
    /// requesting.
    /// </summary>
    private int specialCount;
    private string gainGold;
    // 地下函数类
    private TWFunctionClass functionClass;
    private int vipSpecialNum;
    /// <summary>
    /// Cached record of item 59, refreshed by SetPropNumber; it is null when the player holds none,
    /// and FixedBtnMessage treats null differently from a low stack.
    /// </summary>
    private PropData propData;
    /// <summary>
    /// Item cost of the next special collect, replaced from each successful special reply.
    /// </summary>
    private int consumePropNumber;

    /// <summary>
    /// Cooldown flags, cleared on a click and set again 0.6 seconds later by CommonWait or
    /// SpeciaWait.
    /// </summary>
    private bool isCommon = true;
    private bool isSpecia = true;


    void Start()
    {
        TWFunctionClass.buyPropEvent_List.Add(new TWFunctionClass.BuyPropHandl(BuyMessage));
    }

    void OnDestroy()
    {
        // Delegate equality compares target and method, so this new instance removes the one added
        // in Start.
        TWFunctionClass.buyPropEvent_List.Remove(new TWFunctionClass.BuyPropHandl(BuyMessage));
    }
    // 购买物品后相关改变内容
    private void BuyMessage()
    {
        SetPropNumber();
    }

    #region 打开界面
    // 打开界面时显示的内容
    public void MidasMessage(int comcount, int specount, string gold, string consume)
    {
        functionClass = new TWFunctionClass();
        commonCount = comcount;
        specialCount = specount;
        // int.Parse throws FormatException if consume is not an integer string.
        consumePropNumber = int.Parse(consume);
        gainGold = gold;
        VIPLimitXMLDdata vipData = StoreXMLDataManage.GetInstance.GetVIPLimitDatd();
        // For example, masterNum 3 gives a special limit of 13, shown as "x/13".
        vipSpecialNum = vipData.masterNum + 10;
        functionClass.PathChangeLabelText(transform, "LabelS/LabelValue", "[ffd800]" + gainGold + " 金币");
        SetLabelValue();
        SetPropNumber();
    }

    // 改变显示数量
    private void SetLabelValue()
    {
        functionClass.PathChangeLabelText(transform, "RightTarget/LabelElement/LabelValue", "今日次数: " + specialCount + "/" + vipSpecialNum);
        functionClass.PathChangeLabelText(transform, "LeftTarget/LabelElement/LabelValue", "今日次数: " + commonCount + "/" + 10);
        gainGold = functionClass.JudgeGold(gainGold);
        functionClass.PathChangeLabelText(transform, "RightTarget/Use/LabelValue", "本次消耗 " + consumePropNumber.ToString() + " 点石令");
    }

    
    private void SetPropNumber()
    {
        int number = 0;
        // number stays 0 when the player has no item 59, so the label reads 0.
        propData = PropDataManage.GetInstance.GetPropDataByID(PropType.propType, 59);
        if(propData != null)
        {
            number = propData.propStackCount;
        }
        functionClass.PathChangeLabelText(transform, "RightTarget/Rest/LabelValue", "剩余 " + number.ToString() + " 点石令");
    }




    #endregion

	// 物成点金

    public void FixedBtnMessage()
    {
        UIButton btn = UIButton.current;
        switch (btn.name)
        {
            case "ButtonCom":
                if (isCommon)
                {
                    RequestCommon();
                    StartCoroutine(CommonWait());
                    isCommon = false;
                }
                else
                {
                    MainSceneOperation.Instance.WarnWordsMessage("操作过于频繁");
                }
                
                break;
            case "ButtonSpecia":
                if (isSpecia)
                {
                    // 当次数等于最大次数时消耗道具次数未减
                    if (HeroDataManage.GetInstance.playerBasicData.isAutoBuy == "0")
                    {
                        // At the limit, a request is sent unless a known stack is short; a null
                        // propData still requests.
                        if (specialCount == vipSpecialNum)
                        {
                            // For example, with consumePropNumber 5 and a stack of 3, BytProp buys
                            // 2 instead of requesting.
                            if (propData != null && propData.propStackCount < consumePropNumber)
                            {
                                BytProp();
                            }
                            else
                            {
                                RequestSpecial();
                            }
                        }
                        else
                        {
                            // 当计数小于最大次数时
                            if (propData != null && propData.propStackCount >= consumePropNumber)
                            {
                                RequestSpecial();
                            }
                            else
                            {
                                // Below the limit with no record or a short stack, a purchase is
                                // made. Above the limit, nothing is sent, but the cooldown below
                                // still starts.
                                if (specialCount < vipSpecialNum)
                                {
                                    BytProp();
                                }
                            }
                        }
                    }
                    else
                    {
                        // With auto-buy on, the request goes out without any local stock check.
                        RequestSpecial();
                    }
                    StartCoroutine(SpeciaWait());
                    isSpecia = false;
                }
                else
                {
                    MainSceneOperation.Instance.WarnWordsMessage("操作过于频繁");
                }
                
               
                break;
            case "CloseButton":
                functionClass.ClearDelete(gameObject);
                break;
        }
        
        
    }

    // 购买道具
    private void BytProp()
    {
        int cunt = consumePropNumber;
        if(propData != null)
        {
            // This buys only the shortfall; with no record, the full consumePropNumber is bought.
            // Callers reach this only when propData is null or its stack is below the cost.
            cunt = consumePropNumber - propData.propStackCount;
        }
        functionClass.TFBuyProp(59, cunt, gameObject);
    }
    #region 发送协议部分

    private IEnumerator CommonWait()
    {
        yield return new WaitForSeconds(0.6f);
        isCommon = true;
    }

    private IEnumerator SpeciaWait()
    {
        yield return new WaitForSeconds(0.6f);
        isSpecia = true;
    }
    
    // 处理交互信息
    public override void HandOutMesssage(JsonData json, RequestMessageType mesgtype)
    {
        base.HandOutMesssage(json, mesgtype);
        string message = json["result"].ToString();
        // Any result other than "1" leaves the counters and labels unchanged.
        if(message == "1")
        {
            switch (mesgtype)
            {
                case RequestMessageType.MIDAS_COMMON:
                    commonCount++;
                    int gold = HeroDataManage.GetInstance.playerBasicData.gold + (int)json["gainGold"];
                    HeroDataManage.GetInstance.playerBasicData.gold = gold;
                    functionClass.PromptSpriteElement("dianshichenggong");
                    MainSceneOperation.Instance.WarnWordsMessage("金币 + " + json["gainGold"].ToString());
                    break;
                case RequestMessageType.MIDAS_SPECIA:
                    specialCount++;
                    ReceieveSpecial(json);
                    break;
            }
            // This runs after the switch, so the cost label shows the nextConsumePropNum just
            // stored by ReceieveSpecial.
            SetLabelValue();
            MainSceneOperation.Instance.UpdatePlayerInfo();
        }
        
    }

    // 发送普通信息
    private void RequestCommon()
    {
        string requeststr = TFJSONDataType.GetInstance.RequestPath("collect/operator.do;", "?type=commonCollect");
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("type", "commonCollect");
        StartCoroutine(WWWHeadquartersMsg(dic, requeststr, RequestMessageType.MIDAS_COMMON));
    }

    // 发送特殊信息
    private void RequestSpecial()
    {
        string requeststr = TFJSONDataType.GetInstance.RequestPath("collect/operator.do;", "?type=specialCollect");
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("type", "specialCollect");
        StartCoroutine(WWWHeadquartersMsg(dic, requeststr, RequestMessageType.MIDAS_SPECIA));
    }

    #endregion
    // 领取特殊奖励
    private void ReceieveSpecial(JsonData json)
    {
        // The stored gainGold is overwritten with this gain, which the next SetLabelValue passes
        // through JudgeGold.
        gainGold = json["gainGold"].ToString();
        int gold = HeroDataManage.GetInstance.playerBasicData.gold + int.Parse(gainGold);
        HeroDataManage.GetInstance.playerBasicData.gold = gold;
        JsonData proJsn = json["updateProp"];
        if (proJsn != null)
        {
            int id = (int)proJsn["id"];
            int count = (int)proJsn["stackCount"];
            // A positive stackCount sets the new stack; zero or less removes the item by server
            // ID, using a temporary PropData that carries only that ID.
            if (count > 0)
            {
                PropDataManage.GetInstance.ChangeStackCount(id, count,PropType.propType);
            }
            else
            {
                PropData data = new PropData();
                data.propServerID = id;
                PropDataManage.GetInstance.RemovePropDataByServerID(PropType.propType, data);
            }
        }
        consumePropNumber = (int)json["nextConsumePropNum"];
        string lucky = json["isDouble"].ToString();
        if(lucky == "1")
        {
            functionClass.PromptSpriteElement("xingyunzhishou");
        }
        else
        {
            functionClass.PromptSpriteElement("dianshichenggong");
        }
        ChangeServerData.GetInstance.UpdateDiamond((int)json["resultDiamond"]);
        // This re-reads item 59 so that propData matches the server before the next special click
        // is checked.
        SetPropNumber();
        MainSceneOperation.Instance.WarnWordsMessage("金币 + " + gainGold);
    }
}
