/// <summary>
/// Plain record of public fields for one equipment entry: identity, part, star, upgrade links,
/// prices, quality, and attack, speed, rang and Hp values, each with a matching Arg field.
/// </summary>
public class EquipXmlData
{
    public int id;
    public int type;
    public string name;
    public int part;
    public int star;
    public int materialId;
    public int needNum;
    public int upId;
    public int useLavel;
    public int strongPrice;
    public int strongPriceArg;
    public int quality;
    public string occurId;
    public string attribute;
    public int attack;
    public int attackArg;
    public int speed;
    public int speedArg;
    public int rang;
    public int rangArg;
    public int Hp;
    public int HpArg;
    public int itemIcon;
}
