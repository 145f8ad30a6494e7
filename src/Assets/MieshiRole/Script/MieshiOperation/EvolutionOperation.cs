/*
 * Drives the hero evolution window. DrawInterface draws the current hero on the left and its
 * evolved form on the right, then fills the material slots below by matching each fixed
 * requirement against a working copy of the player's owned heroes. Slots item3–item5 take free
 * picks made in a separate chooser window, which reports back through GetRandHero. The evolve
 * button checks level, exploit, gold, bag space and material counts before posting the request.
 * The server reply removes the consumed heroes, stores the new hero, sets currency and plays an
 * animation; the two chosen-id lists link display, request and cleanup.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


public class EvolutionOperation : MessageModel
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it points at the most recently awoken window while
    /// that window exists.
    /// </summary>
    public static EvolutionOperation instance = null;
     //选择服务端的魔导士id
     int serverHeroID = 0;
    //英雄ID
     int heroId = 0;
     //英雄贴图
     private Texture texture;
     //装备父级
     private Transform itemsTarget;
     //合成魔导士列表
     private List<string> needHero_List;
    //随机魔导士列表
    private List<string> randHero_List;
    //选择魔导士列表
     public List<int> chooseRandHero_List;
     /// <summary>
     /// Server ids of owned heroes matched to the fixed requirements; EndStr sends them as
     /// specifyIds, and UpdateHeroList removes them on success.
     /// </summary>
     private List<int> choosNeedHero_List;
     /// <summary>
     /// The free-choice slot clicked last; GetRandHero redraws this slot, so it must answer before
     /// another slot is clicked.
     /// </summary>
     private Transform nowRandHero;
    //两个功能类
     private WindowElementFunction windowClass;
     private TFDataCalculate calculateFunction;

    /// <summary>
    /// Table row of the hero being evolved; its upHero leads to heroXml, the row of the evolved
    /// form.
    /// </summary>
    private HeroXmlData heroXmlData;
    private HeroXmlData heroXml;
    /// <summary>
    /// Filled by SetHeroAttribute for serverHeroID; curLevel feeds the level check, and atk and
    /// serverID feed the skill dialogs.
    /// </summary>
    private HeroData heroDatta;
    /// <summary>
    /// Applied with a black colour to required heroes the player does not own.
    /// </summary>
    private Shader handShader;
     private int nextIconId = 0;
     /// <summary>
     /// Hero-pack capacity set in Start; JudgeBackPageFill compares the equipment total against it.
     /// </summary>
     private int gridCount = 0;
    /// <summary>
    /// Working copy of the owned heroes; matched entries are removed so one owned hero cannot fill
    /// two requirements.
    /// </summary>
    private List<HeroData> heroData_List;
    //交换魔导士
    private int exchangeHeroId = 0;
    private TWFunctionClass functionClass = new TWFunctionClass();

    void OnDestroy()
     {
        
         // These lists are created in Init, which DrawInterface calls.
         needHero_List.Clear();
         randHero_List.Clear();
         chooseRandHero_List.Clear();
         choosNeedHero_List.Clear();
         instance = null;
     }

     void Awake()
     {
         instance = this;
     }

     void Start()
     {
         PlayerXmlData playerXml = StoreXMLDataManage.GetInstance.GetPlayerDataByHeroLevel(HeroDataManage.GetInstance.playerBasicData.level);
         VIPLimitXMLDdata vip = StoreXMLDataManage.GetInstance.GetVIPLimitDatd();
         // Capacity is the level-based pack size plus the VIP bonus; for example 40 + 10 = 50.
         gridCount = playerXml.heroPackNum + vip.packNum;
     }

     /// <summary>
     /// Runs on every DrawInterface, so each draw starts with fresh lists and empty selections and
     /// refreshes the gold and exploit displays.
     /// </summary>
     private void Init()
     {
         //人物对话框(事件脚本)
         windowClass = new WindowElementFunction();
         //功能父类
         functionClass = new TWFunctionClass();
         //数据父类
         calculateFunction = new TFDataCalculate();

         
         itemsTarget = transform.Find("Bottom/Items");
         needHero_List = new List<string>();
         randHero_List = new List<string>();
         chooseRandHero_List = new List<int>();
         choosNeedHero_List = new List<int>();
         functionClass.ShowJudgeGold("PlayerGold/LabelGold",this.transform);
         functionClass.ShowJudgeExploit("PlayerExploitt/LabelExploit", this.transform);
         //功能加载
         this.handShader = Shader.Find("Custom/DisColor");
         WindowElementFunction.PlayerData(transform, new Vector3(-342, -272, 0), "public_J", 1);
         WindowElementFunction.PlayerExploit(transform, new Vector3(-130, -272, 0), "orn");
     }

     //添加数据
	public void DrawInterface(int tableid, int serverid,int level)
     {
         // Must come first so that itemsTarget and the lists exist before SetItemsElement uses
         // them.
         Init();
         this.heroId = tableid;
         this.serverHeroID = serverid;
         List<HeroData> herolis = HeroDataManage.GetInstance.GetAllHeroData();
         heroData_List = new List<HeroData>();
         // Copied rather than shared because SaveNeedHeroServerID removes matched entries, and the
         // manager's own list must stay whole.
         for (int i = 0; i < herolis.Count; i++)
         {
             heroData_List.Add(herolis[i]);
         }
         //升级列表
         heroXmlData = StoreXMLDataManage.GetInstance.GetHeroIdData(tableid);

         //升级表
         if (heroXmlData == null)
             return;

         // One upType chooses the grade frame on both panels and the centre arrow sprite.
         int grad= heroXmlData.upType;
          functionClass.PathChangeSprite(transform, "CenterInfo/UpGradesprite","right" + heroXmlData.upType + "_0");
         functionClass.PathChangeLabelText(transform, "Bottom/LabelNowLevel", "进化等级: [ffc400]" + heroXmlData.upLevel);
         //左侧信息
         SetTopHeroInfo(heroXmlData.itemIcon, grad, "LeftHero", heroXmlData.occurld);
         SetTopLabelInfo("LeftHero", level.ToString(), heroXmlData.heroName, heroXmlData.colorId);

         functionClass.PathChangeSprite(transform, "LeftHero/Bottom/LeftSkillBtn/SkillIcon", heroXmlData.towerSkill.ToString());
         WindowElementFunction.SetPKSkillIcon(transform, heroXmlData.pkSkillId1 - 1, "LeftHero/Bottom/LeftPKSkillBtn/SkillIcon");

         //下级的右侧
         heroXml = StoreXMLDataManage.GetInstance.GetHeroIdData(heroXmlData.upHero);
         // Stored for CreatAnimation, which shows the evolved card.
         nextIconId = heroXml.itemIcon;
         SetTopHeroInfo(heroXml.itemIcon, grad, "RightHero", heroXml.occurld);
         SetTopLabelInfo("RightHero", level.ToString(), heroXml.heroName, heroXml.colorId);
       
         //需求部分
        SetItemsElement();
        
        functionClass.PathChangeSprite(transform, "RightHero/Bottom/RightSkillBtn/SkillIcon", heroXml.towerSkill.ToString());
        WindowElementFunction.SetPKSkillIcon(transform, heroXml.pkSkillId1-1, "RightHero/Bottom/RightPKSkillBtn/SkillIcon");
        
         Transform proLabel = transform.Find("CenterInfo/Attribule/Profession_Label");
         // Sets both the attribute labels and heroDatta, the server-side data later used for the
         // level check.
         heroDatta = calculateFunction.SetHeroAttribute(proLabel, serverHeroID, AttributeType.HeroEvolve);
         
	}

    //魔导士数据
    private void SetTopHeroInfo(int iconId,int upType, string path,int profess)
    {
        Transform handIcon =transform.Find(path + "/heroIcon");
        LoadTexture.GetInsatnce.FindBundleTexture(iconId, TextureType.HeroCard, handIcon);
        functionClass.PathChangeSprite(transform, path + "/Ground", "grade_"+ upType);
        functionClass.PathChangeSprite(transform, path + "/ProfessIcon", "profession_" + profess);
    }
    //文字部分
    private void SetTopLabelInfo(string path, string lv, string name,int colorId)
    {
        functionClass.FillItemElementColor(gameObject, path + "/Role_LV", colorId, "LV:" + lv);
        functionClass.FillItemElementColor(gameObject, path + "/Role_Name", colorId, name);
    }


    //需要部分
    private void SetItemsElement()
    {
        // chooseRandHero_List is not cleared here; Init recreates it before each draw.
        needHero_List.Clear();
        randHero_List.Clear();
        choosNeedHero_List.Clear();
        //完成进阶所需的材料
        HeroXmlData heroXml = StoreXMLDataManage.GetInstance.GetHeroIdData(heroId);
       
       if (heroXml != null)
       {
           functionClass.PathChangeLabelText(transform, "Bottom/LabelGold", "[ffc400]" + heroXml.needCoin.ToString());
           functionClass.PathChangeLabelText(transform, "Bottom/LabelExploit", "[ffc400]" + heroXml.needExploit.ToString());
 
           //指定儿
            string[] herostr = heroXml.needHero.Split(':');
            for (int i = 0; i < herostr.Length; i++)
            {
                needHero_List.Add(herostr[i]);
            }
            //任意儿
            herostr = heroXml.randHero.Split(':');
            for (int i = 0; i < herostr.Length; i++)
            {
                randHero_List.Add(herostr[i]);
            }
            if (heroXml == null) return;
            int index=0;
            // Picks the placeholder head for the free slots; upType 3 gives 999100, 4 gives 999101
            // and 5 gives 999102, and any other value leaves 0.
            switch (heroXml.upType)
            {
                case 3:
                    index = 999100;
                    break;
                case 4:
                    index = 999101; break;
                case 5:
                    index = 999102; break;
            }
            // Always draws item3 to item5, so there are three free slots whatever randHero_List
            // holds.
            for (int i = 3; i < 6; i++)
            {
                Transform target = itemsTarget.Find("item"+i);
                UITexture texture = target.GetComponentInChildren<UITexture>();
                LoadTexture.GetInsatnce.HeroHeadTextureSize(index, texture.transform, new Vector2(86, 86));             
            }

        }
       //没有额外的材料
        if (needHero_List.Count == 0)
        {
            for (int i = 0; i < 3; i++)
            {
                Transform target = itemsTarget.Find("item"+i);
                BoxCollider box = target.GetComponent<BoxCollider>();
                box.enabled = false;
            }
            return;
        }

        //有额外的材料
        for (int i = 0; i < needHero_List.Count; i++)
        {
            heroXml = StoreXMLDataManage.GetInstance.GetHeroIdData(int.Parse(needHero_List[i]));
            if(heroXml==null) continue;
            Transform target = itemsTarget.Find("item" + i);
            //名字
            string name = TFWordWithTableClass.GetInstance().GetColorRGB(heroXml.colorId) + StoreXMLDataManage.GetInstance.GetHeroName(heroXml.heroId);
            functionClass.PathChangeLabelText(target, "role_name", name);
            //贴图
            UITexture te = target.GetComponentInChildren<UITexture>();
            if (heroXml.headIconID > 0)
            {
                LoadTexture.GetInsatnce.FindBundleTexture(heroXml.headIconID, TextureType.HeroHead, te.transform);
            }
            if (te != null)
            {
                // "HandIcon" marks an unowned requirement; EventButton reads this name to choose
                // between the recruit prompt and the info dialog.
                te.name = "HandIcon";
            }
            //等级底板
            Transform tes = target.Find("Background");

            string professName = "1";
            //服务端id
            HeroData heroData = SaveNeedHeroServerID(int.Parse(needHero_List[i]));
            if (heroData != null)
            {
                choosNeedHero_List.Add(heroData.serverID);
                GameObject target1 = target.Find("Choose").gameObject;
                target1.SetActive(true);
                // Replacing the marker with the server id shows that the requirement is met.
                te.name = heroData.serverID.ToString();
                professName = heroXml.star.ToString();
            }
            else if (te != null && this.handShader != null)
            {
                te.shader = this.handShader;
                te.color = new Color(0f, 0f, 0f, 1f);
            }
            functionClass.ChangeSprite(tes, "professBg_" + professName, 80, 80);
        }
    }
    /// <summary>
   /// 保存英雄服务器列表ID
   /// </summary>
   /// <param name="id"></param>
    HeroData SaveNeedHeroServerID(int id)
   {
       // Returns the first owned hero with this table id that is not the evolving hero, and
       // removes it so later calls skip it; returns null when none is left.
       for (int i = 0; i < heroData_List.Count; i++)
       {
           if (id == heroData_List[i].tableId && heroData_List[i].serverID!=serverHeroID)
           {
               HeroData heroData = heroData_List[i];
               heroData_List.Remove(heroData_List[i]);
               return heroData;
           }
       }
       return null;
   }

    /// <summary>
    /// 事件类型
    /// </summary>
     public void EventButton()
     {
         UIEventTrigger BtnTarget = UIEventTrigger.current;

         exchangeHeroId = 0;
         // Slot objects are named "itemN", so the text after the first four characters is N; for
         // example "item4" gives 4.
         int itemId = int.Parse(BtnTarget.name.Substring(4, BtnTarget.name.Length - 4));
         // N from 3 to 5 is a free-choice slot; 0 to 2 is a fixed requirement.
         if (itemId > 2)
         {
             nowRandHero = BtnTarget.transform;
             ChooseRandHero(itemId);
             //交换魔导士
             UITexture tex = BtnTarget.gameObject.GetComponentInChildren<UITexture>();
             // A texture named with a server id means the slot already holds a pick, which the
             // next pick replaces through exchangeHeroId.
             if (tex != null && tex.name != "HandIcon") exchangeHeroId = int.Parse(tex.name);
         }
         else
         {
             UITexture tex = BtnTarget.GetComponentInChildren<UITexture>();
             // A slot with no loaded texture ignores the click.
             if (tex.mainTexture == null)
                 return;
             DialogOperation dialog = windowClass.DialogWindow(transform, BtnTarget.transform);
             string conent = string.Empty;
             Dictionary<FunctionButton, BtnEventHandel> dialogButton = new Dictionary<FunctionButton, BtnEventHandel>();
             UILabel label = BtnTarget.transform.transform.GetComponentInChildren<UILabel>();
             // An unowned requirement gets a recruit button; otherwise the dialog shows attribute
             // text for serverHeroID.
             if (tex.name == "HandIcon")
             {
                 conent = "β名    称:β" + label.text + "[-]β\nβ\n没有该武将，请至酒馆招募";
                 dialogButton.Add(FunctionButton.BtnRecruit, BtnRecruitHero);
                 dialog.Show(true, FunctionButton.BtnCompound, dialogButton);
                 dialog.SetAnchorHeight(false, true, 17, conent);
             }
             else
             {
                 conent = calculateFunction.HeroAttributeValue(serverHeroID, AttributeType.HeroBasic);
                 dialog.SetAnchorHeight(false, false, 13, conent);
             }
             dialog.SetPosition(BtnTarget.transform);
         }

     }

    /// <summary>
    /// 跳转酒馆招募
    /// </summary>
    /// <param name="obj"></param>
    void BtnRecruitHero(GameObject obj)
    {
        // Asks for a refresh and closes this evolution window.
        MainSceneOperation.Instance.RequestLastRefresh();
        functionClass.CloseWindow(transform.gameObject);
    }

   /// <summary>
     /// 打开随机魔导士界面
   /// </summary>
   /// <param name="itemId"></param>
     void ChooseRandHero(int itemId)
     {
         // Every id already chosen, fixed or free, is passed as excluded so the chooser cannot
         // offer the same hero twice.
         List<int> allded = new List<int>();
         for (int i = 0; i < choosNeedHero_List.Count; i++)
         {
             allded.Add(choosNeedHero_List[i]);
         }
         for (int i = 0; i < chooseRandHero_List.Count; i++)
         {
             allded.Add(chooseRandHero_List[i]);
         }
         for (int i = 0; i < randHero_List.Count; i++)
         {
             // item3 uses randHero_List[0], item4 uses [1] and item5 uses [2]; if the list is
             // shorter, the click opens nothing.
             if (itemId-3 == i)
             {
                 List<HeroData> herolist = HeroDataManage.GetInstance.GetStarHeroData(int.Parse(randHero_List[i]),allded,serverHeroID);
                 GameObject obj =functionClass.AddUIWindow("XX_UI/DialogWindow", "RandHeroWindow");
                 obj.AddComponent<RandomWindowOperation>();
                 RandomWindowOperation operation = obj.GetComponent<RandomWindowOperation>();
                 // The chooser gets the candidates and the evolving hero's id; its answer comes
                 // back through GetRandHero.
                 operation.SetRandHeroList(herolist, serverHeroID, "魔导士");
                 break;
             }
         }
     }

     /// <summary>
    /// 设置英雄id
    /// </summary>
    /// <param name="id"></param>
     public void GetRandHero(int id)
     {
          // The chosen list is updated before the slot is redrawn with the new hero's star
          // background, head, Choose mark and coloured name.
          UpdateRandHero(id);
         HeroData data = HeroDataManage.GetInstance.GetHeroServerIdData(id);
         Transform target1 = nowRandHero.Find("Background");
         functionClass.ChangeSprite(target1, "professBg_"+data.star, 80, 80);
         Transform headIcon = nowRandHero.transform.Find("HandIcon");
         // Falls back to the slot's first UITexture when no child is named HandIcon.
         if (headIcon == null)
         {
             headIcon = nowRandHero.GetComponentInChildren<UITexture>().transform;
         }
            LoadTexture.GetInsatnce.FindBundleTexture(data.headIconID, TextureType.HeroHead, headIcon);
         functionClass.SetTextureSize(headIcon, 80, 80, data.serverID.ToString());
         GameObject target2 = nowRandHero.Find("Choose").gameObject;
         target2.SetActive(true);
         string name = TFWordWithTableClass.GetInstance().GetColorRGB(data.color) + StoreXMLDataManage.GetInstance.GetHeroName(data.tableId);
         functionClass.PathChangeLabelText(nowRandHero, "role_name", name);
     }
     private void UpdateRandHero(int id)
     {
         // Adds the id unless it is already present, then removes the slot's old pick. For
         // example, with [11,12], a slot holding 12 and a pick of 15, the list goes to [11,12,15]
         // and then [11,15].
         if (chooseRandHero_List.Count == 0)
         {
             chooseRandHero_List.Add(id);
         }
         else
         {
             bool flag = true;
             for (int i = 0; i < chooseRandHero_List.Count; i++)
             {
                 if (id == chooseRandHero_List[i])
                 {
                     flag = false;
                     break;
                 }
             }
             if (flag)
             {
                 chooseRandHero_List.Add(id);
             }
         }
         if (exchangeHeroId > 0)
         {
             for (int i = 0; i < chooseRandHero_List.Count; i++)
             {
                 if (chooseRandHero_List[i] == exchangeHeroId)
                 {
                     chooseRandHero_List.Remove(chooseRandHero_List[i]);
                     break;
                 }
             }
         }
     }
     
     public void FixedButton()
     {
         UIButton ButtonTarget = UIButton.current;
         // Dispatches on the button's object name; the skill cases need heroXmlData, heroXml and
         // heroDatta from a successful DrawInterface.
         switch (ButtonTarget.name)
         {
             case "CloseButton":
                 StartCoroutine(WindowElementFunction.WaitCloseWindow(gameObject)); break;
             case "ButtonEvolution":
                 RequestEvolutionHero(); break;
             case "LeftSkillBtn":
                 PropDataManage.GetInstance.SetSkillDialog(this.transform, ButtonTarget.gameObject, heroXmlData.towerSkill, heroDatta.atk, heroDatta.serverID); break;
             case "LeftPKSkillBtn":
                 PropDataManage.GetInstance.SetPKSkillDialog(this.transform,ButtonTarget.gameObject,0,serverHeroID); break;
             case "RightSkillBtn":
                 PropDataManage.GetInstance.SetNewHero(this.transform, ButtonTarget.gameObject, heroXml.towerSkill, heroXmlData.upHero, heroDatta.serverID, heroDatta.curLevel); break;
             case "RightPKSkillBtn":
                 PropDataManage.GetInstance.SetPKSkillDialog(this.transform, ButtonTarget.gameObject,heroXmlData.heroId, serverHeroID); break;
         }
     }

     #region 消息
    public override void HandOutMesssage(JsonData json, RequestMessageType mesgtype)
     {
         // The base handler runs first; a reply is acted on only when result is "1" and the type
         // is HERO_EVOLUTION.
         base.HandOutMesssage(json, mesgtype);
         string result = json["result"].ToString();
         if (result == "1")
         {
             switch (mesgtype)
             {
                 case RequestMessageType.HERO_EVOLUTION: ReceieveEvlution(json); break;
             }
         }
     }
     #endregion

     #region 升级请求
     private void RequestEvolutionHero()
     {
         // Checks run in order, and the first one that fails shows its warning and stops the
         // request.
         if (heroXmlData.upLevel > heroDatta.curLevel)
         {
             WarnWordsMessage("魔导士未达到进化等级");
             return;
         }
         else if (heroXmlData.needExploit > HeroDataManage.GetInstance.playerBasicData.expLoit)
         {
             WarnWordsMessage("功勋不足");
             return;
         }
         else if (heroXmlData.needCoin > HeroDataManage.GetInstance.playerBasicData.gold)
         {
             WarnWordsMessage("金币不足");
             return;
         }
        // Checked after the currency checks, so a bag warning appears only once level, exploit and
        // gold are enough.
        if (!JudgeBackPageFill())
        {
            WarnWordsMessage("请先清理背包中的装备");
            return;
        }
         // Needs exactly three free picks together with either zero or three fixed matches; for
         // example, 2 fixed and 3 free is rejected.
         if ((choosNeedHero_List.Count == 0 && chooseRandHero_List.Count == 3) || (choosNeedHero_List.Count == 3 && chooseRandHero_List.Count == 3))
         {
             //进阶
             string str = "?type=change&heroId=" + serverHeroID + EndStr();
             string requestStr1 = TFJSONDataType.GetInstance.RequestPath("hero/operator.do;", str);
             Dictionary<string, string> data1 = new Dictionary<string, string>();
             data1.Add("type", "upstep");
             data1.Add("heroId", serverHeroID.ToString());
             // The reply reaches ReceieveEvlution through HandOutMesssage.
             StartCoroutine(WWWHeadquartersMsg(data1, requestStr1, RequestMessageType.HERO_EVOLUTION));
         }
         else
         {
             WarnWordsMessage("该魔导士进化所需要的【其他魔导士】材料不足");
         }
     }

     //背包是否填满
    private bool JudgeBackPageFill()
    {
        // Adds up the equipment on the evolving hero and on every chosen material hero, plus the
        // equipment items already held, and fails if the total is above gridCount. For example,
        // with gridCount 50 and 40 held, heroes carrying 6 and 3 give 49 and pass; 6 and 5 give 51
        // and fail.
        int count = HeroDataManage.GetInstance.GetHeroEquip(serverHeroID);
        for (int i = 0; i < choosNeedHero_List.Count; i++)
        {
            count += HeroDataManage.GetInstance.GetHeroEquip(choosNeedHero_List[i]);
        }
        for (int i = 0; i < chooseRandHero_List.Count; i++)
        {
            count += HeroDataManage.GetInstance.GetHeroEquip(chooseRandHero_List[i]);
        }
        List<PropData> equipLis = PropDataManage.GetInstance.GetPropDataByPropType(PropType.equiptype);
        if (count + equipLis.Count > gridCount)
        {
            return false;
        }
        return true;
    }
     /// <summary>
     /// 接受进阶数据
     /// </summary>
     /// <param name="json"></param>
     private void ReceieveEvlution(JsonData json)
     {
         JsonData heroMsg = json["hero"];
         // The new hero is built from the reply, and the consumed heroes are removed in
         // UpdateHeroList.
         HeroData newHero = ChangeServerData.GetInstance.UpdateHeroData(heroMsg);
         UpdateHeroList(newHero);
         // Gold and exploit take the totals from the server rather than being reduced locally.
         HeroDataManage.GetInstance.playerBasicData.gold = (int)json["resultGold"];
         HeroDataManage.GetInstance.playerBasicData.expLoit = (int)json["resultExploit"];
         MainSceneOperation.Instance.UpdatePlayerInfo();
        
         functionClass.AudioTarget("Evolution");//音效
         // Saves only after the removals, the new hero and the currency are all applied.
         HeroDataManage.GetInstance.StorHeroData();
     }

     string EndStr()
     {
         // For example, fixed [101,102] and free [7,8,9] give
         // "&specifyIds=101,102&chooseIds=7,8,9"; with no fixed matches the first part is
         // "&specifyIds=0".
         string str = "&specifyIds=";
         if (choosNeedHero_List.Count != 0)
         {
             for (int i = 0; i < choosNeedHero_List.Count; i++)
             {
                 if (i == 0)
                     str += choosNeedHero_List[i].ToString();
                 else
                     str = str + "," + choosNeedHero_List[i].ToString();
             }
         }
         else
             str += "0";
         // Would be empty with no free picks, but RequestEvolutionHero sends only when there are
         // three.
         string str1 = "&chooseIds=";
         for (int i = 0; i < chooseRandHero_List.Count; i++)
         {
             if (i == 0)
                 str1 += chooseRandHero_List[i].ToString();
             else
                 str1 = str1 + "," + chooseRandHero_List[i].ToString();
         }

         return str + str1;
     }
     /// <summary>
     /// 更新魔导士数据
     /// </summary>
    /// <param name="newhero"></param>
     private void UpdateHeroList(HeroData newhero)
     {
         // Clears every consumed material and then the original hero before saving the evolved
         // one, so no old server id stays in the manager.
         for (int i = 0; i < chooseRandHero_List.Count; i++)
         {
             UpdateHeroData(chooseRandHero_List[i]);
         }
         for (int i = 0; i < choosNeedHero_List.Count; i++)
         {
             UpdateHeroData(choosNeedHero_List[i]);
         }
         UpdateHeroData(serverHeroID);
         HeroDataManage.GetInstance.SaveHeroData(newhero);
         CreatAnimation();
         TFGameManager.instance.UpdateAddHeroData();
     }

     void UpdateHeroData(int serverid)
     {
         // Cleanup for one server id: remove the hero data, lower the game manager's count, deal
         // with its equipment through UnlodHeroHidBagAllEquip, then update the training queue.
         HeroDataManage.GetInstance.RemoveHeroData(serverid);
         TFGameManager.instance.UpdataReduceHeroData(serverid);
         PropDataManage.GetInstance.UnlodHeroHidBagAllEquip(serverid);
         HeroDataManage.GetInstance.UpdateTrainQueue(serverid);
     }
    #endregion


     void CreatAnimation()
     {
         // The effect prefab is added under this window as "Animation" and needs an
         // EvolutionAnimation component. It gets the new and old card icons, and the background
         // bundle is loaded into it.
         Object obj = Resources.Load("XX_UI/UIEffect/Evolution/Evolution");
         GameObject target =functionClass.AddObjReturn(transform, obj as GameObject, Vector3.zero, "Animation");
         
         EvolutionAnimation script = target.GetComponent<EvolutionAnimation>();
         script.nextIconId = nextIconId;
         script.cardId = heroXmlData.itemIcon;

         StartCoroutine(MainSceneOperation.Instance.LoadAssetBundel("UITexture/Evobg", null, null, "Bg", target));
     }
}
