/*
 * Keeps seven-day reward records in one lazily created shared manager. Each SevenData pairs a day
 * number with a gift id and count and a hero chip id and count; SaverServerData appends them to
 * the public list callers read.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// 七天服务器类(四个要存储的数据)
/// </summary>
public class SevenData
{
    public int days;                                                //　第几天
    public int giftNumber;                                          //　物品数量
    public int giftId;                                              //　物品id
    public int heroChipNumber;                                      //　魔导士碎片数量
    public int heroChipID;                                          //  魔导士碎片id
}
/// <summary>
/// 七天数据管理类(存储信息记录)
/// </summary>
public class SevenDayDataManage
{
    private static SevenDayDataManage instance;                     //　实例化该类
    public List<SevenData> m_ServerData_list;                       //　服务器装SevenData类列表
    /// <summary>
    /// Private, so Instance is the only way to get the object.
    /// </summary>
    private SevenDayDataManage()
    {
        this.m_ServerData_list = new List<SevenData>();
    }
    /// <summary>
    /// 获取该类的实例化对象
    /// </summary>
    public static SevenDayDataManage Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SevenDayDataManage();
            }
            return instance;
        }
    }
    /// <summary>
    /// 保存服务器数据
    /// </summary>
    /// <param name="data"></param>
    public void SaverServerData(SevenData data)
    {
        // No duplicate check: the same day added twice stays twice.
        m_ServerData_list.Add(data);
    }
}
