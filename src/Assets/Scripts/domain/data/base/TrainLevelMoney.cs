/// <summary>
/// Per-level record with three values named junior, middle and senior.
/// </summary>
public class TrainLevelMoney
{
    public int level;
    public int junior;
    public int middle;
    public int senior;
}
