/*
 * Lists the unworn equipment items that fit one hero's equipment slot, lets the player compare and
 * equip one, and applies the server's reply to local data. StartEquipPanel must run first, because
 * it stores the HeroWareEquip that the filter, the click checks and the request all read. A click
 * on an item opens a comparison dialog, which offers the equip button only when the hero's level
 * and profession fit. That button sends an EQUIP_USE request, and HandOutMesssage routes a
 * successful reply to ReceieveBtnUseEquip. That method updates prop and hero data, refreshes the
 * hero view and closes the window.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

public class EquipTypeListOperation : MessageModel {

    /// <summary>
    /// Items shown in the grid, rebuilt by each UpdateEquipInterface call: equipment props whose
    /// part matches the slot and whose owner hero id is 0.
    /// </summary>
    private List<PropData> m_EquipTypeCount_List;//道具

    private Transform pageParent;
    private GameObject pageClone;
    private Transform itemParent;
    private GameObject itemClone;
    private Transform itemLabel;
    private Transform itemSprite;
    private Transform itemTexture;
    private TWFunctionClass functionClass;
    /// <summary>
    /// Server id of the item last clicked in OnClickBtn; RequestEquipBtnRequest sends this value,
    /// so a click must set it before the equip button can fire.
    /// </summary>
    private int equipserverid;

    private TFDataCalculate dataCalculate = new TFDataCalculate();
    private HeroWareEquip wareEquip;
    private WindowElementFunction windowClass;
    void OnDestroy() {
        m_EquipTypeCount_List.Clear();
    }
    //创建窗体
    void Awake() {
        functionClass = new TWFunctionClass();
        windowClass = new WindowElementFunction();
        // Hooks up the close and equip buttons once when the window is created; functionClass is
        // assigned first because the equip handler uses it.
        SetButtonFunction();
    }

    private void SetButtonFunction() {
        Transform closeBtn = transform.Find("CloseButton");
        if (closeBtn != null) {
            UIButton uiButton = closeBtn.gameObject.GetComponent<UIButton>();
            EventDelegate.Add(uiButton.onClick, new EventDelegate(delegate() {
                StartCoroutine(WindowElementFunction.WaitCloseWindow(gameObject));
            }));
        }
        // The "Equip" button is forced active. When pressed, it destroys every object tagged
        // "XXUI" through ClearDelete and then opens the equipment exchange panel.
        closeBtn = transform.Find("Equip");
        if (closeBtn != null) {
            closeBtn.gameObject.SetActive(true);
            UIButton uiButton = closeBtn.gameObject.GetComponent<UIButton>();
            EventDelegate.Add(uiButton.onClick, new EventDelegate(delegate() {
                GameObject[] objArray = GameObject.FindGameObjectsWithTag("XXUI");
                for (int i = 0; i < objArray.Length; i++) {
                    functionClass.ClearDelete(objArray[i]);
                }
                TFFightLevelPanel.OpenEquipExchangePanel();
                // During a PK fight, the exchange panel found under this window's grandparent gets
                // a close handler that shows the fight's target window again.
                if (PKFightOperation.Instance != null) {
                    Transform equipParent = transform.parent.parent.Find("EquipExchangePanel");
                    if (equipParent != null) {
                        TWFunctionClass.RegisteredBtnEvent(equipParent, "Panel/CloseButton", delegate {
                            PKFightOperation.Instance.targetWindow.SetActive(true);
                        }, ButtonType.UIButton);
                    }
                }
            }));
        }
    }
    //更新布局界面
    public void StartEquipPanel(HeroWareEquip data,string title) {
        functionClass.PathChangeLabelText(transform, "TopTitle/Label_Name", "[3b2920]" + title);
        // Stored before UpdateEquipInterface because the filter reads its equipPart.
        this.wareEquip = data;
        UpdateEquipInterface();
    }
    //创建行列个数和数组范围
    private void CreatGride(int totalcount, int pagecount) {
        DrawPageFunction.CreateGrid(totalcount, pagecount, 6, new Vector2(720, 160), 0, "ground_1");
        pageParent = DrawPageFunction.CreatePageTarget(transform, 5, new Vector3(0f, -90f, 0f), new Vector3(0f, 14, 0));
    }
    //更新界面;
    private void UpdateEquipInterface() {
        m_EquipTypeCount_List = new List<PropData>();
        List<PropData> preList=PropDataManage.GetInstance.GetPropDataByPropType(PropType.equiptype);
        if (preList != null) {
            for (int i = 0; i < preList.Count; i++) {//道具表出现还没有使用套装中的装备
                if (preList[i].propPart == wareEquip.equipPart && preList[i].propOwnerHeroId == 0) {
                    m_EquipTypeCount_List.Add(preList[i]);
                }
            }
        }
        // With more than six matches the grid is sized to the real count; otherwise a fixed
        // six-slot grid is drawn so an empty page still shows. For example, 3 matches give
        // CreatGride(6, 6), and 0 matches stop here with no items filled.
        if(m_EquipTypeCount_List.Count> 6){
            CreatGride(m_EquipTypeCount_List.Count, 6);
        }
        else {
            CreatGride(6, 6);
            if (m_EquipTypeCount_List.Count == 0) {
                return;
            }
        }
        DrawPageFunction.FillPropItemElement(m_EquipTypeCount_List, OnClickBtn, pageParent, TextureType.Prop, 6);
    }

    //通用按钮监听
    private void OnClickBtn() {
        UIEventTrigger uiEventTrigger = UIEventTrigger.current;
        UITexture icon = uiEventTrigger.GetComponentInChildren<UITexture>();
        // Clicks whose child texture is still named "Icon" are ignored; on filled items the
        // texture's name holds the prop's server id, which is parsed below.
        if (icon.name == "Icon") {//点击图标
            return;
        }
        if (uiEventTrigger.name.Substring(0, 5) == "item_") {//form=equipment
            DialogOperation dialog = windowClass.DialogWindow(transform, uiEventTrigger.transform);//需要整个触发点的局部坐标
            equipserverid =int.Parse(icon.name);
            PropData tarpropdata = PropDataManage.GetInstance.GetPropDataByServerID(PropType.equiptype, equipserverid);
            // The prop the hero currently wears in the same part, looked up in the hidden bag, so
            // the tip text can compare the old item with the new one.
            PropData prolddata = PropDataManage.GetInstance.GetHidBagByOwnerHeroID(wareEquip.heroServerID, wareEquip.equipPart);
            //装备对比
            string tipText = dataCalculate.EquipRelativeElement(tarpropdata, prolddata, true,PropType.equiptype);
            // Level is checked before profession, so an item that fails both shows only the level
            // warning; only an item that passes both gets the equip button wired to
            // RequestEquipBtnRequest.
            if (tarpropdata.propUseLevel > wareEquip.heroLevel) {
                dialog.SetAnchorHeight(false, true,14, tipText);
                dialog.WarnMessageLabel("魔导士等级不够");
            }
            else if (!JudgeWearProfess(tarpropdata.propVacation)) {
                dialog.SetAnchorHeight(false, true, 14, tipText);
                dialog.WarnMessageLabel("职业不符");
            }
            else {
                Dictionary<FunctionButton, BtnEventHandel> rect = new Dictionary<FunctionButton, BtnEventHandel>();
                rect.Add(FunctionButton.BtnEquip, RequestEquipBtnRequest);
                dialog.Show(true, FunctionButton.BtnCompound, rect);
                dialog.SetAnchorHeight(false, true, 14, tipText);
            }
            dialog.SetPosition(uiEventTrigger.transform);
        }
    }
    //判断职业符合
    private bool JudgeWearProfess(string vacation) {
        // Profession ids are colon separated, so "2:5" matches a hero whose heroProfess is 5; any
        // entry that is not an integer makes int.Parse throw.
        string[] vacationIds = vacation.Split(':');
        for (int i = 0; i < vacationIds.Length; i++) {
            if (wareEquip.heroProfess== int.Parse(vacationIds[i])) {
                return true;
            }
        }
        return false;
    }

    //通用的消息控制
    public override void HandOutMesssage(JsonData json, RequestMessageType mesgtype) {
        base.HandOutMesssage(json, mesgtype);
        // Only result "1" is acted on, and only for EQUIP_USE; failures and other message types do
        // nothing here beyond the base call.
        string result = json["result"].ToString();
        if (result == "1") {
            switch (mesgtype) {
                case RequestMessageType.EQUIP_USE:
                    ReceieveBtnUseEquip(json);
                    break;
            }
        }
        else {

        }
    }

    private void ReceieveBtnUseEquip(JsonData json) {
        //prop
        JsonData propJson = json["prop"];
        // Bag data is changed first and hero data second, so the hero view refresh and the window
        // close run after both stores are updated.
        if (propJson != null) {
            PropData prop = ChangeServerData.GetInstance.UpdatePropData(propJson);
            ChangeBagData(prop);
        }
        JsonData heroJson = json["hero"];
        if (heroJson != null) {
            HeroData hero = ChangeServerData.GetInstance.UpdateHeroData(heroJson);
            HeroDataManage.GetInstance.ReplaceHero(hero);
            //更新全局英雄数据
            TFGameManager.instance.UpdateHeroAllData(hero);
        }
        HeroOperation.instance.UpdateInterface();//更换是否显示好装备动画
        functionClass.CloseWindow(gameObject);
    }

    /// <summary>
    /// Sends the equip request for equipserverid on the stored hero and part, with
    /// beforePropServerid sent as equipId; the reply comes back through HandOutMesssage as
    /// EQUIP_USE.
    /// </summary>
    private void RequestEquipBtnRequest(GameObject obj) {
        string requestText = "?type=use&heroId=" + wareEquip.heroServerID +
            "&propId=" + equipserverid + "&part=" + wareEquip.equipPart +
            "&equipId=" + wareEquip.beforePropServerid;
        string requestEqui = TFJSONDataType.GetInstance.RequestPath("equip/operator.do;", requestText);
        Dictionary<string, string> rect = new Dictionary<string, string>();
        rect.Add("type", "use");
        rect.Add("heroId", wareEquip.heroServerID.ToString());
        rect.Add("propId", equipserverid.ToString());
        rect.Add("equipId", wareEquip.beforePropServerid.ToString());
        StartCoroutine(WWWHeadquartersMsg(rect, requestEqui, RequestMessageType.EQUIP_USE));
    }


    
    //2016/07/05改变背包界面显示
    private void ChangeBagData(PropData prop) {
        //从表中移除
        PropDataManage.GetInstance.SaverHideBagData(prop);
        // If the hero wore an item before (non-zero server id), that item is taken out of the
        // hidden bag, its owner is reset to 0, and it goes back into the equipment list so it
        // shows as unworn again.
        if (wareEquip.beforePropServerid != 0) {
            PropData oldProp=PropDataManage.GetInstance.UnlodHidBagByEquiServerID(wareEquip.beforePropServerid, wareEquip.heroServerID);
            oldProp.propOwnerHeroId = 0;
            PropDataManage.GetInstance.UpdatePropDataType(oldProp, PropType.equiptype);
        }
        // The newly worn prop, already saved to the hidden bag above, has its stack count zeroed
        // and is removed from the equipment list.
        prop.propStackCount = 0;
        PropDataManage.GetInstance.RemovePropDataByServerID(PropType.equiptype,prop);
    }

}
