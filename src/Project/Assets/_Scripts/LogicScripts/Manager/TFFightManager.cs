/*
 * Drives the in-battle layer through a scene-wide static instance: Start loads effect prefabs,
 * builds the skill bar and the energy display, places markers at the map's magic start and end
 * points, and asks each tower to set up its weapon. Skill energy runs from 0 to 30 through the
 * SkillEnergy property, which refreshes the skill buttons and the bar on every change; energy
 * points flying to the bar each add 2 when they land. The static texture caches for skills, weapon
 * effects and monster heads are filled from asset bundles before a fight and cleared by
 * ClearFightAssets. The other public methods spawn short-lived effects, and most of them do
 * nothing outside a fight.
 */
using System.Collections.Generic;
using UnityEngine;

public class TFFightManager : MonoBehaviour {

    public static TFFightManager instance;

    public Transform skillFrame;
    [HideInInspector]
    public Vector3 skillFramePos;
    public UISlider energySlider;
    public UILabel energyLabel;
    private int skillEnergy;
    /// <summary>
    /// Every write is clamped to 0–30 and then passed to CheckSkillEnergy; for example, 29 + 2 is
    /// stored as 30.
    /// </summary>
    public int SkillEnergy
    {
        get
        {
            return skillEnergy;
        }
        set
        {
            skillEnergy = value;
            skillEnergy=Mathf.Clamp(skillEnergy, 0, 30);
            CheckSkillEnergy();
        }
    }
    GameObject Sprbg;
    [HideInInspector]
    public List<GameObject> lsSkillNull = new List<GameObject>();

    [HideInInspector]
    public bool isSelectSkill;
    [HideInInspector]
    public GameObject curSkillTipPanel;
    [HideInInspector]
    public GameObject curSelectEffect;
    [HideInInspector]
    public TFSkillManager curSelectSkillManager;
    GameObject pfbSkillHitArea;

    [HideInInspector]
    public Transform skillGird;
    [HideInInspector]
    public GameObject pfbSkillIcon;
    GameObject pfbSkillIconNull;
    [HideInInspector]
    public int skillPosId;
    TFSkillManager[] skillmanagers;

    public Transform end;
    GameObject pfbEnergyPoint;

    private List<GameObject> lsMagic = new List<GameObject>();
    GameObject pfbMagicOrigin;
    GameObject pfbMagicEnd;
    [HideInInspector]
    public GameObject Luxi;
    private List<UILabel> lsSurplusLabel = new List<UILabel>();


    GameObject pfbMonsterBuffEffect;//怪物buff图片效果    

    private List<GameObject> lsBuffSign = new List<GameObject>();//buff标记


    //怪物被火烧效果
    GameObject[] pfbMonsterHramEffect = new GameObject[3];
    //Npc入场。
    GameObject pfbMonsterBrow;
    GameObject pfbMonsterDie;

    int surplusNum = 0;
    GameObject pfbMonsterSur;   //怪物多一个

  
    [HideInInspector]
    public bool isAppearBoss = false;
    GameObject pfbBoss;    //boss出场

    public AudioClip monsterLose;

    /// <summary>
    /// These caches are static, so textures loaded before the fight scene exists are still there
    /// once it starts.
    /// </summary>
    public static Dictionary<int, List<Texture>> dicSkillTexture = new Dictionary<int, List<Texture>>();//技能图片
    public static Dictionary<int, List<Texture>> dicWeaponTexture = new Dictionary<int, List<Texture>>();//武器图片
    public static Dictionary<string, List<Texture>> dicMonsterTexture = new Dictionary<string, List<Texture>>();//怪物头像图片


    /// <summary>
    /// Maps a skill position id to its offset, filled from the game XML in Start.
    /// </summary>
    public Dictionary<int, Vector3> dicSkillPosOffset = new Dictionary<int, Vector3>();

    void Awake()
    {
        instance = this;
        isSelectSkill = false;
        curSelectSkillManager = null;

    }
    void Start()
    {
        skillPosId = 0;
        // Prefabs must be loaded first, because the skill panel and the magic markers created by
        // the later calls instantiate them.
        LoadGameData();
        InitSkillPosOffset();
        InitEnergyBuff();
        CreateMagicRadius();
        CreateEmbraceWeapon();
    }

    void OnDestroy()
    {
        instance = null;
        TFGameManager.instance.CollectAssets();
    }

    void InitSkillPosOffset()
    {
        int count = TFGameManager.instance.mtfGameXmlData.lsSkillPostion.Count;
        for (int i = 0; i < count; i++)
        {
            SkillPos item = TFGameManager.instance.mtfGameXmlData.lsSkillPostion[i];
            // Dictionary.Add throws if two XML entries share an id.
            dicSkillPosOffset.Add(item.id, item.offsetPos);
        }
    }

    void InitEnergyBuff()
    {
        CreateSkillPanel();
        for (int i = 0; i < pfbMonsterHramEffect.Length; i++)
        {
            // Loads MonsterHramEffect1 to MonsterHramEffect3, one per array slot.
            pfbMonsterHramEffect[i] = TFGameTool.LoadDeputyPrefab("MonsterHramEffect" + (i + 1));
        }
        for (int i = 0; i < 4; i++)
        {
            // Buff sign prefabs are stored in order, so CreateBuffSign's id 1 to 4 maps to list
            // index 0 to 3.
            GameObject pfbBuffSign = TFGameTool.LoadDeputyPrefab("BuffSign" + (i + 1));
            lsBuffSign.Add(pfbBuffSign);
        }
    }


    void LoadGameData()
    {
        pfbSkillIcon = TFGameTool.LoadDeputyPrefab("SkillIcon");
        pfbSkillIconNull = TFGameTool.LoadDeputyPrefab("SkillIconNull");
        pfbEnergyPoint = TFGameTool.LoadUIObject("EnergyPoint");
        pfbMagicOrigin = TFGameTool.LoadDeputyPrefab("MagicOrigin");
        pfbMagicEnd = TFGameTool.LoadDeputyPrefab("MagicEnd");
        pfbMonsterSur = TFGameTool.LoadDeputyPrefab("MonsterSur");
        pfbMonsterBuffEffect = TFGameTool.LoadDeputyPrefab("MonsterBuffEffect");
        pfbMonsterBrow = TFGameTool.LoadDeputyPrefab("MonsterBrow");
        pfbMonsterDie = TFGameTool.LoadDeputyPrefab("MonsterDie");
        pfbBoss = TFGameTool.LoadDeputyPrefab("BossEffect");

        pfbSkillHitArea = TFGameTool.LoadDeputyPrefab("SkillHitArea");
    }


    void CreateSkillPanel()
    {
        if (TFWelcomePanel.isFirstPlayGame)
        {
            // On first play the energy bar is hidden and the towers create no skills.
            energySlider.gameObject.SetActive(false);
        }
        skillGird = transform.Find("Skill/Gird");
        // Divides the world position by the menu panel's scale to store the frame position without
        // that scale.
        skillFramePos = skillFrame.position / TFMainMenuPanel.instance.scale;

        Vector3 begin = new Vector3(-315, 50, 0);
        for (int i = 0; i < 8; i++)
        {
            // Eight empty slots start at x = -315 and step by 90, so the last one sits at x = 315,
            // all at y = 50.
            GameObject skillNull = TFGameTool.InstantiateUIObject(pfbSkillIconNull, skillGird, new Vector3(i * 90, 0, 0) + begin);
            lsSkillNull.Add(skillNull);
        }

        if (!TFWelcomePanel.isFirstPlayGame)
        {
            int count = TFGameManager.instance.lsTower.Count;
            for (int i = 0; i < count; i++)
            {
                TFGameManager.instance.lsTower[i].CreateSkilll();
            }
        }
       
        // Skill managers have to be collected before SkillEnergy is set, because the setter walks
        // this array during a fight.
        skillmanagers = transform.GetComponentsInChildren<TFSkillManager>();
        SkillEnergy = 20;
    }

    /// <summary>
    /// 加载技能图片
    /// </summary>
    static void LoadSkillImage()
    {
        // Used as an ordered list of distinct skill ids: the key is the insertion index and the
        // value is the id.
        Dictionary<int, int> dicSkillName = new Dictionary<int, int>();
        dicSkillTexture.Clear();
        int towercount = TFGameManager.instance.lsTower.Count;
        for (int i = 0; i < towercount; i++)
        {
            HeroXmlData herodata = StoreXMLDataManage.GetInstance.GetHeroIdData(TFGameManager.instance.lsTower[i].heroData.tableId);
            int id = herodata.towerSkill;
            // A skill id of 0 means the hero has no tower skill and is skipped.
            if (id == 0)
            {
                continue;
            }
            if (!dicSkillName.ContainsValue(id))
            {
                int count = dicSkillName.Count;
                dicSkillName[count] = id;
            }
        }

        int skillcount = dicSkillName.Count;
        // When no tower has a skill, completion is reported at once, since no bundle callback will
        // ever do it.
        if (skillcount == 0)
        {
            if (null != TFFightPanelAnimation.instance)
            {
                TFFightPanelAnimation.instance.LoadNormalFightAssetsOver();
            }
            return;
        }
        for (int j = 0; j < skillcount; j++)
        {
            int value = j;
            int skillnameid = dicSkillName[value];            
            if (!dicSkillTexture.ContainsKey(skillnameid))
            {                
                string skillname = "SkillTexture/" + skillnameid + ".assetbundle";                
                // Bundles load asynchronously; each callback saves its textures and reports
                // completion once the cache holds as many entries as there are distinct skills.
                TFLoadAssets.instance.GetAssetsSD(skillname, (www) =>
                {
                    AssetBundle assetBundle = www.assetBundle;
                    Object[] textures = assetBundle.LoadAll();
                    List<Texture> lstexture = new List<Texture>();

                    for (int k = 0; k < textures.Length; k++)
                    {
                        lstexture.Add(textures[k] as Texture);
                    }
                    dicSkillTexture[skillnameid] = lstexture;

                    if (dicSkillTexture.Count == skillcount)
                    {
                        if (null != TFFightPanelAnimation.instance)
                        {
                            TFFightPanelAnimation.instance.LoadNormalFightAssetsOver();
                        }
                    }
                    // Unload(false) frees the bundle but keeps the textures just loaded, which the
                    // cache still references.
                    assetBundle.Unload(false);                    
                });
            }


        }
    }


    /// <summary>
    /// 加载指定技能
    /// </summary>
    public static void LoadSignSkillTexture(int skillnameid)
    {

        // Loads a single skill's textures on demand if they are not cached yet, with no completion
        // callback.
        if (!dicSkillTexture.ContainsKey(skillnameid))
        {
            string skillname = "SkillTexture/" + skillnameid + ".assetbundle";
            TFLoadAssets.instance.GetAssetsSD(skillname, (www) =>
            {
                AssetBundle assetBundle = www.assetBundle;
                Object[] textures = assetBundle.LoadAll();
                List<Texture> lstexture = new List<Texture>();

                for (int j = 0; j < textures.Length; j++)
                {
                    lstexture.Add(textures[j] as Texture);
                }
                dicSkillTexture[skillnameid] = lstexture;

                assetBundle.Unload(false);
            });
        }
    }

    public GameObject CreateSkillHitArea(Vector3 pos, float scale)
    {
        return TFGameTool.InstantiateUIObject(pfbSkillHitArea, transform, pos, scale);
    }

    /// <summary>
    /// 加载武器图片
    /// </summary>
    static void LoadWeaponEffectImage()
    {
        Dictionary<int, int> dicSkillName = new Dictionary<int, int>();
        dicWeaponTexture.Clear();
        int towercount = TFGameManager.instance.lsTower.Count;
        for (int i = 0; i < towercount; i++)
        {
            // Tower ids are 1-based, so 1 is subtracted to index the attribute list.
            int towerId = TFGameManager.instance.lsTower[i].towerData.towerId - 1;
            TowerAttribute info = TFGameManager.instance.mtfGameXmlData.lsTowerAttribute[towerId];
            int id = info.weaponeffectid;
            if (id == 0)
            {
                continue;
            }
            if (!dicSkillName.ContainsValue(id))
            {
                int count = dicSkillName.Count;
                dicSkillName[count] = id;
            }
        }

        // Unlike the skill path, weapon loading reports no completion, so only the skill bundles
        // decide when the fight assets count as ready.
        int skillcount = dicSkillName.Count;
        for (int i = 0; i < skillcount; i++)
        {
            int value = i;
            int weaponid = dicSkillName[value];
            if (!dicWeaponTexture.ContainsKey(weaponid))
            {
                string weaponname = "WeaponEffect/" + weaponid + ".assetbundle";
                TFLoadAssets.instance.GetAssetsSD(weaponname, (www) =>
                {
                    AssetBundle assetBundle = www.assetBundle;
                    Object[] textures = assetBundle.LoadAll();
                    List<Texture> lstexture = new List<Texture>();

                    for (int j = 0; j < textures.Length; j++)
                    {
                        lstexture.Add(textures[j] as Texture);
                    }
                    dicWeaponTexture[weaponid] = lstexture;
                                    
                    assetBundle.Unload(false);                    
                });
            }

        }
    }

    /// <summary>
    /// 因为一个地图只有20关，在地图里把战斗全部资源都加载了，极大节省内存，不用像以前一样，每关加载一次。
    /// </summary>
    public static void LoadFightAssets()
    {        
        // Weapon loads are only requested; the skill loads that follow are the ones that report
        // completion.
        LoadWeaponEffectImage();
        LoadSkillImage();
    }

    public void ClearFightAssets()
    {
        // The static caches are cleared so the next map loads its own textures.
        dicSkillTexture.Clear();
        dicWeaponTexture.Clear();
        dicMonsterTexture.Clear();
        lsSkillNull.Clear();
        for (int i = 0; i < lsMagic.Count; i++)
        {
            Destroy(lsMagic[i]);
        }
        if (null != Luxi)
        {
            Destroy(Luxi);
        }

    }


    void CreateMagicRadius()
    {
        // Remaining allowed escapes are the map limit minus failures so far; for example, a limit
        // of 10 with 3 failures shows 7 on each end marker.
        surplusNum = TFGameManager.instance.mtfGameXmlData.failNum - TFGameManager.instance.FailNum;

        int num1 = TFGameManager.instance.mtfGameXmlData.lsMapData[TFGameManager.instance.currentLevelMapId].lsMagicOrigin.Count;
        int num2 = TFGameManager.instance.mtfGameXmlData.lsMapData[TFGameManager.instance.currentLevelMapId].lsMagicEnd.Count;
        for (int i = 0; i < num1; i++)
        {
            Vector3 position = TFGameManager.instance.mtfGameXmlData.lsMapData[TFGameManager.instance.currentLevelMapId].lsMagicOrigin[i];
            GameObject magicOrigin = TFGameTool.InstantiateUIObject(pfbMagicOrigin, position);

            lsMagic.Add(magicOrigin);

        }

        for (int i = 0; i < num2; i++)
        {
            Vector3 position = TFGameManager.instance.mtfGameXmlData.lsMapData[TFGameManager.instance.currentLevelMapId].lsMagicEnd[i];
            GameObject magicEnd = TFGameTool.InstantiateUIObject(pfbMagicEnd, position);
            UILabel showsurplusNum = magicEnd.GetComponentInChildren<UILabel>();
            showsurplusNum.text = surplusNum.ToString();
            lsSurplusLabel.Add(showsurplusNum);

            lsMagic.Add(magicEnd);
        }

        // The Luxi object appears only for level ids below 10, placed 115 units right of the first
        // end marker, so such maps need at least one end marker.
        if (TFGameManager.instance.CurrentLevelId < 10)
        {
            GameObject prefabLuxi = TFGameTool.LoadDeputyPrefab("Luxi");

            Vector3 luxipos = TFGameManager.instance.mtfGameXmlData.lsMapData[TFGameManager.instance.currentLevelMapId].lsMagicEnd[0] + new Vector3(115, 0);
            Luxi = TFGameTool.InstantiateUIObject(prefabLuxi, luxipos);

        }

    }

    public void CreateWeaponEffect(int id, Vector3 pos)
    {
        if (TFGameManager.instance.isInFight)
        {
            // Both the offset for id and dicWeaponTexture[id] must already exist; the indexers
            // throw for an id that was never loaded.
            Vector3 offSet = TFGameManager.instance.mtfGameXmlData.dicWeaponEffectPos[id];
            Vector3 v1 = offSet + pos;
            GameObject effect = TFGameTool.InstantiateUIObject(TFMainMenuPanel.instance.pfbTextureAnimation, v1);
            TFPlayTextureAnimation animation = effect.GetComponent<TFPlayTextureAnimation>();
            animation.currentAnimation.lsTexture = dicWeaponTexture[id];
            // isOnce makes the texture animation play a single time.
            animation.currentAnimation.isOnce = true;
        }

    }

    public void CreateEmbraceWeapon()
    {
        int count = TFGameManager.instance.lsTower.Count;
        for (int i = 0; i < count; i++)
        {
            TFGameManager.instance.lsTower[i].CreateEmbraceWeapon();
        }
    }

    public GameObject CreateBuffSign(Transform parent, int id, Vector3 pos, int depth)
    {
        // Returns null outside a fight, so callers must handle a missing sign.
        if (TFGameManager.instance.isInFight)
        {
            GameObject signPrefab = lsBuffSign[id - 1];
            GameObject sign = TFGameTool.InstantiateUIObject(signPrefab, parent, pos);
            UISprite signSprite = sign.GetComponent<UISprite>();
            signSprite.depth = depth;
            return sign;
        }
        return null;
    }

    public void CreateMonsterBuffHitEffect(Transform target, string buffname)
    {
        // The effect appears 80 units above the target's local position, parented to the element
        // root.
        Vector3 effectpos = target.localPosition + new Vector3(0, 80, 0);
        GameObject effect = TFGameTool.InstantiateUIObject(pfbMonsterBuffEffect, TFGameManager.instance.ElementRoot, effectpos);
        UISprite image = effect.GetComponentInChildren<UISprite>();
        image.spriteName = buffname;
    }

    public void CreateMonsterBrow(Vector3 pos)
    {
        // Random.Range with ints excludes the upper bound, so i is 0 to 5 and a mark appears five
        // times in six.
        int i = Random.Range(0, 6);
        if (i <= 4)
        {
            GameObject monsterBrow = TFGameTool.InstantiateUIObject(pfbMonsterBrow, TFGameManager.instance.ElementRoot, pos);

            int value = Random.Range(0, 30);
            // Tilt is 0 to 29 degrees and the sprite is one of brow1 to brow5.
            monsterBrow.transform.localEulerAngles = new Vector3(0, 0, value);
            int in1 = Random.Range(1, 6);
            monsterBrow.GetComponent<UISprite>().spriteName = "brow" + in1;

        }

    }

    public void CreateMonsterDie(Vector3 pos)
    {
        TFGameTool.InstantiateUIObject(pfbMonsterDie, TFGameManager.instance.ElementRoot, pos);
    }


    //提示剩余怪物    
    public void TipSurplusMonster()
    {
        // Runs only while failures have not passed the map limit and a fight is running.
        if (TFGameManager.instance.FailNum <= TFGameManager.instance.mtfGameXmlData.failNum && TFGameManager.instance.isInFight)
        {

            TFAudioManager.PlayOneShot(gameObject, monsterLose);
            surplusNum = TFGameManager.instance.mtfGameXmlData.failNum - TFGameManager.instance.FailNum;

            for (int i = 0; i < lsSurplusLabel.Count; i++)
            {
                lsSurplusLabel[i].text = surplusNum.ToString();
            }
            // An indicator that already exists is reused rather than stacked; each call schedules
            // its removal 0.8 seconds later.
            if (null == Sprbg)
            {
                Sprbg = TFGameTool.InstantiateUIObject(pfbMonsterSur, transform);
            }

            Destroy(Sprbg, 0.8f);

        }

    }

    public void CheckSkillEnergy()
    {
        if (TFWelcomePanel.isFirstPlayGame)
        {
            return;
        }
        if (TFGameManager.instance.isInFight)
        {
            foreach (var item in skillmanagers)
            {
                // Each skill gets true when energy is below its cost and false when it is
                // affordable.
                if (skillEnergy < item.skillData.skillCost)
                {
                    item.SetEnergySkillEnable(true);
                }
                else
                {
                    item.SetEnergySkillEnable(false);
                }
            }

            // With 20 energy the bar shows 20 / 30 ≈ 0.67 and the label reads "20 / 30".
            energySlider.value = (float)skillEnergy / 30;
            energyLabel.text = skillEnergy + " / " + 30;
        }

    }

    public void ShowEnergyPoint(Transform target)
    {
        if (!TFWelcomePanel.isFirstPlayGame)
        {
            GameObject energypoint = TFGameTool.InstantiateUIObject(pfbEnergyPoint, transform, target.localPosition);
            TweenTransform tweenTransform = energypoint.AddComponent<TweenTransform>();
            Transform from = target;
            tweenTransform.from = from;
            tweenTransform.to = end;
            float dis = Vector3.Distance(end.position, from.position);
            // Duration grows with the world distance to the bar, at 0.7 seconds per unit.
            tweenTransform.duration = dis * 0.7f;
            EventDelegate.Add(tweenTransform.onFinished, () =>
            {
                // Energy is added through the static instance and the setter, so it stays clamped
                // and the skills refresh when the point lands.
                instance.SkillEnergy += 2;
                Destroy(energypoint);
            });
        }
    }

    public void ResetSkill()
    {
        // curSelectSkillManager must be set before this is called, since its frame sprite is
        // changed first.
        curSelectSkillManager.selectFrame.spriteName = "skill_frame1";
        isSelectSkill = false;
        Destroy(curSkillTipPanel);
        Destroy(curSelectEffect);

    }

    public void CreateSkillMonsterHramEffect(Vector3 pos, int hramvalue)
    {
        // Picks one of the three harm effect prefabs at random; the number is shown on the
        // effect's label.
        int value = Random.Range(0, pfbMonsterHramEffect.Length);

        GameObject effect = TFGameTool.InstantiateUIObject(pfbMonsterHramEffect[value], pos);
        UILabel hramlabel = effect.GetComponentInChildren<UILabel>();
        hramlabel.text = hramvalue.ToString();

        Destroy(effect, 0.8f);
    }

    public void CreateBoosAppearAni()
    {
        TFShakeCamera shakeCamera = TFGameManager.instance.ElementRoot.gameObject.GetComponent<TFShakeCamera>();
        // Any shake component already running is removed so the new one starts fresh.
        if (shakeCamera)
        {
            Destroy(shakeCamera);
        }
        shakeCamera = TFGameManager.instance.ElementRoot.gameObject.AddComponent<TFShakeCamera>();
        shakeCamera.shakeCount = 200;

        GameObject pfbBossEffect = TFGameTool.InstantiateUIObject(pfbBoss, transform);
        isAppearBoss = true;

        // The shake component is removed after 2.3 seconds and the boss effect after 2.5 seconds;
        // isAppearBoss is not reset here.
        Destroy(shakeCamera, 2.3f);
        Destroy(pfbBossEffect, 2.5f);

    }

}
