/*
 * Shows the consumable with ID 100, its quality colour and frame, and how many the player holds,
 * then lets the player spend a number of them to launch an attack when fight orders run out. Start
 * fills the labels from local data and sends an "exchange" request to read the required count and
 * today's exchange count. The use button sends a "use" request instead. Each request assigns its
 * own callbacks to the shared network manager before posting, and those callbacks read the parsed
 * reply from its jsRootData.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class TFFightOrderPanel : TFDestroySelf
{
    public UITexture textureIcon;
    public UILabel goodsName;
    public UILabel Label1, Label2, Label3;
    ConsumingXmlData consum;
    int needNum;//兑换一个广武令需要的数量
    int hasExchangeTimes;//今天已经兑换的次数

    PropData propdata;//玩家的存货

    static TFNetWorkManager.ServerResultHandler jb;
    void Start()
    {
        consum = StoreXMLDataManage.GetInstance.GetConsumingXmlData(100);
        // The colour string is prefixed to the name, and the same quality value picks the
        // "ground_" frame sprite below.
        string quaCol = TFWordWithTableClass.GetInstance().GetColorRGB(consum.quality);
        goodsName.text = quaCol + consum.name;
        transform.Find("TipButton/Background").GetComponent<UISprite>().spriteName = "ground_" + consum.quality;
        LoadTexture.GetInsatnce.FindBundleTexture(consum.itemIcon, TextureType.Prop, textureIcon.transform);
        Label1.text = "当战斗令不足时，可以消耗一定数量的" + consum.name + "强行发起攻击";

        propdata = PropDataManage.GetInstance.GetPropDataByID(PropType.propType, 100);//背包的广武令
        // A null result means the player has none of the item, so 0 is shown.
        if (propdata != null)
        {
            Label2.text = "剩余:" + propdata.propStackCount;
        }
        else
        {
            Label2.text = "剩余:0";
        }
        // This runs after consum is set because the reply callback uses consum.name.
        GetDataNumData();
    }
    /// <summary>
    /// 向服务器发送请求，需要的强战符数量
    /// </summary>
    void GetDataNumData()
    {
        Dictionary<string, string> wForm = new Dictionary<string, string>();
        wForm.Add("type", "exchange");

        // The callback is assigned before the post starts. For needNum 3 and hasExchangeTimes 1,
        // the label reads "将消耗3个" plus the name and "今天已经额外战斗1次".
        TFNetWorkManager.instance.ResultSuccessEvent = delegate()
        {
            needNum = (int)TFNetWorkManager.instance.jsRootData["needNum"];
            hasExchangeTimes = (int)TFNetWorkManager.instance.jsRootData["hasExchangeTimes"];
            Label3.text = "将消耗" + needNum + "个" + consum.name + ",今天已经额外战斗" + hasExchangeTimes + "次";
        };

        StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.levelUrl, wForm));

    }
    public void ClickButton()
    {
        // The action is chosen by the clicked GameObject's name, and any other name does nothing.
        UIButton currentButton = UIButton.current;
        if (currentButton.name == "BtnUse")
        {
            UsePropAddFightOrder();
        }
        else if (currentButton.name == "BtnShop")
        {
            TFMainMenuPanel.instance.ClickOpenShopPanel();
            // This destroys the parent object, so the surrounding panel closes along with this
            // one.
            Destroy(transform.parent.gameObject);//合成面板
        }
    }
    /// <summary>
    /// 向服务器请求兑换（使用强战符兑换）
    /// </summary>
    public void UsePropAddFightOrder()
    {
        Dictionary<string, string> wForm = new Dictionary<string, string>();
        wForm.Add("type", "use");
        // The server's propBase reply is converted and saved, so the local stock matches the
        // server's before the fight card count is refreshed.
        TFNetWorkManager.instance.ResultSuccessEvent = delegate()
        {

            JsonData jsPropBase = TFNetWorkManager.instance.jsRootData["propBase"];
            PropData pd = ChangeServerData.GetInstance.UpdatePropData(jsPropBase);
            PropDataManage.GetInstance.SavePropData(pd);

            TFMainMenuPanel.instance.UpdateFightCardsCount();
            TFTipPanelManager.GetInstance().OpenSmallTipPanel("兑换成功");

            // The panel only closes on success. On failure it stays open after the tip.
            Destroy(gameObject);

        };
        // Result codes other than "60" and "61" show no message here.
        TFNetWorkManager.instance.ResultFailEvent = delegate()
        {
            if (TFNetWorkManager.instance.GetResult == "60")
            {
                TFTipPanelManager.GetInstance().OpenSmallTipPanel("超过最大兑换军令次数，明天再来吧");
            }
            else if (TFNetWorkManager.instance.GetResult == "61")
            {
                TFTipPanelManager.GetInstance().OpenSmallTipPanel("您的强战符数量不够");
            }

        };
        StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.levelUrl, wForm));

    }
}
