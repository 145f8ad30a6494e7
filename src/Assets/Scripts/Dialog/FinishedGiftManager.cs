/*
 * Runs a paged reward dialog in which reward entries start hidden and are shown only for the
 * rewards passed to Show, whose handlers also go into the shared RewardEventDialog list. Start
 * works out the page count from DrawPageFunction's page data. FixedBtnMessage slides the clip
 * panel one page per arrow click. Update, shortly after a mouse release, reads the panel position
 * to enable or disable the left and right arrows at either end.
 */
using System.Collections.Generic;
using UnityEngine;

public class SignInDialogOperation : MonoBehaviour
{
    public static SignInDialogOperation Instance;
    TWFunctionClass functionClass;
    private ActionRewardEvent[] action;
    private int totalPage;
    private Transform clipPanel;
    private UIPanel clipTarget;
    private bool isMouseUp = false;
    private Transform circleParent;
    private float timee;
    private GameObject right;
    private GameObject left;
    void Awake()
    {
        Instance = this;
        // Entries stay hidden until ShowBtn matches one by GameObject name.
        action = transform.GetComponentsInChildren<ActionRewardEvent>();
        for (int i = 0; i < action.Length; i++) {
            action[i].gameObject.SetActive(false);
        }
        functionClass = new TWFunctionClass();     
    }

    void Start()
    {
        int totalGift = DrawPageFunction.pageData.totalCount;
        int pageGiftCount = DrawPageFunction.pageData.pageLine;
        if (pageGiftCount != 0) {
            // Rounds the page count up, so 7 gifts at 3 per page gives 7/3+1 = 3 pages; with
            // pageLine 0, totalPage stays 0 and clipPanel is never looked up.
            if (totalGift % pageGiftCount != 0)
                totalPage = totalGift / pageGiftCount + 1;
            else
                totalPage = totalGift / pageGiftCount;

            clipPanel = transform.Find("Panelparent/Panel/ClipPanel");
            clipTarget = clipPanel.gameObject.GetComponent<UIPanel>(); 
        }
        
        right = transform.Find("ButtonRight").gameObject;
        left = transform.Find("ButtoncLeft").gameObject;
        // The dialog opens on the first page, so left is disabled, and right is disabled as well
        // when there is only one page.
        SetBoxCollider(left, false, "right1");
        if (totalPage < 2)
            SetBoxCollider(right, false, "right1");
    }

    void Update()
    {
        if (Input.GetMouseButtonUp(0)) {
            isMouseUp = true;
            timee = Time.time;
        }

        // Waits 0.1 s after the release so a panel move triggered by the click is read after it
        // happens.
        if (totalPage > 1 && isMouseUp && Time.time - timee >= 0.1f) {
            // Turns the panel offset into a page index, so x = -1008 gives -2.016, rounded to -2,
            // which is the last page when totalPage is 3.
            int index = Mathf.RoundToInt(clipPanel.localPosition.x / 500);

            if (index == 0) {
                SetBoxCollider(left, false, "right1");
                SetBoxCollider(right, true, "right");
            } else if (Mathf.Abs(index) + 1 == totalPage) {
                SetBoxCollider(left, true, "right");
                SetBoxCollider(right, false, "right1");
            } else {
                SetBoxCollider(left, true, "right");
                SetBoxCollider(right, true, "right");
            }
            isMouseUp = false;
            timee = Time.time;
        }
    }

    /// <summary>
    /// Swaps the button's normal and background sprite together with enabling its collider, so
    /// "right1" marks a disabled arrow and "right" an active one.
    /// </summary>
    public void SetBoxCollider(GameObject obj, bool isresult, string sprname)
    {
        if (obj == null)
            return;
        UIButton btn = obj.GetComponent<UIButton>();
        btn.normalSprite = sprname;
        functionClass.PathChangeSprite(obj.transform, "Background", sprname);
        BoxCollider bxc = btn.GetComponent<BoxCollider>();
        bxc.enabled = isresult;
    }

    public void Show(Dictionary<FunctionReward, BtnRewardEventHandel> btnevent)
    {
        ClearList();
        foreach (KeyValuePair<FunctionReward, BtnRewardEventHandel> pair in btnevent) {
            // Dictionary Add throws on a duplicate key, so the ClearList call above is what lets
            // Show be called again.
            RewardEventDialog.m_ButtonEvent_List.Add(pair.Key, pair.Value);
            ShowBtn(pair.Key);	
        }
    }

    public void ClearList()
    {
        if (RewardEventDialog.m_ButtonEvent_List != null)
            RewardEventDialog.m_ButtonEvent_List.Clear();
    }


    public void FixedBtnMessage()
    {
        UIButton btn = UIButton.current;
        switch (btn.name) {
            case "CloseBtn":
                {
                    StartCoroutine(WindowElementFunction.WaitCloseSamllWindow(this.gameObject));
                    return;
                }
            case "ButtoncLeft":
                {
                    if (clipPanel.localPosition.x < 0)
                        clipPanel.localPosition += new Vector3(504, 0, 0);
                    break;
                }
            case "ButtonRight":
                {
                    // With 3 pages the panel stops at -(3-1)*504 = -1008.
                    if (clipPanel.localPosition.x > -(totalPage - 1) * 504)
                        clipPanel.localPosition -= new Vector3(504, 0, 0);
                    break;
                }
        }
        // Sets the clip offset to the opposite of the panel's x, so moving the panel changes which
        // page shows inside the clip window.
        clipTarget.clipOffset = new Vector2(-clipPanel.localPosition.x, clipTarget.clipOffset.y);
    }

    public void ShowBtn(FunctionReward btn) {
        for (int i = 0; i < action.Length; i++) {
           // Matches on the enum value's name, so an entry shows only when its GameObject is named
           // exactly like it.
           if(action[i].name == btn.ToString())
               action[i].gameObject.SetActive(true);
        }     
    }
}
