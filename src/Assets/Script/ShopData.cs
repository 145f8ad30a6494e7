using System.Collections.Generic;

/// <summary>
/// Shop data.
/// </summary>
public class ShopData
{
	public int id;
	public int items;
	public int type;
	public int diamond;
	public int vip4Diamond;
	public int vipLevel;
}

/// <summary>
/// Vip award data.
/// </summary>
public class VipAwardData
{
	public int id;
	public int vipLevel;
	public int type;
	public List<Award> lsVipAward=new List<Award>();
}
