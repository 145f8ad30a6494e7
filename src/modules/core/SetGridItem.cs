/*
 * Lays out a paged column of items in a clipped NGUI panel: Awake finds the panel and Gird
 * container and sizes the clip region, then FindPrefad loads the prefab and builds the pages.
 */
using UnityEngine;

/// <summary>
/// 网格生成物体
/// 提供物体生成
/// </summary>
public class SetGridItem : MonoBehaviour 
{
	private TWFunctionClass functionClass;

	private UIPanel panelTarget;
	private GameObject pfbTarget; // 预设物体
	private Transform Gird;
	void Awake()
	{
		functionClass = new TWFunctionClass ();
		Gird = transform.Find ("ClipPanel/Gird");
		panelTarget = transform.Find("ClipPanel").GetComponent<UIPanel>();
		//设置页区域大小
		panelTarget.baseClipRegion = DrawPageFunction.pageData.panelSize;
	}
	
	//加载路径预设
	public void FindPrefad(string path)
	{
		
		pfbTarget = Resources.Load(path) as GameObject;
		//生成页网格
		HorizontalPage (DrawPageFunction.pageData.column,DrawPageFunction.pageData.pageLine,DrawPageFunction.pageData.totalCount);
	}

	private void HorizontalPage(int column,int pageline,int gridcount)
	{
		panelTarget.clipping = UIDrawCall.Clipping.SoftClip;
		
		Transform pagetamp = null;
		
		// Items are added from this hidden template; without a Background child the layout returns
		// before any page is built.
		GameObject objs = functionClass.AddObjReturn(transform,pfbTarget,Vector3.zero,"itemnull");
		objs.SetActive(false);

		Transform trans = objs.transform.Find ("Background");
		if(trans == null)
		{
			return ;
		}
		UISprite sprites = trans.GetComponent<UISprite>();
		
		float height = 0;
		// Integer division: pageline 6 and column 3 give 2, so items start near the panel top;
		// otherwise they start at y 0.
		if (pageline / column > 1)
		{
			height = panelTarget.baseClipRegion.y/2 - sprites.height / 2 - 8 ;
		}
		
		float position_y = 0;
		int gridnumber = 0;
		
		for(int i = 0 ;i < gridcount ; i++)
		{
			// Each pageline items open a new page, e.g. pageline 4 and 10 items give pages holding
			// 4, 4 and 2 items.
			if(i % pageline == 0)
			{
				pagetamp = new GameObject ( "Page_" + i / pageline).transform;
				pagetamp.parent = Gird;
				
				pagetamp.localScale = Vector3.one;
				pagetamp.localPosition = Vector3.zero;
				
				pagetamp.gameObject.layer = LayerMask.NameToLayer("UI");	//相机加载层	判断点击触发范围
				
				position_y = height;
				gridnumber = 0;
			}

			Vector3 position = new Vector3(0f, position_y, 0f);

			functionClass.AddObjReturn(pagetamp,objs,position,"item_"+gridnumber);
			
			if(sprites.height < 100)
			{
				position_y -= sprites.height + 10;
			}
			else
			{
				position_y -= sprites.height + 30;
			}
			gridnumber++;
		}
		// Moves the stored x and y into the size fields, with the clip centered at zero.
		panelTarget.baseClipRegion = new Vector4 (0, 0, panelTarget.baseClipRegion.x, panelTarget.baseClipRegion.y);
	}
}
