/*
 * Runs the arena panel. InitData takes the server's arena entry JSON, clears the shared rank and
 * record lists, and fills labels for the win streak, current rank, top three and reward boxes. It
 * then builds the challenge rows and the battle-report rows, and starts a cooldown countdown when
 * one is running. Panel buttons either act locally or send a request to the arena or soul endpoint
 * through WWWHeadquartersMsg, tagged with a RequestMessageType. HandOutMesssage receives each
 * reply and acts only when its result is "1", switching on that tag. Remaining attempts, the
 * cooldown flag and the reward state live in fields that these handlers share.
 */
using LitJson;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 竞技场面板控制
/// </summary>
public class PKFightOperation : MessageModel
{
    /// <summary>
    /// Set in Awake and set back to null only by the back button in FixedBtnEvent. OnDestroy does
    /// not clear it.
    /// </summary>
    public static PKFightOperation Instance;
    
    /// <summary>
    /// 排行榜item父类
    /// </summary>
    private Transform rankParent;
    /// <summary>
    /// item预设体
    /// </summary>
    private GameObject prefabItem;
    /// <summary>
    /// 战斗详情预设体
    /// </summary>
    private GameObject prefabFight;
    /// <summary>
    /// 常用方法基类
    /// </summary>
    private TWFunctionClass functionClass;
    /// <summary>
    /// item队列
    /// </summary>
    private List<Transform> item_List;
    /// <summary>
    /// 竞技场奖励模型面板
    /// </summary>
    private GameObject pkRewardDialog;
    /// <summary>
    /// 竞技场面板
    /// </summary>
    public GameObject targetWindow;
    /// <summary>
    /// 刷新数据模型队列
    /// </summary>
    private List<PKRankList> rankList;
    /// <summary>
    /// 竞技场奖励数据列表
    /// </summary>
    private List<PKFightXmlData> pkRewardList;
    /// <summary>
    /// 小窗口基类
    /// </summary>
    private WindowElementFunction windowfunction;

    /// <summary>
    /// 竞技场次数上限
    /// </summary>
    private int maxNumber;
    /// <summary>
    /// 当前排名
    /// </summary>
    public int realTimeRank;
    /// <summary>
    /// 战报数据队列
    /// </summary>
    private List<RecordData> m_RecordList;
    /// <summary>
    /// 转接时间基类控件
    /// </summary>
    private SpeedUpTime timeUpdateScr;
    /// <summary>
    /// 转接时间控件
    /// </summary>
    private Transform speedUpTarget;
    /// <summary>
    /// 剩余挑战次数
    /// </summary>
    private int leftTime;
    /// <summary>
    /// vip额外挑战次数
    /// </summary>
    private int hasAddTime;
    /// <summary>
    /// vip表操作
    /// </summary>
    private VIPLimitXMLDdata vipLimitXml;
    /// <summary>
    /// 是否在冷却时间
    /// </summary>
    private bool isCool;
    /// <summary>
    /// 宝箱奖励状态
    /// </summary>
    private string rewardState;
    /// <summary>
    /// 个人宝箱奖励表
    /// </summary>
    private int myRewardId;
    /// <summary>
    /// 战斗类型
    /// </summary>
    private int fightType;
    /// <summary>
    /// 战报item队列
    /// </summary>
    private List<GameObject> recordObjList =new List<GameObject>(); 

    /// <summary>
    /// 战报预设体
    /// </summary>
    private GameObject prefabRecord;
    private void Awake()
    {
        Instance = this; 
    }
    void OnDestroy()
    {
        // Removes the timer callback that InitData adds. timeUpdateScr is assigned only when the
        // panel opened during a cooldown, so the null check covers panels opened without one.
        if(timeUpdateScr != null && timeUpdateScr.timeLimitEvent != null)
        {
            timeUpdateScr.timeLimitEvent -= PKFightSpeed;
        }
    }
    /// <summary>
    /// 初始化数据
    /// </summary>
    private void Init()
    {
        // Prefabs are loaded on each InitData call. AddObjReturn later instantiates PKItem for
        // challenge rows, Record for report rows and FightDialog for the challenge prompt.
        prefabItem = Resources.Load("XX_UI/PKModel/PKItem") as GameObject;
        prefabRecord = Resources.Load("XX_UI/PKModel/Record") as GameObject;
        prefabFight = Resources.Load("XX_UI/PKModel/FightDialog") as GameObject;
        item_List = new List<Transform>();
        rankList = new List<PKRankList>();
        windowfunction = new WindowElementFunction();
        m_RecordList = new List<RecordData>();
        recordObjList = new List<GameObject>();
        rankParent = transform.Find("TargetWindow/Parent/ClipPanel/Gird");
        // These singleton lists are cleared because InitData and CreateGrid only append to them.
        // Without this, reopening the panel would show the old entries again next to the new ones.
        PkServerData.Instance.m_RankList.Clear();
        PKDataManage.Instance.m_RecordData_List.Clear();
        PkServerData.Instance.m_ThreeRankList.Clear();
        pkRewardList = new List<PKFightXmlData>();
        functionClass = new TWFunctionClass();
        vipLimitXml = StoreXMLDataManage.GetInstance.GetVIPLimitDatd();
        // The daily cap is a base of 10 plus the VIP row's extra count. With pkNum 3 it is 13. It
        // is read only by AddFightNumber.
        maxNumber = 10 + vipLimitXml.pkNum;
        // The arena type picks the panel title and which levelType rows of the reward table
        // SetBoxName uses.
        fightType = MagicMainMode.Instance.ArenaType();
    }
    /// <summary>
    /// 打开竞技场面板
    /// </summary>
    /// <param name="json"></param>
    public void InitData(JsonData json)
    {
        // Init must run first, because it creates functionClass, the lists and the prefabs that
        // every later step here uses.
        Init();
        targetWindow = transform.Find("TargetWindow").gameObject;
        string infor = "连    胜: " + json["continueWinTime"].ToString();
        functionClass.PathChangeLabelText(transform, "TargetWindow/Reward/LabelWill",infor);
        realTimeRank = (int)json["realTimeRank"];
        infor = "当前排名: " + realTimeRank;
        functionClass.PathChangeLabelText(transform, "TargetWindow/Reward/LabelLevel",infor);
        infor = "(" + json["partInPeopleNum"].ToString() + "人参与)";
        functionClass.PathChangeLabelText(transform, "TargetWindow/PlayerCount",infor);

        // remainTime and leftTime are parsed from their string form, while the other numeric
        // fields are cast from the JsonData directly.
        int remainTime = int.Parse(json["remainTime"].ToString());
        leftTime = int.Parse(json["leftTime"].ToString());
        speedUpTarget = transform.Find("SpeedUp");
        hasAddTime = (int)json["hasAddTime"];
        // No countdown is shown if the timer has already run out or if no attempts are left. For
        // example, remainTime 120 with leftTime 0 still shows the count and the add-attempts
        // button.
        if(remainTime <= 0 || leftTime == 0)
        {
            SetLeftNumber();
            SetAddSpeedBtn(true);
        }
        else
        {
            // Cooldown branch. isCool blocks challenges in EventBtn until PKFightSpeed or a
            // SPEEDUP reply clears it, and the speed-up button replaces the add button.
            isCool = true;
            speedUpTarget.gameObject.SetActive(true);
            GameObject target = speedUpTarget.transform.Find("Time").gameObject;
            timeUpdateScr = target.GetComponent<SpeedUpTime>();
            timeUpdateScr.timeLimitEvent += PKFightSpeed;
            SetAddSpeedBtn(false);
            timeUpdateScr.isTimeType = true;
            timeUpdateScr.ReceviceMessage(remainTime,600);
            // The countdown labels are raised to depth 10 here. Whenever a sub-window covers the
            // panel, this file drops them to -8, and SetCloseEvent brings them back to 10.
            SetLabelDepth(10);
        }

        // Each entry's rank picks the Rank1, Rank2 or Rank3 node and its name prefix. A rank
        // outside 1 to 3 gets no prefix and its RankN path is passed on unchanged.
        JsonData threeRankList = json["threeRankList"];
        for (int i = 0; i < threeRankList.Count; i++)
        {
            int rank = (int)threeRankList[i]["rank"];
            string path = "TargetWindow/RankList/Rank" + rank;
            string str = string.Empty;
            switch (rank)
            {
                case 1:
                    str = "第一名 ";
                    break;
                case 2:
                    str = "第二名 ";
                    break;
                case 3:
                    str = "第三名 ";
                    break;
            }

            str += threeRankList[i]["name"].ToString();
            functionClass.PathChangeLabelText(transform, path + "/Label", str);
            str = "Lv" + threeRankList[i]["level"].ToString();
            functionClass.PathChangeLabelText(transform, path + "/LabelLevel", str);
        }

        // Challenge targets are converted by PKRank with mode 2 and appended to PkServerData's
        // m_RankList, which SetParentItem later turns into rows. Null entries are skipped.
        JsonData JsonRankList = json["tiaozhanList"];
        for (int i = 0; i < JsonRankList.Count; i++)
        {
            if (JsonRankList[i] != null)
            {
                PKRankList RankData = PkServerData.Instance.PKRank(JsonRankList[i], 2);
                PkServerData.Instance.m_RankList.Add(RankData);
            }
        }

        string name = string.Empty;
        // A fightType other than 1, 2 or 3 leaves the title empty.
        switch (fightType)
        {
            case 1:
                name = "[3b2920]初级竞技场";
                break;
            case 2:
                name = "[3b2920]中级竞技场";
                break;
            case 3:
                name = "[3b2920]高级竞技场";
                break;
        }

        functionClass.PathChangeLabelText(transform, "TargetWindow/Title/name", name);
        // SetBoxName needs realTimeRank and fightType, both set above. It also stores myRewardId,
        // which FixedBoxEvent uses for the personal box.
        SetBoxName(realTimeRank);
        rewardState = json["isCanReceive"].ToString();
        MyBoxRewardState(rewardState);
        infor = json["yesterdayRank"].ToString();
        // The yesterday-rank label is written only when there was a ranking and the reward is
        // still claimable. Otherwise the label keeps the prefab's text.
        if (infor != "0" && rewardState != "0")
        {
            infor = "领奖排名: " + infor;
            functionClass.PathChangeLabelText(transform, "TargetWindow/Reward/yesterdayRank", infor);
        }

        // Both helpers depend on the lists and prefabs created by Init and on the lists filled
        // above.
        CreateGrid(json);
        SetParentItem();
    }
    /// <summary>
    /// 计时器回调 刷新延时结束界面
    /// </summary>
    /// <param name="result"></param>
    /// <param name="timee"></param>
    private void PKFightSpeed(bool result, int timee)
    {
        // Timer end callback; its arguments are not used. It repeats the SPEEDUP success steps:
        // end the cooldown, hide the countdown, show the count and switch to the add button. The
        // null check covers a SpeedUp node that was never found or was destroyed by
        // DestoryElement.
        if (speedUpTarget == null) return;
        isCool = false;
        speedUpTarget.gameObject.SetActive(false);
        SetLeftNumber();
        SetAddSpeedBtn(true);
    }
    /// <summary>
    /// 设置剩余次数
    /// </summary>
    private void SetLeftNumber()
    {
        // A negative count is clamped to 0 and stored back, so EventBtn and the back button then
        // see 0. For example, -1 is shown as 剩余次数: 0.
        if(leftTime < 0)
        {
            leftTime = 0;
        }
        functionClass.PathChangeLabelText(transform, "TargetWindow/RemaTime/leftTime", "剩余次数: " + leftTime);
    }
    /// <summary>
    /// 设置CD时间深度
    /// </summary>
    /// <param name="depth"></param>
    public void SetLabelDepth(int depth)
    {
        // Public so other windows can call it. In this file the depth is 10 while the panel is
        // visible and -8 while it is covered. It returns quietly when there is no countdown node.
        if (speedUpTarget == null) return;
        Transform target;
        target = speedUpTarget.transform.Find("Label");
        TWFunctionClass.SetLabelDepth(target, depth);
        target = speedUpTarget.transform.Find("Time");
        TWFunctionClass.SetLabelDepth(target, depth);
    }
    /// <summary>
    /// 切换加速按钮和立即挑战按钮
    /// </summary>
    /// <param name="isAdd"></param>
    private void SetAddSpeedBtn(bool isAdd)
    {
        // The two buttons are kept opposite: true shows ButtonAdd and hides ButtonSpeedUp, false
        // does the reverse. Missing nodes are skipped.
        Transform target = transform.Find("TargetWindow/RemaTime/ButtonAdd");
        if(target != null)
        {
            target.gameObject.SetActive(isAdd);
        }
        target = transform.Find("TargetWindow/RemaTime/ButtonSpeedUp");
        if(target != null)
        {
            target.gameObject.SetActive(!isAdd);
        }
    }
    /// <summary>
    /// 获取宝箱领取状态
    /// </summary>
    /// <param name="state"></param>
    private void MyBoxRewardState(string state)
    {
        Transform target = transform.Find("TargetWindow/Reward/MyBox");
        if(target != null)
        {
            Transform child = target.Find("Sprite");
            // Only state "0" changes anything here: it hides the Sprite child and swaps the
            // Background sprite. Any other value leaves the box as the prefab shows it, and
            // FixedBoxEvent treats such values as claimable.
            if(state == "0")
            {
                child.gameObject.SetActive(false);
                functionClass.PathChangeSprite(target, "Background", "52");
            }
        }
    }
    /// <summary>
    /// 设置宝箱名字 取前三名
    /// </summary>
    /// <param name="rank"></param>
    private void SetBoxName(int rank)
    {
        // Finds the first table row with this arena's levelType whose startStep to endStep span
        // holds the rank, and takes its id. If no row matches, id stays 0 and myRewardId keeps its
        // previous value.
        pkRewardList = StoreXMLDataManage.GetInstance.m_PKFightXmlData_List;
        int id = 0;
        for (int i = 0; i < pkRewardList.Count; i++)
        {
            if(pkRewardList[i].levelType == fightType && pkRewardList[i].startStep <= rank && pkRewardList[i].endStep >= rank)
            {
                id = pkRewardList[i].id;
                myRewardId = pkRewardList[i].id;
                break;
            }
        }
        int num = 0;
        // The matched id becomes a start index into the table. Ids up to 3 start at index 0, and
        // larger ids start at id - 4. For example, a match with id 7 starts the scan at index 3.
        if(id <= 3)
        {
            id = 0;
        }
        else
        {
            id = id - 4;
        }
        // From that index, up to three rows of this levelType fill Box_1 to Box_3 with 前N名, where
        // N is the row's endStep. Each label is renamed to its row id so FixedBoxEvent can read it
        // back. num still advances when a box node is missing.
        for (int i = id; i < pkRewardList.Count; i++)
        {
            if(pkRewardList[i].levelType != fightType)
            {
                continue;
            }
            if (num == 3)
                break;
            Transform box = targetWindow.transform.Find("BoxS/Box_" + (num + 1));
            if(box != null)
            {
                UILabel boxLabel = box.GetComponentInChildren<UILabel>();
                functionClass.ChangeLabelText(boxLabel, "[EEEE00]前" + pkRewardList[i].endStep + "名");
                if(boxLabel != null)
                {
                    boxLabel.name = pkRewardList[i].id.ToString();
                }
            }
            num++;
        }

    }
    /// <summary>
    /// 固定奖励面板
    /// </summary>
    public void FixedBoxEvent()
    {
        // The clicked trigger's name decides where the reward id comes from. The personal box uses
        // myRewardId, and the other boxes parse the label name that SetBoxName wrote.
        UIEventTrigger target = UIEventTrigger.current;
        int rewardId = 0;
        if (target.name == "MyBox")
        {
            // While the personal reward is still claimable, a click sends the claim request
            // instead of opening a preview.
            if (rewardState != "0")
            {
                RequestReward();
                return;
            }
            rewardId = myRewardId;
        }
        else
        {
            UILabel rewardLabel = target.gameObject.GetComponentInChildren<UILabel>();
            if (rewardLabel != null)
            {
                rewardId = int.Parse(rewardLabel.name);
            }
        }
        // Any earlier preview is destroyed first, so only one reward dialog from this method
        // exists at a time.
        if (pkRewardDialog != null)
        {
            Destroy(pkRewardDialog);
        }
        pkRewardDialog = functionClass.CreateRewardDialog(rewardId, "SignInDialog", 4, 4, ItemRewardType.PKFight);
        functionClass.PathChangeSprite(pkRewardDialog.transform, "BGPanel/Spriteward", "youjihuihuode");
    }
    /// <summary>
    /// 战报item列表
    /// </summary>
    /// <param name="json"></param>
    private void CreateGrid(JsonData json)
    {
        // Parsed records are appended to PKDataManage's shared list, which Init cleared.
        // m_RecordList then refers to that same list for layout.
        JsonData RecordList = json["recordList"];
        for (int i = 0; i < RecordList.Count; i++)
        {
            if (RecordList[i] != null)
            {
                RecordData Scriptrecord = PkServerData.Instance.JsonRecordData(RecordList[i]);
                PKDataManage.Instance.m_RecordData_List.Add(Scriptrecord);
            }
        }

        // Rows left from an earlier build are destroyed before the new ones are made.
        for (int i = 0; i < recordObjList.Count; i++)
        {
            if(recordObjList[i] != null)
            {
                Destroy(recordObjList[i]);
            }
        }
        m_RecordList = PKDataManage.Instance.m_RecordData_List;
        Transform parent = transform.Find("TargetWindow/PkPanel/ClipPanel/Gird");
        Vector3 startPos = Vector3.zero;
        for (int i = 0; i < m_RecordList.Count; i++)
        {
            // Rows step down by 63 units from y 50: row 0 at 50, row 1 at -13, and row 4 at -202.
            startPos = new Vector3(0, 0 - 63 * i + 50, 0);
            GameObject obj = functionClass.AddObjReturn(parent, prefabRecord, startPos, "item_" + i);
            if (obj != null)
            {
                SetRecordElement(obj.transform, m_RecordList[i]);
                recordObjList.Add(obj);
                Transform btn = obj.transform.Find("Button");
                if(btn != null)
                {
                    // The Button child is renamed to the record id, which RecordEvent parses to
                    // request that report.
                    btn.name = m_RecordList[i].recordId.ToString();
                }
                TWFunctionClass.RegisteredBtnEvent(btn, string.Empty, RecordEvent, ButtonType.UIEventTrigger);
            }

            if (m_RecordList.Count > 3 && i == m_RecordList.Count - 1)
            {
                // Runs once, after the last row, and only when there are more than three rows.
                // With 5 rows the last startPos.y is -202, so RestorePanel receives (0, 202, 0)
                // and (0, -202). Lists of three or fewer rows never call it.
                functionClass.RestorePanel(parent.parent.gameObject, new Vector3(0, -startPos.y), new Vector2(0, startPos.y));
            }
        }
    }
    /// <summary>
    /// 查看战报详情
    /// </summary>
    public void RecordEvent()
    {
        UIEventTrigger target = UIEventTrigger.current;
        // Relies on the button name set in CreateGrid. int.Parse throws if the name is not a
        // number.
        RequestRecord(int.Parse(target.name));
    }
    /// <summary>
    /// 设置每个战报内容
    /// </summary>
    /// <param name="root"></param>
    /// <param name="record"></param>
    private void SetRecordElement(Transform root,RecordData record)
    {
        // Type 1 is a challenge the player started and type 2 is one the player received. Any
        // other type keeps the initial 你对【name】 text with no result wording. The record's rank is
        // appended in every case, after the rank-change wording.
        string playerName = "你对" + "[feec02]【" + record.playerName + "】[-]";
        if (record.type == 1)
        {
            playerName += "发起挑战";
            playerName += RecordDesc(record.win,record.rankChange,record.rank);
        }
        else if (record.type == 2)
        {
            playerName = "[feec02]【" + record.playerName + "】[-]" + "挑战了你";
            playerName += RecordDesc(record.win, record.rankChange, record.rank);
        }
        playerName = playerName + " " + "[feec02]" + record.rank;
        functionClass.PathChangeLabelText(root, "LabelDesc", playerName);
    }
    /// <summary>
    /// 战报描述
    /// </summary>
    /// <param name="win"></param>
    /// <param name="rankChange"></param>
    /// <param name="rank"></param>
    /// <returns></returns>
    private string RecordDesc(int win, int rankChange, int rank)
    {
        string str = string.Empty;
        // A win value of 1 means a victory and any other value a loss. rankChange 1, 2 and 3 add
        // rise, unchanged and drop wording, and other values add nothing. The rank argument is not
        // used here, because the caller appends the rank itself.
        if (win == 1)
        {
            str += " [3af508]你战胜了[-]，";
        }
        else
        {
            str += " [3af508]你失败了[-]，";
        }

        if (rankChange == 1)
        {
            str += "排名上升到 ";
        }
        else if (rankChange == 2)
        {
            str += "排名不变为 ";
        }
        else if (rankChange == 3)
        {
            
            str += "排名下降到 ";
        }
        return str;
    }
    /// <summary>
    /// 产生挑战item列表
    /// </summary>
    private void SetParentItem()
    {
        // rankList becomes the same list object as PkServerData's m_RankList, which EventBtn later
        // searches by player id. Rows are laid out from y 130 down in steps of 63, so the first
        // three sit at 130, 67 and 4.
        rankList = PkServerData.Instance.m_RankList;
        for (int i = 0; i < rankList.Count; i++)
        {
            GameObject obj = functionClass.AddObjReturn(rankParent, prefabItem, new Vector3(0, 0 - 63 * i + 130, 0), "item_" + i);
            if (obj != null)
            {
                SetItemFile(obj, rankList[i]);
                UIEventTrigger trigger = obj.GetComponent<UIEventTrigger>();
                // Each row's click goes to EventBtn, which works out the clicked player from the
                // row name set in SetItemFile.
                EventDelegate.Add(trigger.onClick, EventBtn);
                item_List.Add(obj.transform);
            }
        }
    }
    /// <summary>
    /// 设置每个text
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="rank"></param>
    private void SetItemFile(GameObject obj,PKRankList rank)
    {
        functionClass.PathChangeLabelText(obj.transform, "Rank", rank.rank.ToString());
        functionClass.PathChangeLabelText(obj.transform, "Name", rank.name);
        functionClass.PathChangeLabelText(obj.transform, "Lavel", "Lv" + rank.level);
        functionClass.PathChangeLabelText(obj.transform, "Vip", "VIP" + rank.vipLevel);
        if(obj != null)
        {
            // The row object is renamed to the player id. EventBtn parses this name to find who
            // was clicked.
            obj.name = rank.playerID.ToString();
        }
    }
   
    /// <summary>
    /// 每个item元素绑定的事件
    /// </summary>
    public void EventBtn()
    {
        UIEventTrigger obj = UIEventTrigger.current;
        // Parses the clicked row's name as the opponent id. Each click adds a new FightDialog
        // under this panel.
        int otherPlayerId = int.Parse(obj.name);
        GameObject fightWindo = functionClass.AddObjReturn(transform, prefabFight, Vector3.zero, "FightDialog");
        TWFunctionClass.RegisteredBtnEvent(fightWindo.transform, "ButtonFight", () =>
        {
            // Checks run in this order: no attempts left, cooldown running, then targeting
            // oneself. The first check that fails shows a warning and leaves the dialog open.
            if(leftTime <= 0)
            {
                WarnWordsMessage("你的挑战次数已用完，VIP等级越高额外挑战次数越多");
                return;
            }
            if(isCool)
            {
                WarnWordsMessage("还在冷却时间，使用加速符可加速冷却时间");
                return;
            }
            if (otherPlayerId == HeroDataManage.GetInstance.playerBasicData.playerId)
            {
                WarnWordsMessage("不能挑战自己");
                return;
            }
            // The opponent id is set on TFPKManager before ClickPKFight starts the fight. The
            // dialog then closes, and DestoryElement removes the countdown node and unloads unused
            // assets.
            TFPKManager.instance.otherID = otherPlayerId;
            TFPKManager.instance.ClickPKFight();
            StartCoroutine(WindowElementFunction.WaitCloseSamllWindow(fightWindo));
            DestoryElement();
        }, ButtonType.UIEventTrigger);

        TWFunctionClass.RegisteredBtnEvent(fightWindo.transform, "ButtonCanel", () =>
        {
            StartCoroutine(WindowElementFunction.WaitCloseSamllWindow(fightWindo));
        }, ButtonType.UIEventTrigger);

        // Fills the prompt with the name of the row whose playerID matches. The loop runs over the
        // whole list.
        for (int i = 0; i < rankList.Count; i++)
        {
            if (rankList[i].playerID == otherPlayerId)
            {
                string infor = "您将要对" + " [feec02]【" + rankList[i].name + "】[-]" + " 发起挑战！";
                functionClass.PathChangeLabelText(fightWindo.transform, "Label", infor);
            }
        }
    }
    /// <summary>
    /// 固定按钮事件
    /// </summary>
    public void FixedBtnEvent()
    {
        UIEventTrigger obj = UIEventTrigger.current;
        // Dispatches on the clicked button's name. Names not listed do nothing.
        switch (obj.name)
        {
            case "ButtonHero":
                MainSceneOperation.Instance.BtnEvent(MainBtnEvent.BtnCare,this.gameObject);
                CloseWindow(this.gameObject);
                break;
            case  "ButtonSoul":
                RequestSoul();
                break;
            case "ButtonExchange":

                StartCoroutine(WaitOpenWindowUI("Exchange_ui"));
            
                break;
            case "ButtonBack":
                // On leaving, DeleteModelPrompt(1) is called when no reward is claimable and no
                // attempts remain. Instance is cleared before the window closes.
                if(rewardState == "0" && leftTime == 0)
                {
                    MagicMainMode.Instance.DeleteModelPrompt(1);
                }
                Instance = null;
                CloseWindow(this.gameObject);
                break;
            case "ButtonAdd":
                AddBtnEvent();
                break;
            case "ButtonSpeedUp":
                SpeedUpEvent();
                break;
            case "ButtonOutbound":
                // ButtonOutbound only drops the countdown labels behind other content. It does not
                // hide the panel.
                SetLabelDepth(-8);
                break;
            case "ButtonRank":
                RequestOpenPKRank();
                break;
        }
    }
    /// <summary>
    /// 增加次数按钮
    /// </summary>
    private void AddBtnEvent()
    {
        // If the VIP row grants at least one extra attempt, the server is asked for exchange
        // details, and the EXCHANGENUMBER reply goes to AddFightNumber. Otherwise a PayDialog
        // opens that leads to the shop.
        if(vipLimitXml.pkNum >= 1)
        {
            string url = TFJSONDataType.GetInstance.RequestPath("jingjichang/operator.do;", "?type=enterExchange");
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("type", "enterExchange");
            StartCoroutine(WWWHeadquartersMsg(dic, url, RequestMessageType.EXCHANGENUMBER));
        }
        else
        {
            //提示SVIP不能用
            GameObject obj = functionClass.AddUIWindow("XX_UI/PKModel/PayDialog", "PayDialog");
            TWFunctionClass.RegisteredBtnEvent(obj.transform, "BtnShop", () =>
            {
                BtnShopBtnEvent(obj);
            }, ButtonType.UIButton);
            TWFunctionClass.RegisteredBtnEvent(obj.transform, "CloseBtn", () =>
            {
                StartCoroutine(WindowElementFunction.WaitCloseSamllWindow(obj));
            }, ButtonType.UIButton);
            functionClass.PathChangeLabelText(obj.transform, "Desc", "成为VIP才能增加您的额外战斗次数！");
        }
    }
    /// <summary>
    /// 打开其他权限面板
    /// </summary>
    /// <param name="prefabUI"></param>
    /// <returns></returns>
    private IEnumerator WaitOpenWindowUI(string prefabUI)
    {
        // Shows the loading panel, hides the arena panel and lowers its countdown labels, and
        // waits 0.05 seconds. It then opens the named PKModel window and hooks that window's close
        // button to bring the arena panel back.
        TFNetWorkManager.instance.OpenLoadingPanel();
        SetLabelDepth(-8);
        targetWindow.SetActive(false);
        yield return new WaitForSeconds(0.05f);
        TFNetWorkManager.instance.CloseLoadingPanel();
        WindowElementFunction.OpenManorModel("XX_UI/PKModel/" + prefabUI, prefabUI);
        SetCloseEvent("TargetWindow/CloseButton");
    }
    /// <summary>
    /// 请求增加的次数
    /// </summary>
    /// <param name="json"></param>
    private void AddFightNumber(JsonData json)
    {
        GameObject obj = null;
        // maxNumber is 10 plus pkNum, so this PayDialog branch runs only when that sum is below 1.
        // It shows pkNum and returns before LabelNumber is set.
        if(maxNumber < 1)
        {
            obj = functionClass.AddUIWindow("XX_UI/PKModel/PayDialog", "PayDialog");
            TWFunctionClass.RegisteredBtnEvent(obj.transform, "BtnShop", () =>
            {
                BtnShopBtnEvent(obj);
            }, ButtonType.UIButton);
            TWFunctionClass.RegisteredBtnEvent(obj.transform, "CloseBtn", () =>
            {
                CloseWindow(obj);
            }, ButtonType.UIButton);
            functionClass.PathChangeLabelText(obj.transform, "Label", vipLimitXml.pkNum.ToString());
            return;
        }
        else
        {
            // Otherwise a UsePropDialog offers prop 51. BtnUse sends the add-attempt request,
            // BtnShop opens recharge and the shop, and CloseBtn closes the dialog.
            obj = functionClass.AddUIWindow("XX_UI/PKModel/UsePropDialog", "UsePropDialog");
            TWFunctionClass.RegisteredBtnEvent(obj.transform, "BtnUse", () =>
            {
                RequestAddPKNumber();
                StartCoroutine(WindowElementFunction.WaitCloseSamllWindow(obj));
            }, ButtonType.UIButton);
            TWFunctionClass.RegisteredBtnEvent(obj.transform, "BtnShop", () =>
            {
                BtnShopBtnEvent(obj);
                StartCoroutine(WindowElementFunction.WaitCloseSamllWindow(obj));
            }, ButtonType.UIButton);
            TWFunctionClass.RegisteredBtnEvent(obj.transform, "CloseBtn", () =>
            {
                StartCoroutine(WindowElementFunction.WaitCloseSamllWindow(obj));
            }, ButtonType.UIButton);
            // Text comes from consuming entry 51. The player's stock of prop 51 is shown as 0 when
            // none is held, and the needed amount comes from the reply's needNum. If entry 51 is
            // missing, these labels keep the prefab's text.
            ConsumingXmlData consuming = StoreXMLDataManage.GetInstance.GetConsumingXmlData(51);
            PropData prop = PropDataManage.GetInstance.GetPropDataByID(PropType.propType, 51);
            if (consuming != null)
            {
                string str = "描述: " + consuming.introduce;
                functionClass.PathChangeLabelText(obj.transform, "Desc", str);
                if(prop != null)
                {
                    str = "剩余: " + prop.propStackCount;
                }
                else
                {
                    str = "剩余: " + 0;
                }
                functionClass.PathChangeLabelText(obj.transform, "NumberRema", str);
                str = "需要: " + json["needNum"].ToString();
                functionClass.PathChangeLabelText(obj.transform, "NeedLabel", str);
                // The item's quality picks both the name colour and the background sprite
                // ground_<quality>.
                int colorID = TFWordWithTableClass.GetInstance().GetColorID(consuming.quality);
                str = TFWordWithTableClass.GetInstance().GetColorRGB(colorID) + consuming.name;
                functionClass.PathChangeLabelText(obj.transform, "Icon/name", str);
                functionClass.PathChangeSprite(obj.transform, "Icon/Sprite", "ground_" + consuming.quality);

                Transform target = obj.transform.Find("Icon/Icon");
                LoadTexture.GetInsatnce.FindBundleTexture(consuming.itemIcon, TextureType.Prop, target);

            }
        }
        // Shows extra attempts used against the VIP allowance. For example, hasAddTime 1 with
        // pkNum 3 shows 1/3.
        functionClass.PathChangeLabelText(obj.transform, "LabelNumber", "今日已额外战斗次数 " + hasAddTime + "/" + vipLimitXml.pkNum);
    }
    /// <summary>
    /// vip升级提升界面
    /// </summary>
    /// <param name="obj"></param>
    private void BtnShopBtnEvent(GameObject obj)
    {
        // Closes the small dialog, opens the recharge panel, and then lets ShopPanel hide the
        // arena panel if a shop instance exists.
        StartCoroutine(WindowElementFunction.WaitCloseSamllWindow(obj));
        TFMainMenuPanel.instance.OpenRechargePanel();
        ShopPanel();
    }
    /// <summary>
    /// 加速按钮事件
    /// </summary>
    private void SpeedUpEvent()
    {
        // Confirm goes to SpeedUpButtonSure, which checks for the item and sends the request.
        // Cancel is given no handler.
        DialogOperation dialog = windowfunction.MainDialogWindow(transform, transform);
        string text = "\n挑战时间未到，您确定消耗【1】个【加速符】清除冷却时间吗？";
        Dictionary<FunctionButton, BtnEventHandel> dict = new Dictionary<FunctionButton, BtnEventHandel>();
        dict.Add(FunctionButton.BtnSure, SpeedUpButtonSure);
        dict.Add(FunctionButton.BtnCancel, null);
        dialog.Show(true, FunctionButton.BtnCompound, dict);
        dialog.SetAnchorHeight(true, true, 17, text);
        dialog.SetDialogPosition();
    }
    /// <summary>
    /// 加速按钮确定回调
    /// </summary>
    /// <param name="obj"></param>
    private void SpeedUpButtonSure(GameObject obj)
    {
        // Checks for one unit of prop 52. If IsBuyProp returns false, the buy dialog's shop button
        // is hooked to ShopPanel and no request is sent. The SPEEDUP reply later takes one unit of
        // prop 52 off locally.
        if (!functionClass.IsBuyProp(52, 1, gameObject))
        {
            if (BuyDialogOperation.Instance != null)
            {
                TWFunctionClass.RegisteredBtnEvent(BuyDialogOperation.Instance.transform, "ButtonS/BtnShop", ShopPanel, ButtonType.UIButton);
            }
            return;
        }
        //发送网络请求
        string url = TFJSONDataType.GetInstance.RequestPath("jingjichang/operator.do;", "?type=speedUp");
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("type", "speedUp");
        StartCoroutine(WWWHeadquartersMsg(dic, url, RequestMessageType.SPEEDUP));
    }
    /// <summary>
    /// 为每个页面设置返回按钮事件
    /// </summary>
    /// <param name="path"></param>
    private void SetCloseEvent(string path)
    {
        //如果没有进入另外窗口，返回这个界面 
        if (TWFunctionClass.UIDialogTarget != null)
        {
            // Registers, on the currently open dialog, a handler at path that shows the arena
            // panel again and raises the countdown labels to 10. Nothing is registered when no
            // dialog target is set.
            TWFunctionClass.RegisteredBtnEvent(TWFunctionClass.UIDialogTarget.transform, path, () =>
            {
                targetWindow.SetActive(true);
                SetLabelDepth(10);
            }, ButtonType.UIButton);
        }
    }
    /// <summary>
    /// 打开商城界面
    /// </summary>
    public void ShopPanel()
    {
        if (TFShopPanel.instance != null)
        {
            // The arena panel is hidden only when a shop instance exists, and the shop's close
            // button then shows it again.
            targetWindow.SetActive(false);
            TWFunctionClass.RegisteredBtnEvent(TFShopPanel.instance.transform, "Panel/CloseButton", () =>
            {
                targetWindow.SetActive(true);
            }, ButtonType.UIButton);
        }
    }
    /// <summary>
    /// 购买增加额外次数按钮事件
    /// </summary>
    public void RequestAddPKNumber()
    {
        // Same pattern as SpeedUpButtonSure, but with prop 51. On success the ADDPKNUMBER reply
        // raises leftTime and hasAddTime by one each.
        if (!functionClass.IsBuyProp(51, 1, gameObject))
        {
            if (BuyDialogOperation.Instance != null)
            {
                TWFunctionClass.RegisteredBtnEvent(BuyDialogOperation.Instance.transform, "ButtonS/BtnShop", ShopPanel, ButtonType.UIButton);
            }
            return;
        }
        //发送网络请求
        string url = TFJSONDataType.GetInstance.RequestPath("jingjichang/operator.do;", "?type=addPkTime");
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("type", "addPkTime");
        StartCoroutine(WWWHeadquartersMsg(dic, url, RequestMessageType.ADDPKNUMBER));
    }
    /// <summary>
    /// 请求战报
    /// </summary>
    /// <param name="record"></param>
    public void RequestRecord(int record)
    {
        // The record id goes into both the query string and the form fields. The SEARCH reply
        // replays the fight through TFPKManager.
        string url = TFJSONDataType.GetInstance.RequestPath("jingjichang/operator.do;", "?type=search&recordId=" + record);
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("type", "search");
        dic.Add("recordId", record.ToString());
        StartCoroutine(WWWHeadquartersMsg(dic, url, RequestMessageType.SEARCH));
    }
    /// <summary>
    /// 领取宝箱奖励
    /// </summary>
    public void RequestReward()
    {
        string url = TFJSONDataType.GetInstance.RequestPath("jingjichang/operator.do;", "?type=receive");
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("type", "receive");
        StartCoroutine(WWWHeadquartersMsg(dic, url, RequestMessageType.PKREWARD));
    }
    /// <summary>
    /// 向后台请求竞技场排行阵容数据
    /// </summary>
    private void RequestOpenPKRank()
    {
        // The arena type is read from MagicMainMode again rather than from fightType. The
        // PKRANKTHREE reply opens the rank window through ReceievePKRank.
        string url = TFJSONDataType.GetInstance.RequestPath("jingjichang/operator.do;", "?type=yesterdayEnter&rankType=" + MagicMainMode.Instance.ArenaType());
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("type", "yesterdayEnter");
        dic.Add("rankType", MagicMainMode.Instance.ArenaType().ToString());
        StartCoroutine(WWWHeadquartersMsg(dic, url, RequestMessageType.PKRANKTHREE));
    }
    /// <summary>
    /// 向后台发送请求战魂数据
    /// </summary>
    private void RequestSoul()
    {
        // The panel is hidden before the request is sent. A SOULOPENWINDOW reply then triggers a
        // second request for the equipped souls.
        SetLabelDepth(-8);
        targetWindow.SetActive(false);
        string url = TFJSONDataType.GetInstance.RequestPath("jingjichang/operator.do;", "?type=zhanhunEnter");
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("type", "zhanhunEnter");
        StartCoroutine(WWWHeadquartersMsg(dic, url, RequestMessageType.SOULOPENWINDOW));
    }
    /// <summary>
    /// 接收服务器消息
    /// </summary>
    public override void HandOutMesssage(JsonData json, RequestMessageType mesgtype)
    {
        base.HandOutMesssage(json, mesgtype);
        // Base handling runs first. After that, only replies whose result is "1" get any handling
        // in this panel.
        string result = json["result"].ToString();
        if (result == "1")
        {
            switch (mesgtype)
            {
                case RequestMessageType.PKREWARD:
                    // Marks the reward as claimed, greys the personal box, clears the
                    // yesterday-rank label and shows the rewards from the reply.
                    rewardState = "0";
                    MyBoxRewardState("0");
                    functionClass.PathChangeLabelText(transform, "TargetWindow/Reward/yesterdayRank",string.Empty);
                    GeneralTaskDataManage.Instance.ShowPointReward(json, 2);
                    break;
                case RequestMessageType.SEARCH:
                    // The report is replayed as a past fight, with the countdown labels lowered
                    // behind it.
                    TFPKManager.instance.pkFIghtType = TFPKManager.PKFightType.Past;
                    SetLabelDepth(-8);
                    TFPKManager.instance.EnterPKFight(json);
                    break;
                case RequestMessageType.PKRANKTHREE:
                    StartCoroutine(ReceievePKRank(json));
                    break;
                case RequestMessageType.ADDPKNUMBER:
                    JsonData jsonPropData = json["updateProp"];

                    // Prop stack and diamonds are taken from the reply, while the attempt counters
                    // are raised locally. For example, leftTime 0 and hasAddTime 1 become 1 and 2.
                    PropDataManage.GetInstance.ChangeStackCount((int)jsonPropData["id"],
                                                                (int)jsonPropData["stackCount"],
                                                                PropType.propType);
                    int ResultDiamond = (int)json["resultDiamond"];
                    ChangeServerData.GetInstance.UpdateDiamond(ResultDiamond);
                    leftTime++;
                    hasAddTime++;
                    SetLeftNumber();
                    WarnWordsMessage("获得一次额外挑战次数");
                    break;
                case RequestMessageType.SPEEDUP:
                    isCool = false;
                    // Same steps as PKFightSpeed. In addition, one unit of prop 52 is removed
                    // locally and passed to ChangeStackCount, so a stack of 3 becomes 2. Nothing
                    // from the reply is used for this.
                    speedUpTarget.gameObject.SetActive(false);
                    SetLeftNumber();
                    SetAddSpeedBtn(true);
                    PropData prop = PropDataManage.GetInstance.GetPropDataByID(PropType.propType, 52);
                    if(prop != null)
                    {
                        prop.propStackCount--;
                        PropDataManage.GetInstance.ChangeStackCount(prop.propServerID,prop.propStackCount,PropType.propType);
                    }
                    break;
                case RequestMessageType.EXCHANGENUMBER:
                    AddFightNumber(json);
                    break;
                case RequestMessageType.SOULOPENWINDOW:
                    // Soul data must be stored before RequestEquipSoul, because the SOULOPEN reply
                    // matches equipped ids against m_ServerSoulData_List.
                    ReceieveOpenWindoSoulUI(json);
                    RequestEquipSoul();
                    break;
                case RequestMessageType.SOULOPEN:
                    ReceieveEquipSoulData(json);
                    break;
            }
        }
    }
    /// <summary>
    /// 向后台请求装备战魂
    /// </summary>
    private void RequestEquipSoul()
    {
        string url = TFJSONDataType.GetInstance.RequestPath("zhanhun/operator.do;", "?type=enter");
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("type", "enter");
        StartCoroutine(WWWHeadquartersMsg(dic, url, RequestMessageType.SOULOPEN));
    }
    /// <summary>
    /// 接收装备战魂数据
    /// </summary>
    /// <param name="json"></param>
    private void ReceieveEquipSoulData(JsonData json)
    {
        // Rebuilds the equipped list in the order of the stored soul list. Each stored soul takes
        // the first equal id from chuzhanHun, and that id is then removed so it can match only
        // once. For example, "5,9" against stored ids 9, 5, 7 gives 9, 5.
        PKDataManage.Instance.m_EquipSoul_List.Clear();
        List<ServerSoulData> m_serverList = PKDataManage.Instance.m_ServerSoulData_List;
        List<int> m_serveIntList = functionClass.IntCallBack(json["chuzhanHun"].ToString(), ',');
        for (int i = 0; i < m_serverList.Count; i++)
        {
            for (int j = 0; j < m_serveIntList.Count; j++)
            {
                if (m_serveIntList[j] == m_serverList[i].serverId)
                {
                    PKDataManage.Instance.m_EquipSoul_List.Add(m_serverList[i]);
                    m_serveIntList.Remove(m_serveIntList[j]);
                    break;
                }
            }
        }
        // The soul window is opened and its close button hooked only after both lists are ready,
        // and then its Init is called.
        GameObject sourth = WindowElementFunction.OpenManorModel("XX_UI/PKModel/PKSoul_ui", "PKSoul_ui");
        SetCloseEvent("TargetWindow/CloseButton");
        PKSoulOperation newScr = sourth.GetComponent<PKSoulOperation>();
        newScr.Init();
    }
    /// <summary>
    /// 打开战魂界面
    /// </summary>
    /// <param name="json"></param>
    private void ReceieveOpenWindoSoulUI(JsonData json)
    {
        // Clears and refills the stored soul list from zhanList, skipping null entries, then sorts
        // it with SortSoul.
        PKDataManage.Instance.m_ServerSoulData_List.Clear();
        JsonData ZhanList = json["zhanList"];
        for (int i = 0; i < ZhanList.Count; i++)
        {
            if (ZhanList[i] != null)
            {
                ServerSoulData ScriptList = PkServerData.Instance.JsonSoulData(ZhanList[i]);
                PKDataManage.Instance.m_ServerSoulData_List.Add(ScriptList);
            }
        }
        //批量排序
        PKDataManage.Instance.SortSoul();
    }
    /// <summary>
    /// 打开竞技场排行界面
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    private IEnumerator ReceievePKRank(JsonData json)
    {
        // Hides the arena panel and lowers the countdown labels, then waits 0.1 seconds. It then
        // opens PKRank_ui, hooks its close button, and passes the reply to CreateTotalItem.
        SetLabelDepth(-8);
        targetWindow.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        GameObject obj = WindowElementFunction.OpenManorModel("XX_UI/PKModel/PKRank_ui", "PKRank_ui");
        SetCloseEvent("TargetWindow/CloseButton");
        PKRankOperation pkrank = obj.GetComponent<PKRankOperation>();
        pkrank.CreateTotalItem(json);
    }
    /// <summary>
    /// 销毁元素
    /// </summary>
    private void DestoryElement()
    {
        // Destroys the SpeedUp node, which leaves speedUpTarget equal to null for later Unity null
        // checks. It then unloads assets that are no longer referenced.
        Transform target = transform.Find("SpeedUp");
        if(target != null)
        {
            Destroy(target.gameObject);
        }
        Resources.UnloadUnusedAssets();
    }
}
