/*
 * Lazily created singleton that spawns guide markers under a parent. It makes either a highlight
 * effect or a tip window. For the tip, it sets the text, widens the label, background and collider
 * for long text, then slides the window with a tween. Both prefabs are loaded from Resources on
 * first use and cached, and spawning and label text go through one shared TWFunctionClass helper.
 */
using UnityEngine;

public class GuideFunction {
	
	private static GuideFunction instance;
	/// <summary>
	/// Overwritten by each GuideTargetTilt call, so it refers only to the most recently spawned
	/// tip.
	/// </summary>
	public GameObject GuideWindow;
	
	private GameObject guidePrefab;
	private GameObject guideTiltPrefab;
	private TWFunctionClass functionCalss;
	
	private GuideFunction() {
		functionCalss=new TWFunctionClass();
	}
	
	public static GuideFunction Instance {
		get{ 
			if(instance==null) {
				instance=new GuideFunction ();
			}	
			return instance;
		}
		
	}
	//导航光圈
	public GameObject GuideTarget(Transform parent,Vector3 vect3,string text) {
		if(guidePrefab==null) {
    		guidePrefab = Resources.Load("XX_UI/Public_ui/guideEffect") as GameObject;
		}
		GameObject obj = functionCalss.AddObjReturn(parent,guidePrefab,vect3,"Effect");
		return obj;
	}
	//导航提示
	public void GuideTargetTilt(Transform parent,Vector3 vect3,string text) {
		if(guideTiltPrefab==null) {
    		guideTiltPrefab = Resources.Load("XX_UI/Public_ui/guideTilt") as GameObject;
		}
		GuideWindow = functionCalss.AddObjReturn(parent, guideTiltPrefab, vect3,"GuideTilt");
		SetGuideElement(GuideWindow,text);
    }
	//主城按钮的导航提示
	public void SetGuideElement(GameObject obj,string text) {
		Transform child = obj.transform.Find("Label");
		functionCalss.ChangeLabelText(child.transform,text);
		// Up to four characters fit the prefab sizes; a 7-character text widens the label by
		// 3*22=66 and the background by 3*20=60.
		if(text.Length>4) {
			if(child!=null) {
				UILabel label = child.gameObject.GetComponent<UILabel>();
				label.width += (text.Length - 4)*22;
			}
			child = obj.transform.Find("BackGround");
			if(child!=null) {
				UISprite sprite = child.gameObject.GetComponent<UISprite>();
				sprite.width += (text.Length - 4)*20;
				BoxCollider collider = obj.GetComponent<BoxCollider>();
				if(collider!=null && sprite!=null) {
					collider.size=new Vector3(sprite.width,sprite.height,0);
				}
			}
		}
		SetTweenPosition(obj);
	}
	public void SetTweenPosition(GameObject obj) {
		TweenPosition tween = obj.GetComponent<TweenPosition>();
		Vector3 to = obj.transform.localPosition;
		tween.to = new Vector3(to.x-10,to.y,0);
		tween.from = to;
		tween.PlayForward();
	}
}
