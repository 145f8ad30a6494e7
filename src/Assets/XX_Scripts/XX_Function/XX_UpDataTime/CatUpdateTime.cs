/*
 * Shows a countdown label on this object: ShowInit turns a "hours-minutes" string and a day value
 * into remaining time, and Update rewrites the label every 60 seconds of game time, each rewrite
 * taking one minute off through HoursTime. ShowInit has to run before Update, because it creates
 * the helper both use.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatUpdateTime : MonoBehaviour {

    private float timee = 0;
    private int catHours = 0;
    private int catMinutes = 0;
    private string catDay = string.Empty;
    private TWFunctionClass functionClass;

    /// <summary>
    /// 显示初始化 （时间小时 - 分钟, day天 Hours小时 minute 分钟）
    /// </summary>
    /// <param name="times"></param>
	public void ShowInit(string times, string day)
    {
        functionClass = new TWFunctionClass();
        List<int> list = functionClass.IntCallBack(times, '-');
        for(int i = 0; i < list.Count; i ++)
        {
            // For "10-15" this gives 13 hours and 45 minutes; the HoursTime call below at once
            // drops it to "13小时 44分".
            if (i == 0) catHours = 23 - list[i];
            else if (i == 1)
            {
                catMinutes = 60 - list[i];
                break;
            }
        }
        catDay = day;
        timee = Time.time;
        functionClass.ChangeLabelText(gameObject, "剩余时间: " + catDay + "天 " + HoursTime());
    }

    /// <summary>
    /// 更新时间
    /// </summary>
    void Update()
    {
        if(Time.time - timee >= 60f)
        {
            timee = Time.time;
            functionClass.ChangeLabelText(gameObject, "剩余时间: " + catDay + "天 " + HoursTime());
        }
    }

    /// <summary>
    /// 时间变化
    /// </summary>
    /// <returns></returns>
    public string HoursTime()
    {
        catMinutes--;

        // Once hours and minutes are spent the label stays at zero, and the day count is not
        // changed.
        if(catHours == 0 && catMinutes < 0)
        {
            return "00小时 00分";
        }

        // Borrows an hour when the minutes run out.
        if(catMinutes < 0)
        {
            catMinutes = 59;
            catHours--;
        }
        string mi = "分";
        if (catMinutes < 10) mi = "0" + catMinutes + mi;
        else mi = catMinutes + mi;

        string hour = "小时 ";
        if (catHours < 10) hour = "0" + catHours + hour;
        else hour = catHours + hour;

        return hour + mi;
    }
}
