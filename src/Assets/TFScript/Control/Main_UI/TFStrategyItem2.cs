/*
 * Checks a password-change form and, once every check passes, posts the account name, old password
 * and new password to the server. ClickSureModify runs ModifyPassword, whose chain of checks stops
 * at the first failure and opens a tip panel about it. Only a form that passes every check reaches
 * SendDataToServer. That method points the network manager's shared success and fail callbacks at
 * this panel, so the server's answer either closes the form or reports a wrong old password.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class TFStrategyItem2 : TFDestroySelf
{
    public UIInput InputName;
    public UIInput InputOldPassword;
    public UIInput InputNewPassword;
    public UIInput InputSure;

    public void ClickSureModify()
    {
        ModifyPassword();
    }

    #region 修改密码

    /// <summary>
    /// 修改密码
    /// </summary>
    private void ModifyPassword()
    {
        // These hint lines are shown under the error title: content1 gives the account rules and
        // content2 the password rules.
        string content1 = "帐号是由字母，数字，下划线，和@符号组成";
        string content2 = "密码只能由字母，数字，下划线组成，且长度在4-18位之间";

        // Checks run in this order and only the first failing one is reported. For example, an
        // empty name combined with mismatched passwords shows only the empty-name tip.
        if (InputName.value == string.Empty)
        {
            string str = "帐号不能为空,请重新输入!";
            TFTipPanelManager.GetInstance().OpenTipPanel(1, str, content1, null);
        }

        else if (InputOldPassword.value == string.Empty)
        {
            string str = "原密码不能为空，请重新输入!";
            TFTipPanelManager.GetInstance().OpenTipPanel(1, str, content2, null);
        }

        else if (InputNewPassword.value == string.Empty)
        {
            string str = "新密码不能为空，请重新输入!";
            TFTipPanelManager.GetInstance().OpenTipPanel(1, str, content2, null);
        }

        else if (InputNewPassword.value != InputSure.value)
        {
            // This check is reached only when all three fields are filled. It runs before the
            // length and character checks, so a short pair that does not match reports the
            // mismatch first.
            string str = "两次密码不一致，请重新输入!";
            TFTipPanelManager.GetInstance().OpenTipPanel(1, str, content2, null);
        }

        else if (InputName.value.Length < 4)
        {
            // A minimum of 4 characters is enforced only for the account and the new password; the
            // old password only has to be non-empty.
            string str = "帐号长度不足4位，请重新输入!";
            string newcontent = "帐号是由字母，数字，下划线，和@符号组成，且长度在4-18位之间";
            TFTipPanelManager.GetInstance().OpenTipPanel(1, str, newcontent, null);
        }

        else if (InputNewPassword.value.Length < 4)
        {
            string str = "新密码有长度不足4位，请重新输入!";
            TFTipPanelManager.GetInstance().OpenTipPanel(1, str, content2, null);
        }

        else if (!TFRegisterPanel.IsLegalCharacters(InputName.value))
        {
            // TFRegisterPanel.IsLegalCharacters checks only the account and the new password; the
            // old password is sent as typed.
            string str = "您输入的帐号有非法字符，请重新输入!";
            TFTipPanelManager.GetInstance().OpenTipPanel(1, str, content1, null);
        }

        else if (!TFRegisterPanel.IsLegalCharacters(InputNewPassword.value))
        {
            string str = "你输入的密码有非法字符，请重新输入!";
            string newcontent = "帐号只能由字母，数字，下划线组成，长度在4-18位之间";
            TFTipPanelManager.GetInstance().OpenTipPanel(1, str, newcontent, null);
        }

        else
        {
            Debug.Log("条件满足");
            SendDataToServer();
        }
    }

    /// <summary>
    /// json数据传输到服务器
    /// </summary>
    private void SendDataToServer()
    {
        Dictionary<string, string> dc = new Dictionary<string, string>();
        dc.Add("username", InputName.value);
        dc.Add("oldPassword", InputOldPassword.value);
        dc.Add("newPassword", InputNewPassword.value);

        // The callbacks are fields on the shared network manager, so this replaces whatever
        // another panel set. They must be assigned before the coroutine starts.
        TFNetWorkManager.instance.ResultSuccessEvent = SuccessModifty;
        TFNetWorkManager.instance.ResultFailEvent = FailModify;
        StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.modiftyUrl, dc));
    }

    /// <summary>
    /// 修改成功
    /// </summary>
    private void SuccessModifty()
    {
        // On success the whole form is closed by destroying its GameObject.
        TFTipPanelManager.GetInstance().OpenSmallTipPanel("密码修改成功！");
        Destroy(gameObject);
    }

    /// <summary>
    /// 原密码错误
    /// </summary>
    private void FailModify()
    {
        // On failure the form stays open so the user can try again.
        TFTipPanelManager.GetInstance().OpenSmallTipPanel("原密码不正确！");
    }

    #endregion
}
