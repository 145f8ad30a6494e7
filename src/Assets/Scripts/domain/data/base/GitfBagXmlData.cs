/// <summary>
/// Plain record of one gift bag entry: levels, stacking, text, icon.
/// </summary>
public class GitfBagXmlData
{
    public int id;
    public int useLevel;
    public int vipLevel;
    public int overLap;
    public string introduce;

    public int itemIcon;
    public int quality;
    public string name;

}
