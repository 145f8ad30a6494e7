/*
 * Drives a hero detail window: it builds a paged grid of hero icons and shows the selected hero's
 * card, attributes, skills and six equipment slots. It also sends fire and unequip requests.
 * Selection state lives in fields such as serverHeroID, heroData, heroXmlData, evIconHeroID and
 * evHeroLv. Each click or server reply overwrites these fields and later handlers read them, so a
 * hero must be selected before the card buttons are used. Server answers come back through
 * HandOutMesssage, which updates the local hero and prop stores and then redraws the card or the
 * grid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class HeroOperation : MessageModel {
		/// <summary>
		/// Set in Awake and cleared in OnDestroy, so it refers to the live window or is null.
		/// </summary>
		public static HeroOperation instance ;
		
		private Transform professionLabel ,pageParent, heroBigIcon, heroBigName ;
		private Transform buttonUpGrade,grade;
		
		private WindowElementFunction windowfunction = new WindowElementFunction();
		private TFDataCalculate calculateFunction = new TFDataCalculate();
		
		private Transform mainElement;   // 子窗口
		private GameObject centerElement;
		
		private int serverHeroID,evIconHeroID,evProfessVocation,evHeroLv; //serverHeroID保存当前Member的ID，evIconHeroID保存图标ID
		private int propServerid,equipPart; //装备的服务器ID，装备的部位
		
		private TWFunctionClass functionClass;
		private GameObject nowEquipType;
		private List<GameObject> itemObj_List = new List<GameObject>();
		
		private PlayerXmlData playXml;  //通过人物的等级数，查询出在该等级数下人物的的 等级
		private VIPLimitXMLDdata vipLimitXml; //已经到VIP层数，会获得的上限
		private int heroLimit;
		private HeroData heroData;  //保存客户端传送来的魔导士 信息
		
		private HeroXmlData heroXmlData;  //保存 魔导士XML数据 信息
		
		private GameObject rotateTarget,cardBackTarget;
		private int heroCount; //保存魔导士的个数
		private GameObject clickHeroTarget;

        private static Dictionary<string, int> ju;   
		private void OnDestroy(){
				instance =  null;
		}

		void Awake(){
				instance = this;
		}
				
		// Use this for initialization
		void Start () {
 
				// The order matters: Init resolves the transforms used everywhere else, and
				// SetHeroLimit must run before UpdateCreateItem because the count label shows
				// heroLimit.
				functionClass = new TWFunctionClass();
				Init();
				SetHeroLimit();
				UpdateCreateItem();
		}
		
		//初始化魔导士数量上限
		private void SetHeroLimit(){
				// The cap is the player-level allowance plus the VIP bonus; for example,
				// heroListNumber 20 and heroNum 5 give a heroLimit of 25.
				playXml = StoreXMLDataManage.GetInstance.GetPlayerDataByHeroLevel(HeroDataManage.GetInstance.playerBasicData.level);
				vipLimitXml = StoreXMLDataManage.GetInstance.GetVIPLimitDatd();
				heroLimit = playXml.heroListNumber + vipLimitXml.heroNum;
		}
		
		private void Init(){
				// Every later lookup depends on these fixed child paths; a renamed node in the
				// prefab leaves its field null.
				mainElement = transform.Find("TargetWindow/MainElement");
				professionLabel = mainElement.Find("Attribule/Profession_Label");
				heroBigIcon = mainElement.Find("HeroElement/Rotation/positiveTage/positiveTage");  //获取到 主角卡片 ID
				heroBigName = mainElement.Find("HeroElement/Role_Name");			
				buttonUpGrade = transform.Find("TargetWindow/MainElement/HeroElement/Rotation/positiveTage/ButtonEvolution");
				grade =  transform.Find("TargetWindow/MainElement/HeroElement/Rotation/positiveTage/Ground");
                // 主窗口
				centerElement = transform.Find("TargetWindow/Window/Center").gameObject;
				rotateTarget = transform.Find("TargetWindow/MainElement/HeroElement/Rotation").gameObject;
				cardBackTarget = transform.Find("TargetWindow/MainElement/HeroElement/CardBack").gameObject;
		}
		
		//创建 显示魔导士ICON的容器
		private void CreateGrid(int totalcount,int pagecount){
				//创建一个网格，并显示上属性  totalcount 总个数    pagecount 页的个数
				DrawPageFunction.CreateGrid(totalcount,pagecount,6,new Vector2(700f,180f),
				0,"professBg_1");
				// The returned page root is kept in pageParent so the next UpdateCreateItem can
				// destroy it before rebuilding.
				pageParent = DrawPageFunction.CreatePageTarget(centerElement.transform,3,new Vector3(6f,-97f,0f),new Vector2(0f,163f));
		}
		
		//设置魔导士ICON显示容器的属性
		private void UpdateCreateItem(){
				// Destroying the previous page root first keeps a rebuild from stacking a second
				// grid under centerElement.
				if(pageParent!=null){
						Destroy(pageParent.gameObject);
				}
				
				List<HeroData> itemData = HeroDataManage.GetInstance.GetAllHeroData();  //取到魔导士的所有属性
				// The grid always has at least six slots: 4 heroes give CreateGrid(6,6), while 9
				// heroes give CreateGrid(9,6).
				if (itemData.Count > 6){
						CreateGrid(itemData.Count,6);
				}
				else{
						CreateGrid(6,6); 
				}
	
				if(itemData!= null){
						for(int i = 0; i < itemData.Count; i++){
								
								// The loop body runs at most once: it highlights slot item_0 and
								// shows the first hero's card, then breaks.
								Transform clickTarget = pageParent.Find("Panel/ClipPanel/Gird/Page_0/item_0");  //转到了第一个容器ICON
								functionClass.SelectHeroEffect(clickTarget);
								
								serverHeroID = itemData[i].serverID;
								evProfessVocation = itemData[i].vocation;  //取得serverHeroID，professVocation
								//设定主角卡片的名字，ICON，等级...                                             
								SetBigHeroElement(itemData[i].tableId,itemData[i].heroName,itemData[i].color,itemData[i].itemIconId);
								clickHeroTarget = clickTarget.gameObject;
								break;
						}
						//根据人物XML的信息在容器填充Icon，并添加事件
						DrawPageFunction.FillHeroItemElement(itemData,OnClickBtn,pageParent,TextureType.HeroHead,6);
				}
				// The label uses NGUI color markup; for example, 12 heroes with a limit of 25 show
				// 12/25 in the [ffc400] color.
				functionClass.PathChangeLabelText(transform,"TargetWindow/Window/Center/Label_Count","[ffc400]" + itemData.Count + "/" + heroLimit);  //显示人物现有数和数量上限
				heroCount = itemData.Count;
				// With no heroes, false is passed so the card face is hidden.
				if(heroCount == 0){         
						WindowElementFunction.NoHero(rotateTarget,cardBackTarget,false);		
				}else{
						WindowElementFunction.NoHero(rotateTarget,cardBackTarget,true);	
				}

				itemObj_List.Clear();
				// itemObj_List holds the icon slots that IsDeletePage and ReceieveFireHero work
				// on.
				itemObj_List = WindowElementFunction.ResultGameObject(heroCount,pageParent,6);
		}      
		
		//ICON的点击监听
		private void OnClickBtn(){
				UIEventTrigger trigger = UIEventTrigger.current; 
				// A click counts only when the trigger name begins with item_ and its child
				// UITexture no longer has the default name Texture; a name shorter than five
				// characters makes Substring throw.
				string iconName = trigger.name.Substring(0, 5);
				UITexture uiTexture = trigger.GetComponentInChildren<UITexture>();
				if (iconName == "item_" && uiTexture.name != "Texture")
				{
					clickHeroTarget = trigger.gameObject;
					UpdateClickHeroInfo(clickHeroTarget);
				}
		}
		
		private void UpdateClickHeroInfo(GameObject obj){
				functionClass.SelectHeroEffect(obj.transform);  //点击魔导士时 调用的UI效果,有个背光
				ChangeImageDepth.instance.RestoreRotation();  
				//得到当前 ICON 的 名字以及ID 
				serverHeroID = functionClass.ReturnIconName(obj);
				heroData = HeroDataManage.GetInstance.GetHeroServerIdData(serverHeroID);  //得到魔导士的信息存储在对象heroData中
				
				if(heroData!=null){
					SetBigHeroElement(heroData.tableId,heroData.heroName,heroData.color,heroData.itemIconId);
				}
		}
		/// <summary>
		/// 更新界面 
		/// </summary>
		public void UpdateInterface(){
				HeroAttribute(AttributeType.HeroBasic);
				// The slot number is parsed from the name of the last clicked slot, so equip3
				// gives 3; EventButtonMessage must have set nowEquipType first.
				int part = int.Parse(nowEquipType.name.Substring(5,nowEquipType.name.Length - 5));
				SetWearEquip(nowEquipType.transform, part);  //装备 的id
		}

		//设置主角卡片上的所有信息

		private void SetBigHeroElement(int heroid,string heroName,int color,int cardid){
				// The order matters here: HeroAttribute refreshes heroData from serverHeroID, and
				// the later calls read both heroData and serverHeroID, so the caller must set
				// serverHeroID before this runs.
				evIconHeroID = heroid;
				LoadTexture.GetInsatnce.FindBundleTexture(cardid,TextureType.HeroCard,heroBigIcon);  //下载对应的大人物 放到SPRITE上  heroSmallIcon
				HeroAttribute(AttributeType.HeroBasic);
				SetHeroUpType(heroid);
				SetEquipTypeElement(serverHeroID);
				
				evProfessVocation = heroData.vocation;
		
				string gradeName = ChangeServerData.GetInstance.GetGrideDesc(heroData.star,heroData.color,heroName);   //得到带颜色时 该人物名字
				functionClass.ChangeLabelText(heroBigName,gradeName);   //显示对应的名字						
		}
		
		public void HeroAttribute(AttributeType type){
				// heroData is replaced on every call and evHeroLv follows it; OpenWindwoDialog and
				// the evolution button read that level.
				heroData = calculateFunction.SetHeroAttribute(professionLabel,serverHeroID,type);  //计算角色的属性，包括装备
				evHeroLv = heroData.curLevel;
		}
		
		/// <summary>
		/// 为卡片设置一个异化时图标
		/// </summary>
		/// <param name="heroID">Hero I.</param>
		private void SetHeroUpType(int heroID){
				heroXmlData = StoreXMLDataManage.GetInstance.GetHeroIdData(heroID);
				// The upgrade button shows only when the XML record has a positive upType; upType
				// 2, for example, uses sprite upgrade2_0 for both states.
				if (heroXmlData != null && heroXmlData.upType > 0){
						buttonUpGrade.gameObject.SetActive(true);
						functionClass.ChangeButtonSprite(buttonUpGrade,"upgrade" + heroXmlData.upType + "_0", "upgrade" + heroXmlData.upType + "_0");
				}else{
						buttonUpGrade.gameObject.SetActive(false);
				}	
				functionClass.ChangeSprite(grade,"grade_" + heroData.vocationLevel);
				string heroDesc =  "TargetWindow/MainElement/HeroElement/Rotation/reverseTage/Describe_Label";
				functionClass.PathChangeLabelText(transform,heroDesc,heroXmlData.heroDesc);
		
				string pathSkillIcon = "TargetWindow/MainElement/Attribule/Bottom/SkillBtn/SkillIcon";
				functionClass.PathChangeSprite(transform,pathSkillIcon,heroXmlData.towerSkill.ToString());	
				
				pathSkillIcon = "TargetWindow/MainElement/Attribule/Bottom/PKSkillBtn/SkillIcon";
				// The PK skill icon is reset to sprite 0 before SetPKSkillIcon draws the icon for
				// pkSkillId1 minus one.
				functionClass.PathChangeSprite(transform,pathSkillIcon,"0");	
				WindowElementFunction.SetPKSkillIcon(transform,heroXmlData.pkSkillId1 - 1,pathSkillIcon);
		}	
		
		public void SetEquipTypeElement(int id){
				Dictionary<int,int> ht = HeroDataManage.GetInstance.GetHeroEquipData(id);  //返回装备部位  和id   所有装备		
				Transform EquipPart = mainElement.Find("FixtElement/EquipList");
				// Slots are numbered 1 to 6, but their background sprites start at 0, so slot 1
				// gets equip_0.
				for(int i = 1 ;i < 7; i ++){
						int owner = 0;
						Transform otherEqup = EquipPart.Find("equip" + i + "/EquipType"); 		//这个方法显示背景图
						functionClass.ChangeSprite(otherEqup,"equip_"+ (i - 1));
						
						UITexture equipTexture = otherEqup.parent.GetComponentInChildren<UITexture>();
                        if (equipTexture != null){
								// The old icon is cleared first so that a slot which turns out
								// empty shows no stale equipment.
								functionClass.ChangeTexture(equipTexture.transform,null);
						}

						if(ht != null){
								foreach(KeyValuePair<int,int> part in ht){
										if(i == part.Key)
										{
												// A part whose value is 0 shows the placeholder and
												// ends the scan; a nonzero value marks the slot as
												// worn, which triggers SetWearEquip below.
												if(part.Value == 0){
														otherEqup.gameObject.SetActive(true);
														break;
												}else{
														owner = part.Value;
												}
										}
								}
						}
						Transform equip = EquipPart.Find("equip" + i);
						if(owner > 0){
								SetWearEquip(equip,i);   
						}else{
								functionClass.PathChangeSprite(equip,"Background","ground_1");
						}
				}
				
		}
		
		//已经穿戴后选中调用该方法
		private void SetWearEquip(Transform equip,int part){
				//更换装备的Sprite，原来取得背包是所有神器的数据
				PropData propData = PropDataManage.GetInstance.GetHidBagByOwnerHeroID(serverHeroID,part); //显示图片
				
				Transform otherEqupEtpye = equip.Find("EquipType");  
				UITexture equipTexture = equip.GetComponentInChildren<UITexture>();//get到装备的Ground  下的icon
				if(propData != null){
						otherEqupEtpye.gameObject.SetActive(false);
						LoadTexture.GetInsatnce.FindBundleTexture(propData.propItemID,TextureType.Prop,equipTexture.transform);
						// The icon is renamed to the prop's server ID, which EventButtonMessage
						// later parses back with int.Parse to know what to unequip.
						equipTexture.name = propData.propServerID.ToString();
	
						// The border sprite follows quality, so quality 3 gives ground_3; an empty
						// slot falls back to ground_1.
						functionClass.PathChangeSprite(equip,"Background","ground_" + propData.propQuality);   //突破品质显示边框
				}else{
						otherEqupEtpye.gameObject.SetActive(true);
						equipTexture.mainTexture = null;
						functionClass.PathChangeSprite(equip,"Background","ground_1");
				}
		}
		/// <summary>
		/// 固定附有的Button消息
		/// </summary>
		public void FixedButtonMessage(){
				
				UIButton btn = UIButton.current;
				// Dispatch goes by the pressed button's GameObject name, so a button renamed in
				// the prefab matches no case and does nothing.
				switch(btn.name){
				case "ButtonAdvance":
						MainSceneOperation.Instance.AdvancedInterface(serverHeroID);
						CloseWindow(this.gameObject);
						break;

				case "ButtonFire":
						FireHero();
						break;

				case "ButtonUpGrade":
						MainSceneOperation.Instance.TrainingRequest(false);
						CloseWindow(this.gameObject);
						break;

				case "ButtonEvolution":	
						WindowElementFunction.EvolutionWindow(evIconHeroID,serverHeroID,evHeroLv);  
						CloseWindow(this.gameObject);
						break;
								
				case "CloseButton":
						// The selection glow is a static object on TWFunctionClass, so it is
						// destroyed here explicitly when the window closes.
						if(TWFunctionClass.uiHeroEffect!=null){
								Destroy(TWFunctionClass.uiHeroEffect);
						}
						functionClass.CloseWindow(this.gameObject);	
						WindowElementFunction.OpenWindowPK(); //关闭主角信息 重新打开 玩家排行榜
						break;
				case "SkillBtn":
						// The skill dialogs read the heroXmlData and heroData left by the last
						// selected hero.
						PropDataManage.GetInstance.SetSkillDialog(transform,btn.gameObject,heroXmlData.towerSkill,heroData.atk,heroData.serverID);
						break;
				case "PKSkillBtn":
						PropDataManage.GetInstance.SetPKSkillDialog(transform,btn.gameObject,0,heroData.serverID);
						break;
				}
		}
		
		//解雇魔导士
		private void FireHero(){
				DialogOperation dialogWindow = windowfunction.MainDialogWindow(transform,transform);
				string tellText = "该魔导士为【】魔导士，确定解雇？";
				HeroData heroIData = HeroDataManage.GetInstance.GetHeroIdData(evIconHeroID);
				string colorName = TFWordWithTableClass.GetInstance().GetColorName(heroIData.color);
				colorName = TFWordWithTableClass.GetInstance().GetColorRGB(heroIData.color) + colorName + "[-]";
				// Index 6 falls between 【 and 】, so the colored name lands inside the brackets;
				// NGUI's [-] tag closes the color.
				string messageText = tellText.Insert(6,colorName);
				messageText = "\n" + messageText;
				// A positive fire value offers confirm and cancel, and confirm sends
				// RequestFireHero; a value of 0 shows only the warning that this hero cannot be
				// fired.
				if(heroXmlData.fire > 0){
						Dictionary<FunctionButton,BtnEventHandel> temple = new Dictionary<FunctionButton, BtnEventHandel>();
						temple.Add(FunctionButton.BtnSure,RequestFireHero);
						temple.Add(FunctionButton.BtnCancel,null);
						dialogWindow.Show(true,FunctionButton.BtnCompound,temple);
				}
				dialogWindow.SetAnchorHeight(true,true,17,messageText);
				if(heroXmlData.fire == 0){
						dialogWindow.WarnMessageLabel("该魔导士不能被解雇");
				}
				dialogWindow.SetDialogPosition();
		}
		/// <summary>
		/// 装备的部位信息,是按钮的事件监听
		/// </summary>
		public void EventButtonMessage(){
				UIEventTrigger trigger = UIEventTrigger.current;
				// The clicked slot is stored so that UpdateInterface and ReceieveUnlodEquip can
				// redraw it after an unequip.
				nowEquipType = trigger.gameObject;
				string unload = trigger.name.Substring(0,5);  //检查名字是否为equip

				if(unload == "equip"){	
						equipPart = int.Parse(trigger.name.Substring(5,trigger.name.Length - 5));  //检查装备的部位
						PropData propData = PropDataManage.GetInstance.GetHidBagByOwnerHeroID(serverHeroID,equipPart); // 显示装备type 和name
						UITexture equipTexture = trigger.GetComponentInChildren<UITexture>();
						// An empty slot opens the equipment list straight away with propServerid
						// 0; a filled slot first shows a dialog offering change or unload.
						if(propData == null){
								propServerid = 0;
								OpenWindwoDialog(null);
						}else{
								// The prop ID comes from the texture name set by SetWearEquip, not
								// from propData.
								propServerid = int.Parse(equipTexture.name);
								
								DialogOperation dialogWindow = windowfunction.DialogWindow(transform,trigger.transform);
								Dictionary<FunctionButton,BtnEventHandel> temple = new Dictionary<FunctionButton, BtnEventHandel>();
								temple.Add(FunctionButton.BtnChange,OpenWindwoDialog);
								temple.Add(FunctionButton.BtnUnlod,BtnUnlodRequest);
								dialogWindow.Show(true,FunctionButton.BtnCompound,temple);
							
								string tellText =  calculateFunction.EquipRelativeElement(propData,null,false,PropType.equiptype);
								dialogWindow.SetAnchorHeight(false,true,13,tellText);
								dialogWindow.SetPosition(trigger.transform);
						}
				}
		}
		

		//创建窗口  更换 以及 查看装备信息直接调用该函数	
		private void OpenWindwoDialog(GameObject obj){
				GameObject window = functionClass.AddUIWindow("XX_UI/DialogWindow","EquipWindow");
				window.transform.parent = this.transform;
		
				// The list window receives the current hero, slot, prior prop, vocation and level,
				// all taken from fields set by earlier selection and slot clicks.
				window.AddComponent<EquipTypeListOperation>();
				EquipTypeListOperation test = window.GetComponent<EquipTypeListOperation>();
				HeroWareEquip heroEquip = new HeroWareEquip();
				heroEquip.beforePropServerid = propServerid;
				heroEquip.equipPart = equipPart;
				heroEquip.heroServerID = serverHeroID;
				heroEquip.heroProfess = evProfessVocation;
				heroEquip.heroLevel = evHeroLv;
				test.StartEquipPanel(heroEquip,"装 备");
		}
		
		//处理 HEAD过来的信息
		public override void HandOutMesssage (JsonData json, RequestMessageType mesgtype)	{
				base.HandOutMesssage (json, mesgtype);
				string getResult = json["result"].ToString();
				// Replies are acted on here only when result is the string 1; any other result
				// gets only the base handling.
				if(getResult == "1"){
						switch(mesgtype){		
						case RequestMessageType.EQUIP_UNLOAD:						
								ReceieveUnlodEquip(json);
								break;
						case RequestMessageType.TRAIN_OPENINTFACE:
								MainSceneOperation.Instance.ReceieveTraining(json);
								CloseWindow(this.gameObject);
								break;
						case RequestMessageType.HERO_FIRE:
								ReceieveFireHero();
								break;	
						}
				}
		}

		
		private void ReceieveFireHero(){
				// The hero is removed from the local store and the game manager is told before the
				// grid changes.
				HeroDataManage.GetInstance.RemoveHeroData(serverHeroID);
				TFGameManager.instance.UpdataReduceHeroData(serverHeroID);
				// When the removal would empty a page, the whole grid is rebuilt; otherwise only
				// the slot list is patched and the count label drops by one, never below zero.
				if(IsDeletePage()){
						UpdateCreateItem();
				}else{
						clickHeroTarget = WindowElementFunction.UpdateHeroItem(clickHeroTarget,itemObj_List);
						if(heroCount > 0)
							heroCount -= 1;
						functionClass.PathChangeLabelText(transform,"TargetWindow/Window/Center/Label_Count","[ffc400]" + heroCount + "/" + heroLimit);
						//赋值魔导士后，显示魔导士信息  直接调用上面的事件函数
						if(clickHeroTarget == null){									
								functionClass.ChangeLabelText(heroBigName,string.Empty);
								functionClass.ChangeLabelText(professionLabel,string.Empty);
								//让技能清空
								functionClass.PathChangeSprite(transform,"TargetWindow/MainElement/Attribule/Bottom/SkillBtn/SkillIcon","00");
								functionClass.PathChangeSprite(transform,"TargetWindow/MainElement/Attribule/Bottom/PKSkillBtn/SkillIcon","00");
								WindowElementFunction.NoHero(rotateTarget,cardBackTarget,false);	
								Transform getTarget = pageParent.Find("Panel/ClipPanel/Gird/Page_0/Effect");  //点击魔导士时 则会将一个Effect加在ICON上 取得
								if(getTarget)
										Destroy(getTarget.gameObject);
						}else{
								UpdateClickHeroInfo(clickHeroTarget);
						}
				}
				
		}
		public bool IsDeletePage(){
				// Returns true when the slot list holds more than six entries and one more than a
				// multiple of six: 7 or 13 entries give true, while 8 or 6 give false.
				if(itemObj_List.Count > 6 && (itemObj_List.Count - 1) % 6 == 0){
					return true;
				}
				return false;
		}
		
		//接收脱装备 的信息 & 释放赋值
		private void ReceieveUnlodEquip(JsonData json){
				// The slot background is reset and the local prop is unmarked before the server's
				// copies of the prop and hero are applied.
				functionClass.PathChangeSprite(nowEquipType.transform,"Background","ground_1");
				PropDataManage.GetInstance.UnlodHidBagByEquiServerID(propServerid,serverHeroID);  //这个方法将费key 的value 0
				
				JsonData prop = json["prop"];
				if(prop!=null){
						PropData propDate = ChangeServerData.GetInstance.UpdatePropData(prop);  //prop已经被解装备
						// The owner is forced to 0 so the prop counts as unequipped in the local
						// store, whatever the reply holds.
						propDate.propOwnerHeroId = 0;
						PropDataManage.GetInstance.UpdatePropDataType(propDate,PropType.equiptype); 
				}
				
				JsonData hero = json["hero"];
				if(hero != null){
						HeroData heroData = ChangeServerData.GetInstance.UpdateHeroData(hero);
						HeroDataManage.GetInstance.ReplaceHero(heroData);
                        TFGameManager.instance.UpdateHeroAllData(heroData);
				}
				// UpdateInterface recomputes attributes and redraws the slot in nowEquipType, so
				// it relies on EventButtonMessage having set that field.
				UpdateInterface();           //解装备是这里到达最后
		}
		
		private void RequestFireHero(GameObject obj){
				// The same parameters go into the request path string and into the form dictionary
				// passed to WWWHeadquartersMsg; the reply arrives in HandOutMesssage as HERO_FIRE.
				string fireHero = "?type=fire&id=" + serverHeroID;
				string urlHead = TFJSONDataType.GetInstance.RequestPath("hero/operator.do;",fireHero);
				Dictionary<string,string> temple = new Dictionary<string, string>();
				temple.Add("type","fire");
				temple.Add("id",serverHeroID.ToString());
				StartCoroutine(WWWHeadquartersMsg(temple,urlHead,RequestMessageType.HERO_FIRE));
		}
		
		private void BtnUnlodRequest(GameObject obj){
				// Uses serverHeroID and propServerid as set by the last slot click; the reply is
				// handled as EQUIP_UNLOAD.
				string unlodEquip = "?type=unload&heroId=" + serverHeroID + "&propId=" + propServerid;
				string urlHead = TFJSONDataType.GetInstance.RequestPath("equip/operator.do;",unlodEquip);
				Dictionary<string,string> temple = new Dictionary<string, string>();
				temple.Add("type","unload");
				temple.Add("heroId",serverHeroID.ToString());
				temple.Add("propId",propServerid.ToString());
				StartCoroutine(WWWHeadquartersMsg(temple,urlHead,RequestMessageType.EQUIP_UNLOAD));
		}
		public void TrainingRequest(){
			// The reply comes back as TRAIN_OPENINTFACE, which passes it to MainSceneOperation and
			// closes this window.
			string trainInterface = "?type=enter";
			string url = TFJSONDataType.GetInstance.RequestPath("train/operator.do;",trainInterface);
			Dictionary<string,string> temple = new Dictionary<string, string>();
			temple.Add("type","enter");
			StartCoroutine(WWWHeadquartersMsg(temple,url,RequestMessageType.TRAIN_OPENINTFACE));
		}
	}
