/*
 * Builds and refreshes task or sign-in reward rows and turns a reward record into a list of props.
 * A single, lazily created instance holds several shared pieces: the helper objects, a cached slot
 * prefab, and four scratch lists that RewardProp clears and refills on each call. InitGride and
 * UpdateGride set a row's caption and button from its state, then call RewardProp and fill the
 * row's reward slots. RewardProp parses record fields through AddSignInReward and scales amounts
 * by player level in PropStackCount. The remaining methods map task type strings to guide targets,
 * open the matching screen, or open the reward dialog with server JSON.
 */
using UnityEngine;

using System;
using LitJson;
using System.Collections.Generic;
public class GeneralTaskDataManage
{
    private static GeneralTaskDataManage instance;
    private TWFunctionClass functionClass;
    private WindowElementFunction windowFunction;
    /// <summary>
    /// The constructor is private, so the only instance comes from Instance. It allocates the
    /// scratch lists that RewardProp reuses and the helper objects that the methods below call
    /// into.
    /// </summary>
    private GeneralTaskDataManage()
    {
        Reward_List = new List<RewardData>();
        rewardCount = new List<int>();
        basic_List = new List<int>();
        rag_List = new List<int>();
        functionClass = new TWFunctionClass();
        windowFunction = new WindowElementFunction();
    }
    /// <summary>
    /// Creates the instance on first access and returns that same object afterwards.
    /// </summary>
    public static GeneralTaskDataManage Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GeneralTaskDataManage();
            }
            return instance;
        }
    }

    // 给板子做赋值
    public List<PropData> InitGride(RewardGride gride, ItemRewardType type)
    {
        
        // Builds a row from scratch: finds row item_<number> on the grid's first page, sets its
        // caption, styles and renames its button by gride.state, then creates one slot per prop
        // under the row's Reward node.
        Transform reward = null;
        Transform item = gride.pageParent.Find("ClipPanel/Gird/Page_0/item_" + gride.number);
        functionClass.PathChangeLabelText(item, "Label", gride.desc);
        // These defaults cover state 0 and any state value not handled below: the button is named
        // Complete and labelled 去完成.
        string btnName = "Complete";
        string desc = "去完成";
        
        if (item != null)
        {
            reward = item.Find("Reward");
            
        	Transform btn = item.Find ("Button");
            if (gride.state == 1)
            {
                // State 1 renames the button Receive, which is the name the task guide step looks
                // up first under item_0.
                btnName = "Receive";
                desc = "领取";
				
            }
            else if (gride.state == 2 || gride.state == 3)
            {
                // States 2 and 3 both get the small sprite and a disabled collider, and the button
                // name stays Complete. They differ only in the label: 已领取 for state 2, 领取 for
                // state 3.
                desc = "已领取";
                if (gride.state == 3)
                {
                    desc = "领取";
                }

                functionClass.PathChangeSprite(btn, "Background", "yellow_small");
                BoxCollider btnColl = btn.gameObject.GetComponent<BoxCollider>();
                btnColl.enabled = false;
            }
            else if (gride.state == 0)
            {
                functionClass.PathChangeSprite(btn, "Background", "yellow_press");
            }
            // Renaming changes the button's path. For example, .../item_0/Complete becomes
            // .../item_0/Receive for state 1.
            btn.name = btnName;
            Transform label = btn.Find("Label");
            // Passes the state text and the name id_<task id> to NameLabelText; for task 12 the
            // name is id_12.
            functionClass.NameLabelText(label, desc, "id_" + gride.id);
            
            UIEventTrigger btnTrigger = btn.GetComponent<UIEventTrigger>();
            EventDelegate.Add(btnTrigger.onClick, gride.btnClick);
        }
        // Instance is this same object, because the constructor is private.
        List<PropData> propList = Instance.RewardProp(gride.id, type);
       
        CreateGrideItem(propList, reward, gride.equipClick, gride.heroClick);
        return propList;
    }
	/// <summary>
	/// Slot prefab loaded from Resources the first time it is needed, then shared by UpdateGride
	/// and CreateGrideItem.
	/// </summary>
	GameObject itemPrefab;
    /// <summary>
    /// Refreshes an existing row in place. Here item is the row's button, so its parent holds the
    /// caption Label and the Reward node. Unlike InitGride, it defaults to Receive, switches to
    /// Complete only for state 0, and never touches the collider.
    /// </summary>
    public List<PropData> UpdateGride(RewardGride gride, ItemRewardType type, Transform item)
    {
        functionClass.PathChangeLabelText(item.parent.transform, "Label", gride.desc);
        string btnName = "Receive";
        string desc = "领取";

        

        if (item != null)
        {
            if (gride.state == 0)
            {
                btnName = "Complete";
                desc = "去完成";
                functionClass.PathChangeSprite(item, "Background", "yellow_press");
            }
            item.name = btnName;
            // Only the first UILabel under the button is updated. If there is none, both the text
            // and the name stay as they were.
            UILabel label = item.GetComponentInChildren<UILabel>();
            if (label != null)
            {
                label.text = desc;
                label.name = "id_" + gride.id;	
            }

            UIEventTrigger btnTrigger = item.GetComponent<UIEventTrigger>();
            EventDelegate.Add(btnTrigger.onClick, gride.btnClick);
        }
        List<PropData> propList = Instance.RewardProp(gride.id, type);
        Transform reward = item.parent.Find("Reward");
        
        // Manages exactly four slot positions, item_0 to item_3. A missing slot is created only
        // when a prop will fill it; an existing slot is shown or hidden by whether its index is
        // below propList.Count. With 2 props, item_0 and item_1 are shown, and item_2 and item_3
        // are hidden if present.
        for (int n = 0; n < 4; n++)
        {
            Transform ti = reward.Find("item_" + n);
            if (ti == null)
            {
                if (n < propList.Count)
                {
                    if (itemPrefab == null)
                    {
                        itemPrefab = Resources.Load("XX_UI/Public_ui/Task/taskItem") as GameObject;
                    }
                    // Slots sit 135 units apart starting from x = -300, the same spacing
                    // CreateGrideItem uses. Slot 2 lands at -300 + 270 = -30.
                    int xx = -300 + 135 * n;	
                    Vector3 posx = new Vector3(xx, 0, 0);
                    ti = functionClass.AddObjReturn(reward, itemPrefab, posx, "item_" + n).transform;
                }
            }
            else
            {

                if (n > propList.Count - 1)
                {
                    ti.gameObject.SetActive(false);
                }
                else
                {
                    ti.gameObject.SetActive(true);
                }

            }
        }
        // Each prop is written into the slot with the same index. This needs item_i to exist for
        // every i below propList.Count, while the loop above only creates item_0 to item_3.
        for (int i = 0; i < propList.Count; i++)
        {
            Transform tran = reward.Find("item_" + i);
            WindowElementFunction.UpdateBackPackItem(tran.gameObject);
            windowFunction.SetXmlASinglePropData(propList[i], gride.equipClick, gride.heroClick, tran);
        }
        return propList;
    }
    // 任务板子
    public Transform CreateGrid(int totalcount, int pagecount, Transform root)
    {
        // Passes totalcount and pagecount with an 850 x 500 size to DrawPageFunction.CreateGrid.
        // It then creates the task panel from path under root, points the panel's SetGridItem at
        // the per-task row prefab, and returns the panel's transform.
        string path = "XX_UI/Public_ui/Task/TaskPanel";	// 路径
        DrawPageFunction.CreateGrid(totalcount, pagecount, 1, new Vector2(850, 500), 0, "ground_1");	// 创建Grid
        Transform itemGride = DrawPageFunction.CreateVecPanelTarget(root,		// 创建
            3, Vector3.zero, new Vector3(0, -23, 0), path).transform;
        SetGridItem sgi = itemGride.GetComponent<SetGridItem>();
        sgi.FindPrefad("XX_UI/Public_ui/Task/task");
		return itemGride;
    }

    // 给任务板子中的物品赋值
    public void CreateGrideItem(List<PropData> proplist, Transform parent, EventDelegate.Callback equip, EventDelegate.Callback hero)
    {
        // Lays slots left to right from x = -300 in steps of 135, and only props with a positive
        // propID get a slot. Names keep the list index, so for propIDs 5, 0, 7 the slots are
        // item_0 at -300 and item_2 at -165.
        if (itemPrefab == null)
        {
            itemPrefab = Resources.Load("XX_UI/Public_ui/Task/taskItem") as GameObject;
        }
        int x = -300;
        for (int i = 0; i < proplist.Count; i++)
        {
            if (proplist[i].propID > 0)
            {

                Vector3 pos = new Vector3(x, 0, 0);
                functionClass.AddObjReturn(parent, itemPrefab, pos, "item_" + i);
				x += 135;
            }
        }
        // SetSignleItemProp receives the whole list and the parent holding the new slots, together
        // with the equipment and hero callbacks.
        windowFunction.SetSignleItemProp(proplist, parent, equip, hero);

    }

    /// <summary>
    /// Handles a click on a reward slot. The child UITexture's name is parsed as a server ID and
    /// matched against propServerID to find the type for the gift dialog. If no prop matches, type
    /// stays 0; a non-numeric texture name makes int.Parse throw.
    /// </summary>
    public void OnClickEquipBtn(Transform root, GameObject target, List<PropData> proplist)
    {
        functionClass.EffectTarget(target.transform);
        UITexture texture = target.GetComponentInChildren<UITexture>();
        if (texture != null)
        {
            int type = 0;
            for (int i = 0; i < proplist.Count; i++)
            {
                if (proplist[i].propServerID == int.Parse(texture.name))
                {
                    type = proplist[i].propTypeID;
                    break;
                }
            }
            functionClass.DialogPropGift(root, target.transform, int.Parse(texture.name), type, true);
        }      
    }
    /// <summary>
    /// Same as OnClickEquipBtn but for heroes: the UITexture name is parsed as the ID, and no type
    /// lookup is done.
    /// </summary>
    public void OnClickHeroBtn(Transform root, GameObject target)
    {
        functionClass.EffectTarget(target.transform);

        UITexture texture = target.GetComponentInChildren<UITexture>();
        if (texture != null)
        {
           functionClass.DialogHeroGift(root, target.transform, int.Parse(texture.name));
        }
        
    }
    // 目标任务类型单
    public TaskGuideType TargetTaskType(string type)
    {
        // Strings that match no case below come back as MonsterWave.
        TaskGuideType gType = TaskGuideType.MonsterWave;
        // Any string starting with equipStar, such as equipStar3, maps to EquipStar. The length
        // check keeps Substring from throwing on strings shorter than nine characters.
        if (type.Length >= 9)
        {
            if (type.Substring(0, 9) == "equipStar")
            {
                gType = TaskGuideType.EquipStar;
                return gType;
            }
        }
        switch (type)
        {
            case "monsterWave":
                gType = TaskGuideType.MonsterWave;
                break;
            case "palyerLv":
                gType = TaskGuideType.PlayerLv;
                break;
            case "heroMaxLv":
                gType = TaskGuideType.HeroMaxLv;
                break;
            case "heroMaxOccurLevel":
                gType = TaskGuideType.HeroMaxOccurLevel;
                break;
            case "heroEquipMaxLv":
                gType = TaskGuideType.HeroEquipMaxLv;
                break;
            // Several keys collapse into one guide type. For example, heroColor4 counts as
            // HeroNum, and each of the three treasure keys counts as TreaHunt.
            case "heroNum":
            case "heroColor3":
            case "heroColor4":
            case "heroColor5":
                gType = TaskGuideType.HeroNum;
                break;
            case "equipColor4":
            case "equipColor5":
                gType = TaskGuideType.EquipColor;
                break;
            case "juniorTreasureNum":
            case "middleTreasureNum":
            case "seniorTreasureNum":
                gType = TaskGuideType.TreaHunt;
                break;
            case "clickStoneNum":
                gType = TaskGuideType.MidaTouch;
                break;
            case "winNum":
                gType = TaskGuideType.WinNum;
                break;
            case "register":
                gType = TaskGuideType.Register;
                break;
            case "vipLv":
                gType = TaskGuideType.VIPLv;
                break;
        }
        return gType;
    }
    // 目标任务单
    public void TargetTaskType(TaskGuideType type)
    {
        // Opens the screen tied to the given guide type. WinNum, and any value without a case,
        // does nothing.
        switch (type)
        {
            case TaskGuideType.MonsterWave:
                MainSceneOperation.Instance.GuideFight();
                break;
            case TaskGuideType.PlayerLv:
                MainSceneOperation.Instance.GuideFight();
                break;
            case TaskGuideType.HeroMaxLv:
                MainSceneOperation.Instance.BtnEvent(MainBtnEvent.BtnTrain, null);
                break;
            case TaskGuideType.HeroMaxOccurLevel:
                MainSceneOperation.Instance.BtnEvent(MainBtnEvent.BtnCare, null);
                break;
            case TaskGuideType.HeroEquipMaxLv:
                MainSceneOperation.Instance.BtnEvent(MainBtnEvent.BtnStrengthe, null);
                break;
            case TaskGuideType.HeroNum:
                MainSceneOperation.Instance.BtnEvent(MainBtnEvent.BtnRecrute, null);
                break;
            case TaskGuideType.HeroColor:
                MainSceneOperation.Instance.BtnEvent(MainBtnEvent.BtnTreasureHunt, null);
                break;
            case TaskGuideType.EquipColor:
                MainSceneOperation.Instance.BtnEvent(MainBtnEvent.BtnTreasureHunt, null);
                break;
            case TaskGuideType.EquipStar:
                MainSceneOperation.Instance.BtnEvent(MainBtnEvent.BtnStrengthe, null);
                break;
            case TaskGuideType.TreaHunt:
                MainSceneOperation.Instance.BtnEvent(MainBtnEvent.BtnTreasureHunt, null);
                break;
            case TaskGuideType.MidaTouch:
                MainSceneOperation.Instance.BtnEvent(MainBtnEvent.BtnMidas, null);
                break;
            case TaskGuideType.WinNum:
                break;
            case TaskGuideType.Register:
                // 进入攻略界面
                TFMainMenuPanel.instance.ClickOpenStrategyPanel();
                break;
            case TaskGuideType.VIPLv:
				TFMainMenuPanel.instance.OpenRechargePanel();
                break;
        }
    }
    /// <summary>
    /// The four scratch lists line up by index, so entry k describes the same reward in each list.
    /// This holds because RewardProp parses every field in the same order for all three segments.
    /// </summary>
    List<RewardData> Reward_List;
    // 总奖励数据=xml 单一奖励数据+角色等级*不同等级提升=xml 成长奖励数据
    List<int> rewardCount;
    // 基本奖励数据
    List<int> basic_List;
    // 成长奖励数据
    List<int> rag_List;
    /// <summary>
    /// Turns a reward record into props. Segment 0 of each field gives item IDs, segment 1 base
    /// amounts, and segment 2 per-level growth. Each amount becomes base + (player level - 1) *
    /// growth. The record comes from the XML table chosen by type; the returned list is new each
    /// call.
    /// </summary>
    public List<PropData> RewardProp(int id, ItemRewardType type)
    {
        List<PropData> prop_List = new List<PropData>();
        Reward_List.Clear();
        basic_List.Clear();
        rewardCount.Clear();
        rag_List.Clear();
        // For a type with no case below, this empty record is what gets parsed.
        SignInXmlData sigData = new SignInXmlData();
        switch (type)
        {
            case ItemRewardType.SignIn:
                sigData = StoreXMLDataManage.GetInstance.GetSignInData(id);
                break;
            case ItemRewardType.DayTask:
                sigData = StoreXMLDataManage.GetInstance.GetDayTaskRewardData(id);
                break;
            case ItemRewardType.GeneralTask:
                sigData = StoreXMLDataManage.GetInstance.GetGeneralTaskRewardData(id);
                break;
			case ItemRewardType.PointFor:
                sigData = StoreXMLDataManage.GetInstance.GetPointForRewardData(id);
           		break;
			case ItemRewardType.PKFight:
				sigData = StoreXMLDataManage.GetInstance.GetPKRewardData(id);
				break;
        }

        if(sigData != null)
        {
            // Each pass parses the ten fields in one fixed order, with type codes 1 to 4 and 11 to
            // 61. Pass i hands segment i of every field to AddSignInReward.
            for (int i = 0; i < 3; i++)
            {
                // 解析金币
                string str = functionClass.SignInStrInterception(sigData.coins, i);
                AddSignInReward(str, 1, i);
                // 解析经验
                str = functionClass.SignInStrInterception(sigData.exp, i);
                AddSignInReward(str, 2, i);
                // 解析军功
                str = functionClass.SignInStrInterception(sigData.exploit, i);
                AddSignInReward(str, 3, i);
                // 解析钻石
                str = functionClass.SignInStrInterception(sigData.diamond, i);
                AddSignInReward(str, 4, i);
                // 解析道具
                str = functionClass.SignInStrInterception(sigData.consum, i);
                AddSignInReward(str, 11, i);          
                // 解析宝物
                str = functionClass.SignInStrInterception(sigData.gift, i);
                AddSignInReward(str, 21, i);
                // 解析装备
                str = functionClass.SignInStrInterception(sigData.equip, i);
                AddSignInReward(str, 31, i);
                // 解析装备碎片
                str = functionClass.SignInStrInterception(sigData.equipChip, i);
                AddSignInReward(str, 41, i);
                // 解析武将
                str = functionClass.SignInStrInterception(sigData.hero, i);
                AddSignInReward(str, 51, i);
                // 解析武将碎片
                str = functionClass.SignInStrInterception(sigData.heroChip, i);
                AddSignInReward(str, 61, i);
            }
        }
        
        // Needs basic_List and rag_List filled above. It appends one count for each base value
        // that has a growth value at the same index.
        PropStackCount();
        // 单一
       PropData data = new PropData();
 
        for (int i = 0; i < Reward_List.Count;i++ )
        {
            // xml数据获取
            
            data = StoreXMLDataManage.GetInstance.GetXmlTotalData(Reward_List[i].id, Reward_List[i].typeID);
            // Takes rewardCount[i] only when that index exists. Rewards past the end of
            // rewardCount keep whatever propStackCount GetXmlTotalData returned.
            for (int j = 0; j < rewardCount.Count;j++)
            {
                // 数量
                if (i == j)
                {
                    data.propStackCount = rewardCount[j];
                    break;
                }
            }
            prop_List.Add(data);
        }
        return prop_List;
    }

    // 签到表中附加物品
    private void AddSignInReward(string text, int type, int value)
    {
        // value is the segment index from RewardProp: 0 adds RewardData IDs with the given type
        // code, 1 adds base amounts, 2 adds growth amounts. A colon-separated segment such as 3:7
        // adds one entry per part.
        if (text == null)
        {
            return;
        }
        if (text == string.Empty)
        {
            return;
        }
        // A segment of 0 adds nothing, except in the growth segment, where a 0 keeps rag_List
        // aligned with basic_List. A reward with base 100 and growth 0 then yields 100 at any
        // level.
        if (text == "0")
        {
            if (value == 2)
            {
                rag_List.Add(0);
            }
            return;
        }
        string[] str = text.Split(':');
        // 解析出单一物品ID
        for (int i = 0; i < str.Length; i++)
        {
            if (str[i] != null)
            {
                if (value == 0)
                {
                    RewardData reward = new RewardData();
                    reward.id = int.Parse(str[i]);
                    reward.typeID = type;
                    Reward_List.Add(reward);
                }
                else if (value == 1)
                {
                    // 基本值
                    basic_List.Add(int.Parse(str[i]));
                }
                else if (value == 2)
                {
                    //成长值
                    rag_List.Add(int.Parse(str[i]));
                   
                }

            }
        }
    }
    // 计算最后物品所获数量
    private void PropStackCount()
    {
        // Pairs basic_List[i] with rag_List[i]. Base values past the end of rag_List get no count.
        for (int i = 0; i < basic_List.Count; i++)
        {
            for (int j = 0; j < rag_List.Count; j++)
            {
                if (j == i)
                {
                    // For example, base 100, growth 10 at level 5 gives 100 + (5 - 1) * 10 = 140.
                    // At level 1 the result is the base alone.
                    int cunt = basic_List[i] + (HeroDataManage.GetInstance.playerBasicData.level -1)* rag_List[j];
                    rewardCount.Add(cunt);
                    break;
                }
            }          
        }
    }

    /// <summary>
    /// Opens a SignInDialog window and hands the server JSON to its ItemRewardDialog with id 0.
    /// RewardSignData makes the same call with a caller-given id.
    /// </summary>
    public void ShowReward(JsonData json)
    {
		GameObject iwindow = functionClass.AddUIWindow("XX_UI/Public_ui/SignInDialog", "SignInDialog");
        ItemRewardDialog rewardDialog = iwindow.GetComponent<ItemRewardDialog>();
        rewardDialog.ReceieveSigIn(json, 0, 4, 4);
    }
	/// <summary>
	/// Like ShowReward, but it goes through PointReceieveSigIn and also passes the dialog its own
	/// window object and a type.
	/// </summary>
	public void ShowPointReward(JsonData json, int type){
		GameObject iwindow = functionClass.AddUIWindow("XX_UI/Public_ui/SignInDialog", "SignInDialog");
		ItemRewardDialog rewardDialog = iwindow.GetComponent<ItemRewardDialog>();
		rewardDialog.PointReceieveSigIn(json, 0, 4, iwindow, type);
	}
	
    // 签到领取
    public void RewardSignData(JsonData json, int id)
    {
		GameObject iwindow = functionClass.AddUIWindow("XX_UI/Public_ui/SignInDialog", "SignInDialog");
        ItemRewardDialog rewardDialog = iwindow.GetComponent<ItemRewardDialog>();
        rewardDialog.ReceieveSigIn(json, id, 4, 4);
    }

    // 活动日常奖励
    public void ActivityRewardData(JsonData json, PropType type)
    {
		// Each of these reward methods opens a new SignInDialog window per call; they differ only
		// in which ItemRewardDialog method reads the JSON.
		GameObject iwindow = functionClass.AddUIWindow("XX_UI/Public_ui/SignInDialog", "SignInDialog");
        ItemRewardDialog rewardDialog = iwindow.GetComponent<ItemRewardDialog>();
        rewardDialog.ActivityReceieve(json, type);
    }

    // 7日登陆
    public void SevenDayRewardData(JsonData json)
    {
		GameObject iwindow = functionClass.AddUIWindow("XX_UI/Public_ui/SignInDialog", "SignInDialog");
        ItemRewardDialog rewardDialog = iwindow.GetComponent<ItemRewardDialog>();
        rewardDialog.SevenDaysReceieve(json);
    }
}
