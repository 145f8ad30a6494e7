/// <summary>
/// Plain record pairing a hero level with its exp value.
/// </summary>
public class HeroLevelXmlData
{
    public int level;
    public int exp;
}
