/*
 * Drives one shop row. Start fills the name, quality background and icon from shopData for item
 * types 11 and 21, then sets the count to 1. Setting GoodsCount refreshes the count label and both
 * price totals; the second total is shown only from VIP level 4 up. Buying posts the id and count
 * to the shop URL and registers GetResultEvent as the shared network callback. That callback shows
 * a tip for result codes 9 and 6, or, on 1, applies the returned data and resets the count.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class TFBuyGoodsItem : MonoBehaviour
{


    public ShopData shopData = new ShopData();

    //组件
    public UILabel countLabel;

    public UITexture textureIcon;

    public UILabel goodsName;

    public UILabel priceLabel1;
    public UILabel priceLabel2;

    //商品数量
    private int goodsCount = 0;

    //商品总价钱，数果直接给服务器
    private int pricetotal1 = 0;
    private int pricetotal2 = 0;

    /// <summary>
    /// The setter recomputes prices from the new count. For example, count 3 with diamond 20 and
    /// vip4Diamond 15 gives 60 and 45. Below VIP 4, pricetotal2 keeps its previous value.
    /// </summary>
    public int GoodsCount
    {
        get
        {
            return goodsCount;
        }
        set
        {
            goodsCount = value;
            countLabel.text = goodsCount.ToString();

            pricetotal1 = goodsCount * shopData.diamond;
            priceLabel1.text = pricetotal1.ToString();


            //如果VIP4不开启
            if (HeroDataManage.GetInstance.playerBasicData.VIPLevel < 4)
            {
                priceLabel2.text = "VIP4开启";
            }
            else
            {
                pricetotal2 = goodsCount * shopData.vip4Diamond;
                priceLabel2.text = pricetotal2.ToString();
            }

        }
    }

    void Start()
    {
        gameObject.name = shopData.items.ToString();
        // Type 11 items are looked up in the consumable table and type 21 in the gift bag table.
        // Any other type leaves the name, background and icon untouched.
        if (shopData.type==11)
        {
            ConsumingXmlData item = StoreXMLDataManage.GetInstance.GetConsumingXmlData(shopData.items);
            string propQuality = TFWordWithTableClass.GetInstance().GetColorRGB(item.quality);
            goodsName.text = propQuality + item.name;

            transform.Find("TipButton/Background").GetComponent<UISprite>().spriteName = "ground_" + item.quality;
            LoadTexture.GetInsatnce.FindBundleTexture(item.itemIcon, TextureType.Prop, textureIcon.transform);
        }
        else if (shopData.type == 21)
        {
            GitfBagXmlData item = StoreXMLDataManage.GetInstance.GetGiftBagDataById(shopData.items);
            string propQuality = TFWordWithTableClass.GetInstance().GetColorRGB(item.quality);
            goodsName.text = propQuality + item.name;
            transform.Find("TipButton/Background").GetComponent<UISprite>().spriteName = "ground_" + item.quality;
            LoadTexture.GetInsatnce.FindBundleTexture(item.itemIcon, TextureType.Prop, textureIcon.transform);
        }

        // This goes through the setter, so the labels and totals are filled for a single item.
        GoodsCount = 1;
    }

    //购买当前商品
    public void ClickBuyCurrentGoods()
    {
        //向服务器发送：商品id，商品数量
        Dictionary<string, string> postDic = new Dictionary<string, string>();
        postDic.Add("type", "buy");
        postDic.Add("id", shopData.id.ToString());
        postDic.Add("num", GoodsCount.ToString());

        // The handler is stored on the shared network manager before the coroutine starts, so it
        // is in place when the reply arrives.
        TFNetWorkManager.instance.ResultSendEvent = GetResultEvent;
        StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.shopUrl, postDic));
    }



    /// <summary>
    /// Reads the result code left on the network manager. Codes 9, 6 and 1 each have a branch; any
    /// other code shows nothing and leaves the count as it is.
    /// </summary>
    private void GetResultEvent()
    {
        if (TFNetWorkManager.instance.GetResult == "9")
        {
            //购买失败,提升VIP等级，提示
            string titleTxt = "VIP等级不够";
            string contentTxt = "本商品属于[FF0000]【VIP" + shopData.vipLevel + "】[-]专属商品，情提升VIP等级，推荐如下:" +
                "\n 1.充值，立即提升vip等级.\n2.每天玩10分钟，逐渐提升vip等级";
            TFTipPanelManager.GetInstance().OpenTipPanel(2, titleTxt, contentTxt, TFMainMenuPanel.instance.ClickRechargeButton);
            TFTipPanelManager.GetInstance().SetButtonText("充值", "取消");
            TFTipPanelManager.GetInstance().SetSureButtonImage();

        }
        else if (TFNetWorkManager.instance.GetResult == "6")
        {
             //钻石不足
            string titleTxt = "您的钻石不足";
            string contentTxt = "首次充值，N倍返还，点击【充值】查看奖励";
            TFTipPanelManager.GetInstance().OpenTipPanel(3, titleTxt, contentTxt, TFMainMenuPanel.instance.ClickRechargeButton);
            TFTipPanelManager.GetInstance().SetButtonText("充值", "取消");
            TFTipPanelManager.GetInstance().SetSureButtonImage();
        }
        else if (TFNetWorkManager.instance.GetResult == "1")
        {
            //购买成功
            TWFunctionClass twCommon = new TWFunctionClass();
            twCommon.PromptSpriteElement("goumeichenggong");

            AnalyzeResultData();

            // Resets the row to one item, which also recomputes the price labels.
            GoodsCount = 1;
        }


    }



    /// <summary>
    /// Copies the returned diamond total into the player data and hands the update, add and hero
    /// lists to ServerDataManage. It then refreshes the main menu card count, the player info and
    /// the shop diamond display. All four keys are indexed directly from the reply.
    /// </summary>
    private void AnalyzeResultData()
    {
        JsonData jsondata = TFNetWorkManager.instance.jsRootData;


        //钻石更新

        HeroDataManage.GetInstance.playerBasicData.diamond = (int)jsondata["resultDiamond"];

        JsonData updatejson = jsondata["updateList"];
        JsonData addJson = jsondata["addList"];
        JsonData heroJson = jsondata["heroList"];

        ServerDataManage.Instance.UpdateGiftData(updatejson, addJson, heroJson);

        TFMainMenuPanel.instance.UpdateFightCardsCount();
        MainSceneOperation.Instance.UpdatePlayerInfo();
        TFShopPanel.instance.UpdateDiamondData();
    }


    //增加和减少
    public void ClickChangeCount()
    {
        // Uses UIButton.current, so it must run inside an NGUI button callback; the button's name
        // picks the direction.
        UIButton obj = UIButton.current;

        if (obj.name == "Reduce")
        {
            // The count is kept between 1 and 100.
            if (GoodsCount > 1)
            {
                GoodsCount--;
            }
        }
        else if (obj.name == "Add")
        {
            if (GoodsCount < 100)
            {
                GoodsCount++;
            }
        }

    }

    public void ClickOpenTipInfo()
    {

        UIButton current = UIButton.current;

        TWFunctionClass twCommon = new TWFunctionClass();
        // Opens the item or gift detail dialog under the shop panel, anchored at the pressed
        // button.
        twCommon.DialogPropGift(TFShopPanel.instance.transform,current.transform,shopData.items,shopData.type, true);

    }


}
