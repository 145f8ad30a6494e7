/*
 * Builds the VIP panel. The panel stays invisible until the server answers an "enter" request. It
 * then reads whether today's daily reward was taken and which privilege gifts were claimed, fills
 * the level label and progress slider, and sets up one block per VIP level. Each block gets
 * privilege and daily award icons plus two buttons whose GameObject names are set to award table
 * ids, so the shared click handlers recover the id from the clicked button. Claiming a reward
 * posts a "receive" request and relabels the button on success.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class TFVipPanel : TFDestroySelf
{
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it points at the live panel while one exists.
    /// </summary>
    public static TFVipPanel instance;
    public TFPageSingleLine singleLine;

    public UILabel curVipLabel;
    public UISlider vipSlider;
    public UILabel vipSliderLabel;

    private int viplevel;
    /// <summary>
    /// Any nonzero value disables the daily button for the current level.
    /// </summary>
    private int hasReceive;//今天是否领取了，0为没有

    [SerializeField]
    private UISprite skillIcon1;
    [SerializeField]
    private UISprite skillIcon2;
    private HeroXmlData heroXmlData;

    #region 可指定

    private GameObject pfbPrivilegePanel;

    #endregion

    /// <summary>
    /// 已领取6个特权礼包中的哪几个
    /// </summary>
    private List<int> lsHasReceiveGift = new List<int>();

    private void Start()
    {
        instance = this;

        // The panel stays hidden until InitVipData sets alpha back to 1, so no half-filled blocks
        // show while waiting for the server.
        gameObject.GetComponent<UIPanel>().alpha = 0;

        SetVipHeroBg();

        RequestServerData();

        // The skill icons always show hero 10301. pkSkillId1 is 1-based, so id 1 reads list index
        // 0.
        heroXmlData = StoreXMLDataManage.GetInstance.GetHeroIdData(10301);
        skillIcon1.spriteName = heroXmlData.towerSkill.ToString();
        skillIcon2.spriteName = TFGameManager.instance.mtfGameXmlData.lsPKSkillData[heroXmlData.pkSkillId1 - 1].skillIcon.ToString();//升级VIP英雄图片
    }

    /// <summary>
    /// 设置面板背景图
    /// </summary>
    private void SetVipHeroBg()
    {
        UITexture vipbgtexture = transform.Find("Panel/BackGround/Texture").GetComponent<UITexture>();
        Texture vipherobg = null;
        string path = "UITexture/Vipbg.assetbundle";
        // Loading is asynchronous and the texture is assigned in the callback. Unload(false) drops
        // the bundle but keeps the loaded texture in use.
        TFLoadAssets.instance.GetAssetsSD(path, delegate(WWW www)
        {
            AssetBundle assetBundle = www.assetBundle;
            vipherobg = assetBundle.mainAsset as Texture;
            vipbgtexture.mainTexture = vipherobg;
            assetBundle.Unload(false);
        });
    }

    private void OnDestroy()
    {
        instance = null;

        TFGameManager.instance.CollectAssets();
    }
    #region 服务器交互

    /// <summary>
    /// 向服务器请求VIP数据
    /// </summary>
    public void RequestServerData()
    {
        Dictionary<string, string> dc = new Dictionary<string, string>();
        dc.Add("type", "enter");

        // This replaces the network manager's shared success callback, so the reply to this
        // request runs InitVipData.
        TFNetWorkManager.instance.ResultSuccessEvent = InitVipData;
        StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.vipUrl, dc));
    }

    /// <summary>
    /// 初始化VIP面板显示
    /// </summary>
    public void InitVipData()
    {
        // Parsing must come first, because the block setup below reads hasReceive and
        // lsHasReceiveGift.
        AnalyzeJsData();
        UpdateVipInfo();

        //面板显示
        singleLine.CreateCompleteBlock();
        // The blocks created on the line above are indexed by VIP level here, so they must exist
        // first.
        SetVipItemEvent();

        gameObject.GetComponent<UIPanel>().alpha = 1;
    }



    /// <summary>
    /// 服务器返回数据  hasReceive hasReceiveGift
    /// </summary>
    private void AnalyzeJsData()
    {
        JsonData json = TFNetWorkManager.instance.jsRootData;

        //能否领取
        hasReceive = int.Parse(json["hasReceive"].ToString());

        // Each entry of hasReceiveGift is parsed from a string and appended; for example,
        // ["101","103"] adds 101 and 103.
        int count = json["hasReceiveGift"].Count;
        for (int i = 0; i < count; i++)
        {
            int temp = int.Parse((string)json["hasReceiveGift"][i]);
            lsHasReceiveGift.Add(temp);
        }
    }

    /// <summary>
    /// 更新vip界面显示
    /// </summary>
    public void UpdateVipInfo()
    {
        viplevel = HeroDataManage.GetInstance.playerBasicData.VIPLevel;
        curVipLabel.text = ("VIP" + viplevel);
        // Progress counts recharged diamonds plus the VIPAdd bonus.
        int diamond = HeroDataManage.GetInstance.playerBasicData.rechargeDiamond + HeroDataManage.GetInstance.playerBasicData.VIPAdd;

        // Below level 10, the bar measures against the next level's threshold; at level 10 it uses
        // that level's own entry. For example, level 3 with 150 diamonds and
        // lsVipData[4].buyDiamond of 200 gives "150/200" and a value of 0.75.
        if (viplevel<10)
        {          
            vipSliderLabel.text = diamond + "/" + TFGameManager.instance.mtfGameXmlData.lsVipData[viplevel+1].buyDiamond;
            vipSlider.value = ((float)diamond / TFGameManager.instance.mtfGameXmlData.lsVipData[viplevel+1].buyDiamond);
        }
        else
        {
            vipSliderLabel.text = diamond + "/" + TFGameManager.instance.mtfGameXmlData.lsVipData[viplevel].buyDiamond;
            vipSlider.value = ((float)diamond / TFGameManager.instance.mtfGameXmlData.lsVipData[viplevel].buyDiamond);
        }    
    }

    #endregion

    public void ClickLookPrivilege()
    {
        // The panel is hidden rather than destroyed, so ShowVipPanel can bring it back with its
        // state intact.
        gameObject.SetActive(false);

        // The prefab is loaded on the first click and reused on later clicks.
        if (null == pfbPrivilegePanel)
        {
            pfbPrivilegePanel = TFGameTool.LoadUIObject("PrivilegePanel");
        }
        TFGameTool.InstantiateUIObject(pfbPrivilegePanel, transform.parent);
    }

    public void ShowVipPanel()
    {
        gameObject.SetActive(true);
    }

    #region 界面显示

    public void SetVipItemEvent()
    {
        // Moves the slider to the player's level: with 11 steps each step is 0.1, so level 3 gives
        // 0.3.
        singleLine.slider.value = viplevel * (1f / (singleLine.slider.numberOfSteps - 1));

        // Block i stands for VIP level i, starting at VIP0.
        for (int i = 0; i < singleLine.lsAllBlock.Count; i++)
        {
            UILabel label1 = singleLine.lsAllBlock[i].transform.Find("Top/Label").GetComponent<UILabel>();
            label1.text = ("VIP" + i + "特权奖励");

            UILabel label2 = singleLine.lsAllBlock[i].transform.Find("Bottom/Label").GetComponent<UILabel>();
            label2.text = ("VIP" + i + "每日领奖");

        }

        //特权礼包

        for (int i = 0; i < TFGameManager.instance.lsPrivilegeAward.Count; i++)
        {
            for (int j = 0; j < TFGameManager.instance.lsPrivilegeAward[i].lsVipAward.Count; j++)
            {
                Award award = TFGameManager.instance.lsPrivilegeAward[i].lsVipAward[j];
                // Award j goes to child ItemProp(j+1), so a block needs as many ItemProp children
                // as that level has awards.
                SetImageClickEvent(award, singleLine.lsAllBlock[i].transform.Find("Top/ItemProp" + (j + 1)).gameObject);
            }

            UIButton button = singleLine.lsAllBlock[i].transform.Find("Button1").GetComponent<UIButton>();

            // The award id becomes the button's name, and ClickDrawReward later sends this name as
            // tableId.
            button.gameObject.name = (TFGameManager.instance.lsPrivilegeAward[i].id).ToString();

            UILabel label = button.GetComponentInChildren<UILabel>();

            // Levels above the player's own only offer a route to recharging.
            if (i > viplevel)//提升VIP
            {
                EventDelegate.Add(button.onClick, OpenRecharge);

                label.text = "升级VIP";
            }
            else
            {
                EventDelegate.Add(button.onClick, ClickDrawReward);

                // A level's gift counts as claimed if its id appears anywhere in lsHasReceiveGift,
                // and the loop stops at the first match. An empty list leaves the button enabled.
                int count = lsHasReceiveGift.Count;
                if (count == 0)
                {
                    button.isEnabled = true;
                    label.text = "领取奖励";
                }

                for (int j = 0; j < count; j++)
                {
                    if (TFGameManager.instance.lsPrivilegeAward[i].id == lsHasReceiveGift[j])//只要有这个ID的位置就已经领过了该等级的VIP礼包
                    {
                        button.isEnabled = false;
                        label.text = "已领奖";
                        break;
                    }
                    else
                    {
                        button.isEnabled = true;
                        label.text = "领取奖励";
                    }
                }
            }
        }

        //每日领奖
        for (int i = 0; i < TFGameManager.instance.lsDayAward.Count; i++)
        {

            for (int j = 0; j < TFGameManager.instance.lsDayAward[i].lsVipAward.Count; j++)
            {
                Award award = TFGameManager.instance.lsDayAward[i].lsVipAward[j];
                SetImageClickEvent(award, singleLine.lsAllBlock[i].transform.Find("Bottom/ItemProp" + (j + 1)).gameObject);
            }

            UIButton button = singleLine.lsAllBlock[i].transform.Find("Button2").GetComponent<UIButton>();

            button.gameObject.name = (TFGameManager.instance.lsDayAward[i].id).ToString();

            UILabel label = button.GetComponentInChildren<UILabel>();

            // A daily reward can be claimed only at exactly the player's level; lower levels are
            // disabled outright.
            if (i > viplevel)//提升VIP
            {
                EventDelegate.Add(button.onClick, OpenRecharge);

                label.text = "升级VIP";
            }
            else if(i<viplevel)
            {
                button.isEnabled = false;
                label.text = "不可领取";
            }

           else if (i == viplevel)
            {
                EventDelegate.Add(button.onClick, ClickDrawReward);

                // hasReceive decides whether the current level's daily button is open or shows the
                // come-back-tomorrow label.
                if (hasReceive == 0)
                {
                    label.text = "领取奖励";
                }
                else
                {
                    button.isEnabled = false;
                    label.text = "明日领奖";
                }
            }
        }
    }

    /// <summary>
    /// 设置图标的点击时间
    /// </summary>
    /// <param name="award"></param>
    /// <param name="buttonobj"></param>
    private void SetImageClickEvent(Award award, GameObject buttonobj)
    {
        UIButton button = buttonobj.GetComponent<UIButton>();
        // Every icon opens a prop tip, and the icon's identity travels in its GameObject name.
        EventDelegate.Add(button.onClick, ClickOpenPropTip);

        Transform icon = button.transform.Find("Icon");

        // Type 51 is looked up as hero data and type 61 as debris data; every other type goes
        // through the general prop table. Each branch names the button "propId_propType" and picks
        // the frame sprite from the item's quality.
        if (award.propType != 51 && award.propType != 61)
        {
            PropData data = StoreXMLDataManage.GetInstance.GetXmlTotalData(award.propId, award.propType);

            button.normalSprite = "ground_" + data.propQuality;
            button.gameObject.name = award.propId + "_" + award.propType;
            UILabel label = button.transform.Find("numLabel").GetComponent<UILabel>();
            label.text = award.propCount.ToString();

            LoadTexture.GetInsatnce.FindBundleTexture(data.propItemID, TextureType.Prop, icon.transform);
        }
        else if (award.propType == 51)
        {
            HeroXmlData data = StoreXMLDataManage.GetInstance.GetHeroIdData(award.propId);

            button.normalSprite = "ground_" + data.colorId;
            button.gameObject.name = award.propId + "_" + award.propType;
            UILabel label = button.transform.Find("numLabel").GetComponent<UILabel>();
            label.text = award.propCount.ToString();

            LoadTexture.GetInsatnce.FindBundleTexture(data.headIconID, TextureType.HeroHead, icon.transform);
        }
        else if (award.propType == 61)
        {
            DebrisXmlData data = StoreXMLDataManage.GetInstance.GetChipDebrisCompoundId(award.propId);

            button.normalSprite = "ground_" + data.quality;
            button.gameObject.name = award.propId + "_" + award.propType;
            UILabel label = button.transform.Find("numLabel").GetComponent<UILabel>();
            label.text = award.propCount.ToString();

            LoadTexture.GetInsatnce.FindBundleTexture(data.itemIcon, TextureType.HeroHead, icon.transform);
        }

    }

    private void ClickOpenPropTip()
    {
        UIButton button = UIButton.current;

        // Splits the "propId_propType" name set in SetImageClickEvent; for example, "2001_3" gives
        // id 2001 and type 3.
        string[] strs = button.gameObject.name.Split('_');

        int id = int.Parse(strs[0]);
        int type = int.Parse(strs[1]);

        TWFunctionClass tool = new TWFunctionClass();
        tool.DialogPropGift(transform, button.transform, id, type, true);
    }

    #endregion

    #region 按钮事件

    private void OpenRecharge()
    {
        // Destroying the panel clears instance through OnDestroy, and the recharge panel opens in
        // its place.
        Destroy(gameObject);
        TFMainMenuPanel.instance.OpenRechargePanel();
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    private void ClickDrawReward()
    {
        UIButton button = UIButton.current;
        // The button's name holds the award table id set in SetVipItemEvent.
        string tableid = button.gameObject.name;
        Dictionary<string, string> dc = new Dictionary<string, string>();
        dc.Add("type", "receive");
        dc.Add("tableId", tableid);

        // The lambda captures the clicked button, so the success callback updates that same
        // button.
        TFNetWorkManager.instance.ResultSuccessEvent = () => 
        {
            button.isEnabled = false;
            // Daily and privilege buttons are told apart only by the length of their id name.
            // Fewer than three characters is treated as daily, which also removes button effect 3
            // through MainUpdateOpenModel.
            if (button.name.Length < 3)
            {
                button.GetComponentInChildren<UILabel>().text = "明日领奖";
                MainUpdateOpenModel.Instance.DestoryBtnEffect(3);
            }
            else if (button.name.Length >= 3)
            {
                button.GetComponentInChildren<UILabel>().text = "已领奖";
            }

            // The server's reply is passed on so the granted rewards are shown.
            GeneralTaskDataManage.Instance.ShowReward(TFNetWorkManager.instance.jsRootData);
        };
        StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.vipUrl, dc));
    }

    public void ClickSkillButton()
    {
        UIButton button = UIButton.current;

        // Both skill buttons use hero 10301's data loaded in Start: Button1 opens the tower-skill
        // dialog and Button2 the PK-skill dialog.
        if (button.gameObject.name == "Button1")
        {         
               PropDataManage.GetInstance.SetSkillDialog(transform, button.gameObject, heroXmlData.towerSkill, heroXmlData.attack, 0);      
        }
        else if (button.gameObject.name == "Button2")
        {
            PropDataManage.GetInstance.SetPKSkillDialog(transform, button.gameObject, heroXmlData.heroId,0);
        }
    }

    #endregion
}
