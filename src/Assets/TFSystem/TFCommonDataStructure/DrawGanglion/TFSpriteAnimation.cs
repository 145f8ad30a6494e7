/*
 * Highlights the child UISprite components one at a time, moving every 0.3 seconds: Update times
 * each step and PointChange gives the current index one sprite name and every other sprite
 * another.
 */
using UnityEngine;

public class TFSpriteAnimation : MonoBehaviour {

    UISprite[] sprite_List;
    float timee;
    float nextTime;
    int number;

	void Start () 
    {
        // Collected once at Start, so children added later are never cycled.
        sprite_List = gameObject.GetComponentsInChildren<UISprite>();
        nextTime = 0.3f;
        timee = Time.time;
	}
	
	// Update is called once per frame
	void Update () 
    {
	    if(Time.time - timee >= nextTime)
	    {
	        timee = Time.time;
            PointChange(number);
            number ++;
	        // Wraps the index, e.g. with three sprites the order is 0, 1, 2, 0.
	        if(number >= sprite_List.Length)
	        {
	            number = 0;
	        }
        }
	}
    void PointChange(int number)
    {
        for (int i = 0; i < sprite_List.Length;i++ )
        {
            if(number == i)
            {
                sprite_List[i].spriteName = "Xpoint2";
            }
            else
            {
                sprite_List[i].spriteName = "Xpouint1";
            }
            sprite_List[i].MakePixelPerfect();
        }
    }

}
