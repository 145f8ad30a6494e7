/*
 * Runs the payment panel: it shows the price and the account, then goes through a two-step order
 * with the shop server. SetPayInfo stores the goods id, and GetBusinessNumber uses that id to get
 * an order number ("tn"), which it hands to the Android activity's MessagePay. SuccessBuyGoods
 * later sends the same goods id and order number back and applies the returned diamonds and VIP
 * level. Both requests install their own success and failure handlers on the shared network
 * manager just before posting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PayOperation : MonoBehaviour
{
    private TWFunctionClass functionClass;
    private string goodsID;
    private string businessNum;
    private void Awake()
    {
        functionClass = new TWFunctionClass();
    }
    
    private void BGStretch()
    {
        // Screens narrower than 960 pixels keep the default background size. On wider ones every
        // sprite under "BG" is stretched to the screen width, and "BGSprite" to the full screen
        // height as well.
        if (Screen.width < 960)
        {
            return;
        }
        GameObject bgObj = transform.Find("BG").gameObject;
        UISprite[] spe_list = bgObj.GetComponentsInChildren<UISprite>();
        if (spe_list.Length > 0)
        {
            for (int i = 0; i < spe_list.Length; i++)
            {
                if (spe_list[i].name == "BGSprite")
                {
                    spe_list[i].height = Screen.height;
                }
                spe_list[i].width = Screen.width;
            }
        }
    }
    
    public void SetPayInfo(string id)
    {
        BGStretch();
        goodsID = id;
        string money = string.Empty;

	    // Ids are 1-based across two lists: first the price list, then the special price list.
	    // With 6 regular prices, id 4 reads lsPriceData[3], and id 8 becomes 2 and reads
	    // lsSpecialPriceData[1].
	    int num = int.Parse(id);
	    if (num <= TFGameManager.instance.mtfGameXmlData.lsPriceData.Count) {
		    PriceData _priceData = TFGameManager.instance.mtfGameXmlData.lsPriceData[num - 1];
		    money = _priceData.rmb.ToString();
	    } else {
		    num -= TFGameManager.instance.mtfGameXmlData.lsPriceData.Count;
		    SpecialPriceData _specialData = TFGameManager.instance.mtfGameXmlData.lsSpecialPriceData[num - 1];
		    money = _specialData.rmb.ToString();
	    }
	    functionClass.PathChangeLabelText(transform, "Left/LabelAmount", "[424242]应付金额: [CD2626]"+money+"元");
        functionClass.PathChangeLabelText(transform, "Left/LabelAccount", "[000000]当前账号: [4876FF]"+TFWelcomePanel.username);
    }
    
    public void FixedBtnMessage()
    {
        // Handles whichever NGUI button triggered the call, chosen by its object name. Only the
        // union button starts an order, and the other payment buttons just show a warning.
        UIButton btn = UIButton.current;
        switch(btn.name)
        {
            case "ButtonBack":
            case "ButtonClose":
                Destroy(gameObject);
                break;
            case "ButtonUnion":
                GetBusinessNumber();
                break;
            case "ButtonTreasure":
                MainSceneOperation.Instance.WarnWordsMessage("请选择银行卡支付");
                break;
            case "ButtonPrepaid":
                MainSceneOperation.Instance.WarnWordsMessage("请选择银行卡支付");
                break;
        }
    }
    
    /// <summary>
    /// 获取商户订单号
    /// </summary>
    public void GetBusinessNumber()
    {
        Dictionary<string, string> _postData = new Dictionary<string, string>();
        _postData.Add("type", "orderGoods");
        _postData.Add("id", goodsID);
        _postData.Add("username", TFWelcomePanel.username);
        // The order number is kept in businessNum because SuccessBuyGoods must send it back, so
        // that method only works after this request has succeeded.
        TFNetWorkManager.instance.ResultSuccessEvent = delegate
        {
            businessNum = TFNetWorkManager.instance.jsRootData["tn"].ToString();
            MainSceneOperation.activity.Call("MessagePay", businessNum);
        };
        TFNetWorkManager.instance.ResultFailEvent = delegate
        {
            string des = string.Empty;
            // Result codes 13 to 16 get specific messages. Any other failure code shows an empty
            // tip.
            if (TFNetWorkManager.instance.GetResult == "13")
            {
                des = "充值下单失败";
            }
            else if (TFNetWorkManager.instance.GetResult == "14")
            {
                des = "该订单流水号不存在";
            }
            else if (TFNetWorkManager.instance.GetResult == "15")
            {
                des = "该订单流水号已处理过";
            }
            else if (TFNetWorkManager.instance.GetResult == "16")
            {
                des = "该订单流水号没有交易成功";
            }
            TFTipPanelManager.GetInstance().OpenSmallTipPanel(des);
        };
        StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.shopUrl, _postData));
    }
    
    //成功的回调
    public void SuccessBuyGoods()
    {
        Debug.Log("nice For Android");
        Dictionary<string, string> _postData = new Dictionary<string, string>();
        _postData.Add("type", "payResult");
        _postData.Add("id", goodsID);
        _postData.Add("tn", businessNum);
        // Diamonds, VIP level and recharge total are overwritten with the server's values, then
        // the player, shop and (if open) VIP panels are refreshed.
        TFNetWorkManager.instance.ResultSuccessEvent = delegate
        {
            //英雄里面这个参数服务器只用传送，不用存储
            HeroDataManage.GetInstance.playerBasicData.diamond = (int)TFNetWorkManager.instance.jsRootData["resultDiamond"];
            HeroDataManage.GetInstance.playerBasicData.VIPLevel = (int)TFNetWorkManager.instance.jsRootData["vipLevel"];
            HeroDataManage.GetInstance.playerBasicData.rechargeDiamond = (int)TFNetWorkManager.instance.jsRootData["rechargeDiamond"];
            MainSceneOperation.Instance.UpdatePlayerInfo();
            TFShopPanel.instance.UpdateVipInfo();
            if (null != TFVipPanel.instance)
            {
                TFVipPanel.instance.UpdateVipInfo();
            }
            TWFunctionClass tfunction = new TWFunctionClass();
            tfunction.PromptSpriteElement("chongzhichenggong");
        };
        TFNetWorkManager.instance.ResultFailEvent = delegate
        {
            Debug.LogError("充值结果请求为失败");
        };
        StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.shopUrl, _postData));
    }
}
