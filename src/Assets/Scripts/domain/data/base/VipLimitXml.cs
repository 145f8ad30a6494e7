using UnityEngine;

/// <summary>
///  该类描述VIPLimit.Xml的下的VIP权力属性
/// </summary>
public class VIPLimitXMLDdata
{
    public int vipLevel;//Vip等级
    public int heroNum;//英雄数量
    public int packNum;//道具背包数量
    public int fightNum;//精英战次数
    public int challengeNum;//挑战战次数
    public int trainNum;//训练次数
    public int masterNum;//大师训练次数
    public int buyFightNum;//购买精英次数
    public int pkNum;//PK场次数
    public int buyDiamond;//买次需要金钱
}
