using UnityEngine;

public class RewardData
{
    /// <summary>
    /// 奖励ID
    /// </summary>
    public int id;
    /// <summary>
    /// 类型1道具（道具ID）：2英雄碎片（英雄ID）  3金币
    /// </summary>
    public int typeID;
}
