/*
 * Manages a soul window: owned souls are shown in a paged grid of 16 slots per page, equipped
 * souls sit in five fixed slots, and the window sends compose, batch-compose, equip and unequip
 * requests, updating the UI when replies arrive in HandOutMesssage. Init must run first; it binds
 * the soul lists held by PKDataManage.Instance, builds the grid and fills the equip slots. Click
 * handlers store soulID, nowClickSoul, soulCount, equipSoul, exchangeSoul, equipPos and isUnLoad,
 * and the reply handlers read those fields back, so they assume one request at a time. Each slot
 * carries its soul id by renaming its Icon sprite to "Icon_" plus the id; ids are read back
 * through WindowElementFunction.SoulIDValue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class PKSoulOperation : MessageModel
{
	/// <summary>
	/// Helper that writes label text and sprite names on a child found by path.
	/// </summary>
	private TWFunctionClass functionClass = new TWFunctionClass();

	private Transform pageParent;

	/// <summary>
	/// Grid slots that currently show a soul, in display order; counts modulo 16 decide when the
	/// grid must be rebuilt.
	/// </summary>
	private List<GameObject> item_List = new List<GameObject>();

	/// <summary>
	/// Slot last clicked, either in the grid or in an equip slot; reply handlers update or clear
	/// this slot.
	/// </summary>
	private Transform nowClickSoul;

	private int soulID;

	private WindowElementFunction windowfunction = new WindowElementFunction();

	private List<ServerSoulData> soul_List = new List<ServerSoulData>();

	/// <summary>
	/// Copy count of the soul being composed, cached at request time because the reply handlers
	/// need the count from before composing.
	/// </summary>
	private int soulCount;

	private List<ServerSoulData> m_EquipSoul_List;

	private List<GameObject> equipSoulItemList = new List<GameObject>();

	private ServerSoulData exchangeSoul = new ServerSoulData();

	private ServerSoulData equipSoul = new ServerSoulData();

	/// <summary>
	/// Routes a SOULEQUIP reply: true means an unequip, false means an equip.
	/// </summary>
	private bool isUnLoad;

	/// <summary>
	/// Equip slot index replaced by a same-type upgrade, or -1 when the soul was appended.
	/// </summary>
	private int equipPos;

	/// <summary>
	/// False only during the first grid build, so FileItemElement calls UpdateSoulCount(…, false)
	/// for equipped souls only once.
	/// </summary>
	private bool isSoulCountInit;

	public void Init()
	{
		m_EquipSoul_List = new List<ServerSoulData>();
		// Both fields hold the manager's own list objects, so changes made here are seen by
		// PKDataManage and the reverse.
		soul_List = PKDataManage.Instance.m_ServerSoulData_List;
		m_EquipSoul_List = PKDataManage.Instance.m_EquipSoul_List;
		CreateGrid();
		isSoulCountInit = true;
		for (int i = 0; i < 5; i++)
		{
			// Equip slots are named SoulItem_0 to SoulItem_4, and the index in m_EquipSoul_List is
			// the slot number.
			Transform soulItem = base.transform.Find("TargetWindow/SoulItemS/SoulItem_" + i);
			equipSoulItemList.Add(soulItem.gameObject);
		}
		for (int j = 0; j < m_EquipSoul_List.Count; j++)
		{
			Debug.Log("m_EquipSoul_List :" + m_EquipSoul_List[j].color);
			SetEquipSoulItem(m_EquipSoul_List[j], j);
		}
		SetPKSkillAttribute();
	}

	/// <summary>
	/// Destroys any existing page panel and builds a new one sized to the visible souls, then fills
	/// it.
	/// </summary>
	private void CreateGrid()
	{
		item_List.Clear();
		Transform parent = base.transform.Find("TargetWindow");
		if (pageParent != null)
		{
			UnityEngine.Object.Destroy(pageParent.gameObject);
			pageParent = null;
		}
		// Counts equipped souls with at most one copy; they are left out of the page count.
		int hiddenCount = 0;
		for (int i = 0; i < soul_List.Count; i++)
		{
			for (int j = 0; j < m_EquipSoul_List.Count; j++)
			{
				if (soul_List[i].serverId == m_EquipSoul_List[j].serverId)
				{
					if (soul_List[i].count <= 1)
					{
						hiddenCount++;
					}
					break;
				}
			}
		}
		// Rounds the slot count up to whole pages of 16, with at least one page. Example: 20 souls
		// with 2 hidden gives 18, and 18 / 16 * 16 + 16 = 32, which is two pages.
		CreatePageItem.totalCount = soul_List.Count - hiddenCount;
		if (CreatePageItem.totalCount < 16)
		{
			CreatePageItem.totalCount = 16;
		}
		else if (CreatePageItem.totalCount % 16 != 0)
		{
			CreatePageItem.totalCount = CreatePageItem.totalCount / 16 * 16 + 16;
		}
		CreatePageItem.prefabItem = Resources.Load("XX_UI/PKModel/SoulItem") as GameObject;
		pageParent = DrawPageFunction.CreateOtherPageTarget(parent, new Vector3(0f, -230f, 0f), new Vector3(170f, -36f, 0f), "XX_UI/PKModel/SoulPagePanel");
		// An empty collection gets a page of blank slots with scrolling turned off.
		if (soul_List.Count == 0)
		{
			Transform clipPanel = pageParent.Find("Panel/ClipPanel");
			if (clipPanel != null)
			{
				UIScrollView scrollView = clipPanel.gameObject.GetComponent<UIScrollView>();
				scrollView.enabled = false;
			}
		}
		FileItemElement();
	}

	/// <summary>
	/// Places each visible soul into the next free slot, page by page, and records the slots it
	/// uses in item_List.
	/// </summary>
	private void FileItemElement()
	{
		Transform page = null;
		Transform element = null;
		int shownCount = 0;
		int j = 0;
		for (int i = 0; i < soul_List.Count; i++)
		{
			bool isShown = true;
			for (int k = 0; k < m_EquipSoul_List.Count; k++)
			{
				if (soul_List[i].serverId == m_EquipSoul_List[k].serverId)
				{
					if (!isSoulCountInit)
					{
						PKDataManage.Instance.UpdateSoulCount(soul_List[i].soulId, false);
					}
					// An equipped soul stays in the grid only while it still has a spare copy.
					if (soul_List[i].count <= 0)
					{
						isShown = false;
					}
					break;
				}
			}
			if (!isShown)
			{
				continue;
			}
			// Every 16 shown souls starts a new page and resets the slot index. Example: the 18th
			// shown soul (shownCount 17) goes to Page_1, item_1.
			if (shownCount % 16 == 0)
			{
				page = pageParent.Find("Panel/ClipPanel/Gird/Page_" + shownCount / 16);
				j = 0;
			}
			if (page != null)
			{
				element = page.Find("item_" + j);
			}
			j++;
			SetElement(element, soul_List[i]);
			if (element != null)
			{
				item_List.Add(element.gameObject);
			}
			shownCount++;
		}
	}

	/// <summary>
	/// Fills one slot with count, coloured name and level, quality frame and icon, and wires the
	/// click handler.
	/// </summary>
	private void SetElement(Transform item, ServerSoulData soul)
	{
		functionClass.PathChangeLabelText(item, "LabeNumber", soul.count.ToString());
		string colorRGB = TFWordWithTableClass.GetInstance().GetColorRGB(soul.color);
		functionClass.PathChangeLabelText(item, "LabelType", colorRGB + soul.name + " Lv" + soul.level);
		functionClass.PathChangeSprite(item, "Color", "color_" + soul.color);
		functionClass.PathChangeSprite(item, "Icon", soul.itemIcon.ToString());
		TWFunctionClass.BtnEvent(item, SoulItemBtnEvent, ButtonType.UIEventTrigger);
		if (item != null)
		{
			UISprite[] sprites = item.gameObject.GetComponentsInChildren<UISprite>();
			for (int i = 0; i < sprites.Length; i++)
			{
				// Tags the slot with its soul id; SetSoulElementFalse and ResultIconObj rename the
				// sprite back later.
				if (sprites[i].name.Length >= 4 && sprites[i].name.Substring(0, 4) == "Icon")
				{
					sprites[i].name = "Icon_" + soul.soulId;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Opens the detail dialog for a grid soul; the right button equips it and the left button
	/// composes it.
	/// </summary>
	public void SoulItemBtnEvent()
	{
		UIEventTrigger current = UIEventTrigger.current;
		nowClickSoul = current.transform;
		soulID = WindowElementFunction.SoulIDValue(current.gameObject);
		Dictionary<FunctionButton, BtnEventHandel> dictionary = new Dictionary<FunctionButton, BtnEventHandel>();
		dictionary.Add(FunctionButton.BtnOtherRight, SoulEquip);
		dictionary.Add(FunctionButton.BtnOtherLeft, RequestSoulCommon);
		DialogOperation dialogOperation = windowfunction.SoulDesc(base.transform, soulID, current.transform, dictionary, true);
		if (dialogOperation != null)
		{
			dialogOperation.SetButtonLabelType("装备", string.Empty, "合成");
		}
	}

	public void FixedBtnEvent()
	{
		UIButton current = UIButton.current;
		switch (current.name)
		{
		case "CloseButton":
			// Hands the local equip list back to the manager before closing.
			PKDataManage.Instance.m_EquipSoul_List = m_EquipSoul_List;
			CloseWindow(base.gameObject);
			break;
		case "ButtonCom":
			TotalRequestSoulCommon();
			break;
		}
	}

	/// <summary>
	/// Compose-all: finds souls with at least three copies; soulID ends as the last one found.
	/// </summary>
	private void TotalRequestSoulCommon()
	{
		int composableCount = 0;
		for (int i = 0; i < soul_List.Count; i++)
		{
			if (soul_List[i].count >= 3)
			{
				composableCount++;
				soulID = soul_List[i].soulId;
			}
		}
		// Two or more composable souls use the batch request. Exactly one is composed on its own,
		// the same as clicking it. None gives a warning.
		if (composableCount > 1)
		{
			string path = TFJSONDataType.GetInstance.RequestPath("zhanhun/operator.do;", "?type=yijianhecheng");
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("type", "yijianhecheng");
			StartCoroutine(WWWHeadquartersMsg(dictionary, path, RequestMessageType.SOULYIJIANHECHENG));
		}
		else if (composableCount == 0)
		{
			WarnWordsMessage("没有可合成的战魂");
		}
		else if (composableCount == 1)
		{
			nowClickSoul = null;
			// Finds the grid slot of that soul so the single-compose reply updates the right slot.
			for (int k = 0; k < item_List.Count; k++)
			{
				if (item_List[k] != null && WindowElementFunction.SoulIDValue(item_List[k]) == soulID)
				{
					nowClickSoul = item_List[k].transform;
					break;
				}
			}
			RequestSoulCommon(base.gameObject);
		}
	}

	/// <summary>
	/// Sends a compose request for soulID using its server id; if no soul matches, the id sent is
	/// 0.
	/// </summary>
	private void RequestSoulCommon(GameObject obj)
	{
		int value = 0;
		for (int i = 0; i < soul_List.Count; i++)
		{
			if (soul_List[i].soulId == soulID)
			{
				value = soul_List[i].serverId;
				soulCount = soul_List[i].count;
				break;
			}
		}
		string path = TFJSONDataType.GetInstance.RequestPath("zhanhun/operator.do;", "?type=hecheng&id=" + value);
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("type", "hecheng");
		dictionary.Add("id", value.ToString());
		StartCoroutine(WWWHeadquartersMsg(dictionary, path, RequestMessageType.SOULHECHENG));
	}

	/// <summary>
	/// Equips soulID. Only one soul per type may be equipped, and at most five in total. The local
	/// list changes before the server replies.
	/// </summary>
	private void SoulEquip(GameObject obj)
	{
		isUnLoad = false;
		exchangeSoul = null;
		equipSoul = null;
		equipPos = -1;
		for (int i = 0; i < soul_List.Count; i++)
		{
			if (soul_List[i].soulId == soulID)
			{
				equipSoul = soul_List[i];
				break;
			}
		}
		// When all five slots are full, the soul can only replace an equipped soul of the same
		// type.
		if (m_EquipSoul_List.Count >= 5)
		{
			bool hasSameType = false;
			for (int j = 0; j < m_EquipSoul_List.Count; j++)
			{
				if (equipSoul.type == m_EquipSoul_List[j].type)
				{
					hasSameType = true;
					break;
				}
			}
			if (!hasSameType)
			{
				WarnWordsMessage("当前装备战旗已满，请先卸载");
				return;
			}
		}
		for (int k = 0; k < m_EquipSoul_List.Count; k++)
		{
			if (equipSoul.type != m_EquipSoul_List[k].type)
			{
				continue;
			}
			// A same-type soul is replaced only by a higher level. The old one is kept in
			// exchangeSoul so its copy can be returned when the reply arrives.
			if (equipSoul.level <= m_EquipSoul_List[k].level)
			{
				WarnWordsMessage("已装备更好的同类战魂");
			}
			else
			{
				equipPos = k;
				exchangeSoul = m_EquipSoul_List[k];
				m_EquipSoul_List[k] = equipSoul;
				RequestSoul();
			}
			return;
		}
		m_EquipSoul_List.Add(equipSoul);
		RequestSoul();
	}

	/// <summary>
	/// Sends the full equip list as comma-joined server ids, for example "12,7,30". An empty list
	/// sends an empty value, which is how the last soul gets unequipped.
	/// </summary>
	private void RequestSoul()
	{
		string text = string.Empty;
		for (int i = 0; i < m_EquipSoul_List.Count; i++)
		{
			if (i == 0)
			{
				text += m_EquipSoul_List[i].serverId;
			}
			else
			{
				text = text + "," + m_EquipSoul_List[i].serverId;
			}
		}
		string path = TFJSONDataType.GetInstance.RequestPath("zhanhun/operator.do;", "?type=use&value=" + text);
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("type", "use");
		dictionary.Add("value", text);
		StartCoroutine(WWWHeadquartersMsg(dictionary, path, RequestMessageType.SOULEQUIP));
	}

	/// <summary>
	/// Applies a successful equip. A replacement redraws slot equipPos and returns the replaced
	/// soul to the grid. An append fills the last slot.
	/// </summary>
	private void ReceieveEquip()
	{
		PKDataManage.Instance.UpdateSoulCount(soulID, false);
		if (equipPos > -1 && exchangeSoul != null)
		{
			PKDataManage.Instance.UpdateSoulCount(exchangeSoul.soulId, true);
			Transform exchangeItem = null;
			SetEquipSoulItem(equipSoul, equipPos);
			// The equipped soul still has spare copies, so its slot stays. The replaced soul
			// updates its existing slot or takes the next free one.
			if (equipSoul.count > 0)
			{
				functionClass.PathChangeLabelText(nowClickSoul, "LabeNumber", equipSoul.count.ToString());
				if (!IsTotalSoulList(exchangeSoul))
				{
					exchangeItem = ElementUnit(exchangeSoul.soulId);
				}
				if (exchangeItem != null && !IsOldItem(exchangeItem.gameObject))
				{
					item_List.Add(exchangeItem.gameObject);
					// A count of 17, 33 and so on means the new slot is the first on a page that
					// may not exist yet, so the grid is rebuilt.
					if (item_List.Count % 16 == 1)
					{
						CreateGrid();
					}
				}
			}
			else
			{
				// No spare copies remain, so the clicked slot is cleared and reused for the
				// replaced soul unless that soul is already shown.
				SetSoulElementFalse(nowClickSoul);
				if (!IsTotalSoulList(exchangeSoul))
				{
					SetElement(nowClickSoul, exchangeSoul);
				}
				else if (item_List.Count % 16 == 0)
				{
					CreateGrid();
					return;
				}
			}
		}
		else
		{
			SoulItemCount(soulID);
			SetEquipSoulItem(equipSoul, m_EquipSoul_List.Count - 1);
		}
	}

	/// <summary>
	/// Applies a successful unequip. It clears the clicked equip slot and shows the returned soul
	/// in the grid.
	/// </summary>
	private void ReceieveUnload()
	{
		SetSoulElementFalse(nowClickSoul);
		for (int i = 0; i < soul_List.Count; i++)
		{
			if (soulID == soul_List[i].soulId)
			{
				// A full last page leaves no free slot, so the grid is rebuilt.
				if (item_List.Count % 16 == 0)
				{
					CreateGrid();
					break;
				}
				if (!IsTotalSoulList(soul_List[i]))
				{
					Transform unloadItem = ElementUnit(soul_List[i].soulId);
					if (unloadItem != null && !IsOldItem(unloadItem.gameObject))
					{
						item_List.Add(unloadItem.gameObject);
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Clears and refills equip slot number. The Icon lookup depends on SetSoulElementFalse having
	/// just reset the sprite name to "Icon".
	/// </summary>
	private void SetEquipSoulItem(ServerSoulData soul, int number)
	{
		Transform soulItem = base.transform.Find("TargetWindow/SoulItemS/SoulItem_" + number);
		SetSoulElementFalse(soulItem);
		string colorRGB = TFWordWithTableClass.GetInstance().GetColorRGB(soul.color);
		functionClass.PathChangeLabelText(soulItem, "LabelType", colorRGB + soul.name + " Lv" + soul.level);
		functionClass.PathChangeSprite(soulItem, "Color", "color_" + soul.color);
		functionClass.PathChangeSprite(soulItem, "Icon", soul.itemIcon.ToString());
		if (soulItem != null)
		{
			Transform icon = soulItem.Find("Icon");
			icon.name = "Icon_" + soul.soulId;
		}
	}

	/// <summary>
	/// Opens the dialog for an equipped soul with only a centre unequip button. It sets isUnLoad so
	/// the reply goes to ReceieveUnload.
	/// </summary>
	public void FixedUnlodSoul()
	{
		isUnLoad = true;
		UIEventTrigger current = UIEventTrigger.current;
		soulID = WindowElementFunction.SoulIDValue(current.gameObject);
		nowClickSoul = current.transform;
		Dictionary<FunctionButton, BtnEventHandel> dictionary = new Dictionary<FunctionButton, BtnEventHandel>();
		dictionary.Add(FunctionButton.BtnOtherCenter, UnloadBtnEvent);
		DialogOperation dialogOperation = windowfunction.SoulDesc(base.transform, soulID, current.transform, dictionary, true);
		if (dialogOperation != null)
		{
			dialogOperation.SetButtonLabelType(string.Empty, "卸下", string.Empty);
		}
	}

	/// <summary>
	/// Removes the first equipped entry with soulID, returns its copy to the count, and resends the
	/// remaining list.
	/// </summary>
	private void UnloadBtnEvent(GameObject obj)
	{
		for (int i = 0; i < m_EquipSoul_List.Count; i++)
		{
			if (m_EquipSoul_List[i].soulId == soulID)
			{
				m_EquipSoul_List.Remove(m_EquipSoul_List[i]);
				break;
			}
		}
		PKDataManage.Instance.UpdateSoulCount(soulID, true);
		RequestSoul();
	}

	public override void HandOutMesssage(JsonData json, RequestMessageType mesgtype)
	{
		base.HandOutMesssage(json, mesgtype);
		// Replies whose result is not "1" are ignored.
		string result = json["result"].ToString();
		if (!(result == "1"))
		{
			return;
		}
		switch (mesgtype)
		{
		case RequestMessageType.SOULHECHENG:
			ReceieveSoulCommon(json);
			break;
		case RequestMessageType.SOULEQUIP:
			if (!isUnLoad)
			{
				ReceieveEquip();
			}
			else
			{
				ReceieveUnload();
			}
			// After an equip or unequip, the equip list is sorted by soulId in descending order,
			// both layouts are repositioned, and the attribute text is recomputed.
			StorSoulID();
			WindowElementFunction.UpdateItemByNumberPos(item_List, 480f);
			WindowElementFunction.UpdateItemByNumberPos(equipSoulItemList, 480f);
			SetPKSkillAttribute();
			break;
		case RequestMessageType.SOULYIJIANHECHENG:
		{
			// Refills the manager's list in place. Because soul_List points to the same list
			// object, it stays current.
			PKDataManage.Instance.m_ServerSoulData_List.Clear();
			JsonData zhanhunList = json["zhanhunList"];
			for (int i = 0; i < zhanhunList.Count; i++)
			{
				if (zhanhunList[i] != null)
				{
					ServerSoulData serverSoulData = PkServerData.Instance.JsonSoulData(zhanhunList[i]);
					for (int j = 0; j < m_EquipSoul_List.Count; j++)
					{
						if (m_EquipSoul_List[j].serverId == serverSoulData.serverId)
						{
							// Equipped copies are subtracted so each count shows only spare
							// copies, as elsewhere in the grid.
							serverSoulData.count--;
							break;
						}
					}
					PKDataManage.Instance.m_ServerSoulData_List.Add(serverSoulData);
				}
			}
			PKDataManage.Instance.SortSoul();
			CreateGrid();
			break;
		}
		}
	}

	/// <summary>
	/// Applies a single compose. A positive delModel id means all source copies were used up;
	/// otherwise soulCount % 3 copies remain, for example 7 leaves 1.
	/// </summary>
	private void ReceieveSoulCommon(JsonData json)
	{
		JsonData delModel = json["delModel"];
		int delId = (int)delModel["id"];
		PKDataManage.Instance.m_EquipSoul_List = m_EquipSoul_List;
		if (delId > 0)
		{
			PKDataManage.Instance.UpdateSoulValue(soulID, 0);
		}
		else
		{
			PKDataManage.Instance.UpdateSoulValue(soulID, soulCount % 3);
		}
		JsonData gainZhanhun = json["gainZhanhun"];
		ServerSoulData soulData = PkServerData.Instance.JsonSoulData(gainZhanhun);
		PKDataManage.Instance.AddSoulData(soulData);
		// AddSoulData may have changed the manager's list, so the reference is read again before
		// looking up the gained soul.
		soul_List = PKDataManage.Instance.m_ServerSoulData_List;
		for (int i = 0; i < soul_List.Count; i++)
		{
			if (soul_List[i].soulId == soulData.soulId)
			{
				UpdateCommonSoulPanel(soul_List[i]);
				break;
			}
		}
	}

	/// <summary>
	/// Updates the grid after composing: shows the gained soul and updates or removes the source
	/// soul's slot.
	/// </summary>
	private void UpdateCommonSoulPanel(ServerSoulData soulData)
	{
		if (soulData == null)
		{
			return;
		}
		if (!IsTotalSoulList(soulData))
		{
			// The source has no copies left, so its clicked slot is reused for the new soul.
			if (soulCount % 3 == 0)
			{
				SetSoulElementFalse(nowClickSoul);
				SetElement(nowClickSoul, soulData);
				return;
			}
			if (item_List.Count % 16 == 0)
			{
				CreateGrid();
				return;
			}
			Transform soulItem = ElementUnit(soulData.soulId);
			if (soulItem != null && !IsOldItem(soulItem.gameObject))
			{
				item_List.Add(soulItem.gameObject);
			}
			ServerSoulData soulDataById = PKDataManage.Instance.GetSoulDataById(soulID);
			if (soulDataById != null)
			{
				functionClass.PathChangeLabelText(nowClickSoul, "LabeNumber", soulDataById.count.ToString());
				WindowElementFunction.UpdateItemByNumberPos(item_List, 480f);
			}
			return;
		}
		// The gained soul already has a slot, and IsTotalSoulList has updated its count. The
		// source slot is removed when empty, with a full rebuild when it was alone on the last
		// page.
		if (soulCount % 3 == 0)
		{
			if (item_List.Count % 16 == 1)
			{
				CreateGrid();
				return;
			}
			ResultIconObj(nowClickSoul.gameObject);
			WindowElementFunction.UpdateItemByNumberPos(item_List, 480f);
			SetSoulElementFalse(nowClickSoul);
			item_List.Remove(nowClickSoul.gameObject);
		}
		else
		{
			ServerSoulData soulDataById = PKDataManage.Instance.GetSoulDataById(soulID);
			if (soulDataById != null)
			{
				functionClass.PathChangeLabelText(nowClickSoul, "LabeNumber", soulDataById.count.ToString());
			}
		}
	}

	/// <summary>
	/// Makes a slot look empty: it blanks every label, renames non-count labels to LabelType, hides
	/// every sprite except OtherSprite and resets Icon names so the slot can be refilled.
	/// </summary>
	private void SetSoulElementFalse(Transform item)
	{
		if (item == null)
		{
			return;
		}
		UILabel[] labels = item.gameObject.GetComponentsInChildren<UILabel>();
		if (labels != null)
		{
			for (int i = 0; i < labels.Length; i++)
			{
				if (labels[i].name != "LabeNumber")
				{
					labels[i].name = "LabelType";
				}
				labels[i].text = string.Empty;
			}
		}
		UISprite[] sprites = item.gameObject.GetComponentsInChildren<UISprite>();
		if (sprites != null)
		{
			for (int j = 0; j < sprites.Length; j++)
			{
				if (sprites[j] != null && sprites[j].name != "OtherSprite")
				{
					sprites[j].gameObject.SetActive(false);
					if (sprites[j].name.Length >= 4 && sprites[j].name.Substring(0, 4) == "Icon")
					{
						sprites[j].name = "Icon";
					}
				}
			}
		}
	}

	/// <summary>
	/// Updates the clicked grid slot after its soul was equipped: it shows the new count or removes
	/// the slot when no copies remain.
	/// </summary>
	public void SoulItemCount(int id)
	{
		for (int i = 0; i < soul_List.Count; i++)
		{
			if (soul_List[i].soulId == id)
			{
				if (soul_List[i].count <= 0)
				{
					if (item_List.Count % 16 == 1)
					{
						CreateGrid();
					}
					else
					{
						ResultIconObj(nowClickSoul.gameObject);
						SetSoulElementFalse(nowClickSoul);
						// Sorting runs before the cleared slot is dropped from item_List.
						WindowElementFunction.SortItem(item_List, 480, "Icon_");
						item_List.Remove(nowClickSoul.gameObject);
					}
				}
				else
				{
					functionClass.PathChangeLabelText(nowClickSoul, "LabeNumber", soul_List[i].count.ToString());
				}
				break;
			}
		}
	}

	/// <summary>
	/// Builds two columns of attribute bonuses. Types 1 to 14 except 2 and 3 give twelve lines,
	/// alternating left then right.
	/// </summary>
	private void SetPKSkillAttribute()
	{
		float fightValue = 0f;
		string leftText = string.Empty;
		string rightText = string.Empty;
		int attributeCount = 0;
		for (int i = 1; i < 15; i++)
		{
			if (i != 2 && i != 3)
			{
				fightValue = 0f;
				string line = TFWordWithTableClass.GetInstance().GetSoulAttributeDesc(i);
				for (int j = 0; j < m_EquipSoul_List.Count; j++)
				{
					if (m_EquipSoul_List[j].type == i)
					{
						// Uses the first equipped soul of this type. A value of 0.05 prints as
						// "+5%", highlighted in colour when positive.
						fightValue = StoreXMLDataManage.GetInstance.GetSoulFightValue(m_EquipSoul_List[j].soulId, m_EquipSoul_List[j].type);
						break;
					}
				}
				if (fightValue > 0f)
				{
					line = line + " [00CDCD]+" + fightValue * 100f + "%[-]\n";
				}
				else
				{
					line = line + " +" + fightValue * 100f + "%\n";
				}
				attributeCount++;
				if (attributeCount % 2 == 0)
				{
					rightText += line;
				}
				else
				{
					leftText += line;
				}
			}
		}
		functionClass.PathChangeLabelText(base.transform, "TargetWindow/AttackPowerLeft", leftText);
		functionClass.PathChangeLabelText(base.transform, "TargetWindow/AttackPowerRight", rightText);
	}

	/// <summary>
	/// Reports whether the soul already has a grid slot, and as a side effect refreshes that slot's
	/// count label.
	/// </summary>
	private bool IsTotalSoulList(ServerSoulData soul)
	{
		for (int i = 0; i < item_List.Count; i++)
		{
			if (item_List[i] != null)
			{
				int itemSoulId = WindowElementFunction.SoulIDValue(item_List[i]);
				if (itemSoulId == soul.soulId)
				{
					functionClass.PathChangeLabelText(item_List[i].transform, "LabeNumber", soul.count.ToString());
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Fills the next free slot after item_List with soul id and returns it. Example: 20 items
	/// gives Page_1, item_4. A missing page returns null.
	/// </summary>
	private Transform ElementUnit(int id)
	{
		int pageIndex = 0;
		if (item_List.Count > 16)
		{
			pageIndex = item_List.Count / 16;
		}
		Transform page = pageParent.Find("Panel/ClipPanel/Gird/Page_" + pageIndex);
		if (page == null)
		{
			return null;
		}
		int slot = 0;
		if (item_List.Count <= 16)
		{
			slot = item_List.Count;
		}
		else
		{
			slot = item_List.Count % 16;
		}
		Transform item = page.Find("item_" + slot);
		for (int i = 0; i < soul_List.Count; i++)
		{
			if (soul_List[i].soulId == id)
			{
				SetElement(item, soul_List[i]);
				break;
			}
		}
		return item;
	}

	/// <summary>
	/// Renames the slot's icon sprite to Icon_0 so the slot no longer carries a soul id.
	/// </summary>
	private void ResultIconObj(GameObject obj)
	{
		if (obj != null)
		{
			UISprite[] sprites = obj.GetComponentsInChildren<UISprite>();
			for (int i = 0; i < sprites.Length; i++)
			{
				if (sprites[i].name.Length >= 4 && sprites[i].name.Substring(0, 4) == "Icon")
				{
					sprites[i].name = "Icon_0";
					break;
				}
			}
		}
	}

	/// <summary>
	/// Uses reference equality so a slot is never listed twice.
	/// </summary>
	private bool IsOldItem(GameObject obj)
	{
		for (int i = 0; i < item_List.Count; i++)
		{
			if (item_List[i] != null && obj == item_List[i])
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Bubble sort of the equip list by soulId, from highest to lowest.
	/// </summary>
	public void StorSoulID()
	{
		for (int i = 0; i < m_EquipSoul_List.Count; i++)
		{
			for (int j = 0; j < m_EquipSoul_List.Count - i - 1; j++)
			{
				if (m_EquipSoul_List[j].soulId < m_EquipSoul_List[j + 1].soulId)
				{
					ServerSoulData value = m_EquipSoul_List[j + 1];
					m_EquipSoul_List[j + 1] = m_EquipSoul_List[j];
					m_EquipSoul_List[j] = value;
				}
			}
		}
	}

	/// <summary>
	/// Clears all five equip slots and refills the first ones, one per equipped soul, in list
	/// order.
	/// </summary>
	private void SortEquipSoul()
	{
		for (int i = 0; i < equipSoulItemList.Count; i++)
		{
			SetSoulElementFalse(equipSoulItemList[i].transform);
			for (int j = 0; j < m_EquipSoul_List.Count; j++)
			{
				if (i == j)
				{
					SetEquipSoulItem(m_EquipSoul_List[j], i);
					break;
				}
			}
		}
	}
}
