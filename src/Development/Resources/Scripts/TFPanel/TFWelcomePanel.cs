/*
 * Runs the welcome screen from stored preferences to a logged-in game. Start restores the login
 * mode, button label and chosen server, and the buttons open the register, login or area panels.
 * ClickStartGame or LoginGameAgain send a visitor or account login through TFNetWorkManager. On
 * success, handlers save the login data and run PlayLoadingProgress, which initialises game data
 * and then the scene at set slider values. On failure, LoginFailEvent maps the result code to a
 * tip or to the nickname panel. Static fields keep credentials, login mode and the first-play flag
 * across instances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

// 该类的生命时限是 整个游戏的生命时限
public class TFWelcomePanel : MonoBehaviour 
{
    /// <summary>
    /// Set in Start when isStartEvent is true, or by GetInstance, which creates a bare panel
    /// object.
    /// </summary>
    public static TFWelcomePanel instance = null;

    // 登录帐号
    public static string username = null;
    // 登录密码
    public static string password = null;

    [SerializeField]
    private UILabel VersionLabel = null;
    // 欢迎界面左下方按钮标签
    [SerializeField]
    private UILabel WelcomeButtonLabel = null;
    // 区域标签
    [SerializeField]
    private UILabel AreaLabel = null;
    [SerializeField]
    private GameObject StartGameButton = null;

    private GameObject pfbRegisterPanel = null;
    private GameObject pfbLoginPanel = null;
    private GameObject pfbSelectAreaPanel = null;
    private GameObject pfbLoadingProgressBar = null;
    private GameObject InputNamePanel = null;

    private UIInput InputPlayerName = null;
    private string PlayerName = null;

    /// <summary>
    /// 0 after a visitor start and 1 after an account start; ClickInputNameLoginButton reads it to
    /// choose which login the nickname panel resubmits.
    /// </summary>
    [HideInInspector]
    public int useLoginId = 0;
    private int name1count = 0;
    private int name2count = 0;

    // 是否是账号登录游戏
    public static bool isUseAccountLogin = false;

    // 游客是否 第一次登录  (区分游客的意义在于，本地区所有的游客只能创建一个档，防止不当行为）
    // 同时也意味着，游戏中所有的游客只能创建唯一的一个角色进行游戏, 所有的相关的游戏数据都不能共享(除本地区之外） 
    private bool isFirstUseVisitorLogin = false;
    private GameObject pfbGameStoryPanel = null;

    // 是否在Start中初始化欢迎界面
    private static bool isStartEvent = true;
    // 玩家是否第一次进入游戏
    public static bool isFirstPlayGame = true;

    /// <summary>
    /// Start always clears isFirstPlayGame. Only result code 24 in LoginFailEvent sets it again,
    /// which makes the login payloads carry a nickname.
    /// </summary>
    void Start()
    {
        // 判断是否是玩家第一次进入游戏 这个变量在之后的游戏流程中会使用到
        isFirstPlayGame = false;

        // 判断玩家是否使用过帐户登录的方式，来设置当前的登录方式 
        isUseAccountLogin = PlayerPrefs.GetInt("isUseAccountLogin") == 1 ? true : false;

        // isStartEvent is false only when GetInstance created this object, so such an instance
        // skips loading prefabs and setting labels. PlayLoadingProgress sets it back to true.
        if(isStartEvent)
        {
            instance = this;
 
            // 加载prefab资源
            LoadGameObject();

            // 根据已有的数据来设置登陆状态
            InitializeAccountStatu();

            // 设置上次游戏的登陆区
            SetPlayerLoginArea();
        }
    }

    // 如果游戏退出去掉实例
    void OnDestroy()
    {
        // Also asks TFGameManager to collect assets whenever this panel is destroyed, including
        // the destroy at the end of PlayLoadingProgress.
        Destroy(instance);
        TFGameManager.instance.CollectAssets();
    }

    /// <summary>
    /// Returns the existing panel or adds one to a new GameObject. isStartEvent is cleared before
    /// that component's Start runs, so its Start skips the prefab and label setup.
    /// </summary>
    public static TFWelcomePanel GetInstance()
    {
        if (null == instance)
        {
            instance = (new GameObject("WelcomePanel")).AddComponent<TFWelcomePanel>();  
            isStartEvent = false;
        }
        return instance;
    }

    private void LoadGameObject()
    {
        pfbRegisterPanel = TFGameTool.LoadUIObject("RegisterPanel");
        pfbLoginPanel = TFGameTool.LoadUIObject("LoginPanel");
        pfbSelectAreaPanel = TFGameTool.LoadUIObject("SelectAreaPanel");
        pfbLoadingProgressBar = TFGameTool.LoadUIObject("LoadingProgressBar");

        // Also loads the two name lists that RandomPlayerName later draws from.
        TFGameManager.instance.mtfGameXmlData.LoadNameText();
    }

    // 设置玩家的登陆状态为：注册领奖或：帐号登陆
    public void InitializeAccountStatu()
    {
        // Keys that were never saved read as empty strings; these values fill the account login
        // payload.
        username = PlayerPrefs.GetString("username");
        password = PlayerPrefs.GetString("password");

        // 如果不是账户登陆就是游客登陆，那么按钮上的文字显示为‘注册领奖’
        if (isUseAccountLogin == false)
        {
            WelcomeButtonLabel.text = "注册领奖";
        }
        else // 直接使用账户登陆
        {
            WelcomeButtonLabel.text = "帐号登录";
        }
    }

    // 设置玩家登岸的区
    public void SetPlayerLoginArea()
    {
        // The last entry of lsLastServer becomes the stored server id used by SetServerAreaLabel.
        int count = TFServerAreaManager.GetInstance().lsLastServer.Count;
        if (count > 0)
        {
            int serverid = TFServerAreaManager.GetInstance().lsLastServer[count - 1];
            PlayerPrefs.SetInt("serverid", serverid);
        }

        SetServerAreaLabel();
    }

    // 设置服务器标签信息
    public void SetServerAreaLabel()
    {
        int serverCount = TFServerAreaManager.GetInstance().lsAllServer.Count;
        // 判断是否已经加载服务器列表到本地
        if (serverCount == 0)
        {
            // With no server list loaded yet, the version and area labels keep their current text.
            return;
        }

        VersionLabel.text = "V:" + TFAssetsManager.packageVersion;

        // 这里的判断是当前找不到上次玩家登陆server的时候，会选择最后一个server也就是用户列表中最新的server
        if (PlayerPrefs.GetInt("serverid") == 0 || PlayerPrefs.GetInt("serverid") > TFServerAreaManager.GetInstance().lsAllServer.Count)
        {
            // Server ids are 1-based indexes into lsAllServer. A missing (0) or out-of-range id
            // falls back to the last server. For example, with 5 servers a stored 7 becomes 5 and
            // shows lsAllServer[4].
            serverCount = TFServerAreaManager.GetInstance().lsAllServer.Count;
            PlayerPrefs.SetInt("serverid", serverCount);
        }

        int serverid = PlayerPrefs.GetInt("serverid");
        // The server name and the select-area hint are wrapped in colour markup for the label.
        string serverareastring = serverid + " 区  [3399FF]" +
                                TFServerAreaManager.GetInstance().lsAllServer[serverid - 1].name +
                                "[-]  [CC9900]点击选区[-]";
        AreaLabel.text = serverareastring;

        // 根据玩家上次登录的 服务器地址 获取出玩家 上次登录所在的 服务器分区
        TFServerAreaManager.GetInstance().SetConnectAddress();
    }

    // 选择登录的服务器区
    public void ClickSelectArea()
    {
        TFGameTool.InstantiateUIObject(pfbSelectAreaPanel, transform);
    }

    // 点击左下方的按钮
    public void ClickWelcomeButton()
    {
        // 是否使用的是账户登陆，如果不是账户登陆就是游客登陆，那么点击按钮的时候会弹出注册界面
        if (isUseAccountLogin == false)
        {
            OpenRegisterPanel();
        }
        else // 直接使用账户登陆会弹出账户登陆界面
        {
            OpenLoginPanel();
        }
    }

    // 是否是第一次使用游客登陆
    bool IsFirstUseVisitorLogin()
    {
        /*
        如果判断玩家是第一次使用游客模式登录，那么服务器上必定没有改玩家的数据
        如果没有用户状态是第一次使用游客登录
        */

        int serverCount = TFServerAreaManager.GetInstance().lsLastServer.Count;

        // No recorded servers means this is a first visitor login.
        if (serverCount == 0)
        {
            return true;
        }

        for (int i = 0; i < serverCount; i++)
        {
            if (TFServerAreaManager.GetInstance().lsLastServer.Count > 0)
            {
                int selectedserverid = TFServerAreaManager.GetInstance().lsLastServer[i] - 1;
                string serverAddress = "http://" +
                                TFServerAreaManager.GetInstance().lsAllServer[selectedserverid].ip + ":" +
                                TFServerAreaManager.GetInstance().lsAllServer[selectedserverid].port + "/" +
                                TFServerAreaManager.GetInstance().lsAllServer[selectedserverid].projectName + "/";

                if (TFNetWorkManager.serverIp == serverAddress)
                {
                    return false;
                }
            }
        }

        return true;
    }

    // 检测当前登陆服务器是否可用
    public bool CheckServerIsEnable()
    {
        int mCount = TFServerAreaManager.GetInstance().lsAllServer.Count;
        // Checks every server whose address equals the current serverIp. A status of "3" shows a
        // one-button tip with that server's serverarea text and blocks the login. If nothing
        // matches, the result is true.
        for (int k = 0; k < mCount; k++)
        {
            // 判断当前登陆的服务器是否 可用
            string serveraddress = "http://" +
                                   TFServerAreaManager.GetInstance().lsAllServer[k].ip + ":" +
                                   TFServerAreaManager.GetInstance().lsAllServer[k].port + "/" +
                                   TFServerAreaManager.GetInstance().lsAllServer[k].projectName + "/";

            if (TFNetWorkManager.serverIp == serveraddress)
            {
                string serverstatus = TFServerAreaManager.GetInstance().lsAllServer[k].status;
                if (serverstatus == "3") // 判断当前服务器是否为维护中
                {
                    string serverarea = TFServerAreaManager.GetInstance().lsAllServer[k].serverarea;
                    TFTipPanelManager.GetInstance().OpenTipPanel(TFTipPanelManager.TipType.OneButton, string.Empty, serverarea, null);
                    return false;
                }
            }
        }
        return true;
    }

    // 点击开始进入游戏 
    public void ClickStartGame()
    {
        /// 获取出玩家的登陆方式
        // 如果玩家不是使用账户登陆，就是玩家从未使用账户登陆，那么此时我们把玩家当成游客登陆处理
        if (isUseAccountLogin == false)
        {
            // 判断是否是玩家第一次使用游客登陆
            isFirstUseVisitorLogin = IsFirstUseVisitorLogin();
            // 如果是第一次使用游客登陆
            if (isFirstUseVisitorLogin)
            {
                // 用来判断单击输入框单击确定按钮时触发哪个事件
                useLoginId = 0;
                // A first visitor login goes straight to the request. A returning visitor only
                // sees the tip, whose Cancel button then logs in as visitor anyway.
                UseVisitorLogin();
            }
            else // 如果已经使用过游客登录了，那么会弹出一个提示界面提示玩家应该使用账户来登陆游戏
            {
                OpenVisitorLoginTip();
            }
        }
        else// 玩家之前使用的是账户登陆
        {
            // 用来判断单击输入框单击确定按钮时触发哪个事件
            useLoginId = 1;
            UseAccountLogin();
        }
    }


    // 使用游客登陆模式 发送http请求
    private void UseVisitorLogin()
    {
        // 判断当前登陆的服务器是否可用
        if (!CheckServerIsEnable())
        {
            return;
        }

        Dictionary<string, string> postPaylod;
        // 发送游客登录协议给服务器
        if (!isFirstPlayGame)
        {
            // The nickName entry is added only while isFirstPlayGame is true, which happens after
            // result 24. PlayerName then holds the nickname panel's text.
            postPaylod = new Dictionary<string, string>{
                { "type", "tryPlay" },
                { "macAddress", TFGameManager.macAddress }
            };
        }
        else// 如果是玩家第一次玩，则也需要向服务器端发送打发玩家的昵称
        {
            postPaylod = new Dictionary<string, string>{
                { "type", "tryPlay" },
                { "macAddress", TFGameManager.macAddress }, 
                { "nickName", PlayerName }
            };
        }

        // Success handlers are added to whatever ResultSuccessEvent already holds and run in
        // subscription order, so game data loading starts before the visitor flag is saved. The
        // failure handler is assigned, replacing any earlier one.
        TFNetWorkManager.instance.ResultSuccessEvent += LoginSuccessLoadGameData;
        TFNetWorkManager.instance.ResultSuccessEvent += SaveVisitorUserData;
        TFNetWorkManager.instance.ResultFailEvent = LoginFailEvent;
        // 执行登录
        StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.tryPlayUrl, postPaylod));
    }

    // 游客登录界面登录成功后保存玩家的相关数据
    private void SaveVisitorUserData()
    {
        PlayerPrefs.SetInt("isFirstUseVisitorLogin", 1);
    }

    // 使用账户登陆模式 发送HTTP请求
    public void UseAccountLogin()
    {
        // 判断当前登陆的服务器是否可用
        if (!CheckServerIsEnable())
        {
            return;
        }

        Dictionary<string, string> postPaylod;
        // 如果不是第一次玩家玩游戏
        if (!isFirstPlayGame)
        {
            // Sends the stored username and password. As with the visitor request, nickName is
            // added only after a result 24.
            postPaylod = new Dictionary<string, string>{
                { "username", username },
                { "password", password }
            };
        }
        else// 如果是玩家第一次玩游戏 服务器端会创建玩家信息提示息  所有此时我们需要给服务器端发送一个玩家的昵称
        {
            postPaylod = new Dictionary<string, string>{
                { "username", username },
                { "password", password }, 
                { "nickName", PlayerName }
            };
        }

        // 当http请求执行成功以后执行的函数
        TFNetWorkManager.instance.ResultSuccessEvent += LoginSuccessLoadGameData;
        // Runs after LoginSuccessLoadGameData and stores account login as the mode for later
        // starts.
        TFNetWorkManager.instance.ResultSuccessEvent += SaveAccountUserData;
        // 当http请求执行失败以后执行的函数
        TFNetWorkManager.instance.ResultFailEvent = LoginFailEvent;
        // 执行登录
        StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.loginUrl, postPaylod));
    }

    // 当用户登录成功时加载游戏数据
    private void LoginSuccessLoadGameData()
    {
        // 判断服务器端是否有该玩家 如果服务器端没有该玩家则需要在服务器端创建该角色
        TFNetWorkManager.instance.GetNetRayId(TFNetWorkManager.instance.jsRootData);

        // 加载配置表
        TFServerAreaManager.GetInstance().ClearInstance();
        // Config tables are loaded before the progress coroutine starts, which later calls
        // InitializeGameData.
        TFGameManager.instance.LoadGameXmlDate();

        // 播放游戏进度条，并在进行度条播放的过程中初始化 游戏场景和游戏数据
        StartCoroutine(PlayLoadingProgress());
    }

    // 播放游戏滚动条
    IEnumerator PlayLoadingProgress()
    {
        // 将开始游戏事件置为true表示已经开始了游戏 
        isStartEvent = true;

        // 去除“大漫画家”小图标（仅此一次用单例模式）上的tweenposition
        var tweenposs = TFGameManager.instance.GameLogo.GetComponentsInChildren<TweenPosition>();
        for (int i = 0; i < tweenposs.Length; i++)
        {
            Destroy(tweenposs[i]);
        }

        // 隐藏开始按钮
        if (null != StartGameButton)
        {
            StartGameButton.SetActive(false);
        }

        // 加载游戏进度条
        if (null == pfbLoadingProgressBar)
        {
            // Loaded again when missing, as on an instance from GetInstance whose Start skipped
            // LoadGameObject.
            pfbLoadingProgressBar = TFGameTool.LoadUIObject("LoadingProgressBar");
        }
        // The bar is a child of GameLogo, so destroying the logo at the end also removes the bar.
        GameObject loadinggame = TFGameTool.InstantiateUIObject(pfbLoadingProgressBar, TFGameManager.instance.GameLogo.transform);
        UISlider slider = loadinggame.GetComponentInChildren<UISlider>();

        // Each step waits a random time up to addtime and then adds addvalue. Account path
        // (isLogin true): 0.025 per step, about 40 steps averaging 0.05 s, roughly 2 s. Visitor
        // path: 0.006 per step, about 167 steps averaging 0.04 s on first play (roughly 6.7 s),
        // otherwise 0.025 s (roughly 4.2 s).
        float addtime = 0;
        float addvalue = 0;
        // 游客第一次登入游戏
        if (!TFGameManager.instance.isLogin)
        {
            // 玩家第一次玩游戏
            if (isFirstPlayGame)
            {
                addtime = 0.08f;
            }
            else // 玩家不是第一次玩游戏
            {
                addtime = 0.05f;
            }
            addvalue = 0.006f;
        }
        else // 以账户登陆初次登陆游戏
        {
            addtime = 0.1f;
            addvalue = 0.025f;
        }

        bool isinitdata = false;
        bool isinitscene = false;

        // The flags make data initialise once past 0.9 and the scene once past 0.96, data always
        // first. With a 0.025 step they fall on separate steps, near 0.925 and 0.975.
        while (slider.value < 1)
        {
            float waittime = UnityEngine.Random.Range(0, addtime);
            yield return new WaitForSeconds(waittime);
            slider.value += addvalue;

            // percentage为0.9时初始化游戏数据
            if (slider.value > 0.9 && !isinitdata)
            {
                TFGameManager.instance.InitializeGameData();
                isinitdata = true;
            }

            // percentage为0.96时初始化游戏场景
            if (slider.value > 0.96 && !isinitscene)
            {
                InitGameScene();
                isinitscene = true;
            }
        }

        //销毁欢迎界面和滚动条
        Destroy(gameObject);
        Destroy(TFGameManager.instance.GameLogo);
    }

    // 初始化游戏场景
    private void InitGameScene()
    {
        // 弄淡“大漫画”文字
        TFUIAnimation.AddAlphaAnimation(TFGameManager.instance.GameLogo, 1f, 0f, 0.3f, 0f);

        // 拆解欢迎界面，开启游戏流程，设置银行和VIP颜色
        TFGameManager.instance.InitializeGameScene();

        // 如果是玩家第一次进入游戏则需要加载剧情动画
        if (isFirstPlayGame)
        {
            // On first play the main menu is made transparent, the story panel is placed under
            // UIRoot's parent and isOverGuide is reset to 0.
            pfbGameStoryPanel = TFGameTool.LoadGuideObject("GameStoryPanel");
            TFMainMenuPanel.instance.gameObject.GetComponent<UIPanel>().alpha = 0;
            TFGameTool.InstantiateUIObject(pfbGameStoryPanel, TFGameManager.instance.UIRoot.parent);
            PlayerPrefs.SetInt("isOverGuide", 0);
        }
    }

    // 保存帐户登陆数据
    public static void SaveAccountUserData()
    {
        // Static, so it can run without an instance. Every account success also rewrites
        // logintimes as 1.
        PlayerPrefs.SetString("username", username);
        PlayerPrefs.SetString("password", password);

        PlayerPrefs.SetInt("isUseAccountLogin", 1);
        isUseAccountLogin = true;
        PlayerPrefs.SetInt("logintimes", 1);
    }

    // 登陆失败的事件
    private void LoginFailEvent()
    {
        string contentText = string.Empty;
        // Only codes 22 to 25 have a branch; any other result shows nothing. Codes 22 and 23
        // reopen the login panel after the tip, if that panel still exists.
        if (TFNetWorkManager.instance.GetResult == "22") // 帐号不存在的异常
        {
            contentText = "登陆失败，该账号不存在，请先注册！";
            TFTipPanelManager.GetInstance().OpenTipPanel(TFTipPanelManager.TipType.OneButton, string.Empty,
                                                         contentText, SetLoginPanelShow);
        }
        else if (TFNetWorkManager.instance.GetResult == "23") // 密码错误的异常
        {
            contentText = "登陆失败，帐号或密码错误，请重新输入!";
            TFTipPanelManager.GetInstance().OpenTipPanel(TFTipPanelManager.TipType.OneButton, string.Empty,
                                                         contentText, SetLoginPanelShow);
        }
        else if(TFNetWorkManager.instance.GetResult == "24") // 没有在服务器创建玩家信息
        {
            // Marks first play so the retried request includes nickName. The nickname panel's
            // button then resubmits according to useLoginId.
            isFirstPlayGame = true;
            OpenInputNamePanel();
        }
        else if (TFNetWorkManager.instance.GetResult == "25")
        {
            // The tip's callback reactivates the hidden nickname panel so another name can be
            // entered.
            contentText = "用户名称已存在，请重新输入!";
            TFTipPanelManager.GetInstance().OpenTipPanel(TFTipPanelManager.TipType.OneButton, string.Empty, contentText, 
                                                        SetInputNameShow);
        }
    }

    private void SetLoginPanelShow()
    {
        if (null != TFLoginPanel.instance)
        {
            TFLoginPanel.instance.gameObject.SetActive(true);
        }
    }
    private void SetInputNameShow()
    {
        if (null != InputNamePanel)
        {
            InputNamePanel.SetActive(true);
        }
    }

    // 打开输入昵称的界面
    private void OpenInputNamePanel()
    {
        // Each call loads and instantiates a new panel and wires its buttons; InputNamePanel keeps
        // the latest one.
        GameObject inputnamepanel = TFGameTool.LoadUIObject("InputNamePanel");
        InputNamePanel = TFGameTool.InstantiateUIObject(inputnamepanel, transform);

        // 获取出随机名的按键
        var RandomName = InputNamePanel.transform.Find("RandomName").GetComponent<UIButton>();
        EventDelegate.Add(RandomName.onClick, RandomPlayerName);
        //获取出点击登陆游戏的按键
        var loginGame = InputNamePanel.transform.Find("LoginGame").GetComponent<UIButton>();
        EventDelegate.Add(loginGame.onClick, ClickInputNameLoginButton);

        InputPlayerName = InputNamePanel.transform.Find("Input").GetComponent<UIInput>();

        name1count = TFGameManager.instance.mtfGameXmlData.lsName1.Count;
        name2count = TFGameManager.instance.mtfGameXmlData.lsName2.Count;

        RandomPlayerName();
    }

    // 打开玩家随机名字
    private void RandomPlayerName()
    {
        // Random.Range with ints excludes the upper bound, so both indexes stay inside their
        // lists; both lists must be non-empty. The name is the two picked parts joined together.
        int name1index = UnityEngine.Random.Range(0, name1count);
        int name2index = UnityEngine.Random.Range(0, name2count);

        PlayerName = TFGameManager.instance.mtfGameXmlData.lsName1[name1index] + TFGameManager.instance.mtfGameXmlData.lsName2[name2index];
        InputPlayerName.value = PlayerName;
    }

    // 点击登陆游戏 按键的时候发生的事件
    private void ClickInputNameLoginButton()
    {
        // The typed text replaces the random name. With useLoginId 0 this shows the visitor tip
        // rather than logging in, and the tip's Cancel button then sends the visitor request with
        // this name.
        PlayerName = InputPlayerName.value;
        if (useLoginId == 0)
        {
            OpenVisitorLoginTip();
        }
        else if (useLoginId == 1)
        {
            UseAccountLogin();
        }
        InputNamePanel.SetActive(false);
    }

    // 使用游客登录的提示
    private void OpenVisitorLoginTip()
    {
        string contentText = "您当前是游客身份";
        string contentText2 = " 请尽快注册帐号，注册帐号后方便您在多个设备上登陆游戏，共享游戏资料(注册后，还可以在游戏任务界面中领取注册奖励)";

        // UIButton.current tells which tip button was pressed: Sure opens registration, and Cancel
        // logs in as a visitor.
        EventDelegate.Callback processFun = () =>
        {
            UIButton btn = UIButton.current;
            if (btn.name == "Sure")
            {
                this.OpenRegisterPanel();
            }
            else if (btn.name == "Cancel")
            {
                // 重新以游客的身份登录进入游戏
                this.UseVisitorLogin();
                isFirstUseVisitorLogin = false;
            }
        };

        TFTipPanelManager.GetInstance().OpenTipPanel(TFTipPanelManager.TipType.ThreeButton,
                                                     contentText, contentText2, processFun);
        // The button labels are set after the tip opens so they replace its defaults.
        TFTipPanelManager.GetInstance().SetButtonText("立即注册", "以后再说");
    }

    // 再次登录游戏
    public void LoginGameAgain()
    {
        // Used to log in again from inside the game. It shows the logo again, turns off the server
        // tip and repeats the stored login mode, whose success path runs PlayLoadingProgress
        // again.
        TFGameManager.instance.OpenGameLogo();
        TFGameManager.instance.SetServerTipEnable(false);

        if (isUseAccountLogin == false)
        {
            UseVisitorLogin();
        }
        else
        {
            UseAccountLogin();
        }

        // 清除教学实例 然后判断是否需要开启教学
        if (TFMainMenuPanel.instance.IsInGuide())
        {
            // The guide singletons are cleared only when the main menu reports it is in a guide.
            TFGuideTool.GetInstance().ClearInstance();
            TFGuideManager.GetInstance().ClearInstance();
        }
    }

    // 打开注册页面
    public void OpenRegisterPanel()
    {
        // Register and login panels are instantiated without a parent, unlike the area panel,
        // which is placed under this panel.
        TFGameTool.InstantiateUIObject(pfbRegisterPanel);
    }

    // 打开登陆页面
    public void OpenLoginPanel()
    {
        TFGameTool.InstantiateUIObject(pfbLoginPanel);
    }

    // 点击登陆按钮的时候触发的事件
    public void ClickLoginButton()
    {
        OpenLoginPanel();
    }

}
