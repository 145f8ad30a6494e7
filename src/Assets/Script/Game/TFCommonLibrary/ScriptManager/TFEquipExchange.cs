/*
 * Builds an equipment-exchange list. Six shared groups, one per exchange part, are filled once
 * from the game XML data. The group picked by a toggle is drawn as one row per entry, showing the
 * equipment, the material it needs, the owned/required count and an exchange button. Row widgets
 * carry the ids they need in their GameObject names and the click handlers parse those names back,
 * so the naming in CreateItemEquip and the parsing in the handlers must stay in step. An exchange
 * is posted to the server; on success local props are updated and UpdateLabelData refreshes the
 * rows already shown, relying on Grid child order matching the group's entry order.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


/// <summary>
/// 分组
/// </summary>
public class GroupEquip
{
   
    /// <summary>
    /// Exchange entries whose part value equals this group's index plus one, kept in the order they
    /// appear in the XML list.
    /// </summary>
    public List<EquipExchangeData> lsEquipData = new List<EquipExchangeData>();
}

public class TFEquipExchange : TFDestroySelf
{

    /// <summary>
    /// Index into TFGameManager.instance.lsGroupEquip of the group on screen, 0 to 5.
    /// </summary>
    private int selectId;

    public UIToggle[] Toggles;

    public Transform Grid;
    private GameObject pfbItemEquip;

    /// <summary>
    /// Snapshot of owned props of PropType.propType, taken in Start; GetMaterialCount reads counts
    /// from it.
    /// </summary>
    private List<PropData> lsMaterialCount;


    /// <summary>
    /// Scroll panel clipping the Grid; its position and clip offset are reset when another group is
    /// selected.
    /// </summary>
    public UIPanel ClipPanel;

	/// <summary>
	/// Order matters: the groups must exist before CreateItemEquip indexes them, and the prefab and
	/// material list must be loaded before rows are built. The group at index 0 is shown first.
	/// </summary>
	void Start()
    {

        InitEquipData();

        pfbItemEquip = TFGameTool.LoadUIObject("ItemEquip");

        lsMaterialCount = PropDataManage.GetInstance.GetPropDataByPropType(PropType.propType);//获取所有道具制作材料

        selectId = 0;

        CreateItemEquip(selectId);
	}

    //初始化兑换装备部分
	private void InitEquipData()
	{
		// Groups live on the game manager, so they are built only once and reused by later windows
		// while the list is non-empty.
		if (TFGameManager.instance.lsGroupEquip.Count == 0)
        {
			for (int i = 0; i < 6; i++)
			{
                GroupEquip group = new GroupEquip();
				TFGameManager.instance.lsGroupEquip.Add(group);
			}

			// An entry with part 3 goes to group index 2; entries with a part outside 1 to 6 land
			// in no group.
			for (int i = 0; i < 6; i++)
			{
                foreach (EquipExchangeData item in TFGameManager.instance.mtfGameXmlData.lsEquipExchange)
	            {
                    if (item.part==i+1)
                    {
                        TFGameManager.instance.lsGroupEquip[i].lsEquipData.Add(item);
                    }
	            }
			}
		}
	}

    //选择兑换部位
    private void CreateItemEquip(int part)
    {
        // Rows are placed 136 units apart going down: row 0 at y 0, row 2 at y -272.
        int len = TFGameManager.instance.lsGroupEquip[part].lsEquipData.Count;

        for (int i = 0; i < len; i++)
        {
            Vector3 localPos = new Vector3(0, -i * 136, 0);

            GameObject itemObj=TFGameTool.InstantiateUIObject(pfbItemEquip, Grid, localPos);

            //判断物体中的信息

            EquipExchangeData data = TFGameManager.instance.lsGroupEquip[part].lsEquipData[i];

            EquipXmlData equipData = StoreXMLDataManage.GetInstance.GetEquipDataById(data.equipId);
            // Equipment is looked up with 31 and the material with 11; the matching click handlers
            // pass the same numbers to DialogPropGift.
            PropData propData = StoreXMLDataManage.GetInstance.GetXmlTotalData(equipData.id, 31);

            //1.获得想要兑换道具的静态数据ID
            Transform item1Icon = itemObj.transform.Find("Item1/Icon");
            LoadTexture.GetInsatnce.FindBundleTexture(propData.propItemID, TextureType.Prop, item1Icon);

            UIButton item1Background = itemObj.transform.Find("Item1").GetComponent<UIButton>();
            item1Background.normalSprite = "ground_" + propData.propQuality;
            // The button is named with the equipment id so ClickOpenPropTip can parse it back with
            // int.Parse.
            item1Background.gameObject.name = equipData.id.ToString();

            //给所有prefab  gameobject传参
            EventDelegate.Add(item1Background.onClick, ClickOpenPropTip);

            UILabel item1Label = item1Background.transform.Find("nameLabel").GetComponent<UILabel>();
            item1Label.text = TFWordWithTableClass.GetInstance().GetColorRGB(propData.propQuality) + propData.propName;

            //2.需要的道具材料
            ConsumingXmlData materialData = StoreXMLDataManage.GetInstance.GetConsumingXmlData(data.material);

            PropData propmaterialData = StoreXMLDataManage.GetInstance.GetXmlTotalData(materialData.id, 11);
            Transform item2Icon = itemObj.transform.Find("Item2/Icon");
            LoadTexture.GetInsatnce.FindBundleTexture(propmaterialData.propItemID, TextureType.Prop, item2Icon);
            UIButton item2Background = itemObj.transform.Find("Item2").GetComponent<UIButton>();
            item2Background.normalSprite = "ground_" + propmaterialData.propQuality;
            item2Background.gameObject.name = materialData.id.ToString();
            EventDelegate.Add(item2Background.onClick, ClickOpenMaterialTip);


            UILabel item2Label = item2Background.transform.Find("nameLabel").GetComponent<UILabel>();
            item2Label.text = TFWordWithTableClass.GetInstance().GetColorRGB(propmaterialData.propQuality) + propmaterialData.propName;


            //3.需要的道具材料数量
            UILabel countLabel = itemObj.transform.Find("Label").GetComponent<UILabel>();

            // A material missing from the snapshot counts as 0 owned.
            int countData = GetMaterialCount(materialData.id);
            countLabel.text = countData + "/" + data.materialNum;


            //4.兑换button按钮
            UIButton changeButton =  itemObj.transform.Find("Button").GetComponent<UIButton>();
            // Owning 3 with 5 required shows "3/5" and disables the button; owning 5 or more
            // enables it.
            bool isEnable = countData >= data.materialNum ? true : false;
            changeButton.isEnabled = isEnable;
	

            // Named "equipId_materialId": ClickExchangeEquip splits this on '_' and
            // UpdateLabelData finds the button by this exact name.
            changeButton.name = equipData.id  +"_" + materialData.id;
            // The click handler is attached only when the row starts out enabled.
            if (isEnable)
            {
                EventDelegate.Add(changeButton.onClick, ClickExchangeEquip);
            }
        

            UILabel changeLabel = changeButton.GetComponentInChildren<UILabel>();
            changeLabel.text = "兑换";
           
        }

    }

    //更新兑换物品材料
    private void UpdateLabelData()
    {
        int len = TFGameManager.instance.lsGroupEquip[selectId].lsEquipData.Count;
        for (int i = 0; i < len; i++)
        {
            // Assumes Grid child i is the row built for entry i of the selected group.
            Transform item = Grid.GetChild(i);
            EquipExchangeData data = TFGameManager.instance.lsGroupEquip[selectId].lsEquipData[i];

            EquipXmlData equipData = StoreXMLDataManage.GetInstance.GetEquipDataById(data.equipId);
            ConsumingXmlData materialData = StoreXMLDataManage.GetInstance.GetConsumingXmlData(data.material);

            UILabel countLabel = item.Find("Label").GetComponent<UILabel>();

            int countData = GetMaterialCount(materialData.id);
            countLabel.text = countData + "/" + data.materialNum;


            Debug.Log(equipData.id + "_" + materialData.id);
            // Finds the button by the name CreateItemEquip gave it.
            UIButton changeButton = item.Find(equipData.id + "_" + materialData.id).GetComponent<UIButton>();

            if (null != changeButton)
            {
                bool isEnable = countData >= data.materialNum ? true : false;
                changeButton.isEnabled = isEnable;
            }


          

        }


    }


    //根据材料id得到道具数量
    private int GetMaterialCount(int materialid)
    {
        // Linear search by prop id; the first match wins, and 0 is returned when nothing matches.
        for (int i = 0; i < lsMaterialCount.Count; i++)
        {
            if (lsMaterialCount[i].propID == materialid)
            {
                return lsMaterialCount[i].propStackCount;
            }
        }
        return 0;
    }



    //打开道具材料 

    private void ClickOpenPropTip()
    {
        UIButton current = UIButton.current;


        // The button's name was set to the equipment id when the row was built.
        int propid = int.Parse(current.name);

        TWFunctionClass twCommon = new TWFunctionClass();
        twCommon.DialogPropGift(this.transform, current.transform, propid, 31, true);
    }

    private void ClickOpenMaterialTip()
    {
        UIButton current = UIButton.current;


        int propid = int.Parse(current.name);

        TWFunctionClass twCommon = new TWFunctionClass();
        // Works like the equipment tip, but uses the material id held in Item2's name and passes
        // 11.
        twCommon.DialogPropGift(this.transform, current.transform, propid, 11, true);
    }



   

    


    /// <summary>
    /// Reactivates the fight level panel if one exists; otherwise does nothing.
    /// </summary>
    public void SetFightPanelShow()
    {
        if (null != TFFightLevelPanel.instance)
        {
            TFFightLevelPanel.instance.SetGameActive();
        }
    }


    //点击toggle兑换武器
    //清空grid
    //重新设置
    public void SelectItem()
    {

        // Only a toggle turning on rebuilds the list, so the toggle being switched off has no
        // effect.
        UIToggle uitoggle = UIToggle.current;

        if (uitoggle.value)
        {
            // The text after the first six characters of the toggle name is a 1-based group
            // number: a name whose tail is "3" selects index 2.
            selectId = int.Parse(uitoggle.name.Substring(6)) - 1;
            for (int i = 0; i < Grid.childCount; i++)
            {
                // Destroy is deferred to the end of the frame, so childCount does not shrink
                // during this loop and every old row gets removed.
                Destroy(Grid.GetChild(i).gameObject);
            }

            //同时将grid父物体回归原来
            ClipPanel.transform.localPosition = Vector3.zero;
            // Zeroing both the panel position and its clip offset scrolls the list back to the top
            // before the new rows are built.
            ClipPanel.clipOffset = Vector2.zero;
            CreateItemEquip(selectId);
        }

    }


    private void ClickExchangeEquip()
    {

        UIButton exchangeButton = UIButton.current;
        Debug.Log(exchangeButton.name);
        // temp[0] is the equipment id sent to the server; temp[1] is the material id used after
        // success.
        string[] temp = exchangeButton.name.Split('_');
        // The row is the button's parent, so its sibling index is the entry's index in the
        // selected group.
        int materialNum = TFGameManager.instance.lsGroupEquip[selectId].lsEquipData[exchangeButton.transform.parent.GetSiblingIndex()].materialNum;
       

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("type","exchange");
        dic.Add("equipId", temp[0]);

        // Assigning replaces any handlers left by an earlier request on the shared network
        // manager, so these callbacks handle the next result it reports.
        TFNetWorkManager.instance.ResultSuccessEvent = () => {

            Debug.Log("兑换成功");

            //然后向本地更新道具材料

            //更新背包
            //更新当前兑换值
            JsonData propjson = TFNetWorkManager.instance.jsRootData["pBase"];

            // The reply's "pBase" object is converted to a PropData and saved locally.
            PropData data = ChangeServerData.GetInstance.UpdatePropData(propjson);
            PropDataManage.GetInstance.SavePropData(data);


            int tableid = int.Parse(temp[1]);
            // Passes the required material amount for this material's table id so local stock
            // reflects the spend before the rows are refreshed.
            PropDataManage.GetInstance.UpdateStackCountByTableId(tableid,materialNum,PropType.propType);

            UpdateLabelData();

            TFTipPanelManager.GetInstance().OpenSmallTipPanel("兑换成功!");


        };

        TFNetWorkManager.instance.ResultFailEvent = () =>
        {
            // Only result "115" shows a message here (equipment bag full); other failures show
            // nothing.
            if (TFNetWorkManager.instance.GetResult=="115")
            {
                TFTipPanelManager.GetInstance().OpenSmallTipPanel("装备背包已满!");
            }

        };

        StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.equipUrl, dic));

    }

}
