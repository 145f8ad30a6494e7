/*
 * Runs a hero training window: on start it finds its UI nodes, builds a paged hero grid from
 * HeroDataManage, selects the first hero and starts countdown labels on grid cells for heroes
 * already in the training queue. Clicks reach ButtonMessag, which either records a training mode
 * through NormalTrain or starts a request coroutine. Server replies return through
 * HandOutMesssage, which dispatches by request type to handlers that update HeroDataManage and
 * then refresh the cell countdowns, the queue counter and the experience bar. serverHeroID names
 * the selected hero for every request. isGenerally, isAddSpeed and isArriveTime together decide
 * what the start button says and how the countdown label is layered. Start must set up
 * functionClass, the buttons, heroLimit and vipLimitXml before the grid and queue refreshes read
 * them.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 酒馆训练窗口
/// </summary>
public class TrainingOperation : MessageModel {
	//突飞猛进
	private GameObject startTraining;

	//停止训练
	private GameObject stopTraining;

	/// <summary>
	/// Colliders under the grid node, collected once. Entries whose names start with "item_" are
	/// hero cells, and ReturnIconName turns each one into a hero id that is matched against
	/// training data.
	/// </summary>
	private BoxCollider[] mark_List;

	//训练队列
	private Transform trainingQueue;

	private TWFunctionClass functionClass;

	//默认训练ID
	private int trainId = 1001;

	/// <summary>
	/// True while the fast-training toggle is the chosen mode: StartTraining then sends the fast
	/// request instead of a queue add, and SetTrainMoney shows a cost of 0.
	/// </summary>
	private bool isGenerally;

	private GameObject toggle24HTarget;

	/// <summary>
	/// Stack of the fast-training prop. GenerallyUpdate reloads it, and ReceieveGenrerally
	/// decrements it locally after a successful reply.
	/// </summary>
	private PropData propData;

	private TFDataCalculate calculateFunction = new TFDataCalculate();

	//默认突飞猛进的值
	private int generally = 57;

	//英雄今天的等级
	private int heroNowLevel;

	//父对象
	private Transform pageParent;

	//英雄图片
	private Transform heroBigIcon;

	//名称
	private Transform heroBigName;

	private Transform gradeTarget;

	//默认服务器端id，也是列表的静态值
	private int serverHeroID;

	private PlayerXmlData playXml;

	private VIPLimitXMLDdata vipLimitXml;

	/// <summary>
	/// Player-level hero cap plus the VIP bonus, for example 20 + 5 = 25. It is shown as the
	/// denominator of the hero count label.
	/// </summary>
	private int heroLimit;

	private Transform myTransform;

	private Transform professionLabel;

	private GameObject heroTarget;

	/// <summary>
	/// Cached data for the selected hero. UpdateExp reloads it only when it is null, so handlers
	/// set it to null to force a fresh read after server changes.
	/// </summary>
	private HeroData heroData;

	private HeroXmlData heroXmlData;

	/// <summary>
	/// tableId and level are copied from heroData in SetBigHeroElement and passed to the evolution
	/// window when "UpGrade" is clicked.
	/// </summary>
	private int tableId;

	//显示的等级
	private int level;

	private GameObject rotateTarget;

	private GameObject cardBackTarget;

	/// <summary>
	/// Countdown component on speedTimeTarget. It reports back through timeLimitEvent to
	/// StrengthLimit.
	/// </summary>
	private SpeedUpTime timeUpdateScr;

	//突进时间
	public int reMainTime;

	//处理加速时的变换
	private GameObject speedTimeTarget;

	//用于存储类型1：8小时，2：12小时。3：24小时
	private int trainType = 1;

	/// <summary>
	/// Set when the countdown reports true. The start button is then renamed "ButtonSpeed", so the
	/// next click is routed to the speed-up request. It is cleared after a successful TRAIN_SPEED
	/// reply.
	/// </summary>
	private bool isAddSpeed;

	/// <summary>
	/// Set when the countdown reports zero time left. It keeps the time label at depth 0 in
	/// NormalTrain and ShowButton, and it is cleared when a fast-train reply brings a positive
	/// remainTime.
	/// </summary>
	private bool isArriveTime;

	void OnDestroy(){
		// The method group becomes a delegate that compares equal to the one added in Start, so
		// this removes that handler and a destroyed window gets no more purchase notifications.
		TWFunctionClass.buyPropEvent_List.Remove (BuyMessage);
		mark_List = null;
	}

	void Start () {
		speedTimeTarget = transform.Find("TargetWindow/TrainingWindow/LabelTime").gameObject;
		timeUpdateScr = speedTimeTarget.GetComponent<SpeedUpTime>();
		// The handler is subscribed before the countdown is started below.
		timeUpdateScr.timeLimitEvent += new SpeedUpTime.TimeLimit(StrengthLimit);
		// reMainTime is public and is set from outside before Start runs. Only a positive value
		// starts the countdown, with 30*60 = 1800 as the second argument.
		if(reMainTime > 0){
			timeUpdateScr.ReceviceMessage(reMainTime, 30*60);
			TWFunctionClass.SetLabelDepth(speedTimeTarget.transform, 0);
		}

		myTransform = this.transform;
		functionClass = new TWFunctionClass();
		// Init must run before UpdateCreateItem, because SetBigHeroElement writes to the
		// professionLabel, heroBigIcon and heroBigName that Init resolves.
		Init();
		startTraining = myTransform.Find("TargetWindow/TrainingWindow/StartTraining").gameObject;
		stopTraining = myTransform.Find("TargetWindow/TrainingWindow/StopTraining").gameObject;
		//显示酒馆队列
		trainingQueue = myTransform.Find("TargetWindow/TrainingWindow/BottomRightQueue");
		//提示等级
		gradeTarget = myTransform.Find("TargetWindow/HeroElement/Rotation/positiveTage/UpGrade");
		rotateTarget = transform.Find("TargetWindow/HeroElement/Rotation").gameObject;
		cardBackTarget = transform.Find("TargetWindow/HeroElement/CardBack").gameObject;
		// Needs functionClass, created above, to write the prop count label.
		GenerallyUpdate();
		//显示大隐藏24小时训练组建
		if(HeroDataManage.GetInstance.playerBasicData.VIPLevel >= 3){
			toggle24HTarget = myTransform.Find("TargetWindow/TrainingWindow/TrainingInfo/Item_24/Toggle24H").gameObject;
			toggle24HTarget.GetComponent<BoxCollider>().enabled = true;
			GameObject back = toggle24HTarget.transform.Find("Background").gameObject;
			UISprite backImage = back.GetComponent<UISprite>();
			backImage.color = new Color(255, 255, 255, 255);
		}
		//设置英雄上限
		SetHeroLimit();
		// Builds the grid and selects the first hero, which sets serverHeroID. UpdateHeroItem can
		// then collect colliders from the grid that was just created.
		UpdateCreateItem();
		UpdateHeroItem();
		ShowButton(HeroDataManage.GetInstance.IsTrainingHero(serverHeroID));
		//根据玩家的英雄数据来显示
		UpdateReMainTime();

		TWFunctionClass.buyPropEvent_List.Add (new TWFunctionClass.BuyPropHandl (BuyMessage));

		WindowElementFunction.PlayerData(transform, new Vector3(-341, -272, 0), "public_J");
	}

	/// <summary>
	/// 获取相关ui按钮
	/// </summary>
	public override List<GameObject> GuideResultBtn ()
	{
		// Three UI paths joined with ':' into one string for GetUIButtonList.
		string path = "WindowPanel/CenterElement/Right/ButtonS/ButtonRecruit2";
		path += ":WindowPanel/CenterElement/Right/ButtonS/ButtonRecruitment";
		path += ":WindowPanel/CloseButton";

		List<GameObject> UIButtons = TWFunctionClass.GetUIButtonList (this.gameObject, path);
		return UIButtons;
	}

	/// <summary>
	/// 物品更新处理
	/// </summary>
	private void BuyMessage(){
		GenerallyUpdate();
	}

	private void SetHeroLimit(){
		playXml = StoreXMLDataManage.GetInstance.GetPlayerDataByHeroLevel(HeroDataManage.GetInstance.playerBasicData.level);
		vipLimitXml = StoreXMLDataManage.GetInstance.GetVIPLimitDatd();

		// For example, heroListNumber 20 plus heroNum 5 gives heroLimit 25.
		heroLimit = playXml.heroListNumber + vipLimitXml.heroNum;
	}

	private void GenerallyUpdate(){
		// If the player has none of this prop, the label shows 0.
		propData = PropDataManage.GetInstance.GetPropDataByID(PropType.propType, generally);

		int count = 0;
		if(propData != null){
			count = propData.propStackCount;
		}
		functionClass.PathChangeLabelText(transform, "TargetWindow/TrainingWindow/TrainingInfo/Item/Number_Value", count.ToString());
	}

	private void UpdateHeroItem(){
		// The colliders are gathered only once, so later calls reuse the same array.
		if(mark_List == null){
			Transform gradeLabel = myTransform.Find("Panelparent/Panel/ClipPanel/Gird");
			mark_List = gradeLabel.GetComponentsInChildren<BoxCollider>();
		}
	}

	private void UpdateReMainTime(){
		List<TrainingHeroQueueInfo> trainQueue = HeroDataManage.GetInstance.GetAllTrainingData();
		// With no queue data this returns early, so it does not reach UpdateTrainingQueue and the
		// counter and experience bar are not refreshed here.
		if(trainQueue == null){
			return;
		}
		int heroId = 0;
		GameObject timeShowObj = null;
		for (int i = 0; i < mark_List.Length; i++) {
			// The length check keeps Substring in range and skips colliders that are not hero
			// cells.
			if(mark_List[i].name.Length > 5){
				if(mark_List[i].name.Substring( 0, 5) == "item_"){
					heroId = functionClass.ReturnIconName(mark_List[i].gameObject);

					// Each queue entry is compared with each cell; for a match, the cell's
					// Top_LabelTime is shown and its countdown starts from remainTime.
					for(int j = 0; j < trainQueue.Count; j++){
						if(heroId == trainQueue[j].heroID){
							timeShowObj = mark_List[i].transform.Find("Top_LabelTime").gameObject;
							timeShowObj.SetActive(true);
							UpdateTime(timeShowObj, trainQueue[j].remainTime);
						}
					}
				}
			}
		}
		UpdateTrainingQueue();
	}

	//新加训练队列。
	private void AddTrainingReturnMeg(int heroId, int timee){
		int heroActorId = 0;
		// A full day in milliseconds, 86,400,000, is passed on as 86,399,999; any other value is
		// passed unchanged.
		if(timee == 24*60*60*1000){
			timee = 24*60*60*1000 -1;
		}
		GameObject timeShowObj = null;
		for (int i = 0; i < mark_List.Length; i++) {
			if(mark_List[i].name.Length > 5){
				if(mark_List[i].name.Substring( 0, 5) == "item_"){
					heroActorId = functionClass.ReturnIconName(mark_List[i].gameObject);
					if(heroActorId == heroId){
						timeShowObj = mark_List[i].transform.Find("Top_LabelTime").gameObject;
						timeShowObj.SetActive(true);
						UpdateTime(timeShowObj, timee);
					}
				}
			}
		}
		UpdateTrainingQueue();
	}

	private void UpdateTrainingQueue(){
		// For example, trainSize 2, maxTrainNum 3 and trainNum 1 give "[ffd800]2/4", where the
		// prefix sets the label colour.
		string trainCnt = HeroDataManage.GetInstance.trainSize + "/" + (HeroDataManage.GetInstance.maxTrainNum + vipLimitXml.trainNum);
		functionClass.ChangeLabelText(trainingQueue, "[ffd800]" + trainCnt);

		// Every refresh of the queue counter also refreshes the experience display.
		UpdateExp();
	}

	//更新经验值
	private void UpdateExp(){
		if (heroData == null) {
			heroData = HeroDataManage.GetInstance.GetHeroServerIdData (serverHeroID);
		}
		if(heroData == null){
			return;
		}

		// Records the level before any fast-train reply, so ReceieveGenrerally can detect a
		// level-up.
		heroNowLevel = heroData.curLevel;

		string value = heroData.curExp + "/" + StoreXMLDataManage.GetInstance.GetHeroExp(heroData.curLevel);
		// When curExp equals the level's requirement, the label reads 0 over it, for example
		// 500/500 shows as 0/500. The progress bar still receives curExp.
		if(heroData.curExp == StoreXMLDataManage.GetInstance.GetHeroExp(heroData.curLevel)){
			value = 0 + "/" + StoreXMLDataManage.GetInstance.GetHeroExp(heroData.curLevel);
		}
		string trainExp = "TargetWindow/HeroElement/Rotation/positiveTage/Progress/";

		functionClass.PathChangeLabelText(transform, trainExp + "ExpLabel", value);
		
		functionClass.ComProgressSprite(transform, trainExp + "ProgressSprite", StoreXMLDataManage.GetInstance.GetHeroExp(heroData.curLevel), heroData.curExp);
	}

	private void UpdateTime(GameObject obj, int timee){
		TimeUpdate updateScr = obj.GetComponent<TimeUpdate>();
		// Adds a TimeUpdate on first use, then fetches it again so the same call works for both
		// new and existing components.
		if(updateScr == null){
			obj.AddComponent<TimeUpdate>();
		}
		updateScr = obj.GetComponent<TimeUpdate>();
		updateScr.ReceviceMessage(timee);
	}

	/// <summary>
	/// Dispatches on the clicked button's name. Cases that return skip SetTrainMoney; the three
	/// duration toggles and ButtonSpeed break out of the switch, so the cost label follows the new
	/// trainType.
	/// </summary>
	public void ButtonMessag(){
		UIButton btnTarget = UIButton.current;

		switch (btnTarget.name) {
		case "CloseButton": //关闭窗口
			if(TWFunctionClass.uiHeroEffect != null){
				Destroy(TWFunctionClass.uiHeroEffect);
			}
			// Clears the whole static handler list, not only this window's entry, before closing
			// and opening the PK window.
			TWFunctionClass.buyPropEvent_List.Clear();
			timeUpdateScr.timeLimitEvent -= new SpeedUpTime.TimeLimit(StrengthLimit);
			functionClass.CloseWindow(this.gameObject);
			WindowElementFunction.OpenWindowPK();
			return;
		case "GenerallyToggle":  //突飞猛进
			// Keeps trainId 1001 and type 1 but turns on fast mode, and returns before the cost
			// update.
			NormalTrain(1001, 1, true);
			return;
		case "Toggle8H": //正常8小时训练
			NormalTrain(1001, 1, false);
			break;
		case "Toggle12H": //12小时
			// Durations map to ids: 8h is 1001/1, 12h is 1002/2 and 24h is 1003/3. trainId goes
			// into the add request, and trainType picks the cost tier.
			NormalTrain(1002, 2, false);
			break;
		case "Toggle24H": //24小时
			NormalTrain(1003, 3, false);
			break;
		case "StartTraining": //开始训练
			if(isGenerally){ //请求突飞猛进的协议
				// Needs one unit of prop 57, the same id held in generally, before the fast
				// request is sent.
				if(functionClass.IsBuyProp(57, 1, this.gameObject)){
					RequestGenerally ();
				}
			}else{ //正常训练
				RequestAddTraining();
			}
			return;
		case "StopTraining": //停止训练
			RequestEndTrining ();
			return;
		case "SkillBtn": //技能描述
			// Uses the heroXmlData and heroData loaded by the last SetBigHeroElement call.
			PropDataManage.GetInstance.SetSkillDialog(transform, btnTarget.gameObject, heroXmlData.towerSkill, heroData.atk, heroData.serverID);
			return;
		case "PKSkillBtn": //PK技能
			PropDataManage.GetInstance.SetPKSkillDialog(transform, btnTarget.gameObject, 0, heroData.serverID);
			return;
		case "ButtonSpeed": //加速处理
			// A button carries this name only while NormalTrain or StrengthLimit has switched the
			// start button to speed-up.
			RequestEquipSpeedUp();
			break;
		}
		SetTrainMoney();
	}
	/// <summary>
	/// 处理点击时，名称交换和属性变换处理
	/// </summary>
	private void NormalTrain(int id, int type, bool result){
		trainId = id;
		isGenerally = result;
		trainType = type;
		//处理开始按钮是否可点
		string useBtnName = "StartTraining";
		// ShowButton runs after isGenerally is stored, so it lays out the buttons for the new
		// mode.
		ShowButton(HeroDataManage.GetInstance.IsTrainingHero(serverHeroID));
		// In fast mode the countdown label moves under the start button and rises to depth 10,
		// unless the countdown has already finished. In normal mode the button is renamed back and
		// the label drops to depth 0.
		if(result){
			speedTimeTarget.SetActive(true);
			TWFunctionClass.SetLabelDepth(speedTimeTarget.transform, 10);
			if(isArriveTime){
				TWFunctionClass.SetLabelDepth(speedTimeTarget.transform, 0);
			}
			if(isAddSpeed){
				// Renaming the GameObject changes which case ButtonMessag matches on the next
				// click.
				startTraining.name = "ButtonSpeed";
				useBtnName = "ButtonSpeed";
				functionClass.PathChangeLabelText(startTraining.transform, "Label", "加  速");
			}else{
				functionClass.PathChangeLabelText(startTraining.transform, "Label", "突飞猛进");
			}
			speedTimeTarget.transform.parent = startTraining.transform;
		}else{
			startTraining.name = "StartTraining";
			functionClass.PathChangeLabelText(startTraining.transform, "Label", "开始训练");
			TWFunctionClass.SetLabelDepth(speedTimeTarget.transform, 0);
		}
		//处理本金清空
		Transform trainMoney = this.transform.Find("TargetWindow/TrainingWindow/" + useBtnName + "/TrainMoney");
		if(trainMoney != null){
			trainMoney.gameObject.SetActive(!result);
		}
	}
	/// <summary>
	/// 更速突飞状态
	/// </summary>
	private void StrengthLimit(bool result, int timee){
		// Countdown callback, ignored outside fast mode. When result is true the button switches
		// to speed-up; when timee is 0 the label is marked as arrived and lowered to depth 0.
		if(isGenerally == false){
			return;
		}
		string value = "突飞猛进";
		if(result){
			isAddSpeed = true;
			startTraining.name = "ButtonSpeed";
			value = "加  速";
		}
		functionClass.PathChangeLabelText(startTraining.transform, "Label", value);
		if(timee == 0){
			isArriveTime = true;
			TWFunctionClass.SetLabelDepth(speedTimeTarget.transform, 0);
		}else{
			TWFunctionClass.SetLabelDepth(speedTimeTarget.transform, 10);
		}
	}

	public void EventBtnMessage(){
		UIEventTrigger eventBtn = UIEventTrigger.current;
		switch (eventBtn.name) {
		case "UpGrade":
			// Opens the evolution window for the selected hero, then closes this one.
			WindowElementFunction.EvolutionWindow(tableId, serverHeroID, level);
			CloseWindow(this.gameObject);
			break;
		default:
			break;
		}
	}

	public override void HandOutMesssage (JsonData json, RequestMessageType mesgtype)
	{
		base.HandOutMesssage (json, mesgtype);
		
		string result = json["result"].ToString();
		// Only a result of "1" is acted on; any other result gets no handling beyond the base
		// class.
		if(result == "1"){ //请求成功
			switch(mesgtype){
			case RequestMessageType.TRAIN_ADD: //训练
				ReceieveAddTrain(json);
				break;
			case RequestMessageType.TRAIN_DELETE: //停止训练
				int trainSize = int.Parse(json["trainSize"].ToString());
				UpdateDeleteTraining(trainSize);
				break;
			case RequestMessageType.TRAIN_GENRERALLY: //突飞
				ReceieveGenrerally(json);
				break;
			case RequestMessageType.TRAIN_SPEED: //加速完成
				startTraining.name = "StartTraining";
				int resultDiamond = (int)json["resultDiamond"];
				ChangeServerData.GetInstance.UpdateDiamond(resultDiamond);
				// After the diamond update, -1 also triggers a local use of prop 52.
				if(resultDiamond == -1){ //表明是用服务端物品的。
					PropDataManage.GetInstance.UseConsUpdateProp(52);
				}
				// Resets the button text and sets isArriveTime through StrengthLimit, then clears
				// speed-up mode.
				StrengthLimit(false, 0);
				isAddSpeed = false;
				break;
			}
		}
	}

	//请求加速
	private void RequestEquipSpeedUp(){
		// The speed-up request is sent only when one unit of prop 52 is available.
		if(functionClass.IsBuyProp(52, 1, this.gameObject) == false){
			return;
		}
		string hostUrl = TFJSONDataType.GetInstance.RequestPath("hero/operator.do;", "?type=speedUp");
		Dictionary<string, string> arguments = new Dictionary<string, string>();
		arguments.Add("type","speedUp");

		StartCoroutine(WWWHeadquartersMsg(arguments, hostUrl, RequestMessageType.TRAIN_SPEED));
	}

	//从服务器返回突飞猛进成功之后的处理------突飞猛进按消耗改变
	private void ReceieveGenrerally(JsonData json){
		if(propData != null){
			// For example, a stack of 1 drops to 0 and the prop is removed; a stack of 3 drops to
			// 2 and the new count is stored.
			propData.propStackCount  = propData.propStackCount - 1;
			if(propData.propStackCount < 1){
				PropDataManage.GetInstance.RemovePropDataByServerID(PropType.propType, propData);
			}else{
				PropDataManage.GetInstance.ChangeStackCount(propData.propServerID, propData.propStackCount, PropType.propType);
			}
		}

		JsonData heroItem = json["resultHero"];

		//添加到当前的属性里。
		HeroData addHeroData = ChangeServerData.GetInstance.UpdateHeroData (heroItem);
		HeroDataManage.GetInstance.ReplaceHero(addHeroData);
		// Compares against the level recorded by the last UpdateExp. A level-up updates the cell's
		// level label and the attributes, shows the level-up prompt and saves the heroes;
		// otherwise only the experience prompt is shown.
		if(heroNowLevel < addHeroData.curLevel){
			functionClass.PathChangeLabelText(heroTarget.transform, "Bottom_Level", "LV:"+addHeroData.curLevel);
			calculateFunction.SetHeroAttribute(professionLabel, serverHeroID, AttributeType.HeroUpGrade);
			functionClass.PromptSpriteElement("modaoshishengji");
			HeroDataManage.GetInstance.StorHeroData();
		}else{
			functionClass.PromptSpriteElement("jingyan100");
		}

		TFGameManager.instance.UpdateHeroAllData(addHeroData);
		// Clearing the cache makes UpdateExp reload the hero that was just replaced.
		heroData = null;
		UpdateExp();

		GenerallyUpdate();
		
		ChangeServerData.GetInstance.UpdateDiamond((int)json["resultDiamond"]);

		//进度条时间重新计算。
		int updateTime = int.Parse(json["remainTime"].ToString());
		// A positive remainTime restarts the countdown and raises the label. Zero or less leaves
		// the countdown as it was.
		if(updateTime > 0){
			isArriveTime = false;
			timeUpdateScr.ReceviceMessage(updateTime, 30*60);
			TWFunctionClass.SetLabelDepth(speedTimeTarget.transform, 10);
		}

	}

	private void ReceieveAddTrain(JsonData json){
		// trainSize is stored first, so the UpdateTrainingQueue reached through
		// AddTrainingReturnMeg shows the new count.
		HeroDataManage.GetInstance.trainSize = TFJSONDataType.GetInstance.JsonToInt(json["trainSize"].ToString());

		JsonData jsonItem = json["trainModel"];
		
		TrainingHeroQueueInfo addData = ChangeServerData.GetInstance.TrainQueueUpdate (jsonItem);
		HeroDataManage.GetInstance.SaveHeroTraining(addData);
		//本地英雄状态显示优先为训练状态
		ShowButton(HeroDataManage.GetInstance.IsTrainingHero(addData.heroID));
		HeroDataManage.GetInstance.m_TrainQueue_list.Add(addData);
		HeroDataManage.GetInstance.playerBasicData.gold = (int)json["resultGold"];
		//显示剩余时间
		AddTrainingReturnMeg (addData.heroID, addData.remainTime);
		//从本地更新金币
		MainSceneOperation.Instance.UpdatePlayerInfo();
		functionClass.PromptSpriteElement("kaishixunlian");
		WindowElementFunction.PlayerData(transform, new Vector3(-341, -272, 0), "public_J");
	}
	#region 训练接口访问函数
	//请求添加训练队列
	private void RequestAddTraining(){
		Dictionary<string, string> arguments = new Dictionary<string, string>();
		arguments.Add("type","add");
		arguments.Add("heroId", serverHeroID.ToString());
		arguments.Add("trainId", trainId.ToString());

		// Joins the pairs with '&', the first without a prefix. With heroId 12 and trainId 1002 in
		// insertion order, this gives "type=add&heroId=12&trainId=1002".
		int arrayCount = 0;
		string processType = string.Empty;
		foreach( KeyValuePair<string, string > kvp in arguments )
		{ 
			//调用key与value
			if (arrayCount == 0) {
				 processType += kvp.Key + "=" + kvp.Value;
			}else {
				processType += "&" + kvp.Key + "=" + kvp.Value;}
			arrayCount++;
		}

		string hostUrl = TFJSONDataType.GetInstance.RequestPath("train/operator.do;", "?" + processType);
		StartCoroutine(WWWHeadquartersMsg(arguments, hostUrl, RequestMessageType.TRAIN_ADD));
	}

	//请求突飞猛经验请求

	private void RequestGenerally(){
		Dictionary<string, string> arguments = new Dictionary<string, string>();
		arguments.Add("type","fastAdd");
		arguments.Add("heroId", serverHeroID.ToString());
		
		string parameters = "type=fastAdd&id="+ serverHeroID;
		string hostUrl = TFJSONDataType.GetInstance.RequestPath("hero/operator.do;", "?"+parameters);
		
		StartCoroutine(WWWHeadquartersMsg(arguments, hostUrl, RequestMessageType.TRAIN_GENRERALLY));
	}
	//请求停止训练
	private void RequestEndTrining(){
		Dictionary<string, string> arguments = new Dictionary<string, string>();
		arguments.Add("type","delete");
		arguments.Add("heroId", serverHeroID.ToString());

		string hostUrl = TFJSONDataType.GetInstance.RequestPath("train/operator.do;", "?type=delete&heroId="+ serverHeroID.ToString());
		StartCoroutine(WWWHeadquartersMsg(arguments, hostUrl, RequestMessageType.TRAIN_DELETE));
		//更新本地训练队列
		HeroDataManage.GetInstance.UpdateTrainQueue(serverHeroID);
	}

	//删除训练队列的更新处理
	private void UpdateDeleteTraining(int trainSize){
		// On reply the hero is removed locally, trainSize is stored and that hero's cell countdown
		// is hidden.
		HeroDataManage.GetInstance.RemoveTrainingHero(serverHeroID);
		HeroDataManage.GetInstance.trainSize = trainSize;

		int heroActorId = 0;
		for (int i = 0; i < mark_List.Length; i++) {
			if(mark_List[i].name.Length > 5){
				if(mark_List[i].name.Substring( 0, 5) == "item_"){
					heroActorId = functionClass.ReturnIconName(mark_List[i].gameObject);
					if(heroActorId == serverHeroID){
						//训练倒计时显示器
						GameObject timeShowObj = mark_List[i].transform.Find("Top_LabelTime").gameObject;
						timeShowObj.SetActive(false);
					}
				}
			}
		}

		//本地英雄状态显示优先为训练状态
		ShowButton(HeroDataManage.GetInstance.IsTrainingHero(serverHeroID));
		UpdateTrainingQueue();
	}
	#endregion

	private void GetHeroId(int id){
		UpdateExp();
		
		ShowButton(HeroDataManage.GetInstance.IsTrainingHero(serverHeroID));
	}
	/// <summary>
	/// 控制突飞猛进和训练的按钮表现
	/// </summary>
	/// <param name="isResult">If set to <c>true</c> is result.</param>
	private void ShowButton(bool isResult){
		// A training hero shows the stop button, except in fast mode, where the start button stays
		// visible. The countdown label is re-parented under the queue's parent, and under the
		// start button whenever fast mode is on.
		startTraining.SetActive(!isResult);
		stopTraining.SetActive(isResult);

		if(isResult){
			speedTimeTarget.transform.parent = trainingQueue.parent.transform;
			if(isGenerally){
				startTraining.SetActive(true);
				stopTraining.SetActive(false);
				TWFunctionClass.SetLabelDepth(speedTimeTarget.transform, 10);
				if(isArriveTime){
					TWFunctionClass.SetLabelDepth(speedTimeTarget.transform, 0);
				}
			}else{
				TWFunctionClass.SetLabelDepth(speedTimeTarget.transform, 0);
			}
		}

		if(isGenerally){
			speedTimeTarget.transform.parent = startTraining.transform;
		}
	}

	#region 正常英雄页面的处理
	//取得初始化信息
	private void Init(){
		myTransform = this.transform;
		//职阶
		professionLabel = myTransform.Find("TargetWindow/Attribule/Profession_Label");
		//变大图片
		heroBigIcon = myTransform.Find("TargetWindow/HeroElement/Rotation/positiveTage/positiveTage");
		//名称Label
		heroBigName = myTransform.Find("TargetWindow/HeroElement/Role_Name");
	}

	/// <summary>
	/// 创建格子
	/// </summary>
	public void CreateGrid(int totalcount, int pagecount){
		//创建格子
		DrawPageFunction.CreateGrid(totalcount, pagecount, 6, new Vector2(700, 190),0, "professBg_1");
		//创建格子
		pageParent = DrawPageFunction.CreatePageTarget(transform, 3, new Vector3(0, -100, 0),new Vector2 (0, 162));
		//为了快速获得格子的信息。
		heroTarget = pageParent.transform.Find("Panel/ClipPanel/Gird/Page_0/item_0").gameObject;
	}

	/// <summary>
	/// Updates the create item.
	/// </summary>
	public void UpdateCreateItem(){
		List<HeroData> list = HeroDataManage.GetInstance.GetAllHeroData();

		// At least 6 cells are created, even when there are fewer heroes.
		if(list.Count > 6){
			CreateGrid(list.Count, 6);
		}else{
			CreateGrid(6, 6);
		}

		//根据训练英雄的数据来生成
		if( list != null){
			for(int i=0; i < list.Count; i++){
				// Only index 0 is used: the first hero is highlighted and selected, then the loop
				// ends.
				if(i == 0){
					//默认显示第一个职业
					Transform heroItem = pageParent.Find("Panel/ClipPanel/Gird/Page_0/item_0");
					//wire--效果
					functionClass.SelectHeroEffect(heroItem);
					//默认显示sprite
					serverHeroID = list[i].serverID;
					//加载图片
					SetBigHeroElement();
					break;
				}
			}
			//生成列表
			DrawPageFunction.FillHeroItemElement(list, new EventDelegate.Callback(OnClickBtn), pageParent, TextureType.HeroHead);
		}
		//英雄总数量
		functionClass.PathChangeLabelText(myTransform, "TargetWindow/Window/Center/Label_Count", "[ffc400]"+list.Count+"/"+heroLimit);

		// The NoHero flag is false only when the player owns no heroes.
		if(list.Count == 0){
			WindowElementFunction.NoHero(rotateTarget, cardBackTarget, false);
		}else{
			WindowElementFunction.NoHero(rotateTarget, cardBackTarget, true);
		}
	}

	public void OnClickBtn(){
		UIEventTrigger eventBtn = UIEventTrigger.current;
		// heroTarget is set to the clicked object before the name check.
		heroTarget = eventBtn.gameObject;

		string name = eventBtn.name.Substring(0,5);
		if( name == "item_"){
			//wire--效果
			functionClass.SelectHeroEffect(eventBtn.transform);
			//获得当前的服务器ID值
			serverHeroID = functionClass.ReturnIconName(eventBtn.gameObject);
			//加载图片
			SetBigHeroElement();
			UpdateExp();
			//判断按钮显示
			ShowButton(HeroDataManage.GetInstance.IsTrainingHero(serverHeroID));

			ChangeImageDepth.instance.RestoreRotation();
		}
	}

	//设置大的英雄图片上的技能
	public void SetBigHeroElement(){
		// Reloads heroData for serverHeroID and derives heroXmlData from its tableId; the skill
		// buttons and the evolution window use both.
		heroData = HeroDataManage.GetInstance.GetHeroServerIdData(serverHeroID);
		//加载图片
		LoadTexture.GetInsatnce.FindBundleTexture(heroData.itemIconId,TextureType.HeroCard, heroBigIcon);
		calculateFunction.SetHeroAttribute(professionLabel, serverHeroID, AttributeType.HeroUpGrade);
		//英雄描述
		heroXmlData = StoreXMLDataManage.GetInstance.GetHeroIdData(heroData.tableId);

		//英雄描述
		string heroDesc = "TargetWindow/HeroElement/Rotation/reverseTage/Describe_Label";
		functionClass.PathChangeLabelText(transform, heroDesc, heroXmlData.heroDesc);
		//系统技能
		string towerPath = "TargetWindow/Attribule/Bottom/SkillBtn/SkillIcon";
		functionClass.PathChangeSprite(transform, towerPath, (heroXmlData.towerSkill).ToString());
		//PK技能
		towerPath = "TargetWindow/Attribule/Bottom/PKSkillBtn/SkillIcon";
		functionClass.PathChangeSprite(transform, towerPath, "0");
		// The icon is reset to "0", then SetPKSkillIcon is given pkSkillId1 minus one.
		WindowElementFunction.SetPKSkillIcon(transform, (heroXmlData.pkSkillId1 -1),towerPath);
		//名称
		string labelText = ChangeServerData.GetInstance.GetGrideDesc(heroData.star,heroData.color,heroData.heroName);
		functionClass.ChangeLabelText(heroBigName, labelText);

		//等阶
		towerPath = "TargetWindow/HeroElement/Rotation/positiveTage/";
		functionClass.PathChangeSprite(transform, towerPath+"Ground","grade_" + heroData.vocationLevel);
		// The upgrade badge is shown only when the hero's upType is above 0, using that value in
		// the sprite name.
		if(heroXmlData != null && heroXmlData.upType > 0){
			gradeTarget.gameObject.SetActive(true);
			functionClass.ChangeSprite(gradeTarget, "upgrade"+heroXmlData.upType + "_0");
		}else{
			gradeTarget.gameObject.SetActive(false);
		}
		tableId = heroData.tableId;
		level = heroData.curLevel;
		SetTrainMoney();
	}
	//设置突飞猛进的消耗
	private void SetTrainMoney(){
		int needMoney = 0;
		
		// The cost label shows 0 in fast mode or when no hero is loaded. Otherwise trainType picks
		// the tier, for example type 2 reads levelMoney.middle; any other type leaves 0.
		if(heroData == null || isGenerally){
			functionClass.PathChangeLabelText(transform, "TargetWindow/TrainingWindow/StartTraining/TrainMoney/LabelValue", "0");
			return ;
		}
		switch(trainType){
		case 1:
			needMoney = heroData.levelMoney.junior;
			break;
		case 2:
			needMoney = heroData.levelMoney.middle;
			break;
		case 3:
			needMoney = heroData.levelMoney.senior;
			break;
		}
		functionClass.PathChangeLabelText(transform, "TargetWindow/TrainingWindow/StartTraining/TrainMoney/LabelValue", needMoney.ToString());
	}
	#endregion
}
