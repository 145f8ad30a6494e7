using UnityEngine;

public class PointForXmlData
{
    public int mapId;//	Int	地图level
    public string chapters;//	Int	[1,2,3]；章数；对应生命条池
    public string mapName;//	string	名称：到达之路；一个地图一次性奖励
    public int score;//	Int	解锁积分
    public SignInXmlData rewardData;
}
