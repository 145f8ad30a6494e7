/*
 * Shows an info text and a feedback box, and posts the typed content to the server at most once
 * per 300 seconds of game time.
 */
using UnityEngine;
using System.Collections.Generic;

public class TFStrategyItem5 : TFDestroySelf
{
    public UILabel textlabel;
    public UIInput label;

    /// <summary>
    /// The field is static, so the cooldown is shared by every instance and survives the panel
    /// being closed and reopened.
    /// </summary>
    private static float comitTime = 0;

	// Use this for initialization
	void Start () {
        textlabel.text = TFGameManager.instance.mtfGameXmlData.text2;
	}
	
	public void ClickButton() {
        if (label.value == string.Empty)
            TFTipPanelManager.GetInstance().OpenSmallTipPanel("请输入内容后再提交");
        else  if(Time.time - comitTime > 0)
        {
            // comitTime holds when the next submission is allowed. Submitting at Time.time 50 sets
            // it to 350, and the difference stays positive only after 350. The cooldown starts as
            // soon as the request is sent.
            SubmitQuestion();
            comitTime = Time.time + 300f; 
        }
        else
            TFTipPanelManager.GetInstance().OpenSmallTipPanel("提交过于频繁,请过会再来吧");
    }

    private void SubmitQuestion()
    {
        Dictionary<string, string> dc = new Dictionary<string, string>();
        dc.Add("content", label.value);

        // The input box is cleared only when the server reports success.
        TFNetWorkManager.instance.ResultSuccessEvent = () =>
        {
            TFTipPanelManager.GetInstance().OpenSmallTipPanel("感谢您的建议,已提交成功");
            label.value = string.Empty;
        };

        StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.backUrl, dc));
    }
}
