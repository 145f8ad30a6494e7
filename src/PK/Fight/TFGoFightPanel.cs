/*
 * Lets the player pick up to nine owned heroes for the PK lineup and sends that choice to the
 * server. Start copies the owned heroes and sorts them by pkPower from high to low. It then copies
 * the current lineup from TFPKManager, builds one page block per hero and wires each block's
 * toggle to SelectFightHero. Block i always shows lsAllHero[i], and the toggle, button and hero
 * lists share that index. Toggle changes keep lsSelectHero, the summed power and the count label
 * in step. Confirming posts the chosen server IDs and, on success, hands the list back to
 * TFPKManager.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 出战面板
/// </summary>
public class TFGoFightPanel : TFDestroySelf
{
    #region 字段

    /// <summary>
    /// 当前战力值
    /// </summary>
    private float fightValue;
    /// <summary>
    /// Setting the total also refreshes the label. Clamping between 0 and the value itself only
    /// lifts a negative total to 0, e.g. -5 becomes 0 while 120 stays 120.
    /// </summary>
    private float FightValue
    {
        set
        {
            fightValue = value;
            fightValue = Mathf.Clamp(fightValue, 0, value);
            fightValueLabel.text = fightValue.ToString();
        }
        get { return fightValue; }
    }

    /// <summary>
    /// 当前出战战力值
    /// </summary>
    [SerializeField]
    private UILabel fightValueLabel;

    /// <summary>
    /// 出战英雄数量
    /// </summary>
    [SerializeField]
    private UILabel fightHeroNumLabel;

    /// <summary>
    /// 所有英雄分页
    /// </summary>
    public TFpageMultiLine multiPage;

    /// <summary>
    /// 选择的英雄集合
    /// </summary>
    List<HeroData> lsSelectHero = new List<HeroData>();

    /// <summary>
    /// 所有的英雄集合
    /// </summary>
    List<HeroData> lsAllHero = new List<HeroData>();

    /// <summary>
    /// 英雄选框的按钮组
    /// </summary>
    List<UIButton> lsCheckHeroButton = new List<UIButton>();

    /// <summary>
    /// 英雄选框的复选框组
    /// </summary>
    List<UIToggle> lsCheckHeroToggle = new List<UIToggle>();

    /// <summary>
    /// 出战按钮
    /// </summary>
    [SerializeField]
    private UIButton sureSelectButton;
    #endregion

    #region 方法
    /// <summary>
    /// Sorting must run before the blocks are built, since SetHeroInfo fills block i from
    /// lsAllHero[i] and checks it when its serverID is in lsSelectHero.
    /// </summary>
    private void Start()
    {
        SortFightHero();
        InitBlockHero();
    }

    /// <summary>
    /// Destroys this panel, brings the PK fight panel back and sets its label depth to 10.
    /// </summary>
    public void ClosePanel()
    {
        DestorySelf();
        TFPKManager.instance.SetPKFightPanelActive(true);
        PKFightOperation.Instance.SetLabelDepth(10);
    }

    /// <summary>
    /// 对战力值排序
    /// </summary>
    private void SortFightHero()
    {
        // The page gets one block per owned hero; heroes are copied into a new list, so sorting
        // leaves the game manager's list order as it was.
        multiPage.total = TFGameManager.instance.lsAllOwnHero.Count;
        for (int i = 0; i < multiPage.total; i++)
        {
            lsAllHero.Add(TFGameManager.instance.lsAllOwnHero[i]);
        }
        int max = 0;
        // Selection sort, highest pkPower first: each pass swaps the strongest remaining hero into
        // slot i, so powers 30, 80, 50 become 80, 50, 30. Heroes with equal power may change
        // places.
        for (int i = 0; i < lsAllHero.Count - 1; i++)
        {
            max = i;
            for (int j = i + 1; j < lsAllHero.Count; j++)
            {
                if (lsAllHero[j].pkPower > lsAllHero[max].pkPower)
                {
                    max = j;
                }
            }
            HeroData temp = lsAllHero[max];
            lsAllHero[max] = lsAllHero[i];
            lsAllHero[i] = temp;
        }
        // Starts from the lineup already stored in TFPKManager, so reopening the panel shows the
        // earlier choice.
        int num = TFPKManager.instance.lsSelectHero.Count;
        for (int i = 0; i < num; i++)
        {
            lsSelectHero.Add(TFPKManager.instance.lsSelectHero[i]);
        }
    }

    /// <summary>
    /// 初始化英雄列表
    /// </summary>
    private void InitBlockHero()
    {
        // Blocks must exist before their components are gathered; each list gets one entry per
        // hero, in block order.
        multiPage.CreateCompleteBlock();
        for (int i = 0; i < multiPage.total; i++)
        {
            UIButton heroicon = multiPage.lsAllBlock[i].GetComponent<UIButton>();
            lsCheckHeroButton.Add(heroicon);
            UIToggle uitoggle = multiPage.lsAllBlock[i].GetComponent<UIToggle>();
            EventDelegate.Add(uitoggle.onChange, SelectFightHero);
            lsCheckHeroToggle.Add(uitoggle);
        }
        SetHeroInfo();
    }

    
    private void SelectFightHero()
    {
        // The block index is read from the toggle's name after its first five characters and picks
        // the hero at the same position in lsAllHero.
        UIToggle leserbutton = UIToggle.current;
        int index = int.Parse(leserbutton.name.Substring(5));
        GameObject leservalue = leserbutton.transform.Find("Fight").gameObject;
        if (leserbutton.value)
        {
            // Checking adds the hero only while fewer than nine are chosen and only if it is not
            // already in the list; the Fight marker is shown either way.
            if (lsSelectHero.Count < 9 && !lsSelectHero.Contains(lsAllHero[index]))
            {
                lsSelectHero.Add(lsAllHero[index]);
                FightValue += lsAllHero[index].pkPower;
                if (!sureSelectButton.isEnabled) { sureSelectButton.isEnabled = true; }
            }
            leservalue.SetActive(true);
        }
        else
        {
            // Unchecking removes the hero and subtracts its power; removing the last hero disables
            // the confirm button.
            if (lsSelectHero.Count > 0 && lsSelectHero.Contains(lsAllHero[index]))
            {
                lsSelectHero.Remove(lsAllHero[index]);
                FightValue -= lsAllHero[index].pkPower;
                if (lsSelectHero.Count == 0) { sureSelectButton.isEnabled = false; }
            }
            leservalue.SetActive(false);
        }
        // Refreshes the count, e.g. 4/9, then locks or unlocks the unchecked blocks.
        fightHeroNumLabel.text = lsSelectHero.Count + @"/9";
        SettEnableSelectButton();
    }

    /// <summary>
    /// At nine heroes every unchecked block's button is disabled so a tenth cannot be picked; below
    /// nine they are enabled again. Checked blocks are left as they are in both cases.
    /// </summary>
    private void SettEnableSelectButton()
    {
        if (lsSelectHero.Count == 9)
        {
            for (int i = 0; i < multiPage.total; i++)
            {
                if (!lsCheckHeroToggle[i].value)
                {
                    lsCheckHeroButton[i].isEnabled = false;
                }
            }
        }
        else
        {
            for (int i = 0; i < multiPage.total; i++)
            {
                if (!lsCheckHeroToggle[i].value)
                {
                    lsCheckHeroButton[i].isEnabled = true;
                }
            }
        }
    }

    /// <summary>
    /// 设置英雄信息
    /// </summary>
    private void SetHeroInfo()
    {
        for (int i = 0; i < multiPage.total; i++)
        {
            Transform blockhero = multiPage.lsAllBlock[i].transform;
            HeroData herodata = lsAllHero[i];
            UISprite skillsrpite = blockhero.Find("Skill/icon").GetComponent<UISprite>();
            if (herodata.pkSkillId1 > 0)
            {
                // Skill IDs start at 1 while the list starts at 0, so ID 3 reads entry 2; an ID of
                // 0 or less leaves the icon unchanged.
                skillsrpite.spriteName = TFGameManager.instance.mtfGameXmlData.lsPKSkillData[herodata.pkSkillId1 - 1].skillIcon.ToString();
            }

            UILabel nameLabel = blockhero.Find("nameLabel").GetComponent<UILabel>();
            nameLabel.text = TFWordWithTableClass.GetInstance().GetColorRGB(herodata.color) + herodata.heroName;
            UILabel jobLabel = blockhero.Find("jobLabel").GetComponent<UILabel>();
            string jobstr = string.Empty;
            // Levels 1 to 4 map to four rank titles; any other level leaves the job label empty.
            if(herodata.vocationLevel == 1){jobstr = "初级魔导士";}
            else if(herodata.vocationLevel == 2){jobstr = "中级魔导士";}
            else if (herodata.vocationLevel == 3) { jobstr = "高级魔导士"; }
            else if (herodata.vocationLevel == 4) { jobstr = "顶级魔导士"; }
            jobLabel.text = jobstr;
            UILabel infolabel = blockhero.Find("infoLabel").GetComponent<UILabel>();
            // Shown power adds the soul bonus to pkPower and drops the fraction, e.g. 120.6 + 10
            // shows 130. Each stat shows base plus equipment value inside an orange colour span.
            int pk = (int)(herodata.pkPower + PKDataManage.Instance.PKSoulValue());
            infolabel.text = "攻击:[ffa500]" + (herodata.atk + herodata.eqAtkValue) +
                             "[-]\n攻速:[ffa500]" + (herodata.atkSpeed + herodata.eqAtkSpeedValue) +
                             "[-]\n范围:[ffa500]" + (herodata.range + herodata.eqRangValue) +
                             "[-]\n血量:[ffa500]" + (herodata.Hp + herodata.eqHpValue) +
                             "[-]\n战力:[ffa500]" + pk;

            // Heroes already in the lineup are matched by serverID, their toggles checked and
            // their power added to the starting total.
            for (int j = 0; j < lsSelectHero.Count; j++)
            {
                if (herodata.serverID == lsSelectHero[j].serverID)//英雄Id
                {
                    lsCheckHeroToggle[i].value = true;
                    FightValue += lsSelectHero[j].pkPower;
                    break;
                }
            }
        }
        //如果一开始没有已出战的英雄  是否可以出战为false
        if (TFPKManager.instance.lsSelectHero.Count == 0) { sureSelectButton.isEnabled = false; }
    }


    
    /// <summary>
    /// 点击底部按钮
    /// </summary>
    public void ClickBottomButton()
    {
        UIButton bottom = UIButton.current;
        // The pressed button is told apart by its object name.
        if (bottom.name == "AutoSelect") {   AutoSelectHero(); }
        else if(bottom.name == "Sure") { SurePKFightHero(); }
    }

    /// <summary>
    /// 自动选择
    /// </summary>
    private void AutoSelectHero()
    {
        // Clears every toggle first, then checks the first nine blocks, or all of them if there
        // are fewer. Because the list is sorted, this picks the strongest heroes. The lineup
        // itself updates through the onChange handler on each toggle.
        for (int i = 0; i < multiPage.total; i++)
        {
            lsCheckHeroToggle[i].value = false;
        }
        int num = multiPage.total >= 9 ? 9 : multiPage.total;
        for (int i = 0; i < num; i++)
        {
            lsCheckHeroToggle[i].value = true;
        }
    }

    /// <summary>
    /// 确认选择
    /// </summary>
    private void SurePKFightHero()
    {
        int num = lsSelectHero.Count;
        string strheroui = string.Empty;
        // Joins server IDs with commas and no trailing comma, e.g. 12, 7, 30 become 12,7,30.
        for (int i = 0; i < num; i++)
        {
            if (i < num - 1)
            {
                strheroui += lsSelectHero[i].serverID + ",";
            }
            else
            {
                strheroui += lsSelectHero[i].serverID;
            }
        }
        Dictionary<string, string> post = new Dictionary<string, string>() {
            { "value", strheroui },
            { "type", "update"},
        };

        // The success callback is set before the post starts so it is ready when the reply
        // arrives. It closes this panel, shows the fight panel and replaces the manager's lineup
        // with this list.
        TFNetWorkManager.instance.ResultSuccessEvent = () =>
        {
            Destroy(gameObject);
            // 刷新布阵
            TFPKManager.instance.SetPKFightPanelActive(true);
            TFPKManager.instance.lsSelectHero = lsSelectHero;
        };
        StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.goFightUrl, post));
    }
    #endregion
}
