/*
 * Builds a paged grid of blocks in a soft-clipped NGUI panel. CreatePage must run before
 * CreateBlock, which parents blocks to the page transforms and uses the per-page count that
 * CreatePage sets. CreatePage sizes the clip region to one page and adds a scroll view whose
 * scroll bar is a slider with one step per page. It lays the pages out under the child Gird and
 * may spawn page dots, and the slider handler tracks the current page for the dots and the label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//对物品列表预设进行约束
[Serializable]
public class TFPageCcolligate
{
    public enum DragDirection
    {
        Horizontal,
        Vertical,
    }
    public DragDirection dragDirection=DragDirection.Horizontal;
    public UIPanel clipPanel;
    public GameObject pfbBlockTarget;
    public GameObject pfbPageSpot;
    public UILabel labelPageSpot;
    public int total;
    public int everyRowCount;//每页几行
    public int everyColumnCount;//每页几列
    public int blockWidth;//每个格子的宽
    public int blockHeight;//每个格子的高

    [HideInInspector]
    public List<GameObject> lsAllBlock = new List<GameObject>();
    private Transform Gird;
    private int curPage;
    private Transform[] pages;
    private int everyPageWidth;//每面的宽
    private int everyPageHeight;//每页的高
    private int everyPageBlockCount;//每页个数
    public int spotOffsetY;
    /// <summary>
    /// 创建完整的块状物品
    /// </summary>
    public void CreateCompleteBlock()
    {
        CreatePage();
        CreateBlock();
    }
    /// <summary>
    /// 创建总共几页
    /// </summary>
    private void CreatePage()
    {
        everyPageBlockCount = everyRowCount * everyColumnCount;
        // Rounds up so a partial last page still gets its own page; e.g. total 10 with 2 rows of 3
        // (6 per page) gives 2 pages.
        int pagecount = Mathf.CeilToInt((float)total / (float)everyPageBlockCount);

        everyPageWidth = blockWidth * everyColumnCount;
        everyPageHeight = blockHeight * everyRowCount;
        clipPanel.clipping = UIDrawCall.Clipping.SoftClip;
        clipPanel.baseClipRegion =  new Vector4(0,0,everyPageWidth,everyPageHeight);
        Gird = clipPanel.transform.Find("Gird");
        // Entries are filled only when pfbPageSpot is set, and the slider handler reads them only
        // under the same check.
        UISprite[] pagesport = new UISprite[pagecount];

        //设置主页面滚动相关
        UIScrollView scroll = clipPanel.gameObject.AddComponent<UIScrollView>();
        if (dragDirection == DragDirection.Horizontal)
        {
            scroll.movement = UIScrollView.Movement.Horizontal;
        }
        else if (dragDirection == DragDirection.Vertical)
        {
            scroll.movement = UIScrollView.Movement.Vertical;
        }
        GameObject slicerObject = new GameObject();
        slicerObject.name = "PanelScroll";
        slicerObject.transform.parent = clipPanel.transform.parent;
        slicerObject.transform.localScale = Vector3.one;
        slicerObject.transform.localPosition = Vector3.zero;
        UISlider slider = slicerObject.AddComponent<UISlider>();
        slider.value = 0;
        slider.numberOfSteps = pagecount;
        EventDelegate.Add(slider.onChange, new EventDelegate(() =>
        {
            // Turns the slider value back into a 1-based page: with 3 pages, value 0.5 gives
            // (int)(0.5 × 2) + 1 = 2, and value 1 gives page 3.
            curPage = (int)(slider.value * (pagecount - 1 )) + 1;
            for (int i = 0; i < pagecount; i++) 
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
                    labelPageSpot.text = curPage + "/" + pagecount;
                }
            }

        }));
        if (dragDirection == DragDirection.Horizontal)
        {
            slider.fillDirection = UIProgressBar.FillDirection.LeftToRight;
            // As the scroll view's scroll bar, the slider follows scrolling, and that is what
            // fires the onChange handler above.
            scroll.horizontalScrollBar = slider;
        }
        else if (dragDirection == DragDirection.Vertical)
        {
            slider.fillDirection = UIProgressBar.FillDirection.TopToBottom;
            scroll.verticalScrollBar = slider;
        }

        //创建页面
        pages = new Transform[pagecount];
        for (int i = 0; i < pagecount; i++)
        {
            //创建页
            GameObject page_obj = new GameObject();
            page_obj.name = "Page" + (i + 1);
            page_obj.transform.parent = Gird;
            page_obj.transform.localScale = Vector3.one;
            if (dragDirection == DragDirection.Horizontal)
            {
                page_obj.transform.localPosition = new Vector3(i*everyPageWidth,0,0);
                
            }
            else if(dragDirection == DragDirection.Vertical)
            {
                page_obj.transform.localPosition = new Vector3(0, -(i * everyPageHeight),0);
            }
             //设置碰撞器和一个无聊的材质
            BoxCollider boxColder = page_obj.AddComponent<BoxCollider>();
            boxColder.size = new Vector3(everyPageWidth, everyPageHeight, 1);
            UISprite bgSprite = page_obj.AddComponent<UISprite>();
            bgSprite.SetDimensions(everyPageWidth,everyPageHeight);
            page_obj.AddComponent<UIDragScrollView>();
            page_obj.layer = LayerMask.NameToLayer("UI");

            pages[i] = page_obj.transform;


            //创建每页下面的标记
            Vector3 p = new Vector3(i * 20 - (pagecount - 1) * 10, -(everyPageHeight * 0.5f + spotOffsetY), 0);
            if(null != pfbPageSpot)
            {
                GameObject obj = TFGameTool.InstantiateUIObject(pfbPageSpot, clipPanel.transform.parent, p);
                pagesport[i] = obj.GetComponent<UISprite>();
            }
            

        }
    }
    /// <summary>
    /// 创建每块内容
    /// </summary>
    private void CreateBlock()
    {
        for (int i = 0; i < total; i++)
        {
            int page_id = i / everyPageBlockCount;
            GameObject blockTarget = (GameObject)GameObject.Instantiate(pfbBlockTarget);
            blockTarget.name = "block" + i;
            blockTarget.transform.parent = pages[page_id];
            blockTarget.transform.localScale =Vector3.one;
            float x = (i % everyColumnCount) * blockWidth;
            // Subtracting half the row width centres the columns on the page: 3 columns of width
            // 100 land at -100, 0 and 100.
            float offx = (everyColumnCount - 1) * blockWidth * 0.5f;
            x -= offx;
            // i / everyColumnCount is the row counted across all pages, and removing earlier
            // pages' rows gives the row within the page; e.g. with 2 rows of 3, block 7 is row 2
            // overall and row 0 on page 1.
            float y = i / everyColumnCount* blockHeight;
            y -= blockHeight * everyRowCount * (i / everyPageBlockCount);
            float offy = (everyRowCount - 1) * blockHeight * 0.5f;
            // After the rows are centred on zero, the sign flip puts later rows lower, since y
            // grows upward.
            y -= offy;
            y = -y;
            blockTarget.transform.localPosition = new Vector3(x, y, 0);
            lsAllBlock.Add(blockTarget);
        }

        // Added after all blocks exist so that Recenter can snap Gird to the page nearest the
        // panel centre straight away.
        UICenterOnChild c = Gird.gameObject.AddComponent<UICenterOnChild>();
        c.Recenter();
    }

}
