/*
 * Serializable plain record of one monster's fields: id, img, hp, speed, monsterType and scale.
 */
using System;

/// <summary>
/// Monster data.
/// </summary>
[Serializable]
public class MonsterData
{
	public int	id;
	public string	img;
	public int	hp;
	public float	speed;
	public int	monsterType;
	public float scale;
	
	public MonsterData(){
		
	}
}
