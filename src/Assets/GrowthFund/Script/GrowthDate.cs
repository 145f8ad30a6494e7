/// <summary>
/// Plain data holder pairing a growth-fund level with a diamond value kept as text.
/// </summary>
public class GrowthData
{
	public int level;//当前等级
	public string diamond;
}
