/*
 * Each frame the left mouse button is held, this object's local position follows
 * TFSkillManager.clickPos.
 */
using UnityEngine;

public class TFSkillHitArea : MonoBehaviour {
    private Transform self;

	void Start () {
        self = transform;
	}
	
	void Update () {
        if (Input.GetMouseButton (0)) {
            self.localPosition = TFSkillManager.clickPos;
        }
	}
}
