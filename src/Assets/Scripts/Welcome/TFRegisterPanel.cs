/*
 * Validates a registration form and posts it to the server. ClickStartRegister checks the inputs
 * in a fixed order and shows a tip for the first failure only. When every check passes,
 * SendDataToServer sets the network manager's success and fail callbacks and then starts the post.
 * The static isNormalRegister flag switches between normal registration and account binding: it
 * hides the account button and picks the success branch.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
public class TFRegisterPanel : TFDestroySelf
{
    [HideInInspector]
    public static bool isNormalRegister = true;

    public UIInput InputName;
    public UIInput InputPassword;
    public UIInput InputSure;
    public GameObject AccountButton;

    void Start() {
        if (!isNormalRegister) {
            AccountButton.SetActive(false);
        }
    }

    /// <summary>
    /// Checks stop at the first failure, in this order: empty name, empty password, mismatch with
    /// the confirm field, name shorter than 4, password shorter than 4, then illegal characters in
    /// name and then password. Example: a 3-character name with mismatched passwords reports the
    /// mismatch.
    /// </summary>
    public void ClickStartRegister() {
        string warningStr1 = "帐号只能由字母，数字，下划线，和@符号组成，建议使用常用邮箱帐号或手机号码作为帐号，方便您记忆和找回密码";
        string warningStr2 = "密码只能由字母，数字，下划线组成，且长度在4-18位之间";
        if (InputName.value == string.Empty) {
            string str = "帐号不能为空,请重新输入!";
            TFTipPanelManager.GetInstance().OpenTipPanel(1, str, warningStr1, null);
        } else if (InputPassword.value == string.Empty) {
            string str = "密码不能为空，请重新输入!";
            TFTipPanelManager.GetInstance().OpenTipPanel(1, str, warningStr2, null);
        } else if (InputPassword.value != InputSure.value) {
            string str = "两次密码不一致，请重新输入!";
            TFTipPanelManager.GetInstance().OpenTipPanel(1, str, warningStr2, null);
        } else if (InputName.value.Length < 4) {
            string str = "帐号长度不足4位，请重新输入!";
            string str2 = "帐号只能由字母，数字，下划线，和@符号组成，且长度在4-18位之间， 建议使用常用邮箱帐号或手机号码作为帐号，方便您记忆和找回密码";
            TFTipPanelManager.GetInstance().OpenTipPanel(1, str, str2, null);
        } else if (InputPassword.value.Length < 4) {
            string str = "密码有长度不足4位，请重新输入!";
            TFTipPanelManager.GetInstance().OpenTipPanel(1, str, warningStr2, null);
        } else if (!IsLegalCharacters(InputName.value)) {
            string str = "您输入的帐号有非法字符，请重新输入!";
            TFTipPanelManager.GetInstance().OpenTipPanel(1, str, warningStr1, null);
        } else if (!IsLegalCharacters(InputPassword.value)) {
            string str = "你输入的密码有非法字符，请重新输入!";
            string str2 = "帐号只能由字母，数字，下划线组成，长度在4-18位之间";
            TFTipPanelManager.GetInstance().OpenTipPanel(1, str, str2, null);
        } else {
            Debug.Log("注册条件满足");
            SendDataToServer();
        }
    }

    public void SendDataToServer() {
        Dictionary<string, string> dict = new Dictionary<string, string>() 
        {
            {"username", InputName.value},
            {"password", InputPassword.value},
            {"macAddress", TFGameManager.macAddress},
            {"serverId", TFServerAreaManager.serverId.ToString()},
        };

        // Both callbacks are assigned before the post starts, replacing whatever callbacks the
        // network manager held before.
        TFNetWorkManager.instance.ResultSuccessEvent = (()=>{
            // The new credentials are stored on the welcome panel and saved before either success
            // branch runs.
            TFWelcomePanel.username = InputName.value;
            TFWelcomePanel.password = InputPassword.value;
            TFWelcomePanel.SaveAccountUserData();
            if (isNormalRegister) {
                TFTipPanelManager.GetInstance().OpenSmallTipPanel("恭喜您，注册成功！");
                TFWelcomePanel.isUseAccountLogin = true;
                TFWelcomePanel.instance.InitializeAccountStatu();
            } else {
                isNormalRegister = true;
                TFTipPanelManager.GetInstance().OpenSmallTipPanel("恭喜你，绑定成功");
                TFStrategyPanel.idBind = 1;
            }
            Destroy(gameObject);
        });
        TFNetWorkManager.instance.ResultFailEvent = FailRegister;
        StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.registerUrl, dict));
    }

    void FailRegister() {
        // Result "21" is the only failure shown here, as a name-taken tip; any other result shows
        // nothing.
        if (TFNetWorkManager.instance.GetResult == "21") {
            string str = "注册失败，该用户名已存在，请换个用户名！";
            TFTipPanelManager.GetInstance().OpenTipPanel(1, string.Empty, str, null);
        }
    }

    public void AlreadHaveAccount() {
        TFWelcomePanel.instance.OpenLoginPanel();
        Destroy(gameObject);
    }

    public static bool IsLegalCharacters(string content) {
        string lowerStr = content.ToLower();
        char character;
        foreach (char ch in lowerStr) {
            character = ch;
            if (character >= 'a' && character <= 'z') {
                continue;
            }
            else if (character >= '0' && character <= '9') {
                continue;
            } 
            else if (character == '.' || character == '-' || character == '_' || character == '@') {
                continue;
            }
            else {
                return false;
            }
        }
        return true;
    }
}
