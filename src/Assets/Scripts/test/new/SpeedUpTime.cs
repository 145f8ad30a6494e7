/*
 * Counts down a whole-second total shown on the UILabel on the same object and reports thresholds
 * through timeLimitEvent. ReceviceMessage must run first: it stores the threshold, converts timee
 * through ReturnSecondsSpan, enables the component and finds the label. Update then subtracts one
 * second each time a second has passed and redraws the label in seconds or hours format, depending
 * on isTimeType. Reaching highest turns the label red and fires (true, 100); dropping below it
 * turns the label white and fires (false, 100). Going below zero disables the component and fires
 * (false, 0).
 */
using UnityEngine;


public class SpeedUpTime : MonoBehaviour
{
    public delegate void TimeLimit(bool result,int timee);
    float lastTime;                      //记录最近一次执行该行代码时的时间
    float nextTime;                      //到达该时间则执行代码函数
    int totalTime;					//传出来的秒
    UILabel labelTarget;                    //更新的目标label脚本
    SpeedUpTime markLabel;                 //标记的目标，
    public TimeLimit timeLimitEvent;                  //返回极值使用
    int highest;                        //面板展示出的最大值
    /// <summary>
    /// True means the red state has not been applied yet. Toggling this flag makes each crossing of
    /// highest fire the event once rather than every frame.
    /// </summary>
    bool isSetChange;

    public bool isTimeType;

    void OnDestroy()
    {
        markLabel = null;
    }
    void Update()
    {
        if (Time.time - lastTime >= nextTime)
        {
            totalTime--;
            lastTime = Time.time;//更新上次操作的时间
        }

        //trigger
        if (totalTime < 0)
        {
            markLabel.enabled = false;
            if (timeLimitEvent!=null)
                timeLimitEvent(false,0);
            return;
        }

        if (totalTime >= highest)
        {
            if (isSetChange)
            {
                labelTarget.color = Color.red;
                if (timeLimitEvent != null)
                    timeLimitEvent(true, 100);
                isSetChange = false;
            }

        }
        else
        {
            if (!isSetChange)
            {
                isSetChange = true;
                labelTarget.color = Color.white;
                if (timeLimitEvent != null)
                    timeLimitEvent(false, 100);
            }
        }


        if (isTimeType)
        {
           
            TimeFunctionClass.Getinstance.UpdateSecondsTime(labelTarget, totalTime);
        }
        else
        {
            
            TimeFunctionClass.Getinstance.UpdateHoursTime(labelTarget, totalTime);
            
        }
    }

    /// <summary>
    /// Resets the flag so that a starting value at or above high turns the label red and fires on
    /// the next Update.
    /// </summary>
    public void ReceviceMessage(int timee , int high)
    {
        highest = high;
        isSetChange = true;
        if (markLabel == null)
            markLabel = this;
        markLabel.enabled = true;
        totalTime = TimeFunctionClass.Getinstance.ReturnSecondsSpan(0, 0, 0, 0, timee); 
        lastTime = Time.time;//更新上次操作的时间
        nextTime = 1f; //每隔1（s）执行一次

        if (labelTarget == null)
            labelTarget = this.gameObject.GetComponent<UILabel>();

        labelTarget.color = Color.white;
        
    }

}
