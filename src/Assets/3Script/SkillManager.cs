/*
 * Handles one hero skill button. Clicking toggles selection through shared TFFightManager flags.
 * While it is selected, pressing outside a rectangle around skillFramePos shows a hit-area
 * preview, and releasing there casts. A cast spends energy, disables the button and runs a
 * cooldown fill tween that re-enables it. It also spawns an effect animation whose frame count
 * times two delayed calls: one damages Monster-tagged objects near the release point, the other
 * shows the damage total. TFUITweenSpriteFill drives the cooldown overlay's fillAmount.
 */
using UnityEngine;
public class TFSkillManager : MonoBehaviour 
{
	/// <summary>
	/// Static, so one preview is shared across all skill buttons, and ClickSelectSkill does nothing
	/// while it exists.
	/// </summary>
	public static GameObject SkillHitArea = null;
	/// <summary>
	/// Pointer position from the UI camera divided by the menu panel's scale; shared by every
	/// instance.
	/// </summary>
	public static Vector3 clickPos;
	public static bool isPress = false;
		
	UILabel skillInfoLabel;

	[HideInInspector]
	public TFTowerManager curTowerManager;
	
	TFMonsterHramValue monsterHarm = new TFMonsterHramValue();

	[HideInInspector]
	public SkillData skillData;

	int totalHramValue;

	[HideInInspector]
	public string heroName;
	
	public UIButton skillButton;
	//选中框
	public UISprite selectFrame;
	//冷却背景
	public UISprite coolingBg;

	public GameObject enableBg;

	int skillHitValue;

	Vector3 hramTipPos;

	string skillInfoText;

	/// <summary>
	/// Half-width and half-height of the area around skillFramePos where presses and releases are
	/// ignored.
	/// </summary>
	float x = 410f;
	float y = 80f;

	void Start () 
	{
		skillButton.normalSprite = skillData.skillId.ToString();
		// Rounded down, e.g. tower hit 120 × atkarg 1.5 = 180.
		skillHitValue = (int)((float)curTowerManager.towerHitValue * skillData.atkarg);
		// Bracketed hex codes and [-] are NGUI label colour tags.
		skillInfoText = skillData.skillName + "  [ffcc00]伤害:[-]" + skillHitValue + "  [ff9933]消耗:[-]" + skillData.skillCost + "  魔导士:[-]" + heroName; 
		monsterHarm.curTowerManager = curTowerManager;
	}	

	void Update () 
	{
		// While the game is paused (timeScale 0), input is ignored.
		if(Time.timeScale == 0)
		{
			return;
		}
		
		if(TFGameManager.instance.isInFight && TFFightManager.instance.curSelectSkillManager == this)
		{
			//当鼠标离开技能按钮时
			if(Input.GetMouseButtonUp(0))
			{
				LaunchSelectSkill();
			}
			
			if(Input.GetMouseButtonDown(0))
			{
				SetHitAreaRadius();
			}
			
			if(null != SkillHitArea && TFFightManager.instance.isSelectSkill)
			{
				// Follows the mouse in the Windows editor and the first touch elsewhere, updating
				// clickPos while a preview exists.
				if(Application.platform == RuntimePlatform.WindowsEditor)
				{
					clickPos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition)/ TFMainMenuPanel.instance.scale;
				}else if(Input.touchCount > 0){
					clickPos = UICamera.currentCamera.ScreenToWorldPoint(Input.GetTouch(0).position)/ TFMainMenuPanel.instance.scale;
				}
			}
		}
	}


		//设置魔导士技能的可用
	public void SetEnergySkillEnable(bool iseanble)
	{
		enableBg.SetActive(iseanble);
	}

		//发射魔导士的使用技能
	public void LaunchSelectSkill()
	{
		if(skillButton.isEnabled && TFFightManager.instance.isSelectSkill)
		{
			clickPos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition)/ TFMainMenuPanel.instance.scale;
			
			hramTipPos = clickPos;

			// Example: with skillFramePos (0, -300), a release at (100, -250) is 100 and 50 away,
			// inside ±410 by ±80, so nothing is cast and the selection stays active.
			if(clickPos.x - TFFightManager.instance.skillFramePos.x > (-x) && clickPos.x - TFFightManager.instance.skillFramePos.x < x
			   && clickPos.y - TFFightManager.instance.skillFramePos.y > (-y) && clickPos.y - TFFightManager.instance.skillFramePos.y < y)
			{
				return;
			}

			CreateSkill();
		}
	}


		//设置魔导士的可使用攻击区域
	public void SetHitAreaRadius()
	{
		if(skillButton.isEnabled && TFFightManager.instance.isSelectSkill)
		{
			clickPos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition)/ TFMainMenuPanel.instance.scale;
			
			if(clickPos.x - TFFightManager.instance.skillFramePos.x > (-x) && clickPos.x - TFFightManager.instance.skillFramePos.x < x
			   && clickPos.y - TFFightManager.instance.skillFramePos.y > (-y) && clickPos.y - TFFightManager.instance.skillFramePos.y < y)
			{
				return;
			}
			
			// Preview scale, e.g. atkArea 250 gives 2; actual hits compare distances against
			// atkArea itself.
			float radius = skillData.atkArea / 250f * 2;

			SkillHitArea = TFFightManager.instance.CreateSkillHitArea(clickPos, radius);
		}
	}

		//点击魔导士技能按钮
	public void ClickSelectSkill()
	{
		if(null != SkillHitArea)
		{
			return;
		}
		
		// Picking another button resets the old one before taking over; clicking the same button
		// just toggles isSelectSkill off.
		if(null == TFFightManager.instance.curSelectSkillManager)
		{
			TFFightManager.instance.curSelectSkillManager = this;
		}else if(gameObject != TFFightManager.instance.curSelectSkillManager.gameObject)
		{	
			TFFightManager.instance.ResetSkill();

			TFFightManager.instance.curSelectSkillManager = this;
		}
		
		TFFightManager.instance.isSelectSkill = !TFFightManager.instance.isSelectSkill;
		
		if(TFFightManager.instance.isSelectSkill)
		{
			TFFightManager.instance.curSelectEffect = TFMainMenuPanel.instance.CreateSelectEffect(UIButton.current.transform, Vector3.zero, 130, 5, 1f);
			
			// The tip panel is skipped on the first play-through.
			if(!TFWelcomePanel.isFirstPlayGame)
			{
				//创建魔导士技能介绍面板
				TFFightManager.instance.curSkillTipPanel = TFMainMenuPanel.instance.OpenHeroSmallTipPanel(transform.parent.parent);

				skillInfoLabel = TFFightManager.instance.curSkillTipPanel.GetComponentInChildren<UILabel>();
				
				skillInfoLabel.text = skillInfoText;
			}
		}else{
			if(null != TFFightManager.instance.curSelectEffect)
			{
				Destroy(TFFightManager.instance.curSelectEffect);
			}
			
			if(null != TFFightManager.instance.curSkillTipPanel)
			{
				Destroy(TFFightManager.instance.curSkillTipPanel);
			}
		}
	}
		
#region  释放技能后的通用流程

		//释放魔导士的技能
	void CreateSkill()
	{
		if(null != SkillHitArea)
		{
			Destroy(SkillHitArea);
		}
		
		TFFightManager.instance.isSelectSkill = false;
		
		if(null != TFFightManager.instance.curSkillTipPanel)
		{
			Destroy(TFFightManager.instance.curSkillTipPanel);
		}
		
		if(null != TFFightManager.instance.curSelectEffect)
		{
			Destroy(TFFightManager.instance.curSelectEffect);
		}
		
		// Energy is spent at cast time; the button stays disabled until the cooldown tween
		// finishes.
		TFFightManager.instance.SkillEnergy -= skillData.skillCost;
		
		skillButton.isEnabled = false;
		
		TFUITweenSpriteFill mTFUITweenSpriteFill = coolingBg.GetComponent<TFUITweenSpriteFill>();
		
		// An older tween is removed so the new one starts from full; the fill goes from 1 to 0
		// over skillCd seconds.
		if(mTFUITweenSpriteFill)
		{
			Destroy(mTFUITweenSpriteFill);
		}
		
		mTFUITweenSpriteFill = coolingBg.gameObject.AddComponent<TFUITweenSpriteFill>();
	
		mTFUITweenSpriteFill.duration = skillData.skillCd;
		mTFUITweenSpriteFill.from = 1;
		mTFUITweenSpriteFill.to = 0;
		
		EventDelegate.Add(mTFUITweenSpriteFill.onFinished, new EventDelegate(delegate()
			{
				skillButton.isEnabled = true;
				
				coolingBg.fillAmount = 0f;
				
				TFFightManager.instance.CheckSkillEnergy();
				
				if(TFWelcomePanel.isFirstPlayGame)
				{
					TFGameStoryPanel.instance.SetTowerSkill(this);
				}
			}
		));
		
		selectFrame.spriteName = "skill_frame1";

		//设置技能特效
		SetSkillEffectImage();

	}


	public void SetCoolingSkillEnable(bool isenable)
	{
		skillButton.isEnabled = isenable;
		
		// When disabled the overlay is full; when enabled it is empty.
		float fillValue = isenable ? 0 : 1;
		
		coolingBg.fillAmount = fillValue;
	}

		//释放技能后的特效信息
	void SetSkillEffectImage()
	{
		clickPos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition)/ TFMainMenuPanel.instance.scale;

		int skillid = TFFightManager.instance.curSelectSkillManager.skillData.skillId;

		// The indexer throws if this skill id has no offset entry.
		Vector3 fitpos = TFFightManager.instance.dicSkillPosOffset[skillid] + clickPos;

		GameObject textureAnimation = TFGameTool.InstantiateUIObject(TFMainMenuPanel.instance.pfbTextureAnimation, TFGameManager.instance.ElementRoot, fitpos);

		TFPlayTextureAnimation mTFPlayTextureAnimation = textureAnimation.GetComponent<TFPlayTextureAnimation>();
		
		if(TFFightManager.dicSkillTexture.ContainsKey(skillid))
		{
			mTFPlayTextureAnimation.currentAnimation.lsTexture = TFFightManager.dicSkillTexture[skillid];
			mTFPlayTextureAnimation.currentAnimation.isOnce = true;

			// At 0.1 s per frame, damage lands at 60% and the number at 90%, e.g. 20 frames gives
			// 1.2 s and 1.8 s; without cached textures neither call runs.
			float curdata = mTFPlayTextureAnimation.currentAnimation.lsTexture.Count * 0.1f * 0.6f;

			float harmEffectdata = mTFPlayTextureAnimation.currentAnimation.lsTexture.Count * 0.1f * 0.9f;

			Invoke("LaunchSkillHarm", curdata);
			Invoke("LaunchSkillHarmEffect", harmEffectdata);
		}
	}

		//对怪物群造成掉血
	void LaunchSkillHarm()
	{
		totalHramValue = 0;

		GameObject[] monsterObjs = GameObject.FindGameObjectsWithTag("Monster");
		
		foreach(GameObject obj in monsterObjs)
		{
			// Measured from hramTipPos, the release point saved in LaunchSelectSkill.
			float dis = Vector3.Distance(hramTipPos, obj.transform.localPosition);
			
			if(dis < skillData.atkArea)
			{		
				monsterHarm.resultValue = skillHitValue;
				
				monsterHarm.SetCurrentHitValue(obj, skillData.addBuffId);
						
				// Sums the nominal damage, e.g. three monsters × 180 = 540.
				totalHramValue += skillHitValue;
			}
		}
	}


		//技能伤害值
	void LaunchSkillHarmEffect()
	{
		Vector3 mpos = hramTipPos;
		
		// Places the total above and to the right of the release point.
		mpos.x += 20f;
		mpos.y += 50f;
		
		TFFightManager.instance.CreateSkillMonsterHramEffect(mpos, totalHramValue);
	}

#endregion
}

/// <summary>
/// The value setter writes fillAmount, fetching the UISprite on first use.
/// </summary>
public class TFUITweenSpriteFill : UITweener
{
	[Range(0f, 1f)]
	public float from = 1f;
	[Range(0f, 1f)]
	public float to = 1f;

	UISprite uiSprite;

	float mvalue;
	
	public float value
	{
		get { return mvalue; }
		set
		{
			mvalue = value;
			
			if(null == uiSprite)
			{
				uiSprite = GetComponent<UISprite>();
			}
			
			uiSprite.fillAmount = mvalue;
		}
	}

	///
	/// Tween the value.
	///

	protected override void OnUpdate (float factor, bool isFinished) 
	{ 
		// Linear blend, e.g. from 1 to 0 at factor 0.25 gives 0.75.
		value = from * (1 - factor) + to * factor;
	}

	///
	/// Start the tweening operation.
	///

	static public TweenVolume Begin (GameObject go, float duration, float targetVolume)
	{
		TweenVolume comp = UITweener.Begin<TweenVolume>(go, duration);

		comp.from = comp.value;
		comp.to = targetVolume;
		return comp;
	}

	/// <summary>
	/// Copies the current fill into from, or into to below, so the tween can resume from the
	/// present state.
	/// </summary>
	public override void SetStartToCurrentValue () 
	{ 
		from = value;
	}

	public override void SetEndToCurrentValue () 
	{ 
		to = value;
	}
}
