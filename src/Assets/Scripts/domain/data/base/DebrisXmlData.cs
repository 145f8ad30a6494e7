/// <summary>
/// Plain record of public fields for one debris entry: ids, prices, counts, text, icon and quality.
/// </summary>
public class DebrisXmlData
{
    public int id;
    public string name;
    public int type;
    public int sailPrice;
    public int sailPriceArg;
    public string compoundId;
    public int needNum;
    public string introduce;
    public int overlap;
    public int itemIcon;
    public int quality;
}
