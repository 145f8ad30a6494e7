/*
 * Destroys its own GameObject when it receives a click.
 */
using UnityEngine;

public class GuidePerform : MonoBehaviour {
	void OnClick() {
		Destroy(gameObject);
	}
}
