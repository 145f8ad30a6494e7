/*
 * Runs the equipment screen in two modes, strengthening an equipment's level and raising its star
 * by consuming another equipment as material. Start builds the strengthen grid for part 1. The
 * host then calls OpwendStrenEvent with the success rate, arrow choice and remaining cooldown,
 * which also hooks up the countdown and button objects that later handlers need. Grid clicks
 * resolve a server id from the clicked slot and fill the info panels, and FixedButton and
 * EventButton route the buttons by object name. Request methods send server requests, and
 * HandOutMesssage applies the replies to PropDataManage and HeroDataManage. m_EquipType_List,
 * pageParent and needMaterial are shared by both modes and rewritten whenever the mode or grid
 * changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

//装备强化界面
public class StrengthenOperation : MessageModel {

    /// <summary>
    /// Helper used to clear, delete and refresh grid items after a material is picked or an
    /// equipment is strengthened.
    /// </summary>
    private WindowElementFunction windowFunction = new WindowElementFunction();

    //强化概率
    private int probability;

    //当前强化或星级了的装备服务器Id
    private int equipServerID;                    //要升级的ID
    /// <summary>
    /// Star-mode target. After a full star-up it is replaced by the server id of the equipment the
    /// server returns.
    /// </summary>
    private int starEquipServerID;                //要进行升级的装备的ID

    //当前需要用到的进阶材料
    private int needMaterial;

    //装备的类型的列表
    private List<PropData> m_EquipType_List;

    //装备列表的父类目标
    private Transform pageParent;

    //通用方法集合
    private TWFunctionClass functionClass;
    //数据计算方法
    private TFDataCalculate dataCalculate = new TFDataCalculate();

    private GameObject pagePanel;

    //装备类型
    private int equipType;
    
    //显示装备列表的的父对象(武器，披风，护甲,护腿，鞋子)
    private Transform equipTypePanel;

    //装备列表的属性显示
    private GameObject label_Attribute;

    /// <summary>
    /// Set before every CreatGride call and passed to CreatePageTarget as the page position.
    /// </summary>
    private Vector3 panelVect3;

    /// <summary>
    /// Clip size passed to CreateGrid. Each mode sets its own value before building a grid.
    /// </summary>
    private Vector2 clippPanelVect2;

    private float rowInterval;

    /// <summary>
    /// Slot index parsed from an "item_N" name by EventBtn and passed to UpdateElement.
    /// </summary>
    private int propNumber;

    //判断是否进入星级界面
    private bool isStar = false;

    //物品需要的进度
    private int propCurChip;
    /// <summary>
    /// Chips required for the next star, read from the equip table. propCurChip counts the chips
    /// already held.
    /// </summary>
    private int needNum;

    //是否开启装备保护
    private bool isGuard = false;
    /// <summary>
    /// Comes from OpwendStrenEvent. The value 2 loads the right arrow prefab, and any other value
    /// loads the left one.
    /// </summary>
    private int judge;

    /// <summary>
    /// Speed-up panel. Its labels are shown or hidden through SetLabelDepth.
    /// </summary>
    private GameObject speedUpTarget;
    /// <summary>
    /// Countdown component. Its timeLimitEvent drives StrengthLimit.
    /// </summary>
    private SpeedUpTime timeUpdateScr;
    private bool isSpeed = false;

    //button的目标对象;
    private GameObject strenBtnTarget;

    /// <summary>
    /// Last clicked strengthen slot, refreshed by StrenUpdatePanel after a successful upgrade.
    /// </summary>
    private GameObject nowCilckTarget;

    /// <summary>
    /// Last clicked star-mode slot, repainted with the new equipment after a full star-up.
    /// </summary>
    private GameObject nowClickStar;

    //强化装备的列表对象；
    private List<GameObject> Stren_ItemListObj;

    //星级装备列别对象
    private List<GameObject> star_ItemObj_List;

    //是否到达时间
    private bool isArriveTime;

    /// <summary>
    /// Clears the three lists that Start creates.
    /// </summary>
    void OnDestroy()
    {
        Stren_ItemListObj.Clear();
        star_ItemObj_List.Clear();
        m_EquipType_List.Clear();
    }

    void Awake()
    {
        // Raises the shared page flag for this window. Closing the window through CloseButton
        // lowers it again.
        DrawPageFunction.pageData.isNumber = true;
        // Created here so it exists before Start and OpwendStrenEvent use it.
        functionClass = new TWFunctionClass();
    }

    /// <summary>
    /// Handler for the countdown event. true turns the button into the speed-up button labelled 加速,
    /// and false restores the strengthen button and marks the wait as over. A timee of 0 also hides
    /// the speed-up labels.
    /// </summary>
    void StrengthLimit(bool result, int timee) {
        string name = "强化";
        if (result)
        {
            // The rename matters because FixedButton sends "ButtonSpeed" to the speed-up request
            // and "ButtonStren" to the upgrade request.
            strenBtnTarget.name = "ButtonSpeed";
            name = "加速";
        }
        else
        {
            isArriveTime = true;
            strenBtnTarget.name = "ButtonStren";
        }
        functionClass.PathChangeLabelText(strenBtnTarget.transform, "Label", name);

        if (timee == 0) {
            SetLabelDepth(0);
        }
    }

    /// <summary>
    /// Sets the depth of the speed-up panel's Label and LabelValue. Callers use 10 while a
    /// countdown runs and 0 to hide them. speedUpTarget must already be set by OpwendStrenEvent.
    /// </summary>
    void SetLabelDepth(int depth) {
        Transform trans = speedUpTarget.transform.Find("Label");
        TWFunctionClass.SetLabelDepth(trans, depth);
        trans = speedUpTarget.transform.Find("LabelValue");
        TWFunctionClass.SetLabelDepth(trans, depth);
    }

	void Start () 
    {
        // Lists are created here before SetPagePanel fills them. They are not created anywhere
        // else.
        isStar = false;
        m_EquipType_List = new List<PropData>();
        star_ItemObj_List = new List<GameObject>();
        Stren_ItemListObj = new List<GameObject>();
        label_Attribute = base.transform.Find("ChangeType/Reinforce_type/OnlyReinforce/Label_Attribute").gameObject;
        
        // Part 1 is shown first.
        equipType = 1;
        SetPagePanel();
        functionClass.ShowJudgeGold("PlayerGold/LabelGold",base.transform);
        WindowElementFunction.PlayerData(base.transform, new Vector3(-342f, -272f, 0f), "public_J", 1);
    }

    /// <summary>
    /// Entry point called with the success percentage, the arrow choice and the remaining cooldown.
    /// It must run before any button handler, because it finds strenBtnTarget, speedUpTarget and
    /// timeUpdateScr, which StrengthLimit, SetLabelDepth and CloseButton use.
    /// </summary>
    public void OpwendStrenEvent(int prob, int jud, int remain)
    {
        probability = prob;
        judge = jud;
        // The arrow coroutine only reads judge, so it can start before the button objects below
        // are looked up.
        StartCoroutine(JudgeProbability());
        StrenEquipProbability();
        string labelpath = "ChangeType/Reinforce_type/OnlyReinforce/CenterElement/Label_bility";
        functionClass.PathChangeLabelText(base.transform,labelpath,"成功率 ：" + probability + "%");

        strenBtnTarget = base.transform.Find("ChangeType/Reinforce_type/OnlyReinforce/ButtonStren").gameObject;
        speedUpTarget = base.transform.Find("ChangeType/Reinforce_type/SpeedUp").gameObject;
        GameObject lableObj = speedUpTarget.transform.Find("LabelValue").gameObject;
        timeUpdateScr = lableObj.GetComponent<SpeedUpTime>();
        // Each call adds StrengthLimit to the event. CloseButton removes it once.
        timeUpdateScr.timeLimitEvent += StrengthLimit;

        // A positive remainder means a cooldown is running. The labels are raised and the timer
        // gets the remaining time and 1800.
        if (remain > 0) {
            SetLabelDepth(10);
            timeUpdateScr.ReceviceMessage(remain, 1800);
        }
    }

    //进入强化界面配置装备背包界面
    private void SetPagePanel()
    {
        equipTypePanel = base.transform.Find("ChangeType/Reinforce_type/OnlyReinforce/EqupiType/Type" + equipType);
        pageParent = equipTypePanel.Find("Panelparent");
        // The old page root is destroyed so the new grid does not stack on top of it.
        if (pageParent != null)
        {
            Destroy(pageParent.gameObject);
        }
        pageParent = null;

        panelVect3 = new Vector3(166f, -50f, 0f);
        clippPanelVect2 = new Vector2(400f, 405f);

        GetEquipData();
        // The grid always gets at least one full page of 12 slots. More items are passed as the
        // total so CreateGrid can size the extra pages.
        if (m_EquipType_List.Count > 12)
        {
            CreatGride(m_EquipType_List.Count, 12, new Vector3(0f, -218f, 0f), 3);
        }
        else
        {
            CreatGride(12, 12, new Vector3(0f, -218f, 0f), 3);
        }

        int element = 0;
        Transform pageparent = null;
        Stren_ItemListObj.Clear();
        for (int i = 0; i < m_EquipType_List.Count; i++)
        {
            // Every 12 items start a new page. For example, i = 13 gives Page_1 and element 1, so
            // the slot is Page_1/item_1.
            if (i % 12 == 0)
            {
                pageparent = pageParent.Find("Panel/ClipPanel/Gird/Page_" + (i / 12));
                element = 0;
            }
            Transform oneitem = pageparent.Find("item_" + element);
            if (oneitem != null)
            {
                Stren_ItemListObj.Add(oneitem.gameObject);
            }
            element += 1;
        }

        // Slots are filled in list order, which is the same order the loop above used to map items
        // to Page_/item_ objects.
        DrawPageFunction.FillPropItemBack(m_EquipType_List, OnClickBtn, pageParent, TextureType.Prop, 12);
    }

    //星级界面，人物装备列别
    private void EquipStar()
    {
        equipTypePanel = base.transform.Find("ChangeType/Reinforce_type/L_Star/PagePanel/TopPanel");
        Transform pageparent = equipTypePanel.Find("Panelparent");
        if (pageparent != null)
        {
            Destroy(pageparent.gameObject);
        }
        m_EquipType_List.Clear();

        List<PropData> heroequiplist = PropDataManage.GetInstance.GetPropDataByPropType(PropType.equiptype);
        if (heroequiplist != null)
        {
            for (int i = 0; i < heroequiplist.Count; i++)
            {
                EquipXmlData equipdata = StoreXMLDataManage.GetInstance.GetEquipDataById(heroequiplist[i].propID);
                if (equipdata != null)
                {
                    // Equipment with neither an upgrade target nor a star value cannot be starred,
                    // so it is left out.
                    if (equipdata.upId != 0 || equipdata.star != 0)
                    {
                        m_EquipType_List.Add(heroequiplist[i]);
                    }
                }
            }
        }

        List<PropData> hidbaglist = PropDataManage.GetInstance.GetAllHidBagByEqui;
        if (hidbaglist != null)
        {
            for (int i = 0; i < hidbaglist.Count; i++)
            {
                EquipXmlData equipdata = StoreXMLDataManage.GetInstance.GetEquipDataById(hidbaglist[i].propID);
                if (equipdata != null)
                {
                    if (equipdata.upId != 0 || equipdata.star != 0)
                    {
                        m_EquipType_List.Add(hidbaglist[i]);
                    }
                }
            }
        }

        m_EquipType_List = PropDataManage.GetInstance.StorProp(m_EquipType_List,PropType.equiptype);

        panelVect3 = new Vector3(166f, 55f, 0f);
        clippPanelVect2 = new Vector2(400f, 280f);

        // At least 8 slots are built, even when there are fewer candidates.
        if (m_EquipType_List.Count > 8)
        {
            CreatGride(m_EquipType_List.Count, 8, new Vector3(0f, -130f, 0f), 2);
        }
        else
        {
         
            CreatGride(8, 8, new Vector3(0f, -130f, 0f), 2);
        }
        // Clicks here go to OnClickBtn, which sees isStar as true and treats them as selecting the
        // star target.
        UpdateInterface(8,OnClickBtn);
    }

    //星级消耗晶片
    private void StarNeedMaterial()
    {
        UpdateMateralInfo(false,"DownElement/","L_Star");
        PropData prop = PropDataManage.GetInstance.GetPropDataByServerID(PropType.equiptype,starEquipServerID);
        EquipXmlData eqoupdata = null;

        List<PropData> m_Equip = new List<PropData>();
        if (prop == null)
        {
            prop = PropDataManage.GetInstance.GetHidBagByServerId(starEquipServerID);
        }
        // The lookups above must find the target, because prop is read here without a null check.
        eqoupdata = StoreXMLDataManage.GetInstance.GetEquipDataById(prop.propID);
       
        if (eqoupdata != null)
        {
            m_Equip = PropDataManage.GetInstance.GetPropListDataByID(PropType.equiptype,eqoupdata.materialId);
        }
        m_EquipType_List.Clear();
        for (int i = 0; i < m_Equip.Count; i++)
        {
            m_EquipType_List.Add(m_Equip[i]);
        }

        if (m_EquipType_List.Count > 4)
        {
            StarEquip(m_EquipType_List.Count);
        }
        else
        {
            StarEquip(4);
        }
        
        UpdateInterface(4,StarOnClickBtn);
    }

    /// <summary>
    /// Rebuilds the bottom material grid with count slots, 4 to a page. It then collects every
    /// UIEventTrigger under the new page root into star_ItemObj_List.
    /// </summary>
    private void StarEquip(int count)
    {
        panelVect3 = new Vector3(10f, 18f, 0f);
        clippPanelVect2 = new Vector2(400f, 150f);
        string downpath = "ChangeType/Reinforce_type/L_Star/PagePanel/DownPanel";
        equipTypePanel = base.transform.Find(downpath);
        Transform pageparnet = base.transform.Find(downpath + "/Panelparent");
        if (pageparnet != null)
        {
            Destroy(pageparnet.gameObject);
        }
        // CreatGride attaches to equipTypePanel, so the DownPanel lookup above must come before
        // it.
        CreatGride(count, 4, new Vector3(0f, -90f, 0f), 0);
        star_ItemObj_List.Clear();
        UIEventTrigger[] itemcomponts = pageParent.GetComponentsInChildren<UIEventTrigger>();
        if (itemcomponts == null)
        {
            return;
        }
        for (int i = 0; i < itemcomponts.Length; i++)
        {
            star_ItemObj_List.Add(itemcomponts[i].gameObject);
        } 
    }

    /// <summary>
    /// With isupdate true, shows the needMaterial equipment in the slot at path type/str, with a
    /// quality-coloured name. With false, clears the icon, resets the frame to ground_0 and empties
    /// the name. The icon path in the true branch is always DownElement/EquipIcon, whatever str is.
    /// </summary>
    private void UpdateMateralInfo(bool isupdate,string str,string type)
    {
        string path = "ChangeType/Reinforce_type/" + type + "/";
        string equipname = string.Empty;
        if (isupdate)
        {
            // Passing false means the material is looked up in the bag only, never in the hidden
            // bag.
            PropData prop = EquipAttribute(path + str + "EquipSprite", path + "DownElement/EquipIcon", false, needMaterial);
            if (prop != null)
            {
                int coloid = TFWordWithTableClass.GetInstance().GetColorID(prop.propQuality);
                equipname = TFWordWithTableClass.GetInstance().GetColorRGB(coloid) + prop.propName;
            }
        }
        else
        {
            functionClass.PathChangeTexture(base.gameObject,null,path + str + "EquipIcon");
            functionClass.PathChangeSprite(base.transform,path + str + "EquipSprite","ground_0");
        }
        functionClass.PathChangeLabelText(base.transform,path + str + "Equip_Name",equipname);//名称
    }

    //星级操作响应；
    private void StarOnClickBtn()
    {
        UIEventTrigger root = UIEventTrigger.current;
        needMaterial = EventBtn(root);
        if (needMaterial != -1)
        {
            //装备消失后;
            windowFunction.UpdateElement(m_EquipType_List.Count, pageParent,4,propNumber,"ground_0");
            // For example, 8 materials give 8 / 4 = 2, so page 2 may be deleted. If it is, the
            // grid is rebuilt one slot smaller.
            if (m_EquipType_List.Count / 4 > 0)
            {
                bool isdel = windowFunction.DeleteGrid(pageParent,m_EquipType_List.Count / 4);
                if (isdel)
                {
                    StarEquip(m_EquipType_List.Count - 1);
                }
            }
            
            // Refilling with needMaterial set hides the chosen material from the grid while it
            // sits in the slot.
            UpdateInterface(4,StarOnClickBtn);
            UpdateMateralInfo(true,"DownElement/","L_Star");
        }
    }

    //设置星级下部分装备元素
    private void SetSatrAttribute()
    {
        string path = "ChangeType/Reinforce_type/L_Star/";
        functionClass.PathChangeTexture(base.gameObject,null, path + "TopElement/EquipIcon");
        
        PropData prop = EquipAttribute(path +"TopElement/EquipSprite", path + "TopElement/EquipIcon", true, starEquipServerID);
        if (prop == null)
        {
            return;
        }
        int coloid = TFWordWithTableClass.GetInstance().GetColorID(prop.propQuality);
        string name = TFWordWithTableClass.GetInstance().GetColorRGB(coloid) + prop.propName;
        functionClass.PathChangeLabelText(base.transform, path + "TopElement/Equip_Name", name);//名称
        
        string ownername = string.Empty;
        if (prop.propOwnerHeroId != 0)
        {
            HeroData heropro = HeroDataManage.GetInstance.GetHeroServerIdData(prop.propOwnerHeroId);
            if (heropro != null)
            {
                ownername = "装备英雄:" + TFWordWithTableClass.GetInstance().GetColorRGB(heropro.color) + heropro.heroName + "[-]\n";
            }
        }

        string promiptstr = string.Empty;
        // Stars are capped at 10. At 10 both sides show the same star, and otherwise star 3 shows
        // as 3→4.
        if (prop.propStar >= 10)
        {
            promiptstr = "星    级:" + prop.propStar + "→" + prop.propStar;
        }
        else 
        {
            promiptstr = "星    级:" + prop.propStar + "→" + (prop.propStar + 1);
        }
        EquipXmlData basicequip = StoreXMLDataManage.GetInstance.GetEquipDataById(prop.propID);
        
        if (basicequip != null)
        {
            EquipXmlData upequip = StoreXMLDataManage.GetInstance.GetEquipDataById(basicequip.upId);
            // Stat lines appear only when an upgraded entry exists or the star is already at 10.
            // In the second case the "after" values come from the base entry.
            if (upequip != null || prop.propStar >= 10)
            {
                int level = prop.propLevel;
                promiptstr += CompStarEquip("攻    击", basicequip.attack, basicequip.attackArg, prop.propLevel);
                if (prop.propStar < 10)
                {
                    promiptstr += StarEquip(upequip.attack, upequip.attackArg, level);
                }
                else 
                {
                    promiptstr += StarEquip(basicequip.attack, basicequip.attackArg, level);
                }
                
                promiptstr += CompStarEquip("攻    速", basicequip.speed, basicequip.speedArg, level);
                if (prop.propStar < 10)
                {
                    promiptstr += StarEquip(upequip.speed, upequip.speedArg, level);
                }
                else
                {
                    promiptstr += StarEquip(basicequip.speed, basicequip.speedArg, level);
                }
                

                promiptstr += CompStarEquip("范    围", basicequip.rang, basicequip.rangArg, level);
                if (prop.propStar < 10)
                {
                    promiptstr += StarEquip(upequip.rang, upequip.rangArg, level);
                }
                else
                {
                    promiptstr += StarEquip(basicequip.rang, basicequip.rangArg, level);
                }
                
                promiptstr += CompStarEquip("血    量", basicequip.Hp, basicequip.HpArg, level);
                if (prop.propStar < 10)
                {
                    promiptstr += StarEquip(upequip.Hp, upequip.HpArg, level);
                }
                else
                {
                    promiptstr += StarEquip(basicequip.Hp, basicequip.HpArg, level);
                }
                
            }
        }
        //添加装备英雄内容以及星级内容
        promiptstr = ownername + functionClass.DeleteColorValue(promiptstr);

        //装备属性
        UILabel attributelabel = base.transform.Find(path + "TopElement/LabelPanel/LabelElement").GetComponent<UILabel>();
        attributelabel.text = string.Empty;

        // Each row gets 20 plus spacingY pixels. For example, spacingY 4 and 6 rows give a height
        // of 24 × 6 = 144.
        attributelabel.height = 20;
        attributelabel.height += attributelabel.spacingY;
        string[] eachrow = promiptstr.Split('\n');
        attributelabel.SetDimensions(attributelabel.width, attributelabel.height * eachrow.Length);
        attributelabel.text = promiptstr;

        // basicequip is read here without a null check, so the equip table must contain the entry.
        needNum = basicequip.needNum;
        propCurChip = prop.propCurChip;
        UpdateCurChip();
    }

    /// <summary>
    /// Returns a newline, a yellow stat label and the value at the given level, or an empty string
    /// when basic is 0 or less, which skips stats the equipment lacks. The matching StarEquip
    /// overload appends the "after" value.
    /// </summary>
    private string CompStarEquip(string des, int basic, int ration, int level)
    {
        if (basic <= 0)
        {
            return string.Empty;
        }
        string rest = "\n[-][ffff00]" + des + ":[-]" + dataCalculate.AttributeEquip(basic, level, ration);
        return rest;
    }

    /// <summary>
    /// Returns "→" and the value computed from another table entry at the same level. The change
    /// shown comes from the entry, not from the level.
    /// </summary>
    private string StarEquip(int basic, int ration, int level)
    {
        if (basic <= 0)
        {
            return string.Empty;
        }
        string rest = "→" + dataCalculate.AttributeEquip(basic, level,ration);
        return rest;
    }


    /// <summary>
    /// Shows "current/needed" chips and fills the progress bar. For example, 2 of 5 shows 2/5.
    /// </summary>
    private void UpdateCurChip()
    {
        string propurchip = "ChangeType/Reinforce_type/L_Star/DownElement/Progress/";
        functionClass.PathChangeLabelText(base.transform,propurchip + "Label_Bottom",propCurChip + "/" + needNum);
        functionClass.ComProgressSprite(base.transform, propurchip + "ProgressSprite", needNum, propCurChip);
    }

    //装备强化成功率
    private void StrenEquipProbability()
    {
        string path = "ChangeType/Reinforce_type/OnlyReinforce/CenterElement/";
        functionClass.ComProgressSprite(base.transform, path + "Progress/ProgressSprite", 100,probability);
        
    }

    //装备属性
    private PropData EquipAttribute(string pathsprite, string pathtex,bool ishib, int serverid)
    {
        PropData prop = PropDataManage.GetInstance.GetPropDataByServerID(PropType.equiptype, serverid);
        if (ishib && prop == null)
        { 
            prop = PropDataManage.GetInstance.GetHidBagByServerId(serverid);
        }

        if (prop != null)
        {
            int coloid = TFWordWithTableClass.GetInstance().GetColorID(prop.propQuality);
            Transform sitetrans = base.transform.Find(pathsprite);
            UISprite sprite = sitetrans.gameObject.GetComponent<UISprite>();
            functionClass.ChangeSprite(sitetrans, "ground_" + coloid);

            Transform textrans = base.transform.Find(pathtex);
            LoadTexture.GetInsatnce.FindBundleTexture(prop.propItemID, TextureType.Prop, textrans);

            functionClass.SetTextureSize(textrans,sprite.width,sprite.height,textrans.name);
        }
        return prop;
    }

    //获取装备列别数据
    private void GetEquipData()
    {
        m_EquipType_List.Clear();
        List<PropData> heroequiplist = PropDataManage.GetInstance.GetPropDataByPropType(PropType.equiptype);
        if (heroequiplist != null)
        {
            for (int i = 0; i < heroequiplist.Count; i++)
            {
                if (heroequiplist[i].propPart == equipType)
                {
                    m_EquipType_List.Add(heroequiplist[i]);
                }
            }
        }

        List<PropData> hidbaglist = PropDataManage.GetInstance.GetAllHidBagByEqui;
        if (hidbaglist != null)
        {
            for (int i = 0; i < hidbaglist.Count; i++)
            {
                if (hidbaglist[i].propPart == equipType)
                {
                    m_EquipType_List.Add(hidbaglist[i]);
                }
            }
        }

        m_EquipType_List = PropDataManage.GetInstance.StorProp(m_EquipType_List,PropType.equiptype);
    }

    //创建网格
    private void CreatGride(int totalcount, int pagecount, Vector3 pointvect3, int row) 
    {
        DrawPageFunction.CreateGrid(totalcount, pagecount,4, clippPanelVect2, 0,"ground_0");
        pageParent = DrawPageFunction.CreatePageTarget(equipTypePanel, 3, pointvect3, panelVect3);
    }

    //添加新的element元素
    private void UpdateInterface(int pagecount, EventDelegate.Callback btnEvent)
    {
        List<PropData> _equipDataList = new List<PropData>();
        for (int i = 0; i < m_EquipType_List.Count; i++)
        {
            if (m_EquipType_List[i].propServerID != needMaterial)
            {
                PropData data = new PropData();
                data = m_EquipType_List[i];
                _equipDataList.Add(data);
            }
        }
        DrawPageFunction.FillPropItemElement(_equipDataList, btnEvent, pageParent, TextureType.Prop, pagecount);
    }

    /// <summary>
    /// Shared click handler for the strengthen grid, the star candidate grid and repainted star
    /// slots. isStar decides which panel the selection fills.
    /// </summary>
    private void OnClickBtn()
    {
        UIEventTrigger root = UIEventTrigger.current;
        //添加装备点击后的结果
        functionClass.EffectTarget(root.transform);
        // Both modes store the id here, so a star-mode click also replaces the upgrade target id.
        equipServerID = EventBtn(root);
        if (equipServerID == -1)
        {
            return;
        }
        if (!isStar)
        {
            nowCilckTarget = root.gameObject;
            SetEquipAttribute(equipServerID);
        }
        else
        {
            nowClickStar = root.gameObject;
            // A new star target drops any material chosen for the previous target, before the
            // material list and top panel are rebuilt.
            needMaterial = -1;
            starEquipServerID = equipServerID;
            StarNeedMaterial();
            SetSatrAttribute();
        }
    }

    //装备Item上的点击事件
    private int EventBtn(UIEventTrigger root)
    {
        if (root.name.Substring(0,5) == "item_")
        {
            propNumber = int.Parse(root.name.Substring(5,root.name.Length - 5));
        }
        UITexture text = root.GetComponentInChildren<UITexture>();
        if (text.name == "Texture")
        {
            return -1;
        }
        return int.Parse(text.name);
    }

    //物品的装备信息
    private void SetEquipAttribute(int serverid)
    {
        string equippath = "ChangeType/Reinforce_type/OnlyReinforce/";
        PropData prop = EquipAttribute(equippath + "EquipSprite", equippath + "EquipIcon", true, serverid);
        if (prop == null)
        {
            return;
        }
        //计算出价格
        int allprice = prop.strongPrice + ( prop.propLevel - 1 ) * prop.strongPriceArg;
        string price = allprice.ToString();
        functionClass.PathChangeLabelText(base.transform,equippath + "Bottom/LabelValue", "消耗: " + price);
        
        int coloid = TFWordWithTableClass.GetInstance().GetColorID(prop.propQuality);
        string promiptstr = string.Empty;
        
        if (prop.propOwnerHeroId != 0)
        {
            HeroData heropro = HeroDataManage.GetInstance.GetHeroServerIdData(prop.propOwnerHeroId);
            promiptstr = "[-][ffff00]装备英雄:[-]" + TFWordWithTableClass.GetInstance().GetColorRGB(heropro.color) + heropro.heroName + "\n";
        }
        promiptstr += "[-][ffff00]名    称:[-]" + TFWordWithTableClass.GetInstance().GetColorRGB(coloid) + prop.propName;
        promiptstr += "\n[-][ffff00]等    级:[-]" + prop.propLevel + "→" + (prop.propLevel + 1);
        EquipXmlData basicequip = StoreXMLDataManage.GetInstance.GetEquipDataById(prop.propID);
        if (basicequip != null)
        {
            promiptstr += CompChipBack("攻    击", basicequip.attack, basicequip.attackArg, prop.propLevel);
            promiptstr += CompChipBack("攻    速", basicequip.speed, basicequip.speedArg, prop.propLevel);
            promiptstr += CompChipBack("范    围", basicequip.rang, basicequip.rangArg, prop.propLevel);
            promiptstr += CompChipBack("血    量", basicequip.Hp, basicequip.HpArg, prop.propLevel);
        }
        functionClass.ChangeLabelText(label_Attribute.transform, promiptstr);
    }

    /// <summary>
    /// Builds one stat line showing the value at level and at level + 1. Stats with basic 0 or less
    /// give an empty string.
    /// </summary>
    private string CompChipBack(string str, int basic, int ration, int level)
    {
        string rest = string.Empty;
        if (basic <= 0)
        {
            return rest;
        }
        rest = "\n[-][ffff00]" + str + ":[-]" + dataCalculate.AttributeEquip(basic, level, ration) + "→" + dataCalculate.AttributeEquip(basic, level + 1, ration);
        return rest;
    }

    //按钮响应
    public void FixedButton()
    {
        UIButton temp_button = UIButton.current;
        string name = temp_button.name;
        switch (name)
        {
            case "CloseButton":
                // Removes the event handler that OpwendStrenEvent added and lowers the page flag
                // raised in Awake before closing.
                timeUpdateScr.timeLimitEvent -= StrengthLimit;
                DrawPageFunction.pageData.isNumber = false;
                StartCoroutine(WindowElementFunction.WaitCloseWindow(base.gameObject));
                break;
            case "ButtonStar":
                RequestEquipStar();
                break;
            case "ButtonStren":
                RequestEquipUpGrade();
                break;
            case "Toggle":
                // Each click flips equipment protection. It is read when the upgrade request is
                // sent and when the success reply arrives.
                if (!isGuard)
                {
                    isGuard = true;
                }
                else
                {
                    isGuard = false;
                }
                break;
            case "ButtonSpeed":
                RequestEquipSpeedUp(); 
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Handles the tab and part buttons. The two tab cases return early, and every other name,
    /// including unknown ones, rebuilds the strengthen grid.
    /// </summary>
    public void EventButton()
    {
        UIEventTrigger button = UIEventTrigger.current;
        string name = button.name;
        switch (name)
        {
            case "L_star":
                isStar = true;
                // 0 marks that no material is chosen yet when entering star mode. UpdateInterface
                // then leaves out only an item with server id 0.
                needMaterial = 0;
                EquipStar();
                
                // Builds an empty bottom material grid of 4 slots until a star target is clicked.
                StarEquip(4);
                UpdateMateralInfo(false, string.Empty,"OnlyReinforce");
                functionClass.ChangeLabelText(label_Attribute.transform, string.Empty);
                functionClass.PathChangeLabelText(base.transform, "ChangeType/Reinforce_type/OnlyReinforce/Bottom/LabelValue",null);
                SetLabelDepth(0);
                return;
            case "Strengthen":
                isStar = false;
                SetPagePanel();
                needMaterial = -1;
                UpdateMateralInfo(false, "DownElement/", "L_Star");
                UpdateMateralInfo(false, "TopElement/", "L_Star");
                string pathestar = "ChangeType/Reinforce_type/L_Star/";
                functionClass.PathChangeLabelText(base.transform, pathestar + "DownElement/Progress/Label_Bottom", string.Empty);
                functionClass.PathChangeLabelText(base.transform, pathestar + "TopElement/LabelPanel/LabelElement", string.Empty);
                // The arrow is rebuilt from the current judge. The speed-up labels are raised only
                // while the countdown has not ended.
                StartCoroutine(JudgeProbability());
                if (!isArriveTime)
                {
                    SetLabelDepth(10);
                }
                return;
            case "Weapons":
                equipType = 1;
                break;
            case "Cape":
                equipType = 2;
                break;
            case "Cuirass":
                equipType = 3;
                break;
            case "Wristbands":
                equipType = 4;
                break;
            case "Shoes":
                equipType = 5;
                break;
            case "Multiplier":
                equipType = 6;
                break;
            default:
                break;
        }
        SetPagePanel();
    }

    /// <summary>
    /// result "1" applies a success by message type. "101" is the failure path, which still
    /// refreshes gold for upgrades and plays the failure sound.
    /// </summary>
    public override void HandOutMesssage(LitJson.JsonData json, RequestMessageType mesgtype)
    {
        base.HandOutMesssage(json, mesgtype);
        string result = json["result"].ToString();
        if (result == "1")
        {
            switch (mesgtype)
            {
                case RequestMessageType.EQUIP_UPGRADE:
                    ReceieveUpGrade(json);
                    HeroDataManage.GetInstance.playerBasicData.gold = (int)json["resultGold"];
                    functionClass.ShowJudgeGold("PlayerGold/LabelGold", base.transform);
                    // A new upgrade starts a new wait, so returning to the strengthen tab shows
                    // the speed-up labels again.
                    isArriveTime = false;
                    break;
                case RequestMessageType.EQUIP_UPSTAR:
                    ReceieveStar(json);
                    break;
                case RequestMessageType.EQUIP_SPEEDUP:
                    SetLabelDepth(0);
                    int resultDiamond = (int)json["resultDiamond"];
                    ChangeServerData.GetInstance.UpdateDiamond(resultDiamond);
                    // When resultDiamond is -1, item 52 is updated through UseConsUpdateProp
                    // instead.
                    if (resultDiamond == -1)
                    {
                        PropDataManage.GetInstance.UseConsUpdateProp(52);
                    }
                    // Ends the wait at once: restores the strengthen button and hides the
                    // countdown labels.
                    StrengthLimit(false, 0);
                    break;
                default:
                    break;
            }
        }
        if (result == "101")
        {
            if (mesgtype == RequestMessageType.EQUIP_UPGRADE)
            {
                HeroDataManage.GetInstance.playerBasicData.gold = (int)json["resultGold"];
                functionClass.ShowJudgeGold("PlayerGold/LabelGold", base.transform);
            }
            functionClass.AudioTarget("StrenFailure");
            WindowElementFunction.PlayerData(base.transform, new Vector3(-342f, -272f, 0f), "public_J", 1);
        }
    }

    /// <summary>
    /// Replaces the arrow beside the success rate. The old Arrow is destroyed, and after 0.2
    /// seconds the right or left prefab is loaded according to judge.
    /// </summary>
    IEnumerator JudgeProbability()
    {
        string path = "ChangeType/Reinforce_type/OnlyReinforce/";
        Transform parent = base.transform.Find(path);
        Transform arrowroot = parent.Find("Arrow");
        if (arrowroot != null)
        {
            Destroy(arrowroot.gameObject);
        }
        // Unity destroys objects at the end of the frame, so the wait keeps the old and new Arrow
        // from existing together.
        yield return new WaitForSeconds(0.2f);

        if (judge == 2)
        {
            path = "XX_UI/Public_ui/ArrowRight";
        }
        else
        {
            path = "XX_UI/Public_ui/ArrowLeft";
        }
        GameObject callbackprefab = Resources.Load(path) as GameObject;
        functionClass.AddObj(parent, callbackprefab, new Vector3(-268f, -64f, 0f),"Arrow");
    }

    /// <summary>
    /// Applies a successful upgrade. The reply's level object gives the server id and new level,
    /// which are written to the bag copy, or to the hidden-bag copy along with a refresh of the
    /// owning hero's equipment values.
    /// </summary>
    private void ReceieveUpGrade(LitJson.JsonData json)
    {
        LitJson.JsonData jsondata = json["level"] as LitJson.JsonData;
        if (jsondata != null)
        {
            int serverid = (int)jsondata["id"];
            int level = (int)jsondata["stackCount"];
            PropData prop = PropDataManage.GetInstance.GetPropDataByServerID(PropType.equiptype, serverid);
            if (prop != null)
            {
                PropDataManage.GetInstance.ChangePropLevel(serverid,level, PropType.equiptype);
            }
            else
            {
                PropDataManage.GetInstance.ChangeHidBagEquipLevel(serverid, level); 
                PropData prop1 = PropDataManage.GetInstance.GetHidBagByServerId(serverid);
                if (prop1 != null)
                {
                    HeroDataManage.GetInstance.UpdateHeroEquipValue(prop1.propOwnerHeroId);
                }

            }
        }

        // With protection on, one item 53 is used up. A stack of 1 is removed entirely, and a
        // larger stack is decremented and saved.
        if (isGuard)
        {
            PropData propdata = PropDataManage.GetInstance.GetPropDataByID(PropType.propType, 53);
            if (propdata != null)
            {
                if (propdata.propStackCount == 1)
                {
                    propdata.propStackCount = 0;
                    PropDataManage.GetInstance.RemovePropDataByServerID(PropType.propType, propdata);
                }
                else
                {
                    propdata.propStackCount -= 1;
                    PropDataManage.GetInstance.ChangeStackCount(propdata.propServerID,propdata.propStackCount,PropType.propType);
                }
            }
        }
        //修改element中的元素属性
        windowFunction.StrenUpdatePanel(nowCilckTarget, Stren_ItemListObj, 544);
        // Refreshing the panel shows the new level and the price for the next upgrade.
        SetEquipAttribute(equipServerID);
        ChangeServerData.GetInstance.UpdateDiamond((int)json["resultDiamond"]);
        HeroDataManage.GetInstance.playerBasicData.gold = (int)json["resultGold"];
        functionClass.PromptSpriteElement("qianghuachenggong");
        functionClass.AudioTarget("StrenSucced");

        MainSceneOperation.Instance.UpdatePlayerInfo();

        // A positive remainTime starts a new cooldown in the same way OpwendStrenEvent does.
        int time = int.Parse(json["remainTime"].ToString());
        if (time > 0)
        {
            SetLabelDepth(10);
            timeUpdateScr.ReceviceMessage(time, 1800);
        }
        WindowElementFunction.PlayerData(base.transform, new Vector3(-342f, -272f, 0f), "public_J", 1);
    }

    /// <summary>
    /// Applies a star success. It adds one chip, removes the consumed material from the bag by
    /// server id, and when the chips reach needNum, swaps in the new equipment from addProp. For
    /// example, needNum 3 and 2 chips held give 3, which triggers the swap.
    /// </summary>
    private void ReceieveStar(LitJson.JsonData json)
    {
        propCurChip = propCurChip + 1;
        PropDataManage.GetInstance.ChangeUpStackCount(starEquipServerID, propCurChip, PropType.equiptype);
        PropData prop = new PropData();
        prop.propServerID = needMaterial;
        prop.propStackCount = 0;
        PropDataManage.GetInstance.RemovePropDataByServerID(PropType.equiptype, prop);
        if (propCurChip == needNum)
        {
            LitJson.JsonData addprop = json["addProp"];
            PropData proptemp = ChangeServerData.GetInstance.UpdatePropData(addprop);
            PropData proptemp1 = PropDataManage.GetInstance.GetHidBagByServerId(starEquipServerID);
            //处理新出来的数据
            if (proptemp1 != null)
            {
                // A target kept in the hidden bag is swapped there and the owner's values are
                // refreshed. Otherwise the bag copy is replaced.
                PropDataManage.GetInstance.UnlodHidEquipServerID(starEquipServerID);
                PropDataManage.GetInstance.SaverHideBagData(proptemp);
                HeroDataManage.GetInstance.UpdateHeroEquipValue(proptemp.propOwnerHeroId);
            }
            else
            {
                PropData datatemp = new PropData();
                datatemp.propServerID = starEquipServerID;
                datatemp.propStackCount = 0;
                PropDataManage.GetInstance.RemovePropDataByServerID(PropType.equiptype, datatemp);
                PropDataManage.GetInstance.SavePropData(proptemp);
            }
            //存储好数据后
            starEquipServerID = proptemp.propServerID;

            // StarFullUpdate ends in SetSatrAttribute, which reloads propCurChip and needNum from
            // the new equipment before UpdateCurChip runs below.
            StarFullUpdate(proptemp);
            functionClass.PromptSpriteElement("shengxingchenggong");
        }
        UpdateCurChip();
        UpdateMateralInfo(false, "DownElement/", "L_Star");
        // Removes the consumed material from the list used to refill the material grid.
        for (int i = 0; i < m_EquipType_List.Count; i++)
        {
            if (m_EquipType_List[i].propServerID == needMaterial)
            {
                m_EquipType_List.Remove(m_EquipType_List[i]);
            }
        }
    }

    //星级界面属性修改；
    private void StarFullUpdate(PropData prop)
    {
        WindowElementFunction.UpdateBackPackItem(nowClickStar);

        FillChildElement fillchild = DrawPageFunction.PropElement(prop);
        windowFunction.SetSingleItemElement(fillchild,nowClickStar.transform,TextureType.Prop,OnClickBtn);
        SetSatrAttribute();
    }

    #region 请求消息
    //装备升级 
    private void RequestEquipUpGrade()
    {
        string useprop = "0";
        if (isGuard)
        {
            if (!functionClass.IsBuyProp(53, 1, base.gameObject))
            {
                return;
            }
            useprop = "1";
        }

        string requestparm = TFJSONDataType.GetInstance.RequestPath("equip/operator.do;","?type=upgrade&id=" + equipServerID + "&isUseProp=" + useprop);
        
        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter.Add("type", "upgrade");
        parameter.Add("id", equipServerID.ToString());
        parameter.Add("isUseProp", useprop);

        StartCoroutine(WWWHeadquartersMsg(parameter, requestparm,RequestMessageType.EQUIP_UPGRADE));
    }

    //装备升星
    private void RequestEquipStar()
    {
        string requestparm = TFJSONDataType.GetInstance.RequestPath("equip/operator.do;","?type=upstar&id=" + starEquipServerID + "&ids=" + needMaterial);
        
        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter.Add("type", "upstar");
        parameter.Add("id", starEquipServerID.ToString());

        StartCoroutine(WWWHeadquartersMsg(parameter, requestparm,RequestMessageType.EQUIP_UPSTAR));
    }

    //装备强化 加速
    private void RequestEquipSpeedUp()
    {
        if (!functionClass.IsBuyProp(52, 1, base.gameObject))
        {
            return;
        }
        string requestParm = TFJSONDataType.GetInstance.RequestPath("equip/operator.do;", "?type=speedUp");
        Dictionary<string, string> parameter = new Dictionary<string, string>(); 
        parameter.Add("type","speedUp");
        StartCoroutine(WWWHeadquartersMsg(parameter,requestParm, RequestMessageType.EQUIP_SPEEDUP));
    }
    #endregion 
}
