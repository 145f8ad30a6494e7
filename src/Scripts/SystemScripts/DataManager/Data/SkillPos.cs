using UnityEngine;

/// <summary>
/// 技能偏移实体类
/// </summary>
public class SkillPos  {

	public int id;		//id

	public Vector3 offsetPos;	
}
