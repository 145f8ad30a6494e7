/*
 * Shows a titled list of heroes in a grid and lets the player pick one. SetRandHeroList builds and
 * fills the grid. Clicking a hero opens a dialog with that hero's basic attributes, and the
 * dialog's Sure button passes the chosen server id to EvolutionOperation and closes the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomWindowOperation : MonoBehaviour
{
    private TWFunctionClass functionClass;
    private Transform pageParent;
    private GameObject pageClone;

    private GameObject closeButton;

    private WindowElementFunction windowClass;
    private int iconServerId;   //选择的英雄的服务器ID
    private TFDataCalculate calculateFunction = new TFDataCalculate();

    /// <summary>
    /// The close button is wired once, here; closing runs through the WaitCloseWindow coroutine.
    /// </summary>
    private void Awake()
    {
        functionClass = new TWFunctionClass();
        windowClass = new WindowElementFunction();

        closeButton = transform.Find("CloseButton").gameObject;

        SetButtonFunction();
    }

    private void SetButtonFunction()
    {
        UIButton closeBtn = closeButton.GetComponent<UIButton>();
        EventDelegate.Add(closeBtn.onClick, new EventDelegate(delegate()
        {
            StartCoroutine(WindowElementFunction.WaitCloseWindow(gameObject));
        }));
    }

    /// <summary>
    /// 创建N个格子容器存放item数据   背景图宽度(700)
    /// </summary>
    /// <param name="totalcount">折叠时的总格子数量</param>
    /// <param name="pagecount">格子容器数量</param>
    private void CreatGride(int totalcount, int pagecount)
    {
        DrawPageFunction.CreateGrid(totalcount, pagecount, 6, new Vector2(700f, 168f), 0, "professBg_1");
        pageParent = DrawPageFunction.CreatePageTarget(transform, 5, new Vector3(0, -92f, 0f), new Vector3(0f, -3, 0f));
    }

    public void SetRandHeroList(List<HeroData> hero_lsit, int serverid, string title)
    {
        functionClass.PathChangeLabelText(transform, "TopTitle/Label_Name", "[3b2920]" + title);
        // At least six cells are drawn, so a short or empty list still fills one page; an empty
        // list stops after drawing the grid. Larger lists get one cell per hero.
        if (hero_lsit.Count <= 6)
        {
            CreatGride(6, 6);
            if (hero_lsit.Count == 0)
            {
                return;
            }
        }
        if (hero_lsit.Count > 6)
        {
            CreatGride(hero_lsit.Count, 6);
        }
        DrawPageFunction.FillHeroItemElement(hero_lsit, OnClickBtn, pageParent, TextureType.HeroHead, 6);
    }

    //item点击事件
    private void OnClickBtn()
    {
        UIEventTrigger itemobj = UIEventTrigger.current;
        UITexture icon = itemobj.GetComponentInChildren<UITexture>();
        // A texture still named Icon is skipped. Any other name is parsed as the hero's server id.
        if (icon.name != "Icon")
        {
            iconServerId = int.Parse(icon.name);
            string description = calculateFunction.HeroAttributeValue(iconServerId, AttributeType.HeroBasic);
            // No dialog opens when the hero has no basic attribute text.
            if (description == string.Empty)
            { return; }

            // The dialog is placed at the clicked cell, and only the Sure button gets a handler.
            DialogOperation dialog = windowClass.DialogWindow(transform, itemobj.transform);
            Dictionary<FunctionButton, BtnEventHandel> btnEventDict = new Dictionary<FunctionButton, BtnEventHandel>();
            btnEventDict.Add(FunctionButton.BtnSure, BtnSureEvent);
            dialog.Show(true, FunctionButton.BtnCompound, btnEventDict);
            dialog.SetAnchorHeight(false, true, 17, description);
            dialog.SetPosition(itemobj.transform);
        }
    }
    //点击OK按钮
    void BtnSureEvent(GameObject obj)
    {
        EvolutionOperation.instance.GetRandHero(iconServerId);
        functionClass.CloseWindow(gameObject);
    }
}
