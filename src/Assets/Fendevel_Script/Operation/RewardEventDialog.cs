/*
 * Holds the static table mapping each FunctionReward to its handler, which ActionRewardEvent reads
 * on click, plus a lazily created instance.
 */
using UnityEngine;
using System.Collections.Generic;


public class RewardEventDialog {
	
	//事件字典集合
	public static   Dictionary<FunctionReward,BtnRewardEventHandel> m_ButtonEvent_List=new Dictionary<FunctionReward, BtnRewardEventHandel>();
	
	private static RewardEventDialog instance;
	/// <summary>
	/// 伪单例模式
	/// </summary>
	/// <value>The get instance.</value>
	public static RewardEventDialog GetInstance
	{
		get{
			if (instance==null) {
				instance=new RewardEventDialog();
			}
			return instance;
		}
		
	}
}
