/*
 * Plays back a PK card battle from results already stored in TFPKManager. Start loads the card and
 * text prefabs and lays out both teams, the left with dir -1 and the right with dir 1. PlayPKFight
 * moves the teams three steps forward, then SetFightEvent replays each FightCardData record in
 * order. For each record, FindCurrentFightCard picks the attacking and hurt cards, and the round
 * plays attack, dodge or damage, buff, death and explosion effects with fixed waits between them.
 * Shared fields such as curHitCard, curHurtCard, hurtDir and the shanbi, baoji and gedang flags
 * carry one round's state between methods, and each side's kill streak is reported to
 * TFPKFightPanel.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// 卡牌管理类
/// </summary>
public class TFCardManager : MonoBehaviour
{
    #region 字段

    // 单例模式
    public static TFCardManager instance;

    /// <summary>
    /// PK技能特效
    /// </summary>
    private GameObject pfbPKSkillEffect;

    /// <summary>
    /// PK血量文本
    /// </summary>
    private GameObject pfbPKHPText;

    /// <summary>
    /// PK技能文本
    /// </summary>
    private GameObject pfbPKSkillText;

    /// <summary>
    /// PK特殊技能文本
    /// </summary>
    private GameObject pfbPKBuffText;

    /// <summary>
    /// 先手的文本
    /// </summary>
    private GameObject pfbPKFirstText;

    /// <summary>
    /// 爆炸的文本
    /// </summary>
    private GameObject pfbPKExploeText;

    /// <summary>
    /// 卡牌间相隔距离
    /// </summary>
    private int cardOffsetX = 160;

    /// <summary>
    /// Set in Start to half of cardOffsetX: 160 * 0.5 = 80.
    /// </summary>
    [HideInInspector]
    public int cardAddX;                                              // 交替的返回的值

    /// <summary>
    /// 卡牌预设
    /// </summary>
    private GameObject pfbHeroCard;
    /// <summary>
    /// Parent for the cards and most effect and text objects, which are placed in its local
    /// coordinates.
    /// </summary>
    [SerializeField]
    private Transform cardParent;                                     // 卡牌父对象

    /// <summary>
    /// 左边卡牌队伍(卡牌群)
    /// </summary>
    private List<TFHeroCard> lsLeftCardTeam = new List<TFHeroCard>();
    /// <summary>
    /// Right team, built with dir 1; a destroyed card's entry compares equal to null and is skipped
    /// by the loops.
    /// </summary>
    private List<TFHeroCard> lsRightCardTeam = new List<TFHeroCard>();

    /// <summary>
    /// 当前PK阵的个数
    /// </summary>
    private int curPkNum = 0;

    /// <summary>
    /// 总的PK阵个数
    /// </summary>
    private int totalPKNum;

    /// <summary>
    /// 当前卡牌数据
    /// </summary>
    private FightCardData curFightCardData;

    /// <summary>
    /// 当前攻击卡牌
    /// </summary>
    public TFHeroCard curHitCard;

    /// <summary>
    /// 当前受击卡牌
    /// </summary>
    public TFHeroCard curHurtCard;

    /// <summary>
    /// Side of the hurt card in the current round: 1 when it was found on the left team, 2 on the
    /// right. It decides whose streak grows, which team steps forward and where texts slide in
    /// from.
    /// </summary>
    private int hurtDir;

    /// <summary>
    /// 向前移动的位置
    /// </summary>
    private int form = 770;

    /// <summary>
    /// 移动到的位置
    /// </summary>
    private int to = 270;

    /// <summary>
    /// 判断卡牌是否死亡
    /// </summary>
    private bool isCardDie = true;

    #region 战斗胜利

    /// <summary>
    /// 左边的名字
    /// </summary>
    private string leftName;

    /// <summary>
    /// 右边的名字
    /// </summary>
    private string rightName;

    /// <summary>
    /// 左边英雄的ID
    /// </summary>
    private int leftHeroID;

    /// <summary>
    /// 左边阵营的连杀次数
    /// </summary>
    private int leftWinNum;

    /// <summary>
    /// 右边英雄的ID
    /// </summary>
    private int rightHeroID;

    /// <summary>
    /// 右边阵营的连杀次数
    /// </summary>
    private int rightWinNum;
    #endregion

    /// <summary>
    /// 技能的时候的音效
    /// </summary>
    [SerializeField]
    private AudioClip skill1Audio;

    /// <summary>
    /// Played 0.35 seconds after every forward step.
    /// </summary>
    [SerializeField]
    private AudioClip forwardAudio;


    /// <summary>
    /// One-round flags for dodge, crit and block: SetFightEvent sets them, and PlayPKHPText turns
    /// them into sprite names and clears them.
    /// </summary>
    private string shanbi;
    private string baoji = string.Empty;
    private string gedang = string.Empty;
    /// <summary>
    /// Damage text for the hurt card, rewritten only when atkHp is above 0.
    /// </summary>
    private string strHp;

    /// <summary>
    /// Hurt card's position, saved when that card is found, so the explosion text can still be
    /// placed after the card is destroyed.
    /// </summary>
    private Vector3 exploePoint;

    #endregion

    #region 方法
    void Awake()
    {
        instance = this;        // 单例模式
    }
    // Use this for initialization
    private void Start()
    {
        cardAddX = (int)(cardOffsetX * .5f);
        pfbHeroCard = TFGameTool.LoadPKObject("HeroCard");
        pfbPKSkillEffect = TFGameTool.LoadPKObject("PKSkillEffect");
        pfbPKHPText = TFGameTool.LoadPKObject("PKHPText");
        pfbPKBuffText = TFGameTool.LoadPKObject("PKBuffText");
        pfbPKSkillText = TFGameTool.LoadPKObject("PKSkillText");
        pfbPKFirstText = TFGameTool.LoadPKObject("PKFirstText");
        pfbPKExploeText = TFGameTool.LoadPKObject("PKExploeText");
        // 创建左、右的卡牌数列
        lsLeftCardTeam = CardTeam(-1);
        lsRightCardTeam = CardTeam(1);
        // One round per record in the manager's fight list.
        totalPKNum = TFPKManager.instance.lsFightCardData.Count;
    }

    /// <summary>
    /// 创建卡牌
    /// </summary>
    public List<TFHeroCard> CardTeam(int dir)
    {
        List<PKHeroData> lsherodata = new List<PKHeroData>();
        List<TFHeroCard> lstfherocard = new List<TFHeroCard>();
        int num = 0;
        // Any dir other than -1 or 1 leaves num at 0 and returns an empty list.
        if (dir == -1)
        {
            num = TFPKManager.instance.lsLeftPKHeroData.Count;
            lsherodata = TFPKManager.instance.lsLeftPKHeroData;
        }
        else if (dir == 1)
        {
            num = TFPKManager.instance.lsRightPKHeroData.Count;
            lsherodata = TFPKManager.instance.lsRightPKHeroData;
        }
        for (int i = 0; i < num; i++)
        {
            // x = ((i + 3) * 160 + 120) * dir, so the first card sits at 600 or -600 and each
            // later card is 160 further out.
            Vector3 pos = new Vector3((i + 3) * cardOffsetX * dir, 0, 0) + new Vector3(120 * dir, 0, 0);
            GameObject goherocard = TFGameTool.InstantiateUIObject(pfbHeroCard,
                cardParent, pos);
            TFHeroCard herocard = goherocard.GetComponent<TFHeroCard>();
            herocard.dir = dir;
            herocard.pkHeroData = lsherodata[i];
            lstfherocard.Add(herocard);
            // Names run left1, left2, ... and right1, right2, ...
            string name = dir == -1 ? "left" : "right";
            goherocard.name = name + (i + 1);
        }
        return lstfherocard;
    }

    /// <summary>
    /// 普通攻击
    /// </summary>
    public void PlayPKFight()
    {
        TFLoadDataManage.instance.PlayMusic(2);
        StartCoroutine(ForwardFight());
    }

    /// <summary>
    /// 卡牌前进
    /// </summary>
    private void HeroCardForward(List<TFHeroCard> lsherocard)
    {
        // Each remaining card plays its own forward animation.
        for (int i = 0; i < lsherocard.Count; i++)
        {
            if (null != lsherocard[i])  // 不为空
            {
                lsherocard[i].PlayForwardAnimation();
            }
        }
        StartCoroutine(PlayForwardAudio());
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    private IEnumerator PlayForwardAudio()
    {
        yield return new WaitForSeconds(.35f);
        TFAudioManager.PlayOneShot(gameObject, forwardAudio);
    }

    /// <summary>
    /// 卡牌的前进战斗
    /// </summary>
    private IEnumerator ForwardFight()
    {
        // Three forward steps 0.7 seconds apart, then the fight rounds start.
        for (int i = 0; i < 3; i++)
        {
            HeroCardForward(lsLeftCardTeam);
            HeroCardForward(lsRightCardTeam);
            yield return new WaitForSeconds(.7f);
        }
        StartCoroutine(SetFightEvent());
    }

    /// <summary>
    /// 设置战斗
    /// </summary>
    private IEnumerator SetFightEvent()
    {
        // One pass per record. The count is fixed in Start, while FindCurrentFightCard keeps its
        // own cursor in curPkNum.
        for (int i = 0; i < totalPKNum; i++)
        {
            FindCurrentFightCard();
            // isCardDie starts true and is set again by each death, so the first-attacker marker
            // shows in the opening round and after every kill, followed by a 1 second pause.
            if (isCardDie)
            {
                ShowFirstPKFightTeam();
                yield return new WaitForSeconds(1);
            }

            // atkType 1 is a plain hit with effect 1. atkType 2 shows the skill name and head
            // icon, waits 1.5 seconds, then plays effect 2; skill IDs start at 1, so skillId 4
            // reads entry 3.
            if (curFightCardData.hitCardData.atkType == 1) { PlayHitSkillEffect(1); }
            else if (curFightCardData.hitCardData.atkType == 2)
            {
                int skillid = curFightCardData.hitCardData.skillId;
                string skillname = TFGameManager.instance.mtfGameXmlData.lsPKSkillData[skillid - 1].name;
                PlayPKSkillText(skillname, curHitCard.pkHeroData.heroData.headIconID);
                yield return new WaitForSeconds(1.5f);
                PlayHitSkillEffect(2);
            }
            curHitCard.PlayHitAnimation();

            yield return new WaitForSeconds(.3f);
            // The flag must be set before PlayPKHPText, which shows it as the dodge sprite with
            // empty text and then clears it.
            if (curFightCardData.hurtCardData.shanbi == 1)
            {
                shanbi = "shanbi";
                PlayPKHPText(string.Empty, curHurtCard);
                curHurtCard.PlayShanBiAnimation();
                yield return new WaitForSeconds(.5f);
            }
            else
            {
                curHurtCard.PlayHurtAnimation();

                // 播放Buff文本
                PlayPKBuffText();
                // Crit and block flags are set before PlayPKHPText so it can show one or both
                // sprites next to the damage.
                if (curFightCardData.hurtCardData.baoji == 1)
                {
                    baoji = "baoji";
                }
                if (curFightCardData.hurtCardData.gedang == 1)
                {
                    gedang = "gedang";
                }
                // Damage of 0 or less leaves strHp and the card's blood as they were.
                if (curFightCardData.hurtCardData.atkHp > 0)
                {
                    strHp = "-" + curFightCardData.hurtCardData.atkHp;
                    curHurtCard.SetBloodValue(curFightCardData.hurtCardData.atkHp);
                }
                PlayPKHPText(strHp, curHurtCard);
                // 卡牌死亡
                if (curFightCardData.hurtCardData.hurtSiwang == 1)
                {
                    // The hurt card is removed after a short wait so its damage text shows first.
                    yield return new WaitForSeconds(.25f);
                    HandCardDie(curHurtCard);
                    //判断爆炸伤害
                    if (curFightCardData.hurtCardData.boom == 1)
                    {
                        //播放爆炸文本
                        PlayPKExploeText();
                        yield return new WaitForSeconds(.2f);
                        // Explosion damage is applied to the attacking card.
                        if (curFightCardData.hurtCardData.boomHp > 0)
                        {
                            PlayPKHPText("-" + curFightCardData.hurtCardData.boomHp, curHitCard);
                            curHitCard.SetBloodValue(curFightCardData.hurtCardData.boomHp);
                        }
                        // 爆炸伤害致死
                        if (curFightCardData.hurtCardData.hitSiwang == 1)
                        {
                            yield return new WaitForSeconds(.2f);
                            HandHitCardDie();
                            Debug.LogWarning("都死了：特殊处理");
                        }
                    }
//死亡处理
                    HandleCardForward();
                    yield return new WaitForSeconds(.75f);
                }
                else
                {
                    yield return new WaitForSeconds(1f);
                }
            }


           

        }
        // Reached after every record has played.
        TFPKFightPanel.instance.ClickOverPK();                         // 调用结束的方法
    }

    /// <summary>
    /// 处理受击卡牌死亡
    /// </summary>
    /// <param name="herocard"></param>
    private void HandCardDie(TFHeroCard herocard)
    {
        herocard.SetItemHeroInvalid();
        Destroy(herocard.gameObject);
        // The streak goes to the attacker's side. If the hurt card was on the left (hurtDir 1),
        // the right streak grows and the left resets to 0; hurtDir 2 does the reverse. Panel slot
        // 1 is the left side and slot 2 the right.
        if (hurtDir == 1)//右方胜利
        {
            SetHeroMultiWin(ref rightHeroID, curHitCard.pkHeroData.id, ref rightWinNum);
            ClearHeroMultiWin(ref leftHeroID, ref leftWinNum);
            TFPKFightPanel.instance.SetCardWinNum(1, 0);
            TFPKFightPanel.instance.SetCardWinNum(2, rightWinNum);
        }
        else if (hurtDir == 2)//左方胜利
        {
            SetHeroMultiWin(ref leftHeroID, curHitCard.pkHeroData.id, ref leftWinNum);
            ClearHeroMultiWin(ref rightHeroID, ref rightWinNum);
            TFPKFightPanel.instance.SetCardWinNum(2, 0);
            TFPKFightPanel.instance.SetCardWinNum(1, leftWinNum);
        }

        // Makes the next round show the first-attacker marker again.
        isCardDie = true;
    }

    private void HandHitCardDie()
    {
        // The attacker's side is found by reference in the left list; a card not found there is
        // treated as right.
        bool isleft = false;
        for (int i = 0; i < lsLeftCardTeam.Count; i++)
        {
            if (curHitCard == lsLeftCardTeam[i])
            {
                isleft = true;
                break;
            }
        }
        if (isleft)
        {
            ClearHeroMultiWin(ref leftHeroID, ref leftWinNum);
            TFPKFightPanel.instance.SetCardWinNum(1, 0);
            // The dead attacker's team steps forward, then the attacker gets an empty HP text and
            // is destroyed.
            HeroCardForward(lsLeftCardTeam);
        }
        else
        {
            ClearHeroMultiWin(ref rightHeroID, ref rightWinNum);
            TFPKFightPanel.instance.SetCardWinNum(2, 0);
            HeroCardForward(lsRightCardTeam);
        }
        PlayPKHPText(string.Empty, curHitCard);
        curHitCard.SetItemHeroInvalid();
        Destroy(curHitCard.gameObject);
    }

    /// <summary>
    /// Stores the winning hero's ID and adds one to the streak even when the ID changed, e.g. a
    /// streak of 2 followed by a kill from another hero gives 3. Only ClearHeroMultiWin resets the
    /// streak, when that side loses a card.
    /// </summary>
    private void SetHeroMultiWin(ref int heroid, int targetid, ref int addnum)
    {
        if (heroid != targetid)
        {
            heroid = targetid;
        }
        addnum += 1;
    }

    private void ClearHeroMultiWin(ref int heroid, ref int addnum)
    {
        heroid = 0;
        addnum = 0;
    }

    /// <summary>
    /// 是否处理前移
    /// </summary>
    private void HandleCardForward()
    {
        // The hurt card's own team steps forward: the left team for hurtDir 1, the right team for
        // hurtDir 2.
        if (hurtDir == 1) HeroCardForward(lsLeftCardTeam);
        else if (hurtDir == 2) HeroCardForward(lsRightCardTeam);
    }

    /// <summary>
    /// 显示英雄为先手
    /// </summary>
    private void ShowFirstPKFightTeam()
    {
        // The marker appears at the attacker's position. Its Content tweens from (0,40) to (60,70)
        // tilted -30 degrees when the hurt card is on the left, or to (-60,70) tilted 30 degrees
        // when it is on the right, while shrinking from scale 2 to 1 over 0.2 seconds.
        GameObject goFirst = TFGameTool.InstantiateUIObject(pfbPKFirstText,
            cardParent, curHitCard.transform.localPosition);
        GameObject firsttxt = goFirst.transform.Find("Content").gameObject;

        TweenPosition twposition = null;
        if (hurtDir == 1)
        {
            twposition = TFUIAnimation.AddPostionAnimation(firsttxt, new Vector3(0, 40, 0),
                new Vector3(60, 70, 0), .2f);
            firsttxt.transform.localEulerAngles = new Vector3(0, 0, -30);
        }
        else if (hurtDir == 2)
        {
            twposition = TFUIAnimation.AddPostionAnimation(firsttxt, new Vector3(0, 40, 0),
                new Vector3(-60, 70, 0), .2f);
            firsttxt.transform.localEulerAngles = new Vector3(0, 0, 30);
        }
        twposition.method = UITweener.Method.EaseIn;
        TFUIAnimation.AddScaleAnimation(firsttxt, new Vector3(2, 2, 1),
            Vector3.one, .2f);

        // The marker lasts 1 second; clearing isCardDie keeps it hidden until the next death.
        Destroy(goFirst, 1);
        isCardDie = false;
    }

    /// <summary>
    /// 查找当前的对阵卡牌
    /// </summary>
    private void FindCurrentFightCard()
    {
        // Both cards are cleared first, so a record whose IDs match no living card leaves them
        // null.
        curHitCard = null;
        curHurtCard = null;
        if (curPkNum < totalPKNum)
        {
            int leftcardcount = lsLeftCardTeam.Count;
            int rightcardcount = lsRightCardTeam.Count;
            curFightCardData = TFPKManager.instance.lsFightCardData[curPkNum];
            // Each team loop stops at its first match, so each side gives at most one card per
            // round, either the attacker or the hurt card. A hurt match on the left sets hurtDir
            // 1, and one on the right sets 2.
            for (int i = 0; i < leftcardcount; i++)
            {
                if (null != lsLeftCardTeam[i])
                {
                    // Names are a colour code plus the hero name; a side with no match keeps its
                    // name from earlier rounds.
                    if (curHitCard == null && lsLeftCardTeam[i].pkHeroData.id == curFightCardData.hitCardData.heroId)
                    {
                        curHitCard = lsLeftCardTeam[i];
                        leftName = TFWordWithTableClass.GetInstance().GetColorRGB(lsLeftCardTeam[i].pkHeroData.heroData.color)
                            + lsLeftCardTeam[i].pkHeroData.heroData.heroName;
                        break;
                    }
                    else if (curHurtCard == null && lsLeftCardTeam[i].pkHeroData.id == curFightCardData.hurtCardData.heroId)
                    {
                        curHurtCard = lsLeftCardTeam[i];
                        exploePoint = curHurtCard.transform.localPosition;
                        hurtDir = 1;
                        leftName = TFWordWithTableClass.GetInstance().GetColorRGB(lsLeftCardTeam[i].pkHeroData.heroData.color)
                            + lsLeftCardTeam[i].pkHeroData.heroData.heroName;
                        break;
                    }
                }
            }
            for (int i = 0; i < rightcardcount; i++)
            {
                if (null != lsRightCardTeam[i])
                {
                    if (curHitCard == null && lsRightCardTeam[i].pkHeroData.id == curFightCardData.hitCardData.heroId)
                    {
                        curHitCard = lsRightCardTeam[i];
                        rightName = TFWordWithTableClass.GetInstance().GetColorRGB(lsRightCardTeam[i].pkHeroData.heroData.color)
                            + lsRightCardTeam[i].pkHeroData.heroData.heroName;
                        break;
                    }
                    else if (curHurtCard == null && lsRightCardTeam[i].pkHeroData.id == curFightCardData.hurtCardData.heroId)
                    {
                        curHurtCard = lsRightCardTeam[i];
                        exploePoint = curHurtCard.transform.localPosition;
                        rightName = TFWordWithTableClass.GetInstance().GetColorRGB(lsRightCardTeam[i].pkHeroData.heroData.color)
                            + lsRightCardTeam[i].pkHeroData.heroData.heroName;
                        hurtDir = 2;
                        break;
                    }
                }
            }
            // Moves to the next record; once every record is used, the cards stay null and only
            // the names are sent again.
            curPkNum++;
        }
        TFPKFightPanel.instance.SetPKCardInfo(leftName, rightName);
    }

    /// <summary>
    /// 播放命中特效
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private IEnumerator IEHitSkillEffect(int type, Vector3 pos)
    {
        // The position is taken when the coroutine starts, so the effect lands where the hurt card
        // was even if it moves during the 0.2 second wait.
        yield return new WaitForSeconds(.2f);
        GameObject skilleffect = TFGameTool.InstantiateUIObject(pfbPKSkillEffect,
            cardParent, pos);
        TFPlayTextureAnimation skillanim = skilleffect.GetComponent<TFPlayTextureAnimation>();
        // With no textures for this type, the effect keeps its prefab settings; otherwise it plays
        // once at 0.05 seconds per frame. The sound plays in both cases.
        if (TFPKManager.instance.dicHitSkillEffect.ContainsKey(type))
        {
            skillanim.currentAnimation.lsTexture = TFPKManager.instance.dicHitSkillEffect[type];
            skillanim.currentAnimation.isOnce = true;
            skillanim.currentAnimation.frameSpeed = .05f;
        }
        TFAudioManager.PlayOneShot(gameObject, skill1Audio);
    }

    /// <summary>
    /// 创建技能特效
    /// </summary>
    /// <param name="type"></param>
    private void PlayHitSkillEffect(int type)
    {
        StartCoroutine(IEHitSkillEffect(type, curHurtCard.transform.localPosition));
    }

    /// <summary>
    /// 创建PK当前血量文本
    /// </summary>
    /// <param name="text"></param>
    /// <param name="curherocard"></param>
    private void PlayPKHPText(string text, TFHeroCard curherocard)
    {
        GameObject gobuff = TFGameTool.InstantiateUIObject(pfbPKHPText,
            cardParent, curherocard.transform.localPosition);
        UISprite spturebuff1 = gobuff.transform.Find("Content/Sprite1").GetComponent<UISprite>();
        UISprite spturebuff2 = gobuff.transform.Find("Content/Sprite2").GetComponent<UISprite>();
        UILabel hptext = gobuff.GetComponentInChildren<UILabel>();
        // Priority is dodge alone, then crit only or block only in the first sprite, then both.
        // When both apply, crit is raised to y 50 and the text lowered to y -50 to make room. Each
        // flag used is reset to empty so it does not carry into the next text.
        if (shanbi == "shanbi")
        {
            spturebuff1.spriteName = shanbi;
            shanbi = string.Empty;
        }
        else if (baoji == "baoji" && gedang == string.Empty)
        {
            spturebuff1.spriteName = baoji;
            baoji = string.Empty;
        }
        else if (gedang == "gedang" && baoji == string.Empty)
        {
            spturebuff1.spriteName = gedang;
            gedang = string.Empty;
        }
        else if (baoji == "baoji" && gedang == "gedang")
        {
            spturebuff1.spriteName = baoji;
            baoji = string.Empty;
            spturebuff2.spriteName = gedang;
            gedang = string.Empty;
            spturebuff1.transform.localPosition = new Vector3(0, 50, 0);
            hptext.transform.localPosition = new Vector3(0, -50, 0);
        }

        hptext.text = text;
    }

    /// <summary>
    /// 显示技能文本
    /// </summary>
    /// <param name="str"></param>
    private void PlayPKSkillText(string str, int iconid)
    {
        // The skill text is parented to this object, not cardParent. Its head icon loads from a
        // bundle named by icon ID, e.g. Hero/Head/12.assetbundle, and is applied when the download
        // callback runs.
        GameObject skilltext = TFGameTool.InstantiateUIObject(pfbPKSkillText, transform, Vector3.zero);
        UILabel skillname = skilltext.transform.Find("skillname").GetComponent<UILabel>();
        skillname.text = str;
        UITexture icontexture = skilltext.transform.Find("icon").GetComponent<UITexture>();
        TFLoadAssets.instance.GetAssetsSD("Hero/Head/" + iconid + ".assetbundle", (WWW www) =>
        {
            AssetBundle assetBundle = www.assetBundle;
            icontexture.mainTexture = assetBundle.mainAsset as Texture;
        });
        // The name slides from x 770 to 270 on the attacker's side: negative x when the hurt card
        // is on the right (hurtDir 2), positive when it is on the left (hurtDir 1).
        if (hurtDir == 2)
        {
            skillname.transform.localPosition = new Vector3(-form, 40, 0);
            TweenPosition twposition1 = TFUIAnimation.AddPostionAnimation(skillname.gameObject, new Vector3(-form, 50, 0),
                new Vector3(-to, 50, 0), .35f);
            twposition1.method = UITweener.Method.BounceIn;
        }
        else if (hurtDir == 1)
        {
            skillname.transform.localPosition = new Vector3(form, 40, 0);
            TweenPosition twposition1 = TFUIAnimation.AddPostionAnimation(skillname.gameObject, new Vector3(form, 50, 0),
                new Vector3(to, 50, 0), .35f);
            twposition1.method = UITweener.Method.BounceIn;
        }
        TFUIAnimation.AddScaleAnimation(skillname.gameObject, Vector3.one, new Vector3(2, 2, 2), .2f, 1.2f);

        // The name label is removed after 1.4 seconds, inside the 1.5 second wait in
        // SetFightEvent.
        Destroy(skillname.gameObject, 1.4f);
    }

    /// <summary>
    /// 显示Buff文本
    /// </summary>
    private void PlayPKBuffText()
    {
        // Buffs for both cards run in parallel, each starting after 0.4 seconds.
        StartCoroutine(HitBuff());
        StartCoroutine(HurtBuff());
    }

    /// <summary>
    /// 主动攻击方Buff
    /// </summary>
    private IEnumerator HitBuff()
    {
        yield return new WaitForSeconds(.4f);
        int hitbuffcount = curFightCardData.hurtCardData.lsHitPKBuff.Count;
        // Attacker buffs are skipped when the explosion killed the attacker; entries are spaced
        // 0.2 seconds apart, with no wait after the last.
        if (curFightCardData.hurtCardData.hitSiwang != 1 && hitbuffcount > 0)//非连锁死亡
        {
            for (int i = 0; i < hitbuffcount; i++)
            {
                CreatePKBuffText(curFightCardData.hurtCardData.lsHitPKBuff[i].buffType,
                    curFightCardData.hurtCardData.lsHitPKBuff[i].changeValue, curHitCard, i);
                if (hitbuffcount > 1 && i != hitbuffcount - 1)
                {
                    yield return new WaitForSeconds(.2f);
                }
            }
        }
    }

    /// <summary>
    /// 被动攻击Buff
    /// </summary>
    private IEnumerator HurtBuff()
    {
        yield return new WaitForSeconds(.4f);
        int hurtbuffcount = curFightCardData.hurtCardData.lsHurtPKBuff.Count;
        // Hurt-card buffs are skipped when that card died this round.
        if (curFightCardData.hurtCardData.hurtSiwang != 1 && hurtbuffcount > 0)//非死亡
        {
            for (int i = 0; i < hurtbuffcount; i++)
            {
                CreatePKBuffText(curFightCardData.hurtCardData.lsHurtPKBuff[i].buffType,
                    curFightCardData.hurtCardData.lsHurtPKBuff[i].changeValue, curHurtCard, i);
                if (hurtbuffcount > 1 && i != hurtbuffcount - 1)
                {
                    yield return new WaitForSeconds(.2f);
                }
            }
        }
    }

    /// <summary>
    /// 创建Buff文本
    /// </summary>
    /// <param name="type">buff类型</param>
    /// <param name="changevalue">改变值</param>
    /// <param name="herocard">被攻击的英雄</param>
    /// <param name="id">标记id</param>
    private void CreatePKBuffText(int type, int changevalue, TFHeroCard herocard, int id)
    {
        // Each entry sits 30 lower than the one before: index 0 at +50, 1 at +20, 2 at -10
        // relative to the card.
        GameObject gobuff = TFGameTool.InstantiateUIObject(pfbPKBuffText,
            cardParent, herocard.transform.localPosition + new Vector3(0, id * -30 + 50, 0));
        UISprite spturebuff1 = gobuff.transform.Find("Content/Label/Sprite1").
                 GetComponent<UISprite>();
        UISprite spturebuff2 = gobuff.transform.Find("Content/Label/Sprite2").
            GetComponent<UISprite>();
        // Sprite names are built from the buff type and the change value.
        spturebuff1.spriteName = "e" + type;
        spturebuff1.MakePixelPerfect();
        spturebuff2.spriteName = "em" + changevalue;
        spturebuff2.MakePixelPerfect();
        // Pixel-perfect sizing must come first so the widths are real. The label then shifts right
        // by half the width difference plus 10, e.g. widths 60 and 40 give 20 * 0.5 + 10 = 20.
        int addXvalue = spturebuff1.width - spturebuff2.width;
        addXvalue = (int)(addXvalue * 0.5f) + 10;
        gobuff.transform.Find("Content/Label").localPosition += new Vector3(addXvalue, 0, 0);
    }


    /// <summary>
    /// 显示爆炸文本
    /// </summary>
    private void PlayPKExploeText()
    {
        // Placed 50 above the hurt card's saved position.
        TFGameTool.InstantiateUIObject(pfbPKExploeText, cardParent,
            exploePoint + new Vector3(0, 50, 0));
    }
    #endregion
}
