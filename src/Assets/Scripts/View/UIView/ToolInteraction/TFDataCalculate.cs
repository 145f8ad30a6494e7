/*
 * Builds the colour-tagged text shown in hero, item, equipment and monster tooltips and attribute
 * labels. Hero data comes from HeroDataManage by server id, or is rebuilt at level 1 from the
 * StoreXMLDataManage tables when absent. Item text starts with FixedAttribute's per-type block,
 * then adds one line per attribute and a sale price. Each line uses NGUI colour tags, where
 * "[rrggbb]" opens a colour and "[-]" closes it. The shared maxValue field must be set by
 * ResultHeroInfo before ResultHeroAttribute reads it, so those two run in that order.
 */
using UnityEngine;
using System.Collections.Generic;

public class TFDataCalculate {
    /// <summary>
    /// Widest of a hero's four base stats, kept between ResultHeroInfo and ResultHeroAttribute to
    /// line up the equipment bonus columns.
    /// </summary>
    int maxValue;
    TWFunctionClass function = new TWFunctionClass();

    /// <summary>
    /// 显示属性值
    /// </summary>
    public HeroData SetHeroAttribute(Transform labeltarget, int serverheroid, AttributeType type) {
        // Returns null when the server id is unknown; the label is then left untouched and null is
        // returned to the caller.
        HeroData m_heroinfo = HeroDataManage.GetInstance.GetHeroServerIdData(serverheroid);

        if (m_heroinfo != null) {
            UILabel atklabel = function.GetLabeText(labeltarget);

            atklabel.text = CompAttribute(m_heroinfo, type);
        }
        return m_heroinfo;
    }

    /// <summary>
    /// 魔导士属性计算
    /// </summary>
    public static int CompValue(int basic, int arg, int level) {
        // Linear growth from level 1: basic 100, arg 5, level 4 gives 100 + 3*5 = 115, and level 1
        // returns basic unchanged.
        return basic + (level - 1) * arg;
    }

    /// <summary>
    /// 魔导士属性计算
    /// </summary>
    public int CompValue(int heroid, int number, int herolevel, int val) {
        // Takes a value already grown to herolevel and returns it one level higher: it strips
        // (herolevel-1) growth steps, then adds herolevel steps, so the result is val + arg. With
        // val 115, arg 5, level 4: 115 - 15 = 100, then 100 + 20 = 120.
        int m_Arg = HeroDataManage.GetInstance.GetHeroArgByKey(heroid, number);

        int m_Val = val - ((herolevel - 1) * m_Arg);
        return m_Val + (herolevel * m_Arg);
    }

    /// <summary>
    /// Chooses the text by attribute index: 0 gives the next level, 1 gives "0", and any higher
    /// index is moved down by 2 to pick a growth argument, whose next-level value is shown plus the
    /// equipment bonus.
    /// </summary>
    private string InTrainInterface(int heroid, int number, int herolevel, int val, int equip) {
        string herostr = string.Empty;
        if (number == 0) {
            herostr += (herolevel + 1).ToString();
        }
        else if (number == 1) {
            herostr += 0;
        }
        else {

            number -= 2;
            herostr += CompValue(heroid, number, herolevel, val) + equip;
        }
        return herostr;
    }

    /// <summary>
    /// Scans for the entry whose key equals type and returns its value, or 0 when the dictionary is
    /// null or has no such key.
    /// </summary>
    private int EquipAttributeValue(Dictionary<int, int> dicttribute, int type) {
        if (dicttribute != null) {
            foreach (KeyValuePair<int, int> item in dicttribute) {
                if (item.Key == type) {
                    return item.Value;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// 提供调用的魔导士属性
    /// </summary>
    public string HeroAttributeValue(int serverheroid, AttributeType type) {
        HeroData heroinfo = HeroDataManage.GetInstance.GetHeroServerIdData(serverheroid);
        if (heroinfo == null) {
            // Fallback for heroes the player does not own: a level-1 HeroData is filled from the
            // table row, and PK power comes from the table's attack, HP and first PK skill. An
            // empty string is returned when neither source knows the id.
            HeroXmlData xmlData = StoreXMLDataManage.GetInstance.GetHeroIdData(serverheroid);
            if (xmlData == null) {
                return string.Empty;
            }
            heroinfo = new HeroData();
            heroinfo.heroName = xmlData.heroName;
            heroinfo.atk = xmlData.attack;
            heroinfo.atkSpeed = xmlData.speed;
            heroinfo.range = xmlData.rang;
            heroinfo.Hp = xmlData.Hp;
            heroinfo.curLevel = 1;
            heroinfo.color = xmlData.colorId;
            heroinfo.pkPower = StoreXMLDataManage.GetInstance.PKSkillPower(xmlData.attack, xmlData.Hp, xmlData.pkSkillId1);
        }

        // Quality colour is looked up in two steps, colour value to colour id to RGB tag, so the
        // hero name is drawn in its quality colour.
        int id = TFWordWithTableClass.GetInstance().GetColorID(heroinfo.color);
        string str = "β" + "[-]" + "[ffff00]" + "名    称:" + "[-]" + "β" + TFWordWithTableClass.GetInstance().GetColorRGB(id) + heroinfo.heroName + "[-]";

        str += "β" + "\n" + "[-]" + "[ffff00]" + "等    级:" + "[-]" + "β" + "\n" + heroinfo.curLevel;
        str += "β" + "\n" + "[-]" + "[ffff00]" + "PK 战力:" + "[-]" + "β" + "\n" + heroinfo.pkPower;

        str += ResultHeroInfo(heroinfo);
        return str;
    }

    /// <summary>
    /// The label line is built first but dropped when neither value is positive. The green " +
    /// bonus" part is added only for a positive equipment value.
    /// </summary>
    private string CompBack(string str, int ownvalue, int eqvalue) {
        string val = "\n" + "[-]" + "[ffff00]" + str + ":" + "[-]" + (ownvalue);
        if (eqvalue > 0) {
            val += "[-]" + "[00ff05]" + " + " + eqvalue;
        }
        if (ownvalue <= 0 && eqvalue <= 0) {
            return string.Empty;
        }
        return val;
    }

    /// <summary>
    /// Shows current value plus equipment, then an arrow to the next-level value. That value uses
    /// level*rag rather than (level-1)*rag: basic 10, rag 2, level 3, equip 4 shows value+4 → 20.
    /// </summary>
    public string AttributeAddBack(string str, int value, int level, int equip, int xmlbasic, int xmlrag) {
        string val = "\n" + "[-]" + "[ffff00]" + str + ":" + "[-]";
        val += value + equip + "[00ff05]" + "→" + (xmlbasic + level * xmlrag + equip);
        return val;
    }

    ///魔导士属性
    private string CompAttribute(HeroData heroInfo, AttributeType type) {
        string str = string.Empty;
        if (type == AttributeType.ServerHero) {
            str += "[-]" + "[ffff00]" + "等    级:" + "[-]" + heroInfo.curLevel;
            str += "\n" + "[-]" + "[ffff00]" + "PK 战力:" + "[-]" + heroInfo.pkPower;

            str += CompBack("攻    击", heroInfo.atk, heroInfo.eqAtkValue);
            str += CompBack("攻    速", heroInfo.atkSpeed, heroInfo.eqAtkSpeedValue);
            str += CompBack("范    围", heroInfo.range, heroInfo.eqRangValue);
            str += CompBack("血    量", heroInfo.Hp, heroInfo.eqHpValue);
            return str;
        }
        else {
            switch (type) {
                case AttributeType.HeroUpGrade:
                    str += "[-]" + "[ffff00]" + "等    级:" + "[-]" + heroInfo.curLevel + "[00ff05]" + "→" + (heroInfo.curLevel + 1);
                    break;
                case AttributeType.HeroEvolve:
                    // Evolve keeps the level, so both sides of the arrow show the same number.
                    str += "[-]" + "[ffff00]" + "等    级:" + "[-]" + heroInfo.curLevel + "[00ff05]" + "→" + (heroInfo.curLevel);
                    break;
            }
            HeroXmlData xmlData = StoreXMLDataManage.GetInstance.GetHeroIdData(heroInfo.tableId);

            // Projected attack and HP use the same one-level-up formula as AttributeAddBack, and
            // they feed the PK power shown after the arrow.
            int atk = xmlData.attack + heroInfo.curLevel * xmlData.attackArg + heroInfo.eqAtkValue;
            int hp = xmlData.Hp + heroInfo.curLevel * xmlData.HpArg + heroInfo.eqHpValue;

            str += "\n" + "[-]" + "[ffff00]" + "PK 战力:" + "[-]" + heroInfo.pkPower + "[00ff05]" + "→" + StoreXMLDataManage.GetInstance.PKSkillPower(atk, hp, heroInfo.pkSkillId1);

            str += AttributeAddBack("攻    击", heroInfo.atk, heroInfo.curLevel, heroInfo.eqAtkValue, xmlData.attack, xmlData.attackArg);
            str += AttributeAddBack("攻    速", heroInfo.atkSpeed, heroInfo.curLevel, heroInfo.eqAtkSpeedValue, xmlData.speed, xmlData.speedArg);
            str += AttributeAddBack("范    围", heroInfo.range, heroInfo.curLevel, heroInfo.eqRangValue, xmlData.rang, xmlData.rangArg);
            str += AttributeAddBack("血    量", heroInfo.Hp, heroInfo.curLevel, heroInfo.eqHpValue, xmlData.Hp, xmlData.HpArg);

            return str;
        }
    }

    //物品详细信息计算
    public string PropElement(PropData prop, PropType type) {
        // FixedAttribute returns before adding a price for equipment, so the price added below for
        // equiptype is not written twice.
        string str = FixedAttribute(prop, type);

        if (prop.prop_List != null && prop.prop_List.Count > 0) {
            for (int i = 0; i < prop.prop_List.Count; i++) {
                // Each entry's value is grown to the item's level by AttributeEquip; attrName is
                // the label text for that attribute's type.
                string quip = AttributeEquip(prop.prop_List[i].basic, prop.propLevel, prop.prop_List[i].ratio) + string.Empty;
                string attrName = PropDataManage.GetInstance.Attribute(prop.prop_List[i].type);
                str += "\n" + attrName + quip;
            }

            if (type == PropType.equiptype && prop.propPrice > 0) {
                str += "β" + "\n" + "[-]" + "[ffff00]" + "出售价格:" + "[-]" + "β" + "\n" + prop.propPrice;
            }
        }
        return str;
    }

    //装备详细信息计算
    public string EquipRelativeElement(PropData prop, PropData beforeprop, bool iscomp, PropType type) {

        string str = FixedAttribute(prop, type);
        if (prop.prop_List != null) {
            // Replaces the item's own attribute list with the list StorAttribute returns, so the
            // caller's PropData sees the new list after this call.
            prop.prop_List = StoreXMLDataManage.GetInstance.StorAttribute(prop.prop_List);
            for (int i = 0; i < prop.prop_List.Count; i++) {
                string quip = AttributeEquip(prop.prop_List[i].basic, prop.propLevel, prop.prop_List[i].ratio) + string.Empty;
                // The quip text comes from a float built from whole numbers, so it has no decimal
                // part and parses as an int. Attributes worth zero or less are skipped.
                if (int.Parse(quip) <= 0) {
                    continue;
                }
                string attrName = PropDataManage.GetInstance.Attribute(prop.prop_List[i].type);
                str += "[-]" + attrName + quip;
                if (beforeprop != null) {
                    // With a previous item, spacing and an up or down difference are added.
                    // Without one, iscomp shows the whole value as a gain, as when the slot was
                    // empty.
                    str += CompRelative(quip) + BeforeEquipAttribute(prop.prop_List[i].type, int.Parse(quip), beforeprop);
                }
                else if (iscomp) {
                    str += CompRelative(quip) + "[00ff05]" + "↑ " + quip;
                }
            }
            if (type == PropType.equiptype && prop.propPrice > 0) {
                str += "β" + "\n" + "[-]" + "[ffff00]" + "出售价格:" + "[-]" + "β" + "\n" + "[-]" + prop.propPrice;
            }
        }
        return str;
    }

    //装备前后对比
    private string BeforeEquipAttribute(int number, int value, PropData beforeprop) {
        string str = string.Empty;
        for (int i = 0; i < beforeprop.prop_List.Count; i++) {
            if (beforeprop.prop_List[i].type == number) {
                float quip = AttributeEquip(beforeprop.prop_List[i].basic, beforeprop.propLevel, beforeprop.prop_List[i].ratio);
                quip = value - quip;
                if (quip == 0) {
                    return null;
                }
                else if (quip < 0) {
                    str += "[ee0000]" + "↓ " + Mathf.Abs(quip);
                }
                else {
                    str += "[00ff05]" + "↑ " + quip;
                }
            }
        }
        return str;
    }

    /// <summary>
    /// Pads to a width of eight characters: "12" gets 6 spaces. Because of Mathf.Abs, a
    /// 10-character value gets 2 spaces rather than none.
    /// </summary>
    private string CompRelative(string str) {
        int val = Mathf.Abs(8 - str.Length);
        string quip = string.Empty;
        for (int i = 0; i < val; i++) {
            quip += " ";
        }
        return quip;
    }

    //计算固定属性
    private string FixedAttribute(PropData prop, PropType type) {
        int id = TFWordWithTableClass.GetInstance().GetColorID(prop.propQuality);
        string str = "β" + "[-]" + "[ffff00]" + "名    称:" + "[-]" + "β" + TFWordWithTableClass.GetInstance().GetColorRGB(id) + prop.propName + "[-]";
        EquipXmlData xmlData;
        string strstar;
        int count;
        int level;
        GitfBagXmlData bagXmlData;
        ConsumingXmlData consuming;
        DebrisXmlData debrisdata;
        HeroXmlData heroxmldata;
        HeroData data;
        int conid;
        string colorRgb;
        DebrisXmlData debrisCompouned;
        int equipID;
        EquipXmlData eqxmlData;
        switch (type) {
            case PropType.equiptype:
                xmlData = StoreXMLDataManage.GetInstance.GetEquipDataById(prop.propID);
                if (xmlData == null) {
                    return null;
                }
                else {
                    str += "β" + "\n" + "[-]" + "[ffff00]" + "部    位:" + "[-]" + "β" + "\n" + PropDataManage.GetInstance.GetEquipPart(xmlData.part);
                    str += "β" + "\n" + "[-]" + "[ffff00]" + "职    业:" + "[-]" + "β" + "\n" + InterceptionString(':', xmlData.occurId);
                    str += "β" + "\n" + "[-]" + "[ffff00]" + "穿戴等级:" + "[-]" + "β" + "\n" + xmlData.useLavel;

                    // The star line appears when the item can upgrade or has stars, so upId > 0
                    // with star 0 gives a star label with no stars.
                    if (xmlData.upId > 0 || xmlData.star > 0) {
                        strstar = string.Empty;
                        for (count = 0; count < xmlData.star; count++) {
                            strstar += "★";
                        }
                        str += "β" + "\n" + "[-]" + "[ffff00]" + "星    级:" + "[-]" + "β" + "\n" + "[EEC900]" + strstar + "[-]";
                    }
                    level = prop.propLevel;
                    // A stored level of 0 is shown as level 1.
                    if (level == 0) {
                        level = 1;
                    }
                    str += "β" + "\n" + "[-]" + "[ffff00]" + "强化等级:" + "[-]" + "β" + "\n" + level;
                    // Without a rolled attribute list, the table's base stats are listed, and
                    // CompChipBack drops any that are not positive.
                    if (prop.prop_List == null) {
                        str += CompChipBack("攻    击", xmlData.attack);
                        str += CompChipBack("攻    速", xmlData.speed);
                        str += CompChipBack("范    围", xmlData.rang);
                        str += CompChipBack("血    量", xmlData.Hp);
                    }
                }
                // Equipment returns here, so the shared price line at the end of the method is not
                // added for this type.
                return str;
            case PropType.boxtype:
                bagXmlData = StoreXMLDataManage.GetInstance.GetGiftBagDataById(prop.propID);
                if (bagXmlData == null) {
                    return null;
                }
                else {
                    str += "β" + "\n" + "[-]" + "[ffff00]" + "使用等级:" + "[-]" + "β" + "\n" + bagXmlData.useLevel;
                    str += "β" + "\n" + "[-]" + "[ffff00]" + "VIP 等级:" + "[-]" + "β" + "\n" + bagXmlData.vipLevel;
                    // The table description is used only when the item has no description of its
                    // own; PropIntroduce appends the item's own text instead.
                    if (prop.propIntroduce == null) {
                        str += "β" + "\n" + "[-]" + "[ffff00]" + "描    述:" + "[-]" + "β" + "\n" + bagXmlData.introduce;
                    }
                }
                break;
            case PropType.propType:
                if (prop.propIntroduce == null) {
                    consuming = StoreXMLDataManage.GetInstance.GetConsumingXmlData(prop.propID);
                    if (consuming != null) {
                        str += "β" + "\n" + "[-]" + "[ffff00]" + "描    述:" + "[-]" + "β" + "\n" + consuming.introduce;
                    }
                }
                break;
            case PropType.heroPieceType:
                debrisdata = StoreXMLDataManage.GetInstance.GetChipDebrisCompoundId(prop.propID);
                // Random pieces show nothing extra. A fixed piece resolves its compound id, parsed
                // as an int, to the hero it makes, and shows that hero at level 1.
                if (!prop.isRandom && debrisdata != null) {
                    heroxmldata = StoreXMLDataManage.GetInstance.GetHeroIdData(int.Parse(debrisdata.compoundId));
                    if (heroxmldata == null) {
                        // A missing hero row ends the method with a fixed message, which replaces
                        // the name line and any price.
                        return "Xml表为空";
                    }
                    data = new HeroData();
                    data.heroName = heroxmldata.heroName;
                    data.atk = heroxmldata.attack;
                    data.atkSpeed = heroxmldata.speed;
                    data.range = heroxmldata.rang;
                    data.Hp = heroxmldata.Hp;
                    data.curLevel = 1;
                    // Colour for hero pieces comes from the hero's star value, whereas
                    // HeroAttributeValue uses the hero's color field.
                    conid = TFWordWithTableClass.GetInstance().GetColorID(heroxmldata.star);
                    colorRgb = TFWordWithTableClass.GetInstance().GetColorRGB(conid);
                    str += "β" + "\n" + "[-]" + "[ffff00]" + "魔 导 士:" + "[-]" + "β" + "\n" + colorRgb + heroxmldata.heroName + "[-]";
                    str += "β" + "\n" + "[-]" + "[ffff00]" + "等    级:" + "[-]" + "β" + "\n" + data.curLevel;
                    str += "β" + "\n" + "[-]" + "[ffff00]" + "PK 战力:" + "[-]" + "β" + "\n" + StoreXMLDataManage.GetInstance.PKSkillPower(data.atk, data.Hp, heroxmldata.pkSkillId1);
                    str += ResultHeroInfo(data);
                }
                break;
            case PropType.equipPieceType:
                if (!prop.isRandom) {
                    debrisCompouned = StoreXMLDataManage.GetInstance.GetChipDebrisCompoundId(prop.propID);
                    if (debrisCompouned != null) {
                        equipID = int.Parse(debrisCompouned.compoundId);
                        eqxmlData = StoreXMLDataManage.GetInstance.GetEquipDataById(equipID);
                        if (eqxmlData == null) {
                            // When the compound equipment row is missing, the text built so far is
                            // returned without a price.
                            return str;
                        }
                        str += ResultAttribute("部    位", PropDataManage.GetInstance.GetEquipPart(eqxmlData.part));
                        str += ResultAttribute("职    业", InterceptionString(':', eqxmlData.occurId));
                        str += ResultAttribute("穿戴等级", eqxmlData.useLavel.ToString());
                        // A piece is always shown at enhancement level 1.
                        str += ResultAttribute("强化等级", "1");
                        str += CompChipBack("攻    击", eqxmlData.attack);
                        str += CompChipBack("攻    速", eqxmlData.speed);
                        str += CompChipBack("范    围", eqxmlData.rang);
                        str += CompChipBack("血    量", eqxmlData.Hp);
                    }
                }
                break;
        }
        // Reached by box, consumable and piece types, and by any type the switch does not list.
        if (prop.propPrice > 0) {
            str += "β" + "\n" + "[-]" + "[ffff00]" + "出售价格:" + "[-]" + "β" + "\n" + prop.propPrice;
        }

        return str;
    }

    /// <summary>
    /// Finds the largest of the four base stats first, because ResultHeroAttribute pads each bonus
    /// column against that width.
    /// </summary>
    public string ResultHeroInfo(HeroData heroInfo) {
        string str = string.Empty;
        string quipAtk = string.Empty;
        string quipSpeed = string.Empty;
        string quipRange = string.Empty;
        string quipHp = string.Empty;
        maxValue = heroInfo.atk;
        if (heroInfo.atkSpeed > maxValue) {
            maxValue = heroInfo.atkSpeed;
        }
        if (heroInfo.range > maxValue) {
            maxValue = heroInfo.range;
        }
        if (heroInfo.Hp > maxValue) {
            maxValue = heroInfo.Hp;
        }
        quipAtk = ResultHeroAttribute("攻    击", heroInfo.atk, heroInfo.eqAtkValue);
        quipSpeed = ResultHeroAttribute("攻    速", heroInfo.atkSpeed, heroInfo.eqAtkSpeedValue);
        quipRange = ResultHeroAttribute("范    围", heroInfo.range, heroInfo.eqRangValue);
        quipHp = ResultHeroAttribute("血    量", heroInfo.Hp, heroInfo.eqHpValue);

        str += quipAtk + quipSpeed + quipRange + quipHp;
        return str;
    }

    private string ResultHeroAttribute(string str, int heroValue, int eqValue) {
        string val = "β" + "\n" + "[-]" + "[ffff00]" + str + ": " + "[-]" + "β" + "\n" + heroValue;
        if (eqValue > 0) {
            string quip = string.Empty;
            // Pads by the digit-count gap to the widest stat: maxValue 1500 and a value of 80 give
            // 2 spaces, before two fixed spaces and the green bonus.
            int qip = maxValue.ToString().Length - heroValue.ToString().Length;
            for (int i = 0; i < qip; i++) {
                quip += " ";
            }
            val += quip + "  " + "[00ff05]" + "↑" + eqValue + "[-]" + "  ";
        }

        return val;
    }

    private string ResultAttribute(string str, string desc) {
        string val = "β" + "\n" + "[-]" + "[ffff00]" + str + ": " + "[-]" + "β" + "\n" + desc;
        return val;
    }


    private string CompChipBack(string str, int ownvalue) {
        string val = "β" + "\n" + "[-]" + "[ffff00]" + str + ": " + "[-]" + "β" + "\n" + ownvalue;
        // Stats that are zero or less produce no line.
        if (ownvalue <= 0) {
            return string.Empty;
        }
        return val;
    }

    private string CompEquip(string str, int basic, int ration, int level) {
        string val = string.Empty;
        if (basic > 0) {
            // Same level growth as AttributeEquip, and nothing is shown when the base value is not
            // positive.
            int ownvalue = basic + ration * (level - 1);
            val = "β" + "\n" + "[-]" + "[ffff00]" + str + ": " + "[-]" + "β" + "\n" + ownvalue;
        }
        return val;
    }

    //计算装备属性值
    public float AttributeEquip(int basic, int level, int ratio) {
        // Level 1 yields basic: basic 10, level 3, ratio 2 gives 10 + 2*2 = 14. Level 0 gives
        // basic minus one ratio.
        return basic + (level - 1) * ratio;
    }

    /// <summary>
    /// 拆分OccurID
    /// </summary>
    public string InterceptionString(char ch, string intstr) {
        string chtr = string.Empty;
        // Splits a list of numeric profession ids separated by ch. Four entries map to the
        // profrssAll text; fewer are joined by "•", so "1:3" becomes GetProfess(1) + "•" +
        // GetProfess(3). Each part must parse as an int.
        string[] strr = intstr.Split(ch);
        if (strr.Length == 4) {
            return PropDataManage.GetInstance.profrssAll;
        }

        for (int i = 0; i < strr.Length; i++) {
            if (i == 0) {
                chtr += PropDataManage.GetInstance.GetProfess(int.Parse(strr[i]));
            }
            else {
                chtr += "•" + PropDataManage.GetInstance.GetProfess(int.Parse(strr[i]));
            }
        }
        return chtr;
    }

    /// <summary>
    /// 物品详细信息
    /// </summary>
    public string PropIntroduce(PropType type, PropData data) {
        // Reuses the equipment layout with no previous item and no comparison, so only the
        // attribute values are shown, without arrows.
        string str = EquipRelativeElement(data, null, false, type);
        if (data.propIntroduce != null) {
            str += "β" + "\n" + "[-]" + "[ffff00]" + "描    述:" + "[-]" + "β" + "\n" + data.propIntroduce;
        }
        return str;
    }


    /// <summary>
    /// 怪物属性
    /// </summary>
    public string SetAttribut(int atk, int speed, int rang, int hp) {
        // Monster stats use a fixed four-line layout with no equipment bonuses and no β markers.
        string attribut = "[ffff00]" + "攻  击: " + "[-]" + atk;
        attribut += "\n" + "[ffff00]" + "攻  速: " + "[-]" + speed;
        attribut += "\n" + "[ffff00]" + "范  围: " + "[-]" + rang;
        attribut += "\n" + "[ffff00]" + "血  量: " + "[-]" + hp;

        return attribut;
    }
}
