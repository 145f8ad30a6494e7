/*
 * Runs the level-selection panel for one map: a toggle per wave sets the current level, the panel
 * then shows that wave's rewards and the map's star total, and its buttons start a normal or a
 * repeated quick fight. Start hands ClickSelectLevel to the base class as the toggle callback
 * before building the level blocks, so turning on the saved wave's toggle fires the first reward
 * refresh. Both fight paths read the fight card count held by TFMainMenuPanel; when there are no
 * cards they show a tip and open the card panel half a second later. The quick-fight count lives
 * in fightTimes and is shown in the label of the spawned input panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class TFFightLevelPanel : TFCreateLevel {

    public static TFFightLevelPanel instance;
    public UIPanel ClipPanel;
    UIButton curButton;
    public Transform ItemParent;
    public UILabel rewardLabel1;
    public UILabel rewardLabel2;
    public UILabel rewardLabel3;
    public UILabel totalStatNum;
    public UILabel mapName;


    UILabel fightTimesLabel;//连续战斗次数
    private int fightTimes = 0;

    private static GameObject pfbEquipExchangePanel;
    GameObject pfbInputQuickNum;
    GameObject pfbItemReward;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        pfbItemReward = TFGameTool.LoadUIObject("ItemReward");

        // The description list is indexed by the map id, so it needs an entry for every map id the
        // game can hold.
        mapName.text = "[3b2920]" + TFGameManager.instance.mtfGameXmlData.lsDescribe[TFGameManager.instance.currentLevelMapId];
        clickLevelEvent = ClickSelectLevel;

        InitLevelBlock();
        lsLevelToggle[TFGameManager.instance.currentLevelWaveId].value = true;
        // Integer division groups the waves into pages of seven before scaling to the slider's
        // step size; for example, wave 15 gives 15 / 7 = 2, and with 3 steps the value is 2 * (1 /
        // 2) = 1.0.
        singlePage.slider.value = (TFGameManager.instance.currentLevelWaveId / 7) * (1.0f / (singlePage.slider.numberOfSteps - 1));
        fightTimes = 1;
    }

    void OnDestroy()
    {
        instance = null;
        TFGameManager.instance.CollectAssets();
    }

    void ClickSelectLevel()
    {
        UIToggle curToggle = UIToggle.current;
        // The callback also fires when a toggle turns off, so only the toggle being switched on
        // updates the level.
        if (curToggle.value)
        {

            // Every character from index 5 on is parsed as the wave id, so toggle names need a
            // five-character prefix followed only by the number, or int.Parse throws.
            int id = int.Parse(curToggle.name.Substring(5));

            TFGameManager.instance.currentLevelWaveId = id;
            // Each map holds 20 levels, so map 2, wave 3 becomes level id 2 * 20 + 3 = 43.
            TFGameManager.instance.CurrentLevelId = TFGameManager.instance.currentLevelMapId * 20 + TFGameManager.instance.currentLevelWaveId;
            TFGameManager.instance.SetCurrentLevelInfo();
            UpdateRewardData();
        }
    }

    void UpdateRewardData()
    {
        
        //第一第二个奖励

        int num = TFMainMenuPanel.instance.lsLevelRewardData[TFGameManager.instance.currentLevelWaveId].lsVipAward.Count-3;
        string str1 = TFMainMenuPanel.instance.lsLevelRewardData[TFGameManager.instance.currentLevelWaveId].lsVipAward[0].propCount.ToString();
        string str2 = TFMainMenuPanel.instance.lsLevelRewardData[TFGameManager.instance.currentLevelWaveId].lsVipAward[1].propCount.ToString();
        string str3 = TFMainMenuPanel.instance.lsLevelRewardData[TFGameManager.instance.currentLevelWaveId].lsVipAward[2].propCount.ToString();
        rewardLabel1.text = str1;
        // Label 2 shows the third award and label 3 the second.
        rewardLabel2.text = str3;
        rewardLabel3.text = str2;

        //物品奖励
        CleanItemData(num);        
        //总星星数
        int starnum = 0;
        // Adds the stars of level keys 0 to 19 that have saved data; levels without an entry count
        // as zero.
        for (int i = 0; i < 20; i++)
        {
            if (TFMainMenuPanel.instance.dicLevelData.ContainsKey(i))
            {
                starnum += TFMainMenuPanel.instance.dicLevelData[i].starnum;
            }
        }
        // Twenty levels at three stars each give the maximum of 60.
        totalStatNum.text = "(★" + starnum + "/"+20*3+")";
    }

    void CleanItemData(int count)
    {
        // Destroy only takes effect at the end of the frame, so childCount stays the same for the
        // whole loop. Each pass also moves the clip panel back to the origin so the new list
        // starts unscrolled.
        for (int i = 0; i < ItemParent.childCount; i++)
        {
            Destroy(ItemParent.GetChild(i).gameObject);
            ClipPanel.transform.localPosition = Vector3.zero;
            ClipPanel.clipOffset = Vector2.zero;
        }

        for (int i = 0; i < count; i++)
        {
            // Items are spaced 125 units apart along x, so the third item sits at x = 250.
            GameObject itemReward = TFGameTool.InstantiateUIObject(pfbItemReward, ItemParent, new Vector3(i * 125, 0, 0));            
            UIButton button = itemReward.GetComponent<UIButton>();
            UITexture iconTexture = itemReward.transform.Find("Icon").GetComponent<UITexture>();
            UILabel nameLabel = itemReward.transform.Find("nameLabel").GetComponent<UILabel>();
            UISprite backgroundSprite = itemReward.transform.Find("Background").GetComponent<UISprite>();
            UILabel numLabel = itemReward.transform.Find("numLabel").GetComponent<UILabel>();

            // The offset of 3 skips the awards already shown in the three labels.
            Award award = TFMainMenuPanel.instance.lsLevelRewardData[TFGameManager.instance.currentLevelWaveId].lsVipAward[i + 3];
            ConsumingXmlData consumingXmlData = StoreXMLDataManage.GetInstance.GetConsumingXmlData(award.propId);
            LoadTexture.GetInsatnce.FindBundleTexture(consumingXmlData.itemIcon, TextureType.Prop, iconTexture.transform);
            backgroundSprite.spriteName = "ground_" + consumingXmlData.quality;
            string quality = TFWordWithTableClass.GetInstance().GetColorRGB(consumingXmlData.quality);
            nameLabel.text = quality + consumingXmlData.name;
            numLabel.text = award.propCount.ToString();
            // award is declared inside the loop body, so each click handler holds its own award.
            EventDelegate.Add(button.onClick, () =>
            {
                UIButton curbutton = UIButton.current;
                TWFunctionClass TWClass = new TWFunctionClass();
                TWClass.DialogPropGift(transform, curbutton.transform, award.propId, award.propType, true);
            });
        }
    }

    //开始战斗
    public void ClickStartFight()
    {

        //检查玩家有没有战斗令,并且战斗令够不够
        if (TFMainMenuPanel.instance.FightPropCards == null)
        {            
            TFTipPanelManager.GetInstance().OpenSmallTipPanel("战斗令不足");
            // Invoke finds the method by its name string, so renaming OpenFightOrderPanel stops
            // this call from working.
            Invoke("OpenFightOrderPanel", 0.5f);
        }
        else if (TFMainMenuPanel.instance.FightPropCards.propStackCount > 0)
        {
            StartFight();            
        }
        else
        {            
            TFTipPanelManager.GetInstance().OpenSmallTipPanel("战斗令不足");
            Invoke("OpenFightOrderPanel", 0.5f);
        }
    }

    //开始快速战斗
    public void ClickQuitStartFight()
    {
        Debug.Log("快速战斗");

        //有没有30级或VIP4
        if (HeroDataManage.GetInstance.playerBasicData.level >= 30 || HeroDataManage.GetInstance.playerBasicData.VIPLevel >= 4)
        {
            if (TFMainMenuPanel.instance.FightPropCards != null && TFMainMenuPanel.instance.FightPropCards.propStackCount > 0)
            {
                //打开快速战斗面板
                OpenInputQuickFightTimePanel();
            }
            else
            {
                TFTipPanelManager.GetInstance().OpenSmallTipPanel("战斗令不足");
                Invoke("OpenFightOrderPanel", 0.5f);
            }
        }
        else
        {
            TFTipPanelManager.GetInstance().OpenSmallTipPanel("等级达到30级或Vip4开启");
        }
    }

    //打开输入快速战斗次数面板
    void OpenInputQuickFightTimePanel()
    {
        // The prefab is loaded on first use and cached for later openings; a new panel instance is
        // still made each time.
        if (null == pfbInputQuickNum)
        {
            pfbInputQuickNum = TFGameTool.LoadUIObject("InputQuickNum");
        }
        
        GameObject inputQuickPanel = TFGameTool.InstantiateUIObject(pfbInputQuickNum, transform);
        UIButton[] buttons = inputQuickPanel.GetComponentsInChildren<UIButton>();
        fightTimesLabel = inputQuickPanel.transform.Find("numLabel").GetComponent<UILabel>();
        // fightTimes is set to 1 only in Start, so the count chosen last time shows again when the
        // panel is reopened.
        fightTimesLabel.text = fightTimes + "/" + TFMainMenuPanel.instance.FightPropCards.propStackCount;

        //依次给三个按钮添加事件
        foreach (UIButton item in buttons)
        {
            // Every button under the panel gets the same handler, which tells them apart by their
            // GameObject names.
            EventDelegate.Add(item.onClick, SetQuickFightButtonEvent);
        }
    }

    //设置快速战斗的按钮事件
    void SetQuickFightButtonEvent()
    {
        UIButton curButton = UIButton.current;
        string name = curButton.name;

        if (name == "Add")
        {
            // Add stops at the current card count and Reduce stops at 1, so fightTimes stays
            // between 1 and the number of cards.
            if (fightTimes < TFMainMenuPanel.instance.FightPropCards.propStackCount)
            {
                fightTimes++;                
            }
        }
        else if (name == "Reduce")
        {
            if (fightTimes > 1)
            {
                fightTimes--;
            }
        }
        else if (name == "StartQuickFight")
        {
            // The score panel gets map and wave as 1-based numbers, while the game manager stores
            // them 0-based.
            TFScorePanel.selectMapId = TFGameManager.instance.currentLevelMapId + 1;
            TFScorePanel.selectWave = TFGameManager.instance.currentLevelWaveId + 1;
            TFScorePanel.fightTimes = fightTimes;
            TFMainMenuPanel.instance.StartQuickFight();
            // Destroys the button's parent, which works only while the start button is a direct
            // child of the panel root.
            Destroy(curButton.transform.parent.gameObject);
        }

        // Destroy is deferred, so the label is still there to update in the same frame the panel
        // is closed.
        fightTimesLabel.text = fightTimes + "/" + TFMainMenuPanel.instance.FightPropCards.propStackCount;
    }

    void OpenFightOrderPanel()
    {
        GameObject pfbFightOrderPanel = TFGameTool.LoadUIObject("FightOrderPanel");
        TFGameTool.InstantiateUIObject(pfbFightOrderPanel, transform);
    }


    //打开副本选择面板   
    public void ClickOpenWorldMap()
    {
        gameObject.SetActive(false);
        TFMainMenuPanel.instance.OpenWorldMap();
    }


    void StartFight()
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("type", "startBattle");
        // The server receives the level as a 1-based number, so level id 43 is sent as "44".
        dic.Add("monsterWave", (TFGameManager.instance.CurrentLevelId + 1).ToString());        

        // The success callback has to be set before the coroutine starts the request.
        TFNetWorkManager.instance.ResultSuccessEvent = () =>
        {
            LoadTexture.GetInsatnce.DestroyResource();
            TFGameManager.instance.AnalyzeMonsterData(TFNetWorkManager.instance.jsRootData);

            //----------------//
            //播放开始战斗动画//
            //----------------//
            TFMainMenuPanel.instance.FightPropCards.propStackCount -= 1;
            TFMainMenuPanel.instance.UpdateFightCardsCount();
            TFMainMenuPanel.instance.PlayStartFightAnimation();
            Destroy(gameObject);
        };

        StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.levelUrl, dic));
    }

    //打开装备交易和极限挑战以及首杀面板
    public void ClickOpenTopEquipExchange()
    {
        UIButton curButton = UIButton.current;
        // Dispatches on the clicked button's GameObject name, so the scene's button names must
        // match these strings.
        if (curButton.name == "Button1")
        {
            TFTipPanelManager.GetInstance().OpenSmallTipPanel("该功能即将开放!");
        }
        else if (curButton.name == "Button2")
        {
            if (null == pfbEquipExchangePanel)
            {
                pfbEquipExchangePanel = TFGameTool.LoadUIObject("EquipExchangePanel");
            }
            TFGameTool.InstantiateUIObject(pfbEquipExchangePanel);            
            // The panel is hidden, not destroyed, so SetGameActive can show it again.
            gameObject.SetActive(false);
        }
        else if (curButton.name == "Button3")
        {
            MainSceneOperation.Instance.BtnEvent(MainBtnEvent.BtnPointFor, gameObject);
            gameObject.SetActive(false);
            
        }
        
    }

    /// <summary>
    /// Uses the same static prefab cache as Button2, so whichever opens the panel first loads the
    /// prefab for both.
    /// </summary>
    public static void OpenEquipExchangePanel()
    {
        if (null == pfbEquipExchangePanel)
        {
            pfbEquipExchangePanel = TFGameTool.LoadUIObject("EquipExchangePanel");
        }
        TFGameTool.InstantiateUIObject(pfbEquipExchangePanel);       
    }

    public void SetGameActive()
    {
        gameObject.SetActive(true);
    }
}
