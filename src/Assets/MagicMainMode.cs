/*
 * Runs a menu window whose entries are the UIEventTrigger children found at start. Every trigger
 * gets FixedBtnMessage, which sends the arena request for Toggle_Pk or shows a notice otherwise,
 * and the back button returns to the main scene. When maxLevelId is at least 20, entries with a
 * flicker status of 1 show their PromptPoint marker. DeleteModelPrompt removes a marker and clears
 * its status, and BackMainMode drops the main-screen prompt once no status 1 remains. Update swaps
 * a pressed texture onto the entry that a mouse ray hits.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
/**
 * 扩展列表
 * 
 */
public class MagicMainMode : MessageModel {
    public static MagicMainMode Instance;
    private UIEventTrigger[] eventTriggeS;
    public List<Texture> texture_List;
    public GameObject targetWindow;
    /**function**/
    private TWFunctionClass functionClass;
    RaycastHit hit;
    Ray ray;
    /**Data**/
    Transform mouseModel;
    List<FlickerList> flickList;
    static Dictionary<string, int> jz;

    void Awake() {
        // Instance is set on wake so other code can reach this window, and BackMainMode clears it
        // before the window closes.
        Instance = this;
    }
    void Start() {
        hit = new RaycastHit();
        flickList = new List<FlickerList>();
        functionClass = new TWFunctionClass();
        targetWindow = transform.Find("TargetWindow").gameObject;
        // The triggers found here also serve as the lookup table, matched by object name, for
        // ModelPanel and for the ray hits in Update.
        eventTriggeS = this.gameObject.GetComponentsInChildren<UIEventTrigger>();
        if (eventTriggeS != null) {
            for (int i = 0; i < eventTriggeS.Length; i++) {
                TWFunctionClass.RegisteredBtnEvent(eventTriggeS[i].transform, string.Empty, FixedBtnMessage, ButtonType.UIEventTrigger);
            }
        }
        TWFunctionClass.RegisteredBtnEvent(transform, "TargetWindow/BtnBottonRight/ButtonBack", BackMainMode, ButtonType.UIButton);
        //遍历判断是否有闪烁
        if (TFGameManager.instance.maxLevelId >= 20) {
            // flickList now refers to the list held by PKDataManage rather than a copy, so status
            // changes made in DeleteModelPrompt show through that list; below level 20 it stays
            // the empty list created above.
            flickList = PKDataManage.Instance.m_MagicFlicker_List;
            for (int i = 0; i < flickList.Count; i++) {
                if (flickList[i].status == 1) {
                    Transform trent = ModelPanel(ModelStr(flickList[i].type));
                    if (trent != null) {
                        Transform promptPoint = trent.Find("PromptPoint");
                        if (promptPoint != null) {
                            promptPoint.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
    }
    /**
     * 返回主界面
     */
    private void BackMainMode() {
        bool b = true;
        // The main-screen prompt is removed only when no entry still has status 1.
        for (int i = 0; i < flickList.Count; i++) {
            if (flickList[i].status == 1) {
                b = false;
                break;
            }
        }
        if (b) {
            MainUpdateOpenModel.Instance.DeleteMagicPrompt();
        }
        MainSceneOperation.Instance.SetMainElement(true);
        Instance = null;
        CloseWindow(gameObject);
    }
    /**
     * 删除小红点
     */
    public void DeleteModelPrompt(int number) {
        Transform trent = ModelPanel(ModelStr(number));
        if (trent != null) {
            Transform promptPoint = trent.Find("PromptPoint");
            if (promptPoint != null) {
                Destroy(promptPoint.gameObject);
            }
        }
        for (int i = 0; i < flickList.Count; i++) {
            if (flickList[i].type == number) {
                flickList[i].status = 0;
                break;
            }
        }

    }
    /**
     * 根据type得到名字
     */
    public string ModelStr(int number) {
        // Only type 1 maps to an entry name, Toggle_Pk.
        string str = string.Empty;
        switch (number) {
            case 1:
                str = "Toggle_Pk";
                break;
            default:
                break;
        }
        return str;
    }
    /**
     * 根据类型得到
     */
    public Transform ModelPanel(string modelName) {
        for (int i = 0; i < eventTriggeS.Length; i++) {
            if (modelName == eventTriggeS[i].name) {
                return eventTriggeS[i].transform;
            }
        }
        return null;
    }
    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            ray = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
            // A mouse-down ray that hits an object named like one of the triggers is remembered,
            // so the matching mouse-up can clear that object's Checkmark texture.
            if (Physics.Raycast(ray, out hit)) {
                for (int i = 0; i < eventTriggeS.Length; i++) {
                    if (eventTriggeS[i].name == hit.transform.name) {
                        mouseModel = hit.transform;
                        ExcahngeMagicTexture();
                        break;
                    }
                }
            }
        }
        else if (Input.GetMouseButtonUp(0)) {
            if (mouseModel != null) {
                functionClass.PathChangeTexture(mouseModel.gameObject, null, "Checkmark");
                mouseModel = null;
            }
        }
    }
    private void ExcahngeMagicTexture() {
        Transform trent = mouseModel.Find("Background");
        if (trent == null) {
            return;
        }
        UITexture uitexture = trent.gameObject.GetComponent<UITexture>();
        if (uitexture == null) {
            return;
        }
        for (int i = 0; i < texture_List.Count; i++) {
            // The pressed texture is the one named after the background texture plus 1, so a
            // background named arena pairs with arena1; with no match nothing changes.
            if (uitexture.mainTexture.name + "1"== texture_List[i].name) {
                functionClass.PathChangeTexture(mouseModel.gameObject, texture_List[i], "Checkmark");
                break;
            }
        }
    }
    
    /*
     *错误说明并没有这个窗口 
     */
    public void FixedBtnMessage() {
        UIEventTrigger obj = UIEventTrigger.current;
        switch (obj.name) {
            case "Toggle_Pk":
                // ArenaType 0, meaning maxLevelId below 19, blocks entry with a notice; any higher
                // tier sends the enter request.
                if (ArenaType() == 0) {
                    WarnWordsMessage("通关“波拉”后开放");
                }
                else {
                    RequestMessage("jingjichang", "enter", RequestMessageType.OPENPKFIGHT);
                }      
                break;
            default:
                WarnWordsMessage("即将开放！");
                break;
        }
    }
    /****
     *竞技场开放等级
    ****/
    public int ArenaType() {
        int t_type = 0;
        // Tiers rise at maxLevelId 19, 199 and 299, so 150 gives 1, 250 gives 2 and 300 gives 3.
        if (TFGameManager.instance.maxLevelId >= 299) {
            t_type = 3;
        } else if (TFGameManager.instance.maxLevelId >= 199) {
            t_type = 2;
        } else if (TFGameManager.instance.maxLevelId >= 19) {
            t_type = 1;
        }
        return t_type;
    }
   
    /***
     * 打开竞技场 
     * *****/
    public void OpenWindowPK() {
        targetWindow.SetActive(true);
        RequestMessage("jingjichang", "enter", RequestMessageType.OPENPKFIGHT);
    }
    /**
    **封装请求方法
    **/
    public void RequestMessage(string model, string type, RequestMessageType msgtype) {
        string url = TFJSONDataType.GetInstance.RequestPath(model + "/operator.do;", "?type=" + type);
        Dictionary<string, string> req = new Dictionary<string, string>();
        req.Add("type", type);
        StartCoroutine(WWWHeadquartersMsg(req, url, msgtype));
    }
   
    /*
    ** 打开竞技场界面 
    */
    public void ReceieveOpenManor(LitJson.JsonData json) {
        GameObject trObj = WindowElementFunction.OpenManorModel("XX_UI/PKModel/PKFight_ui", "PKFight_ui");
        PKFightOperation operation = trObj.GetComponent<PKFightOperation>();
        // The whole enter reply is passed to InitData on the new window.
        operation.InitData(json);
        trObj = null;
    }
    public override void HandOutMesssage(LitJson.JsonData json, RequestMessageType mesgtype) {
        base.HandOutMesssage(json, mesgtype);
        // Buy-prop replies go to the main scene before the result check, so they are forwarded
        // whatever their result.
        if (mesgtype == RequestMessageType.BUY_PROP) {
            MainSceneOperation.Instance.ReceieveBuyProp(json);
            return;
        }
        string result = json["result"].ToString();
        if (result == "1") {
            switch (mesgtype) {
                case RequestMessageType.OPENPKFIGHT:
                    ReceieveOpenManor(json);
                    break;
               
                default:
                    break;
            }
        }
    }
}
