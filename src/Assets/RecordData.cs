/*
 * Holds one record entry: player name, record id, type, rank, rank change and win.
 */
using UnityEngine;

//记录类
public class RecordData {
    public string playerName;
    public int rankChange;
    public int recordId;
    public int type;
    public int rank;
    public int win;
}
