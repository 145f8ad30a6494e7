/*
 * Relays clicks to the main scene handler, passing the configured event and this object.
 */
using UnityEngine;

public class MainBtnEventFunction : MonoBehaviour
{
	public MainBtnEvent btnEvent;

	private void OnClick()
	{
		MainSceneOperation.Instance.BtnEvent(btnEvent, base.gameObject);
	}
}
