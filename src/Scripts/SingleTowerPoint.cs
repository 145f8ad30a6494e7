/// <summary>
/// Serializable record tying a hero and a server tower id to a tower point and a tower table id.
/// </summary>
[System.Serializable]
public class SingleTowerPoint
{
	public int heroId;
	public int towerServerId;
	public int pointId;
	public int towreId;
}
