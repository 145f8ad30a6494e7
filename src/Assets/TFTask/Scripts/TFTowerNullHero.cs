/*
 * Opens the hero panel for an empty formation slot. The panel prefab and panel instance are held
 * in statics and created lazily on first use, then reused. Both entry points set the slot id on
 * TFHeroManager.instance before showing the panel.
 */
using UnityEngine;
/// <summary>
/// 该塔实例化空英雄立即面板事件
/// </summary>
public class TFTowerNullHero : MonoBehaviour
{

    public static TFTowerNullHero instance;
    public static TFHeroManager HeroPanel; //英雄面板
    public static GameObject pfbHeroPanel;
    private void Awake()
    {
        // Only the first instance is kept, and later instances do not replace it.
        if (null == instance)
        {
            instance = this;
        }
    }
    private void Start()
    {
        if (null == pfbHeroPanel)
        {
            pfbHeroPanel = TFGameTool.LoadUIObject("HeroPanel");
        }
    }
    /// <summary>
    /// 点击面板事件
    /// </summary>
    public void ClickAccreditHero()
    {
        UIButton iconbutton = UIButton.current;
        CreateHeroPanel();
        // The button name must hold an integer slot id from character 9 onward.
        TFHeroManager.instance.curCreatePointId = int.Parse(iconbutton.name.Substring(9)); // 传递下面板当前阵位id
        HeroPanel.ShowHeroPanel();
    }
    /// <summary>
    /// 如果英雄面板还没有实例化创建
    /// </summary>
    public static void CreateHeroPanel()
    {
        // The panel is instantiated only once, and the prefab is loaded here if Start has not run
        // yet.
        if (null == HeroPanel)
        {
            if (null == pfbHeroPanel)
            {
                pfbHeroPanel = TFGameTool.LoadUIObject("HeroPanel");
            }
            GameObject heropanel = TFGameTool.InstantiateUIObject(pfbHeroPanel);
            HeroPanel = heropanel.GetComponent<TFHeroManager>();
        }
    }
    /// <summary>
    /// 改变英雄id 显示英雄id面板
    /// </summary>
    /// <param name="posid"></param>
    public static void OpenHeroPanel(int posid)
    {
        CreateHeroPanel();
        TFHeroManager.instance.curCreatePointId = posid; // 传递下面板当前阵位id
        HeroPanel.ShowHeroPanel();
    }
}
