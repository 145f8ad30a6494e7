/*
 * Plays the opening story and its scripted fight, in a fixed order. Start clears the static text
 * lists, asks the XML data to load the story text, then polls until dialogs arrive. Each dialog is
 * shown with ShowNextDialog as its callback, so they chain one by one; after the last one,
 * StoryFight runs a fight against the configured monster and wave with one configured tower, then
 * starts the skill guide. When another object calls StoryOver, the black-screen lines play and
 * EnterGame removes the fight and this panel. instance is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 游戏剧情面板（玩家第一次进入游戏时播放）
/// 依次播放剧情对话，然后是开场剧情战斗（剧情魔导士的塔迎战一波怪物，指引玩家释放技能），
/// 战斗胜利后黑屏提示，然后显示主界面进入新手引导
/// </summary>
public class TFGameStoryPanel : MonoBehaviour
{
    public static TFGameStoryPanel instance;
    public static List<StoryDialog> lsStoryDialog = new List<StoryDialog>();//剧情对话
    public static List<string> lsSmallDialog = new List<string>();//黑屏提示

    public UILabel smallDialogLabel;//黑屏提示文字
    public float smallDialogTime = 2f;//每条黑屏提示的显示时间
    public int heroId;//剧情战斗的魔导士
    public int heroLevel;//剧情魔导士的等级
    public int towerId;//剧情魔导士的塔
    public int towerPos;//剧情塔的位置
    public MonsterData monster;//剧情战斗的怪物
    public MapMonsterData monsterWave;//剧情战斗的怪物出场
    public float skillGuideTime;//开战后多久指引释放技能
    public Vector3 skillPos;//指引释放技能的位置

    int dialogId;//当前对话Id

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Both lists are static and outlive earlier panels, so old text is dropped first;
        // otherwise the wait below could end at once on stale dialogs.
        lsStoryDialog.Clear();
        lsSmallDialog.Clear();
        TFGameManager.instance.mtfGameXmlData.LoadStoryText();
        StartCoroutine(WaitStoryText());
    }

    void OnDestroy()
    {
        instance = null;
    }

    //等待剧情文本加载完成
    IEnumerator WaitStoryText()
    {
        // Ends only when at least one dialog is present; if none is ever added, the coroutine
        // polls forever and the story never starts.
        while (lsStoryDialog.Count == 0)
        {
            yield return new WaitForSeconds(0.1f);
        }
        dialogId = 0;
        ShowNextDialog();
    }

    //播放下一句剧情对话，播完之后开始剧情战斗
    void ShowNextDialog()
    {
        if (dialogId < lsStoryDialog.Count)
        {
            // The second argument alternates 0, 1, 0, 1. With three dialogs the calls use ids 0, 1
            // and 2, and the fourth call starts the fight.
            TFGuideTool.GetInstance().ShowStoryDialog(lsStoryDialog[dialogId], dialogId % 2, ShowNextDialog);
            dialogId++;
        }
        else
        {
            StartCoroutine(StoryFight());
        }
    }

    //开场剧情战斗：剧情魔导士的塔迎战一波怪物，打完之后由TFGameManager.CheckSuccessGame调用StoryOver
    IEnumerator StoryFight()
    {
        // The lists are replaced before EnterFightGame, so the fight spawns only the one
        // configured monster and wave.
        TFGameManager.instance.lsMonsterData.Clear();
        TFGameManager.instance.lsMonsterData.Add(monster);
        TFGameManager.instance.lsMonsterLevelData.Clear();
        TFGameManager.instance.lsMonsterLevelData.Add(monsterWave);
        TFGameManager.instance.EnterFightGame();
        HeroXmlData hd = StoreXMLDataManage.GetInstance.GetHeroIdData(heroId);
        TFFightManager.LoadSignSkillTexture(hd.towerSkill);
        TFGuideTool.GetInstance().CreateAttackTower(towerPos, towerId, TFGuideTool.GetInstance().ChangeXmlHeroData(hd, heroLevel));
        yield return null;//等技能面板初始化
        // Takes the last entry of lsTower as the tower just created above.
        int tid = TFGameManager.instance.lsTower.Count - 1;
        TFGuideTool.GetInstance().ShowAttackTower(tid);
        TFGameManager.instance.InstantiateMonster();
        // WaitForSeconds counts scaled time, so a changed time scale shifts when the guide
        // appears.
        yield return new WaitForSeconds(skillGuideTime);
        SetTowerSkill(TFGameManager.instance.lsTower[tid].skillManager);
    }

    /// <summary>
    /// 剧情战斗中魔导士技能可用（开战后、每次冷却结束），指引玩家拖动技能释放
    /// </summary>
    public void SetTowerSkill(TFSkillManager skill)
    {
        // Skill readiness that arrives after the fight has ended shows no guide.
        if (!TFGameManager.instance.isInFight)
        {
            return;
        }
        skill.SetCoolingSkillEnable(true);
        // The guide has two steps: the first points at the skill button, and when it finishes the
        // second points at skillPos.
        TFGuideTool.GetInstance().ShowSkillGuide1ButtonPanel(skill.transform, delegate()
        {
            TFGuideTool.GetInstance().ShowSkillGuide2ButtonPanel(skillPos, null);
        });
    }

    /// <summary>
    /// 剧情战斗胜利：播放黑屏提示，然后进入游戏
    /// </summary>
    public void StoryOver()
    {
        StartCoroutine(PlaySmallDialog());
    }

    IEnumerator PlaySmallDialog()
    {
        // With no black-screen lines, the loop is skipped and EnterGame runs on the same frame.
        for (int i = 0; i < lsSmallDialog.Count; i++)
        {
            smallDialogLabel.text = lsSmallDialog[i];
            yield return new WaitForSeconds(smallDialogTime);
        }
        EnterGame();
    }

    //清掉剧情战斗，显示主界面，开始新手引导
    void EnterGame()
    {
        TFWelcomePanel.isFirstPlayGame = false;
        TFGuideTool.GetInstance().SetTimeScale1();
        // Unity defers Destroy to the end of the frame, so the steps below still run while the
        // fight object and this panel exist.
        Destroy(TFFightManager.instance.gameObject);
        TFMainMenuPanel.instance.gameObject.GetComponent<UIPanel>().alpha = 1;
        TFLoadDataManage.instance.PlayMusic(0);
        TFGameManager.instance.ResetGameData();
        Destroy(gameObject);
    }
}
