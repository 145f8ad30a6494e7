/*
 * Builds a server-picker panel from the server list held by TFServerAreaManager, in three columns:
 * group toggles for each block of ten servers, the server buttons of the chosen group, and
 * recently used servers. Start counts the servers and loads the prefabs, then builds the groups
 * and the recent list. Turning on a group toggle rebuilds the middle column through
 * CreateGroupAreaButton, and each server button comes from CreateAreaModel. Server ids are 1-based
 * in PlayerPrefs "serverid" and in lsLastServer, but 0-based as list indexes and in the "Area"
 * object names. SureServerIp converts back when it saves the choice.
 */
using UnityEngine;

public class TFSelectAreaPanel : TFDestroySelf
{
    public Transform AreaParent1;
    public Transform AreaParent2;
    public Transform AreaParent3;

    private GameObject pfbItemArea1;
    private GameObject pfbItemArea2;

    private UIPanel clipPanel2;
    private Vector3 clip2Pos;

    private int areaCount;
    private int pageCount;
	
    void Start () {
        areaCount = TFServerAreaManager.GetInstance().lsAllServer.Count;
        // Ten servers per group, rounding up, so 23 servers give 3 groups.
        pageCount = Mathf.CeilToInt(areaCount / 10f);
        pfbItemArea1 = TFGameTool.LoadUIObject("ItemArea1");
        pfbItemArea2 = TFGameTool.LoadUIObject("ItemArea2");
        clipPanel2 = AreaParent2.parent.GetComponent<UIPanel>();
        // Saved so each group switch can move the clipped list back to its starting scroll
        // position.
        clip2Pos = clipPanel2.transform.localPosition;

        CreateGroupArea ();
        CreateLastArea();
    }

    void CreateGroupArea() {
        // Gives the 0-based group of the saved server: id 15 gives (15-1)/10 = 1.
        int serverArea = (PlayerPrefs.GetInt("serverid") - 1) / 10;

        for (int i = 0; i < pageCount; i++) {
            GameObject objArea = TFGameTool.InstantiateUIObject(pfbItemArea1, AreaParent1,
                                                                new Vector3(0, - (pageCount - i - 1) * 60, 0));
            // ClickViewGroupArea reads the group index back from this name after its 9-character
            // prefix.
            objArea.name = "AreaGroup" + i;
            UILabel text = objArea.GetComponentInChildren<UILabel>();
            int areaBegin = i * 10 + 1;
            int areaEnd = (i + 1) * 10;
            string FirstArea = AreaString(areaBegin);
            string LastArea = AreaString(areaEnd);
            text.text = FirstArea + "区 - " + LastArea + "区";

            // Only the last group can be partial: 23 servers leave 3, and an exact multiple of ten
            // leaves 0, which means a full group of 10.
            int count = areaCount % 10;
            count = count == 0 ? 10 : count;
            CreateGroupAreaButton(count, pageCount - 1);

            UIToggle toggle = objArea.GetComponent<UIToggle>();
            EventDelegate.Add(toggle.onChange, ClickViewGroupArea);
            if (pageCount > 6) {
                objArea.AddComponent<UIDragScrollView>();
            }

            if (i == serverArea) {
                objArea.GetComponent<UIToggle>().value = true;
            }
        }
    }

    void ClickViewGroupArea() {
        UIToggle toggle = UIToggle.current;
        if (toggle.value) {
            // Substring(9) skips "AreaGroup", leaving the index set in CreateGroupArea.
            int line = int.Parse(toggle.name.Substring(9));
            clipPanel2.transform.localPosition = clip2Pos;
            clipPanel2.clipOffset = Vector2.zero;
            int count = line == pageCount - 1 ? areaCount % 10 : 10 ;
            count = count == 0 ? 10 : count;
            CreateGroupAreaButton(count, line);
        }
    }

    void CreateGroupAreaButton(int count, int line) {
        for (int i = 0; i < AreaParent2.childCount; i++) {
            // Destroy is deferred to the end of the frame, so childCount stays fixed while this
            // loop runs.
            Destroy(AreaParent2.GetChild(i).gameObject);
        }

        for (int i = 0; i < count; i++) {
            // The 0-based index into lsAllServer: group 2, slot 0 gives 20.
            int areaId = line * 10 + i;
            Vector3 pos = new Vector3(0, - (count - i - 1) * 60, 0);
            GameObject objArea = CreateAreaModel(areaId, AreaParent2, pos);
            if (count > 4) {
                objArea.AddComponent<UIDragScrollView>();
            }
        }
    }

    string AreaString(int id) {
        string areaId = string.Empty;
        if (id < 10) {
            // Pads to three digits: 7 becomes "007", 42 becomes "042", and 123 stays as is.
            areaId = "00" + id;
        } else if (id >= 10 && id < 100) {
            areaId = "0" + id;
        } else {
            areaId = id.ToString();
        }
        return areaId;
    }

    GameObject CreateAreaModel(int id, Transform parent, Vector3 pos) {
        GameObject objArea = TFGameTool.InstantiateUIObject(pfbItemArea2, parent, pos);
        objArea.name = "Area" + id;
        UILabel text = objArea.GetComponentInChildren<UILabel>();
        // The label shows the 1-based number, so index 0 reads "001区".
        string areaId = AreaString(id + 1) + "区 ";
        string areaName = TFServerAreaManager.GetInstance().lsAllServer[id].name;

        string areaStatu = string.Empty;
        // Status "1" marks a new server, "2" a full one and "3" maintenance. Any other value keeps
        // the prefab's colour and adds no suffix.
        if (TFServerAreaManager.GetInstance().lsAllServer[id].status == "1") {
            areaStatu = "  新区";
            text.color = Color.green;
        } else if (TFServerAreaManager.GetInstance().lsAllServer[id].status == "2") {
            areaStatu = "  爆满";
            text.color = Color.yellow;
        } else if (TFServerAreaManager.GetInstance().lsAllServer[id].status == "3") {
            areaStatu = "  维护";
            text.color = Color.red;
        }
        text.text = areaId + areaName + areaStatu;
        UIButton btn = objArea.GetComponent<UIButton>();
        EventDelegate.Add(btn.onClick, SureServerIp);

        // The saved id is 1-based, so it is compared with id + 1.
        if (PlayerPrefs.GetInt("serverid") == (id + 1)) {
            objArea.GetComponent<UIToggle>().value = true;
        }
        return objArea;
    }

    void CreateLastArea() {
        for (int i = 0, count = TFServerAreaManager.GetInstance().lsLastServer.Count; i < count; i++) {
            Vector3 pos = new Vector3(0, - (count - i - 1) * 60, 0);
            // Entries here are 1-based ids. Values of zero or below are skipped, but they still
            // take up their position slot.
            int areaId = TFServerAreaManager.GetInstance().lsLastServer[i];
            if (areaId > 0) {
                GameObject objArea = CreateAreaModel(areaId - 1, AreaParent3, pos);
                if (count > 2) {
                    objArea.AddComponent<UIDragScrollView>();
                }
            }
        }
    }

    void SureServerIp() {
        UIButton btn = UIButton.current;
        // Substring(4) drops "Area" to get the 0-based index, and adding 1 stores it in the
        // 1-based form used by "serverid".
        int id = int.Parse(btn.name.Substring(4)) + 1;
        PlayerPrefs.SetInt("serverid", id);
        TFWelcomePanel.instance.SetServerAreaLabel();
        Destroy(gameObject);
    }
}
