/*
 * Flips a two-sided object on each accepted button press. The helper tweens rotation between
 * (0,180,0) and (0,0,0) over 0.4 s, the active child face swaps at 0.2 s, and the TweenRotation
 * component is removed 0.3 s after that. isStart blocks presses for 0.6 s so flips don't overlap,
 * while isRotate alternates the direction. The static field holds the most recently awakened
 * instance.
 */
using UnityEngine;
using System.Collections;


public class ChangeImageDepth : MonoBehaviour {
	
	private GameObject positiveTage;
	private GameObject reverseTage;
    private TweenRotation rotation;
    private TWFunctionClass function;
	public bool isRotate;
    private bool isStart = true;
	private int btnNumber;// 按钮的计数器，防止未点击情况下进行设置
	
	public static ChangeImageDepth instance;
	
	void Awake() {
		instance = this;
	}
	
	void Start () {
		btnNumber = 0;
        function=new TWFunctionClass();
        positiveTage = transform.Find("positiveTage").gameObject;
        reverseTage = transform.Find("reverseTage").gameObject;
	}
	
	public void ButtonRotation() {
		btnNumber++;
		if(isStart) {
			// When isRotate is true the flip ends showing positiveTage, otherwise reverseTage.
			if(isRotate) {
				ChangeRotate(0.2f,true);
		   		isRotate = false;
			}else {
				ChangeRotate(0.2f,false);
		   		isRotate = true;
			}
			isStart = false;
			StartCoroutine(WaitRotate());
		}
    }
	IEnumerator WaitRotate() {
		yield return new WaitForSeconds(0.6f);
		isStart = true;
	}
	
	void ChangeRotate(float timee,bool result) {
		if(result) {
            function.AddTweenRotation(gameObject, new Vector3(0, 180, 0),new Vector3(0,0,0), 0.4f);
		}else {
			function.AddTweenRotation(gameObject, new Vector3(0, 0, 0), new Vector3(0, 180, 0), 0.4f);
		}
		StartCoroutine(WaitRotation(0.2f,result));
	}

    void destroyRotate() {
        rotation=gameObject.GetComponent<TweenRotation>();
        if(rotation!=null) {
            Destroy(rotation);
        }
    }
    IEnumerator WaitRotation(float timee,bool isPositive) {
        yield return new WaitForSeconds(timee);
        if (isPositive) {
            ChangeSprite(true);
        } else {
            ChangeSprite(false);
        }
        yield return new WaitForSeconds(timee + 0.1f );
        destroyRotate();
    }
	//重置状态，防止显示不正确
	public void RestoreRotation() {
		// Skipped until a press has been counted, so an unflipped object keeps its initial
		// rotation and faces.
		if(btnNumber>0) {
			isRotate = false;
			transform.localEulerAngles = new Vector3(0,0,0);
			ChangeSprite(true);
		}
	}

	void ChangeSprite(bool result) {
		positiveTage.SetActive(result);
		reverseTage.SetActive(!result);
	}
	
	void OnDestroy() {
		instance = null;
	}
}
