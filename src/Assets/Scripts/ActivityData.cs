/*
 * Holds activity and recruit-draw configuration rows in one lazily created shared instance and
 * fills one activity reward row of the UI from an ActivityElement. Configuration rows are appended
 * through the Save methods and looked up by linear search, where the first match wins.
 * AsinglePropData drives the row setup: it sets the background, icon and count, calls SetBtnState
 * to wire and style the claim button, then replaces the element's target with display text from
 * AchieveTargetDes or the hero name. SetBtnState relies on SetBtnFalse to lock buttons that cannot
 * be pressed.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// 活动数据类
/// </summary>

public class ActivityList
{
    public int activityType;
    public int duration;
    public int hasArrive;
    public string hasReceieve;
    public int receieveStatue = 0;
}

/// <summary>
/// 招募抽奖活动数据结构
/// </summary>
public class RecruitList
{
    public int id;
    public int type;
    public int duration;
    public int hasArrive;
    public string hasReceieve;
    public int receieveStatus = 0;
}

/// <summary>
/// 活动配置数据表
/// </summary>
public class ActivityConfigList
{
    public string desc;
    public string gift;
    public int id;
    public int itemId;
    public string nameOne;
    public string nameTwo;
    public int sort;
    public int type;
    public string target;
}

/// <summary>
/// 招募抽奖活动配置数据表
/// </summary>
public class ActivityRecruitConfigList
{
    public ActivityConfigList activityConfig;
    public int coin;
    public int gainGift;
    public int heroId;
    public int probability;
    public string target;
}

/// <summary>
/// 用于与UI交互的数据结构
/// </summary>
public class ActivityElement
{
    public int sort;
    public string bgName;
    public string target;
    public bool isSprite = false;   //用于控制界面显示的是数字还是图片
    public int activityID;
    public int activityType;
    public int hasArrive;
    /// <summary>
    /// Only SetBtnState reads this, and only for recruit rows (heroid above zero): 1 shows a claim
    /// button, 2 a locked "already claimed" button, and any other value a "go recruit" button.
    /// </summary>
    public int hasGiftState = 0;
    /// <summary>
    /// Targets already claimed; SetBtnState locks the button when one of them equals target,
    /// compared as strings.
    /// </summary>
    public List<string> hasReceieve_List;
}

public class ActivityDataManage
{
    /// <summary>
    /// Created on the first read of Instance and reused after that.
    /// </summary>
    private static ActivityDataManage instance;
    TWFunctionClass functionClass;
    public List<ActivityConfigList> m_ActivityConfigList;               //活动配置数据列表
    public List<ActivityRecruitConfigList> m_ActivityRecruitConfigList; //招募活动配置数据列表

    private ActivityDataManage()
    {
        m_ActivityConfigList = new List<ActivityConfigList>();
        m_ActivityRecruitConfigList = new List<ActivityRecruitConfigList>();
        functionClass = new TWFunctionClass();
    }
    
    public static ActivityDataManage Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ActivityDataManage();
            }
            return instance;
        }
    }
    
    /// <summary>
    /// 加入活动配置数据
    /// </summary>
    public void SaveActivityConfig(ActivityConfigList config)
    {
        // There is no duplicate check, so adding the same id twice keeps both rows and
        // GetActivityConfig keeps returning the first one.
        m_ActivityConfigList.Add(config);
    }
    
    /// <summary>
    /// 加入招募抽奖活动配置数据
    /// </summary>
    public void SaveActivityRecruitConfig(ActivityRecruitConfigList config)
    {
        m_ActivityRecruitConfigList.Add(config);
    }
    
    /// <summary>
    /// Returns the live list, so changes made by callers change the stored configuration.
    /// </summary>
    public List<ActivityConfigList> GetAllActivityConfig
    {
        get { return m_ActivityConfigList; }
    }

    public List<ActivityRecruitConfigList> GetAllActivityRecruitConfig
    {
        get { return m_ActivityRecruitConfigList; }
    }

    /// <summary>
    /// 根据id获取单个活动的配置数据
    /// </summary>
    public ActivityConfigList GetActivityConfig(int type)
    {
        // Compares the argument with each row's id, not its type, and returns the first match, or
        // null when nothing matches or the list is empty.
        for (int i = 0; i < m_ActivityConfigList.Count; i++)
        {
            if (m_ActivityConfigList[i].id == type)
            {
                return m_ActivityConfigList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 根据type和id查出招募抽奖某个配置的数据
    /// </summary>
    public ActivityRecruitConfigList GetActivityRecruitConfig(int type, int id)
    {
        for (int i = 0; i < m_ActivityRecruitConfigList.Count; i++)
        {
            // Both id and type must match; a row whose activityConfig is null throws
            // NullReferenceException here.
            if (m_ActivityRecruitConfigList[i].activityConfig.id == id &&
                m_ActivityRecruitConfigList[i].activityConfig.type == type)
            {
                return m_ActivityRecruitConfigList[i];
            }
        }
        return null;
    }
    
    /// <summary>
    /// 设置单个道具数据
    /// </summary>
    public void AsinglePropData(ActivityElement activity, PropData prop, EventDelegate.Callback equip, EventDelegate.Callback btnevent, Transform root, int heroid)
    {
        // Icons use the prop texture kind by default; prop type IDs 51 and 61 switch to the
        // hero-head kind below.
        TextureType textureType = TextureType.Prop;
        Transform background = root.Find("Background");
        
        // Without a Background child nothing on the row is touched, not even the click handlers.
        if (background == null)
        {
            return;
        }
        
        functionClass.ChangeSprite(background, activity.bgName);
        
        Transform text = root.Find("Texture");
        if (text != null)
        {
            // The icon child is renamed to the prop ID and later passed as the target of the
            // bundle texture load.
            text.name = prop.propID.ToString();
        }
        
        if (prop.propTypeID == 51 || prop.propTypeID == 61)
        {
            textureType = TextureType.HeroHead;
        }
        
        // This runs before activity.target is rewritten, because SetBtnState stores the raw target
        // in the label name and parses it as a number; after the rewrite it could hold text such
        // as "￥6", which int.Parse would reject.
        SetBtnState(activity, root, heroid, btnevent);
        
        if (heroid > 0)
        {
            HeroXmlData data = StoreXMLDataManage.GetInstance.GetHeroIdData(heroid);
            if (data != null)
            {
                activity.target = "招募" + data.heroName;
            }
        }
        else
        {
            // For example, type 2, id 0 and target "6" become "￥6"; type 1 with id 0 gives null,
            // so the shown label is empty.
            activity.target = AchieveTargetDes(activity.activityType, activity.activityID, activity.target, 1);
        }
        
        // isSprite picks which label child shows the target, and in that case the mark child must
        // exist.
        if (activity.isSprite)
        {
            Transform mark = root.Find("mark");
            mark.gameObject.SetActive(true);
            
            //加载数量 
            functionClass.PathChangeLabelText(root, "Value", activity.target);
        }
        else
        {
            functionClass.PathChangeLabelText(root, "LabelValue", activity.target);
        }
        
        //加载道具图片
        LoadTexture.GetInsatnce.FindBundleTexture(prop.propItemID, textureType, text);
        
        //限定显示1个
        functionClass.PathChangeLabelText(root, "Number", "1");
        UIEventTrigger eventTrigger = root.GetComponent<UIEventTrigger>();
        // A click anywhere on the row root calls equip, so the root must carry a UIEventTrigger.
        EventDelegate.Add(eventTrigger.onClick, equip);
    }
     
    /// <summary>
    /// 注册按钮 
    /// </summary>
    public void SetBtnState(ActivityElement activity, Transform root, int heroid, EventDelegate.Callback btnevent)
    {
        // Adds btnevent to the button's click list and stores a value in the label's name, then
        // picks the label text and lock state: recruit rows by hasGiftState, the first-day sign-in
        // row by sort, and other rows by the claimed list and progress. Returns without changes
        // when there is no Button child.
        Transform btn = null;
        bool state = false;
        
        btn = root.Find("Button");

        if (btn == null)
        {
            return;
        }
        UIEventTrigger chargeEventTrigger = btn.GetComponent<UIEventTrigger>();
        
        EventDelegate.Add(chargeEventTrigger.onClick, btnevent);
        Transform btnLabel = btn.Find("Label");
        
        
        //1是签到, 0为第1天
        if (activity.activityID == 0 && activity.activityType == 1)
        {
            btnLabel.name = "0";
        }
        else
        {
            btnLabel.name = activity.target;
        }
        
        if (heroid > 0)
        {
            if (activity.hasGiftState == 1)
            {
                functionClass.ChangeLabelText(btnLabel, "领取");
                // A claimable recruit reward names the label "0" in place of the target.
                btnLabel.name = "0";
            }
            else if (activity.hasGiftState == 2)
            {
                SetBtnFalse(btn.gameObject);
                functionClass.ChangeLabelText(btnLabel, "已领取");
            }
            else
            {
                // The button object itself is renamed, so later Find("Button") calls on this root
                // will not find it.
                btn.name = "RecButton";
                functionClass.ChangeLabelText(btnLabel, "去招募");
            }
            
            return;
        }
        
        if (activity.activityType == 1 && activity.activityID == 0)
        {
            //因为这个东西比较特殊, sort符合条件就会自动领取签到奖励，所以需要判断签到奖励是否已经领取
            if (activity.sort > 0)
            {
                SetBtnFalse(btn.gameObject);
                functionClass.ChangeLabelText(btnLabel, "已领取");
                
            }
            else
            {
                functionClass.ChangeLabelText(btnLabel, "领取");
            }
            
            return;
        }
        
        //判断该等级礼包是否已经领取
        if (activity.hasReceieve_List != null && activity.hasReceieve_List.Count != 0)
        {
            for (int i = 0; i < activity.hasReceieve_List.Count; i++)
            {
                if (activity.hasReceieve_List[i] == activity.target)
                {
                    state = true;
                    break;
                }
            }
        }
        
        if (state)
        {
            SetBtnFalse(btn.gameObject);
            functionClass.ChangeLabelText(btnLabel, "已领取");
        }
        else if (activity.hasArrive < int.Parse(activity.target))
        {
            SetBtnFalse(btn.gameObject);
            functionClass.ChangeLabelText(btnLabel, "领取");
            
        }
        else
        {
            functionClass.ChangeLabelText(btnLabel, "领取");
        }
    }
    
    /// <summary>
    /// 设置按钮不可用 
    /// </summary>
    public void SetBtnFalse(GameObject root)
    {
        // Locks a button by turning off its BoxCollider so it receives no clicks, and swaps its
        // normal and Background sprites to yellow_small. The object needs both BoxCollider and
        // UIButton, otherwise this throws NullReferenceException.
        BoxCollider box = root.GetComponent<BoxCollider>();
        box.enabled = false;
        UIButton btn = root.GetComponent<UIButton>();
        btn.normalSprite = "yellow_small";
        functionClass.PathChangeSprite(root.transform, "Background", "yellow_small");
    }

    //活动任务的描述信息
    public static string AchieveTargetDes(int type, int id, string desc, int desType)
    {
        // Builds the target text: with id 0 the type picks the format, and any other id gives a
        // count. desType 1 uses the compact form, while other values add a space or the RMB
        // suffix. For example, type 3, id 0 and "6" give "￥6" for desType 1 and "6 RMB" otherwise;
        // type 4 returns desc unchanged; id 2 with "10" gives "10次".
        string ret = null;
        if (id == 0)
        {
            switch (type)
            {
                case 1:
                {
                    // The sign-in type with id 0 has no text.
                    ret = null;
                }
                    break;
                case 2:
                case 3:
                {
                    if (desType == 1)
                    {
                        ret = "￥" + desc;
                    }
                    else
                    {
                        ret = desc + " RMB";
                    }
                }
                    break;
                case 4:
                case 5:
                {
                    ret = desc;
                }
                    break;
                default:
                {
                    if (desType == 1)
                    {
                        ret = desc + "次";
                    }
                    else
                    {
                        ret = desc + " 次";
                    }
                }
                    break;
            }
        }
        else
        {
            if (desType == 1)
            {
                ret = desc + "次";
            }
            else
            {
                ret = desc + " 次";
            }
        }
        return ret;
    }
}
