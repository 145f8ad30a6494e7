/*
 * Builds the shop from the game XML data. Shop entries are split into prop and gift lists that
 * fill the first two paged grids. The recharge grid shows special price entries first, then normal
 * ones. Each recharge button is renamed Button plus a number, and ClickRecharge reads that number
 * back as the goods id for the pay window. UpdateVipInfo shows VIP level, progress and diamonds,
 * and is public so it can run again after InitData.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class TFShopPanel : TFDestroySelf
{
    public static TFShopPanel instance;
    public TFpageMultiLine[] multiLines;
    public UIToggle[] ShopItems;
    [HideInInspector]
    public int currentitemid;
    [SerializeField]
    private UILabel vipLabel;
    [SerializeField]
    private UISlider vipSlider;
    private UILabel vipSliderLabel;
    public GameObject FirstRecharge;
    [SerializeField]
    private UILabel diamondLabel;
    [SerializeField]
    private UILabel tipLabel;
    [SerializeField]
    public Transform Gird;

    /// <summary>
    /// Numeric suffix from the name of the last pressed recharge button, stored statically and
    /// passed to the pay window.
    /// </summary>
    public static string goodsId;
    private List<ShopData> lsPropGoods = new List<ShopData>();
    private List<ShopData> lsGiftsGoods = new List<ShopData>();

    void Awake() {
        instance = this;
    }

    void Start() {
        // Looked up before InitData because UpdateVipInfo writes to this label.
        vipSliderLabel = vipSlider.transform.Find("Label").GetComponent<UILabel>();
        InitData();
    }

    void OnDestroy() {
        instance = null;
        TFGameManager.instance.CollectAssets();
    }

    void InitData() {
        // Entries of any other shop type are left out of both grids.
        foreach (ShopData data in TFGameManager.instance.mtfGameXmlData.lsShopData) {
            if (data.type == ShopType.PropStore) {
                lsPropGoods.Add(data);
            } else if (data.type == ShopType.GiftStore) {
                lsGiftsGoods.Add(data);
            }
        }
        multiLines[0].total = lsPropGoods.Count;
        multiLines[0].CreateCompleteBlock();
        multiLines[1].total = lsGiftsGoods.Count;
        multiLines[1].CreateCompleteBlock();
        // Three blocks are added beyond the normal prices. The loop below gives the first
        // lsSpecialPriceData.Count blocks to special prices and indexes normal prices from zero
        // after them.
        multiLines[3].total = TFGameManager.instance.mtfGameXmlData.lsPriceData.Count + 3;
        multiLines[3].CreateCompleteBlock();
        // Blocks are matched to goods by index, so CreateCompleteBlock must yield one block per
        // good.
        for (int i = 0; i < multiLines[0].lsAllBlock.Count; i++) {
            TFBuyGoodsItem tfbuy = multiLines[0].lsAllBlock[i].GetComponent<TFBuyGoodsItem>();
            tfbuy.shopData = lsPropGoods[i];
        }

        for (int i = 0; i < multiLines[1].lsAllBlock.Count; i++) {
            TFBuyGoodsItem tfbuy = multiLines[1].lsAllBlock[i].GetComponent<TFBuyGoodsItem>();
            tfbuy.shopData = lsGiftsGoods[i];
        }

        for (int i = 0; i < multiLines[3].lsAllBlock.Count; i++) {
            UIButton btnRecharge = multiLines[3].lsAllBlock[i].transform.Find("Button").GetComponent<UIButton>();
            UILabel textRMB = btnRecharge.transform.Find("Label1").GetComponent<UILabel>();
            // All recharge buttons share one handler, which tells them apart by the name given
            // below.
            EventDelegate.Add(btnRecharge.onClick, ClickRecharge);
            if (i <  TFGameManager.instance.mtfGameXmlData.lsSpecialPriceData.Count)
            {
                UILabel textDiamond = multiLines[3].lsAllBlock[i].transform.Find("Label1").GetComponent<UILabel>();
                textDiamond.text = TFGameManager.instance.mtfGameXmlData.lsSpecialPriceData[i].diamond.ToString();
                Transform tDes = multiLines[3].lsAllBlock[i].transform.Find("Type2");
                tDes.gameObject.SetActive(true);
                UISprite spBG = tDes.transform.Find("TypeLabel").GetComponent<UISprite>();
                spBG.spriteName = TFGameManager.instance.mtfGameXmlData.lsSpecialPriceData[i].des + "bg";
                UISprite spImgDes = tDes.transform.Find("Typeimage").GetComponent<UISprite>();
                spImgDes.spriteName = TFGameManager.instance.mtfGameXmlData.lsSpecialPriceData[i].des;
                UILabel textDes = tDes.transform.Find("Label2").GetComponent<UILabel>();
                textDes.text = TFGameManager.instance.mtfGameXmlData.lsSpecialPriceData[i].remarks;

                // Special offers are numbered after all normal prices. Example: with 6 normal
                // prices, special entry 0 is named Button7.
                int j = i + TFGameManager.instance.mtfGameXmlData.lsPriceData.Count;
                btnRecharge.gameObject.name = "Button" + (j + 1);
                textRMB.text = "￥" + TFGameManager.instance.mtfGameXmlData.lsSpecialPriceData[i].rmb;
            } else {
                // Normal prices start right after the special blocks. Example: with 3 special
                // entries, block 3 uses lsPriceData[0] and is named Button1.
                int j = i - TFGameManager.instance.mtfGameXmlData.lsSpecialPriceData.Count;
                UILabel textDiamond = multiLines[3].lsAllBlock[i].transform.Find("Label1").GetComponent<UILabel>();
                textDiamond.text = TFGameManager.instance.mtfGameXmlData.lsPriceData[j].diamond.ToString();
                Transform tDes = multiLines[3].lsAllBlock[i].transform.Find("Type1");
                tDes.gameObject.SetActive(true);
                UILabel textDesNumber = tDes.transform.Find("Label2").GetComponent<UILabel>();
                textDesNumber.text = TFGameManager.instance.mtfGameXmlData.lsPriceData[j].present.ToString();
                UILabel textDes = tDes.Find("Label").GetComponent<UILabel>();
                textDes.text = TFGameManager.instance.mtfGameXmlData.lsPriceData[j].remarks;
                btnRecharge.gameObject.name = "Button" + (j + 1);
                textRMB.text = "￥" + TFGameManager.instance.mtfGameXmlData.lsPriceData[j].rmb;
                // At VIP level 0, every normal price block shows its first-recharge tip.
                if (HeroDataManage.GetInstance.playerBasicData.VIPLevel == 0) {
                    multiLines[3].lsAllBlock[i].transform.Find("tiprecharge").gameObject.SetActive(true);
                }
            }
        }
        UpdateVipInfo();
        ShopItems[currentitemid].value = true;
        if(HeroDataManage.GetInstance.playerBasicData.VIPLevel == 0){
            FirstRecharge.SetActive(true);
        }
    }

    /// <summary>
    /// Substring(6) drops the six letters of "Button", so Button7 yields the goods id "7".
    /// </summary>
    void ClickRecharge() {
        UIButton btn = UIButton.current;
        string id = btn.name.Substring(6);
        goodsId = id;
        WindowElementFunction.OpenPayWindow(goodsId);
    }

    /// <summary>
    /// Total recharge is rechargeDiamond plus VIPAdd. Below level 10, progress is measured against
    /// the next level's buyDiamond and the tip shows the remaining amount. At level 10 or above it
    /// is measured against the current level's entry. Example: a total of 300 against a next
    /// threshold of 500 gives a slider value of 0.6 and 200 remaining.
    /// </summary>
    public void UpdateVipInfo() {
        int vipLvel = HeroDataManage.GetInstance.playerBasicData.VIPLevel;
         
        vipLabel.text = vipLvel.ToString();
        int totalRecharge = HeroDataManage.GetInstance.playerBasicData.rechargeDiamond +
            HeroDataManage.GetInstance.playerBasicData.VIPAdd;
        if (vipLvel < 10) {
            vipSliderLabel.text = totalRecharge + "/" + TFGameManager.instance.mtfGameXmlData.lsVipData[vipLvel +1].buyDiamond;
            vipSlider.value = (float)totalRecharge / (float)TFGameManager.instance.mtfGameXmlData.lsVipData[vipLvel + 1].buyDiamond;
            string tip = "您再充值[FF0000]" + (TFGameManager.instance.mtfGameXmlData.lsVipData[vipLvel + 1].buyDiamond - totalRecharge) + "[-]元宝,即可成为[FF0000]VIP" + TFGameManager.instance.mtfGameXmlData.lsVipData[vipLvel + 1].vipLevel + "[-],多充多送,点击[FF0000]【充值】[-]查看详情";
            tipLabel.text = tip;
        } else {
            vipSliderLabel.text = totalRecharge + "/" + TFGameManager.instance.mtfGameXmlData.lsVipData[vipLvel].buyDiamond;
            vipSlider.value = (float)totalRecharge / (float)TFGameManager.instance.mtfGameXmlData.lsVipData[vipLvel].buyDiamond;
            string tip = "恭喜您,您已经是最高[FF0000]VIP";
            tipLabel.text = tip;
        }
        // The diamond label is refreshed whenever VIP info is.
        UpdateDiamondData();
    }

    public void UpdateDiamondData() {
        diamondLabel.text = HeroDataManage.GetInstance.playerBasicData.diamond.ToString();
    }

    /// <summary>
    /// The FirstRecharge button opens the first-charge reward and destroys the shop. Any other
    /// button hides the shop and opens the privilege panel under the same parent; ShowVipPanel
    /// makes the shop visible again.
    /// </summary>
    public void ClickOpenVipPrivage() {
        UIButton btn = UIButton.current;
        if (btn.name == "FirstRecharge") {
            MainSceneOperation.Instance.FirstChargeReward();
            Destroy(gameObject);
        } else {
            gameObject.SetActive(false);
            GameObject pfbVipPrivilege = TFGameTool.LoadUIObject("PrivilegePanel");
            TFGameTool.InstantiateUIObject(pfbVipPrivilege, transform.parent);
        }
    }

    public void ShowVipPanel() {
        gameObject.SetActive(true);
    }
}
