[System.Serializable]//让这个结构在检视面板中可以修改
public class DayTaskXmlData
{
    public int id;//	Int	编号一般和类型一致
    public int taskLevel;//	Int	1:常规任务级别
    public int nextId;//	Int	后续任务ID
    public string taskType;//	Int	任务类型（1～14）
    public int taskTarget;//	Int	任务目标
    public string taskDesc;//	string	任务描述
    public int taskScore;//	Int	任务积分，活跃度
    public string targetType;//	Int	任务目标类型 胜利上限([1,0,0])；次数上限([0,2,0])；超越上限(900,0,0)；大师训练上限([0,0,1])＝1；
                              //	超越上限(900,0,0)；血量上限([0,0,800])；伤血上限([0,0,0])
}
