/*
 * Plain data about one hero and one equipment slot, passed to the equip window.
 */
using UnityEngine;

public class HeroWareEquip {
    public int beforePropServerid;//装备前的serverid
    public int heroLevel;
    public int heroProfess;
    public int equipPart;
    public int heroServerID;
}
