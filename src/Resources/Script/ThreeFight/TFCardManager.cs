/*
 * Holds one PK fighter's profile, and the constructor turns the underscore-separated zhanhunIds
 * string into the integer list lsZhanhun.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FighterData
{
	//玩家名称
	public string playerName;
	//玩家等级
	public int playerLevel;
	//玩家vip等级
	public int vipLevel;
	//当前排名
	public int currentRank;
	//战魂id
	public string zhanhunIds;
	//连胜次数
	public int win;

	//战魂列表
	public List<int> lsZhanhun = new List<int> ();

	public FighterData (string playername, int playerlevel, int viplevel, int currentrank, string zhanhunids, int win)
	{
		playerName = playername;
		playerLevel = playerlevel;
		vipLevel = viplevel;
		currentRank = currentrank;
		zhanhunIds = zhanhunids;
		this.win = win;
		// This runs after zhanhunIds is assigned; the field initializer has already created
		// lsZhanhun, so entries can be added straight away.
		ChangeZhanhun ();
	}

	//转化战魂id
	void ChangeZhanhun ()
	{
		// Null, empty or "0" leaves the list empty. "3_7" gives [3, 7] and "5" gives [5]. A part
		// that is not a number makes int.Parse throw.
		if (!string.IsNullOrEmpty (zhanhunIds) && zhanhunIds != "0") {
			if (zhanhunIds.Contains ("_")) {
				string[] id = zhanhunIds.Split ('_');
				for (int i = 0; i < id.Length; i++) {
					lsZhanhun.Add (int.Parse (id [i]));
				}
			} else {
				lsZhanhun.Add (int.Parse (zhanhunIds));
			}
		}
	}

}
