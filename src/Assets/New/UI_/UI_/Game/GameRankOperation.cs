/*
 * Drives a paged leaderboard window with two ranking types, level and hero, showing nine rows per
 * page. Start, each type switch and each page turn call RequestRank, which asks the server for a
 * nine-rank window. The reply arrives through HandOutMesssage at ReceieveRank, which parses the
 * rows into rankData_List and then refreshes the page label and the row objects. Each page is kept
 * as a child named Page_ plus its number under the active type's parent, so a page that is visited
 * again is reused and shown again. nowNumber and reqMaxNumber change together, so that
 * reqMaxNumber stays at nowNumber times nine.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

//排行榜类

public class GameRankOperation : MessageModel
{
    /// <summary>
    /// 通用类class
    /// </summary>
    private TWFunctionClass functionClass;
    /// <summary>
    /// 排行Item
    /// </summary>
    private GameObject itemPrefab;
    /// <summary>
    /// 关卡排行parent
    /// </summary>
    private Transform levelRankTarget;
    /// <summary>
    /// 主角排行parent
    /// </summary>
    private Transform heroRankTarget;
    /// <summary>
    /// 排行parent
    /// </summary>
    private Transform rankTypeParent;
    /// <summary>
    /// 当前排行类型
    /// </summary>
    private string rankType;
    /// <summary>
    /// 当前页码
    /// </summary>
    private int nowNumber;
    /// <summary>
    /// 当前玩家排行
    /// </summary>
    public int maxRank;
    /// <summary>
    /// 向服务器请求数据个数
    /// </summary>
    private int reqMaxNumber;
    /// <summary>
    /// 排行总人数
    /// </summary>
    private int allNumber;
    /// <summary>
    /// 最大页码
    /// </summary>
    private int maxPage;


    /// <summary>
    /// 排行数据集合
    /// </summary>
    public List<RankData> rankData_List = new List<RankData>();

    void OnDestroy()
    {
        rankData_List.Clear();
    }

    void Awake()
    {
        // Created in Awake so that it exists before Start and any reply handler use it.
        functionClass = new TWFunctionClass();
    }

    void Start () 
    {
        itemPrefab = Resources.Load("XX_UI/Public_ui/RankItem") as GameObject;
        levelRankTarget = this.transform.Find("RankType/LevelParent");
        heroRankTarget = this.transform.Find("RankType/HeroParent");
        maxRank = 0;
        nowNumber = 1;
        rankTypeParent = levelRankTarget;
        rankType = "levelRank";
        reqMaxNumber = 9;
        // Requests ranks 1 through 9 of the level type; the panel is filled only when the reply
        // arrives.
        RequestRank(9);
    }

    void UpdateRankPanel()
    {
        // The page count must be recomputed from the newly received allNumber before rows are
        // built, because CreateItem compares against maxPage.
        PageChange();
        CreateItem();
    }

    void CreateItem()
    {
        Transform parent = rankTypeParent.Find("Page_" + nowNumber);
        if (parent != null)
        {
            // A cached last page is destroyed and falls through to be rebuilt, so its rows match
            // the received count. Earlier pages are updated in place by their rank plus index
            // names.
            if (nowNumber == maxPage)
            {
                Destroy(parent.gameObject);
                parent = null;
            }
            else
            {
                for (int k = 0; k < rankData_List.Count; k++)
                {
                    Transform item = parent.Find("rank" + k);
                    UpdateItem(item, rankData_List[k], k);
                }
                parent.gameObject.SetActive(true);
                return;
            }
        }

        GameObject newpage = functionClass.NewGameObject("Page_" + nowNumber, "UI", rankTypeParent);
        // Rows start 7 units below the page origin and step down by 40, so row 0 sits at -7 and
        // row 8 at -327.
        float val = -7;
        for (int i = 0; i < rankData_List.Count; i++)
        {
            GameObject item = functionClass.AddObjReturn(newpage.transform, itemPrefab, new Vector3(0, val - i * 40, 0), "rank" + i);
            UpdateItem(item.transform, rankData_List[i], i);
        }
    }
    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="item"></param>
    /// <param name="rankdata"></param>
    /// <param name="number"></param>
    void UpdateItem(Transform item, RankData rankdata, int number)
    {
        // Column One holds the computed rank number; every column is tinted by that same rank,
        // which also drives the item's rank element.
        functionClass.PathChangeLabelText(item, "One", RGBString(rankdata.One.ToString(), rankdata.One));
        functionClass.PathChangeLabelText(item, "Two", RGBString(rankdata.Two, rankdata.One));
        functionClass.PathChangeLabelText(item, "Three", RGBString(rankdata.Three.ToString(), rankdata.One));
        functionClass.PathChangeLabelText(item, "Four", RGBString(rankdata.Four.ToString(), rankdata.One));
        functionClass.PathChangeLabelText(item, "Five", RGBString(rankdata.five.ToString(), rankdata.One));

        WindowElementFunction.SetRankElement(item, number, rankdata.One);
    }

    string RGBString(string str, int number)
    {
        // Colouring applies only while maxRank is below 11. After parsing, that holds on the first
        // page (ranks 1 to 9) but not on a full second page, where maxRank ends at 18.
        if (maxRank < 11)
        {
            str = WindowElementFunction.SetRankRGB(str, number);
        }

        return str;
    }

    /// <summary>
    /// 仅适用于按钮点击
    /// 按钮点击事件
    /// </summary>
    public void FixedBtnMessage()
    {
        UIButton button = UIButton.current;
        // Dispatches on the clicked button's object name; any other name does nothing.
        switch (button.name)
        {
            case "CloseButton":
                StartCoroutine(WindowElementFunction.WaitCloseWindow(this.gameObject));
                break;
            case "ToggleLevel":
                BtnRankType("levelRank", levelRankTarget);
                break;
            case "ToggleHero":
                BtnRankType("heroRank", heroRankTarget);
                break;
            case "ButtonRight":
                BtnRank(1);
                break;
            case "ButtoncLeft":
                BtnRank(2);
                break;
        }
    }

    void BtnRankType(string type, Transform typeparent)
    {
        // Clicking the type that is already active sends no request.
        if (rankTypeParent != typeparent)
        {
            // Hiding has to happen before rankTypeParent is switched, because it searches under
            // the outgoing parent using the current nowNumber.
            RestoreRankType();
            rankType = type;
            rankTypeParent = typeparent;
            UpdateRankType();
        }
    }

    void RestoreRankType()
    {
        for (int j = 0; j < maxPage; j++)
        {
            Transform page = rankTypeParent.Find("Page_" + nowNumber);
            if (page != null)
            {
                page.gameObject.SetActive(false);
            }
        }
    }

    void UpdateRankType()
    {
        // Switching type restarts at page 1 with ranks 1 to 9.
        maxRank = 0;
        nowNumber = 1;
        reqMaxNumber = 9;
        RequestRank(reqMaxNumber);
    }

    /// <summary>
    /// 上一页/下一页
    /// </summary>
    /// <param name="stat"></param>
    void BtnRank(int stat)
    {
        Transform hide = null;
        if (rankTypeParent == null)
        {
            return;
        }
        if (stat == 1)
        {
            // Moving forward is allowed only below maxPage. For example, going from page 2 to page
            // 3 raises reqMaxNumber from 18 to 27 and requests ranks 19 to 27. PageChange updates
            // the label at once, before the new rows arrive.
            if (nowNumber < maxPage)
            {
                reqMaxNumber += 9;
                nowNumber++;
                RequestRank(reqMaxNumber);
                PageChange();
            }
            // After the move, the page just left is nowNumber minus 1 and is hidden; the new page
            // appears when CreateItem activates it or builds it.
            hide = rankTypeParent.Find("Page_" + (nowNumber - 1));
        }
        else if (stat == 2)
        {
            if (nowNumber > 1)
            {
                // Moving back mirrors moving forward: going from page 3 to page 2 drops
                // reqMaxNumber from 27 to 18 and requests ranks 10 to 18.
                reqMaxNumber -= 9;
                nowNumber--;
                RequestRank(reqMaxNumber);
                PageChange();
            }
            hide = rankTypeParent.Find("Page_" + (nowNumber + 1));
        }
        if (hide != null)
        {
            hide.gameObject.SetActive(false);
        }
    }

    void PageChange()
    {
        // Ceiling division by nine: an allNumber of 20 gives 3 pages, 18 gives 2, and 0 gives 0,
        // which is raised to 1 below.
        if (allNumber % 9 == 0)
        {
            maxPage = allNumber / 9;
        }
        else
        {
            maxPage = allNumber / 9 + 1;
        }
        if (maxPage <= 0)
        {
            maxPage = 1;
        }
        functionClass.PathChangeLabelText(this.transform, "Bottom/Label", nowNumber+"/"+maxPage);
    }

    public override void HandOutMesssage(JsonData json, RequestMessageType mesgtype)
    {
        base.HandOutMesssage(json, mesgtype);
        // Only a result of "1" is acted on, and then only for GAMERANK; other results and message
        // types are ignored.
        string result = json["result"].ToString();
        switch (result)
        {
            case "1":
                switch (mesgtype)
                {
                    case RequestMessageType.GAMERANK:
                        ReceieveRank(json);
                        break;
                }
                break;
            default:

                break;
        }
    }

    #region 请求排行数据
    void RequestRank(int max)
    {
        if (max <= 0)
        {
            return;
        }
        // Asks for an inclusive nine-rank window ending at max, so max 18 gives start 10 and end
        // 18. The same values go into both the query string and the form fields.
        string request = "?type=" + rankType + "&start=" + (max - 8) + "&end=" + max;
        string path = TFJSONDataType.GetInstance.RequestPath("rank/operator.do;", request);
        Dictionary<string, string> way = new Dictionary<string, string>()
        {
            {"type",rankType},
            {"start",(max - 8).ToString()},
            {"end",max.ToString()}
        };
        StartCoroutine(WWWHeadquartersMsg(way, path, RequestMessageType.GAMERANK));
    }

    void ReceieveRank(JsonData json)
    {
        // allNum is the total ranked count used for the page arithmetic; playerRank is shown as
        // given, after the colour tag.
        allNumber = (int)json["allNum"];
        JsonDataRankData(json);
        string Rank = json["playerRank"].ToString();
        functionClass.PathChangeLabelText(this.transform, "Player/Rank", "[3b2920]" + Rank);
        // Rows must be parsed before UpdateRankPanel, because CreateItem reads rankData_List and
        // RGBString reads maxRank.
        UpdateRankPanel();
    }
    #endregion

    #region 数据解析 Json->class
    /// <summary>
    /// 服务器数据json->custom data class
    /// </summary>
    /// <param name="json">服务器数据</param>
    void JsonDataRankData(JsonData json)
    {
        string rankkey = string.Empty;
        string threeKey = string.Empty;
        string fourKey = string.Empty;
        string fiveKey = string.Empty;
        // Both types share the Three, Four and Five slots of RankData but fill them from different
        // JSON keys.
        switch (rankType)
        {
            case "levelRank":
                rankkey = "levelRankList";

                threeKey = "level";
                fourKey = "vipLevel";
                fiveKey = "starNum";
                break;
            case "heroRank":
                rankkey = "heroRankList";

                threeKey = "vipLevel";
                fourKey = "orangeNum";
                fiveKey = "purpleNum";
                break;
        }
        JsonData rankData = json[rankkey];
        // The list is cleared only when the type's list key is present in the reply; otherwise the
        // previous rows remain.
        if (rankData != null)
        {
            // maxRank starts at the number of ranks before this page, then counts up once per row
            // to give each row its rank. On page 2 (reqMaxNumber 18) it starts at 9 and labels the
            // rows 10 through 18.
            maxRank = reqMaxNumber - 9;
            rankData_List.Clear();
            for (var i = 0; i < rankData.Count; i++)
            {
                // Null entries are skipped without using up a rank number, so the rows after them
                // move up one rank.
                if (rankData[i] != null)
                {
                    maxRank++;
                    RankData data = new RankData();
                    data.One = maxRank;
                    data.Two = rankData[i]["name"].ToString();
                    data.Three = (int)rankData[i][threeKey];
                    data.Four = (int)rankData[i][fourKey];
                    data.five = (int)rankData[i][fiveKey];
                    rankData_List.Add(data);
                }
            }
        }
    }
    #endregion
}
