/*
 * Lists map entries loaded from the store XML data as reward rows in a scrolling grid, and lets
 * the player claim a row's reward from the server. InitPointFor builds the grid, seeds item_List
 * with the grid's existing rows and fills the first ten. Update then adds up to ten more rows each
 * time a press lands on a new 400-unit scroll band, and hides rows far from view while the pointer
 * is held. Each row's state comes from the public lists hasReceieveList and pointForList, read at
 * the moment rows are filled. A row button click stores tableId and nowBtnTarget, and the later
 * POINTREWARD reply uses both to mark that button as claimed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class PointForOperation : MessageModel
{
    private List<PropData> important_List = new List<PropData>();
    private List<PointForXmlData> pointForXmlList = new List<PointForXmlData>();
    private Transform pageParent;
    private Transform pageClip;
    /// <summary>
    /// Map ids whose reward is already claimed. PointForState checks this list before pointForList,
    /// so an id here always shows status 2.
    /// </summary>
    public List<int> hasReceieveList = new List<int>();
    public List<PointForServerData> pointForList = new List<PointForServerData>();
    private int tableId;
    public int maxMapId;
    private Transform nowBtnTarget;

    private TWFunctionClass functionClass = new TWFunctionClass();

    private List<Transform> item_List = new List<Transform>();    //所有item组件List
    /// <summary>
    /// Scroll bands (downPosY / 400) that have already triggered a batch, so each band loads at
    /// most one batch.
    /// </summary>
    private List<int> create_List = new List<int>();

    private float downPosY;        //记录按下时的位置数据，用来判断加载item位置

    private GameObject resItem;
    private Transform itemParent;
    private static Dictionary<string, int> ms;
    private static Dictionary<string, int> mt;
    /// <summary>
    /// Relies on pageClip, which InitPointFor assigns. The press branch loads more rows and the
    /// held branch culls rows by height.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            downPosY = pageClip.localPosition.y;
            //判断数据是否达到底端 top中为0 一个item高度为 400
            int count = (int)downPosY / 400;
            if (count > 0 && item_List.Count < pointForXmlList.Count)
            {
                bool isCreate = true;
                for (int i = 0; i < create_List.Count; i++)
                {
                    if (create_List[i] == count)
                    {
                        isCreate = false;
                    }
                }
                if (isCreate)
                {
                    create_List.Add(count);
                    UpdateCreateItem();
                }
            }
        }
        //根据模型判断当前是否显示 
        if (Input.GetMouseButton(0))
        {
            for (int i = 0; i < item_List.Count; i++)
            {
                // Adds the local offsets of the clip, the row's two ancestors and the row itself
                // to get the row's height in clip space, so rows are expected exactly two levels
                // under the clip.
                Vector3 shipullVec = pageClip.localPosition + item_List[i].parent.localPosition + item_List[i].parent.parent.localPosition + item_List[i].localPosition; //获得真实坐标
                // Rows within 700 units of the clip origin stay active and others are deactivated,
                // toggling only when the state actually changes.
                if (shipullVec.y > -700 && shipullVec.y < 700)
                {
                    if (!item_List[i].gameObject.activeSelf)
                    {
                        item_List[i].gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (item_List[i].gameObject.activeSelf)
                    {
                        item_List[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 加载item对象
    /// </summary>
    private void UpdateCreateItem()
    {
        // New rows are numbered from the current row count, so names continue item_0, item_1 and
        // so on in order.
        int count = item_List.Count;
        int renderCount = 10;
        //判断剩余数量是大于10
        if ((pointForXmlList.Count - item_List.Count) < 10)
        {
            renderCount = pointForXmlList.Count - item_List.Count;
        }
        // New rows are placed relative to the last existing row, found by name, so item_List.Count
        // must equal the highest item_ index plus one.
        Transform obj = itemParent.transform.Find("item_" + (count - 1));

        for (int i = 0; i < renderCount; i++)
        {
            // Rows are spaced 172 units apart; with the last row at y = -1548, the new rows land
            // at -1710, -1882, -2054 and so on.
            float posY = obj.localPosition.y - 152 - 10 - 172 * i;
            GameObject go = functionClass.AddObjReturn(itemParent, resItem, new Vector3(0.0f, posY, 0.0f), "item_" + (count + i));
            item_List.Add(go.transform);
        }
        // Fills only the newly created rows, because SetItemInfo starts at the given index.
        SetItemInfo(count);
    }

    /// <summary>
    /// Clears the reward lists and rereads the XML entries. The grid and its initial rows are built
    /// only on the first call, while pageParent is still null.
    /// </summary>
    public void InitPointFor()
    {
        resItem = Resources.Load("XX_UI/Public_ui/Task/task") as GameObject;

        important_List.Clear();
        pointForXmlList.Clear();

        if (pointForXmlList.Count == 0)
        {
            pointForXmlList = StoreXMLDataManage.GetInstance.GetPointForData;
        }
        if (pageParent == null)
        {
            pageParent = GeneralTaskDataManage.Instance.CreateGrid(10, 10, transform);
            pageClip = pageParent.Find("ClipPanel");
            itemParent = pageClip.Find("Gird/Page_0");

            // The prebuilt grid rows are found through their UIDragScrollView components and
            // become the first entries of item_List.
            UIDragScrollView[] dragView = pageParent.GetComponentsInChildren<UIDragScrollView>();
            for (int i = 0; i < dragView.Length; i++)
            {
                item_List.Add(dragView[i].transform);
            }
        }
        SetItemInfo(0);
    }

    /// <summary>
    /// 设置item数据
    /// </summary>
    /// <param name="start"></param>
    private void SetItemInfo(int start)
    {
        // Fills at most ten rows starting at index start, so row i shows entry i of
        // pointForXmlList.
        int renderCount = 0;
        List<PropData> propInfoLt = new List<PropData>();
        for (int i = start; i < pointForXmlList.Count; i++)
        {
            RewardGride grideData = new RewardGride();
            grideData.pageParent = pageParent;
            grideData.btnClick = OnBtnClick;
            grideData.equipClick = EquipClick;
            grideData.heroClick = HeroClick;
            grideData.id = pointForXmlList[i].mapId;

            PointForServerData data = PointForState(pointForXmlList[i].mapId);
            grideData.state = data.status;
            grideData.number = i;
            // NGUI colour markup showing the chapter and map name, then the earned stars over the
            // entry's score.
            grideData.desc = "[5d310f]" + pointForXmlList[i].chapters + " " + pointForXmlList[i].mapName +
                "[-]\n[9e5101]★ " + data.starNum + "/" + pointForXmlList[i].score + "";
            // InitGride returns the row's reward props. These are appended to important_List,
            // which EquipClick passes on, so its order follows the order in which rows were
            // filled.
            propInfoLt = GeneralTaskDataManage.Instance.InitGride(grideData, ItemRewardType.PointFor);
            CopyPointXmlData(propInfoLt);
            renderCount++;
            if (renderCount >= 10)
            {
                break;
            }     
        }
        propInfoLt = null;
    }

    /// <summary>
    /// Claimed ids give status 2 with 60 stars, a pointForList match gives its own values, and any
    /// other id gives status 3 with 0 stars.
    /// </summary>
    private PointForServerData PointForState(int id)
    {
        PointForServerData pointData = new PointForServerData();
        for (int i = 0; i < hasReceieveList.Count; i++)
        {
            if (id == hasReceieveList[i])
            {
                pointData.status = 2;
                pointData.starNum = 60;
                return pointData;
            }
        }
        for (int i = 0; i < pointForList.Count; i++)
        {
            if (id == pointForList[i].mapId)
            {
                pointData.status = pointForList[i].status;
                pointData.starNum = pointForList[i].starNum;
                return pointData;
            }
        }
        pointData.status = 3;
        pointData.starNum = 0;
        return pointData;
    }

    private void CopyPointXmlData(List<PropData> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            important_List.Add(list[i]);
        }
    }

    private void EquipClick()
    {
        UIEventTrigger currentObj = UIEventTrigger.current;
        GeneralTaskDataManage.Instance.OnClickEquipBtn(transform, currentObj.gameObject, important_List);
    }

    private void HeroClick()
    {
        UIEventTrigger currentObj = UIEventTrigger.current;
        GeneralTaskDataManage.Instance.OnClickHeroBtn(transform, currentObj.gameObject);
    }

    private void OnBtnClick()
    {
        UIEventTrigger btnObj = UIEventTrigger.current;
        // Kept so ReceievePointFor can restyle this button when the server reply arrives.
        nowBtnTarget = btnObj.transform;

        UILabel[] btnClid = btnObj.GetComponentsInChildren<UILabel>();
        if (btnClid != null)
        {
            for (int i = 0; i < btnClid.Length; i++)
            {
                // The map id is read from a child label named id_ followed by a number; for
                // example, id_105 gives tableId 105. The first such label wins.
                if (btnClid[i].name.Substring(0, 3) == "id_")
                {
                    tableId = int.Parse(btnClid[i].name.Substring(3, btnClid[i].name.Length - 3));
                    break;
                }
            }
        }

        // Receive asks the server for the reward, while Complete opens the level for tableId and
        // closes this window. Any other button name does nothing.
        switch (btnObj.name)
        {
            case "Receive":
                RequestGeneralTask();
                break;
            case "Complete":
                TFMainMenuPanel.instance.EnterSetLevel(tableId);
                functionClass.CloseWindow(gameObject);
                break;
        }
    }

    public void FixedBtnMessage()
    {
        UIButton btnEvent = UIButton.current;
        // Only CloseButton is handled: it closes this window, then calls SetGameActive on the
        // fight level panel.
        switch (btnEvent.name)
        {
            case "CloseButton":
                CloseWindow(gameObject);
                TFFightLevelPanel.instance.SetGameActive();
                break;
        }
    }
    public override void HandOutMesssage(JsonData json, RequestMessageType mesgtype)
    {
        base.HandOutMesssage(json, mesgtype);
        // Only a result of "1" is dispatched; other codes stop after the base handling.
        string resultCode = json["result"].ToString();//返回的结果码
        if (resultCode == "1")
        {
            switch (mesgtype)
            {
                case RequestMessageType.POINTREWARD:        //到达点奖励
                    ReceievePointFor(json);
                    break;
            }
        }
    }

    /// <summary>
    /// 通用奖励按钮
    /// </summary>
    private void RequestGeneralTask()
    {
        // The type and mapId parameters go both into the query string and into the form
        // dictionary.
        string url = TFJSONDataType.GetInstance.RequestPath("integration/operator.do;", "?type=receive&mapId=" + tableId);
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("type", "receive");
        dict.Add("mapId", tableId.ToString());
        // The reply returns through HandOutMesssage as POINTREWARD.
        StartCoroutine(WWWHeadquartersMsg(dict, url, RequestMessageType.POINTREWARD));
    }
    /// <summary>
    /// Runs on a successful reward reply and acts on nowBtnTarget, the button clicked last.
    /// </summary>
    public void ReceievePointFor(JsonData json)
    {
        //通用奖励更改
        GeneralTaskDataManage.Instance.ShowPointReward(json, 1);
        functionClass.PathChangeSprite(nowBtnTarget, "Background", "yellow_small");
        // Disabling the collider blocks further clicks on the claimed button.
        BoxCollider box = nowBtnTarget.gameObject.GetComponent<BoxCollider>();
        box.enabled = false;
        UILabel lb = nowBtnTarget.GetComponentInChildren<UILabel>();
        if (lb != null)
        {
            lb.text = "已领取";
        }
    }
}
