/*
 * CreatePageItem's static count and prefab carry the item list into OtherPagePanel, which lays the
 * items out in Awake as pages on a grid. It adds page-number buttons when there is more than one
 * page. The layout values are public fields set on the component.
 */
using UnityEngine;
public class CreatePageItem {
    public static int totalCount;
    public static GameObject prefabItem;
}
public class OtherPagePanel : MonoBehaviour {
    /*function*/
    TWFunctionClass functionClass;
    Transform gridParent;
    //用tiaoshi
    public int startPosX;
    public int startPosY;
    public int intervalX;
    public int intervalY;
    public int pageCount;
    public int lineCount;
    public Vector2 clip;
	// Use this for initialization
	void Awake () {
        functionClass = new TWFunctionClass();
        gridParent = transform.Find("Panel/ClipPanel/Gird");
        HorizontalPage();
	}
    
    private void HorizontalPage() {  
        int itemtX = 0;
        int itemtY = 0;
        Vector3 itemPosition = Vector3.zero;
        int currCount = 0;
        GameObject pageClone = null;
        int num = 0;
        for (int i = 0; i < CreatePageItem.totalCount; i++) {
            // Every pageCount items, a new page opens, offset by clip.x per page, and row and slot
            // naming restart; otherwise every lineCount items start a new row intervalY lower,
            // counted on the overall index.
            if (i % pageCount == 0) {
                pageClone = functionClass.NewPageTarget(i / pageCount, clip.x * i / pageCount, clip.x, clip.y, gridParent);
                num = 0;
                itemtY = startPosY;
                currCount = 0;
            }
            else {
                if (lineCount > 0) {
                    if (i != 0 && i % lineCount == 0) {
                        itemtY -= intervalY;
                        currCount = 0;
                    }
                }
            }
            itemtX = startPosX + intervalX * currCount;        
            itemPosition = new Vector3(itemtX, itemtY, 0);
            functionClass.AddObj(pageClone.transform, CreatePageItem.prefabItem, itemPosition, "item_" + num);
            currCount++;
            num++;
        }
        // The page count rounds up, so 23 items at 10 per page give 2 pages plus 1 for the
        // remainder, 3 in all.
        int totalButton = CreatePageItem.totalCount / pageCount;
        if (CreatePageItem.totalCount % pageCount != 0) {
            totalButton += 1;
        }
        if (totalButton > 1) {
            // Page-number buttons are added only when the shared page data is not already in
            // number-page mode.
            if (!DrawPageFunction.pageData.isNumberPage) {
                Transform temp = transform.Find("Panel/ClipPanel");
                temp.gameObject.AddComponent<PageNumber>();
                PageNumber pageScript = temp.gameObject.GetComponent<PageNumber>();
                pageScript.StartSetElement(totalButton, 
                    "public_2",
                    "public_3", 
                    transform, (int)clip.x);
            }          
        }
    }  
}
