/*
 * Locates the UI controls that tutorial steps point at. Each LevelNGuideM method returns a child
 * Transform found by a fixed hierarchy path from this object, or null when that path does not
 * exist. Instance refers to the most recently awakened component and is set to null whenever any
 * instance is destroyed. A path only resolves when the component sits on the window whose
 * hierarchy it describes.
 */
using UnityEngine;

public class GuideFindButton : MonoBehaviour {
    public static GuideFindButton Instance;

    /// <summary>
    /// Clears the static reference on every destroy, even when the destroyed object is not the
    /// current Instance.
    /// </summary>
    void OnDestroy()
    {
        Instance = null;
    }
    void Awake()
    {
        // Each newly awakened component replaces the previous one as Instance.
        Instance = this;
    }





    // 招募界面引导按钮
    public Transform Level2Guide1()
    {
        // Paths are relative to this object. If the hierarchy differs, Find returns null and the
        // caller receives null, not an exception.
        string path = "CenterElement/Right/ButtonS/ButtonRecruit2";
        Transform trans = transform.Find(path);
        return trans;
    }

    public Transform Level2Guide2()
    {
        string path = "CenterElement/Right/ButtonS/ButtonRecruitment";
        Transform trans = transform.Find(path);
        return trans;
    }

    public Transform Level2Guide3()
    {
        // Level8Guide2 and Level9Guide3 use this same CloseButton path; which button it finds
        // depends on the window this component sits on.
        string path = "CloseButton";
        Transform trans = transform.Find(path);
        return trans;
    }

    // 布阵武将界面

    public Transform Level4Guide1()
    {
        string path = "WindowPanel/ButtonS/Toggle_Box";
        Transform trans = transform.Find(path);
        return trans;
    }

    public Transform Level4Guide2()
    {
        // Targets the first entry on the first page of the backpack grid.
        string path = "WindowPanel/BackpackType/Panelparent/Panel/ClipPanel/Gird/Page_0/item_0";
        Transform trans = transform.Find(path);
        return trans;
    }

    public Transform Level4Guide3()
    {
        string path = "Dialog/ButtonS/BtnOpen";
        Transform trans = transform.Find(path);
        return trans;
    }

    public Transform Level4Guide4()
    {
        string path = "DialogWindow/CloseButton";
        Transform trans = transform.Find(path);
        return trans;
    }

    public Transform Level4Guide5()
    {
        string path = "WindowPanel/CloseButton";
        Transform trans = transform.Find(path);
        return trans;
    }

    /// <summary>
    /// 任务引导
    /// </summary>
    public Transform Level5Guide1()
    {
        string path = "TargetWindow/TrainingWindow/TrainingInfo/Item/GenerallyToggle";
        Transform trans = transform.Find(path);
        return trans;
    }

    public Transform Level5Guide2()
    {
        string path = "TargetWindow/TrainingWindow/StartTraining";
        Transform trans = transform.Find(path);
        return trans;
    }

    public Transform Level5Guide3()
    {
        // Unlike Level5Guide5, this path has a Panel node between Panelparent and ClipPanel, so it
        // matches a different grid layout.
        string path = "Panelparent/Panel/ClipPanel/Gird/Page_0/item_1";
        Transform trans = transform.Find(path);
        return trans;
    }

    public Transform Level5Guide4()
    {
        string path = "TargetWindow/TrainingWindow/CloseButton";
        Transform trans = transform.Find(path);
        return trans;
    }

    public Transform Level5Guide5()
    {
        // Targets the first task row's button. GeneralTaskDataManage names it Receive for state 1
        // and Complete for other states. When no Receive button exists, the method falls back to
        // the Complete path in Level5Guide7.
        string path = "Panelparent/ClipPanel/Gird/Page_0/item_0/Receive";
        Transform trans = transform.Find(path);
        if (trans == null)
        {
            trans = Level5Guide7();
        }
        
        return trans;
    }

    public Transform Level5Guide6()
    {
        string path = "SignInDialog/CloseBtn";
        // Searches from the parent, so SignInDialog is looked up as a sibling of this object, not
        // as a child.
        Transform trans = transform.parent.Find(path);
        return trans;
    }

    public Transform Level5Guide7()
    {
        string path = "Panelparent/ClipPanel/Gird/Page_0/item_0/Complete";
        Transform trans = transform.Find(path);
        return trans;
    }
    // 装备引导操作
    public Transform Level6Guide1()
    {
        // Level6Guide4 and Level6Guide5 use the same EquipList with equip2 and equip3.
        string path = "TargetWindow/MainElement/FixtElement/EquipList/equip1";
        Transform trans = transform.Find(path);
        return trans;
    }

    public Transform Level6Guide2()
    {
        string path = "EquipWindow/Panelparent/Panel/ClipPanel/Gird/Page_0/item_0";
        Transform trans = transform.Find(path);
        return trans;
    }

    public Transform Level6Guide3()
    {
        string path = "EquipWindow/Dialog/ButtonS/BtnEquip";
        Transform trans = transform.Find(path);
        return trans;
    }

    public Transform Level6Guide4()
    {
        string path = "TargetWindow/MainElement/FixtElement/EquipList/equip2";
        Transform trans = transform.Find(path);
        return trans;
    }

    public Transform Level6Guide5()
    {
        string path = "TargetWindow/MainElement/FixtElement/EquipList/equip3";
        Transform trans = transform.Find(path);
        return trans;
    }
    public Transform Level6Guide6()
    {
        string path = "TargetWindow/BackGround/CloseButton";
        Transform trans = transform.Find(path);
        return trans;
    }

    public Transform Level7Guide1()
    {
        string path = "LeftTarget/ButtonCom";
        Transform trans = transform.Find(path);
        return trans;
    }

    public Transform Level7Guide2()
    {
        string path = "BackGround/CloseButton";
        Transform trans = transform.Find(path);
        return trans;
    }

    public Transform Level8Guide1()
    {
        string path = "TreasureHuntType/LowTarget/ButtonOne";
        Transform trans = transform.Find(path);
        return trans;
    }

    public Transform Level8Guide2()
    {
        string path = "CloseButton";
        Transform trans = transform.Find(path);
        return trans;
    }


    public Transform Level9Guide1()
    {
        string path = "ChangeType/Reinforce_type/OnlyReinforce/EqupiType/Type1";
        // The path is built in two parts, but Find gets the full string, which ends at item_0 on
        // the first page of the Type1 grid.
        path += "/Panelparent/Panel/ClipPanel/Gird/Page_0/item_0";

        Transform trans = transform.Find(path);
        return trans;
    }

    public Transform Level9Guide2()
    {
        string path = "ChangeType/Reinforce_type/OnlyReinforce/ButtonStren";

        Transform trans = transform.Find(path);
        return trans;
    }

    public Transform Level9Guide3()
    {
        string path = "CloseButton";

        Transform trans = transform.Find(path);
        return trans;
    }
   
}
