/*
 * Keeps one lazily created instance that holds two hidden-button flags and a list of flicker
 * entries, and turns server JSON reward replies into local prop and hero updates. UpdateGiftData
 * and ActivityGiftData apply the changes through PropDataManage and HeroDataManage and return
 * GiftBagData entries that describe what was gained. SetGiftElement then looks those entries up
 * again in the stores by server id and fills paged item slots. PlayerBasicGiftData builds PropData
 * for gold, exp, exploit and diamond amounts, and UpdateNowOperation sets or removes the count of
 * a single prop.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;



/// <summary>
/// One reward entry for display. When judgeHero is 0 it is a prop, identified by type and serverid
/// and carrying a stackCount. When it is 1 it is a hero, identified by serverid alone, and type and
/// stackCount keep their defaults.
/// </summary>
public class GiftBagData{//礼包数据类


    public int judgeHero = 0;
    public PropType type;
    public int serverid;
    public int stackCount;
    
}

/// <summary>
/// Pairs a type with a status; UpdateFlickerList sets status to 0 for an entry whose type matches.
/// </summary>
public class FlickerList{//闪烁列表

    public int type;
    public int status;
}
/// <summary>
/// 服务器数据管理
/// </summary>
public class ServerDataManage {




    /// <summary>
    /// Matches the id that PlayerBasicGiftData passes for gold; DIAMOND below matches its diamond
    /// id.
    /// </summary>
    public const int GOLD = 1;//金币
    
    public const int DIAMOND = 4;//钻石






    /// <summary>
    /// Used in SetGiftElement as the propTypeID of the PropData built to draw a hero entry.
    /// </summary>
    public const int COMP = 51;
    public const int ACCELERATE = 52;
    public const int STRENGTH = 53;
    public const int LOWRECRUIT = 54;
    public const int INTERRECRUIT = 55;
    public const int HEIGHTRECRUIT = 56;
    public const int GENNERALL = 57;
    public const int MILITARY = 58;
    public const int MIDASTOUCH = 59;
    public const int SIGNIN = 60;
    public const int LOWKEY = 61;
    public const int INIERKEY = 62;
    public const int HEIGHTKEY = 63;

    /// <summary>
    /// Both flags start at 0 and are only written together through SetHiddenState.
    /// </summary>
    public int hiddenSevenDaysBtn = 0;
    public int hiddenFirstChargeBtn = 0;

    
    /// <summary>
    /// Filled by SaveFlickerData and exposed through GetFlicker.
    /// </summary>
    public List<FlickerList> m_FlickerList;



    //是否招募英雄成功
    public static bool isHire;
    /// <summary>
    /// The list is created here, so SaveFlickerData, GetFlicker and UpdateFlickerList find it
    /// non-null.
    /// </summary>
    public ServerDataManage()
    {
        
       
            m_FlickerList = new List<FlickerList>();
        
      
    }
    #region 单例模式
    /// <summary>
    /// Created on the first read of Instance and returned on every later read.
    /// </summary>
    private static ServerDataManage instance;
    /// <summary>
    /// 单例For ServerData
    /// </summary>
    public static ServerDataManage Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ServerDataManage();
            }
            return instance;
        }
    }
    #endregion

    /// <summary>
    /// Stores both values exactly as given, without any check.
    /// </summary>
    public void SetHiddenState(int sevent,int firstcharge)
    {

        hiddenSevenDaysBtn = sevent;
        hiddenFirstChargeBtn = firstcharge;
    }

    /// <summary>
    /// Appends without looking for an entry of the same type, so one type can appear several times.
    /// </summary>
    public void SaveFlickerData(FlickerList flicker)
    {
        
            m_FlickerList.Add(flicker);
        
    }


    /// <summary>
    /// Returns the stored list itself, so changes a caller makes to it change this object's state.
    /// </summary>
    public List< FlickerList> GetFlicker
    {
        get
        {
            return m_FlickerList;
        }
    }


    /// <summary>
    /// Scans in list order and clears only the first entry whose type matches; if no entry matches,
    /// nothing changes.
    /// </summary>
    public void UpdateFlickerList(int type)
    {
        for (int i = 0; i < m_FlickerList.Count; i++)
        {
            if (m_FlickerList[i].type == type)
            {
                m_FlickerList[i].status = 0;
                break;
            }
        }
    }

    /// <summary>
    /// 奖励礼包[联合]或升级
    /// </summary>
    /// <param name="updataprop">升级</param>
    /// <param name="addprop">新装备</param>
    /// <param name="resulthero">招募英雄</param>
    public List<GiftBagData> UpdateGiftData(JsonData updataprop, JsonData addprop,JsonData resulthero)
    {
        // Processes updated props, then new props, then heroes, so the returned list follows that
        // order. updataprop and addprop are indexed without a null check, so callers must pass
        // both; resulthero may be null.
        List<GiftBagData> data = new List<GiftBagData>();
        GiftBagData tempdata = null;

        //升级
        for (int i = 0; i < updataprop.Count; i++)
        {
            // Null array items are skipped, so they add no entry and change no count.
            if (updataprop[i] == null)
            {
                continue;
            }

            int serverid = TFJSONDataType.GetInstance.JsonToInt(updataprop[i]["id"].ToString());
            int stackCount = TFJSONDataType.GetInstance.JsonToInt(updataprop[i]["stackCount"].ToString());

            // Props the local store no longer holds are skipped entirely: they are neither listed
            // nor counted.
            PropData tempprop = PropDataManage.GetInstance.GetPropDataServerId(serverid);//获取道具

            if (tempprop == null)//防止被删除
            {
                continue;
            }

            PropType type = PropDataManage.GetInstance.PropTypeBack(tempprop.propTypeID);

            #region 奖励礼包
            //判断碎片是否集合
            bool addProp = true;

            // Merges repeated server ids into one entry. For example, two updates for id 7
            // carrying 3 and 2 give a single entry with stackCount 5.
            for (int ii = 0; ii < data.Count; ii++)
            {
                if (data[ii].serverid == serverid)
                {
                    data[ii].stackCount += stackCount;
                    addProp = false;
                }
            }

            if (addProp)
            {
                tempdata = new GiftBagData();
                tempdata.type = type;
                tempdata.serverid = serverid;
                tempdata.stackCount = stackCount;

                data.Add(tempdata);
            }
#endregion
            // Here stackCount is treated as an amount to add. A local count of 10 and a reply
            // value of 3 store 13.
            int count = stackCount + tempprop.propStackCount;//计算碎片数量

            PropDataManage.GetInstance.ChangeStackCount(tempprop.propServerID, count, type);//改变碎片数量


        }

        //新装备
        for (int i = 0; i < addprop.Count; i++)
        {
            if (addprop[i] != null)
            {
                // Only props with a propID greater than 0 are saved and listed. New props are not
                // merged, so each one gets its own entry.
                PropData tempprop = ChangeServerData.GetInstance.UpdatePropData(addprop[i]);

                if (tempprop.propID > 0)
                {
                    PropType type = PropDataManage.GetInstance.PropTypeBack(tempprop.propTypeID);
                    PropDataManage.GetInstance.SavePropData(tempprop);

                    tempdata = new GiftBagData();

                    tempdata.type = type;
                    tempdata.serverid = tempprop.propServerID;
                    tempdata.stackCount = tempprop.propStackCount;
                    data.Add(tempdata);
                }
            }
        }

        if (resulthero != null)
        {

            for(int i =0;i < resulthero.Count ; i ++)
            {
                HeroData heroData = ChangeServerData.GetInstance.UpdateHeroData(resulthero[i]);

				// Heroes that fail to convert are skipped; each saved hero gets an entry with
				// judgeHero set to 1.
				if (heroData != null) {
				
					HeroDataManage.GetInstance.SaveHeroData (heroData);
					tempdata = new GiftBagData ();

					tempdata.judgeHero = 1;

					tempdata.serverid = heroData.serverID;

					data.Add (tempdata);

				}
            }

            // The hero store and the game manager are refreshed once after the loop whenever the
            // array has items, even if none of them converted.
            if (resulthero.Count > 0)
            {
                
            HeroDataManage.GetInstance.StorHeroData();

            TFGameManager.instance.UpdateAddHeroData();

        
            }
           
        }


        return data;
    }
    /// <summary>
    /// 服务器请求活动信息所获得的礼包
    /// </summary>
    /// <param name="addprop"></param>
    /// <param name="updataprop"></param>
    /// <returns></returns>
    public List<GiftBagData> ActivityGiftData(JsonData addprop, JsonData updataprop)
    {
        // Takes one JSON object for each argument rather than arrays. addprop is converted without
        // a null check, while updataprop may be null.
        List<GiftBagData> data = new List<GiftBagData>();
        
        GiftBagData tempdata = null;

        
        PropData tempprop = ChangeServerData.GetInstance.UpdatePropData(addprop);

        if (tempprop.propID > 0)
        {
            PropType type = PropDataManage.GetInstance.PropTypeBack(tempprop.propTypeID);
            PropDataManage.GetInstance.SavePropData(tempprop);

            tempdata = new GiftBagData();

            tempdata.type = type;
            tempdata.serverid = tempprop.propServerID;
            tempdata.stackCount = tempprop.propStackCount;
            data.Add(tempdata);
        }





        if (updataprop != null)
        {
            int serverid = TFJSONDataType.GetInstance.JsonToInt(updataprop["id"].ToString());

            int stackCount = TFJSONDataType.GetInstance.JsonToInt(updataprop["stackCount"].ToString());

            PropData prop = PropDataManage.GetInstance.GetPropDataServerId(serverid);

            if (prop != null)//防止被删除
            {

                PropType type = PropDataManage.GetInstance.PropTypeBack(prop.propTypeID);

                #region 奖励礼包
                //判断碎片是否集合
                bool addProp = true;

                // If the updated prop has the same server id as the new prop listed above, its
                // stackCount is added to that entry.
                for (int ii = 0; ii < data.Count; ii++)
                {
                    if (data[ii].serverid == serverid)
                    {
                        data[ii].stackCount += stackCount;
                        addProp = false;
                    }
                }

                if (addProp)
                {
                    tempdata = new GiftBagData();
                    tempdata.type = type;
                    tempdata.serverid = serverid;
                    // Here the reply's stackCount is the new total, so the entry shows the gain. A
                    // server value of 15 and a local value of 10 list 5.
                    tempdata.stackCount = stackCount - prop.propStackCount;

                    data.Add(tempdata);
                }
                #endregion
                // The count is set straight to the server total, unlike UpdateGiftData, which adds
                // the value to the local count.
                int count = stackCount;//计算碎片数量

                PropDataManage.GetInstance.ChangeStackCount(prop.propServerID, count, type);//改变碎片数量



            }

        }




        return data;
    }
    /// <summary>
    /// 标准data数据  生成接口 碎片从11 开始
    /// </summary>
    /// <param name="json"></param>
    public List<PropData> PlayerBasicGiftData(JsonData json)
    {
        // Reads four numeric fields and adds an entry only for positive amounts, using ids 1 to 4
        // in the order gold, exp, exploit, diamond. For example, gold 0 and exp 50 give one entry
        // with id 2 and count 50.
        List<PropData> list = new List<PropData>();
        int tempgold = (int)json["gold"];
        if (tempgold > 0)
        {
            list.Add(PropdataCallBack(1,tempgold));


        }

        int tempexp = (int)json["exp"];
        if (tempexp > 0)
        {
            list.Add(PropdataCallBack(2,tempexp));


        }

        int tempexploit = (int)json["exploit"];
        if (tempexploit > 0)
        {
            list.Add(PropdataCallBack(3,tempexploit));


        }

        int tempdiamond = (int)json["diamond"];
        if (tempdiamond > 0)
        {
            list.Add(PropdataCallBack(4, tempdiamond));
        }

        return list;
    }

    public PropData PropdataCallBack(int id,int value)
    {
        PropData result = new PropData();
        // The result is whatever StoreXMLDataManage returns for this id with 11 as the second
        // argument; only its stack count is then set to value.
        result = StoreXMLDataManage.GetInstance.GetXmlTotalData(id, 11);

        result.propStackCount  = value;

        return result;
    }

    public void SetGiftElement(List<GiftBagData> giftBaglist, Transform pageParent, int pagecount,EventDelegate.Callback GiftBagOnEquipClick,EventDelegate.Callback GiftGabHeroClick)
	{
         // Works in three passes. It collects the prop entries, fetches a full PropData for each,
         // and then fills the slots page by page, with heroes drawn inline.
         WindowElementFunction windowElementClass = new WindowElementFunction();
        Transform tempPage = null;

        int itemCount = 0;

        List<PropData> prop = new List<PropData>();

        for (int ii = 0; ii < giftBaglist.Count; ii++)
        {
            if (giftBaglist[ii].judgeHero == 0)
            {
                // Hero entries are left out here, so tempPropData holds props only.
                PropData tempProp = PropDataManage.GetInstance.GetPropDataByServerID(giftBaglist[ii].type, giftBaglist[ii].serverid);

                prop.Add(tempProp);
            }
        }
        List<PropData> tempPropData = new List<PropData>();

            for (int ii = 0; ii < prop.Count; ii++)
            {
                PropData tempProp = new PropData();

                tempProp = PropDataManage.GetInstance.GetPropData(prop[ii]);

                tempPropData.Add(tempProp);
           }


        for (int i = 0; i < giftBaglist.Count; i++)
        {
            // Each page holds pagecount slots, and hero entries use slots too. With pagecount 8,
            // entries 0 to 7 go to Page_0 as item_0 to item_7, and entry 8 starts Page_1 at
            // item_0.
            if (i % pagecount == 0)
            {
                tempPage = pageParent.Find("Panel/ClipPanel/Gird/Page_" + i / pagecount);

                itemCount = 0;
            }

            Transform tempItem = tempPage.Find("item_" + itemCount);

            itemCount++;

            if (giftBaglist[i].judgeHero == 0 )
            {
                for (int jj = 0; jj < tempPropData.Count; jj++)
                {
                    if (giftBaglist[i].serverid == tempPropData[jj].propServerID)
                    {
                        // The slot shows the reward amount rather than the held count, with the
                        // level shown as 0.
                        tempPropData[jj].propStackCount = giftBaglist[i].stackCount;

                            tempPropData[jj].propLevel = 0;
				        FillChildElement fillData = DrawPageFunction.PropElement(tempPropData[jj]);
					
				       windowElementClass.SetSingleItemElement(fillData, tempItem, TextureType.Prop, GiftBagOnEquipClick);
                    }
                }
            }
            else 
            {

                // A hero is drawn through a PropData built from its head icon, name, color and
                // server id. If the hero is not found, the slot stays untouched.
                HeroData tempHero = HeroDataManage.GetInstance.GetHeroServerIdData(giftBaglist[i].serverid);
                if (tempHero != null)
                {
                    PropData prop2 = new PropData();

                    prop2.propItemID = tempHero.headIconID;

                    prop2.propName = tempHero.heroName;

                    prop2.propQuality = tempHero.color;

                    prop2.propServerID = tempHero.serverID;

                    prop2.propTypeID = COMP;

                    FillChildElement fillData = DrawPageFunction.PropElement(prop2);

                    windowElementClass.SetSingleItemElement(fillData, tempItem, TextureType.HeroHead, GiftGabHeroClick);

                }
            }
            

        }
        
    }

    /// <summary>
    /// 更新目前操作的碎片数据
    /// </summary>
    /// <param name="updatjson"></param>
    public void UpdateNowOperation(JsonData updatjson,PropType type)
    {
        // A null reply leaves the store unchanged.
        if (updatjson == null)
        {
            return;
        }
        int serverid = TFJSONDataType.GetInstance.JsonToInt(updatjson["id"].ToString());

        int tempCount = TFJSONDataType.GetInstance.JsonToInt(updatjson["stackCount"].ToString());


        // A server count of 0 or less removes the prop. A positive count replaces the local count,
        // so a reply of 4 stores 4.
        if (tempCount <= 0)
        {
            PropData tempprop = PropDataManage.GetInstance.GetPropDataByServerID(type, serverid);//获取道具

            if (tempprop != null)//防止被删除
            {
                tempprop.propStackCount = 0;//设置碎片数量

                PropDataManage.GetInstance.RemovePropDataByServerID(type, tempprop);
            }

        }
        else
        {
            PropDataManage.GetInstance.ChangeStackCount(serverid, tempCount, type);//改变碎片数量
        }


    }
}
