/*
 * Plain holder for one level's monster wave, star count and status.
 */
using UnityEngine;

//关卡数据包装类
public class LevelData
{

	public int monterwave;
	public int starnum;
	public int status;
}
