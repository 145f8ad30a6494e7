/*
 * Self-removing popup: its GameObject is destroyed 1.5 seconds after Start, and SetLabelText
 * writes to the child label named LabelText.
 */
using UnityEngine;

public class DestroyWindow : MonoBehaviour {

	void Start () {

		Destroy (gameObject,1.5f);

	}

	/// <summary>
	/// 设置提示消息
	/// </summary>
	/// <param name="text">Text.</param>
	public	void  SetLabelText(string text)
	{
		UILabel words=transform.Find("LabelText").GetComponent<UILabel>();

		words.text=text;
		
		
	}

	
}
