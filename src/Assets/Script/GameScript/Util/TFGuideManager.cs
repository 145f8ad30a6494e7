/*
 * Runs a scripted tutorial as a singleton Unity component, step by step, keyed by the current
 * level id. SetGuideWave fills three dictionaries of parameterless handlers once, then runs the
 * main-menu handler for TFGameManager.instance.CurrentLevelId, or destroys itself when
 * TFMainMenuPanel reports the player is out of the guide. Each handler is a chain: a step shows a
 * TFGuideTool panel, dialog or arrow and passes the next step as its callback, either directly,
 * through CliclPanelCallBack, or through an EventDelegate added to an NGUI button's onClick or a
 * tween's onFinished. Many steps start coroutines that poll every 0.1 or 0.2 seconds until
 * GuideFindButton.Instance, a panel, or a target transform exists before pointing at it. Shared
 * state is the static lsStoryDialog list walked by waveDialogId, the trainttimes counter, and
 * equipherodata. The in-fight and end-of-fight handlers are registered in the two other public
 * dictionaries rather than called from SetGuideWave.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TFGuideManager : MonoBehaviour {
	/// <summary>
	/// Lazily set by GetInstance and reset to null by ClearInstance.
	/// </summary>
	private static TFGuideManager instance;
	public delegate void NoviciateWaveGuide ();
	/// <summary>
	/// Level id to main-menu guide: key n runs GuideWave(n+1), so ids 0 through 11 cover twelve
	/// levels and any other id gets no guide.
	/// </summary>
	public Dictionary<int,NoviciateWaveGuide> dicNoviciateWaveGuide = new Dictionary<int, NoviciateWaveGuide>();
	/// <summary>
	/// In-fight handlers, only for level ids 0, 1, 2 and 9.
	/// </summary>
	public Dictionary<int,NoviciateWaveGuide> dicNoviciateWaveFightGuide = new Dictionary<int, NoviciateWaveGuide> ();
	/// <summary>
	/// End-of-fight handlers, only for level ids 0 and 2.
	/// </summary>
	public Dictionary<int,NoviciateWaveGuide> dicNoviciateWaveOverFightGuide = new Dictionary<int, NoviciateWaveGuide> ();
	/// <summary>
	/// Static, so it outlives any single manager instance; the dialog coroutines call a
	/// LoadGuideStoryText method and then wait until this list is non-empty before reading it. It
	/// is cleared only at the end of the wave 12 dialog and after the end-of-fight wave 3 dialog.
	/// </summary>
	public static List<StoryDialog> lsStoryDialog = new List<StoryDialog> ();
	/// <summary>
	/// Cursor into lsStoryDialog, reset to 0 before each dialog sequence; its parity (waveDialogId
	/// % 2) is passed as the dialog flag, so consecutive lines alternate 0, 1, 0, 1.
	/// </summary>
	int waveDialogId;
	/// <summary>
	/// Makes the notice panel open only on the first SetGuideWave call of this instance; later
	/// calls run the guide directly.
	/// </summary>
	bool isOpenNoticePanel = false;
	/// <summary>
	/// Count of trained heroes for the wave 5 training guide; it is only ever incremented, never
	/// reset, on this instance.
	/// </summary>
	int trainttimes=0;

	/// <summary>
	/// Returns the cached instance, else one found in the scene, else a new GameObject named
	/// "GuideManager" with this component added.
	/// </summary>
	public static TFGuideManager  GetInstance(){
		if (null == instance) {
			instance = FindObjectOfType<TFGuideManager>();
			if (null == instance) {
				GameObject managers = new GameObject("GuideManager");
				instance = managers.AddComponent<TFGuideManager> ();
			}
		}
		return instance;
	}
	/// <summary>
	/// Thin wrapper over Transform.Find with a slash-separated child path; it returns null when the
	/// path does not exist, and callers pass that result straight to ShowGuideButtonPanel.
	/// </summary>
	public Transform FindTransform (Transform target,string btnpath) {
		Transform btn = target.Find(btnpath);
		return btn;
	}
	/// <summary>
	/// Clears the static reference and destroys this component's GameObject, so the next
	/// GetInstance call finds or creates a fresh manager.
	/// </summary>
	public void ClearInstance () {
		if (null != instance) {
			instance = null;
			Destroy(gameObject);
		}
	}
	//设置新手引导
	public void SetGuideWave () {
		// Registration happens only while the main dictionary is empty, so repeated SetGuideWave
		// calls reuse the same handlers.
		if (dicNoviciateWaveGuide.Count == 0) {
			dicNoviciateWaveGuide.Clear();
			dicNoviciateWaveGuide [0] = GuideWave1;
			dicNoviciateWaveGuide [1] = GuideWave2;
			dicNoviciateWaveGuide [2] = GuideWave3;
			dicNoviciateWaveGuide [3] = GuideWave4;
			dicNoviciateWaveGuide [4] = GuideWave5;
			dicNoviciateWaveGuide [5] = GuideWave6;
			dicNoviciateWaveGuide [6] = GuideWave7;
			dicNoviciateWaveGuide [7] = GuideWave8;
			dicNoviciateWaveGuide [8] = GuideWave9;
			dicNoviciateWaveGuide [9] = GuideWave10;
			dicNoviciateWaveGuide [10] = GuideWave11;
			dicNoviciateWaveGuide [11] = GuideWave12;
			dicNoviciateWaveFightGuide.Clear();
			dicNoviciateWaveFightGuide [0] = GuideFightWave1;
			dicNoviciateWaveFightGuide [1] = GuideFightWave2;
			dicNoviciateWaveFightGuide [2] = GuideFightWave3;
			dicNoviciateWaveFightGuide [9] = GuideFightWave10;
			dicNoviciateWaveOverFightGuide.Clear();
			dicNoviciateWaveOverFightGuide [0] = GuideOverFightWave1;
			dicNoviciateWaveOverFightGuide [2] = GuideOverFightWave3;

		}
		// Outside the guide the manager removes itself, so no handler from these dictionaries can
		// run afterwards on this instance.
		if (TFMainMenuPanel.instance.IsInGuide ()) {
			// Levels without a registered handler do nothing here.
			if (dicNoviciateWaveGuide.ContainsKey (TFGameManager.instance.CurrentLevelId)) {
				// The first call defers the guide until the notice panel invokes ExcuteGuideEvent;
				// every later call runs it immediately.
				if (!isOpenNoticePanel) {
					TFMainMenuPanel.instance.OpenNoticePanel (ExcuteGuideEvent);
					isOpenNoticePanel = true;
				} else {
					ExcuteGuideEvent ();
				}
			}
		} else {
			Destroy(gameObject);
		}
	}
	/// <summary>
	/// Reads CurrentLevelId at call time, not when the notice panel was opened; the Dictionary
	/// indexer throws KeyNotFoundException if that id has no entry.
	/// </summary>
	void ExcuteGuideEvent () {
		dicNoviciateWaveGuide [TFGameManager.instance.CurrentLevelId]();
	}
	/// <summary>
	/// Builds the special hero tower: hero data id 30604 is loaded, its tower skill texture is
	/// loaded, the data is converted with ChangeXmlHeroData and an attack tower is created with the
	/// arguments 6 and 21.
	/// </summary>
	void CreateMilazhenHero () {
		HeroXmlData hd = StoreXMLDataManage.GetInstance.GetHeroIdData (30604);
		TFFightManager.LoadSignSkillTexture(hd.towerSkill);
		HeroData herodata = TFGuideTool.GetInstance ().ChangeXmlHeroData (hd,5);
		TFGuideTool.GetInstance ().CreateAttackTower (6,21, herodata);
	}
	public void ShowMilazhenTower () {
		StartCoroutine (IEShowMeilazhenTower ());
	}
	/// <summary>
	/// Creates the tower, waits 2 seconds, plays the build effect 15 units below map tower point
	/// index 5, waits 0.3 seconds, then shows and enables the skill of the last entry of lsTower,
	/// taking it to be the tower just created.
	/// </summary>
	IEnumerator IEShowMeilazhenTower () {
		CreateMilazhenHero ();
		yield return new WaitForSeconds (2);
		Vector3 pos = TFGameManager.instance.mtfGameXmlData.lsMapData[TFGameManager.instance.currentLevelMapId].lsTowerPoint[5] - new Vector3(0,15,0);
		TFMainMenuPanel.instance.CreateBuildTowerEffect(pos);
		yield return new WaitForSeconds (0.3f);
		int tid = TFGameManager.instance.lsTower.Count - 1;
		TFGuideTool.GetInstance ().ShowAttackTower (tid);
		TFSkillManager skill = TFGameManager.instance.lsTower[tid ].skillManager;
		skill.SetCoolingSkillEnable (true);

	}
	#region wave1
	//第一关
	void GuideWave1 () {
		// Resumes by tower count: 0 towers plays the opening dialog, 1 tower skips to the
		// new-feature panel, 2 towers skips to the base introduction; with 3 or more towers
		// nothing is started.
		MainUpdateOpenModel.Instance.UpdateModelBtn1 ();
		TFGameManager.instance.mtfGameXmlData.LoadGuideStoryText1 ();
		if (TFGameManager.instance.lsTower.Count == 0) {
			StartCoroutine (CreateGuideDialog1 ());
		} else if (TFGameManager.instance.lsTower.Count == 1) {
			OpenNewFeauture1 ();
			TFGuideTool.GetInstance ().SetNullTowerEnable (2,false,1);

		} else if (TFGameManager.instance.lsTower.Count == 2) {
			OpenBaseIntroduce ();
			TFGuideTool.GetInstance ().SetNullTowerEnable (2,false,1);
		}
	}
	
	/// <summary>
	/// Loads the wave 1 text again and polls every 0.1 seconds until lsStoryDialog has entries.
	/// </summary>
	IEnumerator CreateGuideDialog1 () {
		TFGameManager.instance.mtfGameXmlData.LoadGuideStoryText1 ();
		waveDialogId = 0;
		while (lsStoryDialog.Count == 0) {
			yield return new WaitForSeconds (0.1f);
		}
		CreateWaveDialog1 ();

	}

	void CreateWaveDialog1 () {
		// Shows entries 0, 1 and 2 with flags 0, 1, 0; each dialog's close callback re-enters this
		// method, so waveDialogId reaching 3 ends the chain and moves on.
		if (waveDialogId < 3) {
			int flag = waveDialogId %2 ;
			TFGuideTool.GetInstance ().ShowStoryDialog (lsStoryDialog[waveDialogId], flag, CreateWaveDialog1);
			waveDialogId++;
		} else {
			//播放女男男女 创建白塔
			TFGuideTool.GetInstance ().SetTimeScale1 ();
			TFGuideTool.GetInstance ().SetNullTowerEnable (2,false,1);
			AutoAccreditHero ();
		}
	}
	//自动生成白塔
	void AutoAccreditHero () {
		TFTowerNullHero.CreateHeroPanel ();
		UIPanel up = TFTowerNullHero.HeroPanel.gameObject.GetComponent<UIPanel> ();
		up.alpha = 0;
		TFHeroManager.instance.curCreatePointId = 1;
		TFHeroManager.instance.curSelectHero = TFGameManager.instance.lsCanUseHero [1];
		TFHeroManager.instance.AccreditHeroCreateTower ();
		OpenNewFeauture1 ();
	}
	void OpenNewFeauture1 () {
		// The callback is assigned before the panel is shown so the panel's click leads to the
		// build-tower arrow.
		TFGuideTool.GetInstance ().CliclPanelCallBack = CreateGuideBuildTower;
		TFGuideTool.GetInstance ().ShowNewFeaturePanel (2, 1);
	}

	//创建点击建塔指引
	void CreateGuideBuildTower () {
		// Creates empty tower slot 3 and points at it with the arrow raised 30 units.
		Transform target = TFGameManager.instance.CreateNullTower (3).transform;
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (1,new Vector3(0,30,0),target,CreateGuideSelectHero);
	}
	//创建图片选择英雄指引
	void CreateGuideSelectHero () {
		// The background's TFHideTargetBlock is switched off, and the arrow at the first hero
		// block is only placed once the bottom panel's tween reports onFinished; each call adds
		// another delegate to that tween.
		TFHeroManager.instance.transform.Find ("Bottom/BottomPanel/BackGround").GetComponent<TFHideTargetBlock> ().enabled = false;
		EventDelegate.Callback SelectHero = delegate () {
			Transform target = TFHeroManager.instance.singleLine.clipPanel.transform ;
			string btnpath = "Gird/Page1/block0";
			TFGuideTool.GetInstance ().ShowGuideButtonPanel (1,Vector3.zero,FindTransform(target,btnpath),CreateGuideAccredit);
		};
		UITweener Buttomtween = TFHeroManager.instance.transform.Find ("Bottom/BottomPanel").GetComponent<UITweener> ();
		EventDelegate.Add (Buttomtween.onFinished,SelectHero);
	}
	//创建确定授权指引
	void CreateGuideAccredit () {
		Transform target = TFHeroManager.instance.transform;
		string btnpath = "Bottom/BottomPanel/HeroInfoPanel/Button";
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (1,Vector3.zero,FindTransform(target,btnpath),OpenBaseIntroduce);	
	}
	//已经授权，则不创建授权指引
	void OpenBaseIntroduce () {
		TFGuideTool.GetInstance ().DeleteGuideButtonPanel ();
		TFGuideTool.GetInstance ().CliclPanelCallBack = CreateGuideFight;
		TFGuideTool.GetInstance ().ShowBaseIntroducePanel (1);
	}

	//创建引导开始战斗
	void CreateGuideFight () {
		Transform target = TFMainMenuPanel.instance.transform;
		string btnpath = "WindowPanel/BottomRightAnchor/Element/ButtonFight";
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (3,Vector3.zero,FindTransform(target,btnpath),CreateGuideStartFight);
	}
	//创建引导进入战斗
	void CreateGuideStartFight() {
		StartCoroutine (StartFight ());
	}

	/// <summary>
	/// Polls every 0.1 seconds for the level panel to exist; clicking its battle button only
	/// removes the arrow, ending the menu guide.
	/// </summary>
	IEnumerator StartFight () {
		while (null == TFFightLevelPanel.instance) {
			yield return new WaitForSeconds (0.1f);
		}
		Transform target = TFFightLevelPanel.instance.transform;
		string btnpath = "Panel/Buttons/BattleButton";
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (3,Vector3.zero,FindTransform(target,btnpath),TFGuideTool.GetInstance ().DeleteGuideButtonPanel);	
	}
	#endregion
	#region wave2
	/// <summary>
	/// With 2 towers the guide starts from the new-feature panels; with 3 towers it goes straight
	/// to the fight button; any other count starts nothing.
	/// </summary>
	void GuideWave2 () {
		MainUpdateOpenModel.Instance.UpdateModelBtn2 ();
		if (TFGameManager.instance.lsTower.Count == 2) {
			TFGuideTool.GetInstance ().CliclPanelCallBack = CreateNewTowerFeature;
			TFGuideTool.GetInstance ().ShowNewFeaturePanel (2,2);
		} else if (TFGameManager.instance.lsTower.Count == 3) {
			CreateGuideFight ();
		}

	}
	/// <summary>
	/// Two feature panels are shown in a row, (2,2) and then (2,1), before the slot arrow.
	/// </summary>
	void CreateNewTowerFeature () {
		TFGuideTool.GetInstance ().CliclPanelCallBack = CreateGuideAccredNewHero;
		TFGuideTool.GetInstance ().ShowNewFeaturePanel (2,1);
	}
	//创建授权引导
	void CreateGuideAccredNewHero () {
		Transform target = TFGameManager.instance.CreateNullTower (2).transform;
		if (TFGameManager.instance.lsCanUseHero.Count == 1) {
			TFGuideTool.GetInstance ().ShowGuideButtonPanel (1,new Vector3(0,30,0),target,CreateGuideRecruitHeroAgain);
		} else {
			TFGuideTool.GetInstance ().ShowGuideButtonPanel (1,new Vector3(0,30,0),target,CreateGuideRecruitHero);
		}
	}
	//创建英雄招募
	void CreateGuideRecruitHero () {
		// Same tween-finished pattern as CreateGuideSelectHero, but the arrow goes to the AddHero
		// button to open recruitment.
		Transform BottomPanel = TFHeroManager.instance.transform;  
		BottomPanel.Find ("Bottom/BottomPanel/BackGround").GetComponent<TFHideTargetBlock> ().enabled = false;
		EventDelegate.Callback  CreateHireGuild = delegate () {
			Transform target = TFHeroManager.instance.transform;  
			string btnpath = "Bottom/BottomPanel/AddHero";
			TFGuideTool.GetInstance ().ShowGuideButtonPanel (1,Vector3.zero,FindTransform(target,btnpath),OpenRecruitPanel);
		};
		UITweener Buttomtween = TFHeroManager.instance.transform.Find ("Bottom/BottomPanel").GetComponent<UITweener> ();
		EventDelegate.Add (Buttomtween.onFinished ,CreateHireGuild);
	}
	//打开招募面板
	void OpenRecruitPanel () {
		StartCoroutine (CreateGuideRecruit ());
	}

	/// <summary>
	/// Waits for GuideFindButton; if ServerDataManage.isHire is false the player is first pointed
	/// at Level2Guide1, otherwise the guide skips directly to Level2Guide2.
	/// </summary>
	IEnumerator CreateGuideRecruit () {
		while (null == GuideFindButton.Instance) {
			yield return new WaitForSeconds (0.1f);
		}
		//如果现在是点击就开招募,如果已经开招募,就开始招募
		if (!ServerDataManage.isHire) {
			TFGuideTool.GetInstance ().ShowGuideButtonPanel (3, Vector3.zero, GuideFindButton.Instance.Level2Guide1 (), CreateGuideEmploy);
		} else {
			CreateGuideEmploy ();
		}
	}
	//创建招募指引
	void CreateGuideEmploy () {
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (3, Vector3.zero, GuideFindButton.Instance.Level2Guide2 (), CreateGuideCloseRecruitPanel);
	}
	//创建关闭招募面板
	void CreateGuideCloseRecruitPanel () {
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (3, Vector3.zero, GuideFindButton.Instance.Level2Guide3 (), CreateGuideAccredNewHeroAgain);
	}
	//创建授权指引
	void CreateGuideAccredNewHeroAgain () {
		Transform target = TFGameManager.instance.lsNullTower [0].transform;
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (1,new Vector3(0,30,0),target,CreateGuideRecruitHeroAgain);
	}
	//创建英雄招募
	void CreateGuideRecruitHeroAgain () {
		Transform BottomPanel = TFHeroManager.instance.transform;  
		BottomPanel.Find ("Bottom/BottomPanel/BackGround").GetComponent<TFHideTargetBlock> ().enabled = false;
		EventDelegate.Callback  CreateHireHeroGuild = delegate () {
			Transform target = TFHeroManager.instance.transform;  
			string btnpath = "Bottom/BottomPanel/Hero/ClipPanel/Gird/Page1/block0";
			TFGuideTool.GetInstance ().ShowGuideButtonPanel (1,Vector3.zero,FindTransform(target,btnpath),CreateGuideAccreditAgain);
		};
		UITweener Buttomtween = TFHeroManager.instance.transform.Find ("Bottom/BottomPanel").GetComponent<UITweener> ();
		EventDelegate.Add (Buttomtween.onFinished ,CreateHireHeroGuild);
	}
	//创建确定授权指引
	void CreateGuideAccreditAgain () {
		Transform target = TFHeroManager.instance.transform;
		string btnpath = "Bottom/BottomPanel/HeroInfoPanel/Button";
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (1,Vector3.zero,FindTransform(target,btnpath),CreateGuideFight);
	}

	#endregion
	#region wave3

	/// <summary>
	/// No dialog here; SetNullTowerEnable(4,false,3) is applied and the player goes straight to the
	/// fight button.
	/// </summary>
	void GuideWave3 () {
		MainUpdateOpenModel.Instance.UpdateModelBtn2 ();
		//在第三关教会玩家英雄上塔,卖掉英雄的功能
		TFGuideTool.GetInstance ().SetNullTowerEnable(4,false,3);
		CreateGuideFight ();
	}


	#endregion
	#region wave4
	//第4关
	//1:开宝箱提醒获取橙色魔导士-切勿点击临时按钮
	//2:解锁魔导士塔,召唤橙色法师,闪光流程.
	//3:金库解锁,免费抽宝箱
	public void GuideWave4 () {
		// Three resume states: box 9901 still owned starts the bag guide; box gone with 3 towers
		// starts the slot unlock; box gone with 4 towers goes to the fight button.
		MainUpdateOpenModel.Instance.UpdateModelBtn4 ();
		if (!IsOpenBox ()) {
			TFGuideTool.GetInstance ().SetNullTowerEnable(4,false,0);
			TFGuideTool.GetInstance ().CliclPanelCallBack = CreateGuideBag;
			TFGuideTool.GetInstance ().ShowNewFeaturePanel (1,3);
		} else if (TFGameManager.instance.lsTower.Count == 3) {
			TFGuideTool.GetInstance ().SetNullTowerEnable(4,false,0);
			OpenNewFeature4 ();
		} else if (TFGameManager.instance.lsTower.Count == 4) {
			CreateGuideFight ();
		}
	}

	/// <summary>
	/// Returns true when PropDataManage has no box-type prop with id 9901, and false when the box
	/// is still held.
	/// </summary>
	bool IsOpenBox () {
		PropData pd = PropDataManage.GetInstance.GetPropDataByID (PropType.boxtype,9901);
		if (pd == null) {
			return true;
		} 
		return false;
	}
	//创建宝箱指引
	void CreateGuideBag () {
		Transform bagUI = TFMainMenuPanel.instance.transform;
		string btnpath = "WindowPanel/ZoomTarget/BottomLeftAnchor/Element/ButtonLeftBottom/ButtonBackpack_4";
		Transform btnbag = FindTransform(bagUI,btnpath);
		EventDelegate.Callback IndicateBag = delegate () {
			TFGuideTool.GetInstance().ShowGuideButtonPanel(1,Vector3.zero,btnbag,CreateGuideChest);
		};
		TFGuideTool.GetInstance().CreateNewFeatureEffect(btnbag,IndicateBag);
	}
	//创建排队顺序指引
	void CreateGuideChest () {
		StartCoroutine (FindBagButton ());
	}

	/// <summary>
	/// Polls every 0.1 seconds for GuideFindButton, which the bag panel is expected to provide,
	/// before pointing at Level4Guide1.
	/// </summary>
	IEnumerator  FindBagButton () {
		while (null == GuideFindButton.Instance) {
			yield return new WaitForSeconds (0.1f);
		}
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (2, Vector3.zero, GuideFindButton.Instance.Level4Guide1 (), CreateGuideSelectNewBag);
	}

	void CreateGuideSelectNewBag () {
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (4, Vector3.zero, GuideFindButton.Instance.Level4Guide2(), CreateGuideOpenBag);
	}
	//创建开启宝箱指引
	void CreateGuideOpenBag () {
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (4, Vector3.zero, GuideFindButton.Instance.Level4Guide3(), CreateGuideCloseRewardPanel);
	}
	//创建关闭奖励界面指引
	void CreateGuideCloseRewardPanel () {
		StartCoroutine (CloseRewardPanel4 ());
	}

	/// <summary>
	/// Two waits in sequence: first for GuideFindButton, then for Level4Guide4 to return a non-null
	/// transform, so the arrow never gets a missing target.
	/// </summary>
	IEnumerator CloseRewardPanel4 () {
		while (null == GuideFindButton.Instance) {
			yield return new WaitForSeconds (0.1f);
		}
		while (null == GuideFindButton.Instance.Level4Guide4()) {
			yield return new WaitForSeconds (0.1f);
		}
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (3, Vector3.zero, GuideFindButton.Instance.Level4Guide4(), CreateGuideCloseBagPanel);
	}
	//创建关闭宝箱面板指引
	void CreateGuideCloseBagPanel () {
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (3, Vector3.zero, GuideFindButton.Instance.Level4Guide5(), CreateGuideBagDialog);
	}
	//创建宝箱对话框
	void CreateGuideBagDialog () {
		TFGuideTool.GetInstance ().DeleteGuideButtonPanel ();
		string text = "哇，好多钱!队长，你每升5级，就可以领取一次橙色魔导士，橙色装备...好多呢!黑暗工会的人又来了，露西危险，我们继续战斗！";
		StoryDialog  sd = new StoryDialog (30701,text);
		TFGuideTool.GetInstance().ShowStoryDialog(sd ,0,OpenNewFeature4);
	}
	//创建塔位永久解锁
	void OpenNewFeature4() {
		TFGuideTool.GetInstance ().CliclPanelCallBack = CreateGuideCreateNewTower4;
		TFGuideTool.GetInstance ().ShowNewFeaturePanel (2, 1);
	}
	//指引创建塔位
	void CreateGuideCreateNewTower4 () {
		TFGuideTool.GetInstance ().SetNullTowerEnable (4, true,0);
		Transform target = TFGameManager.instance.lsNullTower [0].transform;
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (1,new Vector3(0,30,0),target,CreateGuideRecruitHero4);
	}
	//创建英雄招募
	void CreateGuideRecruitHero4 () {
		Transform BottomPanel = TFHeroManager.instance.transform;  
		BottomPanel.Find ("Bottom/BottomPanel/BackGround").GetComponent<TFHideTargetBlock> ().enabled = false;
		EventDelegate.Callback  CreateHireGuild = delegate () {
			Transform target = TFHeroManager.instance.transform; 
			// No usable heroes leads to recruitment; otherwise the first hero block is selected
			// and the wave 2 confirm step, CreateGuideAccreditAgain, finishes the chain.
			if (TFGameManager.instance.lsCanUseHero.Count == 0){
				string btnpath = "Bottom/BottomPanel/AddHero";
				TFGuideTool.GetInstance ().ShowGuideButtonPanel (1,Vector3.zero,FindTransform(target,btnpath),OpenRecruitPanel4);
			}else{
				string btnpath = "Bottom/BottomPanel/Hero/ClipPanel/Gird/Page1/block0";
				TFGuideTool.GetInstance ().ShowGuideButtonPanel (1,Vector3.zero,FindTransform(target,btnpath),CreateGuideAccreditAgain);
			}
		};
		UITweener Buttomtween = TFHeroManager.instance.transform.Find ("Bottom/BottomPanel").GetComponent<UITweener> ();
		EventDelegate.Add (Buttomtween.onFinished ,CreateHireGuild);
	}
	//打开招募面板
	void OpenRecruitPanel4 () {

		TFGuideTool.GetInstance().DeleteGuideButtonPanel();
		StartCoroutine (CreateGuideRecruit4 ());
	}

	/// <summary>
	/// Adds CreateGuideCreateNewTower4 to the recruit panel's close button, so closing the panel
	/// returns to the slot step; by then a hero exists, so CreateGuideRecruitHero4 takes its
	/// select-hero branch.
	/// </summary>
	IEnumerator CreateGuideRecruit4 () {
		while (null == GuideFindButton.Instance) {
			yield return new WaitForSeconds (0.1f);
		}
		Transform target = GuideFindButton.Instance.Level2Guide3();
		UIButton closebutton = target.GetComponent <UIButton> ();
		EventDelegate.Add (closebutton.onClick,CreateGuideCreateNewTower4);

	}
	#endregion
	#region wave5
	//第五场战斗需要根据玩家是否有等级不为1的魔导士来判断
	//有:直接解锁任务
	//无:引导玩家训练魔导士
	void GetGuideHeroTrainTimes () {
		for (int i =0;i< 2;i++) {
			if (TFGameManager.instance.lsAllOwnHero [i].curLevel > 1 || TFGameManager.instance.lsAllOwnHero [i].curExp > 0) {
				trainttimes++;
			}
		}
	}
	void GuideWave5 () {
		MainUpdateOpenModel.Instance.UpdateModelBtn5 ();
		GetGuideHeroTrainTimes ();
		// Any trained hero skips training and goes straight to the task guide.
		if (trainttimes > 0) {
			CreateGuideOpenTaskPanel();
		} else {
			//告诉玩家敌人越来越强了,怎么办,只能靠魔导士等级提升了,魔导士等级越高能力越高
			CreateGuideTrainDialog ();
		}
	}
	//创建训练对话框
	void CreateGuideTrainDialog () {
		string text = "敌人越来越强了，我们也需要提升魔导士等级，魔导士等级后，能力会大幅提升";
		StoryDialog  sd = new StoryDialog (30701,text);
		TFGuideTool.GetInstance().ShowStoryDialog(sd ,0,OpenNewFeature5);
	}
	//创建训练开启
	void OpenNewFeature5() {
		TFGuideTool.GetInstance ().CliclPanelCallBack = CreateGuideTrain;
		TFGuideTool.GetInstance ().ShowNewFeaturePanel (1, 4);
	}
	//创建训练指引
	void CreateGuideTrain () {
		Transform mainUI = TFMainMenuPanel.instance.transform;
		string btnpath = "WindowPanel/ZoomTarget/BottomLeftAnchor/Element/ButtonLeftBottom/ButtonTrain_1";
		Transform btnstone = FindTransform(mainUI,btnpath);
		// trainttimes 0 goes directly to the train-panel steps; 1 first points at the tower hero
		// via SelectTowerHero; any other value shows no arrow.
		EventDelegate.Callback IndicateTrain = delegate () {
			if (trainttimes == 0) {
				TFGuideTool.GetInstance().ShowGuideButtonPanel(1,Vector3.zero,FindTransform(mainUI,btnpath),GuideSelectHaveTo);
			} else if (trainttimes == 1) {
				TFGuideTool.GetInstance().ShowGuideButtonPanel(1,Vector3.zero,FindTransform(mainUI,btnpath),SelectTowerHero);
			}
		};
		TFGuideTool.GetInstance().CreateNewFeatureEffect(btnstone,IndicateTrain);
	}

	//选择塔上英雄
	void SelectTowerHero () {
		StartCoroutine (GuideSelectTHero ());
	}

	IEnumerator GuideSelectTHero () {
		while (null == GuideFindButton.Instance) {
			yield return new WaitForSeconds (0.1f);
		}
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (2, Vector3.zero, GuideFindButton.Instance.Level5Guide3 (), GuideSelectHaveTo);		
	}

	/// <summary>
	/// Entry point of the training loop, reached twice when training starts from 0.
	/// </summary>
	void GuideSelectHaveTo () {
		StartCoroutine (SelectHaveTo ());
	}

	/// <summary>
	/// Waits for GuideFindButton, then points at Level5Guide1; the next step points at
	/// Level5Guide2.
	/// </summary>
	IEnumerator SelectHaveTo () {
		while (null == GuideFindButton.Instance) {
			yield return new WaitForSeconds (0.1f);
		}
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (3, Vector3.zero, GuideFindButton.Instance.Level5Guide1 (), CreateGuideStartTrain);		
	}

	void CreateGuideStartTrain () {
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (3, Vector3.zero, GuideFindButton.Instance.Level5Guide2 (), GuideSelectTrainHero);		
	}

	/// <summary>
	/// First pass: points at Level5Guide3 again and loops back to GuideSelectHaveTo, raising
	/// trainttimes to 1 before that click, so the second pass reaches AddCloseTrainEvent5. Example:
	/// 0 → arrow and loop → 1 → close hook.
	/// </summary>
	void GuideSelectTrainHero () {

		if (trainttimes == 0) {
		    TFGuideTool.GetInstance ().ShowGuideButtonPanel (2,Vector3.zero,GuideFindButton.Instance.Level5Guide3(),GuideSelectHaveTo);
			trainttimes ++;
		} else if (trainttimes == 1) {
			AddCloseTrainEvent5 ();
		}
	}

	/// <summary>
	/// Removes the arrow and adds CreateGuideOpenTaskPanel to the train panel's close button, so
	/// closing it starts the task guide.
	/// </summary>
	void AddCloseTrainEvent5 () {
		TFGuideTool.GetInstance ().DeleteGuideButtonPanel();
		Transform target = GuideFindButton.Instance.Level5Guide4();
		UIButton closebutton = target.GetComponent <UIButton> ();
		EventDelegate.Add (closebutton.onClick,CreateGuideOpenTaskPanel);
	}

	//创建任务指引
	void CreateGuideOpenTaskPanel () {
		Transform mainUI = TFMainMenuPanel.instance.transform;
		string btnpath = "WindowPanel/ZoomTarget/TopLeftAnchor/Element/ButtonTopLeft/ButtonTask_3";
		TFGuideTool.GetInstance().ShowGuideButtonPanel(4,Vector3.zero,FindTransform(mainUI,btnpath),OpenTask);
	}
	void OpenTask () {
		StartCoroutine (GuideTaskButton ());
	}

	/// <summary>
	/// After Level5Guide5 exists, its GameObject name picks the path: "Receive" points at it and
	/// then at the reward close button, "Complete" skips to CreateGuideDoTask; any other name stops
	/// the guide.
	/// </summary>
	IEnumerator GuideTaskButton () {
		while (null == GuideFindButton.Instance) {
			yield return new WaitForSeconds (0.1f);
		}

		while (null == GuideFindButton.Instance.Level5Guide5 ()) {
			yield return new WaitForSeconds (0.1f);
		}
		if (GuideFindButton.Instance.Level5Guide5 ().name == "Receive") {
			TFGuideTool.GetInstance().ShowGuideButtonPanel(4,Vector3.zero,GuideFindButton.Instance.Level5Guide5(), GuideCloseTaskRewardPanel);	
		} else if (GuideFindButton.Instance.Level5Guide5 ().name == "Complete") {
			CreateGuideDoTask ();
		}
	}

	//创建领取奖励指引
	void GuideCloseTaskRewardPanel () {
		StartCoroutine (CloseRewardPanel ());
	}

	/// <summary>
	/// Waits for the reward panel's Level5Guide6 before pointing at it; its click leads to
	/// CreateGuideDoTask.
	/// </summary>
	IEnumerator CloseRewardPanel () {
		while (null == GuideFindButton.Instance) {
			yield return new WaitForSeconds (0.1f);
		}
		while (null == GuideFindButton.Instance.Level5Guide6 ()) {
			yield return new WaitForSeconds (0.1f);
		}
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (3, Vector3.zero, GuideFindButton.Instance.Level5Guide6(), CreateGuideDoTask);
	}
	//创建做任务指引
	void CreateGuideDoTask () {
		//领取任务奖励
		TFGuideTool.GetInstance().ShowGuideButtonPanel(3,Vector3.zero,GuideFindButton.Instance.Level5Guide7(),CreateGuideFight);
	}
	#endregion
	#region wave6
	/// <summary>
	/// First owned hero, set in GuideWave6 and read again by CreateGuideHeroPanel6 to choose which
	/// slot to start from.
	/// </summary>
	HeroData equipherodata;
	//创建装备流程
	void GuideWave6 () {
		MainUpdateOpenModel.Instance.UpdateModelBtn5 ();
		equipherodata = TFGameManager.instance.lsAllOwnHero [0];
		// Only slots 1, 2 and 3 of equipType_List are checked; slot 0 is ignored. All three filled
		// skips to the task guide.
		if ((EquipType)equipherodata.equipType_List [1] != EquipType.none && (EquipType)equipherodata.equipType_List [2] != EquipType.none && (EquipType)equipherodata.equipType_List [3] != EquipType.none) {
			CreateGuideOpenTaskPanel();
		} else {
			//如果魔导士没有装备,应该创建对话框石 怎么回事,黑暗公会已经这么牛脖子了
			CreateDialog6_1 ();
		}
	}

	/// <summary>
	/// Two lines, speaker 30701 with flag 0 and then speaker 30404 with flag 1, lead to the hero
	/// panel guide.
	/// </summary>
	void CreateDialog6_1 () {
		string text = "这不科学呀!现在黑暗公会的装备都这么好了!我们也混得太差了吧!";
		StoryDialog  sd = new StoryDialog (30701,text);
		TFGuideTool.GetInstance().ShowStoryDialog(sd ,0,CreateDialog6_2);
	}

	void CreateDialog6_2 () {
		string text = "想要装备还不简单,早就为队长准备好了,快去穿上吧!极品哦!";
		StoryDialog  sd = new StoryDialog (30404,text);
		TFGuideTool.GetInstance().ShowStoryDialog(sd ,1,CreateGuideHeroPanel6);
	}

	//创建英雄面板指引
	void CreateGuideHeroPanel6 () {
		// Empty slot 1 makes the care-button click start the slot 1 chain; otherwise the slot 2 or
		// 3 coroutine starts immediately and waits for the hero panel's GuideFindButton while the
		// care-button arrow gets a null callback.
		TFGuideTool.GetInstance().SetTimeScale1();
		Transform mainUI = TFMainMenuPanel.instance.transform;
		string btnpath = "WindowPanel/ZoomTarget/BottomLeftAnchor/Element/ButtonLeftBottom/ButtonCare_0";
		NoviciateWaveGuide intor = null;
		if ((EquipType)equipherodata.equipType_List [1] == EquipType.none) {
			intor = CreateGuideSelectEquip1;
		} else if ((EquipType)equipherodata.equipType_List [1] != EquipType.none && (EquipType)equipherodata.equipType_List [2] == EquipType.none) {
			CreateGuideSelectEquip2 ();
		} else if ((EquipType)equipherodata.equipType_List [1] != EquipType.none && (EquipType)equipherodata.equipType_List [2] != EquipType.none &&(EquipType)equipherodata.equipType_List [3] == EquipType.none) {
			CreateGuideSelectEquip3 ();
		}
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (1, Vector3.zero, FindTransform (mainUI, btnpath), intor);
	}
	//1.引导选择兵英雄
	void CreateGuideSelectEquip1 () {
		StartCoroutine (IEGuideSelectEquip1 ());
	}
	//引导选择装备
	IEnumerator IEGuideSelectEquip1 () {
		while (null == GuideFindButton.Instance) {
			yield return new WaitForSeconds (0.1f);
		}
		while (null == GuideFindButton.Instance.Level6Guide1 ()) {
			yield return new WaitForSeconds (0.1f);
		}
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (4, Vector3.zero, GuideFindButton.Instance.Level6Guide1(), CreateGuideClickEquip1);
	}

	void CreateGuideClickEquip1 () {
		StartCoroutine (IEGuideClickEqupt1 ());
	}

	/// <summary>
	/// Waits for Level6Guide1 but points at Level6Guide2; each slot chain runs select hero, select
	/// equipment, then Level6Guide3 to confirm before moving to the next slot.
	/// </summary>
	IEnumerator IEGuideClickEqupt1 () {
		while (null == GuideFindButton.Instance) {
			yield return new WaitForSeconds (0.1f);
		}
		while (null == GuideFindButton.Instance.Level6Guide1 ()) {
			yield return new WaitForSeconds (0.1f);
		}
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (4, Vector3.zero, GuideFindButton.Instance.Level6Guide2(), CreateGuideClickGetEquip1);
		yield return null;
	}
	//引导点击装备
	void  CreateGuideClickGetEquip1 () {
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (4, Vector3.zero, GuideFindButton.Instance.Level6Guide3(), CreateGuideSelectEquip2 );
	}
	//2.引导选择2号英雄
	void CreateGuideSelectEquip2 () {
		StartCoroutine (IEGuideSelectEquip2 ());
	}

	IEnumerator IEGuideSelectEquip2 () {
		while (null == GuideFindButton.Instance) {
			yield return new WaitForSeconds (0.1f);
		}
		while (null == GuideFindButton.Instance.Level6Guide4 ()) {
			yield return new WaitForSeconds (0.1f);
		}
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (4, Vector3.zero, GuideFindButton.Instance.Level6Guide4(), CreateGuideClickEquip2);
	}

	void CreateGuideClickEquip2 () {
		StartCoroutine (IEGuideClickEqupt2 ());
	}

	/// <summary>
	/// Slot 2 repeats slot 1's pattern with hero target Level6Guide4, sharing Level6Guide2 and
	/// Level6Guide3 as the equipment steps.
	/// </summary>
	IEnumerator IEGuideClickEqupt2 () {
		while (null == GuideFindButton.Instance) {
			yield return new WaitForSeconds (0.1f);
		}
		while (null == GuideFindButton.Instance.Level6Guide2 ()) {
			yield return new WaitForSeconds (0.1f);
		}
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (4, Vector3.zero, GuideFindButton.Instance.Level6Guide2(), CreateGuideClickGetEquip2);
	}
	//引导点击装备
	void  CreateGuideClickGetEquip2 () {
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (4, Vector3.zero, GuideFindButton.Instance.Level6Guide3(), CreateGuideSelectEquip3 );
	}
	//3.引导选择3号英雄
	void CreateGuideSelectEquip3 () {
		StartCoroutine (IEGuideSelectEquip3 ());
	}

	IEnumerator IEGuideSelectEquip3 () {
		while (null == GuideFindButton.Instance) {
			yield return new WaitForSeconds (0.1f);
		}
		while (null == GuideFindButton.Instance.Level6Guide5 ()) {
			yield return new WaitForSeconds (0.1f);
		}
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (4, Vector3.zero, GuideFindButton.Instance.Level6Guide5(), CreateGuideClickEquip3);
	}

	void CreateGuideClickEquip3 () {
		StartCoroutine (IEGuideClickEqupt3 ());
	}

	/// <summary>
	/// Slot 3 uses hero target Level6Guide5; its confirm step leads to closing the equipment panel
	/// via Level6Guide6 and then to the task guide.
	/// </summary>
	IEnumerator IEGuideClickEqupt3 () {
		while (null == GuideFindButton.Instance) {
			yield return new WaitForSeconds (0.1f);
		}
		while (null == GuideFindButton.Instance.Level6Guide2 ()) {
			yield return new WaitForSeconds (0.1f);
		}
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (4, Vector3.zero, GuideFindButton.Instance.Level6Guide2(), CreateGuideClickGetEquip3);
	}
	//引导点击装备
	void  CreateGuideClickGetEquip3 () {
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (4, Vector3.zero, GuideFindButton.Instance.Level6Guide3(), CreateGuidCloseEquipPanel );
	}
	//引导关闭装备面板
	void CreateGuidCloseEquipPanel () {
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (3, Vector3.zero, GuideFindButton.Instance.Level6Guide6(), CreateGuideOpenTaskPanel);
	}
	#endregion
	#region wave7
	//第七关创建炼成石
		void GuideWave7 () {
		MainUpdateOpenModel.Instance.UpdateModelBtn7 ();
		OpenNewFeature7 ();
	}
	/// <summary>
	/// Feature panel (1,5) leads to the Midas button guide.
	/// </summary>
	void OpenNewFeature7() {
		TFGuideTool.GetInstance ().CliclPanelCallBack = CreateGuideMakeMoney;
		TFGuideTool.GetInstance ().ShowNewFeaturePanel (1, 5);
	}
	//创建炼成石
	void CreateGuideMakeMoney () {
		Transform mainUI = TFMainMenuPanel.instance.transform;
		string btnpath = "WindowPanel/ZoomTarget/BottomLeftAnchor/Element/ButtonLeftBottom/ButtonMidas_3";
		Transform btnstone = FindTransform(mainUI,btnpath);
		EventDelegate.Callback IndicateTrain = delegate () {
			TFGuideTool.GetInstance().ShowGuideButtonPanel(1,Vector3.zero,btnstone,GuideClickStartMake);
		};
		TFGuideTool.GetInstance().CreateNewFeatureEffect(btnstone,IndicateTrain);
	}

	void GuideClickStartMake () {
		StartCoroutine(StartMakePanel());
	}

	/// <summary>
	/// Waits for GuideFindButton and Level7Guide1 before pointing at the make button.
	/// </summary>
	IEnumerator StartMakePanel () {
		while (null == GuideFindButton.Instance) {
			yield return new WaitForSeconds (0.1f);
		}
		while (null == GuideFindButton.Instance.Level7Guide1 ()) {
			yield return new WaitForSeconds (0.1f);
		}
		GuideClickMake();
	}

	void GuideClickMake () {
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (3, Vector3.zero, GuideFindButton.Instance.Level7Guide1(),StartMakeButton);		
	}

	/// <summary>
	/// Removes the arrow and adds CreateGuideOpenTaskPanel to Level7Guide2's onClick, so closing
	/// that panel leads to the task guide.
	/// </summary>
	void StartMakeButton () {
		TFGuideTool.GetInstance().DeleteGuideButtonPanel();
		Transform target = GuideFindButton.Instance.Level7Guide2();
		UIButton closebutton = target.GetComponent <UIButton> ();
		EventDelegate.Add (closebutton.onClick,CreateGuideOpenTaskPanel);
	}
	#endregion
	#region wave8
	//第八关,寻宝
	void GuideWave8 () {
		// Feature panel (1,6) leads to the treasure hunt button guide.
		MainUpdateOpenModel.Instance.UpdateModelBtn8 ();
		TFGuideTool.GetInstance ().CliclPanelCallBack = GuideFindMoney;
		TFGuideTool.GetInstance ().ShowNewFeaturePanel (1, 6);
	}
	//四大家族解锁
	void GuideFindMoney () {
		Transform bagUI = TFMainMenuPanel.instance.transform;
		string btnpath = "WindowPanel/ZoomTarget/BottomLeftAnchor/Element/ButtonLeftBottom/ButtonTreasureHunt_6";
		Transform btnbag = FindTransform(bagUI,btnpath);
		EventDelegate.Callback IndicateBag = delegate () {
			TFGuideTool.GetInstance().ShowGuideButtonPanel(1,Vector3.zero,btnbag,SetCloseFindMoneyPanel);
		};
		TFGuideTool.GetInstance().CreateNewFeatureEffect(btnbag,IndicateBag);
	}

	/// <summary>
	/// Removes the arrow; closing the treasure hunt panel via Level8Guide2 then leads to the task
	/// guide.
	/// </summary>
	void SetCloseFindMoneyPanel () {
		TFGuideTool.GetInstance().DeleteGuideButtonPanel();
		StartCoroutine (IEFindMoney ());
	}
	//创建关闭寻宝面板
	IEnumerator IEFindMoney () {
		while (null == GuideFindButton.Instance) {
			yield return new WaitForSeconds (0.1f);
		}
		Transform target = GuideFindButton.Instance.Level8Guide2();
		UIButton closebutton = target.GetComponent <UIButton> ();
		EventDelegate.Add (closebutton.onClick,CreateGuideOpenTaskPanel);
	}
	#endregion
	#region wave9
	//第九关,装备大型化,
	void GuideWave9 () {
		// Feature panel (1,7) leads to the strengthen button, two arrows inside its panel, and the
		// close button Level9Guide3, which leads to the fight button.
		MainUpdateOpenModel.Instance.UpdateModelBtn9 ();
		TFGuideTool.GetInstance ().CliclPanelCallBack = GuideChangeBig;
		TFGuideTool.GetInstance ().ShowNewFeaturePanel (1, 7);
	}

	void GuideChangeBig () {
		Transform mainUI = TFMainMenuPanel.instance.transform;
		string btnpath = "WindowPanel/ZoomTarget/BottomLeftAnchor/Element/ButtonLeftBottom/ButtonStrengthe_2";
		Transform btnbag = FindTransform(mainUI,btnpath);
		EventDelegate.Callback IndicateBag = delegate () {
			TFGuideTool.GetInstance().ShowGuideButtonPanel(1,Vector3.zero,btnbag,GuideSelectEquip9);
		};
		TFGuideTool.GetInstance().CreateNewFeatureEffect(btnbag,IndicateBag);
	}

	void GuideSelectEquip9 () {
		StartCoroutine (IeSelectEquip9 ());
	}

	IEnumerator IeSelectEquip9 () {
		while (null == GuideFindButton.Instance) {
			yield return new WaitForSeconds (0.1f);
		}
		while (null == GuideFindButton.Instance.Level9Guide1 ()) {
			yield return new WaitForSeconds (0.1f);
		}
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (4, Vector3.zero, GuideFindButton.Instance.Level9Guide1(), GuideClickStrength);		
	}

	void GuideClickStrength () {
		TFGuideTool.GetInstance ().ShowGuideButtonPanel (4, Vector3.zero, GuideFindButton.Instance.Level9Guide2(), GuideCloseStrengthPanel);
	}

	void GuideCloseStrengthPanel () {
		TFGuideTool.GetInstance ().DeleteGuideButtonPanel ();
		Transform target = GuideFindButton.Instance.Level9Guide3 ();
		UIButton closebutton = target.GetComponent <UIButton> ();
		EventDelegate.Add (closebutton.onClick,CreateGuideFight);
	}
	#endregion
	#region wave10
	//白色英雄幼女
	//故事会脚本从10到12
	void GuideWave10 () {
		// Loads the wave 10 text, resets the cursor and shows every entry in lsStoryDialog with
		// alternating flags before going to the fight button.
		TFGameManager.instance.mtfGameXmlData.LoadGuideStoryText10 ();
		waveDialogId = 0;
		MainUpdateOpenModel.Instance.UpdateModelBtn9 ();
		StartCoroutine (CreateWave10Dilalog ());
	}
	IEnumerator CreateWave10Dilalog () {
		// Polls every 0.2 seconds until the list is filled.
		while (lsStoryDialog.Count == 0) {
			yield return new WaitForSeconds (0.2f);
		}
		CreateWave10TowerDialog ();
	}
	void CreateWave10TowerDialog () {
		int count = lsStoryDialog.Count;
		// Unlike wave 1, the dialog count comes from the list itself, so it plays however many
		// lines the text holds.
		if (waveDialogId < count) {
			int flag = waveDialogId %2 ;
			TFGuideTool.GetInstance ().ShowStoryDialog (lsStoryDialog[waveDialogId], flag, CreateWave10TowerDialog);
			waveDialogId++;
		} else {
			TFGuideTool.GetInstance ().SetTimeScale1 ();
			CreateGuideFight ();
		}
	}
	#endregion
	/// <summary>
	/// Creates empty slots for ids 1 through count, skipping id 6 and any id already holding tower
	/// data; for count 8 the ids checked are 1–5, 7 and 8. Every checked id must be a key in
	/// dicAccreditTowerData.
	/// </summary>
	void CreateNullTower (int count) {
		for (int i = 1; i<=count; i++) {
			if (TFGameManager.instance.dicAccreditTowerData[i] == null && i!= 6){
				TFGameManager.instance.CreateNullTower(i);
			}
		}
	}
	#region wave11
	//女对话,英雄已经有了,女对话
	void GuideWave11 () {
		TFGameManager.instance.mtfGameXmlData.LoadGuideStoryText11 ();
		waveDialogId = 0;
		MainUpdateOpenModel.Instance.UpdateModelBtn11 ();
		StartCoroutine (CreateWave11Dilalog ());
		// Runs in the same frame the dialog coroutine starts, because the coroutine yields while
		// it waits for the list.
		CreateNullTower (4);
	}
	IEnumerator CreateWave11Dilalog () {
		while (lsStoryDialog.Count == 0) {
			yield return new WaitForSeconds (0.2f);
		}
		CreateWave11TowerDialog ();
	}
	void CreateWave11TowerDialog () {
		int count = lsStoryDialog.Count;
		if (waveDialogId < count) {
			int flag = waveDialogId %2 ;
			TFGuideTool.GetInstance ().ShowStoryDialog (lsStoryDialog[waveDialogId], flag, CreateWave11TowerDialog);
			waveDialogId++;
		} else {
			// After all lines, time scale is reset and feature panel (1,8) leads to the
			// first-recharge button guide.
			TFGuideTool.GetInstance ().SetTimeScale1 ();
			TFGuideTool.GetInstance().CliclPanelCallBack = GuideFirstRecharge;
			TFGuideTool.GetInstance ().ShowNewFeaturePanel (1, 8);
		}
	}
	#endregion
	#region wave12
	//创建首冲指引
	void GuideFirstRecharge () {
		Transform mainUI = TFMainMenuPanel.instance.transform;
		string btnpath = "WindowPanel/ZoomTarget/TopLeftAnchor/Element/ButtonTopLeft/ButtonFirstCharge_0";
		Transform btnbag = FindTransform(mainUI,btnpath);
		EventDelegate.Callback IndicateBag = delegate () {
			// The final click only removes the arrow.
			TFGuideTool.GetInstance().ShowGuideButtonPanel(4,Vector3.zero,btnbag,TFGuideTool.GetInstance().DeleteGuideButtonPanel);
		};
		TFGuideTool.GetInstance().CreateNewFeatureEffect(btnbag,IndicateBag);
	}
	//第十二关拍流程,
	void GuideWave12 () {
		MainUpdateOpenModel.Instance.UpdateModelBtn12 ();
		MainUpdateOpenModel.Instance.SetModelHidd ();
		// The dialog runs only when the first-charge button is not hidden and the PlayerPrefs key
		// "isOverGuide" is 0; the key is set to 1 at once, so this plays only once per device.
		if (ServerDataManage.Instance.hiddenFirstChargeBtn == 0 && PlayerPrefs.GetInt ("isOverGuide")== 0) {
			StartCoroutine (CreateWave12Dilalog ());
			PlayerPrefs.SetInt("isOverGuide",1);
		}
		// Runs on every call regardless of the dialog, creating slots 1–5, 7 and 8 where empty.
		CreateNullTower (8);
	}
	IEnumerator CreateWave12Dilalog () {
		TFGameManager.instance.mtfGameXmlData.LoadGuideStoryText12 ();
		waveDialogId = 0;
		while (lsStoryDialog.Count == 0) {
			yield return new WaitForSeconds (0.2f);
		}
		CreateWave12TowerDialog ();
	}
	void CreateWave12TowerDialog () {
		int count = lsStoryDialog.Count;
		if (waveDialogId < count) {
			int flag = waveDialogId %2 ;
			TFGuideTool.GetInstance ().ShowStoryDialog (lsStoryDialog[waveDialogId], flag, CreateWave12TowerDialog);
			waveDialogId++;
		} else {
			TFGuideTool.GetInstance ().SetTimeScale1 ();
			// Cleared after the last line so later loads start from an empty list.
			lsStoryDialog.Clear ();
			// The seven-day reward guide is only offered when the first-charge button is shown.
			if (ServerDataManage.Instance.hiddenFirstChargeBtn == 0) {
				TFGuideTool.GetInstance ().CliclPanelCallBack = Guide7DayReward;
				TFGuideTool.GetInstance ().ShowNewFeaturePanel (1, 9);
			} 
		}
	}
	// 创建7日奖励指引
	void Guide7DayReward () {
		Transform mainUI = TFMainMenuPanel.instance.transform;
		string btnpath = "WindowPanel/ZoomTarget/BottomRightAnchor/Element/ButtonRightBottom/ButtonSevenDays_2";
		Transform btnbag = FindTransform(mainUI,btnpath);
		EventDelegate.Callback IndicateBag = delegate () {
			TFGuideTool.GetInstance().ShowGuideButtonPanel(3,Vector3.zero,btnbag,TFGuideTool.GetInstance().DeleteGuideButtonPanel);
		};
		TFGuideTool.GetInstance().CreateNewFeatureEffect(btnbag,IndicateBag);
	}
	#endregion
	//过程台词
	//第一关
	public void GuideFightWave1 () {
		// The base introduction panel (2) must be clicked before monsters spawn.
		TFGuideTool.GetInstance ().CliclPanelCallBack = StartMonster;
		TFGuideTool.GetInstance().ShowBaseIntroducePanel(2);
	}

	void StartMonster () {
		TFGameManager.instance.InstantiateMonster();
		// Started by name; after monsters spawn the two tower speech bubbles appear at 3 seconds
		// and at 10.5 seconds.
		StartCoroutine ("CreateTowerDialog");
	}

	IEnumerator CreateTowerDialog () {
		yield return new WaitForSeconds (3f);
		TFGuideTool.GetInstance ().ShowTowerSmallDialog (1, 0, "群攻塔就是好,一个电击,一大票!");
		yield return new WaitForSeconds (7.5f);
		TFGuideTool.GetInstance ().ShowTowerSmallDialog (0, 1, "我是单攻魔导士,专门补刀落单的!呼呼!");
	}


	//第二关
	void GuideFightWave2 () {
		TFGameManager.instance.InstantiateMonster();
		StartCoroutine (CreateGuideSelectSkill ());
	}

	/// <summary>
	/// Disables the cooling skills of lsTower[1] and [2], plays two monster lines at 2 and 6
	/// seconds, and at 10 seconds re-enables lsTower[1]'s skill and shows the drag guide on it; at
	/// least three towers are required.
	/// </summary>
	IEnumerator CreateGuideSelectSkill () {
		TFSkillManager skill = TFGameManager.instance.lsTower[1 ].skillManager;
		skill.SetCoolingSkillEnable (false );
		TFGameManager.instance.lsTower[2 ].skillManager.SetCoolingSkillEnable (false );
		yield return new WaitForSeconds (2f);
		TFGuideTool.GetInstance ().ShowMonsterSmallDialog (0, "呀哈哈，人数变多了啊");
		yield return new WaitForSeconds (4f);
		TFGuideTool.GetInstance ().ShowMonsterSmallDialog (0, "你们再多，有我们黑暗工会多么？");
		yield return new WaitForSeconds (4f);
		//创建拖动技能指引
		skill.SetCoolingSkillEnable(true);
		TFGuideTool.GetInstance ().ShowSkillGuide1ButtonPanel (skill.transform,UseSkill);
	}

	/// <summary>
	/// Second step of the drag guide, with the target at (-210,80,0); finishing it re-enables
	/// lsTower[2]'s skill.
	/// </summary>
	void UseSkill () {
		TFGuideTool.GetInstance ().ShowSkillGuide2ButtonPanel (new Vector3(-210,80,0),SetElseSkillEnable2);
	}

	void SetElseSkillEnable2 () {
		TFGameManager.instance.lsTower[2].skillManager.SetCoolingSkillEnable (true);
	}

	//第三关
	void GuideFightWave3 () {
		// Both skills are disabled before the wave 3 story so only the special tower's skill is
		// guided.
		TFGameManager.instance.InstantiateMonster ();
		TFGameManager.instance.lsTower[1 ].skillManager.SetCoolingSkillEnable (false );
		TFGameManager.instance.lsTower[2 ].skillManager.SetCoolingSkillEnable (false );
		StartCoroutine (CreateGuideDialog3 ());
	}

	/// <summary>
	/// Loads the wave 3 text and waits a fixed 10 seconds; it does not poll lsStoryDialog before
	/// CreateWave3TowerDialge indexes it.
	/// </summary>
	IEnumerator CreateGuideDialog3 () {
		TFGameManager.instance.mtfGameXmlData.LoadGuideStoryText3 ();
		waveDialogId = 0;
		yield return new WaitForSeconds (10f );
		CreateWave3TowerDialge ();
	}
	void CreateWave3TowerDialge () {
		// Shows entries 0 to 3 with flags 0, 1, 0, 1, leaving waveDialogId at 4 for the
		// end-of-fight dialog.
		if (waveDialogId < 4 ) {
			int flag = waveDialogId %2 ;
			TFGuideTool.GetInstance ().ShowStoryDialog (lsStoryDialog[waveDialogId], flag, CreateWave3TowerDialge);
			waveDialogId++;
		} else {
			GuideUseBeautifulSkill ();
		}
	}

	/// <summary>
	/// Resets time scale, creates the special tower and shows the last tower in lsTower, then
	/// starts the skill guide.
	/// </summary>
	void GuideUseBeautifulSkill () {
		TFGuideTool.GetInstance ().SetTimeScale1 ();
		CreateMilazhenHero ();
		int tid = TFGameManager.instance.lsTower.Count - 1;
		TFGuideTool.GetInstance ().ShowAttackTower (tid);
		StartCoroutine (IEUsetGuideSkill ());
	}

	/// <summary>
	/// After 4 seconds enables the last tower's skill and shows the drag guide on it; the second
	/// step targets (-160,80,0) and then re-enables towers 1 and 2.
	/// </summary>
	IEnumerator IEUsetGuideSkill () {
		yield return new WaitForSeconds (4f);
		int tid = TFGameManager.instance.lsTower.Count - 1;
		TFSkillManager skill = TFGameManager.instance.lsTower[tid ].skillManager;
		skill.SetCoolingSkillEnable (true);
		TFGuideTool.GetInstance ().ShowSkillGuide1ButtonPanel (skill.transform,UseMilazhenSkill);
	}

	void UseMilazhenSkill () {
		TFGuideTool.GetInstance ().ShowSkillGuide2ButtonPanel (new Vector3(-160,80,0),SetElseSkillEnable);
	}

	void SetElseSkillEnable () {
		TFGameManager.instance.lsTower[1 ].skillManager.SetCoolingSkillEnable (true);
		TFGameManager.instance.lsTower[2 ].skillManager.SetCoolingSkillEnable (true);
	}
	//10
	public void GuideFightWave10 () {
		// Base introduction panel (3) must be clicked before level 10 monsters spawn.
		TFGuideTool.GetInstance ().CliclPanelCallBack = StartMonster10;
		TFGuideTool.GetInstance().ShowBaseIntroducePanel(3);
	}

	void StartMonster10 () {
		TFGameManager.instance.InstantiateMonster();
	}

	//第一关结束调用
	void GuideOverFightWave1 () {
		// Shows entry 3 of the wave 1 text, the one line the opening dialog leaves out, with flag
		// 0.
		TFGuideTool.GetInstance ().ShowStoryDialog (lsStoryDialog[3 ], 0, OpenMianMenu);
	}

	/// <summary>
	/// Resets time scale, then sends the fight result to the server.
	/// </summary>
	void OpenMianMenu () {
		TFGuideTool.GetInstance ().SetTimeScale1 ();
		TFGameManager.instance.SendFightResultToServer ();
	}

	void GuideOverFightWave3 () {
		CreateOverWave3TowerDialge ();
	}
	/// <summary>
	/// Continues from where CreateWave3TowerDialge stopped: with six entries it shows 4 and 5 with
	/// flags 0 and 1, then sends the result and clears the list.
	/// </summary>
	void CreateOverWave3TowerDialge () {
		if (lsStoryDialog.Count > waveDialogId) {
			int flag = waveDialogId %2 ;
			TFGuideTool.GetInstance ().ShowStoryDialog (lsStoryDialog[waveDialogId], flag, CreateOverWave3TowerDialge);
			waveDialogId++;
		} else {
			OpenMianMenu ();
			lsStoryDialog.Clear ();
		}
	}
}
