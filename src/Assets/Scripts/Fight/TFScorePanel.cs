/*
 * Shows the post-battle result panel. It reads gold, exploit, exp and star count from the network
 * manager's root JSON, then takes the win or fail branch: it shows that branch's object, plays its
 * sound and, 0.8 seconds later, its animation. On a win it also applies the server's player data
 * and prop changes and fills a grid with reward items. The static flags are read here and decide
 * which branch and which close path run.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;

public class TFScorePanel : MonoBehaviour {
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no panel exists.
    /// </summary>
    public static TFScorePanel instance;
    public static bool isQuickFight;
    /// <summary>
    /// Read only in InitStarData. It defaults to true, so a fight that never sets it shows the win
    /// branch.
    /// </summary>
    public static bool isWin = true;
    public static int selectMapId;
    public static int selectWave;
    public static int fightTimes;

    [SerializeField]
    private UIPanel AniPanel;
    [SerializeField]
    private GameObject fail;
    [SerializeField]
    private GameObject win;
    [SerializeField]
    private UILabel[] texts;
    [SerializeField]
    private GameObject[] Star;
    [SerializeField]
    private UIGrid Gird;
    [SerializeField]
    private AudioClip audioFail;
    [SerializeField]
    private AudioClip audioSuccess;
    [SerializeField]
    private AudioClip starAudio;

    private int starNum;
    private int gold;
    private int exploit;
    private int exp;
    private GameObject pfbItemGetProp;

    void Awake() {
        instance = this;
        // Keeps the panel invisible until the win or fail animation fades it in.
        AniPanel.alpha = 0;
    }

    void Start() {
        TFLoadDataManage.instance.StopMusic();
        InitStarData();
        TFMainMenuPanel.instance.isFirstEnterMainMenu = false;
    }

    void OnDestroy() {
        instance = null;
        TFGameManager.instance.CollectAssets();
    }

    void InitStarData() {
        // These casts need the root data to hold each key as an integer.
        gold = (int)TFNetWorkManager.instance.jsRootData["gold"];
        exploit = (int)TFNetWorkManager.instance.jsRootData["exploit"];
        exp = (int)TFNetWorkManager.instance.jsRootData["exp"];
        texts [0].text = gold.ToString();
        texts [1].text = exploit.ToString();
        texts [2].text = exp.ToString();
        starNum = (int)TFNetWorkManager.instance.jsRootData["starNum"];

        if (isWin) {
            win.SetActive(true);
            SaveGetPropData();
            TFAudioManager.PlayOneShot(gameObject, audioSuccess);
            // Invoke looks the method up by its name string, so renaming SetWinAnimation silently
            // stops the animation.
            Invoke("SetWinAnimation", 0.8f);
        } else {
            fail.SetActive(true);
            TFAudioManager.PlayOneShot(gameObject, audioFail);
            Invoke("SetFailAnimation", 0.8f);
        }
    }

    void SetWinAnimation() {
        TFUIAnimation.AddAlphaAnimation(AniPanel.gameObject, 0, 1, 0.1f, 0);
        StartCoroutine(PlayStarAnimation());
        TFGameManager.instance.ClearMonster();
    }

    IEnumerator PlayStarAnimation() {
        // Each pass shows one star, waits 0.2 seconds, then plays the sound on the stars' parent.
        // With starNum 3, the stars appear at 0, 0.2 and 0.4 seconds, and the last sound plays at
        // 0.6.
        for (int i = 0; i < starNum; i++) {
            Star[i].SetActive(true);
            yield return new WaitForSeconds(0.2f);
            TFAudioManager.PlayOneShot(Star[0].transform.parent.gameObject, starAudio);
        }
    }

    void SetFailAnimation() {
        // The panel shrinks from 1.5 to normal size over 0.4 seconds while it fades in over 0.2.
        TFUIAnimation.AddScaleAnimation(AniPanel.gameObject, new Vector3(1.5f, 1.5f, 1), Vector3.one, 0.4f, 0);
        TFUIAnimation.AddAlphaAnimation(AniPanel.gameObject, 0, 1, 0.2f, 0);
        TFGameManager.instance.ClearMonster();
    }

    public void ClickClosePanel() {
        // A quick fight removes only this panel. Otherwise the fight manager's object is
        // destroyed, if it exists, and the game manager decides whether to change map.
        if (isQuickFight) {
            Destroy(gameObject);
        } else {
            if (null != TFFightManager.instance) {
                Destroy(TFFightManager.instance.gameObject);
            }
            TFGameManager.instance.CheckChangeMap();
        }
    }

    public void CloseScorePanel() {
        TFLoadDataManage.instance.PlayMusic(0);
        // Fade-out takes 0.35 s and the upgrade call runs at 0.4 s. Both come before the destroy
        // at 0.5 s, which would cancel a pending Invoke if it fired first.
        TFUIAnimation.AddAlphaAnimation(gameObject, 1, 0, 0.35f, 0);
        if(null != TFFightPanelAnimation.instance){
            TFFightPanelAnimation.instance.CloseFightAnimationPanel();
        }
        Invoke("OpenPlayerUpgrade", 0.4f);
        Destroy(gameObject, 0.5f);
    }

    void OpenPlayerUpgrade() {
        ChangeServerData.GetInstance.OtherPlayerGride();
    }
    /// <summary>
    /// Pairs a prop's server id with the amount gained in this fight.
    /// </summary>
    public struct GainPop {
        public int id;
        public int stackCount;
    }

    void SaveGetPropData() {
        // The prefab has to load first because CreateGetProp instantiates it for every reward
        // shown below.
        pfbItemGetProp = TFGameTool.LoadUIObject("ItemGetProp");
        JsonData rootList = TFNetWorkManager.instance.jsRootData ["player"];
        ChangeServerData.GetInstance.PlayerDataUpdate(rootList);
        MainSceneOperation.Instance.UpdatePlayerInfo();
        List<PropData> lsAdd = new List<PropData>();
        List<GainPop> lsGain = new List<GainPop>();
        JsonData rootList1 = TFNetWorkManager.instance.jsRootData ["addList"];
        // Props in addList are saved as new entries, and their whole stack count is shown.
        for (int i = 0; i < rootList1.Count; i++)
        {
            PropData propData = ChangeServerData.GetInstance.UpdatePropData(rootList1[i]);
            lsAdd.Add(propData);
            PropDataManage.GetInstance.SavePropData(propData);
        }
        JsonData rootList2 = TFNetWorkManager.instance.jsRootData ["gainProp"];
        for (int i = 0; i < rootList2.Count; i++) {
            GainPop pop;
            pop = new GainPop();
            pop.id = (int)rootList2 [i] ["id"];
            pop.stackCount = (int)rootList2 [i] ["stackCount"];
            lsGain.Add(pop);
        }

        for (int i = 0; i < lsAdd.Count; i++) {
            CreateGetProp(lsAdd[i], lsAdd[i].propStackCount);
        }

        for (int i = 0; i < lsGain.Count; i++) {
            // Existing props get their stack raised by the gain. A stack of 5 with a gain of 3 is
            // saved as 8, and the item shows 3.
            PropData prop = PropDataManage.GetInstance.GetPropDataServerId(lsGain[i].id);
            PropType propType = PropDataManage.GetInstance.PropTypeBack(prop.propTypeID);
            int newCount = prop.propStackCount + lsGain[i].stackCount;
            PropDataManage.GetInstance.ChangeStackCount(prop.propServerID, newCount, propType);
            CreateGetProp(prop, lsGain[i].stackCount);
        }
    }

    void CreateGetProp(PropData prop, int count) {
        GameObject item = TFGameTool.InstantiateUIObject(pfbItemGetProp, Gird.transform);
        UITexture busker = item.GetComponentInChildren<UITexture>();
        LoadTexture.GetInsatnce.FindBundleTexture(prop.propItemID, TextureType.Prop, busker.transform);
        UISprite back = item.GetComponentInChildren<UISprite>();
        // The background sprite is picked by quality, so a matching ground_ sprite must exist for
        // each quality.
        back.spriteName = "ground_" + prop.propQuality;
	
        UILabel label = item.transform.Find("nameLabel").GetComponent<UILabel>();
        string color = TFWordWithTableClass.GetInstance().GetColorRGB(prop.propQuality);
        label.text = color + (prop.propName);
	
        UILabel labelNum = item.transform.Find("numLabel").GetComponent<UILabel>();
        labelNum.text = count.ToString();
        UIButton btn = item.GetComponent<UIButton>();
        // The handler captures prop, so each item opens the tip for its own prop.
        EventDelegate.Add(btn.onClick, () => {
            UIButton btnSelf = UIButton.current;
            TWFunctionClass yy = new TWFunctionClass();
            yy.DialogPropGift(transform, btnSelf.transform, prop.propID, prop.propTypeID, true);
        });
        Gird.Reposition();
    }

    void ClickOpenPropTip() {
        UIButton btn = UIButton.current;
        // The button name must parse as an integer or this throws.
        int iid = int.Parse(btn.name);
        TWFunctionClass yy = new TWFunctionClass();
        yy.DialogPropGift(transform, btn.transform, iid, 0, false);
    }

    public void ClickOpenFailHelp() {
        ClickClosePanel();
        // ClickClosePanel has already run, but Destroy takes effect only at the end of the frame,
        // so UIButton.current is still readable here.
        UIButton btn = UIButton.current;
        // The coroutine runs on MainSceneOperation so the delayed call outlives this panel.
        MainSceneOperation.Instance.StartCoroutine(OpenFailHelpPanel(btn.name));
    }

    IEnumerator OpenFailHelpPanel(string id) {
        yield return new WaitForSeconds(0.3f);
        // The button's name selects recruit, strengthen or train. Any other name does nothing.
        if (id == "Button1") {
            MainSceneOperation.Instance.BtnEvent(MainBtnEvent.BtnRecrute, MainSceneOperation.Instance.gameObject);
        } else if (id == "Button2") {
            MainSceneOperation.Instance.BtnEvent(MainBtnEvent.BtnStrengthe, MainSceneOperation.Instance.gameObject);
        } else if (id == "Button3") {
            MainSceneOperation.Instance.BtnEvent(MainBtnEvent.BtnTrain, MainSceneOperation.Instance.gameObject);
        }
    }
}
