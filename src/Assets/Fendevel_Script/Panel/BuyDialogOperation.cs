/*
 * Purchase dialog for a single prop. SetElement fills in price, quantity, name, quality frame and
 * icon. FixedBtnMessage reacts to the pressed NGUI button by buying, opening the shop or closing.
 * ToggleBtn switches auto-buy, which makes the next button press also send an AUTO_BUY request
 * whose reply closes the window. The dialog registers its own close routine as the shared
 * closePanelEvent and fills the shared EventDialog handler table.
 */
using UnityEngine;

using LitJson;

using System.Collections.Generic;

public class BuyDialogOperation : MessageModel {
	
	public static BuyDialogOperation Instance;
	TWFunctionClass functionClass;


	ShopData shopData;


	/// <summary>
	/// 直接购买
	/// </summary>
	bool isDirectlyBuy;

	/// <summary>
	/// 购买数量
	/// </summary>
	int number;
	/// <summary>
	/// 购买道具ID
	/// </summary>
	int propId;

	static Dictionary<string,int > ks;
	
	void Awake()
	{
		
		Instance = this;
		// The assignment replaces any existing closePanelEvent subscribers with this dialog's
		// close routine.
		TWFunctionClass.closePanelEvent = new TWFunctionClass.ClosePanelHandl (this.DestroyWindow);
		functionClass=new TWFunctionClass();
	}

	
	private void DestroyWindow()
	{
		// Unsubscribes before the delayed close, so a later closePanelEvent no longer calls this
		// dialog.
		TWFunctionClass.closePanelEvent -= DestroyWindow;
		StartCoroutine (WindowElementFunction.WaitCloseWindow (gameObject));
	}
	

	/// <summary>
	///  保存按键操作流程
	/// </summary>
	/// <param name="btnevent">Btnevent.</param>
	public void Show( Dictionary<FunctionButton,BtnEventHandel> btnevent)
	{
		// Clearing first stops Add from throwing on keys left by an earlier dialog.
		ClearList();
		
		foreach (KeyValuePair<FunctionButton,BtnEventHandel> kv in btnevent) {
			EventDialog.m_ButtonEvent_List.Add(kv.Key,kv.Value);
		}
		
	}
	
	/// <summary>
	/// 清除按键事件
	/// </summary>
	public void ClearList()
	{
		if(EventDialog.m_ButtonEvent_List!=null)
		{
			EventDialog.m_ButtonEvent_List.Clear();	
		}
		
	}
	/// <summary>
	/// 设置属性
	/// </summary>
	/// <param name="num">Number.</param>
	/// <param name="consum">Consum.</param>
	public void SetElement(int num,ConsumingXmlData consum)
	{

		number=num;

		shopData=TFMainMenuPanel.instance.GetShopDataById(consum.id);

		int price=shopData.diamond;
		// VIP level 4 and above pays vip4Diamond. With diamond 50, vip4Diamond 40 and quantity 3,
		// the total is 120 at VIP 4 and 150 below it.
		if(HeroDataManage.GetInstance .playerBasicData.VIPLevel>=4)
		{
          price=shopData.vip4Diamond;
		}
		propId=shopData.id;
		functionClass.PathChangeLabelText(transform,"LabelElement/UnitPrice","[-][ffffff]单价：[-][ffe300]"+price);

		functionClass.PathChangeLabelText(transform,"LabelElement/NumberOf","[-][ffffff]数量：[-][ffe300]"+number);

		functionClass.PathChangeLabelText(transform,"LabelElement/TotalPrice","[-][ffffff]总价：[-][ffe300]"+price*number);

		GameObject tx= transform.Find ("PropNumber/Label").gameObject;

		UILabel lol=tx.GetComponent <UILabel>();

		// Inserts the quantity at character index 11 of the label's existing text. Text shorter
		// than 11 characters makes Insert throw.
		string word=lol.text.Insert(11,number.ToString());
        functionClass.ChangeLabelText (tx.transform,word);
		

		int color= TFWordWithTableClass.GetInstance().GetColorID(consum.quality);
		word= TFWordWithTableClass.GetInstance().GetColorRGB(consum.quality)+consum.name;
		
		functionClass.PathChangeLabelText(transform,"Icon/name",word);
		tx= transform.Find ("Icon/Sprite").gameObject;

		UISprite uis=tx.GetComponent<UISprite>();

		functionClass.ChangeSprite (tx.transform,"ground_"+color);
		tx= transform.Find ("Icon/Icon").gameObject;

		LoadTexture.GetInsatnce.FindBundleTexture(consum.itemIcon,TextureType.Prop,tx.transform);


		// The icon widget's size is copied from the quality frame sprite.
		UITexture uiExt= tx.GetComponent<UITexture>();
		uiExt.width=uis.width;
		uiExt.height=uis.height;


	}
	/// <summary>
	/// 按键操作
	/// </summary>
	public void FixedBtnMessage()
	{
		
		UIButton buttonHandle = UIButton.current;
			// With auto-buy on, any button press first sets the auto-buy flag and sends the
			// AUTO_BUY request, before the button itself is handled.
			if (isDirectlyBuy) {
				
				HeroDataManage.GetInstance.playerBasicData.isAutoBuy="1";
				
				AutoBuyProp();
		
		}

		switch(buttonHandle.name)
		{
		case "CloseBtn":
			// In auto-buy mode the window stays open here, because the AUTO_BUY reply closes it
			// through HandOutMesssage.
			if(!isDirectlyBuy)
			{
				DestroyWindow();
			}

			break;
		case "BtnBuy":

			MainSceneOperation.Instance.SendPropDataToServer(propId,number);
			break;
			
			
		case "BtnShop":

			DeleteXXUIPanel();
			CloseWindow (gameObject);
		
		
			// Removed by hand because CloseWindow destroys the object without going through
			// DestroyWindow.
			TWFunctionClass.closePanelEvent -= DestroyWindow;

				//清除资源引用链接
			if(TWFunctionClass.buyPropEvent_List!=null)
			{
			TWFunctionClass.buyPropEvent_List.Clear();
			}
		
					
			TFMainMenuPanel.instance.ClickOpenShopPanel();


			break;
			
	
		}
		
	}
	
	
	
	
	/// <summary>
	/// 重写处理信息的方法
	/// </summary>
	/// <param name="json">Json.</param>
	/// <param name="mesgtype">Mesgtype.</param>
	public override void HandOutMesssage(JsonData json,RequestMessageType mesgtype)
	{
		// The base method shows any errors first. An AUTO_BUY reply then closes the window
		// whatever its result code.
		base.HandOutMesssage(json,mesgtype);
		
		switch (mesgtype) {
			case RequestMessageType.AUTO_BUY:
		
			DestroyWindow();
			
			break;
		
		default:
			break;
		}
		
	}
	

	/// <summary>
	/// 自动购买道具
	/// </summary>
	void AutoBuyProp ()
	{
  
        // value=1 is sent both in the request path and as a form field.
        string currip=TFJSONDataType.GetInstance.RequestPath ("autoBuy/operator.do;","?value=1");
        Dictionary<string,string> diction=new Dictionary<string, string>();
		diction.Add("value","1");
		StartCoroutine(WWWHeadquartersMsg(diction,currip,RequestMessageType.AUTO_BUY));
		
	}

	/// <summary>
	/// 自动购买切换开关
	/// </summary>
	public void ToggleBtn()
	{
		if(!isDirectlyBuy)
		{
			isDirectlyBuy=true;
		}else{
						isDirectlyBuy=false;
			
		}

	}
}
