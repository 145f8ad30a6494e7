/*
 * Fills a reward popup with item cells. Each entry point builds a paged grid through DialogWindow
 * and DrawPageFunction, then hands item data and click callbacks to WindowElementFunction or
 * ServerDataManage to draw the cells; every entry point except HuntRewardData sets the column
 * count first. In HuntRewardData and OpenWindowGift, props with IDs 1, 2 and 3 are written as
 * numbers into the "Text/Gold", "Text/Exp" and "Text/ExpLoit" labels instead of becoming cells.
 * The server handlers read LitJson data, update player, prop and hero stores, and reveal
 * "BGPanel/Spriteward"; the sign-in paths also show a single confirm button and use up one of the
 * prop identified by serverid. dialogPageParent only exists after DialogWindow has run, so the
 * grid must be built before cells are filled.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
/// <summary>
/// 弹窗，属性说明，奖励累积，（银币，金币）
/// </summary>

public class ItemRewardDialog : MonoBehaviour {
	
	private TWFunctionClass functionClass = new TWFunctionClass();
	/// <summary>
	/// Props currently shown as cells; ClickEquipBtn and GiftClickEquipBtn pass it to the equip
	/// handler, so it has to match what the grid displays.
	/// </summary>
	private List<PropData> important_List  = new List<PropData>();	//缓存数据列表
	private WindowElementFunction windowFunction = new WindowElementFunction ();
	/// <summary>
	/// Page container set by DialogCreateGrid; null until DialogWindow has run.
	/// </summary>
	private Transform dialogPageParent;					//父物体
	/// <summary>
	/// Column count passed to CreateGrid; HuntRewardData keeps whatever an earlier call set, which
	/// is 0 on a fresh component.
	/// </summary>
	private int clumn; // 列数
	private List<GiftBagData> giftBaglist= null;//强化数据返回类

	void Awake()
	{
		// pageData is static, so the flag is shared by every grid built through DrawPageFunction.
		DrawPageFunction.pageData.isNumberPage = true;
	}
	//对怪物查看战利品按钮显示设置
	/// <summary>
	/// HUNTs the reward data.
	/// </summary>
	/// <param name="huntreward">Huntreward.</param>
	/// <param name="pagecount">Pagecount.</param>
	public void HuntRewardData(List<PropData> huntreward,int pagecount)
	{
		// A new list is made so cells from an earlier call are not carried over.
		important_List = new List<PropData> ();
		for (int i = 0; i < huntreward.Count; i++) {
			if(huntreward[i].propID == 1 || huntreward[i].propID == 2 || huntreward[i].propID == 3)
			{//   显示金币、经验或者功勋数
				SetExpGold(huntreward[i].propID,huntreward[i].propStackCount);
			}
			else
			{
				important_List.Add(huntreward[i]);
			}
		}

		// The grid must exist before SetXmlPropData so dialogPageParent points at the new page
		// container.
		DialogWindow(important_List.Count,pagecount);
		windowFunction.SetXmlPropData (important_List, dialogPageParent,4,ClickEquipBtn,ClickHeroBtn);
	}

	//Receieve verification server data processing
	/// <summary>
	/// Inits the item reward.
	/// </summary>
	/// <param name="id">奖励Id.</param>
	/// <param name="pagecount">数量.</param>
	/// <param name="clu">列数.</param>
	/// <param name="type">type=0，为大类型奖励类型，例如昨日和今日排行版奖励  type=1，为小类型奖励类型，例如玩家等级奖励.</param>
	public void InitItemReward(int id, int pagecount,int clu,ItemRewardType type)
	{
		clumn = clu;
		OpenWindowGift(id,pagecount,type);
	}

	private void OpenWindowGift(int id, int count,ItemRewardType type)
	{
		important_List.Clear ();
		
		// The list RewardProp returns replaces the cleared one; the Clear call below empties that
		// returned list itself, not a copy.
		important_List = GeneralTaskDataManage.Instance.RewardProp (id,type);
		
		List<PropData> lists = new List<PropData> ();
		for (int i = 0; i < important_List.Count; i++) {

			if(important_List[i].propID == 1 || important_List[i].propID == 2 || important_List[i].propID == 3)
			{//   显示金币、经验或者功勋数
				SetExpGold(important_List[i].propID,important_List[i].propStackCount);
			}
			else
			{
				lists.Add(important_List[i]);
			}
		}
		important_List.Clear ();
		
		important_List = lists;

		DialogWindow (important_List.Count,count);

		windowFunction.SetXmlPropData (important_List, dialogPageParent,4,ClickEquipBtn,ClickHeroBtn);
	}

	private void SetExpGold(int propid, int count)
	{
		// Only reached for IDs 1 to 3, so path is always one of the three label paths.
		string path = string.Empty;
		if(propid == 1)	//显示金币
			path = "Text/Gold";
		else if(propid == 2)
			path = "Text/Exp";
		else if(propid == 3)
			path = "Text/ExpLoit";
		SetPlayerBasic (path,count);
	}

	private void DialogWindow(int total,int pagecount)
	{
		// Grids have at least 4 slots and at least one full page: pagecount 2 with 3 items gives a
		// 4-slot grid paged by 4, while 9 items with pagecount 8 give 9 slots paged by 8.
		if(pagecount < 4)
		{
			pagecount = 4;
		}
		if(total <= pagecount)
		{
			DialogCreateGrid(pagecount,pagecount);
		}
		else
		{
			DialogCreateGrid(total, pagecount);
		}
	}
	private void DialogCreateGrid(int totalcount,int pagecount)
	{
		// Cell size 360 by 180 and sprite "ground_1" are fixed; dialogPageParent is replaced on
		// each call.
		DrawPageFunction.CreateGrid (totalcount, pagecount, clumn, new Vector2 (360f, 180f), 0, "ground_1");
		
		dialogPageParent = DrawPageFunction.CreatePageTarget (transform, 6, new Vector3 (0f, -105f, 0f), new Vector3 (0f, -13f, 0f));
	}


	private void ClickHeroBtn()
	{
		// UIEventTrigger.current refers to the trigger whose callback is running, so this only
		// works while NGUI dispatches the event.
		UIEventTrigger trigger = UIEventTrigger.current;
		
		//点击战利品将父窗口隐藏
		GeneralTaskDataManage.Instance.OnClickHeroBtn(transform,trigger.gameObject);
	}
	
	private void ClickEquipBtn()
	{
		UIEventTrigger trigger = UIEventTrigger.current;
		//点击战利品将父窗口隐藏
		GeneralTaskDataManage.Instance.OnClickEquipBtn(transform,trigger.gameObject,important_List);
	}
	/// <summary>
	/// 签到奖励处理
	/// </summary>
	/// <param name="json">Json.</param>
	/// <param name="serverid">Serverid.</param>
	/// <param name="pagecount">Pagecount.</param>
	/// <param name="window">Window.</param>
	//SigIn for sign
	public void PointReceieveSigIn(JsonData json,int serverid,int pagecount,GameObject window,int type)
	{//点击签到奖励
		// Always four columns, unlike ReceieveSigIn, which takes the count from its caller.
		clumn = 4;
		JsonData playerinfo = json ["player"];
		ChangeServerData.GetInstance.UpdatePlayerInfo (playerinfo);
		
		giftBaglist = new List<GiftBagData>();
		
		JsonData gainprop = json ["gainProp"];
		JsonData addlist = json ["addList"];
		
		JsonData herolist = null;
		// Only type 1 reads hero results; for other types UpdateGiftData receives null for the
		// hero list.
		if(type == 1)	//type==1接收英雄奖励
		{
			herolist = json["resultHero"];
		}
		
		List<PropData> important_Lists  = new List<PropData>();	//钻石数据缓存列表
		
		giftBaglist = ServerDataManage.Instance.UpdateGiftData (gainprop, addlist, herolist);
		
		// The LitJson cast requires an int value; positive diamonds become an extra prop cell
		// built with ID 4 and shown apart from the gift cells.
		int diamond = (int)json ["diamond"];
		if(diamond > 0)
		{
			PropData propdata = ServerDataManage.Instance.PropdataCallBack(4,diamond);
			important_Lists.Add(propdata);
		}
		// Example: 2 gifts plus a diamond cell give 3, raised to 4 so the grid has at least four
		// slots.
		int total = giftBaglist.Count + important_Lists.Count;
		if(total <= 4)
		{
			total = 4;
		}
		DialogWindow(total,pagecount);
		ServerDataManage.Instance.SetGiftElement (giftBaglist, dialogPageParent, pagecount, this.EquipClick,this.HeroClick);

		Transform target = transform.Find("Panelparent");

		WindowElementFunction elementFunction = new WindowElementFunction ();
		// Diamond cells go to the "Panelparent" child rather than the page container, with
		// giftBaglist.Count passed in.
		elementFunction.SetXmlIntervalDisplay(important_Lists,4,giftBaglist.Count,target,OnClickEquipBtn,null);
		
		SetPlayerBasic ("Text/Gold", (int)json ["gold"]);
		SetPlayerBasic ("Text/ExpLoit", (int)json ["exploit"]);
		SetPlayerBasic ("Text/Exp", (int)json ["exp"]);
		
		SignInDialogOperation dialog = GetComponent<SignInDialogOperation>();
		Dictionary<FunctionReward,BtnRewardEventHandel> btnevent = new Dictionary<FunctionReward, BtnRewardEventHandel> ();
		//奖励只提供一个确定按钮
		btnevent.Add(FunctionReward.BtnSure,null);
		// One confirm key with no handler is passed to the SignInDialogOperation on the same
		// object; GetComponent returns null if that component is absent.
		dialog.Show(btnevent);
		
		// Uses up one of the consumed prop: a stack of 1 or less is zeroed and removed, otherwise
		// the count drops by one, so 3 becomes 2.
		if(serverid>0)
		{
			PropData data = PropDataManage.GetInstance.GetPropDataByID (PropType.propType, serverid);
			if(data!=null)
			{
				if(data.propStackCount<=1)
				{
					data.propStackCount = 0;
					PropDataManage.GetInstance.RemovePropDataByServerID(PropType.propType,data);
				}
				else
				{
					PropDataManage.GetInstance.ChangeStackCount(data.propServerID, data.propStackCount - 1, PropType.propType);
				}
			}
		}
		
		GameObject obj = transform.Find("BGPanel/Spriteward").gameObject;
		obj.SetActive(true);
	}
	
	private void OnClickEquipBtn()
	{
		UIEventTrigger trigger = UIEventTrigger.current;
		
		UITexture texture = trigger.GetComponentInChildren<UITexture> ();
		
		if(texture != null)
		{
			// The texture's object name is parsed as the prop ID; a non-numeric name makes
			// int.Parse throw a FormatException.
			functionClass.DialogPropGift (transform, trigger.transform, int.Parse (texture.name), 11, true);
		}
		
	}
	/// <summary>
	/// 签到奖励处理
	/// </summary>
	/// <param name="json">Json.</param>
	/// <param name="serverid">Serverid.</param>
	/// <param name="pagecount">Pagecount.</param>
	/// <param name="clu">Clu.</param>
	public void ReceieveSigIn(JsonData json,int serverid,int pagecount,int clu)
	{
		clumn = clu;
		JsonData playerinfo = json ["player"];
		ChangeServerData.GetInstance.UpdatePlayerInfo (playerinfo);

		giftBaglist = new List<GiftBagData>();

		JsonData gainprop = json ["gainProp"];
		JsonData addlist = json ["addList"];
		// resultHero is always read here, and a non-empty hero list triggers StorHeroData after
		// the cells are drawn.
		JsonData herolist = json ["resultHero"];

		giftBaglist = ServerDataManage.Instance.UpdateGiftData (gainprop, addlist, herolist);

		DialogWindow(giftBaglist.Count,pagecount);
		ServerDataManage.Instance.SetGiftElement (giftBaglist, dialogPageParent, pagecount, this.EquipClick,this.HeroClick);
		
		SetPlayerBasic ("Text/Gold", (int)json ["gold"]);
		SetPlayerBasic ("Text/ExpLoit", (int)json ["exploit"]);
		SetPlayerBasic ("Text/Exp", (int)json ["exp"]);
		
		SignInDialogOperation dialog = GetComponent<SignInDialogOperation>();
		Dictionary<FunctionReward,BtnRewardEventHandel> btnevent = new Dictionary<FunctionReward, BtnRewardEventHandel> ();
		btnevent.Add(FunctionReward.BtnSure, null);
		dialog.Show(btnevent);
		
		if(serverid>0)
		{
			PropData data = PropDataManage.GetInstance.GetPropDataByID (PropType.propType, serverid);
			if(data!=null)
			{
				if(data.propStackCount<=1)
				{
					data.propStackCount = 0;
					PropDataManage.GetInstance.RemovePropDataByServerID(PropType.propType,data);
				}
				else
				{
					PropDataManage.GetInstance.ChangeStackCount(data.propServerID, data.propStackCount - 1, PropType.propType);
				}
			}
		}
		
		GameObject obj = transform.Find("BGPanel/Spriteward").gameObject;
		obj.SetActive(true);
		
		if(herolist.Count > 0)
		{
			HeroDataManage.GetInstance.StorHeroData();
		}
	}

	//英雄等级奖励处理
	public void ReceieveHunt(JsonData json,int pagecount,int clu)
	{
		clumn = clu;
		
		giftBaglist = new List<GiftBagData>();
		
		JsonData addlist = json["addList"];
		
		JsonData herolist = json["heroList"];
		
		JsonData updatelist = json["updateList"];
		
		// updateList takes the first argument that gainProp fills in the sign-in paths; no player
		// info or gold and experience labels are updated here.
		giftBaglist = ServerDataManage.Instance.UpdateGiftData (updatelist, addlist, herolist);
		
		DialogWindow(giftBaglist.Count,pagecount);
		ServerDataManage.Instance.SetGiftElement (giftBaglist, dialogPageParent, pagecount, this.EquipClick,this.HeroClick);
		
		GameObject obj = transform.Find("BGPanel/Spriteward").gameObject;
		obj.SetActive(true);
		
		if(herolist.Count > 0)
		{
			HeroDataManage.GetInstance.StorHeroData();
		}
	}

	//收到服务器发挥的数据后，进行逻辑处理进行数据播放
	/// <summary>
	/// Receieve the specified json.
	/// </summary>
	/// <param name="json">按钮领取返回的数据.</param>
	/// <param name="type">类型.</param>
	public void ActivityReceieve(JsonData json,PropType type)
	{
		// Four columns and four items per page are fixed; only the addBase and updateBase lists
		// are read.
		clumn = 4;
		
		giftBaglist = new List<GiftBagData>();
		
		JsonData addlist = json["addBase"];
		
		JsonData updatelist = json["updateBase"];
		
		giftBaglist = ServerDataManage.Instance.ActivityGiftData (addlist,updatelist);
		
		DialogWindow(giftBaglist.Count,4); //设置窗口
		ServerDataManage.Instance.SetGiftElement (giftBaglist, dialogPageParent, 4, this.EquipClick,this.HeroClick);

		GameObject obj = transform.Find("BGPanel/Spriteward").gameObject;
		obj.SetActive(true);
	}


	/// <summary>
	/// 七日武神领取逻辑处理.
	/// </summary>
	/// <param name="json">Json.</param>
	public void SevenDaysReceieve(JsonData json)
	{
		clumn = 4;
		
		giftBaglist = new List<GiftBagData>();
		GiftBagData back = null;
		
		JsonData addlist = json ["addList"];

		// Each added entry with a positive propID is saved to the store and becomes its own cell
		// with its server ID and stack count.
		for (int i = 0; i < addlist.Count; i++) {
			if(addlist[i]!=null)
			{
				PropData propdata = ChangeServerData.GetInstance.UpdatePropData(addlist[i]);
				if(propdata.propID>0)
				{
					PropType types = PropDataManage.GetInstance.PropTypeBack(propdata.propTypeID);
					PropDataManage.GetInstance.SavePropData(propdata);
					
					back = new GiftBagData();
					back.type = types;
					back.serverid = propdata.propServerID;
					back.stackCount = propdata.propStackCount;
					
					giftBaglist.Add(back);
				}
			}
		}
		
		
		
		JsonData herolist = json ["gainProp"];		
		
		// gainProp entries only update props already in the store, matched by server ID; unknown
		// IDs are skipped.
		for(int i=0;i<herolist.Count;i++)
		{
			if(herolist [i] != null) {
				int id = TFJSONDataType.GetInstance.JsonToInt(herolist [i] ["id"].ToString ());
				int stackcount = TFJSONDataType.GetInstance.JsonToInt (herolist [i] ["stackCount"].ToString ());	
				
				PropData data = PropDataManage.GetInstance.GetPropDataServerId(id);
				if(data != null)
				{
					PropType types = PropDataManage.GetInstance.PropTypeBack(data.propTypeID);
					bool IsType = true;
					// Without a break, every existing cell with that server ID gets the gained
					// stackCount added.
					for(int j=0;j<giftBaglist.Count;j++)
					{
						if(giftBaglist[j].serverid == id)
						{
							giftBaglist[j].stackCount += stackcount;		//合并相同的加载窗口
							IsType = false;
						}
					}
					if(IsType == true)
					{
						back = new GiftBagData();
						back.type = types;
						back.serverid = id;
						// A new cell shows the gain as the returned total minus the count held
						// before: 7 returned with 4 held shows 3.
						back.stackCount = stackcount - data.propStackCount;
						
						giftBaglist.Add(back);
					}
					int result = stackcount;
					// The stored stack is set to the returned total only after the old count was
					// read above.
					PropDataManage.GetInstance.ChangeStackCount(data.propServerID, result, types);
				}
			}
		}
		DialogWindow(giftBaglist.Count,4);
		ServerDataManage.Instance.SetGiftElement (giftBaglist, dialogPageParent, 4, this.EquipClick,this.HeroClick);
		
		GameObject obj = transform.Find("BGPanel/Spriteward").gameObject;
		obj.SetActive(true);

	}
	

	private void SetPlayerBasic(string path, int value)
	{
		// Zero or negative values leave the label's existing text.
		if (value > 0) 
		{
			functionClass.PathChangeLabelText (transform, path, string.Format ("{0}", value));
		}
	}
	
	//宝箱领取按钮显示器
	private void GiftClickEquipBtn()
	{
		// Same lookup as ClickEquipBtn, passing important_List so the handler can resolve the
		// clicked prop.
		UIEventTrigger trigger = UIEventTrigger.current;
		
		//点击战利品将父窗口隐藏
		GeneralTaskDataManage.Instance.OnClickEquipBtn(transform,trigger.gameObject,important_List);
	}
	
	private void GiftClickHeroBtn()
	{
		UIEventTrigger trigger = UIEventTrigger.current;
		
		//点击战利品将父窗口隐藏
		GeneralTaskDataManage.Instance.OnClickHeroBtn(transform,trigger.gameObject);
	}
	private void EquipClick()
	{
		UIEventTrigger trigger = UIEventTrigger.current;
		// Highlights the clicked cell, then opens the prop popup with the texture name parsed as
		// the ID; a non-numeric name throws.
		functionClass.EffectTarget (trigger.transform);
		UITexture texture = trigger.GetComponentInChildren<UITexture> ();
		functionClass.DialogPropGift(transform,trigger.transform,int.Parse (texture.name),0,false);
	}
	
	private void HeroClick()
	{
		UIEventTrigger trigger = UIEventTrigger.current;
		functionClass.EffectTarget (trigger.transform);
		UITexture texture = trigger.GetComponentInChildren<UITexture> ();
		// Same as EquipClick but opens the hero popup for the parsed ID.
		functionClass.DialogHeroGift(transform,trigger.transform,int.Parse (texture.name));
	}
}
