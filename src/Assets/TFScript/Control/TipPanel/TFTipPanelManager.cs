/*
 * Lazily created singleton that builds NGUI popups from prefabs: a generic tip dialog with one to
 * three buttons, a small notice, a tower info popup and a quit confirmation. Each prefab is loaded
 * on its first use and cached in a field; every later open instantiates a new copy from that
 * cache. The Sure and Cancel fields always point to the buttons of the dialog opened most
 * recently, so SetButtonText and SetSureButtonImage must be called after OpenTipPanel or
 * OpenQuitTipPanel. Clicking a dialog button destroys its panel and then calls
 * Resources.UnloadUnusedAssets.
 */
using UnityEngine;

public class TFTipPanelManager
{
    /// <summary>
    /// 提示面板的按钮个数
    /// </summary>
    public enum TipType
    {
        /// <summary>
        /// Each value equals the int type code that the int overload of OpenTipPanel checks.
        /// </summary>
        OneButton = 1,
        TwoButton = 2,
        ThreeButton = 3,
    }

    private static TFTipPanelManager instance;

    /// <summary>
    /// 塔相关信息面板
    /// </summary>
    [HideInInspector]
    public GameObject TowerInfoPanel;
    /// <summary>
    /// The small and quit panels are stored so that a second open is refused while one still
    /// exists. UnityEngine.Object's null comparison also treats a destroyed panel as null.
    /// </summary>
    private GameObject SmallTipPanel;
    private GameObject QuitPanel;

    /// <summary>
    /// Reassigned on every OpenTipPanel call, so it only names the latest dialog.
    /// </summary>
    private GameObject tipPanel;
    private UIButton Sure;
    private UIButton Cancel;

    #region 提示面板

    private GameObject pfbTipPanel;
    private GameObject pfbTowerInfoTipPanel;
    private GameObject pfbSmallTipPanel;
    private GameObject pfbQuitPanel;

    /// <summary>
    /// 单利模式
    /// </summary>
    /// <returns></returns>
    public static TFTipPanelManager GetInstance()
    {
        if (instance == null)
        {
            instance = new TFTipPanelManager();
        }

        return instance;
    }

    /// <summary>
    /// 打开提示面板
    /// </summary>
    /// <param name="type"></param>
    /// <param name="title"></param>
    /// <param name="content"></param>
    /// <param name="callback"></param>
    public void OpenTipPanel(TipType type, string title, string content, EventDelegate.Callback callback)
    {
        // Casts the enum to its int code, so OneButton becomes 1.
        OpenTipPanel((int)type, title, content, callback);
    }

    /// <summary>
    /// Any type other than 1, 2 or 3 leaves all three buttons visible, and no click handlers are
    /// attached.
    /// </summary>
    public void OpenTipPanel(int type, string title, string content, EventDelegate.Callback callback = null)
    {
        if (null == pfbTipPanel)
        {
            pfbTipPanel = TFGameTool.LoadUIObject("TipPanel");
        }
        // Each call creates a new panel, and any earlier dialog stays on screen.
        tipPanel = TFGameTool.InstantiateUIObject(pfbTipPanel);

        Sure = tipPanel.transform.Find("Panel/Sure").GetComponent<UIButton>();
        Cancel = tipPanel.transform.Find("Panel/Cancel").GetComponent<UIButton>();
        UIButton close = tipPanel.transform.Find("Panel/Close").GetComponent<UIButton>();
        UILabel label1 = tipPanel.transform.Find("Panel/Label1").GetComponent<UILabel>();
        label1.text = title;

        UILabel label2 = tipPanel.transform.Find("Panel/Label2").GetComponent<UILabel>();
        label2.text = content;

        if (type == 1)
        {

            Cancel.gameObject.SetActive(false);
            close.gameObject.SetActive(false);
            // Sure is moved to x = 0 because it is the only visible button.
            Sure.transform.localPosition = new Vector3(0, -150, 0);

            if (callback != null)
            {
                // Added before the closing handler, so the callback runs while the panel still
                // exists.
                EventDelegate.Add(Sure.onClick, callback);
            }


            SetUIButtonClickEvent(Sure);

        }
        else if (type == 2)
        {
            close.gameObject.SetActive(false);
            if (callback != null)
            {
                // Both buttons get the same parameterless callback. It can only tell them apart
                // through UIButton.current.
                EventDelegate.Add(Sure.onClick, callback);
                EventDelegate.Add(Cancel.onClick, callback);
            }

            SetUIButtonClickEvent(Sure);
            SetUIButtonClickEvent(Cancel);

        }
        else if (type == 3)
        {
            if (callback != null)
            {
                EventDelegate.Add(Sure.onClick, callback);
                EventDelegate.Add(Cancel.onClick, callback);
            }

            SetUIButtonClickEvent(Sure);
            SetUIButtonClickEvent(Cancel);
            // Close gets only the closing handler, so clicking it never calls the callback.
            SetUIButtonClickEvent(close);
        }
    }

    /// <summary>
    /// 设置按钮显示的文字
    /// </summary>
    /// <param name="str1"></param>
    /// <param name="str2"></param>
    public void SetButtonText(string str1, string str2)
    {
        // Throws if no dialog has been opened yet. Each button's label is found among its child
        // objects.
        Sure.GetComponentInChildren<UILabel>().text = str1;
        Cancel.GetComponentInChildren<UILabel>().text = str2;
    }

    /// <summary>
    /// 设置确认按钮的背景
    /// </summary>
    public void SetSureButtonImage()
    {
        Sure.normalSprite = "btn_2";
    }

    /// <summary>
    /// 给button控件添加点击事件。关闭窗口
    /// </summary>
    /// <param name="button"></param>
    private void SetUIButtonClickEvent(UIButton button)
    {
        // The panel is copied into a local so each handler destroys its own dialog, even after a
        // later open reassigns tipPanel.
        GameObject panel = tipPanel;
        EventDelegate.Add(button.onClick, delegate()
        {
            Object.Destroy(panel);
            // Frees assets that only the destroyed panel referenced.
            Resources.UnloadUnusedAssets();
        });
    }

    /// <summary>
    /// 小声提示
    /// </summary>
    /// <param name="content"></param>
    public void OpenSmallTipPanel(string content)
    {
        //当没有显示面板的时候才能打开面板
        if (null != SmallTipPanel)
        {
            return;
        }

        if (null == pfbSmallTipPanel)
        {
            pfbSmallTipPanel = TFGameTool.LoadUIObject("SmallTipPanel");
        }
        SmallTipPanel = TFGameTool.InstantiateUIObject(pfbSmallTipPanel);
        UILabel label = SmallTipPanel.transform.Find("Label").GetComponent<UILabel>();
        label.text = content;
    }

    /// <summary>
    /// 点击数字面板，塔，弓箭等，弹出的窗口
    /// </summary>
    /// <param name="content"></param>
    public void OpenTowerInfoTipPanel(string content, Transform parent, Vector3 pos)
    {
        // Removes the previous popup first, so at most one tower info panel exists at a time.
        DestroyTowerInfoPanel();

        if (null == pfbTowerInfoTipPanel)
        {
            pfbTowerInfoTipPanel = TFGameTool.LoadUIObject("TowerInfoTipPanel");
        }
        // Unlike the other panels, this one is attached under the caller's transform and placed at
        // a local offset.
        TowerInfoPanel = TFGameTool.InstantiateUIObject(pfbTowerInfoTipPanel, parent);
        TowerInfoPanel.transform.localPosition = pos;
        UILabel label = TowerInfoPanel.transform.Find("Label").GetComponent<UILabel>();
        label.text = content;
    }

    /// <summary>
    /// 销毁塔的信息界面
    /// </summary>
    public void DestroyTowerInfoPanel()
    {
        if (null != TowerInfoPanel)
        {
            Object.Destroy(TowerInfoPanel);
        }
    }

    /// <summary>
    /// 退出游戏提示
    /// </summary>
    public void OpenQuitTipPanel()
    {
        //当没有显示面板的时候才能打开面板
        if (null != QuitPanel)
        {
            return;
        }

        if (null == pfbQuitPanel)
        {
            pfbQuitPanel = TFGameTool.LoadUIObject("QuitPanel");
        }

        QuitPanel = TFGameTool.InstantiateUIObject(pfbQuitPanel);

        Sure = QuitPanel.transform.Find("Panel/Sure").GetComponent<UIButton>();
        Cancel = QuitPanel.transform.Find("Panel/Cancel").GetComponent<UIButton>();

        EventDelegate.Callback callback = delegate()
        {
            // The same callback serves both buttons, so it reads the clicked button from
            // UIButton.current.
            UIButton button = UIButton.current;

            // Matches the button's GameObject name from the prefab, so renaming the Sure child
            // there would stop the quit.
            if (button.name == "Sure")
            {
                Application.Quit();
            }

            // Destroys the panel through the field rather than a captured local.
            Object.Destroy(QuitPanel);
            Resources.UnloadUnusedAssets();
        };

        EventDelegate.Add(Sure.onClick, callback);
        EventDelegate.Add(Cancel.onClick, callback);
    }
}

    #endregion
