/*
 * Declares data types only: a serializable struct of monster wave fields, and enums for animation
 * or tween direction, enable and disable conditions, and triggers.
 */
using UnityEngine;
using System;
using LitJson;

[System.Serializable]
public struct MapMonsterData
{
	public int monsterWave;
	public float startTime;
	public int roadNum;
	public float cdTime;
	public int monsterId;
	public int monsterNum;
}


namespace AnimationOrTween{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}
	/// <summary>
	/// Values share Direction's signs: -1 lines up with Reverse and 1 with Forward.
	/// </summary>
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
	public enum Trigger
	{
		OnClick = 0,
		OnHover = 1,
		OnPress = 2,
		OnHoverTrue = 3,
		OnHoverFalse = 4,
		OnPressTrue = 5,
		OnPressFalse = 6,
		OnActivate = 7,
		OnActivateTrue = 8,
		OnActivateFalse = 9,
		OnDoubleClick = 10,
		OnSelect = 11,
		OnSelectTrue = 12,
		OnSelectFalse = 13,
	}
}
