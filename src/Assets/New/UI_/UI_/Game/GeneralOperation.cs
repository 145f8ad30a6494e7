/*
 * Builds a panel of main-line tasks and handles claiming their rewards. InitGeneTask matches each
 * server task to its XML definition by id, and RewardValue turns each match into a RewardGride
 * carrying this panel's click callbacks. The grid manager returns PropData, which is collected in
 * important_List for the equipment click. OnBtnClick stores the clicked id and button in tableId
 * and clickBtnTarget, which RequestGeneralTask and UpdateTaskPanel read later. A successful
 * TASK_GENERAL reply shows the reward and refreshes the grid.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class GeneralOperation : MessageModel
{
    /// <summary>
    /// 通用类class
    /// </summary>
    private TWFunctionClass functionClass;
    /// <summary>
    /// GenTask表格列表
    /// </summary>
    private List<GeneralData> m_General_List = new List<GeneralData>();
    /// <summary>
    /// 任务页记录
    /// </summary>
    private Transform pageParent;
    /// <summary>
    /// 表格id
    /// </summary>
    private int tableId;
    /// <summary>
    /// 记录当前按钮Transform
    /// </summary>
    private Transform clickBtnTarget;
    /// <summary>
    /// 任务GuideType
    /// </summary>
    private List<TaskType> tasktype_list = new List<TaskType>();
    /// <summary>
    /// 上之前数据
    /// </summary>
    private int lastCount;
    /// <summary>
    /// 专门为装备属性做的复制品
    /// </summary>
    private List<PropData> important_List = new List<PropData>();
    /// <summary>
    /// 主线任务表格数据
    /// </summary>
    private List<GeneralTaskXmlData> taskXmlData_List = new List<GeneralTaskXmlData>();

    /// <summary>
    /// Pairs a task id with its guide type so a button click can find the type from the id alone.
    /// </summary>
    private class TaskType
    {
        public int id;
        public TaskGuideType type;
    }

    void Awake()
    {
        functionClass = new TWFunctionClass();
    }

    /// <summary>
    /// 给MainOperation调用初始化主线任务数据
    /// </summary>
    /// <param name="list">任务表格数据</param>
    public void InitGeneTask(List<GeneralData> list)
    {
        m_General_List.Clear();
        m_General_List = list;
        important_List.Clear();
        tasktype_list.Clear();

        // XML task data is fetched only while the cached list is empty, so it is loaded once and
        // reused on rebuilds.
        if (taskXmlData_List.Count == 0)
        {
            taskXmlData_List = StoreXMLDataManage.GetInstance.GetGeneralTaskData;
        }

        // The previous grid is destroyed before a new one is made, so repeated calls do not stack
        // grids.
        if (pageParent != null)
        {
            Destroy(pageParent.gameObject);
            pageParent = null;
        }

        //根据需求刷新面板基本索引
        if (list.Count < 4)
        {
            // Fewer than four tasks pass 3 as the second argument: 2 tasks give CreateGrid(2, 3,
            // ...), while 6 tasks give CreateGrid(6, 6, ...).
            pageParent = GeneralTaskDataManage.Instance.CreateGrid(list.Count, 3, this.transform);
        }
        else
        {
            pageParent = GeneralTaskDataManage.Instance.CreateGrid(list.Count, list.Count, this.transform);
        }
        important_List.Clear();
        // Remembers the list size so UpdateTaskPanel can tell when a reply returns fewer tasks.
        lastCount = list.Count;
        for (int i = 0; i < list.Count; i++)
        {
            // A task whose id has no XML entry gets no grid, but its index i is still used as the
            // slot number for later tasks.
            for (int j = 0; j < taskXmlData_List.Count; j++)
            {
                if (list[i].tableId == taskXmlData_List[j].taskXml.id)
                {
                    RewardGride rg = RewardValue(taskXmlData_List[j], i, list[i].status);
                    List<PropData> propdata = GeneralTaskDataManage.Instance.InitGride(rg, ItemRewardType.GeneralTask);
                    CopyTaskXmlData(propdata);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 为专门适用于装备而创建的复制品
    /// </summary>
    /// <param name="list"></param>
    void CopyTaskXmlData(List<PropData> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            important_List.Add(list[i]);
        }
    }

    /// <summary>
    /// Hands the whole accumulated important_List to the manager along with the clicked object.
    /// </summary>
    void EquipClick()
    {
        UIEventTrigger current = UIEventTrigger.current;
        GeneralTaskDataManage.Instance.OnClickEquipBtn(this.transform, current.gameObject, important_List);
    }

    void HeroClick()
    {
        UIEventTrigger current = UIEventTrigger.current;
        GeneralTaskDataManage.Instance.OnClickHeroBtn(this.transform, current.gameObject);
    }

    void OnBtnClick()
    {
        UIEventTrigger current = UIEventTrigger.current;
        UILabel[] label = current.GetComponentsInChildren<UILabel>();
        if (label != null)
        {
            for (int i = 0; i < label.Length; i++)
            {
                // A child label named "id_" plus digits carries the table id; "id_105" parses to
                // 105, and the first such label wins.
                if (label[i].name.Substring(0, 3) == "id_")
                {
                    tableId = int.Parse(label[i].name.Substring(3, label[i].name.Length - 3));
                    break;
                }
            }
        }

        // MonsterWave is used when the id is not found in tasktype_list.
        TaskGuideType type = TaskGuideType.MonsterWave;
        for (int i = 0; i < tasktype_list.Count; i++)
        {
            if (tableId == tasktype_list[i].id)
            {
                type = tasktype_list[i].type;
                break;
            }
        }

        // Kept so that UpdateTaskPanel can refill this same slot after the server replies.
        clickBtnTarget = current.transform;
        // "Receive" sends a claim request; "Complete" jumps to the task's guide type, updates the
        // module button effect and closes the window.
        switch (current.name)
        {
            case "Receive":
                RequestGeneralTask();
                break;
            case "Complete":
                GeneralTaskDataManage.Instance.TargetTaskType(type);
                SetModelBtnEffect();
                CloseWindow(this.gameObject);
                break;
        }
    }

    /// <summary>
    /// 仅适用于按钮点击
    /// 按钮点击事件
    /// </summary>
    public void FixedBtnMessage()
    {
        UIButton button = UIButton.current;
        switch (button.name)
        {
            case "CloseButton":
                {
                    SetModelBtnEffect();
                    functionClass.CloseWindow(this.gameObject);
                }
                break;
        }
    }

    /// <summary>
    /// Only a result of "1" on a TASK_GENERAL message is acted on; any other result does nothing
    /// after the base call.
    /// </summary>
    public override void HandOutMesssage(JsonData json, RequestMessageType mesgtype)
    {
        base.HandOutMesssage(json, mesgtype);
        string result = json["result"].ToString();
        switch (result)
        {
            case "1":
                switch (mesgtype)
                {
                    case RequestMessageType.TASK_GENERAL:
                        ReceieveGnenral(json);
                        break;
                }
                break;
            default:

                break;
        }
    }

    /// <summary>
    /// 发送请求获得任务奖励
    /// </summary>
    void RequestGeneralTask()
    {
        // Uses the tableId stored by the last OnBtnClick; the id goes both into the query string
        // and into the parameter dictionary.
        string request = "?type=receive" + "&id=" + tableId;
        string path = TFJSONDataType.GetInstance.RequestPath("mainTask/operator.do;", request);
        Dictionary<string, string> way = new Dictionary<string, string>()
        {
            {"type", "receive"},
            {"id", tableId.ToString()}
        };
        StartCoroutine(WWWHeadquartersMsg(way, path, RequestMessageType.TASK_GENERAL));
    }

    /// <summary>
    /// json->MessageHeadquarters
    /// </summary>
    /// <param name="json">服务器数据</param>
    void ReceieveGnenral(JsonData json)
    {
        GeneralTaskDataManage.Instance.ShowReward(json);
        // The reply is converted into a fresh task list, which replaces the current one.
        UpdateTaskPanel(MainSceneOperation.Instance.JsonServerData(json));
    }

    /// <summary>
    /// 更新面板
    /// </summary>
    /// <param name="list"></param>
    void UpdateTaskPanel(List<GeneralData> list)
    {
        // If the list shrank (for example from 4 to 3), the whole panel is rebuilt rather than
        // patched.
        if (list.Count < lastCount)
        {
            InitGeneTask(list);
            return;
        }
        lastCount = list.Count;
        // Drops the first prop entry whose propID equals the claimed task id.
        for (int i = 0; i < important_List.Count; i++)
        {
            if (important_List[i].propID == tableId)
            {
                important_List.Remove(important_List[i]);
                break;
            }
        }
        m_General_List.Clear();
        m_General_List = list;
        for (int i = 0; i < tasktype_list.Count; i++)
        {
            if (tasktype_list[i].id == tableId)
            {
                tasktype_list.Remove(tasktype_list[i]);
                break;
            }
        }
        // Finds the first task whose id is not yet in tasktype_list, builds its grid into the
        // clicked slot, and stops, so at most one new task is added per reply.
        for (int i = 0; i < list.Count; i++)
        {
            if (!IsRresult(list[i].tableId))
            {
                GeneralTaskXmlData taskxml = StoreXMLDataManage.GetInstance.GetGeneralTaskXML(list[i].tableId);
                RewardGride rg = RewardValue(taskxml, i, list[i].status);
                List<PropData> propdata = GeneralTaskDataManage.Instance.UpdateGride(rg, ItemRewardType.GeneralTask, clickBtnTarget);
                CopyTaskXmlData(propdata);
                break;
            }
        }
    }

    /// <summary>
    /// 获取json序列并转为可用的值
    /// </summary>
    /// <param name="taskXml"></param>
    /// <param name="number"></param>
    /// <param name="status"></param>
    RewardGride RewardValue(GeneralTaskXmlData taskXml, int number, int status)
    {
        // Each call appends to tasktype_list, and IsRresult depends on that to tell known tasks
        // from new ones.
        TaskType tt = new TaskType();
        tt.id = taskXml.taskXml.id;
        tt.type = taskXml.type;
        tasktype_list.Add(tt);
        // The description is prefixed with an NGUI colour tag, and the callbacks wire grid clicks
        // back to this panel.
        return new RewardGride
        {
            pageParent = pageParent,
            btnClick = OnBtnClick,
            equipClick = EquipClick,
            heroClick = HeroClick,
            id = taskXml.taskXml.id,
            number = number,
            state = status,
            desc = "[5d310f]" + taskXml.taskXml.taskDesc
        };
    }

    /// <summary>
    /// Linear search over the recorded task ids; returns true if the id already has a grid entry.
    /// </summary>
    bool IsRresult(int id)
    {
        for (int i = 0; i < tasktype_list.Count; i++)
        {
            if (tasktype_list[i].id == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes the effect only when no task in the current list has status 1.
    /// </summary>
    public void SetModelBtnEffect()
    {
        bool result = false;
        for (int i = 0; i < m_General_List.Count; i++)
        {
            if (m_General_List[i].status == 1)
            {
                result = true;
                break;
            }
        }

        if (!result)
        {
            MainUpdateOpenModel.Instance.DestoryBtnEffect(5);
        }
    }
}

/// <summary>
/// One task entry from the server; status is compared against 1 when deciding whether to keep the
/// button effect.
/// </summary>
public class GeneralData
{
    public int status;
    public int tableId;
    public int type;
}

/// <summary>
/// Bundle of data and callbacks that the grid manager uses to build or update one task slot.
/// </summary>
public class RewardGride
{
    public Transform pageParent;
    public EventDelegate.Callback btnClick;
    public EventDelegate.Callback equipClick;
    public EventDelegate.Callback heroClick;
    public int id;
    public int state;
    public int number;
    public string desc;
}
