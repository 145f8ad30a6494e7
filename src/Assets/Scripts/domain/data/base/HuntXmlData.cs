/*
 * Serializable record of an item id and type, values named low, middle and height, and an isShow
 * flag.
 */
using UnityEngine;

[System.Serializable]
public class HuntXmlData
{
    public int itemId;
    public int itemType;
    public int low;
    public int middle;
    public int height;
    public int isShow;
}
