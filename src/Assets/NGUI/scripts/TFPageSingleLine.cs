/*
 * Builds one horizontal row of blocks split into pages in a clipped NGUI panel, with optional page
 * dots, a page label and left/right buttons. CreatePage must run before CreateBlock, which parents
 * blocks to the page transforms it creates. A slider with one step per page serves as the scroll
 * view's horizontal scroll bar. Its handler finds the 1-based page, highlights that page's dot,
 * updates the label and enables the buttons that can still move, while button clicks nudge the
 * slider and re-snap the page.
 */
using System.Collections.Generic;
using UnityEngine;

//对物品列表预设进行约束
[System.Serializable]
public class TFPageSingleLine
{
    public enum DragDirection
    {
        Horizontal,
        Vertical,
    }
    public UIPanel clipPanel;
    public GameObject pfbBlockTarget;
    public GameObject pfbPageSpot;
    public UILabel labelPageSpot;
    public int total;
    public int everyPageCount;//每页几个
    public int blockWidth;//每个格子的宽
    public int blockHeight;//每个格子的高

    [HideInInspector]
    public List<GameObject> lsAllBlock = new List<GameObject>();
    private Transform Gird;
    private int curPage;
    private Transform[] pages;
    private int everyPageWidth;//每面的宽
    public int spotOffsetY;
    public UIButton PageRight;
    public UIButton PageLeft;
    private UICenterOnChild center;
    [HideInInspector]
    public UISlider slider;
    private int pageCount;
    private float everyPart;
    /// <summary>
    /// 创建完整的块状物品
    /// </summary>
    public void CreateCompleteBlock()
    {
        // Both buttons share one handler, which tells them apart by GameObject name, so they must
        // be named PageRight and PageLeft; if either one is missing, neither is hooked.
        if (null != PageRight && null != PageLeft)
        {
            EventDelegate.Add(PageRight.onClick, ClickQuickChangePage);
            EventDelegate.Add(PageLeft.onClick, ClickQuickChangePage);
        }
        CreatePage();
        CreateBlock();
    }
    /// <summary>
    /// 创建总共几页
    /// </summary>
    private void CreatePage()
    {
        // Rounds up so a partial last page still exists; e.g. total 7 with 3 per page gives 3
        // pages.
        pageCount = Mathf.CeilToInt((float)total / (float)everyPageCount);

        everyPageWidth = blockWidth * everyPageCount;
        clipPanel.clipping = UIDrawCall.Clipping.SoftClip;
        clipPanel.baseClipRegion = new Vector4(0, 0, everyPageWidth, blockHeight);
        // Zero softness gives hard clip edges, so neighbouring pages don't fade in at the sides.
        clipPanel.clipSoftness = Vector2.zero;
        Gird = clipPanel.transform.Find("Gird");

        //设置主页面滚动相关
        UIScrollView scroll = clipPanel.gameObject.AddComponent<UIScrollView>();
        GameObject slicerObject = new GameObject();
        slicerObject.name = "PanelScroll";
        slicerObject.transform.parent = clipPanel.transform.parent;
        slicerObject.transform.localScale = Vector3.one;
        slicerObject.transform.localPosition = Vector3.zero;
        slider = slicerObject.AddComponent<UISlider>();
        slider.value = 0;
        slider.numberOfSteps = pageCount;
        // Slider distance between neighbouring pages, used by the buttons: with 5 pages it is 1/4
        // = 0.25.
        everyPart = 1 / (float)(pageCount - 1);
        UISprite[] pagesport = new UISprite[pageCount];
        EventDelegate.Add(slider.onChange, new EventDelegate(() =>
        {
            // With 5 pages, value 0.75 gives (int)(0.75 × 4) + 1 = 4.
            curPage = (int)(slider.value * (pageCount - 1)) + 1;
            for (int i = 0; i < pageCount; i++)
            {
                if (null != pfbPageSpot)
                {
                    if (i == curPage - 1)
                    {
						pagesport[i].spriteName = "public_3";
                    }
                    else
                    {
                        pagesport[i].spriteName = "public_2";
                    }
                }

                if (null != labelPageSpot)
                {
                    labelPageSpot.text = curPage + "/" + pageCount;
                }
            }
            if (null != PageRight && null != PageLeft)
            {
                // The last-page test comes first, so with a single page Right is disabled and Left
                // stays enabled.
                if (curPage == pageCount)
                {
                    PageRight.isEnabled = false;
                    PageLeft.isEnabled = true;
                }
                else if (curPage == 1)
                {
                    PageRight.isEnabled = true;
                    PageLeft.isEnabled = false;
                }
                else
                {
                    PageRight.isEnabled = true;
                    PageLeft.isEnabled = true;
                }
            }

        }));

        //创建页面
        pages = new Transform[pageCount];
        for (int i = 0; i < pageCount; i++)
        {
            //创建页
            GameObject page_obj = new GameObject();
            page_obj.layer = LayerMask.NameToLayer("UI");
            page_obj.name = "Page" + (i + 1);
            page_obj.transform.parent = Gird;
            page_obj.transform.localScale = Vector3.one;
            page_obj.transform.localPosition = new Vector3(i * everyPageWidth, 0, 0);
            //设置碰撞器和一个无聊的材质
            UISprite bgSprite = page_obj.AddComponent<UISprite>();
            bgSprite.SetDimensions(everyPageWidth, blockHeight);
            BoxCollider boxColder = page_obj.AddComponent<BoxCollider>();
            boxColder.size = new Vector3(everyPageWidth, blockHeight, 0);
            page_obj.AddComponent<UIDragScrollView>();

            pages[i] = page_obj.transform;


            //创建每页下面的标记
            Vector3 p = new Vector3(i * 20 - (pageCount - 1) * 10, -(blockHeight * 0.5f + spotOffsetY), 0);
            if (null != pfbPageSpot)
            {
                GameObject obj = TFGameTool.InstantiateUIObject(pfbPageSpot, clipPanel.transform.parent, p);
                pagesport[i] = obj.GetComponent<UISprite>();
            }
   
        }
        // Set after the pages exist; from then on scrolling moves the slider and fires the handler
        // above.
        scroll.horizontalScrollBar = slider;
    }
    /// <summary>
    /// 创建每块内容
    /// </summary>
    private void CreateBlock()
    {
        for (int i = 0; i < total; i++)
        {
            int page_id = i / everyPageCount;
            GameObject blockTarget = (GameObject)GameObject.Instantiate(pfbBlockTarget);
            blockTarget.name = "block" + i;
            blockTarget.transform.parent = pages[page_id];
            blockTarget.transform.localScale = Vector3.one;
            // Centres the blocks on their page: 4 per page with width 50 sit at -75, -25, 25 and
            // 75.
            float x = (i % everyPageCount) * blockWidth;
            float offx = (everyPageCount - 1) * blockWidth * 0.5f;
            x -= offx;
            blockTarget.transform.localPosition = new Vector3(x, 0, 0);
            lsAllBlock.Add(blockTarget);

        }
        center = Gird.gameObject.AddComponent<UICenterOnChild>();
        // A drag of more than 2 units moves to the neighbouring page rather than springing back to
        // the nearest one.
        center.nextPageThreshold = 2f;
        center.Recenter();
    }


    /// <summary>
    /// Nudges the slider by 70% of one page gap toward the clicked side, skipping the move when the
    /// slider is already at that end. Recenter then snaps Gird to the page child nearest the panel
    /// centre; e.g. with 5 pages one click moves the value by 0.175.
    /// </summary>
    public void ClickQuickChangePage()
    {
        var curBtn = UIButton.current;
        if (curBtn.name == "PageRight")
        {
            if (slider.value < 1)
            {
                slider.value += everyPart * 0.7f;

            }
        }
        else if (curBtn.name == "PageLeft")
        {
            if (slider.value > 0)
            {
                slider.value -= everyPart * 0.7f;
            }

        }
        center.Recenter();
    }
}
