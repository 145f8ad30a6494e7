/*
 * Runs a paged backpack window: it builds a grid of item slots sized by hero level plus VIP
 * allowance, fills the unlocked slots with props of the selected category, and opens a detail
 * dialog when a filled slot is clicked. Dialog buttons send sell, open or compound requests
 * through the base class coroutine, and HandOutMesssage routes each successful reply to a handler
 * that updates the prop store, the slot labels and itemObj_List. Clicking a slot sets serverId,
 * propType, propPrice, propCount and nowClickItem, and the request builders and reply handlers
 * later read them, so each reply is applied to the last clicked slot. toggleStr is read only once,
 * in Start, so OpenPanelType changes the preselected tab only when it is called before Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackpackOperation : MessageModel {

	GameObject pageClone;

	TWFunctionClass functionClass;
	/// <summary>
	/// Category shown in the grid; OpenWindowDialog also overwrites it with the type of the clicked
	/// prop.
	/// </summary>
	PropType propType;

	string propName;
	int propCount;
	int propPrice;
	/// <summary>
	/// Server id of the clicked prop, parsed from the name of the slot's texture.
	/// </summary>
	int serverId;

	WindowElementFunction windowfunction;

	/// <summary>
	/// Root of the paged grid; null until CreateGrid has built it.
	/// </summary>
	Transform pageParent;

	TFDataCalculate dataCalculate;

	/// <summary>
	/// Slot object last clicked; reply handlers change its label or remove it.
	/// </summary>
	GameObject nowClickItem;

	/// <summary>
	/// Number of unlocked slots: hero pack size plus VIP pack size.
	/// </summary>
	int gridCount;

	UIToggle[] toggle_List;

	/// <summary>
	/// Name of the tab toggle that starts active.
	/// </summary>
	string toggleStr;

	List<GiftBagData> giftBaglist;

	List<PropData> fourPlayerBasicList;

	/// <summary>
	/// Slot objects that currently hold props, in fill order; sell, compound and open replies
	/// remove or append entries.
	/// </summary>
	List<GameObject> itemObj_List;

	GameObject giftargetWindow;

	void OnDestroy()
	{
		// Clears the lists and drops the toggle array when the window object is destroyed.
		itemObj_List.Clear();

		giftBaglist.Clear ();

		toggle_List = null;

		fourPlayerBasicList.Clear ();
	}

	void Awake()
	{
		// Unity runs Awake when the component is created and Start later, so an OpenPanelType call
		// made in between keeps its values instead of being reset by these defaults.
		functionClass = new TWFunctionClass ();

		dataCalculate = new TFDataCalculate ();

		windowfunction = new WindowElementFunction ();

		propType = PropType.propType;

		toggleStr = "Toggle_Prop";
	}

	/// <summary>
	/// 初始化数据
	/// </summary>
	void Start()
	{
		giftBaglist = new List<GiftBagData> ();

		itemObj_List = new List<GameObject>();

		fourPlayerBasicList = new List<PropData> ();

		SetToggled ();

		PlayerXmlData playerXmlData = StoreXMLDataManage.GetInstance.GetPlayerDataByHeroLevel (HeroDataManage.GetInstance.playerBasicData.level);

		VIPLimitXMLDdata limitData = StoreXMLDataManage.GetInstance.GetVIPLimitDatd ();

		// For example, a heroPackNum of 30 plus a packNum of 6 unlocks 36 of the grid's 54 slots.
		gridCount = playerXmlData.heroPackNum + limitData.packNum;

		// The grid has to exist before UpdateCreateItem, because filling needs pageParent.
		CreateGrid ();

		UpdateCreateItem ();

		// Places the gold and diamond readouts at fixed offsets from the window.
		WindowElementFunction.PlayerData (this.transform, new Vector3(-110,-268,0), "public_J",  1);
		
		WindowElementFunction.PlayerDiamondData (this.transform, new Vector3 (-316, -268, 0), "dim");
	}

	public void OpenPanelType(PropType type)
	{
		// Types without a case, such as PropType.propType, leave toggleStr unchanged.
		switch (type) 
		{
			case PropType.boxtype:
				toggleStr = "Toggle_Box";

				break;
			case PropType.equiptype:
				toggleStr = "Toggle_Equip";

				break;
			case PropType.equipPieceType:
				toggleStr = "Toggle_EquipDebris";

				break;
			case PropType.heroPieceType:
				toggleStr = "Toggle_HeroDebris";

				break;
		}

		propType = type;
	}

	void SetToggled()
	{
		// Only the first toggle under WindowPanel/ButtonS whose name matches toggleStr is marked;
		// if none matches, no toggle is changed.
		Transform BtonS = this.transform.Find ("WindowPanel/ButtonS");

		toggle_List = BtonS.GetComponentsInChildren<UIToggle> ();

		for(int i = 0; i < toggle_List.Length; i++)
		{
			if(toggle_List[i].name == toggleStr)
			{
				toggle_List[i].startsActive = true;
				return;
			}
		}
	}

	public void FixedButton()
	{
		UIButton btnName = UIButton.current;

		// Only the button named CloseButton is handled; any other button does nothing.
		switch (btnName.name) 
		{
			case "CloseButton":
				functionClass.CloseWindow(this.gameObject);
				break;
		}
	}

	public void EventButton()
	{
		UIEventTrigger eventTrigger = UIEventTrigger.current;

		// A trigger name without a case falls back to the prop category.
		PropType type = PropType.propType;

		switch (eventTrigger.name)
		{
			case "Toggle_Prop":
				type = PropType.propType;

				break;
			case "Toggle_Box":
				type = PropType.boxtype;

				break;
			case "Toggle_Equip":
				type = PropType.equiptype;

				break;
			case "Toggle_EquipDebris":
				type = PropType.equipPieceType;

				break;
			case "Toggle_HeroDebris":
				type = PropType.heroPieceType;

				break;
		}

		// Clicking the tab that is already shown does not rebuild anything.
		if (propType == type)
			return;

		// pageParent is set by Start, so after that this call builds nothing.
		CreateGrid ();

		propType = type;

		GameObject girdPanel = pageParent.transform.Find ("Panel/ClipPanel/Gird").gameObject;

		UICenterOnChild centerChild = girdPanel.GetComponent<UICenterOnChild> ();

		// The centring component is off while the clip panel is restored to a zero offset, then
		// switched back on.
		centerChild.enabled = false;

		GameObject centerGird = pageParent.transform.Find ("Panel/ClipPanel").gameObject;

		functionClass.RestorePanel (centerGird, Vector3.zero, Vector2.zero);

		centerChild.enabled = true;

		// Refreshes every unlocked slot and then refills them from the new category.
		UpdateItemElement ();

		// Removes any UI effect still shown from the previous tab.
		if (TWFunctionClass.uiEffectTarget != null)
			Destroy (TWFunctionClass.uiEffectTarget);
	}

	void UpdateItemElement()
	{
		int creatItemCount = 0;

		GameObject childObj = null;

		// Walks 54 slots, 18 per page; when i is a multiple of 18 it moves to the next page and
		// restarts the slot index, so i = 25 maps to Page_1/item_7.
		for (int i = 0; i < 54; i++)
		{
			if(i % 18 == 0)
			{
				childObj = pageParent.transform.Find ("Panel/ClipPanel/Gird/Page_" + (i/18)).gameObject;

				creatItemCount = 0;
			}

			GameObject itemObj = childObj.transform.Find ("item_" + creatItemCount).gameObject;

			if(childObj != null)
			{
				GameObject background = itemObj.transform.Find ("Background").gameObject;

				if(background != null)
				{
					UISprite sprite = background.GetComponent<UISprite> ();

					// The first slot with a "lock" background marks the end of the unlocked slots,
					// so the walk stops there.
					if(sprite.spriteName == "lock")
					{
						break;
					}
				}

				WindowElementFunction.UpdateBackPackItem (itemObj);
			}

			creatItemCount++;
		}

		UpdateCreateItem ();
	}

	void CreateGrid()
	{
		// The grid is built only once; later calls return without doing anything.
		if (pageParent == null) 
		{
			itemObj_List.Clear();

			Transform type_trans = this.transform.Find ("WindowPanel/BackpackType");

			// 54 slots in all, 18 per page, with only gridCount of them unlocked.
			DrawPageFunction.CreateGrid (54, 18, 6, new Vector2(670f, 400f), gridCount, "ground_0");

			// The page count of 3 matches 54 slots at 18 per page.
			pageParent = DrawPageFunction.CreatePageTarget (type_trans, 3, new Vector3 (0f, -211f, 0f), new Vector3 (0f, -110f, 0f));
		}
	}

	public void UpdateCreateItem()
	{
		List<PropData> propData_List = PropDataManage.GetInstance.GetPropDataByPropType (propType);

		// With no list for the category, the slots are left as they are.
		if (propData_List == null)
			return;

		// Props beyond the unlocked slots are not shown: 40 props with 36 slots shows the first
		// 36.
		if(propData_List.Count > gridCount)
		{
			propData_List = propData_List.GetRange(0, gridCount);
		}

		DrawPageFunction.FillPropItemElement (propData_List, OnClickBtn, pageParent, TextureType.Prop, 18);

		itemObj_List.Clear ();

		// Rebuilds the list from the first Count slots that were just filled, 18 per page.
		itemObj_List = WindowElementFunction.ResultGameObject (propData_List.Count, pageParent, 18);

		propData_List = null;
	}
	
	void OnClickBtn()
	{
		UIEventTrigger eventTrigger = UIEventTrigger.current;

		nowClickItem = eventTrigger.gameObject;

		UITexture propTexture = eventTrigger.GetComponentInChildren<UITexture> ();

		// A texture still named "Texture" marks an empty slot; any other name is parsed as the
		// prop's server id.
		if(propTexture.name != "Texture")
		{
			int propId = int.Parse(propTexture.name);

			serverId = propId;
			
			OpenWindowDialog(eventTrigger.transform);
		}
	}

	void OpenWindowDialog(Transform root)
	{
		DialogOperation dialog = windowfunction.DialogWindow(this.transform, root);

		// Looks up the prop in the current category first, then by server id alone.
		PropData data = PropDataManage.GetInstance.GetPropDataByServerID(propType, serverId);

		if(data == null)
			data = PropDataManage.GetInstance.GetPropByServerID(serverId);

		if (data == null)
			return;
		
		int colorId = TFWordWithTableClass.GetInstance ().GetColorID (data.propQuality);
		
		// Wraps the name in its quality colour tag; "[-]" closes the colour.
		propName = TFWordWithTableClass.GetInstance().GetColorRGB(colorId) + data.propName+"[-]";
		
		// propType, propPrice and propCount must be set before AddBtnEvent runs, because it picks
		// the buttons from them.
		propType = PropDataManage.GetInstance.PropTypeBack (data.propTypeID);
		
		propPrice = data.propPrice;
		
		propCount = data.propStackCount;
		
		string str = dataCalculate.PropIntroduce (propType, data);
		
		Dictionary<FunctionButton, BtnEventHandel> eventDic = AddBtnEvent ();
		
		if (propType == PropType.heroPieceType || propType == PropType.equipPieceType) 
		{
			// Pieces pass false below 10 and true from 10 up; ReceieveCompound later takes 10 off
			// the slot label, the same threshold.
			if (propCount < 10) 
			{
				dialog.Show (false, FunctionButton.BtnCompound, eventDic);
			} 
			else 
			{
				dialog.Show (true, FunctionButton.BtnCompound, eventDic);
			}
		} 
		else if (propType == PropType.propType || propType == PropType.equiptype) 
		{
			// Props and equipment reach Show only when they have a sale price.
			if (propPrice > 0) 
			{
				dialog.Show (true, FunctionButton.BtnCompound, eventDic);
			}
		} 
		else if (propType == PropType.boxtype) 
		{
			dialog.Show (true, FunctionButton.BtnCompound, eventDic);
		}
		
		// The second argument tells SetAnchorHeight whether the dialog has any buttons.
		if(eventDic.Count == 0)
		{
			dialog.SetAnchorHeight(false, false, 13, str);
		}
		else
		{
			dialog.SetAnchorHeight(false, true, 13, str);
		}
		
		dialog.SetPosition (root);
	}
	
	/// <summary>
	/// 给背包Item添加事件
	/// </summary>
	/// <returns>The button event.</returns>
	Dictionary<FunctionButton, BtnEventHandel> AddBtnEvent()
	{
		// Any priced prop gets Sell; a box also gets Open and pieces also get Compound, so a
		// priced box ends up with two entries.
		Dictionary<FunctionButton, BtnEventHandel> eventDic = new Dictionary<FunctionButton, BtnEventHandel>();
		
		if(propPrice > 0)
		{
			eventDic.Add(FunctionButton.BtnSell, ReceiveSellBtnEvent);
		}
		
		if(propType == PropType.boxtype)
		{
			eventDic.Add(FunctionButton.BtnOpen, RequestOpen);
		}
		else if(propType == PropType.heroPieceType || propType == PropType.equipPieceType)
		{
			eventDic.Add(FunctionButton.BtnCompound, RequestCompoundServer);
		}
		
		return eventDic;
	}
	
	void ReceiveSellBtnEvent(GameObject obj)
	{
		DialogOperation dialog = windowfunction.MainDialogWindow(transform, transform);
		
		// The confirmation has Sure, which sends the sell request, and Cancel, whose handler is
		// null.
		dialog.Show (true, FunctionButton.BtnCompound, AskBtnEvent());
		
		// The whole stack is sold, so the price is propCount × propPrice, for example 5 × 20 =
		// 100.
		string messageText = "\n你确定将【"+propName+"】"+propCount+"个卖掉吗?\n本次出售价格为: "+(propCount*propPrice)+"\n";
		
		dialog.SetAnchorHeight (true, true, 17, messageText);
		
		dialog.SetDialogPosition ();
	}
	
	Dictionary<FunctionButton, BtnEventHandel> AskBtnEvent()
	{
		Dictionary<FunctionButton, BtnEventHandel> eventDic = new Dictionary<FunctionButton, BtnEventHandel>();
		
		eventDic.Add (FunctionButton.BtnSure, RequestSellServer);
		
		eventDic.Add (FunctionButton.BtnCancel, null);
		
		return eventDic;
	}

	public override void HandOutMesssage(LitJson.JsonData json, RequestMessageType mesgtype)
	{
		// The base class handles the message first; replies whose result is not "1" go no further
		// here.
		base.HandOutMesssage(json, mesgtype);

		string jsonResult = json["result"].ToString();

		if(jsonResult == "1")
		{
			switch (mesgtype)
			{
				case RequestMessageType.PROP_COMPOUND:
					ReceieveCompound(json);
					break;
				case RequestMessageType.PROP_SELL:
					ReceieveSellProp(json);
					break;
				case RequestMessageType.PROP_OPEN:
					ReceieveOpenGiftBag(json);
					break;
			}
		}
	}
	
	/// <summary>
	/// 请求合成物品
	/// </summary>
	/// <param name="obj">Object.</param>
	void RequestCompoundServer(GameObject obj)
	{
		// The id and type go both into the query suffix passed to RequestPath and into the
		// parameter map passed to the coroutine.
		string parameter = "?type=chipHecheng"+"&id="+serverId.ToString();
		
		string httpPath = TFJSONDataType.GetInstance.RequestPath("equip/operator.do;", parameter); 
		
		Dictionary<string, string> parameterMap = new Dictionary<string, string> ();
		
		parameterMap.Add("id", serverId.ToString());
		
		parameterMap.Add("type", "chipHecheng");
		
		StartCoroutine(WWWHeadquartersMsg(parameterMap, httpPath, RequestMessageType.PROP_COMPOUND));
	}
	
	void RequestSellServer(GameObject obj)
	{
		string parameter = "?id="+serverId.ToString();
		
		string httpPath = TFJSONDataType.GetInstance.RequestPath("sale/operator.do;", parameter); 
		
		Dictionary<string, string> parameterMap = new Dictionary<string, string> ();
		
		parameterMap.Add("id", serverId.ToString());
		
		StartCoroutine(WWWHeadquartersMsg(parameterMap, httpPath, RequestMessageType.PROP_SELL));
	}
	
	void RequestOpen(GameObject obj)
	{
		string parameter = "?type=open"+"&id="+serverId.ToString();
		
		string httpPath = TFJSONDataType.GetInstance.RequestPath("equip/operator.do;", parameter); 
		
		Dictionary<string, string> parameterMap = new Dictionary<string, string> ();
		
		parameterMap.Add("id", serverId.ToString());
		
		parameterMap.Add("type", "open");
		
		StartCoroutine(WWWHeadquartersMsg(parameterMap, httpPath, RequestMessageType.PROP_OPEN));
	}
	
	void ReceieveSellProp(LitJson.JsonData json)
	{
		// A PropData holding only the server id and a zero stack identifies the entry to remove
		// from the store.
		PropData data = new PropData ();

		data.propStackCount = 0;

		data.propServerID = serverId;

		PropDataManage.GetInstance.RemovePropDataByServerID (propType, data);

		// Moves the following slots up over the sold one before the list entry is removed.
		WindowElementFunction.UpdateItemPoistion (itemObj_List, nowClickItem, 18, 814f); 
		
		LitJson.JsonData goldJson = json ["resultGold"];

		// Gold is updated only when the reply carries resultGold.
		if (goldJson != null) 
		{
			int gold = (int)goldJson;
			
			HeroDataManage.GetInstance.playerBasicData.gold = gold;
			
			MainSceneOperation.Instance.UpdatePlayerInfo();
		}
		
		WindowElementFunction.PlayerData (this.transform, new Vector3(-110,-268,0), "public_J",  1);

		for(int i = 0; i < itemObj_List.Count; i++)
		{
			if(itemObj_List[i] == nowClickItem)
			{
				itemObj_List.Remove(itemObj_List[i]);
				break;
			}
		}
	}
	
	void ReceieveCompound(LitJson.JsonData json)
	{
		// Hero pieces yield a hero from "hero"; every other piece yields a prop from "addProp".
		if (propType == PropType.heroPieceType) 
		{
			LitJson.JsonData heroJson = json["hero"];
			
			HeroData data = ChangeServerData.GetInstance.UpdateHeroData ( heroJson );
			
			HeroDataManage.GetInstance.SaveHeroData (data);
			
			MainSceneOperation.Instance.WarnWordsMessage ("魔导士 " + data.heroName + " 合成成功");

			HeroDataManage.GetInstance.StorHeroData ();

			TFGameManager.instance.UpdateAddHeroData ();

		}else                                                                                                                                       
		{
			LitJson.JsonData addJson = json ["addProp"];
			
			PropData data = ChangeServerData.GetInstance.UpdatePropData (addJson);
			
			PropDataManage.GetInstance.SavePropData (data);
			
			MainSceneOperation.Instance.WarnWordsMessage ("装备 " + data.propName + " 合成成功");
		}
		
		//更新合成物品
		LitJson.JsonData updateJson = json["updateProp"];
		
		// updateProp carries how many of the used pieces remain.
		if(updateJson != null)
		{
			int id = TFJSONDataType.GetInstance.JsonToInt(updateJson["id"].ToString());
			
			int stackCount = TFJSONDataType.GetInstance.JsonToInt(updateJson["stackCount"].ToString());

			//当背包中物品不够时
			if(stackCount == 0)
			{
				PropData data = new PropData ();

				data.propStackCount = 0;

				data.propServerID = id;

				PropDataManage.GetInstance.RemovePropDataByServerID (propType, data);
			}
			else
			{
				PropDataManage.GetInstance.ChangeStackCount(id, stackCount, propType);
			}
			
			// With 23 left, 10 is taken off the slot label; with 0 left, the slot is removed and
			// the later slots move up.
			UpdateCount(stackCount, 10);
		}
	}
	
	void ReceieveOpenGiftBag(LitJson.JsonData json)
	{
		giftBaglist.Clear ();
		
		fourPlayerBasicList.Clear ();

		string randTypeJson = json ["randType"].ToString ();

		// Only when randType is "1" does the reply carry player data and the player reward list.
		if (randTypeJson == "1") 
		{
			LitJson.JsonData playerJson = json["player"];

			ChangeServerData.GetInstance.UpdatePlayerInfo(playerJson);

			fourPlayerBasicList = ServerDataManage.Instance.PlayerBasicGiftData(json);
		}

		LitJson.JsonData gainJson = json["gainProp"];
		
		LitJson.JsonData addListJson = json["addList"];
		
		LitJson.JsonData resultHeroJson = json["resultHero"];

		giftBaglist = ServerDataManage.Instance.UpdateGiftData (gainJson, addListJson, resultHeroJson);
		
		LitJson.JsonData openPropJson = json["openProp"];

		// Updates the store entry of the opened box before UpdateOpenGift looks it up again.
		ServerDataManage.Instance.UpdateNowOperation (openPropJson, propType);

		OpenWindowGift ();

		UpdateOpenGift (int.Parse(openPropJson ["id"].ToString ()));
		
		WindowElementFunction.PlayerData (this.transform, new Vector3(-110,-268,0), "public_J",  1);
	}

	/// <summary>
	/// 根据返回消息来更新背包中物体的位置
	/// </summary>
	/// <param name="serverid">Serverid.</param>
	void UpdateOpenGift(int serverid)
	{
		// New box items are placed under the same page as the clicked slot.
		Transform gridTransform = nowClickItem.transform.parent.transform;
		
		PropData data = PropDataManage.GetInstance.GetPropDataByServerID (PropType.boxtype, serverid);

		// A box that is no longer in the store had its last one opened, so its slot is cleared and
		// the list entry removed; otherwise its label drops by 1.
		if (data == null) 
		{
			WindowElementFunction.UpdateItemPos(itemObj_List, nowClickItem, 18, 814f);

			WindowElementFunction.UpdateBackPackItem(nowClickItem);

			for(int i = 0; i < itemObj_List.Count; i++)
			{
				if(itemObj_List[i] == nowClickItem)
				{
					itemObj_List.Remove(itemObj_List[i]);

					break;
				}
			}
		}
		else
		{
			UpdateCount(data.propStackCount, 1);
		}

		List<int> xmlData_List = new List<int>();

		// For each gift that matches a filled slot's server id, adds the gift's stack to that
		// slot's label and records the id.
		for(int i = 0; i < giftBaglist.Count; i++)
		{
			for(int j = 0; j < itemObj_List.Count; j++)
			{
				UITexture giftTwxture = itemObj_List[j].GetComponentInChildren<UITexture>();

				if(giftTwxture != null && int.Parse(giftTwxture.name) == giftBaglist[i].serverid)
				{
					Transform topLeftNumber = itemObj_List[j].transform.Find("TopLeft_Number");

					if(topLeftNumber != null)
					{
						UILabel label = topLeftNumber.gameObject.GetComponent<UILabel>();

						label.text = (int.Parse(label.text) + giftBaglist[i].stackCount).ToString();
					}

					xmlData_List.Add(giftBaglist[i].serverid);

					break;
				}
			}
		}

		int itemNubmerCount = 0;
		
		int itemCount = 0;

		for(int i = 0; i < itemObj_List.Count; i++)
		{
			if(i == itemObj_List.Count - 1)
			{
				// Reads the numeric suffix of the last slot's name after the 5-character "item_",
				// so "item_12" gives 12; an empty list leaves 0.
				itemNubmerCount = int.Parse(itemObj_List[i].name.Substring(5,(itemObj_List[i].name.Length - 5)));
	
				break;
			}
		}

		// Only box-type gifts that matched no existing slot get a new slot.
		if(xmlData_List.Count == 0)
		{
			for(int i = 0; i < giftBaglist.Count; i++)
			{
				if(giftBaglist[i].type == PropType.boxtype)
				{
					// A nonzero suffix is incremented before placing, so after item_12 the next
					// box goes to item_13; a suffix of 0 places at item_0 first and then
					// increments.
					if(itemNubmerCount != 0)
					{	
						itemNubmerCount++;
						
						UpdateBoxPanel(gridTransform, itemCount, itemNubmerCount, giftBaglist[i].serverid);
					}
					else
					{
						UpdateBoxPanel(gridTransform, itemCount, itemNubmerCount, giftBaglist[i].serverid);
				
						itemNubmerCount +=1;
					}
					
					itemCount+=1;
				}
			}
		}
		else
		{
			for(int i = 0; i < giftBaglist.Count; i++)
			{
				for(int j = 0; j < xmlData_List.Count; j++)
				{
					if(!xmlData_List.Contains(giftBaglist[i].serverid) && giftBaglist[i].type == PropType.boxtype)
					{	
						if(itemNubmerCount != 0)
						{	
							itemNubmerCount++;
							
							UpdateBoxPanel(gridTransform, itemCount, itemNubmerCount, giftBaglist[i].serverid);
						}
						else
						{
							UpdateBoxPanel(gridTransform, itemCount, itemNubmerCount, giftBaglist[i].serverid);
							
							itemNubmerCount +=1;
						}
						
						itemCount+=1;

						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// 根据游戏的数值添加Item
	/// </summary>
	void UpdateBoxPanel(Transform root, int number, int count, int serverid)
	{
		// Takes the box data from the store, which UpdateNowOperation has just updated, and resets
		// its level to 0 before building the display element.
		PropData data = PropDataManage.GetInstance.GetPropDataByServerID (PropType.boxtype, serverid);

		data.propLevel = 0;

		FillChildElement childElement = DrawPageFunction.PropElement (data);

		Transform targetTransform = root.Find ("item_" + count);
		
		// The slot joins itemObj_List only when it exists under that page.
		if(targetTransform != null)
		{
			itemObj_List.Add(targetTransform.gameObject);
		}
		
		windowfunction.SetSingleItemElement (childElement, targetTransform, TextureType.Prop, OnClickBtn);
	}
	
	void UpdateCount(int count, int number)
	{	
		// count is the remaining stack and number the amount used: 10 for compound, 1 for opening
		// a box.
		if(count > 0)
		{
			GameObject countWords = nowClickItem.transform.Find("TopLeft_Number").gameObject;

			UILabel label = countWords.GetComponent<UILabel>();

			label.text = (int.Parse(label.text) - number).ToString();
		}
		else if(number == 10)
		{
			WindowElementFunction.UpdateItemPoistion (itemObj_List, nowClickItem, 18, 814f); 

			for(int i = 0; i < itemObj_List.Count; i++)
			{
				if(itemObj_List[i] == nowClickItem)
				{
					itemObj_List.Remove(itemObj_List[i]);

					break;
				}
			}
		}
		else
		{
			UpdateItemElement();
		}
	}

	void OpenWindowGift()
	{
		giftargetWindow = functionClass.AddUIWindow ("XX_UI/DialogWindow", "DialogWindow");
		
		giftargetWindow.transform.parent = this.transform;
		
		GameObject closeButton = giftargetWindow.transform.Find("CloseButton").gameObject;

		functionClass.PathChangeLabelText (giftargetWindow.transform, "TopTitle/Label_Name", "[3b2920]礼 包");

		UIButton btnClose = closeButton.GetComponent<UIButton> ();
		
		// The close button closes only the gift window, not the backpack.
		EventDelegate.Add(btnClose.onClick, CloseGiftBag);

		int itemCount = giftBaglist.Count + fourPlayerBasicList.Count;

		// The gift grid always has at least 6 cells: 3 items still give 6 cells, and 8 items give
		// 8.
		if(itemCount <= 6)
			itemCount = 6;

		DrawPageFunction.CreateGrid (itemCount, 6, 6, new Vector2(670f, 350f), 0, "ground_0");

		Transform target = DrawPageFunction.CreatePageTarget (giftargetWindow.transform, 5, new Vector3(0f, -90f, 0f), new Vector3(0f,0f,0f));

		// Gift items fill the first cells, and the player rewards follow, offset by
		// giftBaglist.Count.
		ServerDataManage.Instance.SetGiftElement (giftBaglist, target, 6, GiftBagOnEquipClick, GiftGabHeroClick);

		WindowElementFunction funcItem = new WindowElementFunction ();

		funcItem.SetXmlIntervalDisplay (fourPlayerBasicList, 6 , giftBaglist.Count, target, OnClickEquipBtn, OnClickHeroBtn);
	}

	/// <summary>
	/// Opens a prop detail for a player reward cell; a cell without a texture does nothing.
	/// </summary>
	void OnClickEquipBtn()
	{
		UIEventTrigger eventTrigger = UIEventTrigger.current;

		UITexture texture = eventTrigger.GetComponentInChildren<UITexture> ();

		if(texture != null)
		{
			functionClass.DialogPropGift(this.transform, eventTrigger.transform, int.Parse(texture.name),11, true);
		}
	}

	/// <summary>
	/// Opens a hero detail for a player reward cell; a cell without a texture does nothing.
	/// </summary>
	void OnClickHeroBtn()
	{
		UIEventTrigger eventTrigger = UIEventTrigger.current;
		
		UITexture texture = eventTrigger.GetComponentInChildren<UITexture> ();
		
		if(texture != null)
		{
			functionClass.DialogHeroGift(this.transform, eventTrigger.transform, int.Parse(texture.name));
		}
	}
	
	void CloseGiftBag()
	{
		functionClass.CloseWindow (giftargetWindow);
	}
	
	/// <summary>
	/// Opens a prop detail for a gift cell, using the cell texture's name as the id.
	/// </summary>
	void GiftBagOnEquipClick()
	{
		UIEventTrigger eventTrigger = UIEventTrigger.current;
		
		UITexture texture = eventTrigger.GetComponentInChildren<UITexture> ();
		
		functionClass.DialogPropGift(this.transform, eventTrigger.transform, int.Parse(texture.name),0, false);
	}
	
	/// <summary>
	/// Opens a hero detail for a gift cell, using the cell texture's name as the id.
	/// </summary>
	void GiftGabHeroClick()
	{
		UIEventTrigger eventTrigger = UIEventTrigger.current;
		
		UITexture texture = eventTrigger.GetComponentInChildren<UITexture> ();
		
		functionClass.DialogHeroGift(this.transform, eventTrigger.transform, int.Parse(texture.name));
	}
}
