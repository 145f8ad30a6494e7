/// <summary>
/// Buff data.
/// </summary>
public class BuffData
{
	/// <summary>
	/// The buff identifier.
	/// </summary>
	public int buffId;
	/// <summary>
	/// The type of the buff.
	/// </summary>
	public int buffType;
	/// <summary>
	/// The buff time.
	/// </summary>
	public float buffTime;
	/// <summary>
	/// The speed down per.
	/// </summary>
	public float speedDownPer;
	/// <summary>
	/// The last per.
	/// </summary>
	public float lastPer;
	/// <summary>
	/// The buff up per.
	/// </summary>
	public float buffUpPer;
	/// <summary>
	/// The buff up number.
	/// </summary>
	public int buffUpNum;

	/// <summary>
	/// The buff icon.
	/// </summary>
	public int buffIcon;
}
