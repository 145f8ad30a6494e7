/*
 * A test MonoBehaviour for experiments with NGUI labels and popups. Start builds label2 from str2
 * one line at a time and works out how many rendered lines each piece took from the label's height
 * change. SetLabel1 then appends the matching caption from str1 to label1 after the same number of
 * line breaks, which keeps each caption beside its value. Other helpers convert millisecond
 * timestamps, wrap text at 13 characters, log the object hit by a click, and place a popup next to
 * the clicked element.
 */
using System;
using LitJson;
using System.Linq.Expressions;
using UnityEngine;

/// <summary>
/// 测试类
/// </summary>

public class TestXX : MonoBehaviour
{
    public UILabel label1;
    public UILabel label2;
    public GameObject prefab;

    private string str1 = "[ffff00]名    称: \n描    述:\n出售价格: ";
    private string str2 = "[38ec00]补签令\n免费补签用完后，可以使用补签令再次补签\n200";
    TWFunctionClass function = new TWFunctionClass();

    /// <summary>
    /// Appending four zeros multiplies by 10,000, which turns milliseconds into 100-nanosecond
    /// ticks; for example, "1000" becomes 10,000,000 ticks, one second after the local-time epoch.
    /// </summary>
    public static string TimeStampConv(string TimeStamp)
    {
        System.DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        long lTime = long.Parse(TimeStamp + "0000");
        System.TimeSpan toNow = new System.TimeSpan(lTime);
        return startTime.Add(toNow).ToString("yyyy-MM-dd-HH-mm-ss");
    }


    /// <summary>
    /// Appends only the str1 piece whose index equals number, and an index past the end appends
    /// nothing. Piece 0 goes on with no break, while later pieces follow height line breaks, with
    /// at least one.
    /// </summary>
    void SetLabel1(int number, int height)
    {
        string[] names = str1.Split(new char[]{'\n'});
        for (int i = 0; i < names.Length; i++)
        {
            if (number == i)
            {
                if (i == 0)
                {
                    label1.text += names[i];
                }
                else
                {
                    Debug.Log("SetLabel1 :" + height);
                    string str = null;
                    if (height < 2)
                    {
                        str = "\n";
                    }
                    else
                    {
                        for (int j = 0; j < height; j++)
                        {
                            str += "\n";
                        }
                    }  
                    label1.text += str + names[i];
                    
                }
            }
        }
    }
    
    void  Start () 
    {
        int lineNumber = 0;
        int maxHeight = 0;
        string[] paras = str2.Split(new char[]{'\n'});

        for (int i = 0; i < paras.Length; i++)
        {
            if (i == 0)
            {
                label2.text += paras[i];
                SetLabel1(0, 0);
            }
            else
            {
                label2.text += "\n" + paras[i];
            }

            // The height growth divided by one line's height (font size plus spacing) gives the
            // number of lines the new piece took.
            lineNumber = (label2.height - maxHeight) / (label2.fontSize + label2.spacingY);

            // The call uses i+1, so the caption for the next value lands after the lines of the
            // current one; the last call's index is past the end of str1 and adds nothing.
            SetLabel1(i + 1, lineNumber);
            maxHeight = label2.height;
        }

    }

    void OnClick()
    {
        Debug.Log("OnClick");
    }

    /// <summary>
    /// Cuts str into 13-character chunks joined by newlines; for example, 30 characters give 13, 13
    /// and 4, and exactly 26 give two chunks with no trailing newline. Empty input returns an empty
    /// string.
    /// </summary>
    public string DesStrLength(string str)
    {
        string desStr = string.Empty;
        for (int i = 0; i < str.Length; i++)
        {
            if (i % 13 == 0)
            {
                if (str.Length - i > 13)
                {
                    desStr += str.Substring(i, 13) + "\n";
                }
                else
                {
                    desStr += str.Substring(i, str.Length - i);
                }
            }
        }
        return desStr;
    }

    public void Update()
    {
        // On each left-button press, casts a ray from the NGUI camera through the cursor and logs
        // the name of the nearest collider hit.
        if (Input.GetMouseButtonDown(0))
        {
            
            Ray ray = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();
         
            if (Physics.Raycast(ray, out hit))
            {
                Debug.Log(hit.transform.name);
            }
        }
    
    }
    
    /// <summary>
    /// Counts spaces and returns half the count plus one; for example, 5 spaces give 3.
    /// </summary>
    int NullChar(string str)
    {
        int preStr = 0;
        for (int i = 0; i < str.Length; i++)
        {
            if (str[i] == ' ')
            {
                preStr ++;
            }
        }
        
        return preStr / 2 + 1;
    }
    
    /// <summary>
    /// Spawns prefab under the clicked trigger's parent at the trigger's position, then shifts it.
    /// It moves left by the sprite width when the trigger's x plus that width passes Screen.width /
    /// 1.88. It also moves 86 units down, and back up by the sprite height when the trigger's
    /// absolute y plus the sprite height passes half the screen height.
    /// </summary>
    public void SetPosition()
    {
        UIEventTrigger eventTrigger = UIEventTrigger.current;
        GameObject game = function.AddObjReturn(eventTrigger.transform.parent, prefab, eventTrigger.transform.localPosition, "dialog");
        Transform tradeBtn = game.transform.Find("Sprite");
        
        if (tradeBtn != null)
        {
            UISprite sprite = tradeBtn.gameObject.GetComponent<UISprite>();

            Vector3 vector = eventTrigger.transform.localPosition;
            
            float width = eventTrigger.transform.localPosition.x;
            float c = sprite.width + transform.localPosition.x;
            c = eventTrigger.transform.localPosition.x + sprite.width;
            if (c > Screen.width / 1.88f)
            {
                width = eventTrigger.transform.localPosition.x - sprite.width;
            }

            
                
            float height2 = Mathf.Abs(eventTrigger.transform.localPosition.y) + sprite.height;
            float height3 = eventTrigger.transform.localPosition.y - 86;
            if (Mathf.Abs(height2) > Screen.height / 2f)
            {
                height3 += sprite.height;
            }
             
            vector = new Vector3(width, height3, eventTrigger.transform.localPosition.z);
            game.transform.localPosition = vector;
        }
    }
}
