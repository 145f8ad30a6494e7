/*
 * Shows the player's VIP level and recharge progress, plus a row of VIP-level toggles. Checking a
 * toggle shows that level's privilege text.
 */
using UnityEngine;

public class TFPrivilegePanel : TFDestroySelf {
	int viplevel;
	public UILabel curVipLabel;
	public UISlider vipSlider;
	public UILabel vipSliderLabel;
	public UILabel tipLabell;
	public UILabel contenLabel;
	public UIToggle[] Toggles;
	// Use this for initialization
	void Start () {
		InitPrivilegeData();
	}

	public void ShowVipPanel(){
		if(null != TFVipPanel.instance)
		{
			TFVipPanel.instance.ShowVipPanel();
		}
		
		if(null != TFShopPanel.instance)
			TFShopPanel.instance.ShowVipPanel();
	}
	
	private void InitPrivilegeData(){
		viplevel = HeroDataManage.GetInstance.playerBasicData.VIPLevel;
		curVipLabel.text = "VIP" + viplevel + "会员";
		// Progress counts recharged diamonds plus the VIPAdd amount.
		int recharge = HeroDataManage.GetInstance.playerBasicData.rechargeDiamond + HeroDataManage.GetInstance.playerBasicData.VIPAdd;
		
		// Below level 10, progress is measured against the next level's price, e.g. 300 of 500
		// gives 0.6. Otherwise it is measured against the player's own level.
		if(viplevel < 10){
			vipSliderLabel.text = recharge + "/" + TFGameManager.instance.mtfGameXmlData.lsVipData[viplevel + 1].buyDiamond;
			vipSlider.value = (float)recharge / (float)TFGameManager.instance.mtfGameXmlData.lsVipData[viplevel + 1].buyDiamond;
			string tip = "再充值" + (TFGameManager.instance.mtfGameXmlData.lsVipData[viplevel + 1].buyDiamond - recharge) + "砖石，您将成为VIP" + TFGameManager.instance.mtfGameXmlData.lsVipData[viplevel + 1].vipLevel;
			tipLabell.text = tip;
		}else{
			vipSliderLabel.text = recharge + "/" + TFGameManager.instance.mtfGameXmlData.lsVipData[viplevel].buyDiamond;
			vipSlider.value = (float)recharge / (float)TFGameManager.instance.mtfGameXmlData.lsVipData[viplevel].buyDiamond;
			string tip = "您已经是最高VIP等级了";
			tipLabell.text = tip;
		}
		
		// VIP 0 players see levels starting from VIP1.
		int beginId = viplevel == 0 ? 1 : viplevel;
		int curShowId = 0;
		for(int i = 0; i < Toggles.Length; i++){
			// Below VIP 6 the labels start at the player's level and the first toggle is checked.
			// From VIP 6 up they start at VIP6 and toggle viplevel-6 is checked, e.g. VIP8 checks
			// the third.
			if(viplevel < 6){
				curShowId = beginId + i;
				SetVipToggle(0);
			}else{
				curShowId = 6 + i;
				SetVipToggle(viplevel - 6);
			}
			Toggles[i].GetComponentInChildren<UILabel>().text = "[3b2920]VIP" + curShowId;
			Toggles[i].name = curShowId.ToString();
		}
	}
	
	public void SetVipToggle(int id){
		// The index wraps modulo 5.
		Toggles[id % 5].value = true;
	}
	
	public void SelectVipInfo(){
		UIToggle toggle = UIToggle.current;
		// Toggle names hold the level number, so VIP1 maps to text entry 0.
		int id = int.Parse(toggle.name) - 1;
		if(toggle.value){
			contenLabel.text = TFGameManager.instance.mtfGameXmlData.lsPrivilegeText[id];
		}
	}
}
