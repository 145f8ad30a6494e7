/*
 * Groups four Unity scene references into one serializable object that carries them together.
 */
using UnityEngine;

[System.Serializable, HideInInspector]
public class TrainingTarget {

	//属性
	public Transform attribule;

	//英雄等级
	public Transform heroElement;

	//修正
	public GameObject fixt;

	//目标
	public Transform panelTarget;
}
