/*
 * Moves a marker along the bar each frame in proportion to the slider value, and shows that value
 * as a percentage when asked.
 */
using UnityEngine;

public class TFProgressBarSpot : MonoBehaviour {
	public UILabel PerLabel;
	public Transform Spot;
	public UISlider ProgressBar;
	public int lenght;
	private float curPer;
	// Update is called once per frame
	void Update () {
		Spot.localPosition = new Vector3(ProgressBar.value * lenght,0f,0f);
	}

	public void UpdatePer(){
		// Rounds to two decimals through formatting, e.g. 0.456 becomes 46.
		curPer = float.Parse(ProgressBar.value.ToString("f2")) * 100;
		PerLabel.text = curPer + "%";
	}
}
