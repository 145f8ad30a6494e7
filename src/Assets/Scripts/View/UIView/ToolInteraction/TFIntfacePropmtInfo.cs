/*
 * Drives one UILabel prompt in a mode picked by the panel field. The hero, training and recruit
 * modes fade through built-in tip lists: every 14 seconds a random tip is shown and removed until
 * the list is used up, and then the list is refilled. The notice mode fills the label with notice
 * lines from ChangeServerData and scrolls it upward with a TweenPosition until it has passed its
 * end. The hunt mode scrolls hunt records in a loop, one record per pass. The PK mode scrolls all
 * fight messages once.
 */
using UnityEngine;
using System.Collections.Generic;

public class TFIntfacePropmtInfo : MonoBehaviour {
    public enum IntfacePanel {
        HERO,
        TRAIN,
        RECRU,
        NOTICEPROMPT,
        HUNTPROMPT,
        PKFIGHT,
    }
    /// <summary>
    /// Set on the object, and read in Start and Update to choose which prompt mode runs.
    /// </summary>
    public IntfacePanel panel;

    TweenAlpha alpha;
    TWFunctionClass functionClass;
    /// <summary>
    /// Time of the last tip change; starting at 0 means the first change in Update comes once
    /// Time.time reaches 14.
    /// </summary>
    private float nextTime = 0;
    private List<HuntRecord> huntlist;
    private List<string> pkFightList = new List<string>();
    private UILabel promptLabel;
    /// <summary>
    /// Scroll speed in local units per second; the PK mode lowers it to 130.
    /// </summary>
    public int speed = 140;
    /// <summary>
    /// Tips still to be shown in this cycle; SetAlpha refills it from the panel's list once it is
    /// empty.
    /// </summary>
    private List<string> copyPrompt = new List<string>();
    private List<string> HeroPromptList;
    private List<string> TranPromptList;
    private List<string> RecruList;

    /// <summary>
    /// The tip lists are built in the constructor, with 5 hero tips, 2 training tips and 3 recruit
    /// tips. The tags in square brackets set label colours, and "[-]" ends a colour.
    /// </summary>
    public TFIntfacePropmtInfo() {
        List<string> list = new List<string>();
        list.Add("[ffd800]提升VIP等级，可以不断增加魔导士数量的上限");
        list.Add("[ffd800]VIP5即可获得A级武器魔导士【" + "[-]" + "[e600ff]" + "艾尔撒" + "[-]" + "[ffd800]" + "】");
        list.Add("[ffd800]VIP10即可获得S级火焰魔导士【" + "[-]" + "[ffc000]" + "纳兹" + "[-]" + "[ffd800]" + "】");
        list.Add("[ffd800]在训练界面，可以提升魔导士等级");
        list.Add("[ffc000]S级魔导士" + "[-]" + "[e600ff]" + ">A级魔导士" + "[-]" + "[00ccff]" + ">B级魔导士" + "[-]" + "[38ec00]" + ">C级魔导士" + "[-]" + ">D级魔导士");
        HeroPromptList = list;

        list = new List<string>();
        list.Add("[ffd800]VIP等级越高，可获得的升级队列越多。请点击主界面【VIP】查看");
        list.Add("[ffd800]使用突飞令可以快速提高魔导士等级");
        TranPromptList = list;

        list = new List<string>();
        list.Add("[ffd800]VIP5即可获得A级武器魔导士【" + "[-]" + "[e600ff]" + "艾尔撒" + "[-]" + "[ffd800]" + "】");
        list.Add("[ffd800]VIP10即可获得S级火焰魔导士【" + "[-]" + "[ffc000]" + "纳兹" + "[-]" + "[ffd800]" + "】");
        list.Add("[ffc000]S级魔导士" + "[-]" + "[e600ff]" + ">A级魔导士" + "[-]" + "[00ccff]" + ">B级魔导士" + "[-]" + "[38ec00]" + ">C级魔导士" + "[-]" + ">D级魔导士");
        RecruList = list;
    }

    // Use this for initialization
    void Start() {
        functionClass = new TWFunctionClass();
        if (panel == IntfacePanel.NOTICEPROMPT) {
            promptLabel = gameObject.GetComponent<UILabel>();
            NoticePrompt();
        }
        else if (panel == IntfacePanel.HUNTPROMPT) {
            huntlist = new List<HuntRecord>();

            // The list made on the line above is replaced here, so HuntPrompt removes records from
            // the list returned by m_Huntlist.
            huntlist = ChangeServerData.GetInstance.m_Huntlist;

            promptLabel = gameObject.GetComponent<UILabel>();
            HuntPrompt();
        }
        else if (panel == IntfacePanel.PKFIGHT) {
            speed = 130;
            for (int i = 0; i < ChangeServerData.GetInstance.m_PkFightPrompt_List.Count; i++) {
                pkFightList.Add(ChangeServerData.GetInstance.m_PkFightPrompt_List[i]);
            }

            if (pkFightList.Count == 0) {
                // With no fight messages the parent is hidden, so the scrolling in Update does not
                // run.
                transform.parent.gameObject.SetActive(false);
            }
            promptLabel = gameObject.GetComponent<UILabel>();
            PKFightPrompt();
        }
        else {
            alpha = gameObject.GetComponent<TweenAlpha>();
            SetAlpha();
            ChangePrompt();
        }
    }

    // Update is called once per frame
    void Update() {
        if (panel == IntfacePanel.NOTICEPROMPT) {
            // Destroys the notice when its rise goes past the label height plus 120, which is the
            // same distance NoticePrompt gives the tween.
            if (transform.localPosition.y > promptLabel.height + 120) {
                Destroy(transform.parent.gameObject);
            }
        }
        else if (panel == IntfacePanel.HUNTPROMPT) {
            if (huntlist != null) {
                PromptMove(-160);
            }
        }
        else if (panel == IntfacePanel.PKFIGHT) {
            // Mathf.Lerp with t = 0 returns its first argument, so this moves left at exactly
            // speed units per second.
            transform.localPosition -= new Vector3(Mathf.Lerp(speed, 0, 0), 0, 0) * Time.deltaTime;
            // The label is removed once its right edge has moved past the left of the screen; for
            // example, with width 800 and a screen width of 1280 this happens at x ≤ -1440.
            if (transform.localPosition.x <= -(promptLabel.width + Screen.width / 2)) {
                Destroy(transform.parent.gameObject);
            }
        }
        else {
            if ((Time.time - nextTime) >= 14) {     // 14秒切换文本
                ChangePrompt();
                nextTime = Time.time;
            }
        }
    }

    /// <summary>
    /// Moves the label left. Once it passes -Screen.width it jumps back to x = Screen.width at
    /// height posY. In hunt mode it then shows the next record, or it destroys itself if no records
    /// are left.
    /// </summary>
    void PromptMove(int posY) {
        transform.localPosition -= new Vector3(Mathf.Lerp(speed, 0, 0), 0, 0) * Time.deltaTime;
        if (transform.localPosition.x <= -Screen.width) {
            transform.localPosition = new Vector3(Screen.width, posY, 0);
            if (panel == IntfacePanel.HUNTPROMPT) {
                if (huntlist.Count == 0) {
                    Destroy(gameObject);
                }
                else {
                    HuntPrompt();
                }
            }
        }
    }

    /// <summary>
    /// Plays the alpha tween backward to fade out, then SetAlpha picks the next tip one second
    /// later and fades it back in.
    /// </summary>
    void ChangePrompt() {
        alpha.PlayReverse();
        Invoke("SetAlpha", 1f);
    }

    void SetAlpha() {
        if (copyPrompt.Count == 0) {
            switch (panel) {
                case IntfacePanel.HERO:
                    for (int i = 0; i < HeroPromptList.Count; i++) {
                        copyPrompt.Add(HeroPromptList[i]);
                    }
                    break;
                case IntfacePanel.TRAIN:
                    for (int i = 0; i < TranPromptList.Count; i++) {
                        copyPrompt.Add(TranPromptList[i]);
                    }
                    break;
                case IntfacePanel.RECRU:
                    for (int i = 0; i < RecruList.Count; i++) {
                        copyPrompt.Add(RecruList[i]);
                    }
                    break;
            }
        }

        // Random.Range with ints leaves out the upper bound, so the index is in range. Removing
        // the tip keeps it from repeating until the list is refilled.
        int number = Random.Range(0, copyPrompt.Count);
        alpha.PlayForward();
        for (int i = 0; i < copyPrompt.Count; i++) {
            if (i == number) {
                functionClass.ChangeLabelText(transform, copyPrompt[i]);
                copyPrompt.Remove(copyPrompt[i]);
                return;
            }
        }
    }

    //登录界面公告通知
    void NoticePrompt() {
        promptLabel = gameObject.GetComponent<UILabel>();
        List<string> list = ChangeServerData.GetInstance.m_NoticePromptDesc_list;

        string prompt = string.Empty;
        for (var i = 0; i < list.Count; i++) {
            prompt += ("[-]" + "\n" + list[i]);
        }

        // The height leaves room for one row per notice plus an extra row. For example, fontSize
        // 20, spacingY 4 and three notices give 24 * 4 = 96.
        promptLabel.height = ((promptLabel.fontSize + promptLabel.spacingY) * (list.Count + 1));
        promptLabel.text = prompt;
        TweenPosition tp = gameObject.GetComponent<TweenPosition>();
        if (tp != null) {
            tp.to = new Vector3(0, promptLabel.height + 120, 0);
            // This gives a rise of 8 units per second. With a height of 96 the tween rises 216
            // units in 27 seconds.
            tp.duration = (promptLabel.height + 120) / 8;
            tp.PlayForward();
        }
    }

    public void HuntPrompt() {
        string str = string.Empty;
        string str1 = string.Empty;
        // Only the first record is used: it is removed and the loop breaks, so each call consumes
        // one record. A type id other than 1001 to 1003 leaves the source text empty.
        for (int i = 0; i < huntlist.Count; i++) {
            if (huntlist[i].huntTypeId == 1001) {
                str1 = "通过【初级宝屋】获得了";
            }
            else if (huntlist[i].huntTypeId == 1002) {
                str1 = "通过【中级宝屋】获得了";
            }
            else if (huntlist[i].huntTypeId == 1003) {
                str1 = "通过【高级宝屋】获得了";
            }
            string huntStr = TFWordWithTableClass.GetInstance().GetColorRGB(huntlist[i].quality) + huntlist[i].huntName;
            str1 += "【" + "[-]" + huntStr + "[-]" + "】" + "*" + huntlist[i].stackCount;
            str += "恭喜，【" + huntlist[i].playerName + "】" + str1 + "\n";

            huntlist.Remove(huntlist[i]);
            break;
        }
        if (promptLabel == null) {
            return;
        }
        promptLabel.text = str;
    }

    /// <summary>
    /// 战斗通知
    /// </summary>
    public void PKFightPrompt() {
        if (promptLabel == null) {
            return;
        }

        // Spaces go between messages, and the last message gets none. The text is appended to
        // whatever the label already holds.
        string val = "                                 ";
        for (int i = 0; i < pkFightList.Count; i++) {
            if (i == pkFightList.Count - 1) {
                val = string.Empty;
            }
            promptLabel.text += pkFightList[i] + val;
        }
    }
}
