/*
 * Runs an arena ranking window with two views: a whole-suit view and a real-time view. The
 * whole-suit view shows three cards for the junior, middle and senior lists, plus a yesterday
 * ranking that is fetched 20 rows at a time as the player scrolls. The real-time view is paged 8
 * rows at a time with left and right buttons. CreateTotalItem must run first because it calls
 * Init, which loads prefabs, finds transforms and registers the fixed buttons. Every request goes
 * out through the WWWHeadquartersMsg coroutine, and replies come back to HandOutMesssage, which
 * routes them by message type. The isTotalRank flag decides which view Update tracks and which
 * list RGBString checks.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LitJson;
public class PKRankOperation : MessageModel
{
    private TWFunctionClass functionClass;
	private GameObject prefabBigItem, prefabSmallItem1, prefabSmallItem2;
	public List<int> hasReceieveList = new List<int>();
    public List<PointForServerData> pointForList = new List<PointForServerData>();
	private Transform pageClip;
    /// <summary>
    /// Local y of the scroll clip, captured on mouse down and used to work out how far the
    /// yesterday list has been scrolled.
    /// </summary>
    float downPosY;
    private Transform itemParent;

	/// <summary>
	/// Yesterday rows from every reply received so far; pages are appended here and only cleared
	/// when another card is picked.
	/// </summary>
	private List<RankData> m_RankTotalList;
    bool isTotalRank;                           
    /// <summary>
    /// Row transforms created for the yesterday list; its count is both the next request's begin
    /// offset and the index of the next row to build.
    /// </summary>
    List<Transform> item_List = new List<Transform>();
    /// <summary>
    /// Scroll steps that have already triggered a request, so each step asks the server only once.
    /// </summary>
    List<int> create_List = new List<int>();
    Transform totalRankParent;
    /// <summary>
    /// End offset of the real-time page that was last requested.
    /// </summary>
    int nowTimeRankCount;
    /// <summary>
    /// Page step of +8 or -8 passed to RequestOpenPKRank.
    /// </summary>
    int turnPage;
    public int timeRankTotal;
    private Transform btnRight,btnLeft;
    public List<RankData> rankData_List;
    /// <summary>
    /// Counts real-time replies; a value of 1 means the first page, which sets up the buttons
    /// differently.
    /// </summary>
    int firstTimeRank;
    /// <summary>
    /// Which of the three cards is selected (1 to 3); it is sent as rankType and matched against
    /// card index + 1.
    /// </summary>
    int rankType;
    /// <summary>
    /// Set when a card is clicked so the next yesterday reply rebuilds the list instead of
    /// appending to it.
    /// </summary>
    bool isRankType;
    /// <summary>
    /// The card whose Checkmark is currently shown.
    /// </summary>
    Transform nowClickRankType;
    /// <summary>
    /// Offset of the first row on the real-time page, used to number the displayed ranks.
    /// </summary>
    int rankStartNum;
    /// <summary>
    /// Sets up the lists, fixed buttons, prefabs and panel transforms; rankType starts from the
    /// arena type so the matching card is checked on open.
    /// </summary>
    private void Init()
    {
        functionClass = new TWFunctionClass();
        m_RankTotalList = new List<RankData>();
        rankData_List = new List<RankData>();
        FixedBtnEvent();
        prefabBigItem = Resources.Load("XX_UI/PKModel/RankBigItem") as GameObject;
        prefabSmallItem1 = Resources.Load("XX_UI/PKModel/PkRankItem1") as GameObject;
        prefabSmallItem2 = Resources.Load("XX_UI/PKModel/PkRankItem2") as GameObject;

        totalRankParent = transform.Find("TargetWindow/RankType/WholeSuitPanel/Panelparent");
        pageClip = totalRankParent.Find("Panel/ClipPanel");
        itemParent = pageClip.Find("Gird");

        btnRight = transform.Find("TargetWindow/RankType/RealTimePanel/ButtonRight");
        btnLeft = transform.Find("TargetWindow/RankType/RealTimePanel/ButtoncLeft");
        isTotalRank = true;
        rankType = MagicMainMode.Instance.ArenaType();
    }
	/// <summary>
	/// Builds the three cards under the panel's parent, 161 apart (y 110, -51, -212), then fills
	/// the yesterday list from the same reply.
	/// </summary>
	public void CreateTotalItem(JsonData json)
	{
        Init();
        for (int i = 0; i < 3; i++)
        {
            GameObject item = functionClass.AddObjReturn(totalRankParent.parent, prefabBigItem, new Vector3(-226, 110 - i * 161, 0), "item_" + i);
            if (item != null)
            {
                JsonData temp = null;
                if (i == 0)
                {
                    temp = json["juniorList"];
                }
                else if (i == 1)
                {
                    temp = json["middleList"];
                }
                else
                {
                    temp = json["seniorList"];
                }
                ThreeRankJsonData(temp, item.transform, i);
            }
        }
        YesterdayListRank(json);
	}

    /// <summary>
    /// Parses the yesterday rows, then lays every row in m_RankTotalList onto a new page, 40 apart
    /// starting at y 207, and records each one in item_List.
    /// </summary>
    private void YesterdayListRank(JsonData json)                       //昨日排名
    {
        ReceieveYesterdayList(json);
        if (itemParent == null){return;}
        GameObject pageTarget = functionClass.NewPageTarget(0, 0, 434, 430, itemParent);
        GameObject item = null;
        for (int i = 0; i < m_RankTotalList.Count; i++)
        {
            item = functionClass.AddObjReturn(pageTarget.transform, prefabSmallItem1, new Vector3(-2, 207 - i * 40, 0), "item_" + i);
            UpdateItem(item.transform, m_RankTotalList[i], i);
            item_List.Add(item.transform);
        }
    }

    /// <summary>
    /// Click handler for the cards. The checkmark moves before the same-card check, so clicking the
    /// current card only refreshes its mark. Otherwise the scroll is reset, the old page and all
    /// three lists are cleared, and a request is made from offset 0, because item_List is empty
    /// after Clear. A name outside item_0 to item_2 keeps the old rankType.
    /// </summary>
    private void YesterdayListType()
    {
        UIEventTrigger data = UIEventTrigger.current;
        Transform tran = nowClickRankType.Find("Checkmark");
        if (tran != null)
        {
            tran.gameObject.SetActive(false);
        }
        tran = data.transform.Find("Checkmark");
        if (tran != null)
        {
            tran.gameObject.SetActive(true);
        }
        if (nowClickRankType == data.transform)
        {
            return;
        }
        functionClass.RestorePanel(pageClip.gameObject, Vector3.zero,Vector2.zero);
        nowClickRankType = data.transform;
        tran = itemParent.Find("Page_0");
        if (tran != null)
        {
            Destroy(tran.gameObject);
            tran = null;
        }
        m_RankTotalList.Clear();
        create_List.Clear();
        item_List.Clear();
        if (data.name == "item_0")
        {
            rankType = 1;
        }
        else if (data.name == "item_1")
        {
            rankType = 2;
        }
        else if (data.name == "item_2")
        {
            rankType = 3;
        }
        isRankType = true;
        RequestYesterdayRank(item_List.Count);
    }

    /// <summary>
    /// Appends each non-null entry of "yesterList" as a RankData holding rank, name, level and vip
    /// level.
    /// </summary>
    private void ReceieveYesterdayList(JsonData json)
    {
        JsonData list = json["yesterList"];
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
				RankData data = new RankData();
                data.One = (int)list[i]["rank"];
                data.Two = list[i]["name"].ToString();
                data.Three = (int)list[i]["level"];
                data.Four = (int)list[i]["vipLevel"];
                m_RankTotalList.Add(data);
            }
        }
    }

    /// <summary>
    /// Fills one card with its PVP1 to PVP3 sprite and the Player1, Player2 and later name and
    /// level labels, makes the card clickable, and checks it if it matches rankType.
    /// </summary>
    private void ThreeRankJsonData(JsonData jsonList, Transform root, int number)
    {
        functionClass.PathChangeSprite(root, "Type", "PVP" + (number + 1));
        for (int i = 0; i < jsonList.Count; i++)
        {
            if (jsonList[i] != null)
            {
                functionClass.PathChangeLabelText(root, "Player" + (i + 1) + "/Level", "Lv: " + jsonList[i]["level"].ToString());
                functionClass.PathChangeLabelText(root, "Player" + (i + 1) + "/Name", jsonList[i]["name"].ToString());
            }
        }
        TWFunctionClass.RegisteredBtnEvent(root, string.Empty,new EventDelegate.Callback(YesterdayListType),ButtonType.UIEventTrigger);
        if (number == rankType - 1)
        {
            nowClickRankType = root;
            root = root.Find("Checkmark");
            if (root != null)
            {
                root.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Lazy loading works only in the whole-suit view. On a press, the clip's y is divided into
    /// steps of 300. For example, y 650 gives step 2. Each new step above 0 requests the next 20
    /// rows, up to 100 rows created.
    /// </summary>
    void Update()
    {
        if (isTotalRank == false) {return ;}
        if (Input.GetMouseButtonDown(0))
        {
            downPosY = pageClip.localPosition.y;
            // The cast applies to downPosY before the division, so the fraction is dropped first.
            int createIndex = (int)downPosY / 300;
            if (createIndex > 0 && item_List.Count < 100)
            {
                bool isCreate = true;
                for (int j = 0; j < create_List.Count; j++)
                {
                    if (create_List[j] == createIndex)
                    {
                        isCreate = false;
                        break;
                    }
                }
                if (isCreate)
                {
                    create_List.Add(createIndex);
                    RequestYesterdayRank(item_List.Count);
                }
            }
        }
        // While the button is held, row visibility follows the scroll every frame.
        if (Input.GetMouseButton(0))
        {
            PositionDuiq();
        }
    }

    /// <summary>
    /// Shows only rows whose position within the clip lies between -700 and 700 and hides the rest,
    /// so off-screen rows stay inactive. activeSelf is checked first so SetActive is called only
    /// when the state changes.
    /// </summary>
    private void PositionDuiq()
    {
        for (int i = 0; i < item_List.Count; i++)
        {
            Vector3 vector = pageClip.localPosition + item_List[i].localPosition;
            if (vector.y > -700 && vector.y < 700)
            {
                if (item_List[i].gameObject.activeSelf == false)
                {
                    item_List[i].gameObject.SetActive(true);
                }
            }
            else if (item_List[i].gameObject.activeSelf == true)
            {
                item_List[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Appends up to 20 rows for the newly received data under the existing page, each 40 below the
    /// last. For example, with 20 rows the last sits at 207 - 19*40 = -553, so row 20 goes to -593.
    /// It stops if the page or the last row is missing.
    /// </summary>
    private void UpdateCreateItem()
    {
        int length = item_List.Count;
        Transform tran = itemParent.Find("Page_0");
        if (tran == null) {return ;}
        Transform itemTemp = tran.transform.Find("item_" + (length - 1));
        if (itemTemp == null){return;}
        int createCount = 0;
        for (int i = length; i < m_RankTotalList.Count; i++)
        {
            float pos_y = itemTemp.localPosition.y - 40 - 40 * (i - length);
            GameObject item = functionClass.AddObjReturn(tran, prefabSmallItem1, new Vector3(-2, pos_y, 0), "item_" + i);
            UpdateItem(item.transform, m_RankTotalList[i], i);
            item_List.Add(item.transform);
            createCount += 1;
            if (createCount >= 20)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Writes the five columns, each colored by the row's rank, then lets SetRankElement decorate
    /// the row from its index and rank.
    /// </summary>
    private void UpdateItem(Transform item, RankData rank, int number)
    {
        functionClass.PathChangeLabelText(item, "One", RGBString(rank.One.ToString(), rank.One));
        functionClass.PathChangeLabelText(item, "Two", RGBString(rank.Two.ToString(), rank.One));
        functionClass.PathChangeLabelText(item, "Three", RGBString(rank.Three.ToString(), rank.One));
        functionClass.PathChangeLabelText(item, "Four", RGBString(rank.Four.ToString(), rank.One));
        functionClass.PathChangeLabelText(item, "Five", RGBString(rank.five.ToString(), rank.One));
        WindowElementFunction.SetRankElement(item, number, rank.One);
    }

    /// <summary>
    /// Rank coloring is applied only while the active view holds a small list: the first real-time
    /// page (nowTimeRankCount of 8 or less) or 20 or fewer yesterday rows.
    /// </summary>
    private string RGBString(string str, int number)
    {
        if (isTotalRank == false && nowTimeRankCount <= 8)
        {
            str = WindowElementFunction.SetRankRGB(str, number);
        }
        if (isTotalRank && m_RankTotalList.Count <= 20)
        {
            str = WindowElementFunction.SetRankRGB(str, number);
        }
        return str;
    }
    /// <summary>
    /// Close button, the real-time toggle that starts paging from zero, and the whole-suit toggle
    /// that switches the mode back and removes the real-time page.
    /// </summary>
    public void FixedBtnEvent()
    {
        string path = "TargetWindow/CloseButton";
        TWFunctionClass.RegisteredBtnEvent(this.transform, path, new EventDelegate.Callback(() => {CloseWindow(gameObject);}), ButtonType.UIButton);
        path = "TargetWindow/ButtonS/Toggle_RealTime";
        TWFunctionClass.RegisteredBtnEvent(this.transform, path, new EventDelegate.Callback(() => { CreateItem(); }), ButtonType.UIEventTrigger);
        path = "TargetWindow/ButtonS/Toggle_WholeSuit";
        TWFunctionClass.RegisteredBtnEvent(this.transform, path, new EventDelegate.Callback(()=> { isTotalRank = true;DestroyPage();}), ButtonType.UIEventTrigger);
    }

    /// <summary>
    /// Resets the paging state, disables the left button and resets the scroll. It then requests
    /// rows 0 to 8, after which nowTimeRankCount is 8.
    /// </summary>
    private void CreateItem()
    {
        SetBoxCollider(btnLeft, false, "right1");
        turnPage = 8;
        firstTimeRank = 0;
        nowTimeRankCount = 0;
        rankStartNum = 0;
        isTotalRank = false;
        functionClass.RestorePanel(pageClip.gameObject,Vector3.zero,Vector2.zero);
        PositionDuiq();
        RequestOpenPKRank(nowTimeRankCount, turnPage, "realTimeRank", RequestMessageType.PKRANKTIME);
    }

    /// <summary>
    /// Sets the step from the clicked button's name. After paging back to the start,
    /// nowTimeRankCount is 0, so Right first sets it to 8 and then requests rows 8 to 16.
    /// </summary>
    public void RankTurnPage()
    {
        UIButton button = UIButton.current;
        switch (button.name)
		{
		case "ButtoncLeft":
            turnPage = -8;
			break;
		case "ButtonRight":
            turnPage = 8;
            if (nowTimeRankCount == 0) { nowTimeRankCount = 8; }
			break;
		default:
		    break;
		}
        RequestOpenPKRank(nowTimeRankCount, turnPage, "realTimeRank", RequestMessageType.PKRANKTIME);
    }

    /// <summary>
    /// Works out the window and moves nowTimeRankCount to count + interval. A negative count or
    /// result sends nothing. Going back, the window ends at the new count and begins 8 below it.
    /// For example, (24, -8) gives begin 8, end 16 and a new count of 16. Going back to 8 resets
    /// the count to 0, so (16, -8) gives begin 0, end 8 and a count of 0.
    /// </summary>
    private void RequestOpenPKRank(int count, int interval, string type, RequestMessageType requestType)
    {
        if (count < 0 || count + interval < 0) { return; }
        int begin = count;
        int end = count + interval;
        if (interval < 0)
        {
            nowTimeRankCount = count + interval;
            if (nowTimeRankCount == 8) { nowTimeRankCount = 0; }
            begin = count + interval - 8;
        }
        else
        {
            nowTimeRankCount = count + interval;
        }
        string str = "&begin=" + begin + "&end=" + end;
		string url = TFJSONDataType.GetInstance.RequestPath("jingjichang/operator.do;", "?type=" + type + str);
		Dictionary<string, string> sendData = new Dictionary<string, string>();
		sendData.Add("type", type);
		sendData.Add("begin", begin.ToString());
		sendData.Add("end", end.ToString());
        StartCoroutine(WWWHeadquartersMsg(sendData, url, requestType));
        // rankStartNum becomes the first row of the requested page (count - 8, or 0 on the first
        // page) for ReceieveTimeRank to number from.
        if (nowTimeRankCount == 0) { rankStartNum = 0; }
        else { rankStartNum = (nowTimeRankCount - 8); }
    }

    /// <summary>
    /// Asks for a 20-row window of yesterday's ranking starting at count, for the selected
    /// rankType.
    /// </summary>
    private void RequestYesterdayRank(int count)
    {
        string str = "&begin=" + count + "&end=" + (count + 20) + "&rankType=" + rankType;
        string url = TFJSONDataType.GetInstance.RequestPath("jingjichang/operator.do;", "?type=yesterdayRank" + str);
		Dictionary<string, string> sendData = new Dictionary<string, string>();
		sendData.Add("type", "yesterdayRank");
		sendData.Add("begin", count.ToString());
		sendData.Add("end", (count + 20).ToString());
		sendData.Add("rankType", rankType.ToString());
        StartCoroutine(WWWHeadquartersMsg(sendData,url, RequestMessageType.PKRANKTOTAL));
    }

    /// <summary>
    /// Only replies whose result is "1" are handled; yesterday replies either rebuild the list
    /// after a card click or append and extend the rows.
    /// </summary>
    public override void HandOutMesssage(JsonData json, RequestMessageType mesgtype)
    {
        base.HandOutMesssage(json, mesgtype);
        string result = json["result"].ToString();
        if (result == "1")
        {
            switch (mesgtype)
            {
                case RequestMessageType.PKRANKTOTAL:
                    if (isRankType)
                    {
                        isRankType = false;
                        YesterdayListRank(json);
                    }
                    else
                    {
                        ReceieveYesterdayList(json);
                        UpdateCreateItem();
                    }
                    break;
                case RequestMessageType.PKRANKTIME:
                    ReceieveTimeRank(json);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Replaces the current page's rows with the new ones. Ranks are computed locally as
    /// rankStartNum + i + 1, so with rankStartNum 8 the first row shows 9. "sum" holds the total
    /// row count used by the paging buttons.
    /// </summary>
    private void ReceieveTimeRank(JsonData json)
    {
        firstTimeRank += 1;
        JsonData list = json["realTimeList"];
        timeRankTotal = (int)json["sum"];
        rankData_List.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null)
            {
				RankData data = new RankData();
                data.One = (rankStartNum + i) + 1;
                data.Two = list[i]["name"].ToString();
                data.Three = (int)list[i]["level"];
                data.Four = (int)list[i]["vip"];
                data.five = (int)list[i]["sumAtk"];
                rankData_List.Add(data);
            }
        }
        string str = json["myRank"].ToString();
        // A myRank of "0" or empty shows the fixed off-list text instead of a number.
        if (str == "0" || str == string.Empty) { str = "榜外"; }
        functionClass.PathChangeLabelText(this.transform, "TargetWindow/RankType/RealTimePanel/MyRank/Label",str);
        CreateRankTimeItem();
    }

    /// <summary>
    /// On the first reply, the right button is enabled only if at least 8 rows exist (sum / 8 of 1
    /// or more); later replies use ShowTurnPageBtn. DestroyPage removes the old page and returns
    /// the parent for the new one, whose rows sit 50 apart starting at y 128.
    /// </summary>
    private void CreateRankTimeItem()
    {
        if (firstTimeRank != 1)
        {
            ShowTurnPageBtn();
        }
        else
        {
            if (timeRankTotal / 8 < 1)
            {
                SetBoxCollider(btnRight, false,"right1");
            }
            else
            {
                SetBoxCollider(btnRight, true,"right");
            }
        }
        GameObject pageTarget = functionClass.NewGameObject("Page_0", "UI", DestroyPage());
        for (int i = 0; i < rankData_List.Count; i++)
        {
            GameObject item = functionClass.AddObjReturn(pageTarget.transform, prefabSmallItem2, new Vector3(0 , 128 - i * 50, 0), "rank" + i);
            UpdateItem(item.transform, rankData_List[i], i);
        }
    }

    /// <summary>
    /// Removes the real-time Page_0 if present and returns its parent, which may be null.
    /// </summary>
    private Transform DestroyPage()
    {
        Transform parent = transform.Find("TargetWindow/RankType/RealTimePanel/Pageparent");
        if (parent != null)
        {
            Transform tran = parent.Find("Page_0");
            if (tran != null)
            {
                Destroy(tran.gameObject);
                tran = null;
            }
        }
        return parent;
    }

    /// <summary>
    /// At or past the total, only Left works; at 0, only Right works; otherwise both work. For
    /// example, with a sum of 20 and a count of 24, Right is disabled.
    /// </summary>
    private void ShowTurnPageBtn()
    {
        if (nowTimeRankCount >= timeRankTotal)
        {
            SetBoxCollider(btnLeft, true,"right");
            SetBoxCollider(btnRight, false,"right1");
        }
        else if (nowTimeRankCount <= 0)
        {
            SetBoxCollider(btnLeft, false, "right1");
            SetBoxCollider(btnRight, true, "right");
        }
        else
        {
            SetBoxCollider(btnLeft, true, "right");
            SetBoxCollider(btnRight, true, "right");
        }
    }

    /// <summary>
    /// Shows a button as enabled ("right") or disabled ("right1") by changing its sprite and
    /// toggling its collider, which stops clicks when off. A null root is skipped.
    /// </summary>
    public void SetBoxCollider(Transform root,bool isresult,string sprname)
    {
        if (root == null) { return; }
        UIButton uiBtn = root.gameObject.GetComponent<UIButton>();
        uiBtn.normalSprite = sprname;
        functionClass.PathChangeSprite(root.transform, "Background", sprname);
        BoxCollider boxCollider = uiBtn.GetComponent<BoxCollider>();
        boxCollider.enabled = isresult;
    }
}
