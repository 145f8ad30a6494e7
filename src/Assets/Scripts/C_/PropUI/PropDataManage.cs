/*
 * Keeps the player's item inventory in memory in a single lazily created instance. It holds a main
 * bag grouped by item type, a hidden bag of equipment copies tagged with the hero that owns them,
 * and a cache of attribute lists per equipment id. Items enter the main bag through SavePropData,
 * which either replaces an entry with the same server id or appends it at a key equal to the
 * bucket's current count. Removals renumber the bucket through UpdatePropDataType so those keys
 * stay 0..n-1. When main-bag equipment changes level, stack or chip count, its stats are
 * recomputed as basic + (level - 1) * ratio for each attribute type 1..6. The class also sorts
 * lists for display and builds the text for the tower-skill and PK-skill dialogs.
 */
using System;
using System.Collections.Generic;
public class PropDataManage  
{
    public string profrssAll = "火·冰·武·奥【魔导士】"; //职业
    /// <summary>
    /// The constructor is private, so GetInstance is the only way to obtain the object. It creates
    /// every collection, so callers never see a null bag, hidden bag or cache.
    /// </summary>
    private  PropDataManage()
    {
        m_PropType_List = new SortedDictionary<PropType, Dictionary<int,PropData>>();
        m_EquipXmlAttribute_Dict = new Dictionary<int, List<Attribute>>();
        m_HideBag_List = new List<PropData>();
        // Positions here match GetEquipPart, which treats its argument as 1-based: part 1 is the
        // first entry and part 6 the last.
        m_EquipPart_List = new List<string>()
        {
		   "武器",
		   "披风",
		   "胸甲",
		   "护腕",
		   "鞋子",
		   "饰品",
        };
        // Read by GetProfess with the same 1-based numbering as the equipment parts: 1 to 8 map to
        // these entries in order.
        m_Profess_List = new List<string>()
        {
		    "火系魔导士",
		    "冰系魔导士",
		    "武系魔导士",
		    "奥系魔导士",
		    "初阶魔导士",
		    "中阶魔导士",
		    "高阶魔导士",
		    "宗师阶魔导士",
        };
        // Indexed from 0 by Attribute(number). Each entry is a label prefix, and the value is
        // appended after it.
        m_EquipAttribute_List = new List<string>()
        {
            "β\n[-][ffff00]等    级:[-]β\n",
            "β\n[-][ffff00]攻    击:[-]β\n", 
            "β\n[-][ffff00]攻    速:[-]β\n",
            "β\n[-][ffff00]范    围:[-]β\n",
            "β\n[-][ffff00]血    量:[-]β\n", 
        };
        // Indexed from 0 by HeroAttributeName. It has one more entry than the equipment list, so
        // the same number can reach a different label in the two lists.
        m_HeroAttributeName_List = new List<string>()
        { 
            "β\n[-][ffff00]等    级:[-]β\n",
            "β\n[-][ffff00]PK 战力:[-]β\n",
            "β\n[-][ffff00]攻    击:[-]β\n", 
            "β\n[-][ffff00]攻    速:[-]β\n",
            "β\n[-][ffff00]范    围:[-]β\n",
            "β\n[-][ffff00]血    量:[-]β\n", 
        };
    }
    /// <summary>
    /// Lazy accessor: the first read creates the instance, and every later read returns that same
    /// object.
    /// </summary>
    public static PropDataManage GetInstance
    {
        get
        {
            if(instance == null)
            {
                instance = new PropDataManage();
            } 
            return instance;
        }
    } 
    
    /// <summary>
    /// 保存PropData道具数据
    /// </summary>
    /// <param name="propdata"></param>
    public void SavePropData(PropData propdata)
    {
        // A null argument is ignored, so nothing is stored and no bucket is created.
        if(propdata == null)
        {
            return;
        }
        // The bucket is chosen by the item's own propTypeID, not by any type the caller holds.
        // Because of this, re-saving during UpdatePropDataType puts each item back into the bucket
        // its data names.
        PropType type = (PropType)Enum.ToObject(typeof(PropType), propdata.propTypeID);
        // Replace path: if an item with the same server id is already in this type's bucket, the
        // slot is overwritten and the method returns. The equipment price lookup and stat
        // recompute below are skipped on this path. Writing back to the slot right before
        // returning means the enumerator is never advanced after the change.
        if (m_PropType_List.Count > 0)
        {
            foreach(var prop in m_PropType_List)
            {
                if(type == prop.Key)
                {
                    foreach(var item in prop.Value)
                    {
                        if(item.Value.propServerID == propdata.propServerID)
                        {
                            prop.Value[item.Key] = propdata; 
                            return;
                        }
                    }
					break;
                }
            }
        }
        // Append path: the bucket is created on first use.
        if (!m_PropType_List.ContainsKey(type))
        {
            Dictionary<int, PropData> d = new Dictionary<int, PropData>();
            m_PropType_List.Add(type, d);
        }
        // The new key is the bucket's current size. Example: with keys 0,1,2 the next item gets
        // key 3. This works only while keys stay dense, which is why removals renumber the bucket.
        int count = GetPropTypeDataCount(type);
       
		// Only equipment gets its upgrade price from the equipment table and its four stat values
		// recomputed before it is stored.
		if (type == PropType.equiptype)
        {
            EquipXmlData equipdata = StoreXMLDataManage.GetInstance.GetEquipDataById(propdata.propID);
            if (equipdata != null)
            {
                propdata.strongPrice = equipdata.strongPrice;
                propdata.strongPriceArg = equipdata.strongPriceArg;
            }
			EquipCompValue(propdata, PropType.equiptype);
        }
        // Dictionary.Add throws if the key already exists, so the key-equals-count rule must hold
        // here.
        m_PropType_List[type].Add(count, propdata);
    }  
    
    /// <summary>
    /// 取得所有的PropData道具数据
    /// </summary>
    /// <returns></returns>
    public SortedDictionary<PropType, Dictionary<int, PropData>> GetPropAll
    {
        // Returns the live store, not a copy, so any change a caller makes to it changes the
        // inventory.
        get
        {
            return m_PropType_List;
        }
    }
	/// <summary>
	/// 改变背包里装备排序
	/// </summary>
	/// <param name="propdata"></param>
	/// <param name="type"></param>
	public void UpdatePropDataType(PropData propdata, PropType type)
	{
		// Renumbers a single bucket. Step 1 copies the bucket's entries into a temporary map and
		// empties the bucket. Step 2 re-saves each entry through SavePropData, which hands out
		// keys 0,1,2… in the order the entries are enumerated. Example: after removing key 1 from
		// keys 0,1,2, the two survivors come back as 0 and 1, and the next append gets key 2
		// without a collision.
		SortedDictionary<PropType, Dictionary<int, PropData>> dicTemp = new SortedDictionary<PropType, Dictionary<int, PropData>>();
		foreach (var prop in m_PropType_List)
		{
			if (prop.Key == type)
			{
				if (!dicTemp.ContainsKey(prop.Key))
				{
					Dictionary<int, PropData> d1 = new Dictionary<int, PropData>();
					dicTemp.Add(prop.Key, d1);
				}
				foreach (var item in prop.Value)
				{
					dicTemp[prop.Key].Add(item.Key, item.Value);
					
				}
				// Only the inner dictionary is cleared, and the bucket stays in the outer map.
				// Clearing the outer map would change it while it is being enumerated.
				prop.Value.Clear();
			}
		}
		foreach(var prop in dicTemp)
		{
			foreach (var item in prop.Value)
			{
				SavePropData(item.Value);
			}
		}
		// The passed item is saved again only when its stack count is above 0. Removal callers
		// pass a stub with a count of 0 so the item they just removed is not put back.
		if (null != propdata && propdata.propStackCount > 0)
		{
			SavePropData(propdata);
		}
	}
	/// <summary>
	/// 重新装备PK战力
	/// </summary>
	/// <param name="type"></param>
	public void EquipCompValue(PropData prop, PropType type)
	{
        // Totals the item's attributes per type 1..6 at its current level. HeroDataManage turns
        // those totals into the four stat values copied below.
        Dictionary<int, int> itemdict = GetPropByEquipAttribute(prop.propServerID, prop);
        CompAttributeValue comp = HeroDataManage.GetInstance.AttributeValueBack(itemdict);//算战力背景
        // When AttributeValueBack returns null, the item keeps whatever stat values it already
        // had.
        if (comp != null)
        {
            prop.atkValue = comp.atkValue;
            prop.atkSpeedValue = comp.atkSpeedValue;
            prop.rangValue = comp.rangValue;
            prop.hpValue = comp.hpValue;
		}
	}
    /// <summary>
    /// 得到1命属性PropData之间的属性值
    /// </summary>
    /// <param name="serverid"></param>
    public Dictionary<int, int> GetPropByEquipAttribute(int serverid, PropData prop)
    {
        // The attributes are copied first, so the sums below never touch the item's own Attribute
        // objects. EquipAttribute returns an empty list rather than null, so the result here is a
        // map with all six keys.
        List<Attribute> attribute = EquipAttribute(prop.prop_List);
        if (attribute != null)
        {
            Dictionary<int, int> attributevaluelist = new Dictionary<int, int>();

            int value = 0;
			// Keys 1..6 are always present, and any type with no attribute maps to 0. Types
			// outside 1..6 are ignored. Example: attributes {type 1, basic 10, ratio 3} and {type
			// 1, basic 5, ratio 0} at propLevel 5 give 10 + 4*3 + 5 = 27 under key 1.
			for (int j = 1; j < 7; j++)
            {
                for (int i = 0; i < attribute.Count; i++)
                {
                    if (j == attribute[i].type)//取得
                    {
                        value += (attribute[i].basic + (prop.propLevel - 1) * attribute[i].ratio);
                    }
                }
                attributevaluelist.Add(j, value); value = 0;
            }
            return attributevaluelist;
        }
        return null;
    }
    public List<Attribute> EquipAttribute(List<Attribute> prop_List)
    {
        // Copies only type, basic and ratio into new Attribute objects. A null or empty input
        // gives an empty list.
        List<Attribute> listattribute = new List<Attribute>();
        if (prop_List == null || prop_List.Count == 0)
        {
            return listattribute;
        }
        for (int i = 0; i < prop_List.Count; i++)
        {
            Attribute attribute = new Attribute();
            attribute.type = prop_List[i].type;
            attribute.basic = prop_List[i].basic;
            attribute.ratio = prop_List[i].ratio;
            listattribute.Add(attribute);
        }
        return listattribute;
    }
    /// <summary>
    /// 按类型和ID查找
    /// </summary>
    /// <param name="type"></param>
    /// <param name="id"></param>
    public PropData GetPropDataByID(PropType type, int id)
    {
		// Returns the first item in the bucket whose table id matches. When several stacks share a
		// table id, which one comes first depends on the order the dictionary is enumerated.
		foreach (var prop in m_PropType_List) {
			if (prop.Key == type) {
				foreach (var item in prop.Value) {
					if (item.Value.propID == id) {
						return item.Value;
					}
				}
			}
		}
        return null;
    }
	/// <summary>
	/// 按类型和ID查找,list类型
	/// </summary>
	/// <param name="type"></param>
	/// <param name="id"></param>
	public List<PropData> GetPropListDataByID(PropType type, int propid)
	{
        // Unlike GetPropDataByID, this collects every item of the type with that table id, and it
        // returns an empty list when there is none.
        List<PropData> proptemp = new List<PropData>();
		foreach (var prop in m_PropType_List) {
			if (prop.Key == type) {
				foreach (var item in prop.Value) {
                    if (item.Value.propID == propid)
                    {
                        proptemp.Add(item.Value);
					}
				}
			}
		}
        return proptemp;
	}
    /// <summary>
    /// 按类型和ServerID查找
    /// </summary>
    /// <param name="type"></param>
    /// <param name="id"></param>
    public PropData GetPropDataByServerID(PropType type, int serverid)
    {
        // The server id identifies a single item, so the first match is the only one this lookup
        // expects.
        foreach (var prop in m_PropType_List)
        {
            if (prop.Key == type)
            {
                foreach (var item in prop.Value)
                {
                    if (item.Value.propServerID == serverid)
                    {
                        return item.Value;
                    }
                }
            }
        }
        return null;
    }
    public PropData GetPropByServerID(int serverid)
    {
        // Searches all buckets in PropType order.
        foreach (var prop in m_PropType_List)
        {
            foreach (var item in prop.Value)
            {
                if (item.Value.propServerID == serverid)
                {
                    return item.Value;
                }
            }
        }
        return null;
    }

	public PropData GetPropDataByID(int id){
		// Searches every bucket in PropType order and returns the first item with this table id,
		// or null.
		foreach (var prop in m_PropType_List) {
			foreach (var item in prop.Value) {
				if (item.Value.propID == id) {
					return item.Value;
				}
			}
		}
		return null;
	}
    /// <summary>
    /// 取得某种道具的所有数据 加 消耗品
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public List<PropData> GetPropDataByPropType(PropType type)
    {
        List<PropData> proplist = new List<PropData>();
        foreach (var prop in m_PropType_List)
        {
            if (type == prop.Key)
            {
                foreach (var item in prop.Value)
                {
                    // This writes into the stored objects, not into copies: every non-equipment
                    // item of the type has its level set to 0 whenever this list is requested.
                    if (type != PropType.equiptype)
                    {
                        item.Value.propLevel = 0;
                    }
                    proplist.Add(item.Value);
                }
            }
        }
        // Sorts the new list by the rules in StorProp. The bucket's own keys and order are left as
        // they were.
        proplist = StorProp(proplist,type);
        return proplist;
    }
    /// <summary>
    /// 取得某一种道具的数量
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetPropTypeDataCount(PropType type)
    {
        // Returns the bucket's size, or 0 when the type has never been stored.
        if (m_PropType_List.ContainsKey(type))
        {
            foreach (var prop in m_PropType_List)
            {
                if (type == prop.Key)
                {
                    return prop.Value.Count;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// 按装备位置取装备背包
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, PropData> GetPropDateByEquipPart()
    {
        // Returns the live equipment bucket itself. It is null until the first piece of equipment
        // has been saved.
        foreach(var prop in m_PropType_List)
        {
            if(prop.Key == PropType.equiptype)
            {
                return prop.Value;
            }
        }
        return null;
    }
    /// <summary>
    /// 按约定的服务器唯一ServerID来移除道具信息
    /// </summary>
    /// <param name="type"></param>
    /// <param name="propdata"></param>
	public void RemovePropDataByServerID(PropType type, PropData propdata)
    {
        // Removes the first item in the bucket whose server id matches, then renumbers the bucket
        // so the keys stay dense.
        if(m_PropType_List == null)
        {
            return;
        }
        foreach(var prop in m_PropType_List)
        {
            if(type == prop.Key)
            {
                if(prop.Value == null)
                {
                    return;
                }
                foreach(var item in prop.Value)
                {
                    if(item.Value.propServerID == propdata.propServerID)
                    {
                        // Returning right after Remove and the renumbering matters: both change
                        // collections that are being enumerated, so the loops must not run another
                        // step.
                        prop.Value.Remove(item.Key);  
                        // Whether the removed item comes back depends on the stack count of
                        // propdata. ChangeStackCount passes a count of 0 so the item stays gone.
                        UpdatePropDataType(propdata, type);
                        return;
					}
                }
            }
        }  
    }
    /// <summary>
    /// 按ID修改装备之，谁穿
    /// </summary>
    /// <param name="id"></param>
    /// <param name="ownerheroid"></param>
    public void UpdatePropDataByID(PropType type, int id, int ownerheroid)
    {
        // The id is compared with the server id, not the table id. The sorted list holds the same
        // objects as the bucket, so the owner change also lands in the inventory. This call also
        // resets the levels of non-equipment items, as GetPropDataByPropType does.
        List<PropData> proptypedata = GetPropDataByPropType(type);
        for(int i=0;i<proptypedata.Count;i++)
        {
            if(proptypedata[i] != null && proptypedata[i].propServerID == id)
            {
                proptypedata[i].propOwnerHeroId = ownerheroid;
            }
        } 
    }

 

    /// <summary>
    /// 得到那个部位
    /// </summary>
    /// <param name="number"></param>
    public string GetEquipPart(int number)
    {
        // A 1-based lookup: number 1 gives index 0. A value of 0, a negative value or one above
        // the list size gives an empty string.
        for (int i = 0; i < m_EquipPart_List.Count; i++)
        {
            if (i == number - 1)
            {
                return m_EquipPart_List[i];
            }

        }
        return string.Empty;
    }
    /// <summary>
    /// 得到职业名字
    /// </summary>
    /// <param name="number"></param>
    /// <returns></returns>
    public string GetProfess(int number)
    {
        // The same 1-based rule as GetEquipPart: 1 to 8 give a name, and any other value gives an
        // empty string.
        for (int i = 0; i < m_Profess_List.Count; i++)
        {
            if (i == number - 1)
            {
                return m_Profess_List[i];
            }
        }
        return string.Empty;
    }
    /// <summary>
    /// 保存隐藏背包数据
    /// </summary>
    public void SaverHideBagData(PropData propdata)
    {
        // Fills the upgrade price on the caller's object, then stores a field-by-field copy. Later
        // changes the caller makes to its own object therefore do not reach the hidden bag.
        EquipXmlData equipdata = StoreXMLDataManage.GetInstance.GetEquipDataById(propdata.propID);
        if (equipdata != null)
        {
            propdata.strongPrice = equipdata.strongPrice;
            propdata.strongPriceArg = equipdata.strongPriceArg;
        }
        PropData item = GetPropData(propdata);
        m_HideBag_List.Add(item);
    }

    public PropData GetHidBagByOwnerHeroID(int ownerheroid, int part)
    {
        // Returns the first hidden item on this hero in this equipment part, or null.
        for (int i = 0; i < m_HideBag_List.Count; i++)
        {
            if (m_HideBag_List[i].propOwnerHeroId == ownerheroid && m_HideBag_List[i].propPart == part)
            {
                return m_HideBag_List[i];
            }
        }
        return null;
    }
    public void ChangeHidBagByOwnerHeroID(int ownerheroid, int serverid, PropData prop)
    {
        // No break here: every entry matching both the hero and the server id is replaced by the
        // same object.
        for (int i = 0; i < m_HideBag_List.Count; i++)
        {
            if (m_HideBag_List[i].propOwnerHeroId == ownerheroid && m_HideBag_List[i].propServerID == serverid)
            {
                m_HideBag_List[i] = prop;
            }
        }
    }

    /// <summary>
    /// 得到隐藏背包数据
    /// </summary> 
    public PropData GetHidBagByServerId(int serverid)
    {
        for (int i = 0; i < m_HideBag_List.Count; i++)
        {
            if (m_HideBag_List[i].propServerID == serverid)
            {
                return m_HideBag_List[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Only the stored level changes. Main-bag equipment gets its stats recomputed after a level
    /// change, but hidden-bag entries do not.
    /// </summary>
    public void ChangeHidBagEquipLevel(int serverid, int level)
    {
        for (int i = 0; i < m_HideBag_List.Count; i++)
        {
            if (m_HideBag_List[i].propServerID == serverid)
            {
                m_HideBag_List[i].propLevel = level;
            }
        }
    }
    /// <summary>
    /// 按ownerheroid取隐藏背包装备
    /// </summary>
    /// <param name="ownerheroid"></param>
    /// <returns></returns>
    public Dictionary<int, int> GetHidBagEquip(int ownerheroid)
    {
        // Totals every hidden item of this hero by attribute type 1..6, using each item's own
        // level. Example: two type-1 attributes {basic 10, ratio 2, level 3} and {basic 4, ratio
        // 1, level 1} give 14 + 4 = 18 under key 1.
        List<Attribute> listattribute = HeroEquipAttribute(ownerheroid);
        Dictionary<int, int> attributevaluelist = new Dictionary<int, int>();

        int value = 0;
		for (int j = 1; j < 7; j++)
        {
            for (int i = 0; i < listattribute.Count; i++)
            {
                if (j == listattribute[i].type)//取得
                {
                    value += (listattribute[i].basic + (listattribute[i].level - 1) * listattribute[i].ratio);
                }
            }
            attributevaluelist.Add(j, value);
            value = 0;
        }

        return attributevaluelist;
    }
    /// <summary>
    /// 按ownerheroid取隐藏背包装备的属性
    /// </summary>
    /// <param name="ownerheroid"></param>
    /// <returns></returns>
    public List<Attribute> HeroEquipAttribute(int ownerheroid)
    {
        // Flattens the attributes of all hidden items owned by the hero. Each copy carries its
        // item's propLevel, because items at different levels scale differently.
        List<Attribute> listattribute = new List<Attribute>();
        for (int i = 0; i < m_HideBag_List.Count; i++)
        {
            if (m_HideBag_List[i].propOwnerHeroId == ownerheroid)
            {
                for (int j = 0; j < m_HideBag_List[i].prop_List.Count; j++)
                {
                    Attribute attribute = new Attribute();
                    attribute.type = m_HideBag_List[i].prop_List[j].type;
                    attribute.basic = m_HideBag_List[i].prop_List[j].basic;
                    attribute.ratio = m_HideBag_List[i].prop_List[j].ratio;
                    attribute.level = m_HideBag_List[i].propLevel;
                    listattribute.Add(attribute);
                }
            }
        }
        return listattribute;
    }
    /// <summary>
    /// Removes the first hidden item that matches both the server id and the hero and returns it.
    /// With no match it returns a new empty PropData rather than null.
    /// </summary>
    public PropData UnlodHidBagByEquiServerID(int serverid, int ownerheroid)
    {

        PropData equip = new PropData();
        for (int i = 0; i < m_HideBag_List.Count; i++)
        {
            if (m_HideBag_List[i].propServerID == serverid && m_HideBag_List[i].propOwnerHeroId == ownerheroid)
            {
                equip = m_HideBag_List[i];
                m_HideBag_List.Remove(m_HideBag_List[i]);
                // The break is needed because the list has just been changed. Continuing the loop
                // would skip the entry that moved into this index.
                break;
            }
        }
        return equip;
    }
    public void UnlodHidEquipServerID(int serverid)
    {
        // Removes only the first hidden item with this server id, whatever hero holds it.
        for (int i = 0; i < m_HideBag_List.Count; i++)
        {
            if (m_HideBag_List[i].propServerID == serverid)
            {
                m_HideBag_List.Remove(m_HideBag_List[i]);
                break;
            }
        }
    }
    /// <summary>
    /// 取得隐藏背包所有数据
    /// </summary>
    /// <returns></returns>
    public List<PropData> GetAllHidBagByEqui
    {
        // Returns the live hidden-bag list, so callers can change it directly.
        get {
            return m_HideBag_List;
        }
    }
    /// <summary>
    /// The argument is compared with each item's owner hero id. Matching items go back into the
    /// main bag with owner 0, and all the others are kept. The hidden list is then rebuilt from the
    /// kept items, so it is never changed while the loop reads it.
    /// </summary>
    public void UnlodHeroHidBagAllEquip(int serverid)
    {
        List<PropData> tempList = new List<PropData>();
        for (int i = 0; i < m_HideBag_List.Count; i++)
        {
            if (m_HideBag_List[i].propOwnerHeroId == serverid)
            {
                PropData propdata = new PropData();
                propdata = m_HideBag_List[i];
                propdata.propOwnerHeroId = 0;
                // SavePropData replaces an entry with the same server id if one exists; otherwise
                // it appends the item.
                SavePropData(propdata);
            }
            else
            {
                tempList.Add(m_HideBag_List[i]);
            }
        } 
        m_HideBag_List.Clear();
        for (int i = 0; i < tempList.Count; i++)
        {
            m_HideBag_List.Add(tempList[i]);
        }
    }
    /// <summary>
    /// 取得单个道具
    /// </summary>
    /// <param name="propdata"></param>
    /// <returns></returns>
    public PropData GetPropData(PropData propdata)
    {
        // Builds a detached copy with fresh Attribute objects, so the copy and the source can
        // change independently.
        PropData tempprop = new PropData();
        tempprop.propTypeID = propdata.propTypeID;
        tempprop.propID = propdata.propID;
        tempprop.propOwnerHeroId = propdata.propOwnerHeroId;
        tempprop.propName = propdata.propName;
        tempprop.propLevel = propdata.propLevel;
        tempprop.propPart = propdata.propPart;
        tempprop.propPrice = propdata.propPrice;
        tempprop.propServerID = propdata.propServerID;
        tempprop.propStar = propdata.propStar;
        tempprop.propQuality = propdata.propQuality;
        tempprop.propStackCount = propdata.propStackCount;
        tempprop.propPrice = propdata.propPrice;
        tempprop.propUseLevel = propdata.propUseLevel;
        tempprop.propVacation = propdata.propVacation;
        tempprop.propItemID = propdata.propItemID;
        tempprop.propIntroduce = propdata.propIntroduce;
        tempprop.isRandom = propdata.isRandom;
        tempprop.propCurChip = propdata.propCurChip;
        tempprop.strongPrice = propdata.strongPrice;
        tempprop.strongPriceArg = propdata.strongPriceArg;
        tempprop.atkValue = propdata.atkValue;
        tempprop.atkSpeedValue = propdata.atkSpeedValue;
        tempprop.rangValue = propdata.rangValue;
        tempprop.hpValue = propdata.hpValue;
        // The copy always gets a list, which is empty when the source has none. Attribute levels
        // are not copied here; HeroEquipAttribute supplies them from the item's propLevel.
        tempprop.prop_List = new List<Attribute>();
        if (propdata.prop_List != null)
        {
            for (int j = 0; j < propdata.prop_List.Count; j++)
            {
                Attribute attribute = new Attribute();
                attribute.type = propdata.prop_List[j].type;
                attribute.basic = propdata.prop_List[j].basic;
                attribute.ratio = propdata.prop_List[j].ratio;
                tempprop.prop_List.Add(attribute);
                // The list built so far is passed through StorAttribute after each attribute is
                // added, and the result replaces it.
                tempprop.prop_List = StoreXMLDataManage.GetInstance.StorAttribute(tempprop.prop_List);
            }
        }
        return tempprop;
    }
    /// <summary>
    /// 得到装备属性名字
    /// </summary>
    /// <param name="number"></param>
    /// <returns></returns>
    public string Attribute(int number)
    {
        // A 0-based lookup into five labels. An index outside 0..4 returns the number itself as
        // text. Example: 7 gives "7".
        for (int i = 0; i < m_EquipAttribute_List.Count; i++)
        {
            if (i == number)
            {
                return m_EquipAttribute_List[i];
            }
        }
        return number.ToString();
    }
    public string HeroAttributeName(int number)
    {
        // A 0-based lookup into six labels. An index outside 0..5 returns the number itself as
        // text.
        for (int i = 0; i < m_HeroAttributeName_List.Count; i++)
        {
            if (i == number)
            {
                return m_HeroAttributeName_List[i];
            }
        }
        return number.ToString();
    }
    /// <summary>
    /// 保存装备通过EquipXml.xml取得的属性
    /// </summary>
    /// <param name="equipid"></param>
    /// <param name="attribut"></param>
    public void SaveEquipXmlAttributeData(int equipid, List<Attribute> attribut)
    {
        // The first list saved for an equipment id is kept, and later saves for that id are
        // ignored. The stored list is the result of StorAttribute, not the caller's list.
        List<Attribute> tempList = StoreXMLDataManage.GetInstance.StorAttribute(attribut);
        if (!m_EquipXmlAttribute_Dict.ContainsKey(equipid))
        {
            m_EquipXmlAttribute_Dict.Add(equipid, tempList);
        }
    }
    /// <summary>
    /// 取得装备通过EquipXml.xml取得的属性
    /// </summary>
    /// <param name="equipid"></param>
    public List<Attribute> GetEquipXmlAttribute(int equipid)
    {
        // Returns the cached list itself, or null when the id was never saved.
        foreach (KeyValuePair<int, List<Attribute>> item in m_EquipXmlAttribute_Dict)
        {
            if (item.Key == equipid)
            {
                return item.Value;
            }
        }
        return null;
    }
    public PropData GetPropDataServerId(int serverid)
    {
        // Searches all buckets in PropType order and returns the first item with this server id,
        // or null.
        foreach(var prop in m_PropType_List)
        {
            foreach (var item in prop.Value)
            {
                if (item.Value.propServerID == serverid)
                {
                    return item.Value;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// 改变单个prop的数量
    /// </summary>
    /// <param name="serverid"></param>
    /// <param name="count"></param>
    /// <param name="type"></param>
    public void ChangeStackCount(int serverid, int count, PropType type)
    {
        // A count of 0 removes the item. The stub carries a stack count of 0 so the renumbering
        // does not add it back.
        if (count == 0)
        {
            PropData prop = new PropData();
            prop.propServerID = serverid;
            prop.propStackCount = count;
            RemovePropDataByServerID(type, prop);
            return;
        }
        foreach(var prop in m_PropType_List)
        {
            if(type == prop.Key)
            {
                foreach(var item in prop.Value)
                {
                    if(item.Value.propServerID == serverid)
                    {
                        // For equipment the stats are recomputed after the stack count is set, so
                        // the new count is used in the recompute.
                        prop.Value[item.Key].propStackCount = count;
						if(type == PropType.equiptype)
						{
							EquipCompValue(item.Value, type);
						}
                        return;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 改变碎片进度
    /// </summary>
    /// <param name="serverid"></param>
    /// <param name="count"></param>
    /// <param name="type"></param>
    public void ChangeUpStackCount(int serverid, int count, PropType type)
    {
        // Updates the chip progress on the main-bag item and recomputes its stats, whatever its
        // type. The hidden bag is searched only when the main bag has no such item.
        foreach (var prop in m_PropType_List)
        {
            if (type == prop.Key)
            {
                foreach (var item in prop.Value)
                {
                    if (item.Value.propServerID == serverid)
                    {
                        prop.Value[item.Key].propCurChip = count;
						EquipCompValue(item.Value, type);
                        return;
                    }
                }
            }
        }
        for (int i = 0; i < m_HideBag_List.Count; i++)//隐藏背包
        {
            if(m_HideBag_List[i].propServerID == serverid)
            {
                // Hidden-bag entries get the new chip count but no stat recompute.
                m_HideBag_List[i].propCurChip = count;
                return;
            }
        }
    }
    /// <summary>
    /// 改变提示的等级
    /// </summary>
    /// <param name="serverid"></param>
    public void ChangePropLevel(int serverid, int level, PropType type)
    {
        // Stat values come from propLevel, so equipment is recomputed right after the level is
        // set.
        foreach (var prop in m_PropType_List)
        {
            if (type == prop.Key)
            {
                foreach (var item in prop.Value)
                {
					if (item.Value.propServerID == serverid)
					{
						prop.Value[item.Key].propLevel = level;
						if (type == PropType.equiptype)
						{
							EquipCompValue(item.Value, type);
						}
						return;
					}
                }
            }
        }        
    }
	/// <summary>
	/// 返回道具种类
	/// </summary>
	/// <param name="number"></param>
	/// <returns></returns>
	public PropType PropTypeBack(int number)
	{
		// Maps the listed codes to item kinds. Any other number falls back to propType, which is
		// also the result for 11.
		PropType type = PropType.propType;
		switch(number)
		{
		case 11:
			type = PropType.propType;
				break;
		case 21:
			type = PropType.boxtype;
				break;
		case 31:
			type = PropType.equiptype;
				break;
		case 41:
			type = PropType.equipPieceType;
				break;
		case 61:
			type = PropType.heroPieceType;
				break;
		}
		return type;
	}
    /// <summary>
    /// 按三个条件排序,品质，等级，ID
    /// </summary>
    /// <param name="type"></param>
    public List<PropData> StorProp(List<PropData> proplist, PropType type)
    {
		// Equipment and both piece types are ordered by quality, then level, then table id, all
		// descending. Every other type is ordered by server id, ascending.
		if (type == PropType.equiptype || type == PropType.equipPieceType || type == PropType.heroPieceType)
        {
            proplist = StorQualityProp(proplist);
            proplist = StorLevelProp(proplist);
            proplist = StorPropIdProp(proplist);
        }
        else
        {
            proplist = StorServerIdProp(proplist);
        }
        return proplist;
    }
    /// <summary>
    /// 按品质排序
    /// </summary>
    /// <param name="proplist"></param>
    /// <returns></returns>
    public List<PropData> StorQualityProp(List<PropData> proplist)
    {
        // A bubble sort by descending quality, done in place on the list it is given. Because it
        // also swaps when qualities are equal, ties do not keep their input order.
        PropData tempProp = new PropData();
        for (int i = 0; i < proplist.Count; i++)
        {
            for (int j = 0; j < proplist.Count - i - 1; j++)
            {
                if (proplist[j].propQuality <= proplist[j + 1].propQuality)//从大到小
                {
                    tempProp = proplist[j + 1];
                    proplist[j + 1] = proplist[j];
                    proplist[j] = tempProp;
                }
            }
        } 
        return proplist;
    }
    /// <summary>
    /// 按等级排序
    /// </summary>
    /// <param name="proplist"></param>
    /// <returns></returns>
    public List<PropData> StorLevelProp(List<PropData> proplist)
    {
        PropData tempProp = new PropData();
        for (int i = 0; i < proplist.Count; i++)
        {
            for (int j = 0; j < proplist.Count - i - 1; j++)
            {
                // Swaps only neighbours of equal quality. Once the list is sorted by quality,
                // equal-quality items sit next to each other, so each quality group ends up
                // ordered by descending level.
                if (proplist[j].propQuality == proplist[j + 1].propQuality)//品质相同
                {
                    if (proplist[j].propLevel < proplist[j + 1].propLevel)//从大到小
                    {
                        tempProp = proplist[j + 1];
                        proplist[j + 1] = proplist[j];
                        proplist[j] = tempProp;
                    }
                }
            }
        }
        return proplist;
    }
    /// <summary>
    /// 按ID排序
    /// </summary>
    /// <param name="proplist"></param>
    /// <returns></returns>
    public List<PropData> StorPropIdProp(List<PropData> proplist)
    {
        PropData tempProp = new PropData();
        for (int i = 0; i < proplist.Count; i++)
        {
            for (int j = 0; j < proplist.Count - i - 1; j++)
            {
                // Swaps only neighbours that share quality and level, ordering each such group by
                // descending table id. It relies on the two sorts before it having run first.
                if (proplist[j].propQuality == proplist[j + 1].propQuality)//品质相同
                {
                    if (proplist[j].propLevel == proplist[j + 1].propLevel)//等级相同
                    {
                        if (proplist[j].propID < proplist[j + 1].propID)//从大到小
                        {
                            tempProp = proplist[j + 1];
                            proplist[j + 1] = proplist[j];
                            proplist[j] = tempProp;
                        }
                    }
                }
            }
        }
        return proplist;
    }
    /// <summary>
    /// 按服务器ID排序
    /// </summary>
    /// <param name="proplist"></param>
    /// <returns></returns>
    public List<PropData> StorServerIdProp(List<PropData> proplist)
    {
        PropData tempProp = new PropData();
        for (int i = 0; i < proplist.Count; i++)
        {
            for (int j = 0; j < proplist.Count - i - 1; j++)
            {
                // Ascending by server id. Example: ids 9, 3, 5 become 3, 5, 9.
                if (proplist[j].propServerID > proplist[j + 1].propServerID)
                {
                    tempProp = proplist[j + 1];
                    proplist[j + 1] = proplist[j];
                    proplist[j] = tempProp;
                }

            }
        }
        return proplist;
    }
    /// <summary>
    /// 得到技能说明
    /// </summary>
    /// <returns></returns>
    public string SkillDesc(int skillid, int heroatk, int heroid)
    {
        SkillData skilldata = null;
        string str = null;
        // Looks up the skill by id in the loaded game data and builds its tooltip from the first
        // match. With no match, str stays null, and SetSkillDialog then shows nothing.
        for (int i = 0, count = TFGameManager.instance.mtfGameXmlData.lsSkillData.Count; i < count; i++)
        {
            if (TFGameManager.instance.mtfGameXmlData.lsSkillData[i].skillId == skillid)
            {
                skilldata = TFGameManager.instance.mtfGameXmlData.lsSkillData[i];
                str += "β[-][ffff00]名    称:[-]β" + skilldata.skillName;
                str += "β\n[-][ffff00]类    型:[-]β\n塔防技能";
                // Damage is the hero's attack plus equipment attack, times the skill factor, cut
                // to an int. Example: attack 100, a type-1 equipment bonus of 20 and a factor of
                // 1.5 give 180.
                str += "β\n[-][ffff00]伤    害:[-]β\n" + (int)(HeroAtk(heroid, heroatk) * skilldata.atkarg);
                str += "β\n[-][ffff00]技能 CD:[-]β\n" + skilldata.skillCd;
                str += "β\n[-][ffff00]技能消耗:[-]β\n" + skilldata.skillCost;
                string strdesc = skilldata.skillDesc;
                // A description of "0" or null is shown as empty text.
                if (skilldata.skillDesc == "0" || skilldata.skillDesc == null)
                {
                    strdesc = string.Empty;
                }
                str += "β\n[-][ffff00]附加效果:[-]β\n" + strdesc;
                return str;
            }
        }
        return str;
    }
    public string PKSkillDesc(int heroid, int serverId)
    {
        float skillatk = 2.0f;
        int pkskillid = 0;
        // A non-zero server id means a hero the player owns: its current attack plus equipment
        // attack is used. Otherwise the base attack of the table hero is used.
        if (serverId != 0)
        {
            HeroData heroData = HeroDataManage.GetInstance.GetHeroServerIdData(serverId);
            skillatk = StoreXMLDataManage.GetInstance.PKSkillHunt(heroData.atk + heroData.eqAtkValue, heroData.pkSkillId1);
            pkskillid = heroData.pkSkillId1;
        }
        else
        {
            HeroXmlData heroxmldata = StoreXMLDataManage.GetInstance.GetHeroIdData(heroid);
            skillatk = StoreXMLDataManage.GetInstance.PKSkillHunt(heroxmldata.attack, heroxmldata.pkSkillId1);
            pkskillid = heroxmldata.pkSkillId1;
        }
        string str = null;
        // The PK skill id is turned into a 0-based list index. An id of 0 gives -1, which
        // GetPKSkillData answers with null, and the method then returns null.
        PKSkillData pkdata = GetPKSkillData(pkskillid - 1);
        if (pkdata != null)
        {
            str += "β[-][ffff00]技能名字:[-]β" + pkdata.name;
            str += "β\n[-][ffff00]特殊效果:[-]β\n" + pkdata.effect;
            str += "β\n[-][ffff00]技能伤害:[-]β\n" + skillatk;
            // The chance is stored as a fraction and shown as a percentage. Example: 0.25 appears
            // as "25%".
            str += "β\n[-][ffff00]技能概率:[-]β\n" + pkdata.skillPer * 100f + "%";
            str += "β\n[-][ffff00]效果描述:[-]β\n" + pkdata.description;
        }
        return str;
    }
    public PKSkillData GetPKSkillData(int id)
    {
        List<PKSkillData> pkdatalist = new List<PKSkillData>();
        // Returns the entry at this index, or null for any index outside the list, including
        // negative ones.
        pkdatalist = TFGameManager.instance.mtfGameXmlData.lsPKSkillData;
        for (int i = 0; i < pkdatalist.Count; i++)
        {
            if (i == id)
            {
                return pkdatalist[i];
            }
        }
        return null;
    }

    public int HeroAtk(int heroid, int heroatk)
    {
        int value = 0;
        // Equipment attack is added only when a hero id is given and the base attack is positive.
        // It is the sum over the hero's type-1 hidden attributes at their item levels. In every
        // case the base attack is included in the result.
        if (heroid != 0 && heroatk > 0)
        {
            List<Attribute> listattribute = HeroEquipAttribute(heroid);
            for (int i = 0; i < listattribute.Count; i++)
            {
                if (listattribute[i].type == 1)
                {
                    value += (listattribute[i].basic + (listattribute[i].level - 1) * listattribute[i].ratio);
                }
            }
        }
        value += heroatk;
        return value;
    }
    /// <summary>
    /// 描绘技能对话框
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="root"></param>
    public void SetSkillDialog(UnityEngine.Transform parent, UnityEngine.GameObject root, int towerskill, int heroatk, int heroid)
    {
        WindowElementFunction we = new WindowElementFunction();
        // A null description means the skill id was not found, and then no dialog is created.
        string descskill = GetInstance.SkillDesc(towerskill, heroatk, heroid);
        if (descskill != null)
        {
            DialogOperation dialog = we.DialogWindow(parent, root.transform);
            dialog.SetAnchorHeight(false, false, 14, descskill);//DialogOperation 设置对话框参数，动态设置高度
            dialog.SetPosition(root.transform);
        }
    }
    /// <summary>
    /// 描绘PK技能对话框
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="root"></param>
    public void SetPKSkillDialog(UnityEngine.Transform parent, UnityEngine.GameObject root, int heroid, int serverId)
    {
        WindowElementFunction we = new WindowElementFunction();
        // Same flow as SetSkillDialog, except the text comes from PKSkillDesc, which returns null
        // when there is no PK skill entry.
        string descskill = GetInstance.PKSkillDesc(heroid, serverId);
        if (descskill != null)
        {
            DialogOperation dialog = we.DialogWindow(parent, root.transform);
            dialog.SetAnchorHeight(false, false, 14, descskill);//DialogOperation 设置对话框参数，动态设置高度
            dialog.SetPosition(root.transform);
        }
    }
    /// <summary>
    /// 新选择的英雄
    /// </summary>
    public void SetNewHero(UnityEngine.Transform parent, UnityEngine.GameObject root, int towerskill, int tableid, int heroid, int level)
    {
        HeroXmlData heroxmldata = StoreXMLDataManage.GetInstance.GetHeroIdData(tableid);
        // Attack at a level is the base attack plus the per-level growth for each level above 1.
        // Example: attack 50, growth 5 at level 3 gives 60.
        int heroatk = heroxmldata.attack + (level - 1) * heroxmldata.attackArg;
        SetSkillDialog(parent, root, towerskill, heroatk, heroid);
    }
    public void UpdateStackCountByTableId(int tableid, int count, PropType type)
    {
        foreach (var prop in m_PropType_List)
        {
            if (type == prop.Key)
            {
                foreach (var item in prop.Value)
                {
                    if (item.Value.propID == tableid)
                    {
                        // Subtracts from the first item of this table id in the bucket. Only a
                        // result of exactly 0 removes the item, so a result below 0 leaves it in
                        // place.
                        prop.Value[item.Key].propStackCount -= count;
                        if (prop.Value[item.Key].propStackCount == 0)
                        {
                            PropData propdata = new PropData();
                            propdata.propID = tableid;
                            // The stub's count of 0 keeps the renumbering in
                            // RemovePropDataByTableID from adding the item back.
                            propdata.propStackCount = 0;
							RemovePropDataByTableID(type, propdata);
                        }
                        return;
                    }
                }
            }
        }
    }
    /// <summary>
	/// 按约定的xml文件上的唯一ID来移除道具信息
	/// </summary>
	/// <param name="type"></param>
	/// <param name="propdata"></param>
    public void RemovePropDataByTableID(PropType type, PropData propdata)
    {
        // Works like RemovePropDataByServerID but matches on table id. It removes the first item
        // found and renumbers the bucket.
        if (m_PropType_List == null)
        {
            return;
        }
        foreach (var prop in m_PropType_List)
        {
            if (type == prop.Key)
            {
                if (prop.Value == null)
                {
                    return;
                }
                foreach (var item in prop.Value)
                {
                    if (item.Value.propID == propdata.propID)
                    {
                        prop.Value.Remove(item.Key);
                        UpdatePropDataType(propdata, type);
                        return;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Uses one consumable with this table id. GetPropDataByID returns null when there is no such
    /// item, so the caller must hold at least one. The last use brings the count to 0, and
    /// ChangeStackCount then removes the item.
    /// </summary>
    public void UseConsUpdateProp(int id)//使用道具的时候。但用一个点
    {
        PropData prop = GetPropDataByID(PropType.propType, id);
        ChangeStackCount(prop.propServerID, prop.propStackCount - 1, PropType.propType);   
    }


    public List<string> m_EquipAttribute_List;//装备属性
    public List<string> m_HeroAttributeName_List;//英雄属性
    private static PropDataManage instance;
    /// <summary>
    /// Buckets by item type, iterated in PropType order. Within a bucket the keys are positions
    /// 0..n-1, and the server id is what identifies an item.
    /// </summary>
    public SortedDictionary<PropType, Dictionary<int, PropData>> m_PropType_List;
    /// <summary>
    /// Holds detached copies made by GetPropData, each tagged with an owner hero id and an
    /// equipment part, kept apart from the main bag.
    /// </summary>
    public List<PropData> m_HideBag_List;//隐藏背包
    private List<string> m_EquipPart_List;
    private List<string> m_Profess_List;
    /// <summary>
    /// Attribute lists per equipment id. The first save for an id wins.
    /// </summary>
    Dictionary<int, List<Attribute>> m_EquipXmlAttribute_Dict; 
}
