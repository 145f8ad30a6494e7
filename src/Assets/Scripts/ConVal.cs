using UnityEngine;

public enum PropType
{
	propType = 11,
	boxtype = 21,
	equiptype = 31,
	equipPieceType = 41,
	heroType = 51,
	heroPieceType = 61,
}

public static class ShopType
{
	public const int PropStore = (int)PropType.propType;	// 道具商品
	public const int GiftStore = (int)PropType.boxtype;	// 礼包商品
}

public enum MainBtnEvent
{
	BtnCare ,		// 养育
	BtnTrain ,		// 训练
	BtnStrengthe,  // 强化
	BtnMidas ,		// 点金 
	BtnBackpack ,	// 背包 
	BtnRecrute,	// 招募
	BtnTreasureHunt,	// 寻宝
	BtnShop, 		// 商城 
	BtnFight ,		// 征战 	
	BtnStartegy ,		// 攻略
	BtnGroup ,			// 社团
	BtnCompetitive ,	// 竞技
	BtnPrivilege,		// 特权
	BtnDaily,			// 日常
	BtnSign,			// 签到
	BtnRanke,			// 排名
	BtnVIP,				// VIP 
	BtnTask,			// 任务
	BtnRecharge,		// 充值
	BtnPointFor,		// 聚点
	BtnBottomLeftZoom,	// 左下聚点的缩放按钮
	BtnTopRightZoom,	// 右上活动中心的缩放按钮
	BtnFirstCharge,  // 首冲
	BtnSevenDays,	// 欢迎活动 七天活动
	BtnActivity,	// 活动
	BtnReward,	// 奖励
}

public enum FunctionButton
{
	BtnSure,		// 确定
	BtnSell,		// 出售
	BtnCompound,	// 合成
	BtnCancel,		// 取消
	BtnRecruit,		// 招募
	BtnUnlod,		// 下阵
	BtnEquip,		// 装备
	BtnChange,		// 更换
	BtnOpen,		// 打开
	BtnOtherRight,		// 替换装备 右边
	BtnOtherLeft,		// 替换装备 左边
	BtnOtherCenter,		// 替换装备 中间
}

public enum FunctionReward
{
	BtnSure,		// 确定
	BtnNice,		// 赏赐
	BtnBuy,			// 购买
	BtnShop,		// 商城购买界面按钮
	BtnReceieve,		// 领取
	BtnHasReceieve,      // 已领取的按钮
	BtnCatchUpCheck, // 补签查看
}

public enum EquipType
{
	none,			// 未装备
	Weapons,		// 武器
	Cape,			// 披风
	Cuirass,		// 铠甲
	Wristbands,		// 护腕
	Shoes,			// 鞋子
	Multiolier,		// 套装
}

public enum ButtonType
{
	UIButton,	// UIButton
	UIEventTrigger,	// UIEventTrigger
}
public delegate void BtnEventHandel(GameObject obj);
public delegate void BtnRewardEventHandel(GameObject obj);

public enum RequestMessageType
{
	HERO_UPSETP,		// 英雄升级
	HERO_EVOLUTION,		// 英雄进阶
	HERO_FIRE,			// 解雇英雄
	ENTERZHAOMU,			// 进入招募
	EMPLOYEE,			// 招募英雄
	RECRUIT,            // 招募
	PROP_INTERFACE,		// 道具界面
	PROP_SELL,			// 出售道具
	PROP_COMPOUND,		// 合成道具
	PROP_OPEN,			// 打开道具
	EQUIP_USE,			// 装备使用
	EQUIP_UNLOAD,			// 装备下阵
	EQUIP_INTERFACE,		// 装备界面 
	EQUIP_UPSTAR,			// 装备升级
	EQUIP_UPGRADE,			// 装备升星
	EQUIP_SPEEDUP,          // 装备重生
	TRAIN_OPENINTFACE,		// 训练界面
	TRAIN_ADD,			// 增加训练列表
	TRAIN_DELETE,			// 删除训练列表
	TRAIN_GENRERALLY,			// 瞬间完成
	TRAIN_SPEED,		//加速训练
	MIDAS_OPENWINDOW,		// 查询点金信息
	MIDAS_COMMON,			// 普通点金
	MIDAS_SPECIA,			// 特殊点金
	TREASUREHUNT_OPENWINDOW,	// 查询寻宝界面
	TREASUREHUNT_STARTHUNT,	// 开启寻宝
	SIGIN_OPENWINDOW,		// 签到界面
	SIGIN_SIGN,			// 今日签到
	SIGIN_FILLCHECK,	// 补签
	SIGIN_CUMULATIVE,	//领取累计签到奖励
	BUY_PROP,		//购买道具
	AUTO_BUY,		//自动购买
	TASK_DAY,		//日常任务
	TASK_DAYRECEIEVE,	// 日常任务领取
	TASK_GENERALOPEN,	//常规任务显示
	TASK_GENERAL,		//常规任务领取
	POINTFOR,		//聚点
	POINTREWARD,	//聚点领取奖励
	GAMERANK,	// 排行榜
	TIME_UPDATE,	// VIP跟点更新时间
	ACTIVITY_OPEN,	// 活动面板
	ACTIVITY_RECEIEVE,// 活动领取
	ACTIVITY_RECEIEVEHERO,// 领取活动英雄
	FIRSTCHARGEOPEN,	// 首冲
	FIRSTCHARGERECEIEVE,	// 首冲领取
	SERVERDAYOPEN,	// 7天活动面板
	SERVERDAYRECEIEVE,	// 7天活动领取面板
	REWARDRECEIEVE,	// 领取奖励
	REWARDCAT,	// 查看补签情况
	REWARDCATRECEIEVE,	// 补签领取
	REWARDGROWTHFUNDOPEN,	// 打开成长基金界面
	REWARDGROWTHFUNDRECE,	// 领取成长基金奖励
	REWARDGROWTHFUNDBUY,	// 购买成长基金界面
	REWARDMONTHOPEN,		// 打开点卡界面
	REWARDMOTHRECE,		// 领取点卡奖励
	OPENMANOR,		// 打开庄园界面
	OPENPKFIGHT,		// 打开挑战界面
	PKREWARD,		// 领取竞技奖品
	SOULOPEN,		// 打开锻造界面
	SOULOPENWINDOW,	// 打开探索界面
	SOULHECHENG,	//合成装备
	SOULYIJIANHECHENG,	//一键合成
	SOULEQUIP,		// 锻造
	EXCHANGE,	// 兑换
	SEARCH,		// 搜索
	PKRANKTHREE,	// 竞技场播报
	PKRANKTOTAL,	// 竞技场排名奖励/总挑战次数（老版）
	PKRANKTIME,		// 最高排名次数
	ADDPKNUMBER,	// 购买挑战次数
	SPEEDUP,	// 加速
	EXCHANGENUMBER,	// 兑换剩余次数
}

public enum AttributeType
{
	HeroBasic,		// 英雄基本属性
	HeroUpGrade,	// 英雄升级属性
	HeroEvolve,		// 英雄进阶属性
	ServerHero,		// 英雄当前属性
}
public enum TaskGuideType
{
	MonsterWave,		// 任务类型：通关章节
	PlayerLv,	// 任务类型：玩家等级
	HeroMaxLv,	// 任务类型：英雄最高等级
	HeroMaxOccurLevel,	// 任务类型：英雄最高品级
	HeroEquipMaxLv,		// 任务类型：英雄装备最大强化等级
	HeroNum,		// 任务类型：拥有英雄数量
	HeroColor,		// 任务类型：从低品质开始 了解英雄数量
	EquipColor,		// 任务类型：装备品质统计
	EquipStar,		// 任务类型：装备品星级统计
	TreaHunt,		//寻宝次数
	MidaTouch,		//点金
	WinNum,	//胜利次数
	VIPLv,		// 任务类型：VIP等级
	Register,		// 任务类型：注册报备
}
[System.Serializable]
public struct Award
{
	public int propId;		// 奖励品id
	public int baseCount;	// 基础的数量
	public float ratio;	// 倍率
	public int propType;
	public int propCount;	// 奖励数量
}
public enum ItemRewardType
{
	SignIn,		// 每日签到
	DayTask,		// 日常任务
	GeneralTask,		// 常规任务
	VIP,			// VIP领取
	PointFor,		// 聚点领取
	PKFight,	// 竞技场领取
}

public struct PKBuffData
{
	public int buffType;		// buff类型
	public int changeValue;		// buff的环比增长
}
