/*
 * On start, plays skillAudio through TFAudioManager and starts a coroutine that switches the
 * "bg/2" child on and off every 0.2 seconds without end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TFPkSkillAnimation : TFDestroySelf {
	[SerializeField]
	private AudioClip skillAudio;
	// Use this for initialization
	void Start () {
		StartCoroutine(ChangeGameObject());
		
		TFAudioManager.PlayOneShot(gameObject,skillAudio);
	}
	
	IEnumerator ChangeGameObject(){
		GameObject target=transform.Find("bg/2").gameObject;
		bool isshow=true;
		while(true){
			yield return new WaitForSeconds(0.2f);
			isshow=!isshow;
			target.SetActive(isshow);
		}
	}
}
