/*
 * Highlights the page-indicator sprite that matches how far this object has been dragged.
 * PagePointCorresponding must be called first to supply the spacing, the sprite base name and the
 * indicator sprites. After each left-button press and release, Update divides the local x position
 * by the spacing and rounds the result. SetPagePoint then switches the matching "page" sprite to
 * the _3 variant and every other one to _2.
 */
using UnityEngine;

public class ShowPagePoint : MonoBehaviour {


	UISprite[] pageNumberAllSprite;
	
    private float intervalPage;

	string spriteName;
	
	Transform spriteTarget;

	bool isMouseUp = false;

     TWFunctionClass functionClass;

	void Awake()
	{
		functionClass = new TWFunctionClass ();
	}




	public void PagePointCorresponding(float interval ,string sprite,UISprite[] spriteArray)
	{
		pageNumberAllSprite = spriteArray;
		
		intervalPage = interval;
		
		spriteName = sprite;
		
	}
	
	
        
	
	 void Update()
    {

        if (Input.GetMouseButtonDown(0))//按下开关
        {
            isMouseUp = true;
        }

        if (isMouseUp && Input.GetMouseButtonUp(0))
        {
            // For example, an x of -640 with an interval of 320 gives -2, which SetPagePoint turns
            // into 2, so page2 is highlighted.
            int point = Mathf.RoundToInt(this.transform.localPosition.x / intervalPage);
            SetPagePoint(point);
            //生成页码

            isMouseUp = false;
        }
    }


    
	
	
	void SetPagePoint(int point)
	{
		if (pageNumberAllSprite == null)
			return;
		
		if (point < 0)//负数转正
		{
			point*= -1;
		}
		
		
		for (int i = 0; i <  pageNumberAllSprite.Length; i ++)
		{
			if (pageNumberAllSprite[i].name == "page" + point.ToString())
			{
				functionClass.ChangeSprite(pageNumberAllSprite[i],spriteName + "_3");
			}
			else
			{
				functionClass.ChangeSprite(pageNumberAllSprite[i],spriteName + "_2");
			}
		}
	}
	
}
