/*
 * Lays out, shows and hides the main screen's function buttons in four screen-corner groups, and
 * marks them with highlight effects. Awake collects every UIButton under each group's anchor and
 * builds a list sorted by the number after the first '_' in the button name. The UpdateModelBtn
 * methods load the shared btnIdList with the ids to show and call SetBtn, which repositions the
 * group and then clears that list. Effects are addressed by a flat number that GetModelBtn splits
 * across the groups in order: left, right, top-right, top-left. Every 600 seconds Update asks the
 * server for training heroes' data and applies the reply.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

public class MainUpdateOpenModel : MessageModel
{
	/// <summary>
	/// Set in Awake, so it is null until this component has woken.
	/// </summary>
	public static MainUpdateOpenModel Instance;
	private GameObject buttonLeft;								//左边功能的界面栏
	private GameObject buttonRight;								//右下角功能的界面栏
	private GameObject buttonTopLeft;							//左上角功能的界面栏
	private GameObject buttonTopRight;							//右上角功能的界面栏
	private List<BtnTarget> m_Left_list;
	private List<BtnTarget> m_Right_list;
	private List<BtnTarget> m_TopLeft_list;
	private List<BtnTarget> m_TopRight_list;
	/// <summary>
	/// Ids that the next SetBtn call shows. SetBtn empties it, so it must be refilled before each
	/// call.
	/// </summary>
	private List<int> btnIdList;
	private TWFunctionClass functionClass;						//作用类，可以继承MonoBehaviour继而调生命周期，或单独实例化调内部方法
	private GameObject prefabEffect;							//提示图标特效
	/// <summary>
	/// Starts at 0, so the first timed request is made 600 seconds into play, not at start-up.
	/// </summary>
	private float lastTime;										//时间戳
    
	private void Awake ()
	{
		Instance = this;
		functionClass = new TWFunctionClass();
		// Init relies on the fixed child paths under this object. A missing path makes Find return
		// null and throws here.
		Init();
	}
    
    //根据条件设置功能模型的状态
	public void SetModelHidd()
    {
        // 隐藏绿点 终身季卡 月卡
        if (ServerDataManage.Instance.hiddenFirstChargeBtn == 2) {
            // Passing false for both flags hides button 15 and removes its effect.
            SetBtnEffect(15, false, false);
        }
        // 隐藏绿点 七日
        if (ServerDataManage.Instance.hiddenSevenDaysBtn >= 7) {
            SetBtnEffect(10, false, false);
        }
        
        SetModelBtnEffect();
        
        // The red point is added only while the magic prompt flag is 1 and the player's max level
        // id is at least 20. DeleteMagicPrompt sets the flag back to 0 so later calls do not add
        // it again.
        if (ChangeServerData.magicPrompt == 1 && TFGameManager.instance.maxLevelId >= 20) {
            for (int i = 0; i < m_Right_list.Count; i++) {
                if (m_Right_list[i].target.name == "ButtonCompetitive_1") {
                    GameObject pointGameobj = Resources.Load("XX_UI/PKModel/PromptPoint") as GameObject;
                    // The point is placed at offset (25, 20) from the button. It is named
                    // "PromptPoint" so DeleteMagicPrompt can find it.
                    pointGameobj = functionClass.AddObjReturn(m_Right_list[i].target, pointGameobj, new Vector3(25f, 20f, 0f), "PromptPoint");
                    UISprite sprite = pointGameobj.GetComponent<UISprite>();
                    sprite.depth = 6;
                    break;
                }
            }
        }
    }
	
	public void DeleteMagicPrompt()
    {
	    for (int i = 0; i < m_Right_list.Count; i++)
        {
            if (m_Right_list[i].target.name == "ButtonCompetitive_1") {
                Transform tipPoint = m_Right_list[i].target.Find("PromptPoint");
                if (tipPoint != null) {
                    Destroy(tipPoint.gameObject);
                }
                break;
            }
        }
        // The flag is cleared even when no point was found.
        ChangeServerData.magicPrompt = 0;
	}
	
    private void Init()
    {
        prefabEffect = Resources.Load("XX_UI/UIEffect/BtnModelEffect") as GameObject;
        buttonLeft = transform.Find("WindowPanel/ZoomTarget/BottomLeftAnchor/Element/ButtonLeftBottom").gameObject;
        buttonRight = transform.Find("WindowPanel/ZoomTarget/BottomRightAnchor/Element/ButtonRightBottom").gameObject;
        buttonTopLeft = transform.Find("WindowPanel/ZoomTarget/TopLeftAnchor/Element/ButtonTopLeft").gameObject;
        buttonTopRight = transform.Find("WindowPanel/TopRightAnchor/Element").gameObject;
        m_Left_list = new List<BtnTarget>();
        m_Right_list = new List<BtnTarget>();
        m_TopLeft_list = new List<BtnTarget>();
        m_TopRight_list = new List<BtnTarget>();
        btnIdList = new List<int>();
        m_Right_list = ResultBtn(buttonRight);
        m_Left_list = ResultBtn(buttonLeft);
        m_TopLeft_list = ResultBtn(buttonTopLeft);
        m_TopRight_list = ResultBtn(buttonTopRight);
    }
    
    /// <summary>
    /// Builds one group's list from the UIButtons found under obj. The id comes from the second
    /// '_'-separated piece of each button name, so "ButtonVIP_2" gives id 2. A name with no second
    /// piece is skipped. A non-numeric second piece makes int.Parse throw.
    /// </summary>
    public List <BtnTarget> ResultBtn(GameObject obj)
	{
		List <BtnTarget> _list = new List<BtnTarget>();
		UIButton[] btnList = obj.GetComponentsInChildren<UIButton>();
		if(btnList != null)
		{
			for(int i = 0; i < btnList.Length; i++)
			{
				if(btnList[i] == null)
				continue;
				List<string> strAry = TWFunctionClass.StrInterception(btnList[i].name, '_');
				for(int j = 0; j < strAry.Count; j++)
				{
					if(j == 1)
					{
						BtnTarget _temp = new BtnTarget();
						_temp.id = int.Parse(strAry[j]);
						_temp.target = btnList[i].transform;
						_list.Add(_temp);
						break;
					}
				}
			}
		}
		
		// A bubble sort puts the list in ascending id order. SetBtn places buttons in that order,
		// so ids decide left-to-right and top-to-bottom placement.
		for (int i = 0; i < _list.Count; i++)
		{
			for (int j = 0; j < _list.Count-1-i; j++)
			{
				if (_list[j].id > _list[j + 1].id)
				{
					BtnTarget temp = new BtnTarget();
					temp = _list[j];
					_list[j] = _list[j + 1];
					_list[j + 1] = temp;
				}
			}
		}
		return _list;
	}
    
	private void Update ()
    {
		// Fires at most once every 600 seconds of game time.
		if(Time.time - lastTime >= 600)
		{
			lastTime = Time.time;
			TimRequestUpdate();
		}
	}

	/// <summary>
	/// Uses local clock hours. Hours 12 and 13 count when midReceieve is "0", and hours 18 to 23
	/// count when nightReceive is "0". For example, 13:30 with midReceieve "0" gives true, while
	/// 14:05 falls outside both windows.
	/// </summary>
	public bool IsRewardEffect() {
		DateTime time = new DateTime();
		time = DateTime.Now;
		if (time.Hour >= 12 && time.Hour < 14 && ChangeServerData.midReceieve == "0")
			return true;
		if (time.Hour >= 18 && time.Hour <= 23 && ChangeServerData.nightReceive == "0")
			return true;
		return false;
	}
    
    private void TimRequestUpdate()
    {
        string id = string.Empty;
        // Joins the training queue's hero ids with commas, so heroes 3 and 7 give "3,7". An empty
        // queue sends "0".
        if(HeroDataManage.GetInstance.m_TrainQueue_list.Count == 0)
        {
            id = "0";
        }else{
            for (int i = 0; i < HeroDataManage.GetInstance.m_TrainQueue_list.Count; i ++) {
                if (i == 0) {
                    id += HeroDataManage.GetInstance.m_TrainQueue_list[i].heroID;
                }else{
                    id = id+","+HeroDataManage.GetInstance.m_TrainQueue_list[i].heroID;
                }
            }
        }
        
        // The hero ids travel both in the query string and in the post data.
        string url_path = TFJSONDataType.GetInstance.RequestPath("clientJob/operator.do;", "?type=trainAndFightNum&heroIds="+id);
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("type", "upgrade");//传递校验类型
        postData.Add("heroIds", id.ToString());//需要升级的英雄Id
        StartCoroutine(WWWHeadquartersMsg(postData, url_path, RequestMessageType.TIME_UPDATE));
    }
    
    public override void HandOutMesssage(JsonData json, RequestMessageType mesgtype)
    {
        base.HandOutMesssage(json, mesgtype);
        // The reply is handled only when "result" is "1", and only the TIME_UPDATE type is
        // dispatched.
        string _isOk = json["result"].ToString();
		if(_isOk == "1")
        {
            switch (mesgtype)
            {
                case RequestMessageType.TIME_UPDATE:
                    TimReceieveUpdate(json);
                break;
            }
        }
    }
    
    private void TimReceieveUpdate(JsonData json)
    {
        JsonData data_ = json["heroList"];
        // Each non-null hero entry replaces the stored hero and is pushed into its battle lineup
        // data.
        if(data_.Count > 0)
        {
			for(int i = 0; i < data_.Count;i++)
			{
				if(data_[i] != null)
				{
					HeroData hero = ChangeServerData.GetInstance.UpdateHeroData(data_[i]);
					HeroDataManage.GetInstance.ReplaceHero(hero);//更新英雄数据
					TFGameManager.instance.UpdateHeroAllData(hero);//更新英雄对应出战列表
				}
			}
        }
		// The "propBase" entry is read without a presence check, then passed on to prop removal.
		// The fight card count on the main menu is refreshed afterwards.
		JsonData data=json["propBase"];
		PropData propData=ChangeServerData.GetInstance.UpdatePropData(data);
	    PropDataManage.GetInstance.RemovePropDataByServerID(PropType.propType,propData);
		TFMainMenuPanel.instance.UpdateFightCardsCount();
    }
	
	//---------------------------------------------设置  按钮模块-----------------------------------------------------------
    public void UpdateModelBtn1()//战术考验解锁
    {
        // The unlock methods grow the left group step by step, from ids "0,7" up to all of 0 to 7.
        // Each set is laid out horizontally from x 45 in steps of 90, at y -72.
        btnIdList = TWFunctionClass.StrInterResultInt("0,7",',');
        SetBtn(m_Left_list,90,-72,45,false);
        SetBtn0();
    }
    public void UpdateModelBtn2()//技能解锁
    {
        btnIdList = TWFunctionClass.StrInterResultInt("0,5,7",',');
        SetBtn(m_Left_list,90,-72,45,false);
        SetBtn0();
    }
    public void UpdateModelBtn4()//奖励解锁
    {
        btnIdList = TWFunctionClass.StrInterResultInt("0,4,5,7",',');
        SetBtn(m_Left_list,90,-72,45,false);
        SetBtn0();
    }
    /// <summary>
    /// Before the recruit unlock, every button in the right, top-left and top-right groups is
    /// hidden.
    /// </summary>
    private void SetBtn0()//解锁为‘0’的功能模型
    {
        TotalBtnHidden(m_Right_list);
        TotalBtnHidden(m_TopLeft_list);
        TotalBtnHidden(m_TopRight_list);
    }
    public void UpdateModelBtn5()//招募解锁
    {
        btnIdList = TWFunctionClass.StrInterResultInt("0,1,4,5,7",',');
        SetBtn(m_Left_list,90,-72,45,false);
        SetBtn1();
    }
    public void UpdateModelBtn7()//叮当屋解锁
    {
        btnIdList = TWFunctionClass.StrInterResultInt("0,1,3,4,5,7",',');
        SetBtn(m_Left_list,90,-72,45,false);
        SetBtn1();
    }
    public void UpdateModelBtn8()//公会解锁
    {
        btnIdList = TWFunctionClass.StrInterResultInt("0,1,3,4,5,6,7",',');
        SetBtn(m_Left_list,90,-72,45,false);
        SetBtn1();
    }
    public void UpdateModelBtn9()//科技点解锁
    {
        btnIdList = TWFunctionClass.StrInterResultInt("0,1,2,3,4,5,6,7",',');
        SetBtn(m_Left_list,90,-72,45,false);
        SetBtn1();
    }
    /// <summary>
    /// From the recruit unlock on, only top-left id 3 is shown, at (30, -52). The right and
    /// top-right groups stay hidden.
    /// </summary>
    private void SetBtn1()
    {
        btnIdList = TWFunctionClass.StrInterResultInt("3",',');
        SetBtn(m_TopLeft_list, -90, 30, -52, true);
        TotalBtnHidden(m_Right_list);
        TotalBtnHidden(m_TopRight_list);
    }
    public void UpdateModelBtn11()//0顶端解锁
    {
        btnIdList = TWFunctionClass.StrInterResultInt("0,1,2,3,4,5,6,7",',');
        SetBtn(m_Left_list,90,-72,45,false);
        btnIdList = TWFunctionClass.StrInterResultInt("0, 3",',');
        SetBtn(m_TopLeft_list, -90, 30, -52, true);
        TotalBtnHidden(m_Right_list);
        TotalBtnHidden(m_TopRight_list);
    }
    /// <summary>
    /// The final stage shows top-left ids 0 to 3 stacked downward and shows every right and
    /// top-right button.
    /// </summary>
    public void UpdateModelBtn12()//广告解锁
    {
        btnIdList = TWFunctionClass.StrInterResultInt("0,1,2,3,4,5,6,7",',');
        SetBtn(m_Left_list,90,-72,45,false);
        btnIdList = TWFunctionClass.StrInterResultInt("0,1,2,3",',');
        SetBtn(m_TopLeft_list, -90, 30, -52, true);
        TotalBtnShow(m_Right_list);
        TotalBtnShow(m_TopRight_list);
    }
    
    //显示全部模式
    private void TotalBtnShow(List<BtnTarget> btnlist)
    {
        for (int i = 0; i < btnlist.Count; i++)
        {
            if (btnlist[i].target != null && !btnlist[i].target.gameObject.activeSelf)
            {
                btnlist[i].target.gameObject.SetActive(true);
            }
        }
    }
    //隐藏全部按钮
    private void TotalBtnHidden(List<BtnTarget> btnlist)
    {
        for (int i = 0; i < btnlist.Count; i++)
        {
            if (btnlist[i].target != null && btnlist[i].target.gameObject.activeSelf)
            {
                btnlist[i].target.gameObject.SetActive(false);
            }
        }
    }
    
    //-------------------------
    //设置一边功能模型的坐标
    //-------------------------
	public void SetBtn(List<BtnTarget> btnlist, int interval, int fixedpos, int startpos, bool isvertical)
	{
		int num = 0;
		for (int i = 0; i < btnlist.Count; i++)
		{
			if (btnlist[i].target == null)
				continue;
			btnlist[i].target.gameObject.SetActive(false);
			for (int j = 0; j < btnIdList.Count; j++)
			{
				if (btnIdList[j] == btnlist[i].id)
				{
					if (isvertical)
					{
							btnlist[i].target.localPosition = new Vector3(fixedpos, startpos + num * interval, 0);
					}
					else
					{
							btnlist[i].target.localPosition = new Vector3(startpos + num * interval, fixedpos, 0);
					}
					if (!btnlist[i].target.gameObject.activeSelf)
						btnlist[i].target.gameObject.SetActive(true);
					num++;
					break;
				}
			}
		}
		// Clearing here means each caller must fill btnIdList again before the next SetBtn.
		btnIdList.Clear();
	}
	//-------------------------
    
    //根据判断按钮可用state=1，找到对应的模组
	public Transform GetModelBtn(int number)
	{
		int num = 0;
		for (int i = 0; i < m_Left_list.Count; i++)
		{
			if (number == m_Left_list[i].id && m_Left_list[i].target.gameObject.activeSelf)
			{
				return m_Left_list[i].target;
			}
		}
		num = m_Left_list.Count;

		for (int i = 0; i < m_Right_list.Count; i++)
		{
			if (number - num == m_Right_list[i].id && m_Right_list[i].target.gameObject.activeSelf)
			{
				return m_Right_list[i].target;
			}
		}
		num += m_Right_list.Count;

        for (int i = 0; i < m_TopRight_list.Count; i++)
        {
            if (number - num == m_TopRight_list[i].id && m_TopRight_list[i].target.gameObject.activeSelf) {
                return m_TopRight_list[i].target;
            }
        }
        num += m_TopRight_list.Count;
        
		for (int i = 0; i < m_TopLeft_list.Count; i++)
		{
			if (number-num == m_TopLeft_list[i].id && m_TopLeft_list[i].target.gameObject.activeSelf)
			{
				return m_TopLeft_list[i].target;
			}
		}
		return null;
	}
    
    //根据下标设置状态
    // 0 表示左边模板  1 表示左上模板  2 表示右下模板
    public void SetBtnState(int pos,int modelId)
    {
        // 3 selects the top-right group. Any other pos changes nothing.
        switch (pos) {
            case 0:
                PerformBtnHidden(m_Left_list, modelId);
                break;
            case 1:
                PerformBtnHidden(m_TopLeft_list, modelId);
                break;
            case 2:
                PerformBtnHidden(m_Right_list, modelId);
                break;
            case 3:
                PerformBtnHidden(m_TopRight_list, modelId);
                break;
        }
    }
    
    //隐藏指定功能模型
    public void PerformBtnHidden(List<BtnTarget> btnClose,int id)
    {
        // Only the first button with a matching id is hidden.
        for (int i = 0; i < btnClose.Count; i++)
        {
            if(btnClose[i].id == id)
            {
                btnClose[i].target.gameObject.SetActive(false);
                break;
            }
        }
    }
    
    //设置功能模型特效
    public void SetModelBtnEffect()
    {
        // Every flicker entry with status 1 gets its button effect.
        List<FlickerList> fliList = ServerDataManage.Instance.GetFlicker;
        for (int i = 0; i < fliList.Count; i++)
        {
            if (fliList[i].status == 1)
            {
                SetBtnEffect(fliList[i].type, true, false);
            }
        }
        //每日奖励
        if(IsRewardEffect() || ChangeServerData.GrowthReceState == 1 || ChangeServerData.monthReceState == 1)
        {
            SetBtnEffect(14, true, false);
        }
    }
    
    //移除功能模型图标特效
    public void DestoryBtnEffect(int type)
    {
        // Only the first flicker entry with this type and status 1 is handled. Passing isDestory
        // true removes its effect but keeps the button visible, and the entry is then updated in
        // ServerDataManage.
        List<FlickerList> fliList = ServerDataManage.Instance.GetFlicker;
        for (int i = 0; i < fliList.Count; i++)
        {
            if (fliList[i].type == type && fliList[i].status == 1)
            {
                SetBtnEffect(fliList[i].type, false, true);
                ServerDataManage.Instance.UpdateFlickerList(type);
                break;
            }
        }
    }
    
    //isResult:是否返回
	//isDestory:是否删除
    public void SetBtnEffect(int type, bool isresult, bool isDestory)
    {
		//------------------------------------------------转换按钮序号--------------------------------
	    switch(type)
	    {
		    case 1:
			    type = 12;
		    break;
		    case 2:
			    type = 11;
		    break;
		    case 3:
                //公会按钮
			    type = 17;//改为公会红点特效
		    break;
		    case 4:
			    type = 10;
		    break;
		    case 5:
            type = 18;
		    break;
	    }
	    if(type < 8) return;
		//------------------------------------------------------------------------------------------------
        Transform Collider = GetModelBtn(type);
        if (Collider == null)
        {
            return;
        }
        if (isresult)
        {
            // The VIP and seven-days effects are placed beside the button under its parent rather
            // than inside it. They are therefore looked up on the parent, which keeps a second one
            // from being created.
            if (Collider.name == "ButtonVIP_2" && Collider.gameObject.activeSelf)
            {
                Transform tra = Collider.parent.Find("Effect");
                if (tra == null)
                {
                    SetVIPLingQueEffect(Collider);
                }
            }
            else if (Collider.name == "ButtonSevenDays_2" && Collider.gameObject.activeSelf)
            {
                Transform tra = Collider.parent.Find("EffectSeven");
                if (tra == null)
                {
                    SetSevenLingQueEffect(Collider);
                }
            }
            else
            {
                Transform tra = Collider.Find("Effect");
                if (tra == null){
                    functionClass.AddObj(Collider, prefabEffect, Vector3.zero, "Effect");
                }
            }
        }
        else
        {
            // With isresult false and isDestory false, the button is hidden as well as losing its
            // effect.
            if (!isDestory)
            {
                if (Collider.name == "ButtonFirstCharge_0")//隐藏终身季卡模型需要重新设置上方按钮的坐标
                {
                    // Hiding the first-charge button relays out the top-left group without it.
                    SetFirstModelBtn();
                }
                Collider.gameObject.SetActive(false);
            }
            
            Transform foundEffect = null;
            if (Collider.name == "ButtonVIP_2") {
	            foundEffect = Collider.parent.Find("Effect");
            } else if (Collider.name == "ButtonSevenDays_2") {
	            foundEffect = Collider.parent.Find("EffectSeven");
            } else {
	            foundEffect = Collider.Find("Effect");
            }
            
            if (foundEffect != null) {
                Destroy(foundEffect.gameObject);
            }
        }
    }
    
    //显示vip领取特效
    private void SetVIPLingQueEffect(Transform parent)
    {
        GameObject effect = GuideFunction.Instance.GuideTarget(parent, Vector3.zero, "领取奖励");
        // The label is turned back by the same 180 degrees, so its net rotation is zero while the
        // rest of the effect is flipped.
        effect.transform.localEulerAngles = new Vector3(0, 180, 0);
        Transform tra = effect.transform.Find("Label");
        tra.localEulerAngles = new Vector3(0, 180, 0);
        // The effect is moved under the button's parent, which is where SetBtnEffect looks for it.
        // It starts 170 to the right of the button and tweens to 180.
        effect.transform.parent = parent.parent.transform;
        float _x = parent.localPosition.x;
        effect.transform.localPosition = new Vector3(_x + 170f, parent.localPosition.y, 0f);
        SetTweenPosition(effect, new Vector3(_x + 180f, parent.localPosition.y, 0f));
    }
    
    //显示7天乐领取特效
    private void SetSevenLingQueEffect(Transform parent)
    {
        GameObject effect = GuideFunction.Instance.GuideTarget(parent, Vector3.zero, "领取奖励");
        effect.transform.parent = parent.parent.transform;
        // This name is the one SetBtnEffect searches for under the parent. The effect starts 160
        // to the left of the button and tweens to 170.
        effect.name = "EffectSeven";
        float _x = parent.localPosition.x;
        effect.transform.localPosition = new Vector3(_x - 160f, parent.localPosition.y, 0f);
        SetTweenPosition(effect, new Vector3(_x - 170f, parent.localPosition.y, 0f));
    }
    
    //显示限时模型VIP按钮
    public void SetFirstModelBtn()
    {
        // Shows top-left ids 1, 2 and 3 stacked from y -52. The VIP effect is then moved to the
        // VIP button's new y, and its tween is rebuilt to run 20 units to the right of its current
        // x.
        btnIdList = TWFunctionClass.StrInterResultInt("1,2,3", ',');
        SetBtn(m_TopLeft_list, -90, 30, -52, true);
        for (int i = 0; i < m_TopLeft_list.Count; i++)
        {
            if (m_TopLeft_list[i].target.name == "ButtonVIP_2")
            {
                Transform tra = m_TopLeft_list[i].target.parent.Find("Effect");
                if (tra != null)
                {
                    TweenPosition ty = tra.gameObject.GetComponent<TweenPosition>();
                    if (ty != null)
                    {
                        ty.enabled = false;
                    }
                    Vector3 pos = tra.localPosition;
                    tra.localPosition = new Vector3(pos.x, m_TopLeft_list[i].target.localPosition.y, pos.z);
                    Vector3 from = tra.localPosition;
                    Vector3 to = new Vector3(pos.x + 20f, m_TopLeft_list[i].target.localPosition.y, 0f);
                    ty.to = to;
                    ty.from = from;
                    ty.enabled = true;
                }
                break;
            }
        }
    }
    //TweenPosition特效改变位置
    public void SetTweenPosition(GameObject obj, Vector3 moveTo)
    {
        // The object must already carry a TweenPosition. The tween starts from wherever the object
        // currently sits.
        TweenPosition tp = obj.GetComponent<TweenPosition>();
        tp.to = moveTo;
        tp.from = obj.transform.localPosition;
    }
    
	public class BtnTarget
	{
        public int id;
        public Transform target;
    }
}
