/*
 * Holds fixed lookup tables for display text in one shared instance: five rich-text color codes
 * with matching color names, server result codes mapped to messages, and soul attribute IDs mapped
 * to labels. Callers get the instance from GetInstance and then call the lookup methods. The
 * constructor fills every table once. Each lookup returns a fallback when nothing matches: the
 * code itself, null, or a generic label. GetColorID caps values at 5 so that they fit the color
 * lists.
 */
using UnityEngine;
using System.Collections.Generic;
//独立类，处理战报需要用到的一些具体显示数值
public class TFWordWithTableClass {
    /// <summary>
    /// Created on the first GetInstance call and returned by every later call.
    /// </summary>
    static TFWordWithTableClass instance;
    /// <summary>
    /// Position i holds the code for color ID i+1, so this list and m_ColorName_List must stay the
    /// same length and in the same order.
    /// </summary>
    List<string> m_ColorRGB_List;
    List<string> m_ColorName_List;
    /// <summary>
    /// Keys are numeric codes stored as text, so lookups compare strings: "05" does not match "5".
    /// Dictionary.Add throws ArgumentException on a duplicate key, so adding a code that is already
    /// present makes the constructor throw.
    /// </summary>
    public Dictionary<string, string> m_ErrorMessage_List;
    public Dictionary<int, string> dic_SoulAttribute;
    /// <summary>
    /// Private, so GetInstance is the only way to build the tables.
    /// </summary>
    TFWordWithTableClass()
    {
        m_ColorRGB_List = new List<string>();
        // Index 0, which color ID 1 maps to.
        m_ColorRGB_List.Add("[FFFFFF]");//1白
        m_ColorRGB_List.Add("[00e003]");//2绿
        m_ColorRGB_List.Add("[00f2ff]");//3蓝
        m_ColorRGB_List.Add("[ea00fc]");//4紫
        m_ColorRGB_List.Add("[ffc400]");//5橙

        m_ColorName_List = new List<string>();
        m_ColorName_List.Add("白色");
        m_ColorName_List.Add("绿色");
        m_ColorName_List.Add("蓝色");
        m_ColorName_List.Add("紫色");
        m_ColorName_List.Add("橙色");

        m_ErrorMessage_List = new Dictionary<string,string>();
        m_ErrorMessage_List.Add("-1", "由于您长时间为操作游戏，请点击刷新，重新登录");
        m_ErrorMessage_List.Add("0", "一般错误");
        m_ErrorMessage_List.Add("1", "操作成功");
        m_ErrorMessage_List.Add("2", "该魔导士不存在");
        m_ErrorMessage_List.Add("3", "该道具或者装备不存在");
        m_ErrorMessage_List.Add("4", "找不到该配置表信息");
        m_ErrorMessage_List.Add("5", "金币不足");
        m_ErrorMessage_List.Add("6", "钻石不足");
        m_ErrorMessage_List.Add("7", "功勋不够");
        m_ErrorMessage_List.Add("8", "背包已满,请整理背包");
        m_ErrorMessage_List.Add("9", "vip等级不够");
        m_ErrorMessage_List.Add("10", "道具不足,请前往购买");
        m_ErrorMessage_List.Add("11", "不能领取奖励");
        m_ErrorMessage_List.Add("12", "已经领取过奖励");
        m_ErrorMessage_List.Add("20", "用户名或者密码为空");
        m_ErrorMessage_List.Add("40", "魔导士未达到进阶等级");
        m_ErrorMessage_List.Add("41", "职业顶级无法继续升级");
        m_ErrorMessage_List.Add("42", "该魔导士不能转生");
        m_ErrorMessage_List.Add("43", "不满足转生条件");
        
        m_ErrorMessage_List.Add("44", "该魔导士不允许被解雇");
        m_ErrorMessage_List.Add("45", "该魔导士身上有装备不能解雇");
        m_ErrorMessage_List.Add("46", "魔导士等级不能超过队长等级");
        m_ErrorMessage_List.Add("47", "训练队列已满");
        m_ErrorMessage_List.Add("48", "魔导士未达到进化等级");
        m_ErrorMessage_List.Add("80", "魔导士职业等级不够");
        m_ErrorMessage_List.Add("99", "亲还在冷却时间，请耐心等待！");

        m_ErrorMessage_List.Add("100", "装备等级不能大于队长等级");
        m_ErrorMessage_List.Add("101", "强化失败");
        m_ErrorMessage_List.Add("102", "该装备不能升星");
        m_ErrorMessage_List.Add("103", "该材料不符合");
        m_ErrorMessage_List.Add("104", "已经达到最高星级");
        
        m_ErrorMessage_List.Add("105", "装备类型不对");
        m_ErrorMessage_List.Add("106", "穿戴装备职业不符合");
        m_ErrorMessage_List.Add("107", "装备碎片不足");
        m_ErrorMessage_List.Add("108", "魔导士碎片不足");
        m_ErrorMessage_List.Add("109", "超过最大魔导士数量");
        m_ErrorMessage_List.Add("110", "该装备不能出售");
        m_ErrorMessage_List.Add("111", "使用等级不够");

        m_ErrorMessage_List.Add("112", "道具背包已满,请整理背包");
        m_ErrorMessage_List.Add("113", "礼包背包已满,请整理背包");
        m_ErrorMessage_List.Add("114", "装备碎片背包已满,请整理背包");
        m_ErrorMessage_List.Add("115", "装备背包已满,请整理背包");
        m_ErrorMessage_List.Add("116", "魔导士碎片背包已满,请整理背包");
        // Codes are not added in numeric order. This does not affect lookups, but any new code
        // must not repeat one already added.
        m_ErrorMessage_List.Add("120", "今日次数已用完，请明日再来");
        m_ErrorMessage_List.Add("126", "每月最多补签10次");
        m_ErrorMessage_List.Add("127", "补签日期有误");

        m_ErrorMessage_List.Add("121", "该战魂不存在");
        m_ErrorMessage_List.Add("122", "3个同等级战魂，才能合成一个更高等级的战魂");
        m_ErrorMessage_List.Add("123", "合成失败，已经是最大等级");
        m_ErrorMessage_List.Add("146", "装备战魂失败，存在相同类型的战魂");

        m_ErrorMessage_List.Add("117", "兑换材料不足");
        m_ErrorMessage_List.Add("130", "已经超过7天，领取新手奖励错误");
        m_ErrorMessage_List.Add("131", "不能领取该天数奖励");
        m_ErrorMessage_List.Add("132", "当天已经领取过奖励，领取新手奖励错误");
        m_ErrorMessage_List.Add("133", "领取的奖励和获取奖励不一致，领取新手奖励错误");
        m_ErrorMessage_List.Add("134", "条件不满足，或者已经领取过奖励");
        m_ErrorMessage_List.Add("135", "该奖励目标值不存在");
        m_ErrorMessage_List.Add("136", "该活动已经结束");
        m_ErrorMessage_List.Add("137", "你没有充值过，请先充值");
        m_ErrorMessage_List.Add("138", "你已经领取过首次奖励");
        m_ErrorMessage_List.Add("140", "没到领取战斗令时间");
        m_ErrorMessage_List.Add("141", "该时间段已经领取过战斗令");
        m_ErrorMessage_List.Add("142", "已经购买过成长基金");
        m_ErrorMessage_List.Add("143", "队长等级不够");
        m_ErrorMessage_List.Add("144", "你未购买相应特权卡");
        m_ErrorMessage_List.Add("145", "你今天已经领取过特权奖励");
        m_ErrorMessage_List.Add("160", "该装备已被其它英雄装备");
        m_ErrorMessage_List.Add("1000", "该魔导士进化所需要的【其他魔导士】材料不足");
        

        // IDs 1 to 14. Other IDs fall through to the generic label in GetSoulAttributeDesc.
        dic_SoulAttribute = new Dictionary<int, string>();
        dic_SoulAttribute.Add(1,"攻    击");
        dic_SoulAttribute.Add(2,"速    度");
        dic_SoulAttribute.Add(3,"范    围");
        dic_SoulAttribute.Add(4,"血    量");
        dic_SoulAttribute.Add(5,"命    中");
        dic_SoulAttribute.Add(6,"闪    避");
        dic_SoulAttribute.Add(7,"暴    击");
        dic_SoulAttribute.Add(8,"韧    性");
        dic_SoulAttribute.Add(9,"必    杀");
        dic_SoulAttribute.Add(10,"守    护");
        dic_SoulAttribute.Add(11,"破    击");
        dic_SoulAttribute.Add(12,"格    挡");
        dic_SoulAttribute.Add(13,"技能概率");
        dic_SoulAttribute.Add(14,"技能伤害");

    }
    public static TFWordWithTableClass GetInstance()
    {
        if (instance == null)
        {
            instance = new TFWordWithTableClass();
        }
        return instance;
    }
    //--------------------错误信息-------------------------//
    //操作错误信息查询
    public string OperateErrorMsg(string number)
    {
        // Walks every entry and compares keys. Because keys are unique, the result is the same as
        // a direct dictionary lookup.
        foreach (KeyValuePair<string, string> pair in m_ErrorMessage_List)
        {
             if(pair.Key == number)
             {
                 return pair.Value;
             }
        }
        // On a miss the code itself is returned, so "999" comes back as "999". A null number
        // matches no key, and calling ToString on it then throws NullReferenceException.
        return number.ToString();
    }
    //--------------------获取颜色-------------------------//
    //获取颜色
    public string GetColorRGB(int colorID)
    {
        // Returns the entry at colorID-1. For example, colorID 3 stops at i 2 and returns
        // "[00f2ff]". IDs of 0 or less, or above 5, match no index and give null.
        for (int i = 0; i < m_ColorRGB_List.Count; i++ )
        {
            if(i == (colorID-1))
            {
                return m_ColorRGB_List[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Same index mapping as GetColorRGB, so the same ID gives the name that goes with that code.
    /// </summary>
    public string GetColorName(int colorID)
    {
        for (int i = 0; i < m_ColorName_List.Count; i++)
        {
            if (i == (colorID - 1))
            {
                return m_ColorName_List[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Caps values at 5, so 6 or 7 both become 5 and pick the last color. Values below 1 pass
    /// through unchanged, and the color lookups then return null.
    /// </summary>
    public int GetColorID(int value)
    {
        if (value >= 6)
        {
            value = 5;
        }
        return value; 
    }

    public string GetSoulAttributeDesc(int number)
    {
        // Walks the entries and returns the label whose key equals number.
        foreach (KeyValuePair<int, string> pair in dic_SoulAttribute)
        {
            if (pair.Key == number)
            {
                return pair.Value;
            }

        }
        // Fallback label, padded with spaces the same way as the two-character labels.
        return "属    性";
    }

}
