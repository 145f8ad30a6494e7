/*
 * Drives a settings panel. It fills labels from the player's data and the XML text, restores the
 * auto-buy toggle and two audio toggles, and routes button clicks by name: account binding, a
 * confirm dialog before logging out, or one of three sub-panels created beside this one. Audio
 * choices are saved in PlayerPrefs and passed straight to the music loader and the sound manager.
 * OpenUrl pulls a link out of the info text.
 */
using UnityEngine;

public class TFStrategyPanel : TFDestroySelf
{
    #region 可指定

    /// <summary>
    /// 基本信息面板与修改密码面板与更多信息面板
    /// </summary>
    public GameObject[] pfbStrateItems;

    #endregion

    /// <summary>
    /// 0 means no account is bound; any other value blocks opening the register panel again.
    /// </summary>
    public static int idBind;//是否绑定了帐号
    private UILabel idLabel;
    private UILabel infoLabel;
    private UIToggle quickToggle;
    private UIToggle audioToggle1;
    private UIToggle audioToggle2;

    /// <summary>
    /// 初始化显示
    /// </summary>
    private void Start()
    {
        // Components must be found before InitData writes into them.
        FindGameObject();
        InitData();
    }

    /// <summary>
    /// 找到界面组件
    /// </summary>
    private void FindGameObject()
    {
        idLabel = transform.Find("Panel/IDLabel").GetComponent<UILabel>();
        infoLabel = transform.Find("Panel/InfoLabel").GetComponent<UILabel>();
        quickToggle = transform.Find("Panel/QuickToggle").GetComponent<UIToggle>();
        audioToggle1 = transform.Find("Panel/AudioToggle1").GetComponent<UIToggle>();
        audioToggle2 = transform.Find("Panel/AudioToggle2").GetComponent<UIToggle>();
    }

    /// <summary>
    /// 显示数据
    /// </summary>
    private void InitData()
    {
        idLabel.text = HeroDataManage.GetInstance.playerBasicData.playerId.ToString();
        infoLabel.text = TFGameManager.instance.mtfGameXmlData.text1;

        // Auto-buy arrives as a string, and only "1" counts as on.
        bool isAutoBuyBool = HeroDataManage.GetInstance.playerBasicData.isAutoBuy == "1" ? true : false;
        quickToggle.value = isAutoBuyBool;

        // A missing key defaults to 1, so both audio channels start enabled on a first run.
        bool audioSet1 = PlayerPrefs.GetInt("audioset1", 1) == 1 ? true : false;
        audioToggle1.value = audioSet1;

        bool audioSet2 = PlayerPrefs.GetInt("audioset2", 1) == 1 ? true : false;
        audioToggle2.value = audioSet2;
    }

    public void SelectAutoBuy()
    {
        TFMainMenuPanel.instance.SetAutoBuy();
    }

    public void SetToggleValue()
    {
        UIToggle toggle = UIToggle.current;
        // This handler is shared by both audio toggles; the toggle's name selects which
        // PlayerPrefs key and which runtime flag are updated.
        int value = toggle.value ? 1 : 0;

        if (toggle.name == "AudioToggle1")
        {
            PlayerPrefs.SetInt("audioset1", value);

            // Music also needs ChangeMusicStatus to apply the new flag at once, while for sound
            // effects only the flag is set.
            TFLoadDataManage.isPlayMusic = PlayerPrefs.GetInt("audioset1") == 1 ? true : false;
            TFLoadDataManage.instance.ChangeMusicStatus();
        }
        else if (toggle.name == "AudioToggle2")
        {
            PlayerPrefs.SetInt("audioset2", value);

            TFAudioManager.isOpenSound = PlayerPrefs.GetInt("audioset2") == 1 ? true : false;
        }
    }

    /// <summary>
    /// 选择界面
    /// </summary>
    public void ClickSelectSet()
    {
        UIButton button = UIButton.current;

        // Button2, Button4 and Button5 map to prefab slots 0, 1 and 2, so the array must hold at
        // least three entries.
        if (button.name == "Button1")
        {
            if (idBind == 0)
            {
                // The register panel reads this static flag, and false is set for a binding
                // started here. When an account is already bound, the flag is set to true and only
                // a tip is shown.
                TFRegisterPanel.isNormalRegister = false;
                GameObject gameObject = TFGameTool.LoadUIObject("RegisterPanel");
                TFGameTool.InstantiateUIObject(gameObject);
            }
            else
            {
                TFRegisterPanel.isNormalRegister = true;
                string str = "您已经绑定了帐号，不能重复绑定";
                TFTipPanelManager.GetInstance().OpenTipPanel(1, string.Empty, str, null);
            }
        }
        else if (button.name == "Button3")
        {
            string str = "您确定要返回到登录界面吗？";
            // The type 2 tip panel is given BackLoginPanel as its callback.
            TFTipPanelManager.GetInstance().OpenTipPanel(2, string.Empty, str, BackLoginPanel);
        }
        else if (button.name == "Button2")
        {
            TFGameTool.InstantiateUIObject(pfbStrateItems[0], transform.parent);
        }
        else if (button.name == "Button4")
        {
            TFGameTool.InstantiateUIObject(pfbStrateItems[1], transform.parent);
        }
        else if (button.name == "Button5")
        {
            TFGameTool.InstantiateUIObject(pfbStrateItems[2], transform.parent);
        }
    }

    /// <summary>
    /// 返回到帐号登录界面
    /// </summary>
    private void BackLoginPanel()
    {
        // The callback checks the clicked button's name, so only Sure clears the game data, opens
        // the game logo and resets the server areas.
        if (UIButton.current.name == "Sure")
        {
            TFGameManager.instance.ClearGameData();
            TFGameManager.instance.OpenGameLogo();

            TFServerAreaManager.GetInstance().InitAllServerArea();
        }
    }

    public void OpenUrl()
    {
        // The link comes from the fifth line of the info text, after its first full-width colon,
        // so a line "X：abc" gives "abc". With no such colon, IndexOf returns -1 and the whole line
        // is used.
        string[] lines = infoLabel.text.Split('\n');
        string url = lines[4];
        int index = url.IndexOf("：");
        url = url.Substring(index + 1);
        Application.OpenURL(url);
    }
}
