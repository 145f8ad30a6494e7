/*
 * Runs the startup update check: it finds the resource server for this platform, asks for a new
 * app package when the server lists one, then compares per-file hashes and downloads changed asset
 * files into persistent storage. Control moves through chained coroutines and callbacks:
 * StartCheckGame, StartCheckPackageVersion, ParsePackageVersionFile, CheckAssetsVersion,
 * CheckAssets, CompareVersion and DownLoadAssets, with tip panel buttons resuming the chain. The
 * local and server version dictionaries, the pending-file list and the size counters are shared
 * state that CompareVersion fills and the download loop and Update consume. When nothing needs
 * updating, or when a version file fails to load, the flow ends by initialising the server areas.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;


public class TFAssetsManager:MonoBehaviour {

    /// <summary>
    /// Every callback type receives the finished WWW request, which is disposed right after the
    /// callback returns, so a callback must read its text or bytes before returning.
    /// </summary>
    public delegate void HandleOverDownloadExcute(WWW www);
    public delegate void DownlaodVersionDelegate(WWW www);
    public delegate void HandleLoadOver(WWW www);
    //本地版本文件信息
    private Dictionary<string, FileAttribute> dicLocalVersion = new Dictionary<string, FileAttribute>();
    //服务器版本文件信息
    private Dictionary<string, FileAttribute> dicServerVersion = new Dictionary<string, FileAttribute>();
    //需要下载的文件路径
    private List<string> lsNeedDownloadFiles = new List<string>();
    //服务器资源Url
    public Dictionary<string,string> dicResourceUrl = new Dictionary<string, string>();
    //包体资源版本
    private Dictionary<string, bool> dicPackageVersion = new Dictionary<string, bool>();
    //下载连接
    private Dictionary<string, string> dicDownloadUrl = new Dictionary<string, string>();
    //下载文件总数
    private float allFileSize = 0;
    //当前下载大小
    private float downloadSize = 0;
    //插值变量
    private float curSizeValue = 0;
    //雪花飞进度条窗口
    private GameObject DownloadProgressBar;
    //雪花飞下载进度条的滑块
    private UISlider percentSlider;
    //雪花飞进度条中的进度
    private UILabel percentLabel;
    //雪花飞进度条窗口中的label
    private GameObject tipLabel;


    /// <summary>
    /// 包体版本号
    /// </summary>
    public static string packageVersion;
    /// <summary>
    /// 平台Id
    /// </summary>
    public static string platformID;
    //单例实例对象
    private static TFAssetsManager instance;
    //本地资源路径
    public static string localResPath;
    public static string localResUrl;
    //streamingAsset路径
    public static string streamingPath;
    //服务器资源路径
    public static string serverResPath;
    public static string serverResUrl;

    /// <summary>
    /// Returns the cached instance, otherwise one already in the scene, otherwise a new GameObject
    /// carrying the component, so callers always get an object.
    /// </summary>
    public static TFAssetsManager Instance() {
        if (null == instance) {
            instance = FindObjectOfType<TFAssetsManager>();
            if (null == instance) {
                instance = new GameObject("AssetsManager").AddComponent<TFAssetsManager>();
                
            }
        }
        return instance;
    }

    //雪花飞的预制体
    private GameObject pfbDownloadProgressBar;

    void Awake() {
        GetAppData();
        streamingPath = Application.platform == RuntimePlatform.Android ? Application.streamingAssetsPath + "/" : "file://" + Application.streamingAssetsPath + "/";
        localResPath = Application.persistentDataPath + "/ExternalRes/";
        localResUrl = "file:///" + localResPath;
        if (!Directory.Exists(localResPath)) {
            Directory.CreateDirectory(localResPath);
        }
    }

    /// <summary>
    /// 获取本地包体版本号 和平台Id
    /// </summary>
    private void GetAppData() {
        // The AppData text must hold exactly two parts split by '_', e.g. "1.2_5" gives
        // packageVersion "1.2" and platformID "5"; any other shape leaves both statics unchanged.
        TextAsset  ta = Resources.Load("AppData") as TextAsset ;
        if (null != ta ) {
            string[] versions = ta.text.Split('_');
            if (versions.Length == 2) {
                packageVersion = versions[0];
                platformID = versions[1];
            }
        }
        
    }

    /// <summary>
    /// 下载服务器文件
    /// </summary>
    /// <param name="url"></param>
    /// <param name="finishEvent"></param>
    /// <returns></returns>
    IEnumerator DownloadVersion(string url, DownlaodVersionDelegate finishEvent) {
        // A failed load never calls finishEvent, so the version chain stops here and goes straight
        // to server area initialisation instead.
        WWW www = new WWW(url);
        //加载完成
        yield return www;
        if (www.error == null) {
            //执行加载完成委托
            finishEvent(www);
        } else {
            //加载失败
            Debug.LogWarning("读取version失败，直接跳过" + url);
            TFServerAreaManager.GetInstance().InitAllServerArea();
        }
        //内存释放
        www.Dispose();
    }


    /// <summary>
    /// 开始启动游戏检查资源更新
    /// </summary>
    public void StartCheckGame() {
        // Both callbacks are assigned before the request coroutine starts, so the result can reach
        // them. On failure the tip button calls StartCheckGame again, which repeats the whole
        // request.
        TFNetWorkManager.instance.ResultSuccessEvent = StartCheckPackageVersion;
        TFNetWorkManager.instance.ResultFailEvent = () => {            
             string msg = "网络不给力，请检测网络是否开启。点击【确定】刷新试试！";
             TFTipPanelManager.GetInstance().OpenTipPanel(TFTipPanelManager.TipType.OneButton, string.Empty, msg, this.StartCheckGame);            
        };
        StartCoroutine(TFNetWorkManager.instance.InitPostDataToServer(TFNetWorkManager.assetsUrl, null));
    }

    /// <summary>
    /// 开始获取PackageVersion文件
    /// </summary>
    private void StartCheckPackageVersion() {
        // Each resourceList entry maps a type to a base URL, and a later entry with the same type
        // overwrites an earlier one.
        JsonData res = TFNetWorkManager.instance.jsRootData["resourceList"];
        int arrayCount = res.Count;
        for (int i = 0; i < arrayCount; i++) {
            string type = res[i]["type"].ToString();
            string targetUrl = res[i]["url"].ToString();
            dicResourceUrl[type] = targetUrl;
        }

        //根据不同的平台选择使用的url
        if (Application.platform == RuntimePlatform.Android) {
            if (dicResourceUrl.ContainsKey("android"))
                serverResPath = dicResourceUrl["android"];
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            if (dicResourceUrl.ContainsKey("ios"))
                serverResPath = dicResourceUrl["ios"];
        } else {
            if (dicResourceUrl.ContainsKey("android"))
                serverResPath = dicResourceUrl["android"];
        }
        
        string packageurl = serverResPath + "PackageVersion.txt";
        StartCoroutine(DownloadVersion(packageurl, (WWW packageversion) => {
            //读取包体版本文件
            ParsePackageVersionFile(packageversion.text);
        }));
    }

    /// <summary>
    /// 解析包体版本文件
    /// </summary>
    void ParsePackageVersionFile(string content) {
        // An empty package file means there is no package information to act on, so the flow skips
        // straight to the per-file asset check.
        if (string.IsNullOrEmpty(content)) {
            //检查资源更新
            StartCheckAssetVersion();
            return;
        }
        // Entries look like "key|value;". A value of "0" or "1" is a package version flag, and any
        // other value is taken as a download link keyed by platform id. Line breaks left between
        // entries are removed from the key.
        string[] pckversion = content.Split(';');
        for (int i = 0; i < pckversion.Length; i++) {
            if (pckversion[i] != string.Empty) {
                string[] vinfo = pckversion[i].Split('|');
                if (vinfo != null && vinfo.Length == 2) {
                    string k = vinfo[0];
                    if (k.Contains("\r")) {
                        k = k.Replace("\r", string.Empty);
                    }
                    if (k.Contains("\n")) {
                        k = k.Replace("\n", string.Empty);
                    }
                    if (vinfo[1] == "0" || vinfo[1] == "1") {
                        bool v = vinfo[1].Equals("0") ? false: true;
                        dicPackageVersion[k] = v;
                    }else {
                        string url = vinfo[1];
                        dicDownloadUrl[k] = url;
                    }
                }
            }
        }

        // index is the 1-based position of the current packageVersion in the dictionary's
        // enumeration, or 1 if it is absent. For example, with entries "1.0|1;1.1|1;" and
        // packageVersion "1.0", index is 1, Count 2 is greater than 1, so a newer version exists
        // and the optional prompt is shown.
        int index = 0;
        if (dicPackageVersion.ContainsKey(packageVersion)) {
            foreach (var item in dicPackageVersion) {
                index++;
                if (item.Key == packageVersion) {
                    break;
                }
            }
        }else {
            index = 1;
        }

        //检查包体版本
        if (dicPackageVersion.ContainsKey(packageVersion)) {
            // A flag of "1" allows this version, so the player may choose "忽略" to skip the update
            // when a later entry exists. A flag of "0" shows a one-button prompt with no way to
            // skip.
            if (dicPackageVersion[packageVersion]) {
                if (dicPackageVersion.Count>index) {
                    string tipMsg = "检测到新版本,点击[确定]下载新版本!";
                    TFTipPanelManager.GetInstance().OpenTipPanel(TFTipPanelManager.TipType.TwoButton, string.Empty, tipMsg, DownloadNewPackage);
                    TFTipPanelManager.GetInstance().SetButtonText("确定", "忽略");
                }else {
                    StartCheckAssetVersion();
                }
                
            } else {
                //强制更新
                string tipMsg = "你的版本比较旧,请更新至新版本.点击[确定]下载新版本！";
                TFTipPanelManager.GetInstance().OpenTipPanel(TFTipPanelManager.TipType.OneButton, string.Empty, tipMsg, DownloadNewPackage);
            }
        }else {
            //检查资源更新
            StartCheckAssetVersion();

        }
    }


    /// <summary>
    /// 下载新的包体
    /// </summary>
    private void DownloadNewPackage() {
        //选中的按钮
        UIButton btn = UIButton.current;

        // The handler branches on the name of the button that raised it. On "Sure" with a link for
        // this platform, it opens the link and quits the app; without a link it falls back to the
        // asset check.
        if (btn.name == "Sure") {
            if (dicDownloadUrl.ContainsKey(platformID)) {
                Application.OpenURL(dicDownloadUrl[platformID]);
                Application.Quit();
            } else {
                Debug.Log("没有下载连接");
                StartCheckAssetVersion();
            }

            TFGameManager.instance.SetServerTipEnable(false);
        } else if (btn.name == "Cancel") {
            StartCheckAssetVersion();
        }
    }

    /// <summary>
    /// 检查资源更新
    /// </summary>
    private void StartCheckAssetVersion() {       
        StartCoroutine(CheckAssetsVersion());
    }

    /// <summary>
    /// 检查资源更新
    /// </summary>
    /// <returns></returns>
    IEnumerator CheckAssetsVersion() {
        // On first run there is no Version.txt in persistent storage, so the one shipped in
        // StreamingAssets is copied there first; the comparison then always reads the persistent
        // copy.
        string localversionpath = localResPath + "Version.txt";     
        string wwwlocalversionpath = "file:///" + localversionpath;        
        if (!File.Exists(localversionpath)) {            
            string FileAddress = streamingPath + "ExternalRes/Version.txt"; 
            WWW www = new WWW(FileAddress);
            yield return www;
            FileInfo fileinfo = new FileInfo(localversionpath);
            StreamWriter sw;         
            if (!fileinfo.Exists) {
                sw = fileinfo.CreateText();                
            } else {
                sw = fileinfo.AppendText();      
            }
            sw.WriteLine(www.text);
            sw.Close();
            sw.Dispose();
            CheckAssets(wwwlocalversionpath);
        } else {
            CheckAssets(wwwlocalversionpath);
        }
    }

    /// <summary>
    /// Both dictionaries are cleared first because ParseVersionFile uses Add, which would throw on
    /// a key left over from a previous check. The server file is requested only after the local one
    /// has been parsed, and CompareVersion runs last.
    /// </summary>
    void CheckAssets(string localversionurl) {   
        dicLocalVersion.Clear ();
        dicServerVersion.Clear();
        StartCoroutine(DownloadVersion(localversionurl, (WWW localversion) => {
            //读取本地资源版本文件
            ParseVersionFile(localversion.text, dicLocalVersion);
            //加载服务器的版本文件
            string serverversionpath = serverResPath + "Version.txt";
            StartCoroutine(DownloadVersion(serverversionpath, (WWW serverversion) => {
                //解析服务器资源版本文件
                ParseVersionFile(serverversion.text, dicServerVersion);
                //服务器和本地资源版本对比
                CompareVersion();
            }));
        }));
    }


    /// <summary>
    /// 下载资源文件
    /// </summary>
    /// <param name="url"></param>
    /// <param name="finishEvent"></param>
    /// <returns></returns>
    IEnumerator Download(string url, HandleOverDownloadExcute finishEvent) {
        // On error, the tip button restarts the same download with the same callback, so the chain
        // in DownLoadAssets continues from this file after a retry.
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null && finishEvent != null) {
            //执行加载完成委托
            finishEvent(www);
        } else if (www.error != null) {
            Debug.LogWarning("资源下载失败" + url + " " + www.error);
            TFTipPanelManager.GetInstance().OpenTipPanel(TFTipPanelManager.TipType.OneButton, string.Empty, "网络不给力，请检测网络是否开启。点击【确定】刷新试试！", () => StartCoroutine(Download(url, finishEvent)));
        }

        www.Dispose();
    }


    //解析版本文件
    void ParseVersionFile(string content, Dictionary<string, FileAttribute> dicversion) {
        // Each entry is "path|md5|size", matching what UpdateLocalVersionFile writes. An entry
        // without exactly three fields is skipped, a malformed size makes float.Parse throw, and a
        // repeated path makes Add throw.
        if (string.IsNullOrEmpty(content)) {
            return;
        }
        string[] datas = content.Split(';');
        foreach (string line in datas) {
            string[] vinfo = line.Split('|');
            if (vinfo != null && vinfo.Length == 3) {
                string k = vinfo[0];
                if (k.Contains("\r")) {
                    k = k.Replace("\r", string.Empty);
                }
                if (k.Contains("\n")) {
                    k = k.Replace("\n", string.Empty);
                }
                string v = vinfo[1];
                float size = 0f;
                if (!string.IsNullOrEmpty(vinfo[2])) {
                    size = float.Parse(vinfo[2]);
                }
                FileAttribute fa = new FileAttribute(v, size);
                dicversion.Add(k, fa);
            }
        }
    }


    //比较服务器和本地版本
    void CompareVersion() {
        // A file is queued when the server lists it and the local file does not, or when the two
        // md5 values differ. Files that exist only locally are ignored. Sizes are summed in the
        // same unit as the version files, which the display treats as KB.
        lsNeedDownloadFiles.Clear();
        foreach (KeyValuePair<string, FileAttribute> kvp in dicServerVersion) {
            string k = kvp.Key;
            string v = kvp.Value.md5Value;
            if (!dicLocalVersion.ContainsKey(k)) {
                lsNeedDownloadFiles.Add(k);
                allFileSize += kvp.Value.size;
            } else {
                FileAttribute fa;
                dicLocalVersion.TryGetValue(k, out fa);
                if (!v.Equals(fa.md5Value)) {
                    //服务器有最新的版本文件 需要更新
                    lsNeedDownloadFiles.Add(k);
                    allFileSize += kvp.Value.size;
                }
            }
        }
        if (lsNeedDownloadFiles.Count>0) {
            string allsizestr = string.Empty;
            // Totals above 105 are shown divided by 1024 with two decimals, e.g. 2048 shows as
            // "【2.00】M"; otherwise the raw number is shown with KB.
            if (allFileSize > 105f) {
                float size = (allFileSize/1024f);
                allsizestr = "【" + size.ToString("f2") + "】M";
            } else {
                allsizestr = "【" + allFileSize + "】KB";
            }
            string tipStr = "本次需要更新" + lsNeedDownloadFiles.Count + "个资源,其大小为" + allsizestr + "\n\n如果你觉得资源较大,请在wifi模式下更新";
            TFTipPanelManager.GetInstance().OpenTipPanel(TFTipPanelManager.TipType.OneButton, string.Empty, tipStr, DownLoadAssets);
            // The progress bar prefab is loaded here so that CreateDownloadProgressBar can
            // instantiate it once the player confirms.
            pfbDownloadProgressBar =  TFGameTool.LoadUIObject("DownloadProgressBar");
        }else {
            //没有一个文件需要更新
            TFServerAreaManager.GetInstance().InitAllServerArea();
        }
        
    }


    /// <summary>
    /// 开始下载资源
    /// </summary>
    void DownLoadAssets() {
        //显示进度条
        CreateDownloadProgressBar();
        //如果已经下载了所有的文件
        if (lsNeedDownloadFiles.Count == 0) {
            // Version.txt is rewritten only after every queued file has been saved. If the app
            // stops mid-download, the old hashes remain and the next launch queues the changed
            // files again.
            UpdateLocalVersionFile();
            //资源文件加载完成 初始化其他数据
            TFServerAreaManager.GetInstance().InitAllServerArea();
            Destroy(DownloadProgressBar);
            Debug.Log("下载完毕");
            return;
        }
        //将要下载的文件名
        string filename = lsNeedDownloadFiles[0];
        //要下载的文件路径
        string downloadfilepath = serverResPath + filename;
        // Files are downloaded one at a time. The head of the list is removed before the request,
        // and the callback calls DownLoadAssets again for the next file until the list is empty.
        lsNeedDownloadFiles.RemoveAt(0);

        StartCoroutine(Download(downloadfilepath, (WWW download) => {
            //文件下载的大小
            int kb = download.bytes.Length / 1024;
            downloadSize += kb;
            //替换本地文件
            ReplaceLocalVersionFileItem(filename, download.bytes);
            //下载剩余未加载的文件
            DownLoadAssets();
        }));
    }

    /// <summary>
    /// 加载下载进度条
    /// </summary>
    void CreateDownloadProgressBar() {

        // The bar is created only once, even though DownLoadAssets calls this before every file.
        if (null == DownloadProgressBar) {
            DownloadProgressBar = TFGameTool.InstantiateUIObject(pfbDownloadProgressBar);
            percentSlider = DownloadProgressBar.transform.Find("ProgressBar").GetComponent<UISlider>();
            percentLabel = DownloadProgressBar.transform.Find("perLabel").GetComponent<UILabel>();

            //添加打印特效
            tipLabel = DownloadProgressBar.transform.Find("Label1").gameObject;
            StartCoroutine(AddTipEffect());
        }
    }

    /// <summary>
    /// 为资源更新tip文字添加打印特效
    /// </summary>
    /// <returns></returns>
    IEnumerator AddTipEffect() {

        // Every 2.5 seconds the TypewriterEffect is removed and added again, so the tip text
        // replays its typing effect until the bar object is destroyed.
        while (true) {
            TypewriterEffect weffect = tipLabel.GetComponent<TypewriterEffect>();
            if (weffect) {
                Destroy(weffect);
            }
            //添加打印特效
            weffect = tipLabel.AddComponent<TypewriterEffect>();

            yield return new WaitForSeconds(2.5f);
        }
    }


    //百分比更改进度条
    void Update() {
        // With a lerp factor of 1, curSizeValue becomes downloadSize. The percentage is downloaded
        // KB divided by total KB, e.g. 512 of 2048 shows "25.00%".
        if (lsNeedDownloadFiles.Count > 0 && null != DownloadProgressBar) {
            //增加插值
            curSizeValue = Mathf.Lerp(curSizeValue, downloadSize, 1.0f);

            float percent = curSizeValue / allFileSize;

            percentSlider.value = percent;
            percentLabel.text = ((percent * 100).ToString("f2")) + "%";
        }
    }

    //更新本地版本文件
    void UpdateLocalVersionFile() {
        // The server dictionary becomes the new local version, in the same "path|md5|size;" form
        // that ParseVersionFile reads.
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, FileAttribute> kvp in dicServerVersion) {
            string k = kvp.Key;
            sb.Append(k).Append("|").Append(kvp.Value.md5Value).Append("|").Append(kvp.Value.size).Append(";").Append("\n");
        }

        // 保存文件会把s覆盖
        FileStream fs = new FileStream(localResPath + "Version.txt", FileMode.Create);
        byte[] buffer = System.Text.Encoding.UTF8.GetBytes(sb.ToString());
        fs.Write(buffer, 0, buffer.Length);
        fs.Flush();
        fs.Close();
        // Clearing the instance and destroying this object means the next Instance() call finds or
        // creates a fresh manager with empty state.
        instance = null;
        Destroy(gameObject);
    }


    /// <summary>
    /// filename is a path relative to the resource root, e.g. "ui/main.ab" is saved under
    /// ExternalRes/ui. The directory is created if needed, and FileMode.Create overwrites any older
    /// copy.
    /// </summary>
    void ReplaceLocalVersionFileItem(string filename, byte[] data) {
        string filefullpath = localResPath + filename;
        string dir = filefullpath.Substring(0, filefullpath.LastIndexOf("/"));
        DirectoryInfo dirinfo = new DirectoryInfo(dir);
        FileInfo fileinfo = new FileInfo(filefullpath);
        if (!dirinfo.Exists) {
            dirinfo.Create();
        }

        FileStream fs = new FileStream(fileinfo.FullName, FileMode.Create);
        fs.Write(data, 0, data.Length);
        fs.Flush();
        fs.Close();
    }

}

/// <summary>
/// A serializable holder for four texture lists, so Unity can show and save them as one field in
/// the inspector.
/// </summary>
[System.Serializable]
public class TowerTexture {
    public List<Texture> lsTower = new List<Texture>();
    public List<Texture> lsTman = new List<Texture>();
    public List<Texture> lsWeapon = new List<Texture>();
    public List<Texture> lsAwaitman = new List<Texture>();
}
