/*
 * Builds and drives a monthly sign-in panel. InitSigIn lays out one grid cell for each day of the
 * current month and five cumulative reward boxes. It also marks signed days, lights boxes whose
 * milestone is reached but not yet claimed, and sets the progress bar and prompt label. A click on
 * a cell or box runs BtnOnClick, which sorts the target into a SignInType, opens a reward dialog
 * and fills its buttons through SignHasType. Those buttons send sign-in, make-up or
 * cumulative-reward requests, and HandOutMesssage applies a successful reply to the shared lists
 * and counters and redraws the parts it affects. The lists, counters, signInDay and
 * nowSignInTarget link the click to the later reply, so InitSigIn must run after Awake and before
 * any click.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Inherits MessageModel; its HandOutMesssage override receives the replies to the requests started
/// in this class.
/// </summary>
public class SignInOperation : MessageModel
{
    /// <summary>
    /// States chosen by BtnOnClick and read by SetPanelInfo and SignHasType to decide what the
    /// dialog offers.
    /// </summary>
    private enum SignInType
    { 
        /// <summary>
        /// 今天签到
        /// </summary>
        SignToDay ,
        /// <summary>
        /// 签到一领
        /// </summary>
        SignRec,
        /// <summary>
        /// 领过的
        /// </summary>
        SignHasRec,
        /// <summary>
        /// 累计签到
        /// </summary>
        SignCum,
        /// <summary>
        /// 时间未到
        /// </summary>
        SignTimeNot
    }

    /// <summary>
    /// Overwritten on every click, so it always describes the most recently clicked cell or box.
    /// </summary>
    SignInType signInType;
    ///常用的类方法集合
    TWFunctionClass functionClass;
    //中间父目标
    Transform centerTarget;
    //几月几天
    private int dayS;
    //今天是几号
    int toDay;
    //获取选择签到的GameObject
    Transform nowSignInTarget;

    /// <summary>
    /// 0 :代表没有免费补签
    /// 大于0：代表已经有免费补签
    /// </summary>
    int isFree;
    /// <summary>
    /// 当天是否补签
    /// </summary>
    int hasFreeCheck;
    /// <summary>
    /// 补签令次数
    /// </summary>
    int fillCheck;

    /// <summary>
    /// 已经领取的盒子的天数
    /// </summary>
    List<int> heepReward_list;
    /// <summary>
    /// 一提取出列表
    /// </summary>
    List<int> canHeepReward_list;
    /// <summary>
    /// 只有签到天数
    /// </summary>
    List<int> hasSignDays_List;
    /// <summary>
    /// 获取当天的天数盐在请求服务器后会通过效果，当当前天数发生改变时（其实看服务器）会返回错误
    /// </summary>
    int signInDay;

    /// <summary>
    /// 付账窗口父物体
    /// </summary>
    GameObject signInTarget;

    /// <summary>
    /// 盒子父目录
    /// </summary>
    Transform boxParent;

    /// <summary>
    /// Creates the helper object that InitSigIn and every layout or request step use, so it must
    /// exist before InitSigIn is called.
    /// </summary>
    void Awake()
    {
        functionClass = new TWFunctionClass();      
    }

    /// <summary>
    /// 初始化数据
    /// 1.月份
    /// 2.几号
    /// 3.盒子，盒子里面有特效，领取过的需要去掉特效
    /// 4.签到信息（签到日期格子、第几天的标签）
    /// 5.提示标签
    /// </summary>
    /// <param name="heep">已经领取盒子</param>
    /// <param name="has">已经签到</param>
    /// <param name="fill"></param>
    /// <param name="hasfree">补签次数</param>
    /// <param name="dayfree"></param>
    public void InitSigIn(string heep, string has, int fill, int hasfree,int dayfree)
    {
        // canHeepReward_list must be non-null here, because SetBoxLight adds to it during the grid
        // loop and DetroyEffect reads its Count. The other two lists are replaced by the
        // IntCallBack results below, and the rest of the class still checks them for null.
        canHeepReward_list = new List<int>();
        heepReward_list = new List<int>();
        hasSignDays_List = new List<int>();
        // Must be found before SetBoxSignIn, which creates the boxes under this parent.
        boxParent = transform.Find("BottomElement");

        //分割Heep领取日期的字符串
        heepReward_list = functionClass.IntCallBack(heep, ',');

        //分割已经签到日期列表
        hasSignDays_List = functionClass.IntCallBack(has, ',');

        // hasfree and fill are only shown in the prompt label; dayfree decides whether the next
        // make-up sign-in is free (0) or needs a token.
        hasFreeCheck = hasfree;
        fillCheck = fill;
        isFree = dayfree;

        // Days in the current month from the UI culture's calendar and the local clock, e.g. 30
        // for a 30-day month. This sets the number of grid cells, the last box's threshold and the
        // total in the prompt.
        dayS = System.Threading.Thread.CurrentThread.CurrentUICulture.Calendar.GetDaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
        toDay = DateTime.Now.Day;
        // Starts as today and is overwritten by every click, including box clicks, which store a
        // box ID here.
        signInDay = toDay;
        //中间父目标
        centerTarget = transform.Find("CenterElement");

        //获取格子路径
        GameObject itemPath = Resources.Load("XX_UI/Public_ui/itemSign") as GameObject; 
        //设置盒子
        SetBoxSignIn();

        // X is the first column's position, and name holds the row's Y. Y drops by 66 at the start
        // of every row of seven, so the first row sits at 200.
        int restorePosition_X = -338;
        int name = 266;
        int column = 0;
        bool isState = false;
        // Running number of signed days met so far in day order, used to detect milestone days.
        int count = 0;
        for (int i = 0; i < dayS; i++ )
        {
            //先设置元素位置
            if (i % 7 == 0)
            {
                column = 0;
                name -= 66;
            }

            // X is reset to -338 at the end of each pass, so this places column c at -338 + 114c.
            // For example, i = 9 lands in row two, column two, at (-110, 134).
            restorePosition_X += 114* column;
            Vector3 restorePosition = new Vector3(restorePosition_X, name, 0);
            GameObject itemTarget = functionClass.AddObjReturn(centerTarget, itemPath, restorePosition, "item" + i);
            // Renamed to the 1-based day number, which BtnOnClick parses back with int.Parse.
            itemTarget.name = (i + 1) + "";

            //根据集合是否有天数进行设置完成状态
            if ((i + 1) <= toDay)
            {
                // Only days up to today are checked against the signed list. Later days keep
                // whatever isState already holds, and ItemElement ignores it for future days.
                if (hasSignDays_List != null)
                {
                    isState = false;
                    for (int j = 0; j < hasSignDays_List.Count; j++)
                    {
                        if ((i + 1) == hasSignDays_List[j])
                        {
                            isState = true;
                            // When the running count reaches 2, 5, 10, 20 or the month length, the
                            // matching box lights up if it is still unclaimed.
                            count++;

							//设置盒子光效
							if (count == 2 ||
							    count == 5 ||
							    count == 10 ||
							    count == 20 || 
							    count == dayS)
                            {
                                SetBoxLight(count);
                            }
							
                            break;
                        }
                    }
                }
            }

            //设置元素
            ItemElement(itemTarget, i + 1, isState);

            column++;
            restorePosition_X = -338;
        }

        //设置最下面的提示
        SetBottomPromptLabel();
    }

    /// <summary>
    /// 设置盒子
    /// </summary>
    private void SetBoxSignIn()
    {
        //获取格子路径
        GameObject itemPath = Resources.Load("XX_UI/Public_ui/itemSignBox") as GameObject; 
        // Each box starts from -330 and is shifted by 170*i, giving X = -330, -160, 10, 180 and
        // 350; the value is reset at the end of the loop.
        int restorePosition_X = -330;
        string path = string.Empty;
        for (int i = 0; i < 5; i++)
        {
            // Unclaimed sprite name is 10+i*10+1, e.g. "31" for the third box; a claimed box
            // switches to the +2 variant.
            path = (10 + i * 10 + 1) + "";
            restorePosition_X += 170 * i;
            Vector3 restorePosition = new Vector3(restorePosition_X, 28, 0);
            // Boxes are named 101 to 105, and SetBoxLight finds them by this name under
            // BottomElement.
            GameObject boxTarget = functionClass.AddObjReturn(boxParent, itemPath, restorePosition, (101 + i) + "");
            //需要判断是否领过
            if (heepReward_list != null)
            {
                for (int j = 0; j < heepReward_list.Count; j++)
                {
                    if (heepReward_list[j] == (101 + i))
                    {
                        path = (10 + i * 10 + 2) + "";
                        break;
                    }
                }
            }

            //设置图片以及名字和按钮消息
            if (boxTarget != null)
            {
                GameObject sign_Box = boxTarget.transform.Find("SignBox").gameObject;
                functionClass.PathChangeSprite(sign_Box.transform, "Background", path);
                // The clickable child also gets the box ID, so BtnOnClick parses a value above 100
                // and treats the click as a cumulative box.
                sign_Box.name = (101 + i) + "";
                UIEventTrigger onclick = sign_Box.GetComponent<UIEventTrigger>();
                EventDelegate.Add(onclick.onClick, BtnOnClick);
            }

            // Captions match BoxDay's thresholds: the formula gives 10 for i = 2 and 20 for i = 3,
            // and the last box needs the whole month.
            if (i == 0)
            {
                path = "2天";
            }
            else if (i == 4)
            {
                path = "整月";
            }
            else if (i == 1)
            {
                path = "5天";
            }
            else
            {
                path = (2 * (5 * (i - 1))) + "天";
            }

            boxTarget = boxTarget.transform.Find("Label").gameObject;
            // The label is renamed to the box index; ReceieveSum parses this name to build the
            // claimed sprite name.
            boxTarget.name = i + "";
            functionClass.ChangeLabelText(boxTarget.transform, "[55ff00]" + path);
            restorePosition_X = -330;
        }

        //设置进度条
        SetProgress();
    }

    /// <summary>
    /// 设置进度条
    /// </summary>
    private void SetProgress()
    {
        int progressPrower = 0;
        if (hasSignDays_List != null)
        {
            progressPrower = hasSignDays_List.Count;
        }

        float progressValue = 0;
        //计算进度
        if (progressPrower <= 10)
        {
            // Each of the first ten signed days adds 0.05, reaching 0.5 at ten. Each later day
            // adds 0.025, so 20 days give 0.75 and 30 give 1.0.
            progressValue = 0.05f * progressPrower;
        }
        else
        {
            progressValue = 0.5f + (progressPrower - 10) * 0.025f;
        }
        functionClass.SpecialComProgress(transform, "Progress/ProgressSprite", progressValue);
    }

    /// <summary>
    /// 设置提示标签
    /// </summary>
    private void SetBottomPromptLabel()
    {
        int equalsSpecify = 0;
        if (hasSignDays_List != null)
        {
            equalsSpecify = hasSignDays_List.Count;
        }

        // Free make-ups are shown out of 5 and make-up tokens out of 10; these limits appear only
        // in this text.
        string content = "[ffd800]已签到" + equalsSpecify + "/" + dayS + "天，免费补签次数" + hasFreeCheck + "/5，每天只能免费补签1次，补签令次数" + fillCheck +"/10";
        functionClass.PathChangeLabelText(transform, "BottomElement/Label", content);
    }

    /// <summary>
    /// 设置元素
    /// </summary>
    /// <param name="target"></param>
    /// <param name="number"></param>
    void ItemElement(GameObject target, int number,bool isstate)
    {
        // An empty prefix leaves future days and today's unsigned cell in the label's default
        // colour. Signed days and past unsigned days get the [030303] colour tag.
        string tmpState = string.Empty;
        if (toDay >= number)
        {
            if (isstate)
            {
				tmpState = "[030303]";
                //隐藏签到字体显示对钩
                ReadSignIn(target.transform, number);
            }
            else if (toDay == number)
            {
                // Today, not yet signed: the cell offers a normal sign-in.
                functionClass.PathChangeLabelText(target.transform, "SignLabel", "签到");
            }
            else
            {
                // Past day, not yet signed: the cell offers a make-up sign-in.
                functionClass.PathChangeLabelText(target.transform, "SignLabel", "补签");
				tmpState = "[030303]";
            }
        }

        Transform label = target.transform.Find("Number");
        functionClass.ChangeLabelText(label,tmpState + number);

        // Every cell gets the click handler, future days included; BtnOnClick decides what the
        // clicked day allows.
        if (target != null)
        {
            UIEventTrigger uiEvent = target.GetComponent<UIEventTrigger>();
            EventDelegate.Add(uiEvent.onClick, BtnOnClick);
        }
    }

    /// <summary>
    /// 读取已经领取的签到
    /// </summary>
    private void ReadSignIn(Transform target,int day)
    {
        // Swaps the state sprite to a tick and hides the action label. This runs both at build
        // time and after a successful sign-in reply.
        functionClass.PathChangeSprite(target.transform,"SignType", "tick");
        Transform hot = target.Find("SignLabel");
        if (hot != null)
        {
            hot.gameObject.SetActive(false);
        }

        hot = target.Find("Number");
        if (hot != null)
        {
            UILabel label = hot.gameObject.GetComponent<UILabel>();
            label.text = string.Empty;
            // The number is rebuilt from the transform's name, which for grid cells is the day
            // number set in InitSigIn.
            label.text = "[030303]" +  target.name;
        }
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    public void FixedBtnMessage()
    {
        // Only the close button is handled; it may clear the main-screen effect before closing the
        // window.
        UIButton uiBtn = UIButton.current;
        switch (uiBtn.name)
        {
            case "CloseButton":
                DetroyEffect();
                functionClass.CloseWindow(gameObject);
                break;
        }
    }

    /// <summary>
    /// 销毁数据
    /// </summary>
    private void DetroyEffect()
    {
        if (hasSignDays_List == null)
        {
            return;
        }
        //有任何一天签过就不会显示特效
        for (int i = 0; i < hasSignDays_List.Count; i++)
        {
            // Main-screen button effect 1 is removed only when today is signed and no lit,
            // unclaimed box remains in canHeepReward_list.
            if (hasSignDays_List[i] == toDay && canHeepReward_list.Count == 0)
            {
                MainUpdateOpenModel.Instance.DestoryBtnEffect(1);
                break;
            }
        }
    }

    /// <summary>
    /// 设置事件
    /// </summary>
    void BtnOnClick()
    {
        // The sender's name is either a day number from 1 to dayS or a box ID from 101 to 105.
        UIEventTrigger uiEvent = UIEventTrigger.current;

        // Stored for HandOutMesssage and ReceieveSum, which act on the last clicked target when
        // the reply arrives.
        nowSignInTarget = uiEvent.transform;

        //获取选择时间
        signInDay = int.Parse(uiEvent.name);

        // Days up to today split three ways: today unsigned becomes SignToDay, an earlier unsigned
        // day becomes SignHasRec (handled as a make-up sign-in), and a signed day becomes SignRec.
        // Box IDs become SignCum, and later days become SignTimeNot.
        if (signInDay <= toDay)
        {
            //判断是否领取过
            bool hasCollect = false;
            if (hasSignDays_List != null)
            {
                for (int i = 0; i < hasSignDays_List.Count; i++)
                {
                    if (signInDay == hasSignDays_List[i])
                    {
                        hasCollect = true;
                        break;
                    }
                }
            }

            if (!hasCollect)
            {
                if (signInDay == toDay)
                {
                    signInType = SignInType.SignToDay;
                }
                else
                {
                    signInType = SignInType.SignHasRec;                
                }
            }
            else
            {
                signInType = SignInType.SignRec;
            }
        }
        else if(signInDay>100)
        {
            signInType = SignInType.SignCum;
        }
        else
        {
            signInType = SignInType.SignTimeNot;
        }

        //打开窗口
        OpenWindowGift(signInDay);
        // Must follow OpenWindowGift, because it reads the dialog that call creates.
        SetPanelInfo();
    }

    /// <summary>
    /// 打开窗口
    /// </summary>
    private void OpenWindowGift(int date)
    {
        // Any previous dialog is destroyed first, so only one is kept.
        if (signInTarget != null)
        {
            Destroy(signInTarget);
        }
        signInTarget = functionClass.CreateRewardDialog(date, "SignInDialog", 4, 4, ItemRewardType.SignIn);
    }

    /// <summary>
    /// 设置窗口信息
    /// </summary>
    private void SetPanelInfo()
    {
        SignInDialogOperation sign = signInTarget.GetComponent<SignInDialogOperation>();
        if (sign != null)
        {
            switch (signInType)
            {
                case SignInType.SignHasRec:
                    SignHasType(sign);
                    break;
                case SignInType.SignToDay:
                    SignHasType(sign);
                    break;
                case SignInType.SignRec:
                    SignHasType(sign);
                    break;
                // A future day only gets the not-yet-time sprite; SignHasType is not called, so no
                // buttons are shown.
                case SignInType.SignTimeNot:
                    functionClass.PathChangeSprite(signInTarget.transform, "TimeSprite", "qiandaoshijianweidao");
                    break;
                case SignInType.SignCum:
                    SignHasType(sign);
                    functionClass.PathChangeSprite(signInTarget.transform, "TopSprite", "leijiqiandaojiangli");
                    break;
            }
            // This background sprite is set for every state.
            functionClass.PathChangeSprite(signInTarget.transform, "BGPanel/Spriteward", "youjihuihuode");
        }
    }

    /// <summary>
    /// 显示领取或者已经领取的状态
    /// </summary>
    private void SignHasType(SignInDialogOperation sign)
    {
        // Reads the component again from the current dialog rather than using the argument.
        sign = signInTarget.GetComponent<SignInDialogOperation>();

        // Maps each button kind to its click handler; the already-received button gets a null
        // handler.
        Dictionary<FunctionReward, BtnRewardEventHandel> dictionary = new Dictionary<FunctionReward, BtnRewardEventHandel>();
        //按钮不可以使用那种
        if (signInType == SignInType.SignRec)
        {
            dictionary.Add(FunctionReward.BtnHasReceieve, null);
        }
        else if (signInType == SignInType.SignCum)//判断是累计签到还是当天签到
        {
            //判断累计是否领过
            if (heepReward_list != null)
            {
                // Stays true when the box ID is not in the claimed list.
                bool tmpState = true;
                for (int i = 0; i < heepReward_list.Count; i++)
                {
                    if (heepReward_list[i] == signInDay)
                    {
                        tmpState = false;
                        break;
                    }
                }

                if (tmpState)
                {
                    // The box is claimable only if total signed days meet its threshold. For
                    // example, box 103 needs 10, so 9 signed days show the not-yet-time sprite and
                    // no button.
                    if (hasSignDays_List.Count >= BoxDay(signInDay))
                    {
                        dictionary.Add(FunctionReward.BtnReceieve, RequestSum);
                    }
                    else
                    {
                        functionClass.PathChangeSprite(signInTarget.transform, "TimeSprite", "qiandaoshijianweidao");
                    }
                }
                else
                {
                    dictionary.Add(FunctionReward.BtnHasReceieve, null);
                }
            }
            else
            {
                if (hasSignDays_List != null && hasSignDays_List.Count >= BoxDay(signInDay))
                {
                    dictionary.Add(FunctionReward.BtnReceieve, RequestSum);
                }
                else
                {
                    functionClass.PathChangeSprite(signInTarget.transform, "TimeSprite", "qiandaoshijianweidao");
                }
            }
        }
        else if (signInType == SignInType.SignToDay)
        {
            dictionary.Add(FunctionReward.BtnReceieve, RequestSignIn);
        }
        else
        {
            //进去询问是否免费补签
            if (isFree == 0)
            {
                // isFree 0 means today's free make-up is unused, so a normal receive button is
                // shown that calls BtnCatchUpCheck.
                dictionary.Add(FunctionReward.BtnReceieve, BtnCatchUpCheck);
                functionClass.PathChangeLabelText(signInTarget.transform, "LabelElement/BottomLeftLabel", "免费补签");
            }
            else
            {
                functionClass.PathChangeLabelText(signInTarget.transform, "LabelElement/BottomLeftLabel", "今日免费补签已用");
                functionClass.PathChangeLabelText(signInTarget.transform, "LabelElement/BottomRightLabel", "补签令商城有售");
                // With the free make-up used, a make-up button is offered instead, and
                // BtnCatchUpCheck then checks for a token.
                dictionary.Add(FunctionReward.BtnCatchUpCheck, BtnCatchUpCheck);
            }
        }

        // Old entries are cleared before the new set is shown.
        sign.ClearList();
        sign.Show(dictionary);
    }

    /// <summary>
    /// 获取盒子出现时候签到的天数
    /// </summary>
    private int BoxDay(int day)
    {
        // Converts a box ID to its required signed-day count, with 105 using the month length; any
        // other value is returned unchanged.
        if (day == 101)
        {
            day = 2;
        }
        else if (day == 102)
        {
            day = 5;
        }
        else if (day == 103)
        {
            day = 10;
        }
        else if (day == 104)
        {
            day = 20;
        }
        else if (day == 105)
        {
            day = dayS;
        }
        return day;
    }

    /// <summary>
    /// 设置盒子光效
    /// 1.首先判断是否领取过
    /// 2.没有领取过的
    /// 亮效果保存一下
    /// </summary>
    private void SetBoxLight(int count)
    {
        // Zero means count is not a milestone, so nothing lights up.
        int count_temp = SignSum(count);
        if (count_temp == 0)
        {
            return;
        }

        //判断是否领取过
        bool tmp = true;

        if (heepReward_list != null)
        {
            for (int i = 0; i < heepReward_list.Count; i++)
            {
                if (count_temp == heepReward_list[i])
                {
                    tmp = false;
                    break;
                }
            }
        }
        
        //没有领取过的时候
        if (tmp)
        {
            //设置光效
            Transform light = transform.Find("BottomElement/" + count_temp + "/Light");
            // The light lives under the box named with its ID, e.g. BottomElement/103/Light.
            if (light != null)
            {
                light.gameObject.SetActive(true);
            }

            //保存
            if (canHeepReward_list.Count == 0)
            {
                // Records the box as lit but unclaimed; DetroyEffect and the SIGIN_CUMULATIVE
                // reply both read this list.
                canHeepReward_list.Add(count_temp);
            }
            else
            {

                for (int i = 0; i < canHeepReward_list.Count; i++)
                {
                    if (canHeepReward_list[i] != count_temp)
                    {
                        canHeepReward_list.Add(count_temp);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 判断当天盒子签到累计
    /// </summary>
    private int SignSum(int day)
    {
        // Inverse of BoxDay: 2, 5, 10, 20 and the month length map to boxes 101 to 105, and
        // anything else maps to 0. The value 20 is checked before dayS.
        int count = 0;
        if (day == 2)
        {
            count = 101;
        }
        else if (day == 5)
        {
            count = 102;
        }
        else if (day == 10)
        {
            count = 103;
        }
        else if (day == 20)
        {
            count = 104;
        }
        else if (day == dayS)
        {
            count = 105;
        }
        return count;
    }

    /// <summary>
    /// 请求补签
    /// </summary>
    void BtnCatchUpCheck(GameObject obj)
    {
        // Free path: the request is sent at once and hasFreeCheck is increased locally before the
        // reply; isFree itself only changes in HandOutMesssage.
        if (isFree == 0)
        {
            RequestFillCheck();
            //加入这个表示过，只有服务器返回成功才会进入一个流程
            hasFreeCheck++;
            return;
        }

        // Otherwise a request is sent only when IsBuyProp(60, 1, ...) returns true.
        if (functionClass.IsBuyProp(60, 1, gameObject))
        {
            RequestFillCheck();
        }
    }

    /// <summary>
    /// 请求服务器消息返回
    /// </summary>
    /// <param name="json"></param>
    public override void HandOutMesssage(JsonData json, RequestMessageType mesgtype)
    {
        // Base handling runs first. A result of "1" means success; anything else is only logged.
        base.HandOutMesssage(json, mesgtype);
        string result = json["result"].ToString();
        if (result == "1")
        {
            if (mesgtype == RequestMessageType.SIGIN_FILLCHECK)
            {
                // After a successful make-up, isFree 0 becomes 1 (free make-up used); when it is
                // already 1, the make-up is counted in fillCheck instead. For example, two
                // make-ups in one day move isFree from 0 to 1, then add 1 to fillCheck.
                if (isFree == 1)
                {
                    fillCheck++;
                }
                else
                {
                    isFree = isFree + 1;
                }
            }

            switch (mesgtype)
            {
                case RequestMessageType.SIGIN_SIGN:
                case RequestMessageType.SIGIN_FILLCHECK:
                    // A normal sign-in and a make-up sign-in update the panel in the same way.
                    GeneralTaskDataManage.Instance.RewardSignData(json,60);
                    //读取签到
                    ReadSignIn(nowSignInTarget, signInDay);
                    //判断是否已经签到
                    bool _tmp = true;
                    // signInDay and nowSignInTarget are the values stored by the latest
                    // BtnOnClick, and the day is added to the list only once.
                    if (hasSignDays_List != null)
                    {
                        for (int i = 0; i < hasSignDays_List.Count; i++)
                        {
                            if (hasSignDays_List[i] == signInDay)
                            {
                                _tmp = false;
                                break;
                            }
                        }
                    }
                    if (_tmp)
                    {
                        //保存
                        if (hasSignDays_List == null)
                        {
                            hasSignDays_List = new List<int>();
                        }
                        hasSignDays_List.Add(signInDay);
                    }
                    // Passes the new total of signed days, so a box lights when the total hits a
                    // milestone. For example, the second signed day lights box 101 if it is
                    // unclaimed.
                    SetBoxLight(hasSignDays_List.Count);
                    SetProgress();
                    SetBottomPromptLabel();
                    break;
                case RequestMessageType.SIGIN_CUMULATIVE:
                    GeneralTaskDataManage.Instance.RewardSignData(json, 60);
                    // ReceieveSum uses nowSignInTarget, so the reply is applied to the last
                    // clicked box.
                    ReceieveSum(json);
                    // Removes only the first entry that matches the claimed box ID.
                    for (int i = 0; i < canHeepReward_list.Count; i++)
                    {
                        if (canHeepReward_list[i] == signInDay)
                        {
                            canHeepReward_list.Remove(canHeepReward_list[i]);
                            break;
                        }
                    }
                    break;
            }
        }
        else
        {
            Debug.Log("result ;" + result);
        }
    }

    /// <summary>
    /// 请求签到
    /// </summary>
    private void RequestSignIn(GameObject obj)
    {
        // The day is sent both in the query string and in the parameter dictionary, and the
        // request is tagged SIGIN_SIGN for HandOutMesssage.
        string _path = TFJSONDataType.GetInstance.RequestPath("sign/operator.do;","?type=sign&day=" + signInDay);
        Dictionary<string, string> _param = new Dictionary<string, string>();
        _param.Add("type", "sign");
        _param.Add("day", signInDay + "");
        StartCoroutine(WWWHeadquartersMsg(_param, _path, RequestMessageType.SIGIN_SIGN));
    }

    /// <summary>
    /// 请求签到补签
    /// </summary>
    private void RequestFillCheck()
    {
        // Same as RequestSignIn plus buqian=1, tagged SIGIN_FILLCHECK so the reply updates the
        // free make-up counters.
        string _path = TFJSONDataType.GetInstance.RequestPath("/sign/operator.do;", "?type=sign&day=" + signInDay + "&buqian=1");
        Dictionary<string, string> _param = new Dictionary<string, string>();
        _param.Add("type", "sign");
        _param.Add("day", signInDay + "");
        _param.Add("buqian", "1");
        StartCoroutine(WWWHeadquartersMsg(_param, _path, RequestMessageType.SIGIN_FILLCHECK));
    }

    /// <summary>
    /// 请求累计签到奖励
    /// </summary>
    private void RequestSum(GameObject obj)
    {
        // signInDay here is the clicked box ID from 101 to 105, sent as tableId.
        string _path = TFJSONDataType.GetInstance.RequestPath("/sign/operator.do;", "?type=receive&tableId=" + signInDay);
        Dictionary<string, string> _param = new Dictionary<string, string>();
        _param.Add("type", "receive");
        _param.Add("tableId", signInDay + "");
        StartCoroutine(WWWHeadquartersMsg(_param, _path, RequestMessageType.SIGIN_CUMULATIVE));
    }

    /// <summary>
    /// 领取之后设置的也没有光效
    /// </summary>
    private void ReceieveSum(JsonData json)
    {
        // The server's heepReward list replaces the local claimed list entirely.
        string heeps = json["heepReward"].ToString();

        // Expects the first UILabel under the box to be the caption renamed to its index in
        // SetBoxSignIn; for example, "2" gives sprite "32".
        UILabel wordlable = nowSignInTarget.parent.GetComponentInChildren<UILabel>();
        string path = (10 + int.Parse(wordlable.name) * 10 + 2) + "";
        heepReward_list = functionClass.IntCallBack(heeps, ',');
        functionClass.PathChangeSprite(nowSignInTarget.transform, "Background", path);
        // Turns off the box's light once its reward has been received.
        GameObject lightTarget = nowSignInTarget.parent.Find("Light").gameObject;
        lightTarget.SetActive(false);
    }
}
