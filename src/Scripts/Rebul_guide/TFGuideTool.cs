/*
 * Drives the beginner guide's on-screen aids: story dialogs, small speech bubbles, a highlight
 * button that pulls a target control above other UI, the two-step skill guide, new-feature and
 * base-introduction panels, and enabling or disabling empty tower slots. One scene object holds
 * it, reached through GetInstance, and each prefab is loaded on first use and cached in a field.
 * Most methods pull a target out of its UI hierarchy, wait for one click on it, then put it back
 * and run a callback that moves the guide on. Dialogs shown during a fight pause the game through
 * Time.timeScale. The serializable card classes at the end hold per-hit battle data, turning buff
 * strings into PKBuffData lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One story line: the hero head icon id used to build the icon's asset bundle path, and the text
/// to show.
/// </summary>
public class StoryDialog
{
    public int iconid;
    public string text;
    public StoryDialog(int iconid,string text)
    {
        this.iconid=iconid;
        this.text=text;
    }
}
/// <summary>
/// Guide helpers kept on one GameObject so coroutines and Destroy calls have a MonoBehaviour to run
/// on.
/// </summary>
public class TFGuideTool : MonoBehaviour {

    private static TFGuideTool instance;
    /// <summary>
    /// Callback run when the new-feature panel closes (by click or countdown) and when the base
    /// introduction panel is clicked.
    /// </summary>
    public TFGuideManager.NoviciateWaveGuide CliclPanelCallBack;

    /// <summary>
    /// Only the most recently shown story dialog is kept here, so it is the one DeleteDialogPanel
    /// destroys.
    /// </summary>
    private  GameObject StoryDialog;
    private GameObject NewFeaturePanel;
    private UILabel yieldTime;
    private UIPanel GuideButtonPanel;
    /// <summary>
    /// Kept after the first build and reused, so later guide steps only move and re-show the same
    /// button.
    /// </summary>
    private GameObject GuideButton;
    private GameObject SkillGuideButton;

    private GameObject pfbStoryDialog;
    private GameObject pfbSmallDialog0;
    private GameObject pfbSmallDialog1;
    private GameObject pfbGuideButtonPanel;
    private GameObject pfbNewFeaturePanel;
    private GameObject pfbNewFeatureEffect;
    private GameObject pfbInvalidTowerTip;
    private GameObject pfbBaseIntroducePanel;

    private GameObject pfbSkillGuideButtonPanel;

    //单例：继承Monobehaviour类，如果场景中没有就用gameobject创建空物体挂载，这样才能访问非静态方法
    //所以在第一次调用GetInstance的时候就要这样创建instance对象
    public static TFGuideTool GetInstance()
    {
        // Reuses an instance already in the scene before creating a new "GuideTool" object, so
        // there is one holder.
        if(null==instance)
        {
            instance=FindObjectOfType<TFGuideTool>();
            if(null==instance)
            {
                instance=new GameObject("GuideTool").AddComponent<TFGuideTool>();
            }
        }
        return instance;
    }

    public void ClearInstance()
    {
        if(null!=instance)
        {
            // Clearing the static field first means the next GetInstance finds or builds a fresh
            // object.
            instance=null;
            Destroy(this.gameObject);
        }
    }

    public void SetTimeScale1()
    {
        // Only toggles between exactly 0 and 1, so any other speed such as 2 is left unchanged.
        if(Time.timeScale==0)
        {
            Time.timeScale=1;
        }
    }

    public void SetTimeScale0()
    {
        if(Time.timeScale==1)
        {
            Time.timeScale=0;
        }
    }

    //把配置表的英雄数据改为本地化数据
    public HeroData ChangeXmlHeroData(HeroXmlData heroxmldata, int herolevel)
    {
        // Stats grow linearly from level 1: attack 100 with attackArg 10 at level 3 gives 100 + 2
        // * 10 = 120; speed and range follow the same rule.
        HeroData herodata =
        new HeroData()
        {
            curLevel = herolevel,
            atk =heroxmldata.attack + (herolevel - 1) * heroxmldata.attackArg,
            atkSpeed = heroxmldata.speed + (herolevel - 1) * heroxmldata.speedArg,
            eqRangValue =heroxmldata.rang + (herolevel - 1) * heroxmldata.rangArg,
            tableId = heroxmldata.heroId,
            heroName = heroxmldata.heroName,
            color = heroxmldata.colorId,
        };
        return herodata;
    }
    //创建指引箭塔，先设为不激活
    public void CreateAttackTower(int posid,int towerid,HeroData herodata)
    {
       
        // The tower is built complete but hidden and disabled until ShowAttackTower activates it
        // by the same id.
        TFTowerManager towermanager=TFGameManager.instance.CreateCompleteTower(posid,towerid,herodata);

        towermanager.enabled =false;
        towermanager.gameObject.SetActive(false);
    }
    //把指引箭塔设为可激活的
    public void ShowAttackTower(int towerid)
    {
        TFGameManager.instance.lsTower[towerid].enabled=true;
        TFGameManager.instance.lsTower[towerid].gameObject.SetActive(true);
        // Skills are created only at reveal time, and cooling skills are switched off so the guide
        // controls when they fire.
        TFGameManager.instance.lsTower[towerid].CreateSkilll();
        TFGameManager.instance.lsTower[towerid].skillManager.SetCoolingSkillEnable(false);
    }

    //显示剧情对话
    public void ShowStoryDialog(StoryDialog stroyclass,int type, EventDelegate.Callback call)
    {
        if(null==pfbStoryDialog)
        {
            // The prefab is loaded once and cached; each call still makes a new dialog instance.
            pfbStoryDialog=TFGameTool.LoadGuideObject("StoryDialog");
        }
        StoryDialog=TFGameTool.InstantiateUIObject(pfbStoryDialog);
        
        UITexture Texture=StoryDialog.transform.Find("Anchor/Icon/Texture").gameObject.GetComponent<UITexture>();
        UILabel label=StoryDialog.transform.Find("Anchor/Label").gameObject.GetComponent<UILabel>();
        UIButton button=StoryDialog.transform.Find("Anchor/Button").gameObject.GetComponent<UIButton>();
        // Added before the caller's callback, so the dialog is gone by the time the next guide
        // step runs.
        EventDelegate.Add(button.onClick,DeleteDialogPanel);
        EventDelegate.Add(button.onClick,call);
        // Type 1 mirrors the layout: flips the button, moves and tilts the icon frame the other
        // way, and shifts the hand and label to the left side.
        if(type==1)
        {
           button.transform.localScale=new Vector3(-1,1,1);
            Texture.transform.parent.localPosition=new Vector3(180,145,0);
            Texture.transform.parent.localEulerAngles=new Vector3(0,0,-12);
            Transform hand=StoryDialog.transform.Find("Anchor/HandTip");
            hand.localPosition=new Vector3(-240,100,0);
            label.transform.localPosition=new Vector3(-212,180,0);
        }
        
        string url="Hero/Head/"+stroyclass.iconid+".assetbundle";
        // The icon arrives asynchronously, so the text may appear before the head image; the
        // bundle is unloaded with false so the loaded texture stays in use.
        TFLoadAssets.instance.GetAssetsSD(url,(WWW www) => 
        { 
            AssetBundle ab = www.assetBundle;
		    Texture.mainTexture = ab.mainAsset as Texture;
		    ab.Unload(false);
        }
        );
       
        label.text=stroyclass.text;
        // The pause is undone elsewhere through SetTimeScale1, not by closing this dialog.
        if(TFGameManager.instance.isInFight)//是否在战斗中
        {
            SetTimeScale0();
        }
    }

    void DeleteDialogPanel()
    {
       if(null!=StoryDialog)
       {
          Destroy(StoryDialog);
       }
    }

    //生成OK对话框 
    public void ShowSmallDialog(int type,string content, Transform parent, Vector3 pos)
    {
        GameObject target=null;
        // Only types 0 and 1 select a prefab; both use the first UILabel found under the instance
        // for the text.
        if(type==0)
        {
            if(null==pfbSmallDialog0)
            {
                pfbSmallDialog0=TFGameTool.LoadGuideObject("SmallDialog0");
            }
            target=pfbSmallDialog0;
        }
        else if(type==1)
        {
            if(null==pfbSmallDialog1)
            {
                pfbSmallDialog1=TFGameTool.LoadGuideObject("SmallDialog1");
            }
            target=pfbSmallDialog1;
        }
        GameObject obj = TFGameTool.InstantiateUIObject(target, parent, pos,0);
        UILabel label = obj.GetComponentInChildren<UILabel>();
        label.text = content;

    }
    //生成塔背后的对话（指引用）
    public void ShowTowerSmallDialog(int type, int id, string content)
    {
       
        Transform parent = TFGameManager.instance.lsTower[id].transform;
        // Type 0 puts the bubble 30 units right of the tower, any other type 30 units left, both
        // 75 units up.
        int offset = type == 0 ? 30 : -30;
        Vector3 pos = new Vector3(offset, 75);
        ShowSmallDialog(type, content, parent, pos);
    }
    //怪物小对话
    public void ShowMonsterSmallDialog(int type, string content)
    {
        // Uses the first object tagged Monster that Unity returns and does nothing when none
        // exists.
        GameObject monster=GameObject.FindGameObjectWithTag("Monster");
        if(null!=monster)
        {
            Vector3 offsetpos=new Vector3(40,-10);
            // Positions the bubble relative to the monster's "hp" child, offset 40 right and 10
            // down.
            Vector3 pos= monster.transform.Find("hp").localPosition+offsetpos;
            ShowSmallDialog(type, content, monster.transform, pos);
        }
    }

    //指引用的按钮，放在单独的panel下，depth比引用物体高，这样按钮才能有效触发
    //type1是向上指,type2是向下指,type3是向左指,type4是向右指
    public void ShowGuideButtonPanel(int type, Vector3 offsetpos, Transform target,TFGuideManager.NoviciateWaveGuide clickNextCall)
    {

        //方便把按钮的target换回去
        Transform originparent = target.parent;
        //防止如果没有父物体然后想换回父物体的时候出了问题，所以就把如果父物体为空设为自己
        if (null == originparent)
        {
            originparent = target;
        }
        //放回原来的位置
        Vector3 originpos = target.localPosition;
        // World position divided by the menu scale gives the local coordinate the guide button is
        // placed at.
        Vector3 pos = target.position;
        //把target的World轴坐标的position值转换为支持local的值
        Vector3 thisPos = pos / TFMainMenuPanel.instance.scale;
        if(null==pfbGuideButtonPanel)
        {
            pfbGuideButtonPanel=TFGameTool.LoadGuideObject("GuideButtonPanel");
        }
        // The panel is created only once; later calls reuse the same button and just re-activate
        // it.
        if (null == GuideButton)
        {
            GuideButtonPanel = TFGameTool.InstantiateUIObject(pfbGuideButtonPanel).GetComponent<UIPanel>();
            GuideButton = GuideButtonPanel.transform.Find("GuideButton").gameObject;
        }
        GuideButton.SetActive(true);
        //获得引用物体的UIPanel的depth(序列)
        int depth = UIPanel.Find(target).depth;
        // Two above the target's own panel depth, so the moved target and button draw over the
        // rest of the UI.
        GuideButtonPanel.depth = depth + 2;

        GuideButton.transform.localPosition = thisPos + offsetpos;
        //当创建指引按钮的时候，自动设定target为指引按钮的子物体，完成新手指引

        //target换为指引父物体的子物体
        target.gameObject.SetActive(false);
        // The target is moved under the guide panel so it renders at that depth; toggling it
        // inactive and active around the move lets its NGUI widgets pick up the new panel.
        target.transform.parent = GuideButton.transform.parent;
        target.gameObject.SetActive(true);
        int cutoutx = 0;
        // Only the first UIButton or UIEventTrigger found gets a hook; the loop stops at it.
        foreach (var comp in target.GetComponents<Component>())
        {
            if (comp is UIButton)
            {
                UIButton button = comp as UIButton;
                EventDelegate.Callback nguicall=null;
                   // One-shot handler: hides the guide button, returns the target to its old
                   // parent and local position, runs the next step, then removes itself so later
                   // clicks behave normally.
                   nguicall = () =>
                {
                    GuideButton.SetActive(false);
                    target.transform.parent = originparent;
                    target.gameObject.SetActive(false);
                    target.transform.localPosition =originpos;
                    target.gameObject.SetActive(true);
                    if (null != clickNextCall)
                    {
                        clickNextCall();
                    }
                    EventDelegate.Remove(button.onClick,nguicall);
               
                  
                };
                EventDelegate.Add(button.onClick ,nguicall);
                break;
            }
            else if (comp is UIEventTrigger)
            {
                UIEventTrigger button = comp as UIEventTrigger;
                EventDelegate.Callback nguicall = null;
                nguicall = () =>
                {
                     // An "Effect" object that went along under the guide panel is looked up
                     // before the target moves back, then returned to the original parent too.
                     Transform fromeffect=target.transform.parent.Find("Effect");
                    GuideButton.SetActive(false);
                    target.transform.parent = originparent;
                    target.gameObject.SetActive(false);
                    target.transform.localPosition =originpos;
                    target.gameObject.SetActive(true);
                    if(null!=fromeffect)
                    {
                        fromeffect.parent=originparent;
                    }
                    if (null != clickNextCall)
                    {
                        clickNextCall();
                    }
                    // Removes from the same event list it was added to, chosen by the same
                    // onClick-then-onPress test.
                    if(button.onClick.Count>0)
                    {
                       EventDelegate.Remove(button.onClick ,nguicall);
                    }
                    else if(button.onPress.Count>0)
                    {
                        EventDelegate.Remove(button.onPress ,nguicall);
                    }
                    
                  
                };
                // Hooks onClick if the trigger already has click handlers, otherwise onPress if it
                // has press handlers; with neither, no handler is added.
                if(button.onClick.Count>0)
                {
                     EventDelegate.Add(button.onClick ,nguicall);
                }
                else if(button.onPress.Count>0)
                {
                    EventDelegate.Add(button.onPress ,nguicall);
                }
                
                break;
            }
        }
        // The target must carry a BoxCollider; its width sets the square highlight, e.g. width 100
        // gives a 100 by 100 background.
        cutoutx = (int)target.GetComponent<BoxCollider>().size.x;
        UISprite button1 = GuideButton.transform.Find("Background").GetComponent<UISprite>();
        //按钮根据触发物体的大小而变化大小
        button1.SetDimensions(cutoutx, cutoutx);
        Transform hand = GuideButton.transform.Find("Hand");
        // The hand sits half the background height plus 30 away from the centre, e.g. height 100
        // gives 80.
        int roffset = button1.height / 2 + 30;
        if (type == 1)
        {
            hand.localPosition = new Vector3(0, roffset);
            hand.localEulerAngles = Vector3.zero;
            hand.localScale = Vector3.one;
        }
        else if(type==2)
        {
            // Pointing down mirrors the hand vertically instead of rotating it.
            hand.localPosition = new Vector3(0, -roffset);
            hand.localEulerAngles = Vector3.zero;
            hand.localScale = new Vector3(1, -1, 1);
        }
        else if (type == 3)
        {
            // Left and right rotate the hand by 90 and -90 degrees around z with no mirroring.
            hand.localPosition = new Vector3(-roffset, 0);
            hand.localEulerAngles = new Vector3(0, 0, 90);
            hand.localScale = Vector3.one;
        }
        else if (type == 4)
        {
            hand.localPosition = new Vector3(roffset, 0);
            hand.localEulerAngles = new Vector3(0, 0, -90);
            hand.localScale = Vector3.one;
        }
    }
    public void DeleteGuideButtonPanel()
    {
        // Looks the panel up by the name "GuideButtonPanel" in the scene rather than through the
        // cached field.
        GameObject obj=GameObject.Find("GuideButtonPanel");
        if(null!=obj)
        {
            Destroy(obj);
        }
    }
    /// <summary>
    /// First skill guide step: lifts the skill button above the UI, places the guide marker 60
    /// units above it and waits for one click.
    /// </summary>
    public void ShowSkillGuide1ButtonPanel(Transform target, EventDelegate.Callback clickCall)
    {
        Transform originparent = target.parent;
        Vector3 originpos = target.localPosition;
        Vector3 pos = target.position;
        //把target的World轴坐标的position值转换为支持local的值
        Vector3 thisPos = pos / TFMainMenuPanel.instance.scale;
        if(null==pfbSkillGuideButtonPanel)
        {
            pfbSkillGuideButtonPanel=TFGameTool.LoadGuideObject("SkillGuideButtonPanel");
        }
        if (null == SkillGuideButton)
        {
            Transform obj = TFGameTool.InstantiateUIObject(pfbSkillGuideButtonPanel).transform;
            
            SkillGuideButton = obj.transform.Find("SkillGuideButton").gameObject;
        }

        SkillGuideButton.transform.localPosition = thisPos+new Vector3(0,60);

        target.gameObject.SetActive(false);
        target.transform.parent = SkillGuideButton.transform.parent;
        target.gameObject.SetActive(true);
        // The marker's collider is off during this step so the click reaches the lifted skill
        // button, not the marker.
        SkillGuideButton.collider.enabled=false;
        if(TFGameManager.instance.isInFight)
        {
            SetTimeScale0();
        }
        // The target must have a UIButton; the handler puts it back, runs the callback once and
        // removes itself.
        UIButton button = target.GetComponent<UIButton>();
        EventDelegate.Callback nguicall = null;
        nguicall = () =>
        {
            target.transform.parent = originparent;
            target.gameObject.SetActive(false);
            target.transform.localPosition = originpos;
            target.gameObject.SetActive(true);
            if (null != clickCall)
            {
                clickCall();
            }
            EventDelegate.Remove(button.onClick,nguicall);
        };
        EventDelegate.Add(button.onClick, nguicall);
    }
    /// <summary>
    /// Second skill guide step; it needs the button built by ShowSkillGuide1ButtonPanel because it
    /// uses SkillGuideButton without creating it.
    /// </summary>
    public void ShowSkillGuide2ButtonPanel(Vector3 pos, EventDelegate.Callback clickCall)
    {
        SkillGuideButton.transform.localPosition = pos;
        // The collider comes back on here so the marker itself now receives the press.
        SkillGuideButton.collider.enabled=true;
        UIEventTrigger button = SkillGuideButton.GetComponent<UIEventTrigger>();
         UISprite bgimage = SkillGuideButton.transform.Find("bg").GetComponent<UISprite>();
         bgimage.spriteName = "shifang";
        EventDelegate.Callback nguicall = null;
        nguicall = () =>
        {
            // Resumes the time paused in the first step before running the callback.
            TFGuideTool.GetInstance().SetTimeScale1();
            if (null != clickCall)
            {
                clickCall();
            }
            // Destroys the marker's whole parent panel, so the cached SkillGuideButton becomes
            // null and the next first step builds a new one.
            Destroy((SkillGuideButton.transform.parent).gameObject);
        };
        EventDelegate.Add(button.onPress, nguicall);
    }

    //显示新解锁功能,type用于区分图片是通用的还是成就图片的new
    public void ShowNewFeaturePanel(int type,int titleid)
    {
        if(null==pfbNewFeaturePanel)
        {
            pfbNewFeaturePanel=TFGameTool.LoadGuideObject("NewFeaturePanel");
        }
        NewFeaturePanel=TFGameTool.InstantiateUIObject(pfbNewFeaturePanel);
        yieldTime=NewFeaturePanel.transform.Find("yieldLabel").gameObject.GetComponent<UILabel>();
        UIButton button=NewFeaturePanel.GetComponentInChildren<UIButton>();
        // Set replaces any handlers the prefab had, so a click only goes through AddDestroyEvent.
        EventDelegate.Set(button.onClick,()=>
        {
        AddDestroyEvent();
        }
        );
        // Type 1 shows title tit1, type 2 shows tit2; any other value shows neither.
        if(type==1)
        {
            NewFeaturePanel.transform.Find("title/tit1").gameObject.SetActive(true);
        }
        else if(type==2)
        {
          NewFeaturePanel.transform.Find("title/tit2").gameObject.SetActive(true);
        }
        UITexture featuretexture=NewFeaturePanel.transform.Find("new").gameObject.GetComponent<UITexture>();
        Texture newbg=null;
        
        // The feature picture is picked by titleid and loaded asynchronously, like the story icon.
        string url="UITexture/Guide/new"+titleid+".assetbundle";
                    TFLoadAssets.instance.GetAssetsSD(url,(WWW www) => 
        { 
            AssetBundle ab = www.assetBundle;
		    newbg = ab.mainAsset as Texture;
            featuretexture.mainTexture =newbg;
		    ab.Unload(false);
        }
        );


        // Started by name so AddDestroyEvent can stop it by the same name when the panel is
        // clicked first.
        StartCoroutine("AutoDestroy");
    }

    IEnumerator AutoDestroy()
    {
        // Counts down from 6, updating the label each second as "(6)" through "(0)", then closes
        // the panel.
        int time=6;
        yieldTime.text="("+time+")";
        while(time>0)
        {
           yield return new WaitForSeconds(1);
            time--;
            yieldTime.text="("+time+")";
        }
        AddDestroyEvent();
    }

    void AddDestroyEvent()
    {
         // The null check makes the close run once: whichever comes first, click or countdown,
         // destroys the panel and runs the callback.
         if (null != NewFeaturePanel)
            {
                // Stopping the countdown keeps it from writing to the label of the destroyed
                // panel.
                StopCoroutine("AutoDestroy");
                Destroy(NewFeaturePanel);
             if (null != CliclPanelCallBack)
            {
                CliclPanelCallBack();
            }
            }
    }

    //创建解锁功能时的流星动画
    public void CreateNewFeatureEffect(Transform target,EventDelegate.Callback callback)
    {
        if(null==pfbNewFeatureEffect)
        {
            pfbNewFeatureEffect=TFGameTool.LoadGuideObject("NewFeatureEffect");
        }
        GameObject featureobj=TFGameTool.InstantiateUIObject(pfbNewFeatureEffect);
        Transform effect=featureobj.transform.Find("fEffect");
        // Temporary start marker copying the effect's own parent and local position at normal
        // scale.
        GameObject objfrom=new GameObject();
        objfrom.transform.parent=effect.transform.parent;
        objfrom.transform.localPosition=effect.transform.localPosition;
        objfrom.transform.localScale=Vector3.one;

        // End marker at the target's place, scaled to 0.2, so the effect flies to the target and
        // shrinks.
        GameObject objto=new GameObject();
        objto.transform.parent=target.parent;
        objto.transform.localPosition=target.localPosition;
        objto.transform.localScale=new Vector3(0.2f,0.2f,1);

        TweenTransform tween=effect.gameObject.AddComponent<TweenTransform>();
        tween.from=objfrom.transform;
        tween.to=objto.transform;
        tween.duration=0.8f;
        if(null!=callback)
        {
            // Added before the cleanup handler, so the caller's callback runs before the markers
            // and effect are destroyed.
            EventDelegate.Add(tween.onFinished,callback);
        }
        EventDelegate.Add(tween.onFinished, () =>
        {
            Destroy(objfrom);
            Destroy(objto);
            Destroy(featureobj);
        });
    }

    //把空塔设为有效或无效，并表现图片样式
    public void SetNullTowerEnable(int posid,bool isenable,int waveid)
    {
       
        GameObject nulltower=null;
        // Finds the slot by parsing the name after its first nine characters as the position id;
        // the loop stops at the first match.
        for(int i=0;i<TFGameManager.instance.lsNullTower.Count;i++)
        {
            string nulltowerid=TFGameManager.instance.lsNullTower[i].name.Substring(9);
            if(int.Parse(nulltowerid)==posid)
            {
                nulltower=TFGameManager.instance.lsNullTower[i];
                break;
            }
        }
        // With no slot for this id, one is created, so the rest of the method always has a slot to
        // change.
        if(null==nulltower)
        {
            nulltower= TFGameManager.instance.CreateNullTower(posid);
        }

        // The collider follows the flag, so a disabled slot ignores taps.
        nulltower.collider.enabled = isenable;
         int isok=isenable ? 1 : 0;
        UISprite[] imagecolor=nulltower.GetComponentsInChildren<UISprite>();
        foreach (UISprite image in imagecolor)
        {
            // Enabled slots get white (1,1,1) and draw normally; disabled ones get red set to 0,
            // tinting them cyan.
            image.color = new Color(isok, 1, 1,1);
        }
        GameObject tip=null;
        // Enabling removes one "InvalidTowerTip" child found under the slot.
        if (isenable)
        {
            Transform tiptrans = nulltower.transform.Find("InvalidTowerTip");
             if (null != tiptrans)
            {
                tip = tiptrans.gameObject;
                Destroy(tip);
            }
        }
        else
        {
            // A waveid of 0 disables the slot with no tip; any other value adds a tip reading that
            // the slot unlocks after passing that wave.
            if (waveid !=0)
           {
               if(null==pfbInvalidTowerTip)
               {
                   pfbInvalidTowerTip=TFGameTool.LoadGuideObject("InvalidTowerTip");
               }
            tip = TFGameTool.InstantiateUIObject(pfbInvalidTowerTip, nulltower.transform);
            tip.transform.Find("Label").GetComponent<UILabel>().text = "通过第" + waveid + "波解锁";
           }
        }
    }

    //基地指引
    public void ShowBaseIntroducePanel(int type)
    {
        if(null==pfbBaseIntroducePanel)
        {
           pfbBaseIntroducePanel= TFGameTool.LoadGuideObject("BaseIntroducePanel");
        }
       GameObject baseintroducepanel= TFGameTool.InstantiateUIObject(pfbBaseIntroducePanel);
        UIButton button=baseintroducepanel.GetComponentInChildren<UIButton>();
        // Set replaces the prefab's handlers; the click runs the shared panel callback, then
        // destroys the panel.
        EventDelegate.Set(button.onClick,()=>
        {
            CliclPanelCallBack();
            Destroy(baseintroducepanel);
        }
        );
        UITexture featuretexture=baseintroducepanel.transform.Find("base").GetComponent<UITexture>();
        Texture title=null;
        
        // The picture is chosen by type from the guide bundle and loaded asynchronously.
        string url="UITexture/Guide/base"+type+".assetbundle";
                    TFLoadAssets.instance.GetAssetsSD(url,(WWW www) => 
        { 
            AssetBundle ab = www.assetBundle;
		    title = ab.mainAsset as Texture;
            featuretexture.mainTexture =title;
		    ab.Unload(false);
        }
        );
    }

 }
//hitcard  hitskill  attackType heroid atktype skillid 
[System.Serializable]
public class HitCardData
{
    /// <summary>
    /// The attacking side of one hit: which hero, its attack type and the skill used.
    /// </summary>
    public int heroId;
    public int atkType;
    public int skillId;
    public HitCardData(int heroid,int atktype,int skillid)
    {
        this.heroId = heroid;
        this.atkType = atktype;
        this.skillId = skillid;
    }
}
//hurtcard hurthp  heroname,bedodge,bedcrit,block,hp,be,boom, boomhp，killed, attackbuff
[System.Serializable]
public class HurtCardData
{
    /// <summary>
    /// The defending side of one hit; the buff strings are kept raw and also parsed into the two
    /// lists below.
    /// </summary>
    public int heroId;
    public int shanbi;
    public int baoji;
    public int gedang;
    public int atkHp;
    public int hurtSiwang;
    public int boom;
    public int boomHp;
    public int hitSiwang;
    public string hitBuff;
    public string hurtBuff;
    public List<PKBuffData> lsHitPKBuff=new List<PKBuffData>();
    public List<PKBuffData> lsHurtPKBuff=new List<PKBuffData>();
    public HurtCardData(int heroid,int shanbi, int baoji, int gedang, int atkhp,int hurtsiwang,int boom,int boomhp,int hitsiwang,
        string hitbuff,string hurtbuff)
    {
        this.heroId=heroid;
        this.shanbi=shanbi;
        this.baoji=baoji;
        this.gedang=gedang;
        this.atkHp=atkhp;
        this.hurtSiwang=hurtsiwang;
        this.boom=boom;
        this.boomHp=boomhp;
        this.hitSiwang=hitsiwang;
        this.hitBuff=hitbuff;
        this.hurtBuff=hurtbuff;
        // Parsing runs in the constructor, so the lists always match the strings passed in.
        this.lsHitPKBuff=ChangePKData(hitbuff);
        this.lsHurtPKBuff=ChangePKData(hurtbuff);
    }
    /// <summary>
    /// Reads "type_value" pairs joined by "&amp;": "3_20&amp;5_-10" gives two entries, (3, 20) and
    /// (5, -10); null, empty or "0" gives an empty list.
    /// </summary>
    private List<PKBuffData>ChangePKData(string strdata)
    {
        List<PKBuffData> list=new List<PKBuffData>();
        if(!string.IsNullOrEmpty(strdata)&&strdata!="0")
        {
            if(strdata.Contains("&"))
            {
                string[] durations=strdata.Split('&');
                for(int i=0;i<durations.Length;i++)
                {
                    // Pieces without "_" are skipped; with more than one "_", only the first two
                    // parts are read.
                    if(durations[i].Contains("_"))
                    {
                        PKBuffData pkbuff=new PKBuffData();
                        string[] pktype=durations[i].Split('_');
                        pkbuff.buffType=int.Parse(pktype[0]);
                        pkbuff.changeValue=int.Parse(pktype[1]);
                        list.Add(pkbuff);
                    }
                    
                }
            }
            else if(strdata.Contains("_"))
            {
                PKBuffData pkbuff=new PKBuffData();
                string[] pktype=strdata.Split('_');
                pkbuff.buffType=int.Parse(pktype[0]);
                pkbuff.changeValue=int.Parse(pktype[1]);
                list.Add(pkbuff);
            }
        }
        return list;
    }
}

/// <summary>
/// Pairs the attacking and defending data for one hit; both fields start null and are filled in
/// after construction.
/// </summary>
[System.Serializable]
public class FightCardData
{
    public HitCardData hitCardData;
    public HurtCardData hurtCardData;
    
    public FightCardData()
    {

    }
}
