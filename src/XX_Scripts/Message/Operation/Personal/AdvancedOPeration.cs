/*
 * Shows a hero's class-advancement screen. UpdateInterface loads the hero by server id and draws
 * static tower previews for four stages, tinting black the stages above the hero's vocation level.
 * It then fills in the name, the current and next class, and the requirement text. The advance
 * button posts an "upstep" request; a "1" reply stores the new exploit value, replaces the hero
 * data and calls UpdateInterface again to redraw. towerId is a counter shared by UpdateInterface
 * and SetTower, so SetTower always draws whatever id the loop has just set.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class AdvancedOPeration : MessageModel
{
    private TWFunctionClass functionClass;
    /// <summary>
    /// Kept so RequestAdvanced can send the hero id after the screen is drawn.
    /// </summary>
    private int heroServerId;
    private HeroData heroData;
    private int towerId;

    private void Awake()
    {
        functionClass = new TWFunctionClass();
    }

    public void UpdateInterface(int serverid)
    {
        heroServerId = serverid;
        heroData = null;
        heroData = HeroDataManage.GetInstance.GetHeroServerIdData(serverid);
        if (heroData == null)
        {
            return;
        }
        // Each vocation owns a block of 7 tower ids: vocation 1 starts at 1 and vocation 2 at 8.
        towerId = (heroData.vocation - 1) * 7 + 1;
        // Item 1 draws the base id. Each later item bumps the id by 1 and draws that id and the id
        // 3 higher, then steps back. For vocation 1 this gives id 1; then 2 and 5; 3 and 6; 4 and
        // 7.
        for (int i = 1; i < 5; i++)
        {
            if (i == 1)
            {
                SetTower("Item1/Tower", new Color(1, 1, 1, 1), -70);
            }
            else
            {
                towerId++;
                bool isMeet = TowerIsMeet(heroData.curLevel, i, heroData.vocationLevel);
                if (!isMeet)
                {
                    SpriteColor(i, "/Sprite", new Color(0, 0, 0, 1));
                    SetTower("Item" + i + "/Tower1", new Color(0, 0, 0, 1), -50);
                    towerId += 3;
                    SetTower("Item" + i + "/Tower2", new Color(0, 0, 0, 1), -40);
                }
                else
                {
                    SpriteColor(i, "/Sprite", new Color(1, 1, 1, 1));
                    SetTower("Item" + i + "/Tower1", new Color(1, 1, 1, 1), -50);
                    towerId += 3;
                    SetTower("Item" + i + "/Tower2", new Color(1, 1, 1, 1), -40);
                }
                towerId -= 3;
                functionClass.PathChangeSprite(base.transform, "WindowPanel/Center/Item" + i + "/Sprite", "bg");
            }
        }
        string color = TFWordWithTableClass.GetInstance().GetColorRGB(heroData.color);
        string str = color + heroData.heroName + "[-] Lv" + heroData.curLevel;
        functionClass.PathChangeLabelText(base.transform, "WindowPanel/Center/LabelS/Label_Hero", str);
        // GetProfess(vocationLevel + 4) names the current class and vocationLevel + 5 names the
        // next one; the same next-class name goes to the bottom label.
        str = "当前职业[-]   " + color + PropDataManage.GetInstance.GetProfess(heroData.vocationLevel + 4) + "   [-]可进阶为[-]   "
            + color + PropDataManage.GetInstance.GetProfess(heroData.vocationLevel + 5);
        functionClass.PathChangeLabelText(base.transform, "WindowPanel/Center/LabelS/LabelAdvance", str);

        SetBottomLabel(heroData.curLevel, heroData.vocationLevel, PropDataManage.GetInstance.GetProfess(heroData.vocationLevel + 5));
        WindowElementFunction.PlayerExploit(base.transform, new Vector3(-342, -270, 0), "orn");
    }

    /// <summary>
    /// Clears the slot's children and creates the tower for the current towerId. It then removes
    /// its manager, collider, attack animation and button so it is a static preview, and tints its
    /// textures.
    /// </summary>
    private void SetTower(string tower, Color color, int posy)
    {
        Transform tf1 = base.transform.Find("WindowPanel/Center/" + tower);
        TFGameManager.instance.DestroyParentChild(tf1);
        GameObject mhero = TFGameManager.instance.CreateUITower(towerId, new Vector3(0, posy, 0), tf1);
        TFTowerManager tem = mhero.GetComponent<TFTowerManager>();
        if (tem != null)
        {
            Destroy(tem);
        }
        CircleCollider2D cc = mhero.GetComponent<CircleCollider2D>();
        if (cc != null)
        {
            Destroy(cc);
        }
        GameObject tfA1 = mhero.transform.Find("mHero").gameObject;
        if (tfA1 != null)
        {
            SetShader(tfA1, color);
            TFAttactAnimation taa = tfA1.GetComponent<TFAttactAnimation>();
            if (taa != null)
            {
                Destroy(taa);
            }
        }
        tfA1 = mhero.transform.Find("TowerButton").gameObject;
        if (tfA1 != null)
        {
            Destroy(tfA1);
        }
        SetShader(mhero, color);
    }

    private void SetShader(GameObject obj, Color color)
    {
        UITexture tex = obj.GetComponent<UITexture>();
        // Depth 8 keeps the tinted texture drawn at a fixed layer within the window.
        tex.depth = 8;
        tex.color = color;
    }

    private void SpriteColor(int number, string name, Color color)
    {
        UISprite si = base.transform.Find("WindowPanel/Center/Item" + number + name).GetComponent<UISprite>();
        si.color = color;
    }

    /// <summary>
    /// Vocation levels 1, 2 and 3 show required levels 10, 25 and 45 and exploit costs from
    /// m_NeedHeroExploit[0..2]; level 4 and above clears the label.
    /// </summary>
    private void SetBottomLabel(int level, int vocationlevel, string vocation)
    {
        UILabel lb = base.transform.Find("WindowPanel/Center/LabelS/Label_Bottom").GetComponent<UILabel>();
        string str1 = string.Empty;
        if (vocationlevel == 1)
        {
            str1 = HeroDataManage.GetInstance.m_NeedHeroExploit[0];
            level = 10;
        }
        else if (vocationlevel == 2)
        {
            str1 = HeroDataManage.GetInstance.m_NeedHeroExploit[1];
            level = 25;
        }
        else if (vocationlevel == 3)
        {
            str1 = HeroDataManage.GetInstance.m_NeedHeroExploit[2];
            level = 45;
        }
        else if (vocationlevel >= 4)
        {
            lb.text = string.Empty;
            return;
        }
        string str = " 进阶条件\n魔导士等级达到  级，消耗 点 功勋";
        lb.text = str;
        string str2 = vocation + lb.text;
        // Both insert offsets grow by the length of the prepended class name. The second offset
        // also grows by the digit count of the level inserted just before it.
        str2 = str2.Insert(14 + vocation.Length, level.ToString());
        str2 = str2.Insert(20 + vocation.Length + level.ToString().Length, str1);
        functionClass.ChangeLabelText(lb, str2);
    }

    /// <summary>
    /// Stage 1 is always drawn lit. For vocation levels 2 to 4 a stage is lit when its number is at
    /// most the level, so level 3 lights items 2 and 3. Any other level lights none of items 2 to
    /// 4.
    /// </summary>
    private bool TowerIsMeet(int occurlevel, int number, int vocation)
    {
        if (vocation == 2)
        {
            if (number <= 2)
            {
                return true;
            }
        }
        else if (vocation == 3)
        {
            if (number <= 3)
            {
                return true;
            }
        }
        else if (vocation == 4)
        {
            if (number <= 4)
            {
                return true;
            }
        }
        return false;
    }

    public void FixedButton()
    {
        UIButton btn = UIButton.current;
        switch (btn.name)
        {
            case "CloseButton":
                // Tower assets are cleared before the window closes, and the PK window is reopened
                // afterwards.
                TFGameManager.instance.ClearTowerAssets();
                functionClass.CloseWindow(this.gameObject);
                WindowElementFunction.OpenWindowPK();
                break;
            case "ButtonAdvance":
                RequestAdvanced();
                break;
        }
    }

    public override void HandOutMesssage(JsonData json, RequestMessageType mesgtype)
    {
        base.HandOutMesssage(json, mesgtype);
        string result = json["result"].ToString();
        if (result == "1")
        {
            switch (mesgtype)
            {
                case RequestMessageType.HERO_UPSETP:
                    ReceieveAdvanced(json);
                    break;
            }
        }
    }

    private void ReceieveAdvanced(JsonData json)
    {
        // The new exploit total replaces the player's stored value and refreshes the main player
        // info.
        int exploit = (int)json["resultExploit"];
        HeroDataManage.GetInstance.playerBasicData.expLoit = exploit;
        MainSceneOperation.Instance.UpdatePlayerInfo();
        JsonData hero = json["hero"];
        // The screen redraws only when the reply includes a hero. The success prompt, sound and
        // exploit display run either way.
        if (hero != null)
        {
            HeroData heroData = ChangeServerData.GetInstance.UpdateHeroData(hero);
            HeroDataManage.GetInstance.ReplaceHero(heroData);
            TFGameManager.instance.UpdateHeroAllData(heroData);
            UpdateInterface(heroData.serverID);
        }
        functionClass.PromptSpriteElement("jinjiechenggong");
        functionClass.AudioTarget("Advanced");
        WindowElementFunction.PlayerExploit(base.transform, new Vector3(-342, -270, 0), "orn");
    }

    private void RequestAdvanced()
    {
        string str = "?type=upstep&heroId=" + heroServerId;
        string url = TFJSONDataType.GetInstance.RequestPath("hero/operator.do;", str);
        Dictionary<string, string> prms = new Dictionary<string, string>();
        prms.Add("type", "upstep");
        prms.Add("heroId", heroServerId.ToString());
        StartCoroutine(WWWHeadquartersMsg(prms, url, RequestMessageType.HERO_UPSETP));
    }
}
