/*
 * Plays one randomly chosen clip from audioClips once when started.
 */
using UnityEngine;

public class TFPlayAudio : TFDestroySelf {
	public AudioClip[] audioClips;
	private int audioId;
	
	void Start () {
		audioId = Random.Range(0,audioClips.Length);
		TFAudioManager.PlayOneShot(gameObject,audioClips[audioId]);
	}
}
