/// <summary>
/// Holds public fields only and has no methods or logic of its own.
/// </summary>
public class TowerAttribute
{

    public bool islookattarget;
    public int offsetY;
    public int weaponeffectid;//武器上的特效ID
    public string hittype;//子弹特效
    public int directiontype;//子弹方向类型
    public string hitaudio;//受击音效
    


}
