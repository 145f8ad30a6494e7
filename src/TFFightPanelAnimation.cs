/*
 * Plays a two-door transition overlay with a centre circle around entering or leaving a normal or
 * PK fight. Start reads the static fightType and isEnterGame, which are set before the overlay
 * starts. When entering, the doors close with a sound, and after 0.5 s a loader method is invoked
 * by name. The public ...AssetsOver methods then hold the doors shut for a second, open them, and
 * fade and enlarge the circle. When that tween finishes they start the fight and destroy the
 * overlay. When not entering, the doors only close here, and CloseFightAnimationPanel opens them
 * again and destroys the overlay.
 */
using UnityEngine;
using System.Collections;

public class TFFightPanelAnimation : MonoBehaviour
{

    public enum FightType
    {
        Normal,
        PK
    }
    public static TFFightPanelAnimation instance;
    public static FightType fightType;
    [SerializeField]
    UITexture[] Doors;
    [SerializeField]
    GameObject circle;

    [SerializeField]
    AudioClip Startfight;
    /// <summary>
    /// These are the values passed to AddPostionAnimation. Closing moves Doors[0] from -570 to 0
    /// and Doors[1] from 570 to 0, and opening reverses this. Negating end changes nothing while it
    /// is 0.
    /// </summary>
    int end = 0;
    int start = 570;

    /// <summary>
    /// 标志在进入副本的方式
    /// </summary>
    public static bool normalFight = true;
    /// <summary>
    /// 判断是进入副本还是关闭副本
    /// </summary>
    public static bool isEnterGame = true;
    void Start()
    {
        // The instance is stored so the ...AssetsOver and close methods can be reached statically.
        instance = this;
        //在进入副本或者pk时需要关闭
        if (fightType == FightType.Normal)
        {
            if (isEnterGame)
            {
                SetCloseDoorPanelAnimation("LoadNormalFightAssets");
            }
            else
            {
                SetOpenDoorPanelAnimation();
            }
        }
        //PK
        else if (fightType == FightType.PK)
        {
            if (isEnterGame)
            {
                SetCloseDoorPanelAnimation("LoadPKFightAssets");
            }
            else
            {
                SetOpenDoorPanelAnimation();
            }
        }
    }

    /// <summary>
    /// 设置战斗开始动画
    /// </summary>
    void SetCloseDoorPanelAnimation(string functionname)
    {
        TFAudioManager.PlayOneShot(gameObject, Startfight);
        TFUIAnimation.AddPostionAnimation(Doors[0].gameObject, -start, end, 0.5f);
        TFUIAnimation.AddPostionAnimation(Doors[1].gameObject, start, -end, 0.5f);
        TFUIAnimation.AddAlphaAnimation(circle, 0, 1, 0.5f, 0.5f);
        // The string must exactly match LoadNormalFightAssets or LoadPKFightAssets. The 0.5 s
        // delay equals the door tween, so loading begins once the doors are shut.
        Invoke(functionname, 0.5f);
    }
    void LoadNormalFightAssets()
    {
        TFFightManager.LoadFightAssets();
    }

    /// <summary>
    /// 普通副本战斗加载资源完成
    /// </summary>
    public void LoadNormalFightAssetsOver()
    {
        StartCoroutine(NormalFightAssetsOver());
    }

    IEnumerator NormalFightAssetsOver()
    {
        // The doors stay shut for one more second after loading has been reported done.
        yield return new WaitForSeconds(1);
        TFUIAnimation.AddPostionAnimation(Doors[0].gameObject, end, -start, 0.5f);
        TFUIAnimation.AddPostionAnimation(Doors[1].gameObject, -end, start, 0.5f);
        TFUIAnimation.AddAlphaAnimation(circle, 1, 0, 0.5f);
        TweenScale scale = TFUIAnimation.AddScaleAnimation(circle, Vector3.one, Vector3.one * 2, 0.5f);
        EventDelegate.Add(scale.onFinished, delegate()
        {
            // During the guide, a level that has a registered wave action runs that action instead
            // of spawning monsters directly.
            if (TFMainMenuPanel.instance.IsInGuide())
            {
                if (TFGuideManager.GetInstance().dicNoviciateWaveFightGuide.ContainsKey(TFGameManager.instance.CurrentLevelId))
                {
                    TFGuideManager.GetInstance().dicNoviciateWaveFightGuide[TFGameManager.instance.CurrentLevelId]();
                }
                else
                {
                    TFGameManager.instance.InstantiateMonster();
                }
            }
            else
            {
                TFGameManager.instance.InstantiateMonster();
            }
            // Levels 2 through 10 show the tower, except level 2 while the guide is active.
            if (TFMainMenuPanel.instance.IsInGuide() && TFGameManager.instance.CurrentLevelId == 2)
            {
            }
            else if (TFGameManager.instance.CurrentLevelId >= 2 && TFGameManager.instance.CurrentLevelId < 11)
            {
                TFGuideManager.GetInstance().ShowMilazhenTower();
            
            }
            Destroy(gameObject);
        });
        // This runs right away, before the scale tween ends, so the game enters the fight while
        // the doors are still opening.
        TFGameManager.instance.EnterFightGame();
    }
    void LoadPKFightAssets()
    {
        TFPKManager.instance.LoadPKCardFightAsset();
    }
    /// <summary>
    /// 副本到pk战斗加载资源完成
    /// </summary>
    public void LoadPKFightAssetsOver()
    {
        StartCoroutine(PKFightAssetsOver());
    }

    IEnumerator PKFightAssetsOver()
    {
        yield return new WaitForSeconds(1);
        TFUIAnimation.AddPostionAnimation(Doors[0].gameObject, end, -start, 0.5f);
        TFUIAnimation.AddPostionAnimation(Doors[1].gameObject, -end, start, 0.5f);
        TFUIAnimation.AddAlphaAnimation(circle, 1, 0, 0.5f);
        TweenScale scale = TFUIAnimation.AddScaleAnimation(circle, Vector3.one, Vector3.one * 2, 0.5f);
        EventDelegate.Add(scale.onFinished, delegate()
        {
            TFPKManager.instance.StartCardPK();
            Destroy(gameObject);
        });
    }
    /// <summary>
    /// 再副本或者PK 关闭动画
    /// </summary>
    void SetOpenDoorPanelAnimation()
    {
        TFUIAnimation.AddPostionAnimation(Doors[0].gameObject, -start, end, 0.5f);
        TFUIAnimation.AddPostionAnimation(Doors[1].gameObject, start, -end, 0.5f);
        TFUIAnimation.AddAlphaAnimation(circle, 0, 1, 0.4f, 0.5f);
    }
    /// <summary>
    /// 动画面板关闭时调用
    /// </summary>
    public void CloseFightAnimationPanel()
    {
        // The circle is hidden at once. Destroying after 1 s lets the 0.5 s opening tween finish
        // first.
        circle.SetActive(false);
        TFUIAnimation.AddPostionAnimation(Doors[0].gameObject, end, -start, 0.5f);
        TFUIAnimation.AddPostionAnimation(Doors[1].gameObject, -end, start, 0.5f);
        Destroy(gameObject, 1f);
    }

}
