/*
 * Manages one tower placed at a formation slot: it positions the tower's textures, the optional
 * hero sprite and the sign, and it computes attack interval, range and damage from the tower and
 * hero data. In a fight, a 2D trigger collider gathers monsters into lsHitAreaMonster, and
 * heroStatus drives a loop. FixedUpdate plays the hit animation, and its animation event spawns
 * weapons. The ChangeAnimation coroutine then waits launchInterval before switching back to Hit.
 * Outside a fight, pressing the tower opens a range frame with upgrade and delete buttons. These
 * use a two-click confirm, post requests to the tower server URL, and replace or remove the tower
 * from the success callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 攻击塔管理 每个阵位点的信息
/// </summary>
public class TFTowerManager : TFTextureAnimationBase
{
    /// <summary>
    /// Shared by all towers and keyed by towerType, so each type's sign textures are loaded from an
    /// asset bundle once. The entry is removed when a tower of that type is deleted.
    /// </summary>
    public static Dictionary<int, List<Texture>> dicTowerSignTexture = new Dictionary<int, List<Texture>>();
    /// <summary>
    /// Zero means not yet computed. InstantiateWeapon fills it in on first use, and
    /// InitEmbraceWeapon overwrites it on every call.
    /// </summary>
    private Vector3 createPoint = Vector3.zero;// 创建点
    public GameObject pfbweapon; // 峰会武器
    private TFAttactAnimation heroAnimation; //  英雄攻击动画
    public TextureAnimation towerAnimation; // tower动画
    [HideInInspector]
    public bool isLookAtHitTarget = false; // 是否看怪物
    [HideInInspector]
    public int curPostionId = 0; // 当前塔对应阵位id
    public TowerData towerData; // 塔数据
    public HeroData heroData; // 英雄数据
    [HideInInspector]
    public int curTowerId = 0; // 塔的id
    private float heroHitValue = 0; // 英雄8点伤害
    [HideInInspector]
    public int towerHitValue = 0; //塔对 怪物造成的伤害
    public int hitArea = 0;// 拍摄攻击范围
    [HideInInspector]
    public float launchInterval; // 发射间隔
    [SerializeField]
    private List<GameObject> lsHitAreaMonster = new List<GameObject>(); // 在攻击范围内的怪物
    [HideInInspector]
    public bool isOwnHero = true;// 该塔是否有英雄
    private List<Attribute> heroattribute; // 英雄属性
    private GameObject TowerArea; // 塔攻击范围
    private UITweener tweenerFrame; // 攻击范围框
    private GameObject heroTipPanel; // 英雄信息面板
    private GameObject tSmallButton1, tSmallButton2, tDeleteButton; // 升级、删除按钮
    public static TFHeroManager HeroPanel; // 英雄面板管理
    private GameObject pfbHeroPanel;
    private Vector3 pos; // 小提示面板位置
    private int nexttowerid = 0; // 改塔的上一级塔id
    private UILabel towerHarmLabel; // 伤害信息
    private string towerHarmStr = string.Empty; // 攻击描述字符串
    private float getvalue = 0; // 获取数值
    private CircleCollider2D circle; // 塔攻击范围收集器
    [HideInInspector]
    public TFSkillManager skillManager; // 技能管理器
    private AudioClip launchClip; // 发射声音
    /// <summary>
    /// Defaults to Await, the zero value of the enum. FixedUpdate reads it to choose the hero
    /// animation.
    /// </summary>
    private HeroStatus heroStatus; // 英雄动画状态

    protected override void Start()
    {
        base.Start();
        // Lower towers get a larger depth and draw over higher ones. The hero is drawn at depth +
        // 1 and the sign at depth - 2 relative to this value.
        curTexture.depth = -(int)transform.localPosition.y;// 根据y实时绑定深度
        UIEventTrigger eventPress = GetComponentInChildren<UIEventTrigger>();
        EventDelegate.Add(eventPress.onPress, PressOpenTowerData);
        curTowerId = towerData.towerId;
        if (isOwnHero)
        {
            heroAnimation = transform.Find("mHero").GetComponent<TFAttactAnimation>();
            // Tower ids 23–25 get no hit-animation event. They fire only through
            // CreateEmbraceWeapon and are also ignored by the trigger callbacks.
            if (curTowerId != 23 && curTowerId != 24 && curTowerId != 25) // 排除堡垒类
            {
                heroAnimation.hitAnimation.eventTarget = this.gameObject;
                // The animation calls this method by name through SendMessage-style lookup, so
                // renaming CreateTowetHitWeapon breaks the attack loop.
                heroAnimation.hitAnimation.functionName = "CreateTowetHitWeapon"; // 添加自定义动画属性,攻击事件
            }
            heroAnimation.GetComponent<UITexture>().depth = curTexture.depth + 1;// 英雄调整深度
            UpdateHeroDataValue();
            // lsTowerAttribute is indexed by curTowerId - 1, so tower ids are treated as
            // one-based.
            string localaudio = TFGameManager.instance.mtfGameXmlData.lsTowerAttribute[curTowerId - 1].hitaudio;
            launchClip = Resources.Load("TowerWeapon/" + localaudio) as AudioClip;
        }
        CreateTowerSign(); // 创建塔标记
    }
    public void UpdateHeroDataValue()
    {
        // Interval = initialSpeed × (1 − atkSpeed × speedArg / 50000). For example, initialSpeed 2
        // with atkSpeed × speedArg = 50000 gives 2 × 0 = 0.
        getvalue = towerData.initialSpeed * (1 - heroData.atkSpeed * towerData.speedArg / 50000);
        // Rounds to one decimal by formatting with "f1" and parsing back.
        launchInterval = float.Parse(getvalue.ToString("f1"));
        // The upper bound is the value itself, so this only raises the interval to at least
        // minSpeed. In the example above, 0 becomes minSpeed.
        launchInterval = Mathf.Clamp(launchInterval, towerData.minSpeed, launchInterval);
        // 设定攻击范围
        float initialHitArea = towerData.initialAang * (1 + heroData.range * towerData.rangAtk / 50000);
        // Range = initialAang × (1 + range × rangAtk / 50000), rounded up, then capped at maxRang.
        // For example, 100 with a product of 50000 gives 200.
        hitArea = Mathf.CeilToInt(initialHitArea);
        hitArea = Mathf.Clamp(hitArea, 0, towerData.maxRang); // 主要区别点2
        circle = GetComponent<CircleCollider2D>();
        // The trigger radius equals hitArea, and the range texture in PressOpenTowerData is sized
        // 2 × hitArea to match.
        circle.radius = (float)hitArea;
        HeroXmlData heroidData = StoreXMLDataManage.GetInstance.GetHeroIdData(heroData.tableId);
        // Base attack grows linearly with level. For example, attack 10, level 3 and attackArg 2
        // give 10 + 2 × 2 = 14.
        heroHitValue = heroidData.attack + (heroData.curLevel - 1) * heroidData.attackArg; // 基于表格数据
        // Equipment attack is added before the tower multipliers, and the int cast truncates. For
        // example, (14 + 6) × 2 × 1 = 40.
        towerHitValue = (int)((heroHitValue + heroData.eqAtkValue) * towerData.atkArg * towerData.changeAtkArg); // 计算出塔对怪造成的伤害值         
    }
    private void FixedUpdate()
    {
        // Runs every physics step. The hero animation follows heroStatus, so changing that field
        // is how the code switches between idle and attack.
        PlayAnimation(towerAnimation); // 播放动画
        if (isOwnHero)
        {
            if (heroStatus == HeroStatus.Await) // 等待动画
            {
                heroAnimation.PlayeAwaitAnimation(); // 自定义动画播放
            }
            else if (heroStatus == HeroStatus.Hit) // 攻击动画
            {
                heroAnimation.PlayHitAnimation();
            }
        }
    }
    /// <summary>
    /// 创建塔标记
    /// </summary>
    private void CreateTowerSign()
    {
        if (dicTowerSignTexture.ContainsKey(towerData.towerType))
        {
            SetTowerSignTexture();
        }
        else
        {
            // On a cache miss, the type's textures load asynchronously, and the sign appears only
            // when the callback runs.
            string assetpath = "TowerSignTexture/Type" + towerData.towerType + ".assetbundle";
            TFLoadAssets.instance.GetAssetsSD(assetpath, delegate (WWW www)
            {
                AssetBundle assetbundle = www.assetBundle;
                Object[] objs = assetbundle.LoadAll();
                List<Texture> lstex = new List<Texture>();
                for (int i = 0; i < objs.Length; i++)
                {
                    Texture tex = objs[i] as Texture;
                    lstex.Add(tex);
                }
                // Storing the list before SetTowerSignTexture lets later towers of the same type
                // skip the load.
                dicTowerSignTexture[towerData.towerType] = lstex;
                SetTowerSignTexture();
                // Unload(false) frees the bundle but keeps the textures already loaded, which the
                // cached list still references.
                assetbundle.Unload(false);
            });
        }
    }
    private void SetTowerSignTexture()
    {
        Vector3 signpos = new Vector3(0, -18, 0);
        GameObject tower = TFGameTool.InstantiateUIObject(TFMainMenuPanel.instance.pfbTextureAnimation, this.transform, signpos);
        UITexture towertex = tower.GetComponent<UITexture>();
        // Two below the tower texture, so the sign draws behind both the tower and the hero.
        towertex.depth = curTexture.depth - 2;
        TFPlayTextureAnimation playtowertype = tower.GetComponent<TFPlayTextureAnimation>();
        playtowertype.currentAnimation.lsTexture = dicTowerSignTexture[towerData.towerType];
    }
    private void PressOpenTowerData()
    {
        // Presses are ignored while a skill target is being chosen in the fight scene.
        if (null != TFFightManager.instance) // 战斗界面不允许
        {
            if (TFFightManager.instance.isSelectSkill)
            {
                return;
            }
        }
        // The first press builds the range frame and the hero tip panel. Later presses only
        // reactivate the frame if something else hid it, and do nothing when it is already
        // visible.
        if (null == TowerArea)
        {
            TowerArea = TFGameTool.InstantiateUIObject(TFMainMenuPanel.instance.pfbTowerArea, transform, new Vector3(0, 40, 0));
            UITexture towerAreaTex = TowerArea.GetComponent<UITexture>();
            towerAreaTex.SetDimensions(hitArea * 2, hitArea * 2);
            tweenerFrame = TowerArea.GetComponentInChildren<UITweener>();
            if (isOwnHero)
            {
                // Recalculated here so the tip shows current hero stats before the label is
                // filled.
                UpdateHeroDataValue();
                heroTipPanel = TFMainMenuPanel.instance.OpenHeroSmallTipPanel(TowerArea.transform);
                towerHarmLabel = heroTipPanel.GetComponentInChildren<UILabel>();
                ShowTowerHitData();
            }
            SetTowerRadius();
        }
        else
        {
            if (!TowerArea.activeSelf)
            {
                TowerArea.SetActive(true);
                SetTowerRadius();
            }
        }
    }
    /// <summary>
    /// 显示攻击伤害数值
    /// </summary>
    private void ShowTowerHitData()
    {
        // Maps vocationLevel 1–4 to a title. Any other value keeps the level-1 title.
        string semistr = "初级魔导士";
        if (heroData.vocationLevel == 1)
        {
            semistr = "初级魔导士";
        }
        else if (heroData.vocationLevel == 2)
        {
            semistr = "中级魔导士";
        }
        else if (heroData.vocationLevel == 3)
        {
            semistr = "高级魔导士";
        }
        else if (heroData.vocationLevel == 4)
        {
            semistr = "宗师级魔导士";
        }
        string colorName = TFWordWithTableClass.GetInstance().GetColorRGB(heroData.color) + heroData.heroName + "[-]";
        towerHarmStr = towerData.towerName + "  [ffcc00]伤害:[-]" + towerHitValue + "  [ff9933]魔导士:[-]"
            + colorName + "  Lv" + heroData.curLevel + ":" + semistr;
        // Removes the literal two-character text backslash-n, not real newlines, so the label
        // stays on one line.
        towerHarmStr = towerHarmStr.Replace("\\n", string.Empty);
        towerHarmLabel.text = towerHarmStr;
    }
    private void SetTowerRadius()
    {
        // In a fight the frame is hidden, and the buttons, which are its children, are hidden with
        // it. Outside a fight the tween replays from the start.
        if (TFGameManager.instance.isInFight)
        {
            tweenerFrame.transform.gameObject.SetActive(false);
        }
        else
        {
            tweenerFrame.transform.gameObject.SetActive(true);
            tweenerFrame.ResetToBeginning();
            tweenerFrame.PlayForward();
            CreateTowerButton();
            if (!isOwnHero) // 没有英雄
            {
                // The GameObject name must hold an integer position id from character 9 onward, or
                // int.Parse throws.
                int posid = int.Parse(gameObject.name.Substring(9));
                TFTowerNullHero.OpenHeroPanel(posid);
            }
            if (null != towerHarmLabel)
            {
                ShowTowerHitData();
            }
        }
    }
    /// <summary>
    /// 创建塔提升按钮
    /// </summary>    
    private void CreateTowerButton()
    {
        if (isOwnHero)
        {
            // Tower ids come in blocks of 7. An id with remainder 1 offers two branches, +1 and
            // +4. For example, id 8 shows icontower9 and icontower12. Remainders 0 and 4 are the
            // top of a branch and show the max icon.
            if (curTowerId % 7 == 1)
            {
                CloneTowerButton(ref tSmallButton1, new Vector3(-70, 40, 0), "icontower" + (curTowerId + 1));
                CloneTowerButton(ref tSmallButton2, new Vector3(70, 40, 0), "icontower" + (curTowerId + 4));
            }
            else if (curTowerId % 7 == 0 || curTowerId % 7 == 4)
            {
                CloneTowerButton(ref tSmallButton2, new Vector3(0, 75, 0), "icontowermax");
            }
            else
            {
                CloneTowerButton(ref tSmallButton2, new Vector3(0, 75, 0), "icontowerup");
            }
        }
        // The delete button is created for every tower, with or without a hero.
        CloneTowerButton(ref tDeleteButton, new Vector3(0, -75, 0), "icontowerdel");
    }
    /// <summary>
    /// 克隆塔的按钮
    /// </summary>
    /// <param name="targetbutton"></param>
    /// <param name="pos"></param>
    /// <param name="iconname"></param>
    private void CloneTowerButton(ref GameObject targetbutton, Vector3 pos, string iconname)
    {
        // Buttons are created once and reused. Later calls only reset the sprite, which is how
        // CreateTowerButton clears a pending check mark.
        if (null == targetbutton)
        {
            GameObject pfbtowerbutton = TFGameTool.InstantiateUIObject(TFMainMenuPanel.instance.pfbTowerButton, tweenerFrame.transform, pos);
            pfbtowerbutton.name = iconname;
            targetbutton = pfbtowerbutton;
            UIButton iconbutton = targetbutton.GetComponent<UIButton>();
            EventDelegate.Add(iconbutton.onClick, AddTowerButtonEvent);
            UISprite icon = targetbutton.GetComponentInChildren<UISprite>();
            icon.spriteName = iconname;
        }
        else
        {
            UISprite icon = targetbutton.GetComponentInChildren<UISprite>();
            icon.spriteName = iconname;
        }
    }
    /// <summary>
    /// 给 塔对应按钮添加事件
    /// </summary>
    private void AddTowerButtonEvent()
    {
        UIButton iconbutton = UIButton.current;
        UISprite icon = iconbutton.GetComponentInChildren<UISprite>();
        Vector3 pos1 = iconbutton.transform.position / TFMainMenuPanel.instance.scale;
        // Chooses a tip offset from the button's unscaled position. For example, x ≥ 90 puts the
        // panel at −370 to the left, and y ≤ −60 raises it to 160.
        int value = pos1.x >= 90 ? -370 : 110;
        int value2 = pos1.y <= -60 ? 160 : 110;
        pos = new Vector3(value, value2, 0);
        if (iconbutton.name != "icontowermax") // 满级塔不处理
        {
            if (iconbutton.name != "icontowerdel")
            {
                // Only the second branch button carries the +4 name. The single icontowerup button
                // and the +1 branch both target curTowerId + 1.
                if (iconbutton.name == "icontower" + (curTowerId + 4))
                {
                    nexttowerid = curTowerId + 4;
                }
                else
                {
                    nexttowerid = curTowerId + 1;
                }
            }
            // Two-click confirm. The first click resets all buttons, marks this one with the check
            // sprite and shows a preview. A second click on a checked button performs the action.
            if (icon.spriteName != "icontowercheck") // 等于打叉表示可 升级
            {
                CreateTowerButton(); // 复原塔的按钮
                icon.spriteName = "icontowercheck";
                if (iconbutton.name == "icontowerdel")
                {
                    TFTipPanelManager.GetInstance().DestroyTowerInfoPanel();
                }
                else
                {
                    CheckUpgradeTowerResult(pos); // 判断是否可以进行升级                
                }
            }
            else
            {
                if (iconbutton.name == "icontowerdel")
                {
                    DeleteTower();
                }
                else
                {
                    UpgradeTower();
                    if (TFNetWorkManager.instance.GetResult == "80")
                    {
                        MainSceneOperation.Instance.AdvancedInterface(heroData.serverID);
                        Destroy(TFTipPanelManager.GetInstance().TowerInfoPanel);
                    }
                }
            }
        }
    }
    /// <summary>
    /// 验证 是否可以升级塔
    /// 需要验证升级塔的职业条件    
    /// </summary>
    private void CheckUpgradeTowerResult(Vector3 pos)
    {
        // Asks the server whether the slot's tower, identified by its server id, may become
        // nexttowerid. The tip is built only in the ResultSendEvent callback.
        Dictionary<string, string> datadic = new Dictionary<string, string>()
        {
           {"type","isCanUpgrade"},
           {"towerId",TFGameManager.instance.dicAccreditTowerData[curPostionId].towerServerId.ToString()},
           {"towerTableId",nexttowerid.ToString()},
        };
        TFNetWorkManager.instance.ResultSendEvent = delegate ()
        {
            SetUpgradeTowerTipInfo(pos);
        };
        StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.towerUrl, datadic));
    }
    private void SetUpgradeTowerTipInfo(Vector3 pos)
    {
        // Skips the tip if the range frame was closed before the server replied.
        if (!TowerArea.activeSelf)
        {
            return;
        }
        string updatestr = string.Empty;
        if (curTowerId % 7 == 1)
        {
            // lsTowerData is zero-based, so index curTowerId is tower id curTowerId + 1, and index
            // curTowerId + 3 is id curTowerId + 4. These are the same two branches the buttons
            // offer.
            updatestr = "【" + TFGameManager.instance.mtfGameXmlData.lsTowerData[curTowerId].towerName + "】或者【" + TFGameManager.instance.mtfGameXmlData.lsTowerData[curTowerId + 3].towerName + "】";
        }
        else
        {
            updatestr = "【" + TFGameManager.instance.mtfGameXmlData.lsTowerData[curTowerId].towerName + "】";
        }
        string jobstr = string.Empty;
        // Names the next vocation level the hero would need. For level 4 or other values, jobstr
        // stays empty.
        if (heroData.vocationLevel == 1)
        {
            jobstr = "中级魔导士";
        }
        else if (heroData.vocationLevel == 2)
        {
            jobstr = "高级魔导士";
        }
        else if (heroData.vocationLevel == 3)
        {
            jobstr = "宗师级魔导士";
        }
        string isgetvalue = TFNetWorkManager.instance.GetResult;
        string isUpdatestirng = "[009900]可以升级为:" + updatestr + "[-]";
        string isnotUpdatestring = "[cc0000]不可升级,请将魔导士进阶为:" + jobstr + "[-]";
        // A result of "1" shows the upgradable text. Any other result shows the advancement
        // requirement.
        isgetvalue = isgetvalue == "1" ? isUpdatestirng : isnotUpdatestring;
        TowerData wTower = TFGameManager.instance.mtfGameXmlData.lsTowerData[nexttowerid - 1]; //下一个塔的状态
        // Same formulas as UpdateHeroDataValue, applied to the next tower's data. The preview
        // attack leaves out eqAtkValue.
        float attacvalue = (int)(heroHitValue * wTower.atkArg * wTower.changeAtkArg);
        float lanchgvalue = wTower.initialSpeed * (1 - heroData.atkSpeed * wTower.speedArg / 50000);
        lanchgvalue = float.Parse(lanchgvalue.ToString("f1"));
        lanchgvalue = Mathf.Clamp(lanchgvalue, wTower.minSpeed, lanchgvalue);
        float hitHead = wTower.initialAang * (1 + heroData.range * wTower.rangAtk / 50000);
        hitHead = Mathf.CeilToInt(hitHead);
        hitHead = Mathf.Clamp(hitHead, 0, wTower.maxRang); // 主要区别点2
        string des = wTower.towerDesc;
        string colorName = TFWordWithTableClass.GetInstance().GetColorRGB(heroData.color) + heroData.heroName + "[-]";
        // Next-tower ids 8 through 21 are labelled single-target. All others are labelled area
        // damage.
        string harmstr = nexttowerid > 7 && nexttowerid < 22 ? "单体伤害:" : "群体伤害:";
        string tipstr = "[ff9933]" + wTower.towerName + "[-]" + "\n[ffff00]入驻英雄:[-]" + colorName + "\n[ffff00]"
            + harmstr + "[-]" + attacvalue + "\n[ffff00]攻击速度:[-]" + lanchgvalue + "\n[ffff00]攻击范围:[-]"
            + hitHead + "\n[ffff00]特效效果:[-]" + des + "\n" + isgetvalue;
        TFTipPanelManager.GetInstance().OpenTowerInfoTipPanel(tipstr, this.transform, pos);
    }
    /// <summary>
    /// 塔升级
    /// </summary>
    private void UpgradeTower()
    {
        Dictionary<string, string> datadic = new Dictionary<string, string>()
        {
           {"type","upgrade"},
           {"towerId",TFGameManager.instance.dicAccreditTowerData[curPostionId].towerServerId.ToString()},
           {"towerTableId",nexttowerid.ToString()},
        };
        // On success, the slot's record is replaced with server data and this tower leaves
        // lsTower. A build effect then plays, and the replacement is created after 0.2 s while
        // this object is hidden.
        TFNetWorkManager.instance.ResultSuccessEvent = delegate ()
        {
            UpdateUpgradeTowerData();
            TFGameManager.instance.lsTower.Remove(this); //  从队列中移除该对象,和销毁对象同步进行
            // lsTowerPoint is indexed by position id − 1, and the effect is lowered by 15 units.
            Vector3 towerpos = TFGameManager.instance.mtfGameXmlData.lsMapData[TFGameManager.instance.currentLevelMapId].lsTowerPoint[curPostionId - 1] - new Vector3(0, 15, 0); // 高度修正 15  
            TFMainMenuPanel.instance.CreateBuildTowerEffect(towerpos); // 创建建造导入特效                    
            Invoke("CreateTower", 0.2f);
            gameObject.SetActive(false);
        };
        StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.towerUrl, datadic));
    }
    private void CreateTower()
    {
        TFTowerManager twoerTower = TFGameManager.instance.CreateCompleteTower(curPostionId, nexttowerid, heroData);// 创建升级后塔
        // Assigns the same hero data to the new tower's heroData field after CreateCompleteTower
        // returns.
        twoerTower.heroData = heroData;
        Destroy(this.gameObject);// 销毁原先塔
    }
    /// <summary>
    /// 更新升级塔的数据
    /// </summary>
    private void UpdateUpgradeTowerData()
    {
        SingleTowerPoint singletower = new SingleTowerPoint();// 服务器返回的塔数据
        // Reads the server reply's tower object. Each field must be an integer JSON value for the
        // cast.
        singletower.heroId = (int)TFNetWorkManager.instance.jsRootData["tower"]["heroId"];
        singletower.towerServerId = (int)TFNetWorkManager.instance.jsRootData["tower"]["id"];
        singletower.pointId = (int)TFNetWorkManager.instance.jsRootData["tower"]["pos"];
        singletower.towreId = (int)TFNetWorkManager.instance.jsRootData["tower"]["towerTableId"];
        TFGameManager.instance.dicAccreditTowerData[curPostionId] = singletower;
    }
    /// <summary>
    /// 删除塔
    /// </summary>
    private void DeleteTower()
    {
        Dictionary<string, string> datadic = new Dictionary<string, string>()
        {
           {"type","delete"},
           {"mapId",(TFGameManager.instance.currentLevelMapId  + 1).ToString()},
           {"towerId",TFGameManager.instance.dicAccreditTowerData[curPostionId].towerServerId.ToString()},
        };
        TFNetWorkManager.instance.ResultSuccessEvent = delegate()
        {
            UpdataDelteTowerData();
        };
        StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.towerUrl, datadic));
    }
    private void UpdataDelteTowerData()
    {
        // A hero on a deleted tower is released back to the available pool, and its tower
        // assignment is cleared.
        if (isOwnHero) // 塔上有英雄
        {
            TFGameManager.instance.lsAccreditHero.Remove(heroData);
            TFGameManager.instance.GetPlayerAllHero();
            TFGameManager.instance.GetPlayerCanUseHero(); // 更新可以使用的英雄
            HeroDataManage.GetInstance.StateTwoer(heroData.serverID, string.Empty);
        }
        TFGameManager.instance.dicAccreditTowerData[curPostionId] = null;
        // The slot record is cleared first, and then an empty tower is created in its place.
        TFGameManager.instance.CreateNullTower(curPostionId); // 重新创建空塔,重新释放阵位id
        if (TFGameManager.instance.lsTower.Contains(this))
        {
            TFGameManager.instance.lsTower.Remove(this);
        }
        // Drops the shared sign cache for this type, so the next tower of the type reloads it.
        dicTowerSignTexture.Remove(towerData.towerType);
        Destroy(this.gameObject); // 销毁tower
    }
    /// <summary>
    /// 塔攻击事件
    /// </summary>
    private void CreateTowetHitWeapon() // 事件名 要与动画检视面板 自定义的事件名相同 
    {
        if (isOwnHero == false)
        {
            return;
        }
        // Outside a fight the animation event fires nothing. The loop restarts when monsters enter
        // the trigger.
        if (TFGameManager.instance.isInFight)
        {
            // 清除空对象
            for (int i = 0; i < lsHitAreaMonster.Count; i++)
            {
                // Unity's == null is true for destroyed objects. This removes monsters killed
                // elsewhere, and i-- keeps the index on the shifted item.
                if (null == lsHitAreaMonster[i])
                {
                    lsHitAreaMonster.RemoveAt(i);
                    i--;
                }
            }
            if (towerData.towerType == 1 || towerData.towerType == 4) // 自由输出的塔，可以实现群体攻击
            {
                string localhittype = TFGameManager.instance.mtfGameXmlData.lsTowerAttribute[curTowerId - 1].hittype;
                if (localhittype == "SingleHit" || localhittype == "SingleHitPlexible")
                {
                    // Multi-shot towers fire one weapon per monster, up to four. For example, 6
                    // monsters give 4 weapons and 2 give 2.
                    int teItrationCout = lsHitAreaMonster.Count >= 4 ? 4 : lsHitAreaMonster.Count;
                    for (int i = 0; i < teItrationCout; i++)
                    {
                        InstantiateWeapon(i);
                    }
                }
                else
                {
                    InstantiateWeapon(0);
                }
            }
            else
            {
                InstantiateWeapon(0);
            }
            TFAudioManager.PlayOneShot(gameObject, launchClip);
        }

    }
    /// <summary>
    /// 实例化武器 ,武器追踪的怪物id
    /// </summary>
    /// <param name="id"></param>
    private void InstantiateWeapon(int id)
    {
        // Set before the target check, so the hero idles even when no target exists.
        heroStatus = HeroStatus.Await;
        if (id >= lsHitAreaMonster.Count)
        {
            return;
        }
        if (null == lsHitAreaMonster[id])
        {
            return;
        }
        if (createPoint == Vector3.zero)
        {
            // Computed once, at the hero's position plus half its height, in the tower parent's
            // local space.
            createPoint = transform.localPosition + heroAnimation.transform.localPosition + new Vector3(0, heroAnimation.curTexture.height * 0.5f, 0);
        }
        // Parenting to the tower's parent keeps createPoint and the monster positions in the same
        // coordinate space.
        GameObject weaponobj = TFGameTool.InstantiateUIObject(pfbweapon, transform.parent, createPoint); // transform.parent 数据放入同一父对象否则法球坐标会偏移                 
        TFWeaponBase weapoontrack = weaponobj.GetComponent<TFWeaponBase>();
        weapoontrack.hitTarget = lsHitAreaMonster[id].transform;
        weapoontrack.curTowerManager = this;
        if (isLookAtHitTarget)
        {
            // The hero texture is unflipped (x scale 1) when the target is to the left, and
            // mirrored (−1) otherwise.
            bool needLeftNegative = weapoontrack.hitTarget.localPosition.x < transform.localPosition.x ? true : false;
            int value = needLeftNegative ? 1 : -1;
            heroAnimation.transform.localScale = new Vector3(value, 1, 1);
        }
        // 注册切换动画
        StartCoroutine("ChangeAnimation");
    }
    IEnumerator ChangeAnimation() // 最好放在发射武器之心计时
    {
        // After launchInterval, the hero switches to Hit only if live monsters remain. That
        // replays the hit animation and its weapon event.
        yield return new WaitForSeconds(launchInterval);
        if (lsHitAreaMonster.Count > 0)
        {
            for (int i = 0; i < lsHitAreaMonster.Count; i++)
            {
                if (null == lsHitAreaMonster[i])
                {
                    lsHitAreaMonster.RemoveAt(i);
                    i--;
                }
            }
        }
        if (lsHitAreaMonster.Count > 0)
        {
            heroStatus = HeroStatus.Hit;
        }
        // After a further 0.2 s with no monsters left, the hero returns to idle.
        yield return new WaitForSeconds(0.2f);// 自定义动画时间   heroAnimation.motionDuration       
        if (lsHitAreaMonster.Count > 0)
        {
            for (int i = 0; i < lsHitAreaMonster.Count; i++)
            {
                if (null == lsHitAreaMonster[i])
                {
                    lsHitAreaMonster.RemoveAt(i);
                    i--;
                }
            }
        }
        else
        {
            heroStatus = HeroStatus.Await;
        }
    }
    private enum HeroStatus
    {
        Await = 0,
        Hit = 1,
    }
    /// <summary>
    /// 技能信息
    /// </summary>
    public void CreateSkilll()
    {
        HeroXmlData sdata = StoreXMLDataManage.GetInstance.GetHeroIdData(heroData.tableId);
        // A towerSkill of 0 means no skill. Otherwise the placeholder at skillPosId is replaced by
        // a skill icon at the same position.
        if (sdata.towerSkill != 0)
        {
            GameObject lastskillnull = TFFightManager.instance.lsSkillNull[TFFightManager.instance.skillPosId];
            for (int i = 0; i < TFGameManager.instance.mtfGameXmlData.lsSkillData.Count; i++)
            {
                if (TFGameManager.instance.mtfGameXmlData.lsSkillData[i].skillId == sdata.towerSkill)
                {
                    Vector3 pos = lastskillnull.transform.localPosition;
                    GameObject skillobj = TFGameTool.InstantiateUIObject(TFFightManager.instance.pfbSkillIcon, TFFightManager.instance.skillGird, pos);
                    skillobj.name = "Skill" + sdata.towerSkill;
                    skillManager = skillobj.GetComponent<TFSkillManager>();
                    skillManager.skillData = TFGameManager.instance.mtfGameXmlData.lsSkillData[i];
                    skillManager.curTowerManager = this;
                    skillManager.heroName = TFWordWithTableClass.GetInstance().GetColorRGB(sdata.colorId) + sdata.heroName;
                    Destroy(lastskillnull);// 创建一个删除一个
                    break;
                }
            }
            // Incremented even if no skill data matches, so the next skill takes the next
            // placeholder.
            TFFightManager.instance.skillPosId++;
        }
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Monster" && curTowerId != 23 && curTowerId != 24 && curTowerId != 25)
        {
            // The first monster to enter starts the attack loop when the hero is idle. Later
            // entries only join the list, and duplicates are skipped.
            if (lsHitAreaMonster.Count == 0 && heroStatus == HeroStatus.Await)
            {
                heroStatus = HeroStatus.Hit;
            }
            if (!lsHitAreaMonster.Contains(other.gameObject))
            {
                lsHitAreaMonster.Add(other.gameObject);
            }
        }
    }
    /// <summary>
    ///  碰撞器退出 
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Monster" && curTowerId != 23 && curTowerId != 24 && curTowerId != 25)
        {
            if (lsHitAreaMonster.Contains(other.gameObject))
            {
                lsHitAreaMonster.Remove(other.gameObject);
            }
        }
    }
    /// <summary>
    /// 拥抱武器创建,直接调用
    /// </summary>
    public void CreateEmbraceWeapon()
    {
        // Only tower ids 23–25 take this direct path. Their weapon has no hitTarget and spawns at
        // the hero's full height.
        if (curTowerId == 23 || curTowerId == 24 || curTowerId == 25)
        {
            heroStatus = HeroStatus.Hit;// 修改自定义动画状态
            InitEmbraceWeapon();
        }
    }
    //生成拥抱武器
    private void InitEmbraceWeapon()
    {
        createPoint = transform.localPosition + heroAnimation.transform.localPosition + new Vector3(0, heroAnimation.curTexture.height, 0);
        GameObject weaponobj = TFGameTool.InstantiateUIObject(pfbweapon, transform.parent, createPoint); // transform.parent 数据放入同一父对象否则法球坐标会偏移
        TFWeaponBase towerweaponBase = weaponobj.GetComponent<TFWeaponBase>();
        towerweaponBase.curTowerManager = this;
    }
}
