using UnityEngine;

/// <summary>
/// 清剿记录
/// </summary>
public class HuntRecord {
	//品质
	public int quality;
	//名称
	public string huntName;
	//获得物品类型
	public int huntTypeId;
	//玩家名称
	public string playerName;
	//数量
	public int stackCount;
}
