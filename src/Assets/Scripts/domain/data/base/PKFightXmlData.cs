[System.Serializable]//让这个结构在检视面板中可以修改
public class PKFightXmlData
{

    public int id;//ID
    public int levelType;//PK等级
    public int startStep;//开始排位
    public int endStep;//末尾排位
    public string coins;//铜币
    public string exp;//经验
    public string exploit;//功勋
    public string diamond;//钻石
    public string items;//道具

}
