/*
 * Turns LitJson objects from the server into PK rank rows, soul data and battle records. A lazily
 * created shared instance also holds the top-three and top-ten rank lists. Soul parsing fills in
 * the name, description, level, icon and colour from the local soul table, keyed by the soul's
 * tableId.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// This is one ranking row, built by PkServerData.PKRank.
/// </summary>
public class PKRankList
{
    public int level;//玩家等级
    public string name;//玩家名字
    public int playerID;//玩家ID
    public int rank;//玩家名次
    public int vipLevel;//Vip等级
}


public class PkServerData
{
    private static PkServerData instance;
    //3名排行榜
    public List<PKRankList> m_ThreeRankList;
    //10名排行
    public List<PKRankList> m_RankList;


    public PkServerData()
    {
        m_ThreeRankList = new List<PKRankList>();
        m_RankList = new List<PKRankList>();
    }


    public static PkServerData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PkServerData();
            }

            return instance;
        }
    }


    /// <summary>
    /// 解析排行榜数据
    /// </summary>
    /// <param name="json"></param>
    /// <param name="type"></param>
    public PKRankList PKRank(JsonData json, int type)
    {
        // Each key read here must be present, and every one except name must hold an integer, or
        // the LitJson conversion fails.
        PKRankList rankList = new PKRankList();
        rankList.level = (int)json["level"];
        rankList.name = json["name"].ToString();
        // playerId is read only for type 2. Other types leave playerID at its default of 0.
        if (type == 2)
            rankList.playerID = (int)json["playerId"];
        rankList.rank = (int)json["rank"];
        rankList.vipLevel = (int)json["vipLevel"];
        return rankList;
    }


    /// <summary>
    /// 解析服务器数据
    /// </summary>
    /// <param name="root"></param>
    /// <returns></returns>
    public ServerSoulData JsonSoulData(JsonData root)
    {
        ServerSoulData soul = new ServerSoulData();
        soul.serverId = (int)root["id"];
        soul.soulId = (int)root["tableId"];
        soul.type = (int)root["type"];
        soul.count = (int)root["count"];
      
        // If the table has no entry for this tableId, the display fields keep their defaults and
        // the soul is still returned.
        SoulXmlData soulData = StoreXMLDataManage.GetInstance.GetSoulData(soul.soulId);
        if (soulData != null)
        {
            soul.name = soulData.name;
            soul.desc = soulData.desc;
            soul.level = soulData.level;
            soul.itemIcon = soulData.fighticon;
            soul.color = soulData.color;
        }
        
        return soul;
    }

    /// <summary>
    /// 解析战报信息
    /// </summary>
    /// <returns></returns>
    public RecordData JsonRecordData(JsonData root)
    {
        RecordData data = new RecordData();
        // All six keys are required, and win is kept as the int that was received.
        data.playerName = root["playerName"].ToString();
        data.rankChange = (int)root["rankChange"];
        data.type = (int)root["type"];
        data.recordId = (int)root["recordId"];
        data.rank = (int)root["rank"];
        data.win = (int)root["win"];
        return data;
    }
}
