/*
 * Lets the player pick a wave on the selected world map, then either enter it or start repeated
 * quick fights. Start chooses the initially checked wave and scrolls the paged list to it. Toggle
 * clicks then keep selectWaveId current, and ClickEnterLevel and ClickQuickFight read it. Entering
 * a map other than the current one first requests that map's tower data and destroys the parent
 * panel only in the success callback. Entering the current map sets the level and closes the panel
 * at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class TFMapLevelPanel : TFCreateLevel {
	public UILabel mapName;
	private int selectWaveId;

	private int fightTimes;
	public UILabel fightTimesLabel;

	void Start () {
		clickLevelEvent = ClickSelectLevel;
		InitLevelBlock();
		mapName.text = TFGameManager.instance.mtfGameXmlData.lsDescribe[TFWorldMapPanel.selectMapId];
		// On the furthest map, the wave with the largest key in dicLevelData is preselected, e.g.
		// keys 0 to 5 give wave 5.
		if(TFWorldMapPanel.selectMapId == TFWorldMapPanel.maxMapId){
			int curMapMaxMessage = 0;
			foreach(KeyValuePair<int,LevelData> kvp in TFMainMenuPanel.instance.dicLevelData){
				if(kvp.Key > curMapMaxMessage){
					curMapMaxMessage = kvp.Key;
				}
			}
			selectWaveId = curMapMaxMessage;
		}else if(TFWorldMapPanel.selectMapId != TFGameManager.instance.currentLevelMapId){
			selectWaveId  = 0;
		}else{
			selectWaveId = TFGameManager.instance.currentLevelWaveId;
		}
		lsLevelToggle[selectWaveId].value = true;
		// The integer division happens before the cast, so this gives the page index, with seven
		// waves per page; e.g. wave 9 with a three-step slider gives page 1, times 0.5, for a
		// value of 0.5.
		singlePage.slider.value = (float)(selectWaveId / 7) * (1f / (singlePage.slider.numberOfSteps - 1));
		fightTimes = 1;
		fightTimesLabel.text = fightTimes + "/" + TFMainMenuPanel.instance.FightPropCards.propStackCount;
	}

	private void ClickSelectLevel(){
		UIToggle toggle = UIToggle.current;
		if(toggle.value){
			// The wave number is read from the toggle name after its first five characters, so
			// toggle names must keep that fixed-length prefix.
			selectWaveId = int.Parse(toggle.name.Substring(5));
		}
	}
	
	public void ClickEnterLevel(){
		TFGameManager.instance.currentLevelWaveId = selectWaveId;
		if(TFWorldMapPanel.selectMapId != TFGameManager.instance.currentLevelMapId){
			// Level ids are map * 20 + wave, e.g. map 2 wave 3 gives 43.
			TFGameManager.instance.CurrentLevelId = TFWorldMapPanel.selectMapId * 20 + selectWaveId;
			ChangeMapGetTowerData();
		}else{
			TFGameManager.instance.CurrentLevelId = TFGameManager.instance.currentLevelMapId * 20 + TFGameManager.instance.currentLevelWaveId;
			TFGameManager.instance.SetCurrentLevelInfo();
			Destroy(this.transform.parent.gameObject);
		}

		if(null != TFFightLevelPanel.instance){
			Destroy(TFFightLevelPanel.instance.gameObject);
		}
	}

	public void ClickQuickFight(){
		// Quick fight needs player level 30 or VIP 4; otherwise a tip is shown instead.
		if(HeroDataManage.GetInstance.playerBasicData.level >= 30 || HeroDataManage.GetInstance.playerBasicData.VIPLevel >= 4 ){
			if(TFMainMenuPanel.instance.FightPropCards.propStackCount > 0){
				// The score panel takes one-based map and wave numbers.
				TFScorePanel.selectMapId = TFWorldMapPanel.selectMapId + 1;
				TFScorePanel.selectWave = selectWaveId + 1;
				TFScorePanel.fightTimes = fightTimes;
				TFMainMenuPanel.instance.StartQuickFight();
				Destroy(this.gameObject);
			}else{
				TFTipPanelManager.GetInstance().OpenSmallTipPanel("战斗令不足");
			}
		}else{
			TFTipPanelManager.GetInstance().OpenSmallTipPanel("等级达到30级或Vip4开启");
		}
	}

	public void ClickSetQuickTimes(){
		if(HeroDataManage.GetInstance.playerBasicData.level >= 30 || HeroDataManage.GetInstance.playerBasicData.VIPLevel >= 4 ){
			UIButton curButton = UIButton.current;
			if(curButton.name == "Add"){
				// fightTimes stays between 1 and the number of fight cards held.
				if(fightTimes < TFMainMenuPanel.instance.FightPropCards.propStackCount)
					fightTimes++;
			}else if(curButton.name == "Reduce"){
				if(fightTimes > 1)
					fightTimes--;
			}
			fightTimesLabel.text = fightTimes + "/" + TFMainMenuPanel.instance.FightPropCards.propStackCount;
		}
	}

	private void ChangeMapGetTowerData(){
		Dictionary<string,string> postDic = new Dictionary<string, string>(){
			{"type","detail"},
			{"mapId",(TFWorldMapPanel.selectMapId + 1).ToString()}
		};
		// The callback replaces whatever handler the shared network manager held, and it is set
		// before the request starts so the response cannot arrive unhandled.
		TFNetWorkManager.instance.ResultSuccessEvent = delegate() {
			TFGameManager.instance.AnalyzeTowerData(TFNetWorkManager.instance.jsRootData["towerList"]);
			TFGameManager.instance.SetPlayerHeroData();
			TFGameManager.instance.ResetGameData();
			Destroy(this.transform.parent.gameObject);
		};
		StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.levelUrl,postDic));
	}

}
