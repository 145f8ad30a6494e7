/// <summary>
///     用于绘制解析实体集合中必须显示的信息
/// </summary>
public class PropElement
{
	  public string name;//名字

	public  int quality;//品阶

    public int itemIcon;//图片ID
    
}
