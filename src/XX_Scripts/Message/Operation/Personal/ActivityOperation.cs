/*
 * Builds and runs an activity window. OpenMessage parses the server JSON into plain-activity and
 * recruit lists, dropping activity types 4 to 7. LosdAssetSucceed then either hides the panels
 * when both lists are empty, or creates one button per entry, matches each entry to local config
 * to label it and store an ActivityDesc, and shows the description and reward row of the initial
 * selection. Clicking a button reads type and id back from its object name and redraws the panel.
 * Clicking a reward button sends a receive request, and a "1" reply relabels that button and
 * records the claim in the cached list entry. The fields activityID, activityType, targetNum and
 * nowBtnActivity carry the current selection between these steps; activityID 0 means a plain
 * activity and a nonzero id means a recruit entry.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;


public class ActivityOperation : MessageModel
{
    /// <summary>
    /// Prefix text for plain activities, looked up by RewardDesc at index activityType - 1. Index 0
    /// is empty, so type 1 gets no prefix, type 2 gets the second entry, and so on up to type 7.
    /// </summary>
    private List<string> ConfigRewardList = new List<string>
    {
        string.Empty,
        "您今日已充值：",
        "活动期间，您已累计充值：",
        "您今日已消费：",
        "活动期间，您已累计消费：",
        "活动期间，您已累计中级寻宝：",
        "活动期间，您已累计高级寻宝：",
    };

    /// <summary>
    /// Prefix text for recruit entries, also indexed by type - 1. Only types 1 and 2 have a prefix;
    /// any other type makes RewardDesc return null.
    /// </summary>
    private List<string> RecruitConfigRewardList = new List<string>
    {
        "活动期间，您已累计中级招募：",
        "活动期间，您已累计高级招募：",
    };


    private GameObject pfbTarget;
    private GameObject pfbReward;
    private TWFunctionClass functionClass;
    private WindowElementFunction windowfunction;
    /// <summary>
    /// Plain activities from the server, excluding types 4 to 7. UpdateReceieveState changes these
    /// entries in place, so a later SetWindowPanel shows claims already made.
    /// </summary>
    private List<ActivityList> m_ActivityList;
    private List<RecruitList> m_RecruitList;
    private List<ActivityDesc> m_ActivityDesc;
    private List<ActivityConfigList> m_ConfigData;
    private List<ActivityRecruitConfigList> m_RecruitData;
    /// <summary>
    /// Current selection. It stays 0 for plain activities; for recruit entries it holds the recruit
    /// id. It is matched together with activityType against ActivityDesc and the config lists.
    /// </summary>
    private int activityID;
    private int activityType;
    /// <summary>
    /// Left button that is currently highlighted. EventBtnMessage compares it to ignore repeat
    /// clicks, and SetLabelColor uses it to pick the white label.
    /// </summary>
    private GameObject nowClickTarget;
    /// <summary>
    /// Reward button pressed most recently. UpdateReceieveState relabels and disables it when the
    /// server reply arrives.
    /// </summary>
    private GameObject nowBtnActivity;
    /// <summary>
    /// Extra height left by the previous description label. Each SetLabelPosition call moves its
    /// label pair down by this amount and then stores its own overflow for the next call.
    /// </summary>
    private float labelAlignment;
    /// <summary>
    /// Template that ActivityRewardProp clones each time it rebuilds the reward row.
    /// </summary>
    private GameObject itemPanel;
    /// <summary>
    /// hasArrive, state and hasGiftState are copied from the selected entry in SetWindowPanel and
    /// handed to each ActivityElement. Plain entries set state and recruit entries set
    /// hasGiftState; the other field keeps its last value.
    /// </summary>
    private int hasArrive;
    private int state;
    private int hasGiftState;
    /// <summary>
    /// Target number of the pressed reward button, parsed from the name of its child label and sent
    /// with the receive request.
    /// </summary>
    private int targetNum;
    /// <summary>
    /// Start timestamp as a millisecond count; SaveActivityDesc adds whole days to it as 86400000
    /// ms each.
    /// </summary>
    private string startTime;
    /// <summary>
    /// Every labelled left button in creation order. The first one added becomes the initial
    /// highlight.
    /// </summary>
    private List<GameObject> list_MaxBtn;

    private void Awake()
    {
        // Helpers are created here so they exist before OpenMessage drives CreateGrid and SetBtn.
        functionClass = new TWFunctionClass();
        windowfunction = new WindowElementFunction();
    }

    private void LosdAssetSucceed()
    {
        // With nothing to show, both title sprites switch to the "right1" image and the content
        // and title panels are hidden. The method returns before any buttons are built.
        if (m_ActivityList.Count == 0 && m_RecruitList.Count == 0)
        {
            SetRight("Sprite1");
            SetRight("Sprite2");
            Transform obj1 = base.transform.Find("WindowPanel/ClipPanel");
            obj1.gameObject.SetActive(false);
            obj1 = base.transform.Find("WindowPanel/TitilePanel");
            obj1.gameObject.SetActive(false);
            return;
        }

        CreateGrid();
        SetBtnPanelInfo();

        // Only the first plain entry is read before the break. activityID 0 marks the selection as
        // a plain activity.
        for (int j = 0; j < m_ActivityList.Count; j++)
        {
            activityID = 0;
            activityType = m_ActivityList[j].activityType;
            break;
        }

        // When no plain activity set a type, the first recruit entry is selected by both id and
        // type.
        if (activityType == 0)
        {
            for (int k = 0; k < m_RecruitList.Count; k++)
            {
                activityID = m_RecruitList[k].id;
                activityType = m_RecruitList[k].type;
                break;
            }
        }

        // SetWindowPanel needs m_ActivityDesc, which SetBtnPanelInfo filled. SetLabelColor then
        // whitens nowClickTarget, which SetBtn set to the first labelled button.
        SetWindowPanel();
        SetLabelColor();
    }

    /// <summary>
    /// Used only in the empty case: swaps a title sprite to "right1" and resizes it to 34 by 53.
    /// </summary>
    private void SetRight(string path)
    {
        GameObject bac = base.transform.Find("WindowPanel/TitilePanel/" + path).gameObject;
        UISprite sp = bac.GetComponent<UISprite>();
        sp.spriteName = "right1";
        sp.SetDimensions(34, 53);
    }

    /// <summary>
    /// Fresh lists on every open, so buttons, descriptions and config from an earlier OpenMessage
    /// call don't pile up.
    /// </summary>
    private void Init()
    {
        m_ActivityList = new List<ActivityList>();
        m_RecruitList = new List<RecruitList>();
        m_ActivityDesc = new List<ActivityDesc>();
        m_ConfigData = new List<ActivityConfigList>();
        m_RecruitData = new List<ActivityRecruitConfigList>();
        list_MaxBtn = new List<GameObject>();
    }

    /// <summary>
    /// Entry point. The JSON must hold "activityList", "recruitList" and "startTime"; parsing ends
    /// by running LosdAssetSucceed.
    /// </summary>
    public void OpenMessage(JsonData json)
    {
        Init();
        // The reward-row template is captured here, before any rebuild of the reward row.
        itemPanel = base.transform.Find("WindowPanel/ClipPanel/Grid/Panel").gameObject;
        m_ActivityList.Clear();
        m_RecruitList.Clear();
        JsonData acList = json["activityList"];
        for (int j = 0; j < acList.Count; j++)
        {
            // Null entries are skipped.
            if (acList[j] == null)
                continue;
            ActivityList ac = ChangeServerData.GetInstance.JsonActivity(acList[j]);
            // Plain activities of types 4, 5, 6 and 7 are never listed, so they get no button and
            // no description.
            if (ac.activityType != 4 && ac.activityType != 5 && ac.activityType != 6 && ac.activityType != 7)
                m_ActivityList.Add(ac);
        }
        JsonData rtList = json["recruitList"];
        for (int l = 0; l < rtList.Count; l++)
        {
            if (rtList[l] == null)
                continue;
            RecruitList rt = ChangeServerData.GetInstance.JsonRecruitList(rtList[l]);
            m_RecruitList.Add(rt);
        }

        // Stored before LosdAssetSucceed because SaveActivityDesc reads it for every button.
        startTime = json["startTime"].ToString();
        LosdAssetSucceed();
    }


    /// <summary>
    /// Stacks the left buttons from y = 200 downward in steps of 70, plain entries first, then
    /// recruit entries. For example, two plain and one recruit entry land at 200, 130 and 60. The
    /// names "Activity_&lt;type&gt;" and "Activity_&lt;type&gt;_&lt;id&gt;" are what SetBtn looks
    /// up and EventBtnMessage parses.
    /// </summary>
    private void CreateGrid()
    {
        Transform tf1 = base.transform.Find("WindowPanel/TitilePanel/Panelparent/ClipPanel/Gird");
        pfbTarget = Resources.Load("XX_UI/Public_ui/Activity_Btn") as GameObject; ;
        // The reward prefab is loaded here and used later by ActivityRewardProp, so CreateGrid
        // must run before any reward row is drawn.
        pfbReward = Resources.Load("XX_UI/Public_ui/Activity_Reward") as GameObject;
        float posy = 200;
        Vector3 pos = Vector3.zero;
        for (int i = 0; i < m_ActivityList.Count; i++)
        {
            pos = new Vector3(0, posy, 0);
            functionClass.AddObjReturn(tf1, pfbTarget, pos, "Activity_" + m_ActivityList[i].activityType);
            posy -= 70;
        }

        for (int i = 0; i < m_RecruitList.Count; i++)
        {
            pos = new Vector3(0, posy, 0);
            functionClass.AddObjReturn(tf1, pfbTarget, pos, "Activity_" + m_RecruitList[i].type + "_" + m_RecruitList[i].id);
            posy -= 70;
        }
    }

    /// <summary>
    /// Walks the config lists in their own order, so buttons are labelled and descriptions stored
    /// in config order. A list entry with no matching config keeps an unlabelled button that has no
    /// click handler and no description.
    /// </summary>
    private void SetBtnPanelInfo()
    {
        m_ConfigData = ActivityDataManage.Instance.GetAllActivityConfig;
        m_RecruitData = ActivityDataManage.Instance.GetAllActivityRecruitConfig;
        string path = "WindowPanel/TitilePanel/Panelparent/ClipPanel/Gird";
        if (m_ActivityList != null || m_ActivityList.Count > 0)
        {
            for (int i = 0; i < m_ConfigData.Count; i++)
            {
                for (int j = 0; j < m_ActivityList.Count; j++)
                {
                    // A plain activity is matched on type alone; the break keeps one description
                    // per config entry.
                    if (m_ConfigData[i].type == m_ActivityList[j].activityType)
                    {
                        SetBtn(path, m_ConfigData[i].type.ToString(), m_ConfigData[i].nameOne);
                        SaveActivityDesc(m_ConfigData[i], 0, m_ActivityList[j].activityType, m_ActivityList[j].duration, m_ActivityList[j].hasArrive);
                        break;
                    }
                }
            }
        }

        if (m_RecruitList != null || m_RecruitList.Count > 0)
        {
            for (int i = 0; i < m_RecruitData.Count; i++)
            {
                for (int j = 0; j < m_RecruitList.Count; j++)
                {
                    // A recruit entry must match both type and id. The key "type_id" rebuilds the
                    // button name used in CreateGrid.
                    if (m_RecruitData[i].activityConfig.type == m_RecruitList[j].type && m_RecruitData[i].activityConfig.id == m_RecruitList[j].id)
                    {
                        string number = m_RecruitList[j].type + "_" + m_RecruitList[j].id;
                        SetBtn(path, number, m_RecruitData[i].activityConfig.nameOne);
                        SaveActivityDesc(m_RecruitData[i].activityConfig, m_RecruitList[j].id, m_RecruitList[j].type
                            , m_RecruitList[j].duration, m_RecruitList[j].hasArrive);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Prefixes the label with the 8-character colour tag "[3b2920]". SetLabelColor relies on this
    /// by cutting the first 8 characters before re-tagging. The method also hooks the button's
    /// click to EventBtnMessage.
    /// </summary>
    private void SetBtn(string path, string number, string name)
    {
        Transform tf1 = base.transform.Find(path + "/Activity_" + number);
        functionClass.PathChangeLabelText(tf1, "Label", "[3b2920]" + name);
        list_MaxBtn.Add(tf1.gameObject);
        // The first button passed here becomes the initial highlight.
        if (list_MaxBtn.Count == 1)
        {
            nowClickTarget = tf1.gameObject;
        }
        UIEventTrigger eve = tf1.GetComponent<UIEventTrigger>();
        EventDelegate.Add(eve.onClick, EventBtnMessage);
    }

    /// <summary>
    /// End time is start plus days × 86400000 ms; for example, 3 days adds 259200000. The id is 0
    /// for plain activities and the recruit id otherwise; SetWindowPanel later matches on that id
    /// together with type.
    /// </summary>
    private void SaveActivityDesc(ActivityConfigList config, int id, int type, int days, int hasArr)
    {
        ActivityDesc des = new ActivityDesc();
        des.id = id;
        des.startTimee = TimeFunctionClass.TimeDesc(startTime);
        des.endTime = TimeFunctionClass.TimeDesc((long.Parse(startTime) + 86400000L * days).ToString());
        des.content = config.desc;
        des.nameTwo = config.nameTwo;
        des.type = config.type;
        // In C#, concatenating a null prefix from RewardDesc yields just the target text.
        des.rewardDesc = RewardDesc(type, id) + ActivityDataManage.AchieveTargetDes(type, id, hasArr.ToString(), 2);
        m_ActivityDesc.Add(des);
    }
    /// <summary>
    /// An id of 0 picks the plain table; any other id picks the recruit table. Both are indexed by
    /// type - 1. For example, type 3 with id 0 returns the third plain entry, while type 3 with a
    /// recruit id falls off the two-entry table and returns null.
    /// </summary>
    public string RewardDesc(int type, int id)
    {
        if (id == 0)
        {
            for (int i = 0; i < ConfigRewardList.Count; i++)
            {
                if (type - 1 == i)
                {
                    return ConfigRewardList[i];
                }
            }
        }
        else
        {
            for (int i = 0; i < RecruitConfigRewardList.Count; i++)
            {
                if (type - 1 == i)
                {
                    return RecruitConfigRewardList[i];
                }
            }
        }
        return null;
    }

    public void EventBtnMessage()
    {
        // Any open item tooltip is closed before the selection changes.
        if (DialogOperation.Instance != null)
            Destroy(DialogOperation.Instance.gameObject);
        UIEventTrigger eve = UIEventTrigger.current;
        // Clicking the button that is already selected does nothing.
        if (nowClickTarget == eve.gameObject)
        {
            return;
        }
        nowClickTarget = eve.gameObject;
        activityType = 0;
        activityID = 0;
        // The first part of the name (the "Activity" prefix) is skipped, the second is read as the
        // type and the third as the id. A name with only two parts leaves activityID at 0, which
        // selects a plain activity.
        List<string> liststr = functionClass.StrInterceptionCross(eve.name);
        for (int i = 0; i < liststr.Count; i++)
        {
            if (i == 0)
                continue;
            else if (i == 1)
            {
                activityType = int.Parse(liststr[i]);
            }
            else if (i == 2)
            {
                activityID = int.Parse(liststr[i]);
            }
        }
        SetLabelColor();
        SetWindowPanel();
    }

    /// <summary>
    /// Replaces each label's 8-character colour prefix: white for the selected button, dark brown
    /// for the rest. Labels must already carry an 8-character tag, which SetBtn guarantees.
    /// </summary>
    private void SetLabelColor()
    {
        for (int i = 0; i < list_MaxBtn.Count; i++)
        {
            Transform tf1 = list_MaxBtn[i].transform.Find("Label");
            if (tf1 == null)
            {
                continue;
            }
            UILabel lb = tf1.GetComponent<UILabel>();

            if (nowClickTarget == list_MaxBtn[i])
            {
                lb.text = "[ffffff]" + lb.text.Substring(8, lb.text.Length - 8);
            }
            else
            {
                lb.text = "[3b2920]" + lb.text.Substring(8, lb.text.Length - 8);
            }
        }
    }

    /// <summary>
    /// Finds the description by (id, type) and lays out four label pairs at base heights 155, 115,
    /// 75 and 35. labelAlignment is reset to 0 so the first pair is not shifted.
    /// </summary>
    private void SetWindowPanel()
    {
        string path = "WindowPanel/ClipPanel/Desc/";
        for (int i = 0; i < m_ActivityDesc.Count; i++)
        {
            if (activityID == m_ActivityDesc[i].id && activityType == m_ActivityDesc[i].type)
            {
                labelAlignment = 0;
                functionClass.PathChangeLabelText(base.transform, path + "LabelTitle", m_ActivityDesc[i].nameTwo);
                SetLabelPosition(path + "LabelStartTime", m_ActivityDesc[i].startTimee, path + "Label/LabelStartTime", 155);
                SetLabelPosition(path + "LabelEndTime", m_ActivityDesc[i].endTime, path + "Label/LabelEndTime", 115);
                SetLabelPosition(path + "LabelContent", m_ActivityDesc[i].content, path + "Label/LabelContent", 75);
                SetLabelPosition(path + "LabelReward", m_ActivityDesc[i].rewardDesc, path + "Label/LabelReward", 35);
                break;
            }
        }
        string hasReceieve = null;
        // Plain activities take claim data from m_ActivityList and gifts from m_ConfigData. They
        // have no extra gift or hero, so both are passed as 0.
        if (activityID == 0 && m_ActivityList.Count > 0)
        {
            for (int i = 0; i < m_ActivityList.Count; i++)
            {
                if (activityType == m_ActivityList[i].activityType)
                {
                    hasReceieve = m_ActivityList[i].hasReceieve;
                    hasArrive = m_ActivityList[i].hasArrive;
                    state = m_ActivityList[i].receieveStatue;
                    break;
                }
            }
            for (int i = 0; i < m_ConfigData.Count; i++)
            {
                if (m_ConfigData[i].type == activityType)
                {
                    ActivityRewardProp(m_ConfigData[i].gift, m_ConfigData[i].target, hasReceieve
                        , 0, 0);
                    break;
                }
            }
        }
        else
        {
            // With no recruit entries, the method returns here and the previous reward row stays
            // in place.
            if (m_RecruitList == null || m_RecruitList.Count == 0)
            {
                return;
            }

            for (int i = 0; i < m_RecruitList.Count; i++)
            {
                if (activityID == m_RecruitList[i].id && activityType == m_RecruitList[i].type)
                {
                    hasReceieve = m_RecruitList[i].hasReceieve;
                    hasArrive = m_RecruitList[i].hasArrive;
                    hasGiftState = m_RecruitList[i].receieveStatus;
                    break;
                }
            }
            for (int i = 0; i < m_RecruitData.Count; i++)
            {
                if (activityID == m_RecruitData[i].activityConfig.id && activityType == m_RecruitData[i].activityConfig.type)
                {
                    // Recruit configs also pass an extra gift id and a hero id, which
                    // ActivityRewardProp puts first in the row.
                    ActivityRewardProp(m_RecruitData[i].activityConfig.gift, m_RecruitData[i].target, hasReceieve
                        , m_RecruitData[i].gainGift, m_RecruitData[i].heroId);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the reward row. It destroys the previous "ItemPanel" clone and clones the template
    /// under the same parent, then pairs colon-separated gift ids with colon-separated targets by
    /// position.
    /// </summary>
    private void ActivityRewardProp(string gift, string target, string hasReceieve, int gainGift, int heroid)
    {
        List<string> gi = new List<string>();
        List<string> ta = new List<string>();
        gi.Clear();
        ta.Clear();
        Transform panel = base.transform.Find("WindowPanel/ClipPanel/Grid/ItemPanel");
        if (panel != null)
        {
            Destroy(panel.gameObject);
        }
        panel = null;
        panel = functionClass.AddObjReturn(itemPanel.transform.parent, itemPanel, Vector3.zero, "ItemPanel").transform;

        // An extra gift goes first with an empty target, shifting the config gifts right by one.
        // For example, gainGift 501, gift "10:20" and target "1:5" give gifts [501, 10, 20] paired
        // with targets ["", 1, 5].
        if (gainGift > 0)
        {
            gi.Add(gainGift.ToString());
            ta.Add(string.Empty);
            List<string> listStr = TWFunctionClass.StrInterception(gift, ':');
            for (int i = 0; i < listStr.Count; i++)
            {
                gi.Add(listStr[i]);
            }
            listStr = TWFunctionClass.StrInterception(target, ':');
            for (int i = 0; i < listStr.Count; i++)
            {
                ta.Add(listStr[i]);
            }
        }
        else
        {
            gi = TWFunctionClass.StrInterception(gift, ':');
            ta = TWFunctionClass.StrInterception(target, ':');
        }
        float i_X = 0;
        // Only equal indexes pair up, so the number of items is the smaller of the two list
        // lengths. Items are placed 135 units apart.
        for (int i = 0; i < gi.Count; i++)
        {
            for (int j = 0; j < ta.Count; j++)
            {
                if (i == j)
                {
                    Vector3 pos = new Vector3(i_X, 0, 0);
                    GameObject Reward = functionClass.AddObjReturn(panel.transform, pfbReward, pos, "item_" + i);
                    i_X += 135;
                    PropData prop = StoreXMLDataManage.GetInstance.GetXmlTotalData(int.Parse(gi[i]), 21);
                    ActivityElement data = Element(heroid, prop.propQuality, ta[j]);
                    data.hasReceieve_List = new List<string>();
                    // Targets already claimed are stored as a comma-separated list; the matching
                    // append happens in UpdateReceieveState.
                    data.hasReceieve_List = TWFunctionClass.StrInterception(hasReceieve, ',');
                    data.hasArrive = hasArrive;
                    ActivityDataManage.Instance.AsinglePropData(data, prop, OnClickEquip, BtnClick, Reward.transform, heroid);
                    // The hero id goes only to the first item drawn.
                    heroid = 0;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The background sprite "ground_&lt;colorid&gt;" comes from the prop quality. The element also
    /// copies the current selection and claim fields. isSprite is true only when activityID is 0
    /// and the type is 4 or 5.
    /// </summary>
    public ActivityElement Element(int heroid, int quality, string target)
    {
        ActivityElement data = new ActivityElement();
        int colorid = TFWordWithTableClass.GetInstance().GetColorID(quality);
        data.target = target;
        data.bgName = "ground_" + colorid;
        data.sort = state;
        data.activityID = activityID;
        data.activityType = activityType;
        data.hasGiftState = hasGiftState;
        if (activityID == 0 && (activityType == 4 || activityType == 5))
        {
            data.isSprite = true;
        }
        else
        {
            data.isSprite = false;
        }
        return data;
    }

    /// <summary>
    /// The clicked item's child UITexture is named with the prop id. The tooltip opens at the
    /// clicked object; nothing opens if the lookup finds no prop.
    /// </summary>
    public void OnClickEquip()
    {
        UIEventTrigger eve = UIEventTrigger.current;
        UITexture tex = eve.gameObject.GetComponentInChildren<UITexture>();
        if (tex != null)
        {
            PropData tempProp = StoreXMLDataManage.GetInstance.GetXmlTotalData(int.Parse(tex.name), 21);
            if (tempProp == null)
            {
                return;
            }
            TFDataCalculate cal = new TFDataCalculate();
            DialogOperation tooltip = windowfunction.DialogWindow(base.transform, eve.transform);
            PropType typedata = PropDataManage.GetInstance.PropTypeBack(tempProp.propTypeID);
            string str = cal.PropIntroduce(typedata, tempProp);
            tooltip.SetAnchorHeight(false, false, 13, str);
            tooltip.SetPosition(eve.transform);
        }
    }


    public void BtnClick()
    {
        UIEventTrigger eve = UIEventTrigger.current;
        nowBtnActivity = eve.gameObject;
        // "RecButton" opens the main recruit screen and closes this window instead of claiming
        // anything.
        if (nowBtnActivity.name == "RecButton")
        {
            MainSceneOperation.Instance.BtnEvent(MainBtnEvent.BtnRecrute, this.gameObject);
            CloseWindow(this.gameObject);
            return;
        }
        UILabel lb = nowBtnActivity.GetComponentInChildren<UILabel>();
        // The target number is the object name of the button's child label, so that name must be
        // numeric.
        targetNum = int.Parse(lb.name);
        // activityID 0 sends the plain receive request; any other value sends the recruit-hero
        // request.
        if (activityID == 0)
        {
            RequestConfig();
        }
        else
        {
            RequestRecruitConfig();
        }
    }

    /// <summary>
    /// Moves a value label and its title label to posy, then down by the overflow left by the
    /// previous label. It then stores this label's overflow (height - fontSize - 8) for the next
    /// call. For example, a label 60 high with font size 20 leaves 32, so the next pair sits 32
    /// below its base height.
    /// </summary>
    private void SetLabelPosition(string path, string str, string titlePath, float posy)
    {
        Transform tf1 = base.transform.Find(path);
        tf1.localPosition = new Vector3(tf1.localPosition.x, posy, tf1.localPosition.z);
        Transform tf2 = base.transform.Find("WindowPanel/ClipPanel/Desc/mark");
        // The mark is hidden on every call. It is shown again only beside the reward label (posy
        // 35) for types 4 and 5, placed 10 to the right of the label's end and 10 lower.
        tf2.gameObject.SetActive(false);

        Transform tf3 = base.transform.Find(titlePath);
        tf3.localPosition = new Vector3(tf3.localPosition.x, posy, tf3.localPosition.z);

        Vector3 temp = new Vector3(tf3.localPosition.x, tf3.localPosition.y - labelAlignment, tf3.localPosition.z);
        tf3.localPosition = temp;
        temp = new Vector3(tf1.localPosition.x, tf1.localPosition.y - labelAlignment, tf1.localPosition.z);
        tf1.localPosition = temp;

        UILabel lb = tf1.gameObject.GetComponent<UILabel>();
        lb.text = str;
        labelAlignment = lb.height - lb.fontSize - 8;
        if (tf1 != null)
        {
            if (activityType == 4 || activityType == 5)
            {
                if (posy == 35)
                {
                    Vector3 pos = new Vector3(lb.width + temp.x + 10, temp.y - 10, temp.z);
                    tf2.transform.localPosition = pos;
                    tf2.gameObject.SetActive(true);
                }
            }
        }
    }

    public void FixedBtnMessage()
    {
        UIButton btn = UIButton.current;
        switch (btn.name)
        {
            case "CloseButton":
                CloseWindow(this.gameObject);
                break;
        }
    }

    public override void HandOutMesssage(JsonData json, RequestMessageType mesgtype)
    {
        base.HandOutMesssage(json, mesgtype);
        string result = json["result"].ToString();
        if (result == "1")
        {
            switch (mesgtype)
            {
                // Both receive replies are handled the same way: the rewards are applied, then the
                // cached claim state is updated.
                case RequestMessageType.ACTIVITY_RECEIEVE:
                    GeneralTaskDataManage.Instance.ActivityRewardData(json, PropType.boxtype);
                    UpdateReceieveState();
                    break;
                case RequestMessageType.ACTIVITY_RECEIEVEHERO:
                    GeneralTaskDataManage.Instance.ActivityRewardData(json, PropType.boxtype);
                    UpdateReceieveState();
                    break;
            }
        }
    }

    public void RequestConfig()
    {
        // For plain activities activityID is 0, so the posted id becomes the activity type.
        int id = activityID;
        if (id == 0)
        {
            id = activityType;
        }
        string str = "?type=receive&id=" + activityType + "&targetNum=" + targetNum;
        string url = TFJSONDataType.GetInstance.RequestPath("activity/operator.do;", str);
        Dictionary<string, string> prms = new Dictionary<string, string>();
        prms.Add("type", "receive");
        prms.Add("id", id.ToString());
        prms.Add("targetNum", targetNum.ToString());
        StartCoroutine(WWWHeadquartersMsg(prms, url, RequestMessageType.ACTIVITY_RECEIEVE));
    }

    /// <summary>
    /// Posts the recruit type and target number. The reply comes back as ACTIVITY_RECEIEVE and so
    /// goes through the same handler branch.
    /// </summary>
    public void RequestRecruitConfig()
    {
        string str = "?type=receiveHeroReward&recruitType=" + activityType + "&targetNum=" + targetNum;
        string url = TFJSONDataType.GetInstance.RequestPath("activity/operator.do;", str);
        Dictionary<string, string> prms = new Dictionary<string, string>();
        prms.Add("type", "receiveHeroReward");
        prms.Add("recruitType", activityType.ToString());
        prms.Add("targetNum", targetNum.ToString());
        StartCoroutine(WWWHeadquartersMsg(prms, url, RequestMessageType.ACTIVITY_RECEIEVE));
    }

    /// <summary>
    /// Marks the pressed reward button as claimed and disables it through SetBtnFalse. It then
    /// updates the cached entry so a later SetWindowPanel rebuild shows the claim.
    /// </summary>
    private void UpdateReceieveState()
    {
        UILabel lb = nowBtnActivity.GetComponentInChildren<UILabel>();
        functionClass.ChangeLabelText(lb, "已领取");
        ActivityDataManage.Instance.SetBtnFalse(nowBtnActivity);

        if (activityID > 0)
        {
            for (int i = 0; i < m_RecruitList.Count; i++)
            {
                // Target 0 with status 1 is a one-off reward; its status moves to 2.
                if (m_RecruitList[i].type == activityType && targetNum == 0 && m_RecruitList[i].receieveStatus == 1)
                {
                    RecruitList rtl = m_RecruitList[i];
                    rtl.receieveStatus = 2;
                    break;
                }
                else if (targetNum > 0 && m_RecruitList[i].type == activityType && m_RecruitList[i].id == activityID)
                {
                    if (m_RecruitList[i].hasReceieve != null)
                    {
                        RecruitList rtl = m_RecruitList[i];
                        rtl.hasReceieve += ("," + targetNum);
                    }
                    else
                    {
                        m_RecruitList[i].hasReceieve += targetNum;
                    }
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < m_ActivityList.Count; i++)
            {
                // Plain type 1 is tracked by receieveStatue rather than by a target list.
                if (activityType == 1 && m_ActivityList[i].activityType == activityType)
                {
                    ActivityList ac = m_ActivityList[i];
                    ac.receieveStatue = 2;
                    break;
                }
                if (m_ActivityList[i].activityType == activityType)
                {
                    if (m_ActivityList[i].hasReceieve != null)
                    {
                        ActivityList ac = m_ActivityList[i];
                        ac.hasReceieve += ("," + targetNum);
                    }
                    else
                    {
                        m_ActivityList[i].hasReceieve += targetNum;
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// One record per labelled button, keyed by id and type, with start and end already formatted
    /// for display.
    /// </summary>
    public class ActivityDesc
    {
        public int id;
        public int type;
        public string startTimee;
        public string endTime;
        public string rewardDesc;
        public string content;
        public string nameTwo;
    }
}
