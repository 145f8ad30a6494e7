using UnityEngine;

public class PointForServerData {
	//0 -> lock; 1 -> 未打 ; 2 -> 完成 ; 3-> 奖励已领取
	public int status;
	//地图ID, 对应PointForXML的MapId
	public int mapId;
	//对应节点的星数
	public int starNum;

}
