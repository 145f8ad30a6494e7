/*
 * Splits the static noticeString into title/content pairs and builds one toggle per notice;
 * selecting a toggle shows that notice's content. noticeString must be set before Awake runs. Each
 * toggle's name carries its list index, and SelectItem parses it back.
 */
using System.Collections.Generic;
using UnityEngine;

public class TFNoticePanel : TFDestroySelf {
	public static string noticeString;
	
	GameObject pfbItemNotice;
	public Transform Grid;
	public UILabel contentLabel;
	public UILabel titleLabel;
	private struct NoticeItem{
		public string title;
		public string content;
	}

	private List<NoticeItem> lsNotice = new List<NoticeItem>();
	private UIPanel clipPanel;

	void Awake(){
		pfbItemNotice = TFGameTool.LoadUIObject("ItemNotice");
		clipPanel = contentLabel.transform.parent.GetComponent<UIPanel>();
		AnalyzeNoticeString();
		for(int i = 0; i < lsNotice.Count; i++){
			InitialNoticeTitle(i,lsNotice[i].title);
		}
	}

	private void AnalyzeNoticeString(){
		// Without any '|' nothing is parsed, even a single notice; entries lacking '_' are
		// skipped, and text after a second '_' is dropped.
		if(noticeString.Contains("|")){
			string[] strings = noticeString.Split('|');
			for(int i = 0; i < strings.Length;i ++){
				NoticeItem item = new NoticeItem();
				if(strings[i].Contains("_")){
					string[] titlecontent = strings[i].Split('_');
					item.title = titlecontent[0];
					item.content = titlecontent[1];
					// Turns the two-character sequence backslash-n into real line breaks.
					if(item.content.Contains(@"\n")){
						item.content = item.content.Replace(@"\n","\n");
					}
					item.content = "\n\n" + item.content;
					lsNotice.Add(item);
				}
			}
		}
	}
	private void InitialNoticeTitle(int id,string title){
		// Titles are stacked 70 units apart.
		Vector3 pos = new Vector3(0f,-70 * id,0f);
		GameObject notice = TFGameTool.InstantiateUIObject(pfbItemNotice,Grid,pos);
		notice.name = "notice" + id;
		UILabel label = notice.GetComponentInChildren<UILabel>();
		label.text = "[3b2920]" + title;
		UIToggle toggle = notice.GetComponent<UIToggle>();
		EventDelegate.Add(toggle.onChange,SelectItem);
		if(id == 0){
			toggle.value = true;
		}
		// Drag scrolling is added only when more than six notices exist.
		if(lsNotice.Count > 6){
			notice.AddComponent<UIDragScrollView>();
		}
	}
	private void SelectItem(){
		UIToggle toggle = UIToggle.current;
		// "notice" is six characters, so the remainder is the index.
		int id = int.Parse(toggle.name.Substring(6));
		UILabel label = toggle.GetComponentInChildren<UILabel>();
		string curlabel = label.text;
		if(toggle.value){
			clipPanel.clipOffset = Vector2.zero;
			clipPanel.transform.localPosition = Vector3.zero;
			contentLabel.text = lsNotice[id].content;
			titleLabel.text = "[CC9900]" + lsNotice[id].title + "[-]";
			// Removes the eight-character colour prefix while selected; the else branch restores
			// it on deselection.
			label.text = curlabel.Substring(8);
		}else{
			if(!label.text.Contains("[3b2920]"))
				label.text = "[3b2920]" + curlabel;
		}
	}

	public void ClickCloseLevelAnimationPanel(){
		TFMainMenuPanel.instance.OpenLevelAnimationPanel();
	}
}
