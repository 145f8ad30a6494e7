/*
 * On-screen frame-rate readout. Each frame, Update adds timeScale/deltaTime to a running sum and
 * counts the frame, and both restart every 0.5 seconds. OnGUI draws their mean in red; for
 * example, 0.02-second frames at timeScale 1 give 50.
 */
using UnityEngine;

/// <summary>
/// TFD F PS.
/// 帧率检测
/// </summary>
public class TFFPS : MonoBehaviour {
	
	float updateInterval=0.5f;
	private float accum=0;
	private float frames=0;
	private float timeleft;
	
	void Start(){
		timeleft=updateInterval;
	}
	
	void Update(){
		timeleft-=Time.deltaTime;
		accum+=Time.timeScale/Time.deltaTime;
		frames++;
		
		if(timeleft<=0.0){
			timeleft=updateInterval;
			accum=0.0f;
			frames=0.0f;
		}
	}
	
	void OnGUI(){
		GUI.color=Color.red;
		string str="FPS:"+(accum/frames).ToString("f2");
		GUILayout.Label(str,GUILayout.Width(200),GUILayout.Height(100));
	}
}
