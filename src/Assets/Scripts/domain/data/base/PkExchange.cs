using UnityEngine;

/// <summary>
/// 该类存储PK兑换的信息
/// </summary>
public class PkExchange
{
    public int id;//ID
    public int itemId;//道具ID
    public int itemType;//道具类型
    public int materialId;//材料ID
    public int materialNum;//材料数量
}
