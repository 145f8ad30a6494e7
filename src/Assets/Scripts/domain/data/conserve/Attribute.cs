/*
 * Two plain records: an attribute's type, basic, ratio and level, and four combined stat values.
 */
using UnityEngine;

public class Attribute
{
    public int type;
    public int basic;
    public int ratio;
    public int level;
}


public class CompAttributeValue
{
    public int atkValue;
    public int atkSpeedValue;
    public int rangValue;
    public int hpValue;
}
