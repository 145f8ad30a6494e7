/*
 * Plain data holder for a day task's status, table id and task value.
 */
using UnityEngine;
using LitJson;

public class DayTask
{
    public int status;
    public int tableId;
    public int taskValue;
}
