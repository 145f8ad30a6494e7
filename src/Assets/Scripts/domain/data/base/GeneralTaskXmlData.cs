public class GeneralTaskXmlData
{
    public SignInXmlData rewardXml;
    public DayTaskXmlData taskXml;
    public TaskGuideType type;//	Int	活动列表中跳转地址 0:暂无 1:签到界面 2:福利商店界面 3:PK界面 4:大师训练界面 5:塔防清扫界面
                              //点击名称，界面进入对应界面 输入数值为以上几种，不会显示按钮
}
