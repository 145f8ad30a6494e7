/*
 * A seven-day login reward window. After the window assets finish loading, it builds seven
 * swipeable pages, each with two reward items and a claim button, fills them from the server's
 * seven-day data, and scrolls to the page for canReceiveDays. Update turns the scroll offset into
 * a "page/7" label shortly after each mouse release. Buttons are routed by GameObject name through
 * FixedMessage. A claim sends a request whose reply arrives in HandOutMesssage, and nowReceieveDay
 * carries the clicked button from the click to that reply.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// 七天登录
/// 控制着第OnToday天数相对应的下标
/// 不能领取为-1
/// </summary>
public class SevenDaysOperation : MessageModel
{
    //窗口根节点
    GameObject windowTarget;
    //英雄数据
    HeroXmlData heroXmlData;
    //常用的方法类
    TWFunctionClass functionClass;
    //格子父目标
    Transform gridTarget;
    //能领取的天数
    public int canReceiveDays;
    //已经领取的天数
    public int hasSevenDay;
    //天数
    string receieveDay = "1";
    //已经领取的天数
    public string hasReceive;
    //已经领取的天数
    List<string> hasReceive_list;
    //按钮的prefab
    GameObject prefabBtn;
    //鼠标抬起来的开关
    bool isMouseUp;
    //圈
    Transform circleParent;
    //计时器
    float timee;
    //标签
    UILabel labelValue;
    //现在领取的天数
    Transform nowReceieveDay;

    void OnDestroy()
    {
        hasReceive_list.Clear();
    }

    void Awake()
    {
        functionClass = new TWFunctionClass();
        // LoadSucceed removes itself from this event as its first step, so the window is built
        // once per subscription.
        MainSceneOperation.LoadEventHandl += LoadSucceed;
    }

    /// <summary>
    /// 一直在判断鼠标抬起后时间
    /// </summary>
    void Update()
    {
        if(Input.GetMouseButtonUp(0))
        {
            isMouseUp = true;
            // Storing the release time lets Update wait 0.1 s before reading the scroll position.
            timee = Time.time;
        }

        //当滑动界面停止后0.1秒刷新当前天数数
        if (isMouseUp == true)
        {
            if (Time.time - timee >= 0.1f)
            {
                //number为当前神色的天数
                int number = Mathf.RoundToInt(circleParent.localPosition.x / 300);
                if (number<0)
                {
                    number *= -1;
                }
                number += 1;
                labelValue.text = number + "/7";


                // Resetting the flag makes the label update once per release instead of every
                // frame.
                isMouseUp = false;
            }
        }
    }

    //加载界面资源完成后
    void LoadSucceed(GameObject obj)
    {
        MainSceneOperation.LoadEventHandl -= LoadSucceed;
        WindowElementFunction.SetTextureSize(obj, new Vector2(876, 562));

       //获取页数数标签
        labelValue = transform.Find("WindowPanel/SevenPagePanel/PageNumber/LabelValue").GetComponent<UILabel>();
        // This sets the initial label, which Update replaces once the user swipes.
        labelValue.text = canReceiveDays + "/7";

        //获取中间父目标
        circleParent = transform.Find("WindowPanel/SevenPagePanel/Panel/ClipPanel");

        //获取格子
        gridTarget = circleParent.Find("Gird");

        //创建已经领取天数的按钮
        prefabBtn = Resources.Load("XX_UI/Public_ui/SevenBtn") as GameObject;

        //分割已经领取天数的字符串
        hasReceive_list = new List<string>();
        // hasReceive is a comma-separated list of claimed day numbers. It must be split before
        // UpdatePanel, because SetReceiveBtn reads this list.
        hasReceive_list = TWFunctionClass.StrInterception(hasReceive, ',');

        //若是没有领取的天数为-1需要清除列表
        for (int i = 0; i < hasReceive_list.Count; i++)
        {
            if (hasReceive_list[i] == "-1")
            {
                // "-1" means nothing is claimed yet. Clearing drops Count to 0, which also ends
                // the loop.
                hasReceive_list.Clear();
            }
        }

        //生成格子
        UpdatePanel();

        //显示窗口
        windowTarget = transform.Find("WindowPanel").gameObject;
        windowTarget.SetActive(true);

        // This counts claimed days after any "-1" marker has been removed. FixedMessage and
        // HandOutMesssage compare it with canReceiveDays.
        hasSevenDay = hasReceive_list.Count;

        GameObject grid = circleParent.Find("Gird").gameObject;
        UICenterOnChild centerOn = grid.GetComponent<UICenterOnChild>();
        // Centering is switched off while the panel is moved, then switched back on. For example,
        // canReceiveDays = 3 gives a position x of 15 + 2 × -300 = -585 and an offset of 600.
        centerOn.enabled = false;
        Vector3 posi = new Vector3(15 + (canReceiveDays - 1) * -300, 0, 0);
        Vector3 value = new Vector3((canReceiveDays - 1) * 300, 0, 0);
        functionClass.RestorePanel(circleParent.gameObject, posi, value);
        centerOn.enabled = true;
    }

    /// <summary>
    /// 刷新界面元素
    /// 以及设置属性
    /// </summary>
    private void UpdatePanel()
    {
        //设置格子部队头像
        heroXmlData = StoreXMLDataManage.GetInstance.GetHeroIdData(30604);
        if (heroXmlData != null)
        {
            string attribute = SetAttribut(heroXmlData.attack, heroXmlData.speed, heroXmlData.rang, heroXmlData.Hp);
            functionClass.PathChangeLabelText(transform, "WindowPanel/HeroAttribute", attribute);
            functionClass.PathChangeSprite(transform, "WindowPanel/SkillBtn/SkillIcon", heroXmlData.towerSkill.ToString());
            WindowElementFunction.SetPKSkillIcon(transform, heroXmlData.pkSkillId1 - 1, "WindowPanel/PKSkillBtn/SkillIcon");
        }

        //创建格子
        CreateGrid();
    }

    /// <summary>
    /// 生成格子
    /// </summary>
    private void CreateGrid()
    {
        // Each page's two items sit at x = -70 and x = 73 (-70 + 143).
        float restorePosition_X = -70 ;
        float name = 0;

        GameObject pageTarget = null;
        //获取效果的路径
        GameObject itemPath = Resources.Load("XX_UI/Public_ui/SevenItem") as GameObject;
        // The 14 iterations produce two items per page. Even values of i start a new page, so
        // pages 0 to 6 are created.
        for (int i = 0; i < 14; i++ )
        {
            if (i % 2 == 0)
            {
                int pageCount = i / 2;
                // Pages are laid out every 300 units, the same spacing Update and LoadSucceed use
                // for scrolling.
                pageTarget = functionClass.NewPageTarget(pageCount, 300 * pageCount, 230, 300, gridTarget);
                BoxCollider boxCollider = pageTarget.GetComponent<BoxCollider>();
                boxCollider.center = new Vector3(0, 50, 0);
                boxCollider.size = new Vector3(230, 140, 0);
                name = 0;
                restorePosition_X = -70;
                // Page indices are 0-based but day numbers are 1-based, so page 0 holds day 1's
                // button.
                SetReceiveBtn(pageCount + 1, pageTarget.transform);
            }
            // Items are named Item_0 and Item_1. EventBtnMessge reads the digit after "Item_" to
            // pick the reward type.
            functionClass.AddObj(pageTarget.transform, itemPath, new Vector3(restorePosition_X, 42, 0), "Item_" + name);
            name++;
            restorePosition_X += 143;
        }
        FilleElement();
    }

    /// <summary>
    /// 设置领取按钮
    /// </summary>
    private void SetReceiveBtn(int day, Transform parent)
    {

        GameObject obj = functionClass.AddObjReturn(parent, prefabBtn, new Vector3(0, -60, 0), "SevenBtn");
        UIButton uibtn = obj.GetComponent<UIButton>();
        // Every claim button is named "SevenBtn" and sends clicks to FixedMessage, which then
        // finds the day from the parent page's name.
        EventDelegate.Add(uibtn.onClick, FixedMessage);
        bool has = false;
        //判断那些已经领取的或者没有领取的天数
        if (hasReceive_list != null)
        {
            for (int i = 0; i < hasReceive_list.Count; i++)
            {
                // Days are compared as strings against the split hasReceive entries.
                if (hasReceive_list[i] == day.ToString())
                {
                    SetBtnBoxCollider(obj);
                    functionClass.PathChangeLabelText(obj.transform, "Label", "已领取");
                    has = true;
                    break;
                }
            }
        }

        if (!has)
        {
            // Unclaimed days beyond canReceiveDays get the "领取" label. Other unclaimed days keep
            // the prefab's label.
            if (day > canReceiveDays)
            {
                functionClass.PathChangeLabelText(obj.transform, "Label", "领取");
            }
        }

    }

    /// <summary>
    /// 设置按钮禁用状态
    /// </summary>
    private void SetBtnBoxCollider(GameObject root)
    {
        UIButton uibtn = root.GetComponent<UIButton>();
        // A claimed button gets the yellow sprite and loses its collider, so it can no longer be
        // clicked.
        uibtn.normalSprite = "yellow_small";
        BoxCollider boxC = root.GetComponent<BoxCollider>();
        boxC.enabled = false;
    }

    /// <summary>
    /// 填充格子元素
    /// 以及设置属性
    /// </summary>
    private void FilleElement()
    {
        List<SevenData> items = SevenDayDataManage.Instance.m_ServerData_list;
        for (int i = 0; i < items.Count; i++)
        {
            // Each server entry's days value is 1-based, so day d fills Page_(d-1).
            Transform pageTarget = gridTarget.Find("Page_" + (items[i].days - 1));

            Transform itemObj = pageTarget.Find("Item_0");
            // Item_0 shows the gift prop (type 21), and Item_1 shows the hero chip (type 61).
            // EventBtnMessge uses the same pairing.
            SetItem(itemObj, TextureType.Prop, items[i].giftId, 21, items[i].giftNumber);

            itemObj = pageTarget.Find("Item_1");
            SetItem(itemObj, TextureType.HeroHead, items[i].heroChipID, 61, items[i].heroChipNumber);
        }
    }

    /// <summary>
    /// 设置Item
    /// </summary>
    /// <param name="item"></param>
    private void SetItem(Transform item,TextureType type,int id,int proptypeid,int number)
    {
        PropData prop = StoreXMLDataManage.GetInstance.GetXmlTotalData(id, proptypeid);
        if (prop == null)
        {
            // If no table entry exists, the item gets no quality, texture or click handler.
            return;
        }

        //设置品质
        int qualityitem = TFWordWithTableClass.GetInstance().GetColorID(prop.propQuality);

        functionClass.PathChangeSprite(item, "Background", "ground_" + qualityitem);
        functionClass.PathChangeLabelText(item, "TopLeft_Number", number + "");

        //获取英雄品质颜色
        string colorName = TFWordWithTableClass.GetInstance().GetColorRGB(qualityitem);
        functionClass.PathChangeLabelText(item, "Bottom_name", colorName + prop.propName);

        //获取Texture
        Transform gift_texture = item.Find("Texture");
        if (gift_texture != null)
        {
            // The texture is renamed to the reward id. EventBtnMessge later reads this name back
            // with int.Parse to open the tips dialog.
            gift_texture.name = id + "";
        }

        int propItemId = prop.propItemID;

        LoadTexture.GetInsatnce.FindBundleTexture(propItemId, type, gift_texture);

        //设置Tips提示窗口
        UIEventTrigger uiEvent = item.GetComponent<UIEventTrigger>();
        EventDelegate.Add(uiEvent.onClick, EventBtnMessge);
    }

    /// <summary>
    /// 设置属性
    /// </summary>
    /// <param name="atk"></param>
    /// <param name="speed"></param>
    /// <param name="rang"></param>
    /// <param name="hp"></param>
    /// <returns></returns>
    public string SetAttribut(int atk, int speed, int rang, int hp)
    {
        // NGUI color tags show yellow captions and green values, and [-] closes the previous
        // color.
        string attribute = "[-][ffff00]攻  击 : [-]  [00ff05]" + atk;
        attribute += "[-][ffff00]\n攻  速 : [-]  [00ff05]" + speed;
        attribute += "[-][ffff00]\n范  围 : [-]  [00ff05]" + rang;
        attribute += "[-][ffff00]\n血  量 : [-]  [00ff05]" + hp;

        return attribute;
    }

    /// <summary>
    /// 点击事件管理
    /// </summary>
    public void EventBtnMessge()
    {
        // The trigger that fired is an item set up in SetItem.
        UIEventTrigger uiEvent = UIEventTrigger.current;
        string target = uiEvent.name;

        if (target.Length > 5)
        {
            // For example, "Item_1" has length 6, so Substring(5) gives "1" and the default case
            // uses type 61. "Item_0" gives "0" and uses type 21.
            string name = target.Substring(5, target.Length - 5);
            UITexture gift_tex = uiEvent.gameObject.GetComponentInChildren<UITexture>();
            switch (name)
            {
                case "0":
                    // The child texture's name is the reward id assigned in SetItem.
                    functionClass.DialogPropGift(transform, uiEvent.transform, int.Parse(gift_tex.name), 21, true);
                    break;
                default:
                    functionClass.DialogPropGift(transform, uiEvent.transform, int.Parse(gift_tex.name), 61, true);
                    break;
            }
        }
    }

    /// <summary>
    /// 点击事件管理
    /// </summary>
    public void FixedMessage()
    {
        UIButton uiBtn = UIButton.current;
        // The button is kept so that HandOutMesssage can mark it claimed when the server replies.
        nowReceieveDay = uiBtn.transform;
        switch (uiBtn.name)
        {
            case "CloseButton":
                // Closing clears menu effect 4 only when the claimed count has reached the number
                // of receivable days.
                if (hasSevenDay >= canReceiveDays)
                {
                    MainUpdateOpenModel.Instance.DestoryBtnEffect(4);
                }

                CloseWindow(this.gameObject);
                break;
            case "SkillBtn":
                //设置关卡技能提示框
                PropDataManage.GetInstance.SetSkillDialog(transform, uiBtn.gameObject, heroXmlData.towerSkill, heroXmlData.attack, 0);
                break;
            case "SevenBtn":
                //只能过去比现在天数的记录
                string pageName = nowReceieveDay.parent.name;
                // The parent is a page named "Page_n". For example, "Page_2" gives "2", which
                // becomes day 3.
                string receieveString = pageName.Substring(5, pageName.Length - 5);

                //真实布局的不一样需要加1
                int indexRecorde = int.Parse(receieveString) + 1;
                receieveDay = indexRecorde.ToString();
                // Days past canReceiveDays only show a warning, for example "登陆5天可以领取", and no
                // request is sent.
                if (int.Parse(receieveDay) > canReceiveDays)
                {
                    WarnWordsMessage("登陆" + receieveDay + "天可以领取");
                }
                else
                {
                    RequestSevenDay();
                }
                break;
            case "PKSkillBtn":
                PropDataManage.GetInstance.SetPKSkillDialog(transform, uiBtn.gameObject, heroXmlData.heroId, 0);
                break;
        }
    }

    /// <summary>
    /// 请求服务器消息返回
    /// </summary>
    /// <param name="json"></param>
    /// <param name="mesgtype"></param>
    public override void HandOutMesssage(JsonData json, RequestMessageType mesgtype)
    {
        base.HandOutMesssage(json, mesgtype);

        string result = json["result"].ToString();
        // Only a result of "1" is processed, so a failed reply leaves the button unchanged.
        if (result == "1")
        {
            switch (mesgtype)
            {
                case RequestMessageType.SERVERDAYRECEIEVE:
                    GeneralTaskDataManage.Instance.SevenDayRewardData(json);
                    // This relies on nowReceieveDay still holding the button clicked before
                    // RequestSevenDay.
                    SetBtnBoxCollider(nowReceieveDay.gameObject);
                    functionClass.PathChangeLabelText(nowReceieveDay, "Label", "已领取");

                    hasSevenDay++;
                    // The reply's hasReceive list is checked for any day of 7 or more. When one is
                    // found and the claimed count has reached canReceiveDays, menu effect 4 is
                    // turned off. The loop stops at the first such entry.
                    List<string> receiveString = TWFunctionClass.StrInterception(json["hasReceive"].ToString(),',');
                    for (int i = 0; i < receiveString.Count; i++)
                    {
                        if (int.Parse(receiveString[i]) >= 7)
                        {
                            if (hasSevenDay >= canReceiveDays)
                            {
                                MainUpdateOpenModel.Instance.SetBtnEffect(4, false, false);
                            }
                            break;
                        }
                    }

                    break;
            }
        }

    }
    
    /// <summary>
    /// 请求消息
    /// </summary>
    private void RequestSevenDay()
    {
        // The day is sent both in the request path's query string and in the parameter dictionary.
        string _path = TFJSONDataType.GetInstance.RequestPath("xinshouReward/operator.do;", "?type=receive&day=" + receieveDay);
        Dictionary<string, string> _param = new Dictionary<string, string>();
        _param.Add("type","receive");
        _param.Add("day",receieveDay);
        // The reply is delivered to HandOutMesssage with the SERVERDAYRECEIEVE type.
        StartCoroutine(WWWHeadquartersMsg(_param, _path, RequestMessageType.SERVERDAYRECEIEVE));
    }
}
