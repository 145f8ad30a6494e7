/*
 * Sizes a background sprite once, at Start, so that it wraps a label plus offset. The label's
 * width is handled according to autoType: it is set to labelWidth, shrunk to its estimated text
 * width, or left alone.
 */
using UnityEngine;

public class TFAutoSpriteSize : MonoBehaviour
{

	//自适应类型
	public AutoType autoType = AutoType.BaseWidth;
	public int labelWidth = 0;
	//label到框框的偏移，变宽 或者 变窄
	public Vector2 offset = new Vector2();

	public UILabel label;
	public UISprite sprite;

	public enum AutoType
	 {
		BaseWidth,
		AutoWidth,
		BaseHeight
	}


	void Start()
	{

		if (autoType != AutoType.BaseHeight)
		{
			label.width = labelWidth;
		}
		int lblHeight;
		if (autoType == AutoType.BaseWidth)
		{
			lblHeight = label.height;
			sprite.SetDimensions(label.width + (int)offset.x, lblHeight + (int)offset.y);
		}

		else if (autoType == AutoType.AutoWidth)
		{
			// The text width is estimated as character count times font size. For example, 5
			// characters at size 20 gives 100, which is used only if it is narrower than
			// labelWidth.
			int tempwidth = label.text.Length * label.fontSize;
			if (tempwidth < labelWidth)
			{
				label.width = tempwidth;
			}

			lblHeight = label.height;
			sprite.SetDimensions(label.width + (int)offset.x, lblHeight + (int)offset.y);
		}
		else if (autoType == AutoType.BaseHeight)
		{
			lblHeight = label.height;
			sprite.SetDimensions(label.width + (int)offset.x, lblHeight + (int)offset.y);
		}


	}

}
