/*
 * Closes the popup it sits on when a left click lands outside a width-by-height box centred on its
 * transform, with both positions divided by TFMainMenuPanel's scale.
 */
using UnityEngine;

public class TFPKHeroInfoPanel : MonoBehaviour
{
	public float width;
	public float height;

	float x;
	float y;

	void Start ()
	{
		x = width * 0.5f;
		y = height * 0.5f;
	}

	//点击弹窗外部则关闭这个面板
	void Update ()
	{
		if (Input.GetMouseButtonDown (0)) {
			Vector3 pos1 = transform.position / TFMainMenuPanel.instance.scale;

			Vector3 clickwordpos = UICamera.currentCamera.ScreenToWorldPoint (Input.mousePosition) / TFMainMenuPanel.instance.scale;
			Vector3 newpos = clickwordpos - pos1;

			// With width 200, any x offset between -100 and 100, with y inside the matching range,
			// keeps the panel open.
			if (newpos.x > -x && newpos.x < x && newpos.y > -y && newpos.y < y) {
				return;
			}
			Destroy (gameObject);
		}
	}
}
