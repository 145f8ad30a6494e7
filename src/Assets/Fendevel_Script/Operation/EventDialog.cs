using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 按钮功能枚举类型
/// </summary>
public enum FunctionButton
{
	/// <summary>
	/// 您的钻石不足！返回充值面板
	/// </summary>
	BackRechargePanel,
	/// <summary>
	/// 取消
	/// </summary>
	Cancel,
	/// <summary>
	/// 出售
	/// </summary>
	BtnSell,
	/// <summary>
	/// 确定
	/// </summary>
	BtnSure,
	/// <summary>
	/// 购买
	/// </summary>
	BtnBuy,
	/// <summary>
	/// 弹出确定购买
	/// </summary>
	BtnBuyFlag,
	/// <summary>
	/// 战斗
	/// </summary>
	BtnFight,
	/// <summary>
	/// 以用到的道具滚动列表
	/// </summary>
	BtnNoGet,
	/// <summary>
	/// 道具详细信息
	/// </summary>
	BtnDetail,
	/// <summary>
	/// 模拟战斗
	/// </summary>
	BtnMFight,

	BtnReplay,
	/// <summary>
	/// 购买道具面板点击关卡名按钮
	/// </summary>
	BtnLevelPass,
	/// <summary>
	/// 点击Ａ键改变回合
	/// </summary>
	BtnRoundAuto
}
/// <summary>
/// 事件
/// </summary>
public delegate void BtnEventHandel(GameObject target);


public class EventDialog {

	//事件字典集合
	public static   Dictionary<FunctionButton,BtnEventHandel> m_ButtonEvent_List=new Dictionary<FunctionButton, BtnEventHandel>();
	
	private static EventDialog instance;
	/// <summary>
	/// 伪单例模式
	/// </summary>
	/// <value>The get instance.</value>
	public static EventDialog GetInstance
	{
		get{
			if (instance==null) {
				instance=new EventDialog();
			}
			return instance;
		}

	}
}
