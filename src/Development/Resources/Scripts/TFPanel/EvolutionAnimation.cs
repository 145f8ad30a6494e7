/*
 * Plays a timed card evolution effect. When the main scene reports a load, it caches its child
 * objects, shows the current card texture and starts a once-per-second counter in Update. That
 * counter reveals the flash and points, swaps in the next card's texture, spawns an effect and
 * finally closes the parent window.
 */
using UnityEngine;

public class EvolutionAnimation : MonoBehaviour {

	TWFunctionClass functionClass;
	GameObject baiTarget;
	TweenAlpha alpah;
	GameObject lightTarget;
	GameObject pointsTarget;
	GameObject animPrefab;
	float timee;
	int number;
	Transform panelTarget;
	public int nextIconId;
	public int cardId;
	bool isStart;

	void Awake () {
		MainSceneOperation.LoadEventHandl += LoadSucceed;

		functionClass=new TWFunctionClass ();
	}
	
	/// <summary>
	/// Unsubscribes first so this runs for one load event only. isStart is set only here, so Update
	/// does nothing until a load has arrived.
	/// </summary>
	void LoadSucceed(GameObject obj){
		MainSceneOperation.LoadEventHandl -= LoadSucceed;
		panelTarget=transform.Find ("Panel");
		baiTarget=transform.Find ("Panel/Bai").gameObject;
		alpah=baiTarget.GetComponent<TweenAlpha>();
		lightTarget=transform.Find ("Panel/Light").gameObject;
		pointsTarget=transform.Find ("Panel/Points").gameObject;
		animPrefab=Resources.Load ("XX_UI/UIEffect/Evolution/Anim")as GameObject;
		
		Transform _cardTarget=transform.Find ("Panel/Card");
		LoadTexture.GetInsatnce.FindBundleTexture (cardId,TextureType.HeroCard,_cardTarget);
		gameObject.SetActive (true);
		isStart = true;

		Transform BgtTransform = transform.Find("Bg");
		UITexture BgTexture = BgtTransform.gameObject.GetComponent<UITexture>();
		BgTexture.SetAnchor(BgtTransform.transform.root);
	}




	void Update () {
	
		if (isStart) {
			// timee starts at 0, so the first tick comes once Time.time reaches 1 second.
			if (Time.time-timee>=1f) {				
				number++;
				// This fires at counts 12, 15, 18 and 21. The return skips the timee reset, so the
				// count after each one follows on the very next frame. At 21 the window closes.
				if (number>=10&&number%3==0) {
					Destroy (pointsTarget);
					if(number>=20){
						functionClass.CloseWindow (transform.parent.gameObject);
					}
					return;
				}
				switch (number) {
				case 1:baiTarget.SetActive(true);alpah.PlayForward();lightTarget.SetActive(true);break;
				case 2:pointsTarget.SetActive(true);
					Transform _cardTarget=transform.Find ("Panel/Card");
					LoadTexture.GetInsatnce.FindBundleTexture (nextIconId,TextureType.HeroCard,_cardTarget);
					break;
				case 6:alpah.PlayReverse ();break;
				case 7:functionClass.AddObjReturn (panelTarget, animPrefab, new Vector3 (0, 25, 0), "Anim");break;
				}
				timee=Time.time;
			}			
		}
	}

	public void EventBtnMessage(){
		UIEventTrigger _eve=UIEventTrigger.current;
		switch (_eve.name) {
		case "BoxCollider":functionClass.CloseWindow (transform.parent.gameObject);break;
		}
	}
}
