/*
 * Fills and rearranges paged NGUI item grids, and opens shared dialog, warning, pay and evolution
 * windows. Fill methods walk a flat list over a Panel/ClipPanel/Gird/Page_N/item_M hierarchy:
 * every pagecount entries they move to the next page and restart the slot counter.
 * SetSingleItemElement renames each filled UITexture away from "Texture", and it writes level and
 * quality into child names that later sorting code parses back. The sort and shift methods swap
 * positions, list slots and names together, so "item_N" names stay in slot order and only the
 * content moves. Dialogs reuse static targets on TWFunctionClass, so each new one destroys the
 * last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using LitJson;
using System.Linq;

public class WindowElementFunction
{
    /// <summary>
    /// Card-back texture cached by NoHeroBoxColliderFase. It is loaded from Resources on first use
    /// and reused after that.
    /// </summary>
    static Texture texture;

    public WindowElementFunction()
    {

    }

    /// <summary>
    /// One shared helper instance used by every instance and static method for sprite, label,
    /// texture and window work.
    /// </summary>
    static TWFunctionClass function = new TWFunctionClass();
    /// <summary>
    /// Places the elements in order across pages of pagegridecount slots. For example, with 6 per
    /// page, index 13 goes to Page_2/item_1. A pagegridecount of zero throws on the modulo, and a
    /// missing page or slot throws on the next Find.
    /// </summary>
    public void SetItemElement(List<FillChildElement> childelement_list, Transform pageparent, TextureType type,
                                      EventDelegate.Callback btnEvent, int pagegridecount)
    {
        // The argument is the window root, and the page containers sit under this fixed path.
        pageparent = pageparent.Find("Panel/ClipPanel/Gird");

        Transform childitem = null;
        Transform item_panel_parent = null;
        int item_panel_count = 0;
        for (int i = 0; i < childelement_list.Count; i++)
        {
            // At the first index of each page, switch to that page's container and restart slot
            // numbering from zero.
            if (i % pagegridecount == 0)
            {
                item_panel_parent = pageparent.Find("Page_" + (i / pagegridecount));
                item_panel_count = 0;
            }
            childitem = item_panel_parent.Find("item_" + item_panel_count);
            this.SetSingleItemElement(childelement_list[i], childitem, type, btnEvent);
            item_panel_count++;
        }
    }

    /// <summary>
    /// Writes one element into a slot: background, name, icon, flags, level, count, corner sprite
    /// and click handler. It does nothing when the slot, the element's name or the slot's
    /// Background child is missing.
    /// </summary>
    public void SetSingleItemElement(FillChildElement childelement, Transform root, TextureType type,
                                     EventDelegate.Callback btnEvent)
    {
        if (root == null || childelement.elementName == null)
        {
            return;
        }

        Transform grid_bg = root.Find("Background");
        if (grid_bg == null)
        {
            return;
        }

        //更改背景底框
        function.ChangeSprite(grid_bg, childelement.bgFrame);

        //显示名字底框以及名字
        function.FillItemElementColor(root.gameObject, "Bottom_name", childelement.colorId, childelement.elementName.ToString());

        Transform gridchild_texture = null;
        // Prefers any UITexture under the slot and falls back to a child named "Texture". A slot
        // with neither gets no icon but is still filled otherwise.
        UITexture uitexture = root.gameObject.GetComponentInChildren<UITexture>();
        if (uitexture != null)
        {
            gridchild_texture = uitexture.transform;
        }
        if (gridchild_texture == null)
        {
            gridchild_texture = root.Find("Texture");
        }
        if (gridchild_texture != null)
        {
            //更改物品图标
            if(gridchild_texture != null)
            {
                // Renaming the texture to the server id marks the slot as filled. DeleteGrid,
                // UpdateItem and UpdateBackPackItem treat the name "Texture" as empty and restore
                // it when clearing.
                gridchild_texture.name = childelement.serverId.ToString();
            }
            // Prop types 51 and 61 always load from the hero-head set, whatever texture type the
            // caller passed.
            if(childelement.propType == 51 || childelement.propType == 61)
            {
                type = TextureType.HeroHead;
            }
            LoadTexture.GetInsatnce.FindBundleTexture(childelement.iconId, type, gridchild_texture);

        }

        //显示出战标志
        Transform outbound = root.Find("Checkmark");
        if (outbound != null)
        {
            // The checkmark is hidden first, so a reused slot loses an earlier element's flag. It
            // only gets the "chuzhan" sprite and fixed offset when this element is outbound.
            outbound.gameObject.SetActive(false);
            if (childelement.isOutbound)
            {
                function.ChangeSprite(outbound, "chuzhan");
                outbound.localPosition = new Vector3(-58, -10, 0);
            }
        }
       

        //是否显示等级
        if (childelement.elementLevel > 0)
        {
            // The level label is written only for levels above zero, so a level-0 element leaves
            // any earlier text in place.
            function.PathChangeLabelText(root, "Bottom_Level", "LV:" + childelement.elementLevel);
        }

        // The count goes in the top-left label only when it is positive and the current page data
        // does not set isNumber.
        if (childelement.elementNumber > 0 && !DrawPageFunction.pageData.isNumber)
        {
            function.PathChangeLabelText(root, "TopLeft_Number", childelement.elementNumber.ToString());
        }

        if (childelement.topLeft != null)
        {
            function.PathChangeSprite(root, "TopLeft_Sprite", childelement.topLeft);
        }

        //是否显示已经上阵
        if (childelement.isPrepared)
        {
            // A prepared element needs a "Selected" child. Without one, pre is null and the next
            // calls throw.
            Transform pre = root.Find("Selected");
            function.ChangeSprite(pre, "shen");
            pre.localPosition = new Vector3(35, 35, 0);
        }

        // The slot must carry a UIEventTrigger, since its onClick list gets btnEvent directly.
        UIEventTrigger eventTrigger = root.GetComponent<UIEventTrigger>();
        EventDelegate.Add(eventTrigger.onClick, btnEvent);
    }

    /// <summary>
    /// Checks slot item_0 of page number. If any UITexture there still has the empty-slot name
    /// "Texture", it destroys the page's parent (the whole Gird container with all pages) and
    /// returns true. Otherwise, including when the page does not exist, it returns false.
    /// </summary>
    public bool DeleteGrid(Transform target,int number)
    {
        Transform gridchild = target.Find("Panel/ClipPanel/Gird/Page_" + number);
        if (gridchild != null)
        {
            // Only the first slot is checked. An empty first slot is taken to mean the page holds
            // nothing.
            Transform childitem = gridchild.Find("item_" + 0);

            UITexture[] uitexture = childitem.GetComponentsInChildren<UITexture>();
            for (int i = 0; i < uitexture.Length; i++)
            {
                if (uitexture[i].name == "Texture")
                {
                    GameObject.Destroy(gridchild.parent.gameObject);
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Instantiates the "Panelparent" prefab and gives the outer panel depth and the inner
    /// PagesPanel depth + 1, so the pages draw above it. The inner panel is clipped to panelsize,
    /// centred at its origin. It then positions the grid and lays out the "itemnull" template slot
    /// around the given background sprite.
    /// </summary>
    public Transform PanelParentAlignment(Transform parent,string backname,int depth,
                                               Vector3 grideposition,Vector2 panelsize,Vector3 vect3)
    {
        Transform root = function.AddWindowObj(parent, "Panelparent", vect3, "Panelparent").transform;

        UIPanel panel = root.GetComponent<UIPanel>();
        panel.depth = depth;

        panel = root.transform.Find("PagesPanel").GetComponent<UIPanel>();
        panel.depth = depth + 1;
        panel.baseClipRegion = new Vector4(0, 0, panelsize.x, panelsize.y);

        Transform grid = root.Find("PagesPanel/OnChild/Page_/Grid");

        grid.localPosition = grideposition;
        grid = grid.transform.Find("itemnull");
        this.SetElementAlignmentItem(grid, backname);

        return root;
    }

    /// <summary>
    /// Instantiates the shared PagePanel prefab under parent, with the clipping panel one depth
    /// above the outer panel. The Debug.Log calls only trace the parent and the new root.
    /// </summary>
    public Transform PageParentAlignment(Transform parent, int depth, Vector3 vect3)
    {
        Debug.Log(parent);
        Transform root = function.AddWindowObj(parent, "XX_UI/Public_ui/PagePanel", vect3, "Panelparent").transform;
        Debug.Log(root);
        UIPanel panel = root.GetComponent<UIPanel>();
        panel.depth = depth;

        panel = root.transform.Find("Panel/ClipPanel").GetComponent<UIPanel>();
        panel.depth = depth + 1;
        return root;
    }

    /// <summary>
    /// Sizes a slot to its background sprite and places its labels relative to that size. For a
    /// 100x80 sprite, the collider becomes 100x80x1, Bottom_name goes to (0,-45), Bottom_Level to
    /// (40,-25), TopLeft_Number to (-30,30), Top_LabelTime to (0,45) and TopLeft_Sprite to
    /// (-45,30). All five children must exist, or Find returns null and the position write throws.
    /// </summary>
    public void SetElementAlignmentItem(Transform root, string spritename)
    {
        Transform root_child = root.Find("Background");
        UISprite sprite = root_child.GetComponent<UISprite>();
        sprite.spriteName = spritename;
        // MakePixelPerfect resizes the sprite to its atlas size, so the width and height read next
        // come from the new sprite and not from the prefab.
        sprite.MakePixelPerfect();

        float width = sprite.width;
        float height = sprite.height;

        BoxCollider collider = root.GetComponent<BoxCollider>();
        collider.size = new Vector3(width, height, 1);

        root_child = root.Find("Bottom_name");
        root_child.localPosition = new Vector3(0, -(height / 2 + 5), 0);

        root_child = root.Find("Bottom_Level");
        root_child.localPosition = new Vector3(width / 2 - 10, -height / 2 + 15, 0);

        root_child = root.Find("TopLeft_Number");
        root_child.localPosition = new Vector3(-width / 2 + 20, height / 2 - 10, 0);

        root_child = root.Find("Top_LabelTime");
        root_child.localPosition = new Vector3(0, (height / 2 + 5), 0);

        root_child = root.Find("TopLeft_Sprite");
        root_child.localPosition = new Vector3(-(width / 2 - 5), height / 2 - 10, 0);
    }

    /// <summary>
    /// Empties one slot. It clears the icon texture, hides every child except Background and the
    /// texture child, and resets the background to bgname. With no UITexture, every child except
    /// Background is hidden.
    /// </summary>
    public void ReductionGride(Transform root,string bgname)
    {
        UITexture texture = root.GetComponentInChildren<UITexture>();
        if (texture != null)
        {
            texture.mainTexture = null;
        }

        for(int i = 0; i < root.childCount;i++)
        {
            // The texture is matched by its current name, which may be a server id after
            // SetSingleItemElement. Comparing names keeps the icon object active either way.
            if (root.GetChild(i).name != "Background" && (texture == null || root.GetChild(i).name != texture.name))
            {
                root.GetChild(i).gameObject.SetActive(false);
            }

            function.PathChangeSprite(root,"Background", bgname);


        }
    }

    /// <summary>
    /// Opens the shared dialog at root's local position under parent and plays the effect on root.
    /// Any dialog already stored in TWFunctionClass.DialogTarget is destroyed first, so this path
    /// keeps at most one open.
    /// </summary>
    public DialogOperation DialogWindow(Transform parent, Transform root)
    {
        if(TWFunctionClass.DialogTarget != null)
        {
            GameObject.Destroy(TWFunctionClass.DialogTarget);
        }
        // The prefab is stored in the shared field only briefly. The next line replaces it with
        // the instance that AddObjReturn returns.
        TWFunctionClass.DialogTarget = Resources.Load("XX_UI/Public_ui/Dialog") as GameObject;
        TWFunctionClass.DialogTarget = function.AddObjReturn(parent, TWFunctionClass.DialogTarget, root.localPosition, "Dialog");
        DialogOperation dialog = TWFunctionClass.DialogTarget.GetComponent<DialogOperation>();
        function.EffectTarget(root);
        return dialog;
    }

    /// <summary>
    /// Same as DialogWindow but without calling EffectTarget on root. SoulDesc opens its dialog
    /// this way.
    /// </summary>
    public DialogOperation NoEffectDialogWindow(Transform parent, Transform root)
    {
        if (TWFunctionClass.DialogTarget != null)
        {
            GameObject.Destroy(TWFunctionClass.DialogTarget);
        }
        TWFunctionClass.DialogTarget = Resources.Load("XX_UI/Public_ui/Dialog") as GameObject;
        TWFunctionClass.DialogTarget = function.AddObjReturn(parent, TWFunctionClass.DialogTarget, root.localPosition, "Dialog");
        DialogOperation dialog = TWFunctionClass.DialogTarget.GetComponent<DialogOperation>();
        return dialog;
    }

    /// <summary>
    /// Behaves like NoEffectDialogWindow, except that the loaded prefab is kept in a local variable
    /// instead of passing through the shared field.
    /// </summary>
    public DialogOperation MainDialogWindow(Transform parent, Transform root)
    {
        if (TWFunctionClass.DialogTarget != null)
        {
            GameObject.Destroy(TWFunctionClass.DialogTarget);
        }
        GameObject targetObj = Resources.Load("XX_UI/Public_ui/Dialog") as GameObject;
        TWFunctionClass.DialogTarget = function.AddObjReturn(parent, targetObj, root.localPosition, "Dialog");
        DialogOperation dialog = TWFunctionClass.DialogTarget.GetComponent<DialogOperation>();
        return dialog;
    }

    /// <summary>
    /// Opens the warning-words popup at vect3. It uses its own shared field, promptDialogTarget, so
    /// it replaces an earlier warning without touching an open dialog.
    /// </summary>
    public DestroyWindow DialogWarnWordsWindow(Transform parent, Vector3 vect3)
    {
        if (TWFunctionClass.promptDialogTarget != null)
        {
            GameObject.Destroy(TWFunctionClass.promptDialogTarget);
        }
        TWFunctionClass.promptDialogTarget = Resources.Load("XX_UI/Public_ui/WarnWords") as GameObject;
        TWFunctionClass.promptDialogTarget = function.AddObjReturn(parent, TWFunctionClass.promptDialogTarget, vect3, "WarnWords");
        DestroyWindow dialog = TWFunctionClass.promptDialogTarget.GetComponent<DestroyWindow>();
        return dialog;
    }

	
    /// <summary>
    /// The x result adds the parent's and root's local x, and y is root's local y minus posty. For
    /// example, parent x 100, root (20,50) and posty 30 give (120,20,0).
    /// </summary>
    public Vector3 DialogPosition(Transform root,float postx,float posty)
    {
        float lopx = root.transform.parent.localPosition.x + root.transform.localPosition.x;
        Vector3 vect = new Vector3(lopx, root.transform.localPosition.y - posty, 0);
        return vect;
    }

    /// <summary>
    /// Inserts a newline after every interval characters. "abcdefg" with 3 gives "abc\ndef\ng", and
    /// "abcdef" gives "abc\ndef" with no trailing newline. An empty string returns empty, and an
    /// interval of zero throws DivideByZeroException on the modulo.
    /// </summary>
    public string DesStrLength(string str,int interval)
    {
        string strss = string.Empty;
        for (int i = 0; i < str.Length; i++)
        {
            if (i % interval == 0)
            {
                // A newline is added only when more characters follow the chunk. The final chunk,
                // full or partial, is appended bare.
                if (str.Length - i > interval)
                {
                    strss += str.Substring(i, interval) + "\n";
                }
                else
                {
                    strss += str.Substring(i, str.Length - i);
                }
            }
        }

        return strss;
    }

    /// <summary>
    /// Clears the unused slots on each page that exists, from index nownumber on the first page
    /// found and from 0 on every later page. Pages are visited at each multiple of count below
    /// totalcount, so totalcount 40 with count 18 visits Page_0, Page_1 and Page_2.
    /// </summary>
    public void UpdateElement(int totalcount,Transform target,int count, int nownumber,string bgname)
    {
        for (int i = 0; i < totalcount; i++)
        {
            if (i % count == 0)
            {
                Transform childpage = target.Find("Panel/ClipPanel/Gird/Page_" + i / count);
                if(childpage != null)
                {
                    UpdateItem(count, nownumber, childpage, bgname,totalcount);
                    // Only the first page found starts part-way. After it, every page is cleared
                    // from slot zero.
                    nownumber = 0;
                }

            }
        }
    }

    /// <summary>
    /// Resets slots number to inum - 1 on one page. A reset drops the icon, restores the "Texture"
    /// name and background, and hides and blanks every other sprite and every label.
    /// </summary>
    public void UpdateItem(int itemnum,int number,Transform target,string bgname,int total)
    {
        int inum = itemnum;

        // For 18-slot pages, the limit becomes total minus 18 times the page index parsed from
        // "Page_N". That is the number of slots that page holds. For example, total 40 on Page_2
        // gives 18 + 36 - 40 = 14, then 18 - 14 = 4, so slots from number up to item_3 are
        // cleared. On earlier pages the limit passes 18 and the extra indexes find no slot and are
        // skipped.
        if (itemnum == 18 && itemnum > number)
        {
            int index = 0;
            if (target.name.Length > 5 && target.name.Substring(0, 5) == "Page_")
            {
                index = int.Parse(target.name.Substring(5, target.name.Length - 5));
            }
            inum = 18 + index * 18 - total;
            inum = itemnum - inum;
        }

        for (int i = number; i < inum; i++)
        {
            Transform childitem = target.Find("item_"+i);

            if(childitem == null)
            {
                continue;
            }

            UITexture uitexture = childitem.GetComponentInChildren<UITexture>();
            if(uitexture == null)
            {
                continue;
            }
            uitexture.mainTexture = null;
            // Putting back the name "Texture" marks the slot as empty again for DeleteGrid and the
            // shift and sort loops.
            uitexture.name = "Texture";
            function.PathChangeSprite(childitem, "Background", bgname);

            UISprite[] uisprite = childitem.GetComponentsInChildren<UISprite>();
            if(uisprite != null)
            {
                for (int j = 0; j < uisprite.Length; j++)
                {
                    if (uisprite[j].name != "Background")
                    {
                        function.ChangeSprite(uisprite[j].transform, null);
                        uisprite[j].gameObject.SetActive(false);
                    }
                }
            }

            UILabel[] label = childitem.GetComponentsInChildren<UILabel>();
            if (label != null)
            {
                for (int j = 0; j < label.Length; j++)
                {
                   function.ChangeLabelText(label[j].transform, null);
                   label[j].gameObject.SetActive(false);
                }
            }
        }

    }

    /// <summary>
    /// Fills pages of pagecount slots from a prop list, using the same page and slot stepping as
    /// SetItemElement. Each prop goes through SetXmlASinglePropData, which picks the click handler
    /// by prop type.
    /// </summary>
    public void SetXmlPropData(List<PropData> important_list, Transform pageparent,int pagecount, EventDelegate.Callback clickequip, EventDelegate.Callback clickhero)
    {
        if (important_list.Count > 0)
        {
            Transform childitem = null;
            Transform item_panel_parent = null;
            int item_panel_count = 0;
            for (int i = 0; i < important_list.Count; i++)
            {
                if (i % pagecount == 0)
                {
                    item_panel_parent = pageparent.Find("Panel/ClipPanel/Gird/Page_" + i / pagecount);
                    item_panel_count = 0;
                }
                childitem = item_panel_parent.Find("item_" + item_panel_count);
                this.SetXmlASinglePropData(important_list[i], clickequip, clickhero, childitem);
                item_panel_count++;
            }
        }
    }

    /// <summary>
    /// Single-page variant: prop i goes into slot item_i directly under parent, with no page
    /// stepping. The parent therefore needs at least as many slots as there are props.
    /// </summary>
    public void SetSignleItemProp(List<PropData> important_list,Transform parent,
                                  EventDelegate.Callback clickequip, EventDelegate.Callback clickhero)
    {
        if (important_list.Count > 0)
        {
            for(int i = 0; i < important_list.Count;i++)
            {
                Transform childitem = parent.Find("item_" + i);
                this.SetXmlASinglePropData(important_list[i], clickequip, clickhero, childitem);
            }
        }
    }

    /// <summary>
    /// Chooses the texture set and handler by prop type. Type 51 uses hero heads with clickhero,
    /// type 61 uses hero heads with clickequip, and any other type uses prop icons with clickequip.
    /// A null prop leaves the slot untouched.
    /// </summary>
    public void SetXmlASinglePropData(PropData propdata, EventDelegate.Callback clickequip, EventDelegate.Callback clickhero,Transform item)
    {
        if (propdata != null)
        {
            if (propdata.propTypeID != 51)
            {
                FillChildElement childelement = DrawPageFunction.PropElement(propdata);
                if (propdata.propTypeID == 61)
                {
                    this.SetSingleItemElement(childelement, item, TextureType.HeroHead, clickequip);
                }
                else
                {
                    this.SetSingleItemElement(childelement, item, TextureType.Prop, clickequip);
                }
            }
            else
            {
                FillChildElement childelement = DrawPageFunction.PropElement(propdata);
                this.SetSingleItemElement(childelement, item, TextureType.HeroHead, clickhero);
            }

        }
    }

    //成组替换成新的
    public void SetXmlIntervalDisplay(List<PropData> important_list,int pagecount,int startnum,Transform pageparent,
                                  EventDelegate.Callback clickequip, EventDelegate.Callback clickhero)
    {
        if (important_list.Count <= 0)
        {
            return;
        }
        // Writes the list into the grid starting at global slot startnum instead of zero. For
        // example, pagecount 6, startnum 8 and three props fill Page_1 slots item_2 to item_4.
        // Reaching index 12 would switch to Page_2/item_0.
        int mengenum = startnum + important_list.Count;
        Transform item_panel_parent = null;
        int item_panel_count = startnum % pagecount;
        int number = 0;
        item_panel_parent = pageparent.Find("Panel/ClipPanel/Gird/Page_" + startnum / pagecount);
        for (int i = startnum; i < mengenum; i++)
        {
            if (i % pagecount == 0)
            {
                item_panel_parent = pageparent.Find("Panel/ClipPanel/Gird/Page_" + i / pagecount);
                item_panel_count = 0;
            }

            Transform item = item_panel_parent.Find("item_" + item_panel_count);
            // Null entries in the list still take up a slot; that slot is skipped without being
            // written.
            if (number < important_list.Count && important_list[number] != null)
            {
                this.SetXmlASinglePropData(important_list[number], clickequip, clickhero, item);
            }
            number++;
            item_panel_count++;

        }
    }

    /// <summary>
    /// Appends "_" and each prop's type id to the matching slot's texture name, e.g. "1001" becomes
    /// "1001_51". Slots are walked in page order as in SetItemElement. A missing slot throws when
    /// .gameObject is read.
    /// </summary>
    public void AddTextureName(List<PropData> proplist,Transform parent,int pagecount)
    {
        Transform pageparent = null;
        int pagenum = 0;

        for(int i = 0; i < proplist.Count;i++)
        {
            if (i % pagecount == 0)
            {
                pageparent = parent.Find("Panel/ClipPanel/Gird/Page_"+i/pagecount);
                pagenum = 0;
            }
            GameObject child = pageparent.Find("item_" + pagenum).gameObject;
            UITexture uitexture = child.GetComponentInChildren<UITexture>();
            if (uitexture != null)
            {
                uitexture.name = uitexture.name + "_" + proplist[i].propTypeID;
            }
            pagenum++;
        }
    }

    /// <summary>
    /// Opens the evolution window and draws it for the given table id, server id and level.
    /// WaitCloseWindow opens the PK request when this window closes.
    /// </summary>
    public static void EvolutionWindow(int tableid, int serverid,int level)
    {
        GameObject target = function.AddUIWindow("XX_UI/EvolutionElement", "EvolutionWindow");
        EvolutionOperation evo = target.GetComponent<EvolutionOperation>();
        evo.DrawInterface(tableid, serverid,level);
    }

    /// <summary>
    /// Shows the card back on root and disables the collider so the slot cannot be clicked. The
    /// texture is loaded once and kept in the static field.
    /// </summary>
    public static void NoHeroBoxColliderFase(BoxCollider boxcollider, Transform root)
    {
        Debug.Log(texture);
        if(texture == null)
        {
            texture = Resources.Load("XX_UI/UITexture/card_back") as Texture;
        }
        function.ChangeTexture(root, texture);
        boxcollider.enabled = false;
    }

    public static void NoHero(GameObject rotate, GameObject cardbg, bool result)
    {
        // Shows the rotate object when result is true, otherwise the card background. Exactly one
        // of the two is active afterwards.
        rotate.SetActive(result);
        cardbg.SetActive(!result);
    }




    //抽屉排列
    public void ItemListBack(List<FillChildElement> childelement_list, Transform pageparent, TextureType type,
                             EventDelegate.Callback btnEvent, int pagegridecount)
    {

        // Groups each page's slots by page number while filling. The dictionary is local to this
        // call.
        var dict = new SortedDictionary<int, List<GameObject>>();
        List<GameObject> itemList = new List<GameObject>();

        pageparent = pageparent.Find("Panel/ClipPanel/Gird");

        Transform childitem = null;
        Transform item_panel_parent = null;
        int item_panel_count = 0;
        int page_number = 0;
        for (int i = 0; i < childelement_list.Count; i++)
        {
            if (i % pagegridecount == 0)
            {
                item_panel_parent = pageparent.Find("Page_" + i / pagegridecount);
                item_panel_count = 0;

                page_number = i / pagegridecount;
                if (!dict.ContainsKey(page_number))
                {
                    itemList = new List<GameObject>();
                    dict.Add(page_number, itemList);
                }
            }
            childitem = item_panel_parent.Find("item_" + item_panel_count);
            this.SetSingleItemElement(childelement_list[i], childitem, type, btnEvent);

            // After filling, the level child is renamed to the bare level number and the name
            // child to "Quality_" plus the colour id. These names are the encoding that EquipLevel
            // and QualtyLevel later parse back from the slot's UILabel names.
            Transform item_level = childitem.Find("Bottom_Level");
            if (item_level != null)
            {
                item_level.name = childelement_list[i].elementLevel + "";
            }

            item_level = childitem.Find("Bottom_name");
            if (item_level != null)
            {
                item_level.name = "Quality_" + childelement_list[i].colorId;
            }
            dict[page_number].Add(childitem.gameObject);
            item_panel_count++;
        }
    }


    #region
    /// <summary>
    /// Bubble-sorts one page's slots by level, high to low, swapping a pair only when both share
    /// the same quality. A higher-level item therefore never passes an item of another quality.
    /// Every swap exchanges position, list slot and name together, so the names stay in slot order.
    /// The shared UI effect then moves to the clicked item's new position, and the same list is
    /// returned.
    /// </summary>
    public List<GameObject> ItemListBack(List<GameObject> itemlist, GameObject nowitem)
    {
        for (int i = 0; i < itemlist.Count; ++i)
        {
            if (itemlist[i] == null)
            {
                continue;
            }
            for (int j = 0; j < itemlist.Count - i - 1; ++j)
            {
                UILabel[] label_next = itemlist[j + 1].GetComponentsInChildren<UILabel>();
                UILabel[] label_now = itemlist[j].GetComponentsInChildren<UILabel>();
                // Level and quality come from label names (digits and "Quality_N"), not from label
                // text.
                if (this.EquipLevel(label_now) < this.EquipLevel(label_next) && this.QualtyLevel(label_now) == this.QualtyLevel(label_next))
                {
                    Vector3 pos = itemlist[j + 1].transform.localPosition;
                    itemlist[j + 1].transform.localPosition = itemlist[j].transform.localPosition;
                    itemlist[j].transform.localPosition = pos;

                    GameObject game = itemlist[j + 1];
                    itemlist[j + 1] = itemlist[j];
                    itemlist[j] = game;

                    string  strname = itemlist[j + 1].name;
                    itemlist[j + 1].name = itemlist[j].name;
                    itemlist[j].name = strname;
                }
            }
        }

        for (int i = 0; i < itemlist.Count; i++)
        {
            if (itemlist[i] == nowitem)
            {
                if(TWFunctionClass.uiEffectTarget != null)
                {
                    // The break sits inside the null check, so when no effect target exists the
                    // search runs on without acting.
                    TWFunctionClass.uiEffectTarget.transform.localPosition = itemlist[i].transform.localPosition;
                    break;
                }
            }
        }

        return itemlist;
    }

    /// <summary>
    /// Raises the clicked item's level by one in both the label name and the "LV:" text, then
    /// re-sorts only the page whose key equals pagenum. The level is raised even when the
    /// dictionary is null or empty, and null is returned in that case.
    /// </summary>
    public SortedDictionary<int, List<GameObject>> StrengthUpdatePanel(SortedDictionary<int, List<GameObject>> itemlist, 
                                                                       GameObject nowitem, int pagenum)
    {
        UILabel[] nowlabel = nowitem.GetComponentsInChildren<UILabel>();
        for (int i = 0; i < nowlabel.Length; i++)
        {
            // The condition comes down to a name of at most three characters, the bare-number
            // level label set by ItemListBack. For example, "7" becomes "8" with text "LV:8". A
            // non-numeric short name throws in int.Parse.
            if ((nowlabel[i].name.Length <= 8 || nowlabel[i].name.Substring(0, 8) != "Quality_")
                &&(nowlabel[i].name.Length <= 3))
            {
                int level = int.Parse(nowlabel[i].name) + 1;
                nowlabel[i].name = level.ToString();
                nowlabel[i].text = "LV:" + level.ToString();
                break;
            }
        }

        if (itemlist == null || itemlist.Count() == 0)
        {
            return null;
        }

        foreach(KeyValuePair<int, List<GameObject>> at in itemlist)
        {
            if(pagenum == at.Key)
            {
                ItemListBack(at.Value, nowitem);
                break;
            }

        }

        return itemlist;
    }

    /// <summary>
    /// Returns the first label name of at most three characters, parsed as an int, so "12" gives
    /// 12. It returns 0 when there are no labels or none qualifies. Any name longer than three
    /// characters, including every "Quality_" name, is skipped.
    /// </summary>
    public int EquipLevel(UILabel[] labels)
    {
        if(labels.Length == 0)
        {
            return 0;
        }
        for(int i = 0; i < labels.Length;i++)
        {
            if (labels[i].name.Length > 3 || (labels[i].name.Length > 8 && labels[i].name.Substring(0,8) == "Quality_"))
            {
                continue;
            }
            else
            {
                int level = int.Parse(labels[i].name);
                return level;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns the number after "Quality_" in the first label so named, e.g. "Quality_3" gives 3,
    /// or 0 when none matches. A non-numeric suffix throws in int.Parse.
    /// </summary>
    public int QualtyLevel(UILabel[] labels)
    {
        if (labels.Length == 0)
        {
            return 0;
        }
        for (int i = 0; i < labels.Length; i++)
        {
            if (labels[i].name.Length > 8 && labels[i].name.Substring(0, 8) == "Quality_")
            {
                return int.Parse(labels[i].name.Substring(8, labels[i].name.Length - 8));
            }
        }

        return 0;
    }
	#endregion



    /// <summary>
    /// Opens the pay window and passes it the goods id.
    /// </summary>
    public static void OpenPayWindow(string goodsId)
    {
        GameObject target = function.AddUIWindow("XX_UI/Pay_ui", "PayWindow");
        PayOperation pay = target.GetComponent<PayOperation>();
        pay.SetPayInfo(goodsId);
    }

    /// <summary>
    /// Clears the clicked item first, then shifts it to the end of the filled run. UpdateItemPos
    /// stops at the first empty texture, so the reset must come first for the cleared slot to move
    /// past the filled items.
    /// </summary>
    public static void UpdateItemPoistion(List<GameObject> item_list,GameObject nowClickObj,int pagecount,float posX)
    {
        UpdateBackPackItem(nowClickObj.gameObject);
        UpdateItemPos(item_list, nowClickObj, pagecount, posX);
    }

    //更新物品图标，主要是针对队列升级 替换成新升级的图标，或者新等级，及位置重整
    public static void UpdateItemPos(List<GameObject> item_list, GameObject nowClickObj, int pagecount, float posX)
    {
        // Parent and item names must look like "Page_N" and "item_M". The text after the first
        // five characters is parsed as an int, and any other format throws.
        string strPage = nowClickObj.transform.parent.name;
        int pageIndex = int.Parse(strPage.Substring(5, strPage.Length - 5));

        string strItem = nowClickObj.name;
        int itemIndex = int.Parse(strItem.Substring(5, strItem.Length - 5));

        // Index in item_list of the slot after the clicked one. This assumes the list is in page
        // order, one pagecount block per page, as built by ResultGameObject. For example,
        // pagecount 6, Page_1 and item_2 give 6 + 3 = 9.
        int count = pagecount * pageIndex + (itemIndex + 1);

        // Each step swaps neighbours i-1 and i. The clicked object moves forward one slot at a
        // time, and every filled item behind it moves back one. The walk stops at the first slot
        // whose texture is empty.
        for (int i = count; i < item_list.Count; i++)
        {
            UITexture uitexture = item_list[i].GetComponentInChildren<UITexture>();
            if (uitexture != null && uitexture.mainTexture == null)
            {
                break;
            }

            // Neighbours on different pages swap parents, and their x is shifted by posX before
            // the position exchange so each lands on the other page's layout.
            if (item_list[i - 1].transform.parent != item_list[i].transform.parent)
            {
                Transform temp = item_list[i].transform.parent;
                item_list[i].transform.parent = item_list[i - 1].transform.parent;
                item_list[i - 1].transform.parent = temp;

                item_list[i - 1].transform.localPosition += new Vector3(posX, 0, 0);

                item_list[i].transform.localPosition -= new Vector3(posX, 0, 0);
            }

            Vector3 pos = item_list[i].transform.localPosition;
            item_list[i].transform.localPosition = item_list[i - 1].transform.localPosition;
            item_list[i - 1].transform.localPosition = pos;

            GameObject game = item_list[i];
            item_list[i] = item_list[i - 1];
            item_list[i - 1] = game;

            // Swapping names after the objects keeps each "item_N" name with its slot position.
            string strname = item_list[i].name;
            item_list[i].name = item_list[i - 1].name;
            item_list[i - 1].name = strname;
        }
    }

    //升级侧栏主页面的更新
    public static void UpdateBackPackItem(GameObject item)
    {
        // Restores the empty state: no texture, name "Texture", every non-background sprite
        // blanked and hidden, and every label blanked and hidden.
        UITexture uitexture = item.GetComponentInChildren<UITexture>();
        if (uitexture != null)
        {
            uitexture.mainTexture = null;
            uitexture.name = "Texture";
        }

        UISprite[] uisprite = item.GetComponentsInChildren<UISprite>();
        if (uisprite != null)
        {
            for (int j = 0; j < uisprite.Length; j++)
            {
                if (uisprite[j].name != "Background")
                {
                    function.ChangeSprite(uisprite[j].transform, null);
                    uisprite[j].gameObject.SetActive(false);
                }
                else
                {
                    // The background is picked by width. Sprites wider than 90 get "professBg_1"
                    // and the rest get "ground_0".
                    if( uisprite[j].width > 90)
                    {
                        uisprite[j].spriteName = "professBg_1";
                    }
                    else
                    {
                        uisprite[j].spriteName = "ground_0";
                    }
                }
            }
        }

        UILabel[] label = item.GetComponentsInChildren<UILabel>();
        if (label != null)
        {
            for (int j = 0; j < label.Length; j++)
            {
                function.ChangeLabelText(label[j].transform, null);
                label[j].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Raises the clicked item's level by one, as StrengthUpdatePanel does. It then bubble-sorts
    /// the whole list across pages by level within the same quality, and moves the shared effect to
    /// the clicked item's new position. It does nothing when nowClick is null.
    /// </summary>
    public void StrenUpdatePanel(GameObject nowClick, List<GameObject> item_list, int posX)
    {
        if(nowClick == null)
        {
            return;
        }

        UILabel[] nowlabel = nowClick.GetComponentsInChildren<UILabel>();
        for (int i = 0; i < nowlabel.Length; i++)
        {
            if ((nowlabel[i].name.Length > 8 && nowlabel[i].name.Substring(0, 8) == "Quality_")
                || (nowlabel[i].name.Length > 3))
            {
                continue;
            }

            int level = int.Parse(nowlabel[i].name) + 1;
            nowlabel[i].name = level.ToString();
            nowlabel[i].text = "LV:" + level.ToString();
            break;
        }

        for(int i = 0; i < item_list.Count;i++)
        {
            for (int j = 0; j < item_list.Count - i - 1; j++)
            {
                // An empty texture ends the current pass, so empty slots after the filled run are
                // never compared or moved.
                UITexture uitexture = item_list[j].GetComponentInChildren<UITexture>();
                if (uitexture != null && uitexture.mainTexture == null)
                {
                    break;
                }

                UILabel[] label_next = item_list[j + 1].GetComponentsInChildren<UILabel>();
                UILabel[] label_now = item_list[j].GetComponentsInChildren<UILabel>();
                if(EquipLevel(label_now) < EquipLevel(label_next) && QualtyLevel(label_now) == QualtyLevel(label_next))
                {
                    // When the pair straddles a page boundary, the objects trade parents and shift
                    // by posX before the position swap, as in UpdateItemPos.
                    if (item_list[j].transform.parent != item_list[j + 1].transform.parent)
                    {
                        Transform temp = item_list[j + 1].transform.parent;
                        item_list[j + 1].transform.parent = item_list[j].transform.parent;
                        item_list[j].transform.parent = temp;

                        item_list[j].transform.localPosition += new Vector3(posX, 0, 0);

                        item_list[j + 1].transform.localPosition -= new Vector3(posX, 0, 0);
                    }

                    Vector3 pos = item_list[j+1].transform.localPosition;
                    item_list[j+1].transform.localPosition = item_list[j].transform.localPosition;
                    item_list[j].transform.localPosition = pos;

                    GameObject game =  item_list[j + 1];
                    item_list[j + 1] = item_list[j];
                    item_list[j] = game;

                    string strname = item_list[j + 1].name;
                    item_list[j + 1].name = item_list[j].name;
                    item_list[j].name = strname;
                }
            }
        }

        for (int i = 0; i < item_list.Count; i++)
        {
            if (item_list[i] == nowClick)
            {
                if (TWFunctionClass.uiEffectTarget != null)
                {
                    TWFunctionClass.uiEffectTarget.transform.localPosition = item_list[i].transform.localPosition;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Sizes the object's UITexture, cutting the vector's components to int, so (64.9, 32) gives
    /// 64x32. It does nothing for a null object or one without a UITexture.
    /// </summary>
    public static void SetTextureSize(GameObject obj, Vector2 vect)
    {
        if (obj == null)
        {
            return;
        }
        UITexture uitext = obj.GetComponent<UITexture>();
        if (uitext != null)
        {
            uitext.SetDimensions((int)vect.x, (int)vect.y);
        }
    }

    /// <summary>
    /// Shows a player resource on a "PlayData" child of parent, creating it from the PlayerData
    /// prefab at vect3 the first time. A datatype of 1 shows gold, 2 exp, 3 diamond and 4 expLoit;
    /// any other value shows 0.
    /// </summary>
    public static void PlayerData(Transform parent, Vector3 vect3,string sprname,int datatype = 1)
    {
        Transform traMap_window = parent.Find("PlayData");
        GameObject target = null;
        GameObject obj = null;
        if (traMap_window == null)
        {
            obj = Resources.Load("XX_UI/Public_ui/PlayerData") as GameObject;
            target = function.AddObjReturn(parent, obj, vect3, "PlayData");
        }
        else
        {
            target = traMap_window.gameObject;
        }
        if (target != null)
        {
            int value = 0;
            switch (datatype)
            {
                case 1:
                    value = HeroDataManage.GetInstance.playerBasicData.gold;
                    break;
                case 2:
                    value = HeroDataManage.GetInstance.playerBasicData.exp;
                    break;
                case 3:
                    value = HeroDataManage.GetInstance.playerBasicData.diamond;
                    break;
                case 4:
                    value = HeroDataManage.GetInstance.playerBasicData.expLoit;
                    break;
            }
            SetElement(target, value,obj,sprname);
            
        }
    }

    //元宝
    public static void PlayerDiamondData(Transform parent, Vector3 vect3, string sprname)
    {
        // Same pattern as PlayerData, always showing diamonds. It uses its own child name,
        // "PlayDiamond", so it can sit beside a PlayData block on the same parent.
        Transform traMap_window = parent.Find("PlayDiamond");
        GameObject target = null;
        GameObject obj = null;
        if (traMap_window == null)
        {
            obj = Resources.Load("XX_UI/Public_ui/PlayerData") as GameObject;
            target = function.AddObjReturn(parent, obj, vect3, "PlayDiamond");
        }
        else
        {
            target = traMap_window.gameObject;
        }
        if (target != null)
        {
            int value = HeroDataManage.GetInstance.playerBasicData.diamond;
            SetElement(target, value,obj, sprname);
        }
    }

    //战功
    public static void PlayerExploit(Transform parent, Vector3 vect3, string sprname)
    {
        // Same pattern, showing expLoit under the child name "PlayExplot".
        Transform traMap_window = parent.Find("PlayExplot");
        GameObject target = null;
        GameObject obj = null;
        if (traMap_window == null)
        {
            obj = Resources.Load("XX_UI/Public_ui/PlayerData") as GameObject;
            target = function.AddObjReturn(parent, obj, vect3, "PlayExplot");
        }
        else
        {
            target = traMap_window.gameObject;
        }
        if (target != null)
        {
            int value = HeroDataManage.GetInstance.playerBasicData.expLoit;
            SetElement(target, value, obj, sprname);
        }
    }

    /// <summary>
    /// Writes the value, as formatted by JudgeGold, into the "Label" child, and sets the
    /// "SpriteName" child's sprite to sprname at 30x30. The target needs a "SpriteName" child, or
    /// the .gameObject read throws.
    /// </summary>
    static void SetElement(GameObject targetObj, int value, GameObject obj, string sprname)
    {
        //为targetObj赋值
        function.PathChangeLabelText(targetObj.transform, "Label", function.JudgeGold(value.ToString()));

        //重建obj 重新赋值图标

        obj = targetObj.transform.Find("SpriteName").gameObject;
        UISprite picture = obj.GetComponent<UISprite>();
        picture.spriteName = sprname;
        picture.SetDimensions(30, 30);
    }

    /// <summary>
    /// Waits 0.1 s before closing, so it must run as a coroutine. When the closed window is named
    /// "EvolutionWindow", the PK entry request follows.
    /// </summary>
    public static IEnumerator WaitCloseWindow(GameObject target)
    {
        yield return new WaitForSeconds(0.1f);
        function.CloseWindow(target);
        if ("EvolutionWindow" == target.name)
        {
            OpenWindowPK();
        }
    }

    /// <summary>
    /// Waits 0.1 s and then uses ClearDelete instead of CloseWindow on the target.
    /// </summary>
    public static IEnumerator WaitCloseBuyWindow(GameObject target)
    {
        yield return new WaitForSeconds(0.1f);
        function.ClearDelete(target);
    }

    /// <summary>
    /// Waits 0.1 s and closes the target, with no follow-up request.
    /// </summary>
    public static IEnumerator WaitCloseSamllWindow(GameObject target)
    {
        yield return new WaitForSeconds(0.1f);
        function.CloseWindow(target);
    }

    /// <summary>
    /// Collects slots into a flat list in page order for indexes 0 to count - 1. Missing slots are
    /// left out, which shifts later list indexes away from the pagecount * page + slot formula that
    /// UpdateItemPos uses.
    /// </summary>
    public static List<GameObject> ResultGameObject(int count, Transform pageParent, int pageCount)
    {
        int pagenum = 0;
        List<GameObject> objlist = new List<GameObject>();

        Transform pageparent = null;
        for(int i = 0; i < count;i++)
        {
            if (i % pageCount == 0)
            {
                pageparent = pageParent.Find("Panel/ClipPanel/Gird/Page_" + i / pageCount);
                pagenum = 0;
            }
            Transform child = pageparent.Find("item_" + pagenum);
            if(child != null)
            {
                objlist.Add(child.gameObject);
            }
            pagenum++;
        }
        
        return objlist;
    }

    /// <summary>
    /// Moves the clicked hero to the end of the filled run with 6 slots per page and an 880 page
    /// offset. It then clears it, drops it from the list, and returns the object now at the clicked
    /// slot, or null if the list is empty. Because names follow slots, that object is found by the
    /// old parent and item name.
    /// </summary>
    public static GameObject UpdateHeroItem(GameObject clickHeroTarget, List<GameObject> itemObj_List)
    {
        string strname = clickHeroTarget.name;
        string strParent = clickHeroTarget.transform.parent.name;
        //更新物品的位置
        UpdateItemPos(itemObj_List, clickHeroTarget, 6, 880);

        // 清除当前点击物品的信息
        UpdateBackPackItem(clickHeroTarget);
        
        //移除当前物品
        itemObj_List.Remove(clickHeroTarget);

        if (itemObj_List.Count == 0)
        {
            return null;
        }

        //位置已经更新
        for (int i = 0; i < itemObj_List.Count; i++)
        {
            if(strParent == itemObj_List[i].transform.parent.name && itemObj_List[i].name == strname)
            {
                clickHeroTarget = itemObj_List[i];
                break;
            }
        }

        UITexture uitexture = clickHeroTarget.GetComponentInChildren<UITexture>();
        // If the slot now showing is empty (the hero was the last filled one), selection steps
        // back to the previous slot. The slot number is the single character after "item_", so
        // "item_3" gives item_2. The Effect child is then moved onto the result, so the page must
        // have one.
        if (uitexture != null && uitexture.mainTexture == null)
        {
            int hero_name = int.Parse(clickHeroTarget.name.Substring(5, 1));
            Transform clickitem_parent = clickHeroTarget.transform.parent;
            Transform effect_trans = clickitem_parent.Find("Effect");

            Transform prev_item = clickitem_parent.Find("item_" + (hero_name - 1));
            if (prev_item != null)
            {
                clickHeroTarget = prev_item.gameObject;
            }
            effect_trans.localPosition = clickHeroTarget.transform.localPosition;
        }

        return clickHeroTarget;
    }

    /// <summary>
    /// 遣散弹出框
    /// </summary>
    /// <returns></returns>
    public static bool IsDeleteDialg()
    {
        // True only while the main menu is in a guide step and the highest cleared level id is
        // below 10.
        if(TFMainMenuPanel.instance.IsInGuide() && TFGameManager.instance.maxLevelId < 10)
        {
            return true;
        }
        return false;
    }
   
    //魂导器升阶用的专属功能
    public static void UpdateItemByNumberPos(List<GameObject> item_list,float posX)
    {
        // Bubble-sorts items high to low by the number in their "Icon_" sprite name, using the
        // same cross-page parent swap and posX shift as the other sorts.
        for (int i = 0; i < item_list.Count; ++i)
        {
            for (int j = 0; j < item_list.Count - i - 1; ++j)
            {
                if(SoulLevel(item_list[j], item_list[j+1]))
                {
                    if (item_list[j].transform.parent != item_list[j + 1].transform.parent)
                    {
                        Transform temp = item_list[j + 1].transform.parent;
                        item_list[j + 1].transform.parent = item_list[j].transform.parent;
                        item_list[j].transform.parent = temp;

                        item_list[j].transform.localPosition += new Vector3(posX, 0, 0);

                        item_list[j + 1].transform.localPosition -= new Vector3(posX, 0, 0);
                    }

                    Vector3 pos = item_list[j + 1].transform.localPosition;
                    item_list[j + 1].transform.localPosition = item_list[j].transform.localPosition;
                    item_list[j].transform.localPosition = pos;

                    GameObject game = item_list[j + 1];
                    item_list[j + 1] = item_list[j];
                    item_list[j] = game;

                    string strname = item_list[j + 1].name;
                    item_list[j + 1].name = item_list[j].name;
                    item_list[j].name = strname;
                }
            }
        }
    }

    /// <summary>
    /// True when the first item's "Icon_" number is below the next item's, so the sort swaps them.
    /// An item without such a sprite counts as 0.
    /// </summary>
    public static bool SoulLevel(GameObject item, GameObject itemNext)
    {
        int itemLevel = 0;
        UISprite[] itemSprite = item.GetComponentsInChildren<UISprite>();
        if (itemSprite != null)
        {
            for (int i = 0; i < itemSprite.Length; i++)
            {
                // Substring(0, 5) throws for any sprite name shorter than five characters, so
                // every UISprite under these items needs a name at least that long.
                if (itemSprite[i].name.Substring(0, 5) == "Icon_")
                {
                    itemLevel = int.Parse(itemSprite[i].name.Substring(5, itemSprite[i].name.Length - 5));
                    break;
                }
            }
        }

        itemSprite = null;
        int itemNextLevel = 0;
        itemSprite = itemNext.GetComponentsInChildren<UISprite>();
        if (itemSprite != null)
        {
            for (int i = 0; i < itemSprite.Length; i++)
            {
                if (itemSprite[i].name.Substring(0, 5) == "Icon_")
                {
                    itemNextLevel = int.Parse(itemSprite[i].name.Substring(5, itemSprite[i].name.Length - 5));
                    break;
                }
            }
        }

        if(itemLevel < itemNextLevel)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 魂导器使用交换位置
    /// </summary>
    /// <param name="item_list"></param>
    public static void SoulUpdateItemPos(List<Transform> item_list, float posX)
    {
        // A single pass of neighbour swaps. It carries the first element to the end and moves each
        // other element back one slot, with parents, positions and names swapped as elsewhere.
        for (int i = 1; i < item_list.Count; i++)
        {
            if (item_list[i -1].transform.parent != item_list[i].transform.parent)
            {
                Transform temp = item_list[i].transform.parent;
                item_list[i].transform.parent = item_list[i - 1].transform.parent;
                item_list[i - 1].transform.parent = temp;

                item_list[i - 1].transform.localPosition += new Vector3(posX, 0, 0);

                item_list[i].transform.localPosition -= new Vector3(posX, 0, 0);
            }

            Vector3 pos = item_list[i].transform.localPosition;
            item_list[i].transform.localPosition = item_list[i - 1].transform.localPosition;
            item_list[i - 1].transform.localPosition = pos;

            Transform game = item_list[i];
            item_list[i] = item_list[i - 1];
            item_list[i - 1] = game;

            string strname = item_list[i].name;
            item_list[i].name = item_list[i - 1].name;
            item_list[i - 1].name = strname;
        }
    }

    /// <summary>
    /// Bubble-sorts items high to low by the number after sortMark in a child's name (see
    /// SortNmber), swapping parents across pages with the posX shift.
    /// </summary>
    public static void SortItem(List<GameObject> item_list, int posX, string sortMark)
    {
        for (int i = 0; i < item_list.Count; i++)
        {
            for (int j = 0; j < item_list.Count - i - 1; j++)
            {
                if (SortNmber(item_list[j],sortMark) < SortNmber(item_list[j + 1], sortMark))
                {
                    if (item_list[j].transform.parent != item_list[j + 1].transform.parent)
                    {
                        Transform temp = item_list[j + 1].transform.parent;
                        item_list[j + 1].transform.parent = item_list[j].transform.parent;
                        item_list[j].transform.parent = temp;

                        item_list[j].transform.localPosition += new Vector3(posX, 0, 0);

                        item_list[j + 1].transform.localPosition -= new Vector3(posX, 0, 0);
                    }

                    Vector3 pos = item_list[j + 1].transform.localPosition;
                    item_list[j + 1].transform.localPosition = item_list[j].transform.localPosition;
                    item_list[j].transform.localPosition = pos;

                    GameObject game = item_list[j + 1];
                    item_list[j + 1] = item_list[j];
                    item_list[j] = game;

                    string strname = item_list[j + 1].name;
                    item_list[j + 1].name = item_list[j].name;
                    item_list[j].name = strname;
                }
            }
        }
    }

    /// <summary>
    /// Swaps two items' parents (with the posX shift when they differ) and their positions. The
    /// local reference swap only exchanges the variables, so the name exchange that follows still
    /// trades the two objects' names.
    /// </summary>
    public static void ExchangeItem(GameObject obj, GameObject nextObj, int posX)
    {
        if (obj.transform.parent != nextObj.transform.parent)
        {
            Transform temp = nextObj.transform.parent;
            nextObj.transform.parent = obj.transform.parent;
            obj.transform.parent = temp;

            obj.transform.localPosition += new Vector3(posX, 0, 0);

            nextObj.transform.localPosition -= new Vector3(posX, 0, 0);
        }

        Vector3 pos = nextObj.transform.localPosition;
        nextObj.transform.localPosition = obj.transform.localPosition;
        obj.transform.localPosition = pos;

        GameObject game = nextObj;
        nextObj = obj;
        obj = game;

        string strname = nextObj.name;
        nextObj.name = obj.name;
        obj.name = strname;
    }

    /// <summary>
    /// Returns the number after prefix str in the first transform whose name starts with it,
    /// checking the object itself first. For example, prefix "Num_" with a child "Num_25" gives 25.
    /// It returns 0 when nothing matches, and throws when the suffix is not numeric.
    /// </summary>
    public static int SortNmber(GameObject obj, string str)
    {
        int num = 0;
        Transform[] uisprite = obj.transform.GetComponentsInChildren<Transform>();
        if (uisprite != null)
        {
            for (int i = 0; i < uisprite.Length; i++)
            {
                if (uisprite[i] != null && uisprite[i].name.Length > str.Length && uisprite[i].name.Substring(0, str.Length) == str)
                {
                    num = int.Parse(uisprite[i].name.Substring(str.Length, uisprite[i].name.Length - str.Length));
                    break;
                }
            }
        }

        return num;
    }

    /// <summary>
    /// 魂导器描述
    /// </summary>
    /// <param name="id"></param>
    /// <param name="root"></param>
    public DialogOperation SoulDesc(Transform parent, int id, Transform root,Dictionary<FunctionButton,BtnEventHandel> dicBtnEvent,
                                    bool isBtn)
    {
        // Looks up the soul record by id and opens a dialog only when one exists; otherwise it
        // returns null without opening anything.
        SoulXmlData data = StoreXMLDataManage.GetInstance.GetSoulData(id);
        if(data != null)
        {
            DialogOperation dialogCpmt = NoEffectDialogWindow(parent, root);
            // Buttons are shown only when a handler map is supplied. Without one, the dialog shows
            // text only.
            if(dicBtnEvent != null)
            {
                dialogCpmt.Show(true, FunctionButton.BtnCompound, dicBtnEvent);
            }
            
            //属性与特效
            string content = "β[-][ffff00]名    称:[-]β" + data.name +
                              "β\n[-][ffff00]" + TFWordWithTableClass.GetInstance().GetSoulAttributeDesc(data.type) +":[-]β\n+"+
                              StoreXMLDataManage.GetInstance.GetSoulFightValue(data.id,data.type) * 100f +"%" +
                              "β\n[-][ffff00]描    述:[-]β\n" + data.desc;
            // The fight value is scaled by 100 to print as a percentage, so 0.15 shows as "+15%".
            // The text uses NGUI colour tags for the headings.
            dialogCpmt.SetAnchorHeight(false, isBtn, 13, content);
            dialogCpmt.SetPosition(root);

            return dialogCpmt;
        }

        return null;
    }

    /// <summary>
    /// Returns the number after "Icon_" in the first sprite name longer than five characters that
    /// carries that prefix, or 0 when none does.
    /// </summary>
    public static int SoulIDValue(GameObject obj)
    {
        UISprite[] uisprite = obj.GetComponentsInChildren<UISprite>();
        if (uisprite != null)
        {
            for (int i = 0; i < uisprite.Length; i++)
            {
                if (uisprite[i].name.Length > 5 && uisprite[i].name.Substring(0, 5) == "Icon_")
                {
                    return int.Parse(uisprite[i].name.Substring(5, uisprite[i].name.Length - 5));
                }
            }
        }

        return 0;
    }

    public static void StartPageNumber(GameObject obj)
    {
        // Starts the PageNumber component's movement when one is attached, and does nothing
        // otherwise.
        PageNumber page = obj.GetComponent<PageNumber>();
        if(page != null)
        {
            page.StartMove();
        }
    }
    
    public static void SetRankElement(Transform item, int number, int rank)
    {
        // Alternates row backgrounds by parity: even numbers use one strip sprite and odd numbers
        // the other.
        if(number % 2 == 0)
        {
            function.PathChangeSprite(item, "Sprite", "paihang_tiao2");
        }
        else
        {
            function.PathChangeSprite(item, "Sprite", "paihang_tiao3");
        }

        // Only ranks 1 to 4 get a rank sprite. Other ranks leave the "PaiHang" child unchanged.
        switch(rank)
        {
            case 1:
                function.PathChangeSprite(item, "PaiHang", "One");
                break;
            case 2:
                function.PathChangeSprite(item, "PaiHang", "Two");
                break;
            case 3:
                function.PathChangeSprite(item, "PaiHang", "Three");
                break;
            case 4:
                function.PathChangeSprite(item, "PaiHang", "Four");
                break;
        }

        //设置第一名时候，坐标的偏移量
        if(rank <= 4)
        {
            Transform icon = item.Find("One");
            if(icon != null)
            {
                icon.localPosition = new Vector3(icon.localPosition.x, -4, 0);
            }
        }
    }

    /// <summary>
    /// Prefixes an NGUI colour tag for ranks 1 to 4. Any other rank returns the string unchanged.
    /// </summary>
    public static string SetRankRGB(string str, int number)
    {
        switch (number)
        {
            case 1:
                str = "[f9b232]" + str;
                break;
            case 2:
                str = "[e730e4]" + str;
                break;
            case 3:
                str = "[2a96f8]" + str;
                break;
            case 4:
                str = "[7ad15e]" + str;
                break;

        }

        return str;
    }

	// 发包
	public static void OpenWindowPK()
	{
		// Sends the PK enter request only when the main mode instance exists, and otherwise does
		// nothing.
		if (MagicMainMode.Instance != null)
		{
            MagicMainMode.Instance.RequestMessage("jingjichang", "enter", RequestMessageType.OPENPKFIGHT);
		}
	}


    /// <summary>
    /// Opens the window under the main mode's transform at the origin. It returns null without
    /// opening anything when no instance exists.
    /// </summary>
    public static GameObject OpenManorModel(string path, string name)
    {
        Transform winParent = null;
        if(MagicMainMode.Instance != null)
        {
            winParent = MagicMainMode.Instance.transform;
            GameObject wind = function.AddUIWindow(path, winParent, Vector3.zero, name);
            return wind;
        }

        return null;
    }

    public static void SetPKSkillIcon(Transform root,int skillId,string path)
    {
        // Sets the sprite at path to the skill's icon id converted to a string. An unknown skill
        // id leaves the sprite unchanged.
        PKSkillData skilldata = PropDataManage.GetInstance.GetPKSkillData(skillId);
        if(skilldata != null)
        {
            function.PathChangeSprite(root, path, skilldata.skillIcon + "");
        }
    }
}
