/// <summary>
/// Plain data holder for one notice, with type codes, colour, text, player name and description.
/// </summary>
public class NoticePrompt {
	public int bigType;
	public int smallType;
	public int color;
	public string content;
	public string playerName;
	public string desc;
}
