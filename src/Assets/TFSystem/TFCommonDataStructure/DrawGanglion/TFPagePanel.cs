/*
 * Builds a paged grid of item slots inside a clipped NGUI panel and clears slots so they can be
 * reused. Awake reads the shared DrawPageFunction.pageData, so that data must be filled before the
 * panel is created. HorizontalPage then copies one styled template slot onto pages placed side by
 * side. It also locks slots from lockOnset on and adds page dots when there is more than one page.
 */
using UnityEngine;

public class TFPagePanel : MonoBehaviour
{
    GameObject pfbTarget;

    Transform Gird;
    TWFunctionClass function;

	UIPanel panelTarget;


	void Awake()
	{
        function = new TWFunctionClass();
        pfbTarget = Resources.Load("XX_UI/Public_ui/itemnull") as GameObject;
		Gird = transform.Find("Panel/ClipPanel/Gird");
		panelTarget = transform.Find("Panel/ClipPanel").GetComponent<UIPanel>();
		// panelSize is a Vector2, so it fills only the x and y of the clip region. HorizontalPage
		// reads those back as the panel width and height, then replaces the region with a real
		// centre and size.
		panelTarget.baseClipRegion = DrawPageFunction.pageData.panelSize;

		HorizontalPage(DrawPageFunction.pageData.column,DrawPageFunction.pageData.pageLine,DrawPageFunction.pageData.totalCount,DrawPageFunction.pageData.bgName);

	}
    /// <summary>
    /// 横向列表
    /// </summary>
	void HorizontalPage(int column, int pageline,int gridcount,string bgname)
	{
		panelTarget.clipping = UIDrawCall.Clipping.SoftClip;
		float panelWidth = panelTarget.baseClipRegion.x;
		float panelHeight = panelTarget.baseClipRegion.y;
		Transform gridTarget = null;
		// A single template slot is created under this panel, styled once and hidden. Every slot
		// on every page is copied from it.
		GameObject element_Prefab = function.AddObjReturn(transform, pfbTarget, Vector3.zero, "itemnull");
		SetElementAlignmentItem(element_Prefab.transform,bgname);

		element_Prefab.SetActive(false);
		Transform p =  element_Prefab.transform.Find("Background");
		if(p == null)
		{
			return;
		}

		int pagecount = 0;
		// The slot count is rounded up to whole pages: 23 slots with pageLine 10 become 30, giving
		// three full pages.
		if(gridcount % pageline != 0)
		{
			gridcount = (gridcount / pageline + 1) * pageline;
		}
        
        UISprite itemBG = p.GetComponent<UISprite>();
		// Slots start at the left edge and step panelWidth/(column-1), so the first and last
		// columns sit on the edges. Width 400 with 5 columns gives x = -200, -100, 0, 100, 200.
		float ipos_x = -(panelWidth/2);
		float ipos_y = 0;
		float sp_x = panelWidth/(column - 1);
		float sp_y = 0;
		// Rows get a step only when a page holds more than one row. pageLine 10 with column 5
		// gives 2 rows, so height 300 gives a row step of 150. The first row sits below the top by
		// the background height divided by 1.6.
		if(pageline / column > 1)
		{
			sp_y = panelHeight/(pageline/column);
			ipos_y = panelHeight/2 - itemBG.height/1.6f;
		}
		
		
		float dpos_x = ipos_x;
		float dpos_y = 0;
		int item_n = 0;
		
		// Pages sit panel_w apart, which is 30 more than the clip width panel_point_w.
		float panel_w = panelWidth + itemBG.width+60;
		float panel_point_w = panelWidth + itemBG.width+30;
		for(int i = 0; i < gridcount; i++)
		{
			// At each page boundary a new page object becomes the parent and the cursor returns to
			// the first slot. Slot names restart at item_0 on each page.
			if(i % pageline == 0)
			{
				float pos_x = (float)i / (float)pageline * panel_w;
				GameObject pageElement = function.NewPageTarget(i/pageline, pos_x,panel_point_w,panelHeight-30, Gird) ;
				gridTarget = pageElement.transform;  				
				
				dpos_x = ipos_x;
				dpos_y = ipos_y;
				item_n = 0;
				pagecount ++;
			}
			Vector3 pos = new Vector3((int)dpos_x, (int)dpos_y, 0);

			GameObject element = function.AddObjReturn(gridTarget, element_Prefab, pos, "item_" + item_n);

			// A lockOnset of 0 turns locking off. Otherwise i counts across all pages, so
			// lockOnset 25 locks slot 25 and every later one, padding slots included.
			if(DrawPageFunction.pageData.lockOnset > 0 && DrawPageFunction.pageData.lockOnset <= i)
			{
				UISprite lock_target = element.transform.Find("Background").GetComponent<UISprite>();
				lock_target.spriteName = DrawPageFunction.pageData.lockName;
			}

			dpos_x = dpos_x + sp_x;
			if(column != 0 && (i+1) % column == 0)
			{
				dpos_x = ipos_x;
                dpos_y = dpos_y - sp_y;
			}
			item_n++;
		}

		panelTarget.baseClipRegion = new Vector4(0,0,panel_point_w,panelHeight);

		// Page dots are added only for grids with more than one page and only when isNumberPage is
		// false. PageNumber is given the page stride panel_w.
		if(pagecount > 1 && !DrawPageFunction.pageData.isNumberPage)
		{
			((GameObject)panelTarget.gameObject).AddComponent<PageNumber>();
			PageNumber function =((GameObject)panelTarget.gameObject).GetComponent<PageNumber>();
            
			function.StartSetElement(pagecount,DrawPageFunction.pageData.normal,DrawPageFunction.pageData.currentPage,transform,(int)panel_w);
		}
	}

    
    /// <summary>
    /// 设置子元素的公共赖子
    /// </summary>
    /// <param name="root"></param>
    /// <param name="spritename"></param>
	public void SetElementAlignmentItem(Transform root,string spritename)
    {

        // Shows the background sprite at its native size and places the other children relative to
        // that size. Each Find result is used directly, so every named child must exist.
        Transform back = root.Find("Background");
        UISprite item_Bg = back.GetComponent<UISprite>();
        item_Bg.spriteName = spritename;
        item_Bg.MakePixelPerfect();

        float w = item_Bg.width;
        float h = item_Bg.height;


        back = root.Find("Bottom_name");
        back.localPosition = new Vector3(0, -(h / 2 + 5), 0);

        back = root.Find("Bottom_Level");
        back.localPosition = new Vector3(w / 2 - 10, -h / 2 + 15, 0);

        back = root.Find("TopLeft_Number");
        back.localPosition = new Vector3(-w / 2 + 8, h / 2 - 8, 0);

        back = root.Find("Top_LabelTime");
        back.localPosition = new Vector3(15, h / 2 + 5, 0);
        ;

        back = root.Find("TopLeft_Sprite");
        back.localPosition = new Vector3(-(w / 2 - 8), h / 2 - 6, 0);
        // The exact position (-34, 36) comes from an 84 by 84 background.
        if (back.localPosition.x == -34 && back.localPosition.y == 36)
        {
            back.localPosition = new Vector3(-16, 37, 0);
        }

        BoxCollider coll = root.GetComponent<BoxCollider>();
        // When the width is below 100, both sides of the collider become 100. A 60 by 80
        // background gets a 100 by 100 box.
        if (w < 100)
        {
            w = 100;
            h = 100;
        }
        coll.size = new Vector3(w, h, 2);
		coll.center = new Vector3(coll.center.x, coll.center.y, -5);
    }
   
    /// <summary>
    /// 还原格子背景
    /// </summary>
    /// <param name="root"></param>
    /// <param name="bgname"></param>

    public void ReductionGride(Transform root,string bgname)
    {
        // Only the first UITexture found is cleared, and the root itself is searched too. Every
        // direct child except the one with that texture's name is hidden. Each child's Background
        // is set to bgname.
        UITexture ture = root.GetComponentInChildren<UITexture>();
        if (ture != null)
        {
            ture.mainTexture = null;
        }

        for(int i = 0; i < root.childCount; i++)
        {
            if(ture == null || root.GetChild(i).name != ture.name)
            {
                root.GetChild(i).gameObject.SetActive(false);
            }
            function.PathChangeSprite(root.GetChild(i), "Background", bgname);   
        }
    }


	/// <summary>
	/// 纯计算
	/// </summary>
	public void UpdateElement(int totalcount,Transform target,int count,int nownumber,string bgname)
	{

		
		// Only page-start indices are visited. The first page found is cleared from slot nownumber
		// on and later pages from slot 0. With totalcount 20, count 10 and nownumber 3, Page_0
		// slots 3 to 9 and Page_1 slots 0 to 9 are cleared.
		for(int i = 0; i < totalcount; i++)
		{
			if(i % count == 0)
			{
				Transform grid = target.transform.Find("PagesPanel/OnChild/Page_" + i / count + "/Grid");
				if(grid != null)
				{
					UpdateItem(count,nownumber,grid,bgname);
				    nownumber = 0;
				}
			}			
		}
	}
	/// <summary>
	/// Each slot from item_number up to item_(itemnum-1) must exist and hold a UITexture. Its
	/// texture is dropped, its background is reset, and its other sprites and labels are emptied
	/// and hidden. GetComponentsInChildren with no arguments skips inactive objects, so children
	/// that are already hidden are left alone.
	/// </summary>
	public void UpdateItem(int itemnum,int number, Transform target,string bgname)
	{		
		for(int j = number; j < itemnum; j++)
		{
			Transform element = target.Find("item_" + j);
			
			UITexture tf = element.GetComponentInChildren<UITexture>();
			tf.mainTexture = null;
			tf.name = "Texture";
			function.PathChangeSprite(element, "Background", bgname);
			
			UISprite[] allsprite = element.GetComponentsInChildren<UISprite>();
			if(allsprite != null)
			{
				for(int s = 0; s < allsprite.Length; s++)
				{
					if(allsprite[s].name != "Background")
					{
						function.ChangeSprite(allsprite[s].transform,null);
						allsprite[s].gameObject.SetActive(false);
					}
				}
			}
			
			UILabel[] alllabel = element.GetComponentsInChildren<UILabel>();
			if(alllabel != null)
			{
				for(int l = 0; l  < alllabel.Length; l++)
				{
					function.ChangeLabelText(alllabel[l].transform,null);
					alllabel[l].gameObject.SetActive(false);
				}
			}
		}
	}

}
