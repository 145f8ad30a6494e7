using UnityEngine;

/// <summary>
/// TFA udio管理器.
/// </summary>
public class TFAudioManager  {
	
	/// <summary>
	/// The is open sound.是否打开音效.
	/// </summary>
	public static bool isOpenSound=false;
	
	
	/// <summary>
	/// Plaies the one shot.
	/// </summary>
	/// <param name='target'>
	/// Target.
	/// </param>
	/// <param name='aclip'>
	/// Aclip.
	/// </param>
	public static void PlayOneShot(GameObject target,AudioClip aclip){
		if(isOpenSound){
			AudioSource audiosource=target.GetComponent<AudioSource>();
			if(null==audiosource){
				audiosource=target.AddComponent<AudioSource>();
			}
			if(null!=aclip){
				target.audio.PlayOneShot(aclip);
			}
		}
	}
}
