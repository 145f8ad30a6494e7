using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 游戏剧情面板（玩家第一次进入游戏时播放）
/// 依次播放剧情对话，剧情结束后黑屏提示，然后显示主界面进入新手引导
/// </summary>
public class TFGameStoryPanel : MonoBehaviour
{
    public static TFGameStoryPanel instance;
    public static List<StoryDialog> lsStoryDialog = new List<StoryDialog>();//剧情对话
    public static List<string> lsSmallDialog = new List<string>();//黑屏提示

    public UILabel smallDialogLabel;//黑屏提示文字
    public float smallDialogTime = 2f;//每条黑屏提示的显示时间

    int dialogId;//当前对话Id

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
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
        while (lsStoryDialog.Count == 0)
        {
            yield return new WaitForSeconds(0.1f);
        }
        dialogId = 0;
        ShowNextDialog();
    }

    //播放下一句剧情对话，播完之后剧情结束
    void ShowNextDialog()
    {
        if (dialogId < lsStoryDialog.Count)
        {
            TFGuideTool.GetInstance().ShowStoryDialog(lsStoryDialog[dialogId], dialogId % 2, ShowNextDialog);
            dialogId++;
        }
        else
        {
            StoryOver();
        }
    }

    /// <summary>
    /// 剧情中魔导士技能冷却结束，指引玩家再次释放技能
    /// </summary>
    public void SetTowerSkill(TFSkillManager skill)
    {
        skill.SetCoolingSkillEnable(true);
        TFGuideTool.GetInstance().ShowSkillGuide1ButtonPanel(skill.transform, null);
    }

    /// <summary>
    /// 剧情结束：播放黑屏提示，然后进入游戏
    /// </summary>
    public void StoryOver()
    {
        StartCoroutine(PlaySmallDialog());
    }

    IEnumerator PlaySmallDialog()
    {
        for (int i = 0; i < lsSmallDialog.Count; i++)
        {
            smallDialogLabel.text = lsSmallDialog[i];
            yield return new WaitForSeconds(smallDialogTime);
        }
        EnterGame();
    }

    //显示主界面，开始新手引导
    void EnterGame()
    {
        TFWelcomePanel.isFirstPlayGame = false;
        TFGuideTool.GetInstance().SetTimeScale1();
        TFMainMenuPanel.instance.gameObject.GetComponent<UIPanel>().alpha = 1;
        TFGuideManager.GetInstance().SetGuideWave();
        Destroy(gameObject);
    }
}
