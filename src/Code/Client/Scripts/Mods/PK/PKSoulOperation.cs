using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class PKSoulOperation : MessageModel
{
	private TWFunctionClass functionClass = new TWFunctionClass();

	private Transform pageParent;

	private List<GameObject> item_List = new List<GameObject>();

	private Transform nowClickSoul;

	private int soulID;

	private WindowElementFunction windowfunction = new WindowElementFunction();

	private List<ServerSoulData> soul_List = new List<ServerSoulData>();

	private int soulCount;

	private List<ServerSoulData> m_EquipSoul_List;

	private List<GameObject> equipSoulItemList = new List<GameObject>();

	private ServerSoulData exchangeSoul = new ServerSoulData();

	private ServerSoulData equipSoul = new ServerSoulData();

	private bool isUnLoad;

	private int equipPos;

	private bool isSoulCountInit;

	public void Init()
	{
		m_EquipSoul_List = new List<ServerSoulData>();
		soul_List = PKDataManage.Instance.m_ServerSoulData_List;
		m_EquipSoul_List = PKDataManage.Instance.m_EquipSoul_List;
		CreateGrid();
		isSoulCountInit = true;
		for (int i = 0; i < 5; i++)
		{
			Transform transform = base.transform.Find("TargetWindow/SoulItemS/SoulItem_" + i);
			equipSoulItemList.Add(transform.gameObject);
		}
		for (int j = 0; j < m_EquipSoul_List.Count; j++)
		{
			Debug.Log("m_EquipSoul_List :" + m_EquipSoul_List[j].color);
			SetEquipSoulItem(m_EquipSoul_List[j], j);
		}
		SetPKSkillAttribute();
	}

	private void CreateGrid()
	{
		item_List.Clear();
		Transform parent = base.transform.Find("TargetWindow");
		if (pageParent != null)
		{
			UnityEngine.Object.Destroy(pageParent.gameObject);
			pageParent = null;
		}
		int num = 0;
		for (int i = 0; i < soul_List.Count; i++)
		{
			for (int j = 0; j < m_EquipSoul_List.Count; j++)
			{
				if (soul_List[i].serverId == m_EquipSoul_List[j].serverId)
				{
					if (soul_List[i].count <= 1)
					{
						num++;
					}
					break;
				}
			}
		}
		CreatePageItem.totalCount = soul_List.Count - num;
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
		if (soul_List.Count == 0)
		{
			Transform transform = pageParent.Find("Panel/ClipPanel");
			if (transform != null)
			{
				UIScrollView component = transform.gameObject.GetComponent<UIScrollView>();
				component.enabled = false;
			}
		}
		FileItemElement();
	}

	private void FileItemElement()
	{
		Transform transform = null;
		Transform element = null;
		int num = 0;
		int j = 0;
		for (int i = 0; i < soul_List.Count; i++)
		{
			bool flag = true;
			for (int k = 0; k < m_EquipSoul_List.Count; k++)
			{
				if (soul_List[i].serverId == m_EquipSoul_List[k].serverId)
				{
					if (!isSoulCountInit)
					{
						PKDataManage.Instance.UpdateSoulCount(soul_List[i].soulId, false);
					}
					if (soul_List[i].count <= 0)
					{
						flag = false;
					}
					break;
				}
			}
			if (!flag)
			{
				continue;
			}
			if (num % 16 == 0)
			{
				transform = pageParent.Find("Panel/ClipPanel/Gird/Page_" + num / 16);
				j = 0;
			}
			if (transform != null)
			{
				element = transform.Find("item_" + j);
			}
			j++;
			SetElement(element, soul_List[i]);
			if (element != null)
			{
				item_List.Add(element.gameObject);
			}
			num++;
		}
	}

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
			UISprite[] componentsInChildren = item.gameObject.GetComponentsInChildren<UISprite>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				if (componentsInChildren[i].name.Length >= 4 && componentsInChildren[i].name.Substring(0, 4) == "Icon")
				{
					componentsInChildren[i].name = "Icon_" + soul.soulId;
					break;
				}
			}
		}
	}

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
			PKDataManage.Instance.m_EquipSoul_List = m_EquipSoul_List;
			CloseWindow(base.gameObject);
			break;
		case "ButtonCom":
			TotalRequestSoulCommon();
			break;
		}
	}

	private void TotalRequestSoulCommon()
	{
		int num = 0;
		for (int i = 0; i < soul_List.Count; i++)
		{
			if (soul_List[i].count >= 3)
			{
				num++;
				soulID = soul_List[i].soulId;
			}
		}
		if (num > 1)
		{
			string path = TFJSONDataType.GetInstance.RequestPath("zhanhun/operator.do;", "?type=yijianhecheng");
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("type", "yijianhecheng");
			StartCoroutine(WWWHeadquartersMsg(dictionary, path, RequestMessageType.SOULYIJIANHECHENG));
		}
		else if (num == 0)
		{
			WarnWordsMessage("没有可合成的战魂");
		}
		else if (num == 1)
		{
			nowClickSoul = null;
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
		if (m_EquipSoul_List.Count >= 5)
		{
			bool flag = false;
			for (int j = 0; j < m_EquipSoul_List.Count; j++)
			{
				if (equipSoul.type == m_EquipSoul_List[j].type)
				{
					flag = true;
					break;
				}
			}
			if (!flag)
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

	private void ReceieveEquip()
	{
		PKDataManage.Instance.UpdateSoulCount(soulID, false);
		if (equipPos > -1 && exchangeSoul != null)
		{
			PKDataManage.Instance.UpdateSoulCount(exchangeSoul.soulId, true);
			Transform transform = null;
			SetEquipSoulItem(equipSoul, equipPos);
			if (equipSoul.count > 0)
			{
				functionClass.PathChangeLabelText(nowClickSoul, "LabeNumber", equipSoul.count.ToString());
				if (!IsTotalSoulList(exchangeSoul))
				{
					transform = ElementUnit(exchangeSoul.soulId);
				}
				if (transform != null && !IsOldItem(transform.gameObject))
				{
					item_List.Add(transform.gameObject);
					if (item_List.Count % 16 == 1)
					{
						CreateGrid();
					}
				}
			}
			else
			{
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

	private void ReceieveUnload()
	{
		SetSoulElementFalse(nowClickSoul);
		for (int i = 0; i < soul_List.Count; i++)
		{
			if (soulID == soul_List[i].soulId)
			{
				if (item_List.Count % 16 == 0)
				{
					CreateGrid();
					break;
				}
				if (!IsTotalSoulList(soul_List[i]))
				{
					Transform transform = ElementUnit(soul_List[i].soulId);
					if (transform != null && !IsOldItem(transform.gameObject))
					{
						item_List.Add(transform.gameObject);
					}
				}
				break;
			}
		}
	}

	private void SetEquipSoulItem(ServerSoulData soul, int number)
	{
		Transform transform = base.transform.Find("TargetWindow/SoulItemS/SoulItem_" + number);
		SetSoulElementFalse(transform);
		string colorRGB = TFWordWithTableClass.GetInstance().GetColorRGB(soul.color);
		functionClass.PathChangeLabelText(transform, "LabelType", colorRGB + soul.name + " Lv" + soul.level);
		functionClass.PathChangeSprite(transform, "Color", "color_" + soul.color);
		functionClass.PathChangeSprite(transform, "Icon", soul.itemIcon.ToString());
		if (transform != null)
		{
			Transform transform2 = transform.Find("Icon");
			transform2.name = "Icon_" + soul.soulId;
		}
	}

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
		string text = json["result"].ToString();
		if (!(text == "1"))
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
			StorSoulID();
			WindowElementFunction.UpdateItemByNumberPos(item_List, 480f);
			WindowElementFunction.UpdateItemByNumberPos(equipSoulItemList, 480f);
			SetPKSkillAttribute();
			break;
		case RequestMessageType.SOULYIJIANHECHENG:
		{
			PKDataManage.Instance.m_ServerSoulData_List.Clear();
			JsonData jsonData = json["zhanhunList"];
			for (int i = 0; i < jsonData.Count; i++)
			{
				if (jsonData[i] != null)
				{
					ServerSoulData serverSoulData = PkServerData.Instance.JsonSoulData(jsonData[i]);
					for (int j = 0; j < m_EquipSoul_List.Count; j++)
					{
						if (m_EquipSoul_List[j].serverId == serverSoulData.serverId)
						{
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

	private void ReceieveSoulCommon(JsonData json)
	{
		JsonData jsonData = json["delModel"];
		int num = (int)jsonData["id"];
		PKDataManage.Instance.m_EquipSoul_List = m_EquipSoul_List;
		if (num > 0)
		{
			PKDataManage.Instance.UpdateSoulValue(soulID, 0);
		}
		else
		{
			PKDataManage.Instance.UpdateSoulValue(soulID, soulCount % 3);
		}
		JsonData jsonData2 = json["gainZhanhun"];
		ServerSoulData soulData = PkServerData.Instance.JsonSoulData(jsonData2);
		PKDataManage.Instance.AddSoulData(soulData);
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

	private void UpdateCommonSoulPanel(ServerSoulData soulData)
	{
		if (soulData == null)
		{
			return;
		}
		if (!IsTotalSoulList(soulData))
		{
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
			Transform transform = ElementUnit(soulData.soulId);
			if (transform != null && !IsOldItem(transform.gameObject))
			{
				item_List.Add(transform.gameObject);
			}
			ServerSoulData soulDataById = PKDataManage.Instance.GetSoulDataById(soulID);
			if (soulDataById != null)
			{
				functionClass.PathChangeLabelText(nowClickSoul, "LabeNumber", soulDataById.count.ToString());
				WindowElementFunction.UpdateItemByNumberPos(item_List, 480f);
			}
			return;
		}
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
			ServerSoulData soulDataById2 = PKDataManage.Instance.GetSoulDataById(soulID);
			if (soulDataById2 != null)
			{
				functionClass.PathChangeLabelText(nowClickSoul, "LabeNumber", soulDataById2.count.ToString());
			}
		}
	}

	private void SetSoulElementFalse(Transform item)
	{
		if (item == null)
		{
			return;
		}
		UILabel[] componentsInChildren = item.gameObject.GetComponentsInChildren<UILabel>();
		if (componentsInChildren != null)
		{
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				if (componentsInChildren[i].name != "LabeNumber")
				{
					componentsInChildren[i].name = "LabelType";
				}
				componentsInChildren[i].text = string.Empty;
			}
		}
		UISprite[] componentsInChildren2 = item.gameObject.GetComponentsInChildren<UISprite>();
		if (componentsInChildren2 != null)
		{
			for (int j = 0; j < componentsInChildren2.Length; j++)
			{
				if (componentsInChildren2[j] != null && componentsInChildren2[j].name != "OtherSprite")
				{
					componentsInChildren2[j].gameObject.SetActive(false);
					if (componentsInChildren2[j].name.Length >= 4 && componentsInChildren2[j].name.Substring(0, 4) == "Icon")
					{
						componentsInChildren2[j].name = "Icon";
					}
				}
			}
		}
	}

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

	private void SetPKSkillAttribute()
	{
		float num = 0f;
		string text = string.Empty;
		string text2 = string.Empty;
		int num2 = 0;
		for (int i = 1; i < 15; i++)
		{
			if (i != 2 && i != 3)
			{
				num = 0f;
				string text3 = TFWordWithTableClass.GetInstance().GetSoulAttributeDesc(i);
				for (int j = 0; j < m_EquipSoul_List.Count; j++)
				{
					if (m_EquipSoul_List[j].type == i)
					{
						num = StoreXMLDataManage.GetInstance.GetSoulFightValue(m_EquipSoul_List[j].soulId, m_EquipSoul_List[j].type);
						break;
					}
				}
				if (num > 0f)
				{
					text3 = text3 + " [00CDCD]+" + num * 100f + "%[-]\n";
				}
				else
				{
					text3 = text3 + " +" + num * 100f + "%\n";
				}
				num2++;
				if (num2 % 2 == 0)
				{
					text2 += text3;
				}
				else
				{
					text += text3;
				}
			}
		}
		functionClass.PathChangeLabelText(base.transform, "TargetWindow/AttackPowerLeft", text);
		functionClass.PathChangeLabelText(base.transform, "TargetWindow/AttackPowerRight", text2);
	}

	private bool IsTotalSoulList(ServerSoulData soul)
	{
		for (int i = 0; i < item_List.Count; i++)
		{
			if (item_List[i] != null)
			{
				int num = WindowElementFunction.SoulIDValue(item_List[i]);
				if (num == soul.soulId)
				{
					functionClass.PathChangeLabelText(item_List[i].transform, "LabeNumber", soul.count.ToString());
					return true;
				}
			}
		}
		return false;
	}

	private Transform ElementUnit(int id)
	{
		int num = 0;
		if (item_List.Count > 16)
		{
			num = item_List.Count / 16;
		}
		Transform transform = pageParent.Find("Panel/ClipPanel/Gird/Page_" + num);
		if (transform == null)
		{
			return null;
		}
		int num2 = 0;
		if (item_List.Count <= 16)
		{
			num2 = item_List.Count;
		}
		else
		{
			num2 = item_List.Count % 16;
		}
		Transform transform2 = transform.Find("item_" + num2);
		for (int i = 0; i < soul_List.Count; i++)
		{
			if (soul_List[i].soulId == id)
			{
				SetElement(transform2, soul_List[i]);
				break;
			}
		}
		return transform2;
	}

	private void ResultIconObj(GameObject obj)
	{
		if (obj != null)
		{
			UISprite[] componentsInChildren = obj.GetComponentsInChildren<UISprite>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				if (componentsInChildren[i].name.Length >= 4 && componentsInChildren[i].name.Substring(0, 4) == "Icon")
				{
					componentsInChildren[i].name = "Icon_0";
					break;
				}
			}
		}
	}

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
