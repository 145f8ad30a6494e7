[System.Serializable]
public class SignInXmlData
{
    public int date;//签到日期
    public string coins;////签到获取金币
    public string exp;////签到获取经验
    public string exploit;//签到获取功勋
    public string diamond;//签到获取钻石
    public string consum;//签到获取消耗类道具
    public string gift;//签到获取礼包
    public string equip;//签到获取装备
    public string equipChip;//签到获取装备碎片
    public string hero;//签到获取武将
    public string heroChip;//签到获取武将碎片
}
