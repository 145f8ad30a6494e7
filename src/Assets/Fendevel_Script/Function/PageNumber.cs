/*
 * Drives a row of page-indicator dots for a horizontally dragged page container. StartSetElement
 * clones a template dot once per page and highlights page 0. After that, 0.2 seconds after a mouse
 * release or a StartMove call, Update derives the current page from the container's x position and
 * highlights that dot.
 */
using UnityEngine;

public class PageNumber : MonoBehaviour {

	private bool isMouseUp;
	private Transform circleParent;
	private UISprite sprite;
	private float timee;
	private float nextTimee;
	private TWFunctionClass functionClass;
	private UISprite [] pageNumberAllSprite;
	private string normal;
	private string currentPage;
	private int intervalWidth;

	/// <summary>
	/// 初始化翻页器
	/// </summary>
	/// <param name="count">Count.</param>
	/// <param name="formal">Formal.</param>
	/// <param name="currpage">Currpage.</param>
	/// <param name="parent">Parent.</param>
	/// <param name="interval">Interval.</param>
	public void StartSetElement(int count,string formal,string currpage,Transform parent,int interval)
	{
		// The template dot must sit at pageNumber/Sprite under parent. Clones are added beside it.
		circleParent=parent.Find("pageNumber/Sprite");
		sprite=circleParent.GetComponent<UISprite>();
		functionClass=new TWFunctionClass();
		nextTimee=0.2f;
		intervalWidth=interval;
		currentPage=currpage;
		normal=formal;
		SetCircleCount(count);
		SetPagePoint (0);

	}
	
	/// <summary>
	/// 鼠标是否抬起
	/// </summary>
	public void StartMove()
	{
		isMouseUp=true;
		timee=Time.time;
	}

	private void Update () {

		if (Input.GetMouseButtonUp (0)) {
			isMouseUp=true;
			timee=Time.time;

		}
		if(isMouseUp)
		{ 
			if( Time.time-timee>=nextTimee)
			{
				// The page is position over page width, rounded: x = -1280 with an interval of 640
				// gives -2, which is shown as page2.
				int number=Mathf.RoundToInt(transform.localPosition.x/intervalWidth);

				SetPagePoint(number);
				isMouseUp=false;
				timee=Time.time;

			} 	
		   
		}

	}
	/// <summary>
	/// 设置翻页器
	/// </summary>
	/// <param name="point">Point.</param>
 void SetPagePoint(int point)
	{
		// Dragging left gives a negative x, so the sign is dropped.
		if(point<0)
		{
			point=point*-1;
		}
		for(int i=0;i<pageNumberAllSprite.Length;i++)
		{
			
			// Dots are matched by name. Any sprite not named pageN gets the normal sprite.
			if(pageNumberAllSprite[i].name=="page"+point.ToString())
			{
				functionClass.ChangeSprite(pageNumberAllSprite[i],currentPage);
			}
			else
			{
				functionClass.ChangeSprite(pageNumberAllSprite[i],normal);
			}
			
			
		}
		
	}

	/// <summary>
	/// 设置翻页数量
	/// </summary>
	/// <param name="count">Count.</param>
	void SetCircleCount(int count)
	{

		// Centres the dots 20 units apart: a count of 3 gives x values of -20, 0 and 20.
		int startWidth=(count-1)*-10;
		
		for(int i=0;i<count ;i++)
		{
			
			functionClass.AddObjReturn(circleParent.parent,sprite.gameObject,new Vector3(startWidth+20*i,0,0),"page"+i);
			

		}
		// Collected after cloning, so the array holds the new dots along with any other UISprite
		// under the same parent.
		pageNumberAllSprite=circleParent.parent.GetComponentsInChildren<UISprite>();
		
		
		
	}

}
