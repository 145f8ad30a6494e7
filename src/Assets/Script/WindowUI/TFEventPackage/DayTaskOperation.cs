/*
 * Shows the daily task list with each task's progress and score, totals the scores of completed
 * tasks, and drives five reward boxes at 10, 20, 30, 40 and 50 points. InitTask must be called
 * first: it loads the thresholds already claimed, builds the boxes, fills the task rows and lights
 * unclaimed boxes for the thresholds the running score reaches. Clicking a box opens a reward
 * dialog whose receive button posts a claim. A successful TASK_DAYRECEIEVE reply marks the box as
 * claimed and drops it from the claimable list, which is checked again when the window closes.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class DayTaskOperation: MessageModel {

    private TWFunctionClass functionClass;
    private Transform pageParent;
    private GameObject signInTarget;

    /// <summary>
    /// 完成积分多少
    /// </summary>
    private int completeCount;
    /// <summary>
    /// Thresholds already claimed (10 to 50), parsed from the comma-separated string given to
    /// InitTask and extended by each successful claim.
    /// </summary>
    private List<int> hasReceive_List;//已经领取列表
    /// <summary>
    /// Thresholds reached but not yet claimed; SetBoxLight adds each one only once, and closing the
    /// window while this list is empty calls DestoryBtnEffect(2).
    /// </summary>
    private List<int> canReceieve_List;//可以领取的列表

    /// <summary>
    /// 本次领取的条件多少
    /// </summary>
    private int recNumber = 0;
    /// <summary>
    /// The SignBox clicked last; its name is its threshold, and ReceieveTask switches its sprite
    /// and hides its Light after a claim.
    /// </summary>
    private GameObject nowBoxTarget;//本次领取的box

    void OnDestroy() {
        if (hasReceive_List != null) {
            hasReceive_List.Clear();
        }
        canReceieve_List.Clear();
    }

    //创建窗体
    void Awake() {
        functionClass = new TWFunctionClass();
    }

    public void InitTask(List<DayTask> list,string hasreceive) {
        hasReceive_List=new List<int>();
        canReceieve_List = new List<int>();
            // The new empty list is replaced at once by the parsed claimed thresholds; SetBox must
            // run after this so that claimed boxes get their claimed sprite.
            hasReceive_List = functionClass.IntCallBack(hasreceive, ',');
            SetBox();
        
        //总功能
        CreateGrid(list.Count, list.Count);
        List<DayTaskXmlData> allDataList = StoreXMLDataManage.GetInstance.GetDayTaskData;
        for (int i = 0; i < list.Count; i++) {
            for (int k = 0; k < allDataList.Count; k++) {
                // Each task is matched to its XML row by tableId; if the row object is missing,
                // the search for that task stops.
                if (list[i].tableId==allDataList[k].id) {
                    Transform child = pageParent.Find("ClipPanel/Gird/Page_0/item_"+i);
                    if (child == null) {
                        break;
                    }
                    // A task counts as complete once its value reaches the target. Its score is
                    // added and the box light is recomputed right away, so thresholds reached
                    // along the way light too: scores of 10 and then 20 light the 10 box and then
                    // the 30 box.
                    if (allDataList[k].taskTarget <= list[i].taskValue) {
                        completeCount += allDataList[k].taskScore;//显示积分加载======
                        SetBoxLight();
                    }
                    functionClass.PathChangeLabelText(child, "LabelDesc", "[7a0202]" + allDataList[k].taskDesc);
                    functionClass.PathChangeLabelText(child, "LabelProgress", list[i].taskValue + "/" + allDataList[k].taskTarget);
                    functionClass.PathChangeLabelText(child, "LabelResult", "[-][7a0202]+" + allDataList[k].taskScore + "积分");
                    break;
                }
            }
        }
        functionClass.PathChangeLabelText(transform, "BottomPanel/Integral/Label", "[55ff00]" + completeCount.ToString());
        functionClass.ComProgressSprite(transform, "BottomPanel/Progress/ProgressSprite", 70, completeCount);//显示进度条加载
        SetBoxLight();
    }

    /// <summary>
    /// Rounds the score down to a multiple of ten, capped at 50: 37 gives 30, 65 gives 50, and
    /// anything under 10 gives 0.
    /// </summary>
    private int PropreBack() {
        int preg = 0;
        if (completeCount >= 10&&completeCount<20) {
            preg = 10;
        }else if (completeCount >= 20 && completeCount < 30) {
            preg = 20;
        }
        else if (completeCount >= 30 && completeCount < 40) {
            preg = 30;
        }
        else if (completeCount >= 40 && completeCount < 50) {
            preg = 40;
        }
        else if (completeCount >= 50) {
            preg = 50;
        }
        return preg;
    }

    private void SetBox() {
        Transform element = transform.Find("BottomElement");
        Object obj = Resources.Load("XX_UI/Public_ui/itemSignBox");
        GameObject itemBoxObj = obj as GameObject;
        int width = -230;
        // Five boxes for thresholds 10 to 50. The sprite name is the threshold plus 1 when
        // unclaimed and plus 2 when claimed, so box 30 uses "31" or "32".
        for (int i = 0; i < 5; i++) {
            string nowSpName =(10 + i * 10+1).ToString();
            if (hasReceive_List != null) {
                for (int k = 0; k < hasReceive_List.Count; k++) {
                    if (hasReceive_List[k] == 10 + i * 10) {
                        nowSpName =( 10 + i * 10+2).ToString();
                        break;
                    }
                }
            }
            // Because width is reset to -230 after each box, x comes out as -230 + 145 * i: -230,
            // -85, 60, 205 and 350.
            width += 145 * i;
            Vector3 vec = new Vector3(width, 28, 0);
            GameObject item = functionClass.AddObjReturn(element, itemBoxObj, vec, (10 + i * 10).ToString());
            string labelText = "[55ff00]" + (10 + i * 10) + "分";
            if (item != null) {

                UIEventTrigger uiEventTrigger;
                GameObject self = item.transform.Find("SignBox").gameObject;
                functionClass.PathChangeSprite(self.transform, "Background", nowSpName);
                // The SignBox is renamed to its threshold, and OnBtnClick and ReceieveTask parse
                // this name as an int.
                self.name = (10 + i * 10).ToString();
                uiEventTrigger = self.GetComponent<UIEventTrigger>();
                EventDelegate.Add(uiEventTrigger.onClick, OnBtnClick);
            }
            functionClass.PathChangeLabelText(item.transform, "Label", labelText);
            width = -230;
        }

    }

    /// <summary>
    /// Lights the box of the current threshold when that threshold is not in hasReceive_List, and
    /// adds it to canReceieve_List once; a threshold of 0 is never added.
    /// </summary>
    private void SetBoxLight() {
        int preg = PropreBack();
        bool isreceieved = true;
        if (hasReceive_List!=null) {
            for (int k = 0; k < hasReceive_List.Count; k++) {
                if (preg == hasReceive_List[k]) {
                    isreceieved = false;
                    break;
                }
            }
        }
        if (isreceieved) {
            Transform transf = transform.Find("BottomElement/"+preg+"/Light");
            if (transf != null) {
                transf.gameObject.SetActive(true);
            }
            if (preg <= 0) {
                return;
            }
            bool hasContain = false;
            for (int k = 0; k < canReceieve_List.Count; k++) {
                if (canReceieve_List[k] == preg) {
                    hasContain = true;
                    break;
                }
            }
            if (!hasContain) {
                canReceieve_List.Add(preg);
            }
        }
    }

    //创建多页界面
    private void CreateGrid(int totalcount,int pagecount) {
        string prefabName = "XX_UI/Public_ui/Task/TaskPanel";
        DrawPageFunction.CreateGrid(totalcount, pagecount, 1, new Vector2(700, 330), 0, "ground_1");//卷轴的大小
        pageParent = DrawPageFunction.CreateVecPanelTarget(transform,3, Vector3.zero, new Vector3(0f, 66f, 0), prefabName);
        SetGridItem setGridItem = pageParent.GetComponent<SetGridItem>();
        setGridItem.FindPrefad("XX_UI/Public_ui/Task/dayTask");
        //必须放到NGUITOOLS。UPDATE之前
        Transform panel = pageParent.Find("ClipPanel/Gird/Sprite");
        UISprite uiSprite = panel.GetComponent<UISprite>();
        uiSprite.height = 335;
    }


    //通用 的 关闭 窗口功能
    public void FixedBtnMessage() {
        UIButton uiButton = UIButton.current;
        switch (uiButton.name) {
            case "CloseButton":
                // Closing with nothing left to claim calls DestoryBtnEffect(2) on the main update
                // model before the window closes.
                if (canReceieve_List.Count==0) {
                    MainUpdateOpenModel.Instance.DestoryBtnEffect(2);
                }
                functionClass.CloseWindow(gameObject);
                break;
        }
    }

    private void OnBtnClick() {
        UIEventTrigger uiEt = UIEventTrigger.current;
        nowBoxTarget = uiEt.gameObject;
        if (signInTarget != null) {
            Destroy(signInTarget);
        }
        // The box name is its threshold, such as "20", and this number is what the claim request
        // sends.
        recNumber = int.Parse(uiEt.name);
        //创建奖励窗口=4积分领取
        signInTarget = functionClass.CreateRewardDialog(recNumber, "SignInDialog", 4, 4, ItemRewardType.DayTask);

        SignInDialogOperation signInOper = signInTarget.GetComponent<SignInDialogOperation>();
        Dictionary<FunctionReward, BtnRewardEventHandel> rect = new Dictionary<FunctionReward, BtnRewardEventHandel>();
        functionClass.PathChangeSprite(signInTarget.transform, "BGPanel/Spriteward", "youjihuihuode");
        bool isreceieved = false;
        if (hasReceive_List!=null) {
            for (int k = 0; k < hasReceive_List.Count; k++) {
                if (hasReceive_List[k] == recNumber) {
                    isreceieved = true;
                    break;
                }
            }
        }
        // Three outcomes: an already claimed threshold gets a received button with no handler; a
        // threshold within the score gets a receive button bound to RequestTask; otherwise only
        // the insufficient-score sprite is set and no button is added.
        if (isreceieved){
            rect.Add(FunctionReward.BtnHasReceieve, null);
        }else if(recNumber<=completeCount){//已经获得积分
            rect.Add(FunctionReward.BtnReceieve, new BtnRewardEventHandel(RequestTask));
        }else {
            functionClass.PathChangeSprite(signInTarget.transform, "TimeSprite", "jifenbuzu");//积分不足条件
        }
        signInOper.Show(rect);
    }

    //通用的 消息 控制
    public override void HandOutMesssage(JsonData json, RequestMessageType mesgtype){
        base.HandOutMesssage(json, mesgtype);
        string result = json["result"].ToString();
        if (result=="1") {
            switch (mesgtype) {
                case RequestMessageType.TASK_DAYRECEIEVE://是否领取每日任务
                    ReceieveTask(json);
                    break;
            }
        }
        else {
            
        }
    }


    //每日积分领取=take=receieve
    private void RequestTask(GameObject obj) {
        //taskScore: 1-10,2-20,3-30,4-40,5-50
        string requestUrl = TFJSONDataType.GetInstance.RequestPath("dailyTask/operator.do;", "?type=receive&taskScore="+recNumber);
        // Carries the same parameters as the query string above, with taskScore holding the
        // threshold itself (10 to 50); the reply returns through HandOutMesssage as
        // TASK_DAYRECEIEVE.
        Dictionary<string, string> rect = new Dictionary<string, string>();
        rect.Add("type", "receive");//每日积分领取=take=receieve
        rect.Add("taskScore", recNumber.ToString());//1-10,2-20,3-30,4-40,5-50
        StartCoroutine(WWWHeadquartersMsg(rect, requestUrl, RequestMessageType.TASK_DAYRECEIEVE));
    }
    //每日积分领取
    private void ReceieveTask(JsonData json) {
        // Shows the reward dialog built from the server reply before the local claim state is
        // updated.
        GameObject itemGift = functionClass.AddUIWindow("XX_UI/Public_ui/SignInDialog", "SignInDialog");
        ItemRewardDialog signInGift = itemGift.GetComponent<ItemRewardDialog>();
        signInGift.ReceieveSigIn(json, -1, 4, 4);

        // Adds the threshold to the claimed list unless it is already there, and creates the list
        // if it is absent.
        if (hasReceive_List != null) {
            bool isReceieved = true;
            for (int i = 0; i < hasReceive_List.Count; i++) {
                if (hasReceive_List[i] == recNumber) {
                    isReceieved = false;
                    break;
                }
            }
            if (isReceieved) {
                hasReceive_List.Add(recNumber);
            }
        }
        else {
            hasReceive_List = new List<int>();
            hasReceive_List.Add(recNumber);
        }
        // The clicked box's name is its threshold, so tag + 2 gives the claimed sprite (40 gives
        // "42"); its Light sibling is hidden and the threshold leaves the claimable list.
        int tag =int.Parse(nowBoxTarget.name);
        string SpName = (tag + 2).ToString();
        functionClass.PathChangeSprite(nowBoxTarget.transform, "Background", SpName);
        GameObject light = nowBoxTarget.transform.parent.Find("Light").gameObject;
        light.SetActive(false);
        for (int k = 0; k < canReceieve_List.Count; k++) {
            if (canReceieve_List[k] == recNumber) {
                canReceieve_List.Remove(canReceieve_List[k]);
                break;
            }
        }
    }
}
