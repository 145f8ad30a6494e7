public class SoulXmlData
{
    public int id;
    /// <summary>
    /// 名字
    /// </summary>
    public string name;
    /// <summary>
    /// 等级
    /// </summary>
    public int level;
    /// <summary>
    /// 品阶（颜色）
    /// </summary>
    public int color;
    /// <summary>
    /// 类型
    /// </summary>
    public int type;
    /// <summary>
    /// 消耗材料
    /// </summary>
    public int materialId;
    /// <summary>
    /// 消耗数量
    /// </summary>
    public int materialNum;
    /// <summary>
    /// 魂技描述
    /// </summary>
    public string desc;
    public float fighticon;
    /// <summary>
    /// 战力
    /// </summary>
    public SoulFightValue fightValue;


}   

/// <summary>
/// 战力加成描述
/// </summary>
public class SoulFightValue
{
    /// <summary>
    /// 攻击加成
    /// </summary>
    public float attackChange;
    /// <summary>
    /// 攻速加成
    /// </summary>
    public float speedChange;
    /// <summary>
    /// 范围加成
    /// </summary>
    public float rangeChange;
    /// <summary>
    /// 生命加成
    /// </summary>
    public float hpChange;
    /// <summary>
    /// 命中加成
    /// </summary>
    public float hitRateChange;
    /// <summary>
    /// 闪避加成
    /// </summary>
    public float evadeRateChange;
    /// <summary>
    /// 暴击加成
    /// </summary>
    public float critChange;
    /// <summary>
    /// 格挡加成
    /// </summary>
    public float tenacityChange;
    /// <summary>
    /// 刺杀加成
    /// </summary>
    public float killChange;
    /// <summary>
    /// 压制加成
    /// </summary>
    public float guardChange;
    /// <summary>
    /// 克制加成
    /// </summary>
    public float wreckChange;
    /// <summary>
    /// 看破加成
    /// </summary>
    public float parryChange;
    /// <summary>
    /// 技能伤害加成
    /// </summary>
    public float skillPerChange;

    /// <summary>
    /// 技能参数加成
    /// </summary>
    public float skillArgChange;
}
