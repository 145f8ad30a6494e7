/*
 * Holds one soul parsed from a server reply, as ExchangeOperation passes it to PKDataManage.
 */
using UnityEngine;
using LitJson;
public class ServerSoulData {
    public int serverId;
    public int soulId;
    public int type;
    public int level;
    public string name;
    public string desc;
    public float itemIcon;
    public int color;
    public int count;
}
