/*
 * Loads game configuration tables from asset bundles and turns each row into a data object that is
 * handed to StoreXMLDataManage, HeroDataManage or PropDataManage. Each reader passes a bundle path
 * and a callback to TFLoadAssets.instance.GetAssetsSD. The callback takes the bundle's main
 * TextAsset, parses it with XmlDocument and walks the root element's children, one child per row.
 * Most tables keep a row's fields in attributes of the row element, while the fight-spirit table
 * keeps them in child elements. The class keeps no table data of its own: the shared RewardData
 * and AttributeList helpers build objects that several readers reuse, and all parsed rows end up
 * in the manager singletons.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System.Text;
using LitJson;

/// <summary>
/// Apart from the instance reference it keeps no state, so each Read method parses its own table
/// independently of the others.
/// </summary>
public class ReadXML
{
	/// <summary>
	/// Filled by GetInstance on its first call and returned unchanged on every later call.
	/// </summary>
	static ReadXML instance;

	/// <summary>
	/// Private so that GetInstance is the only way to obtain the object.
	/// </summary>
	private ReadXML ()
	{
	}

	public static ReadXML GetInstance ()
	{
		// Only the first call creates the object, so every caller shares the same reader.
		if (instance == null) {
			instance = new ReadXML ();
		}
		return instance;
	}

	public void ReadHeroXML ()
	{
		string filePath = "Document/HeroXML.assetbundle";
		// The parsing below runs only when the loader invokes this callback with the loaded
		// request, and the hero stores stay unfilled until then.
		TFLoadAssets.instance.GetAssetsSD (filePath, (www) => {
			// The bundle's main asset must be a TextAsset. Any other type makes this cast yield
			// null, and the next use of textAsset.text throws.
			TextAsset textAsset = www.assetBundle.mainAsset as TextAsset;
			XmlDocument xmlDoc = new XmlDocument ();
			// With no resolver, a DTD or external entity named in the table text is not fetched,
			// so parsing uses only the bundle's own text.
			xmlDoc.XmlResolver = null;
			// The text is turned back into UTF-8 bytes so that Load can read it from a stream. The
			// same load steps repeat in every reader of this class.
			byte[] baTextByte = Encoding.UTF8.GetBytes (textAsset.text);
			MemoryStream stream = new MemoryStream (baTextByte);
			xmlDoc.Load (stream);
			// The stream can be closed right after Load because the document has already read all
			// of it into its node tree.
			stream.Close ();
			XmlNode nodexml = xmlDoc.DocumentElement;
			// Each child of the root is one hero row, and rows are saved in document order, one
			// save per row.
			foreach (XmlNode node in nodexml.ChildNodes) {
				HeroXmlData xmlData = new HeroXmlData ();
				// The loop expects every child to be an element. An XML comment between rows would
				// make xmlElement null, and the next line would throw.
				XmlElement xmlElement = node as XmlElement;
				// GetAttribute returns an empty string for a missing attribute, and int.Parse
				// throws FormatException on it, so every numeric attribute here is required. An
				// exception ends the callback: rows before the bad one stay saved and later rows
				// are not read.
				xmlData.heroId = int.Parse (xmlElement.GetAttribute ("id"));
				xmlData.heroName = xmlElement.GetAttribute ("name");
				xmlData.heroDesc = xmlElement.GetAttribute ("heroDesc");
				xmlData.colorId = int.Parse (xmlElement.GetAttribute ("color"));
				xmlData.star = int.Parse (xmlElement.GetAttribute ("star"));
				xmlData.occurld = int.Parse (xmlElement.GetAttribute ("occurld"));
				// occurLevel, needHero and randHero are kept as raw strings, and nothing here
				// splits or checks them.
				xmlData.occurLevel = xmlElement.GetAttribute ("occurLevel");
				xmlData.upType = int.Parse (xmlElement.GetAttribute ("upType"));
				xmlData.needCoin = int.Parse (xmlElement.GetAttribute ("needCoin"));
				xmlData.needExploit = int.Parse (xmlElement.GetAttribute ("needExploit"));
				xmlData.needHero = xmlElement.GetAttribute ("needHero");
				xmlData.randHero = xmlElement.GetAttribute ("randHero");
				xmlData.upHero = int.Parse (xmlElement.GetAttribute ("upHero"));
				xmlData.upLevel = int.Parse (xmlElement.GetAttribute ("upLevel"));
				xmlData.fire = int.Parse (xmlElement.GetAttribute ("fire"));
				xmlData.attack = int.Parse (xmlElement.GetAttribute ("attack"));
				xmlData.attackArg = int.Parse (xmlElement.GetAttribute ("attackArg"));
				xmlData.speed = int.Parse (xmlElement.GetAttribute ("speed"));
				xmlData.speedArg = int.Parse (xmlElement.GetAttribute ("speedArg"));
				xmlData.rang = int.Parse (xmlElement.GetAttribute ("rang"));
				xmlData.rangArg = int.Parse (xmlElement.GetAttribute ("rangArg"));
				xmlData.towerSkill = int.Parse (xmlElement.GetAttribute ("towerSkill"));
				// The attribute names read here, such as pkSkill1 and headIcon, differ from the
				// field names, so the XML must use these literals exactly, including case.
				xmlData.pkSkillId1 = int.Parse (xmlElement.GetAttribute ("pkSkill1"));
				xmlData.Hp = int.Parse (xmlElement.GetAttribute ("hp"));
				xmlData.HpArg = int.Parse (xmlElement.GetAttribute ("hpArg"));
				xmlData.headIconID = int.Parse (xmlElement.GetAttribute ("headIcon"));
				xmlData.itemIcon = int.Parse (xmlElement.GetAttribute ("itemIcon"));

				// The row object is stored before the growth values and the attribute list, so a
				// failure in the later calls still leaves this hero in the store.
				StoreXMLDataManage.GetInstance.SaveHeroXmlData (xmlData);

				//---------记录英雄成长值----------
				HeroDataManage.GetInstance.SaveHeroArg (xmlData.heroId, "atackArg", xmlData.attackArg);
				HeroDataManage.GetInstance.SaveHeroArg (xmlData.heroId, "speedArg", xmlData.speedArg);
				HeroDataManage.GetInstance.SaveHeroArg (xmlData.heroId, "rangArg", xmlData.rangArg);
				HeroDataManage.GetInstance.SaveHeroArg (xmlData.heroId, "hpArg", xmlData.HpArg);

				// AttributeList parses attack, speed, rang and hp with their Arg values again from
				// the same element and builds four entries in that order, saved under the hero id.
				List < Attribute > attribute_list = AttributeList (xmlElement);
                HeroDataManage.GetInstance.SaveHeroXmlAttributeData(xmlData.heroId,attribute_list);
			}
		});
	}

	public void ReadPlayerXML ()
	{
		string filePath = "Document/PlayerXML.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (filePath, (www) => {
			TextAsset textAsset = www.assetBundle.mainAsset as TextAsset;
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.XmlResolver = null;
			byte[] baTextByte = Encoding.UTF8.GetBytes (textAsset.text);
			MemoryStream stream = new MemoryStream (baTextByte);
			xmlDoc.Load (stream);
			stream.Close ();
			XmlNode nodexml = xmlDoc.DocumentElement;
			// Each row becomes one player-level limit record. The attribute names differ from the
			// field names: heroNum fills heroListNumber, packNum fills heroPackNum and trainNum
			// fills heroTrainNum.
			foreach (XmlNode node in nodexml.ChildNodes) {
				PlayerXmlData xmlData = new PlayerXmlData ();
				XmlElement xmlElement = node as XmlElement;
				xmlData.heroLevel = int.Parse (xmlElement.GetAttribute ("playerLevel"));
				xmlData.heroExp = int.Parse (xmlElement.GetAttribute ("exp"));
				xmlData.heroListNumber = int.Parse (xmlElement.GetAttribute ("heroNum"));
				xmlData.heroPackNum = int.Parse (xmlElement.GetAttribute ("packNum"));
				xmlData.heroTrainNum = int.Parse (xmlElement.GetAttribute ("trainNum"));
				StoreXMLDataManage.GetInstance.SavePlayerLimitXML (xmlData);
			}
		});
	}


	/// <summary>
	/// Unlike the fixed-path readers, this one takes its bundle path from the caller, so the same
	/// parser can load any table with this row layout.
	/// </summary>
	public void ReadPropChipXML (string path)
	{
		TFLoadAssets.instance.GetAssetsSD (path, (www) => {
			TextAsset textAsset = www.assetBundle.mainAsset as TextAsset;
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.XmlResolver = null;
			byte[] baTextByte = Encoding.UTF8.GetBytes (textAsset.text);
			MemoryStream stream = new MemoryStream (baTextByte);
			xmlDoc.Load (stream);
			stream.Close ();
			XmlNode nodexml = xmlDoc.DocumentElement;
			foreach (XmlNode node in nodexml.ChildNodes) {
				DebrisXmlData xmlData = new DebrisXmlData ();
				XmlElement xmlElement = node as XmlElement;
				xmlData.id = int.Parse (xmlElement.GetAttribute ("id"));
				xmlData.name = xmlElement.GetAttribute ("name");
				xmlData.needNum = int.Parse (xmlElement.GetAttribute ("needNum"));
				xmlData.sailPriceArg = int.Parse (xmlElement.GetAttribute ("sailPriceArg"));
				xmlData.sailPrice = int.Parse (xmlElement.GetAttribute ("sailPrice"));
				xmlData.type = int.Parse (xmlElement.GetAttribute ("type"));
				// compoundId and introduce stay strings, and every other field in this row is a
				// required integer.
				xmlData.compoundId = xmlElement.GetAttribute ("compoundId");
				xmlData.introduce = xmlElement.GetAttribute ("introduce");
				xmlData.overlap = int.Parse (xmlElement.GetAttribute ("overlap"));
				xmlData.itemIcon = int.Parse (xmlElement.GetAttribute ("itemIcon"));
				xmlData.quality = int.Parse (xmlElement.GetAttribute ("quality"));
				StoreXMLDataManage.GetInstance.SaveDebrisXmlData (xmlData);
			}
		});


	}

	public void ReadConsumingXML ()
	{
		string filePath = "Document/Consume.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (filePath, (www) => {
			TextAsset textAsset = www.assetBundle.mainAsset as TextAsset;
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.XmlResolver = null;
			byte[] baTextByte = Encoding.UTF8.GetBytes (textAsset.text);
			MemoryStream stream = new MemoryStream (baTextByte);
			xmlDoc.Load (stream);
			stream.Close ();
			XmlNode nodexml = xmlDoc.DocumentElement;
			// Uses the same row layout as ReadPropChipXML minus needNum and compoundId, and each
			// row goes to SaveConsumingXmlData.
			foreach (XmlNode node in nodexml.ChildNodes) {
				ConsumingXmlData xmlData = new ConsumingXmlData ();
				XmlElement xmlElement = node as XmlElement;
				xmlData.id = int.Parse (xmlElement.GetAttribute ("id"));
				xmlData.name = xmlElement.GetAttribute ("name");
				xmlData.sailPriceArg = int.Parse (xmlElement.GetAttribute ("sailPriceArg"));
				xmlData.sailPrice = int.Parse (xmlElement.GetAttribute ("sailPrice"));
				xmlData.type = int.Parse (xmlElement.GetAttribute ("type"));
				xmlData.introduce = xmlElement.GetAttribute ("introduce");
				xmlData.overlap = int.Parse (xmlElement.GetAttribute ("overlap"));
				xmlData.itemIcon = int.Parse (xmlElement.GetAttribute ("itemIcon"));
				xmlData.quality = int.Parse (xmlElement.GetAttribute ("quality"));
				
				StoreXMLDataManage.GetInstance.SaveConsumingXmlData (xmlData);
			}
		});

	}


	public void ReadEquipXML ()
	{
		// If the equipment list already holds entries, the bundle is not loaded again, so repeated
		// calls do not add the rows twice. The check looks only at the list at call time, not at
		// loads already started.
		if (StoreXMLDataManage.GetInstance.m_EquipXml_List.Count != 0)
			return;
		string filePath = "Document/Equip.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (filePath, (www) => {
			TextAsset textAsset = www.assetBundle.mainAsset as TextAsset;
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.XmlResolver = null;
			byte[] baTextByte = Encoding.UTF8.GetBytes (textAsset.text);
			MemoryStream stream = new MemoryStream (baTextByte);
			xmlDoc.Load (stream);
			stream.Close ();
			XmlNode nodexml = xmlDoc.DocumentElement;
			foreach (XmlNode node in nodexml.ChildNodes) {
				EquipXmlData xmlData = new EquipXmlData ();
				XmlElement xmlElement = node as XmlElement;
				xmlData.id = int.Parse (xmlElement.GetAttribute ("id"));
				xmlData.type = int.Parse (xmlElement.GetAttribute ("type"));
				xmlData.name = xmlElement.GetAttribute ("name");
				xmlData.star = int.Parse (xmlElement.GetAttribute ("star"));
				xmlData.materialId = int.Parse (xmlElement.GetAttribute ("materialId"));
				xmlData.needNum = int.Parse (xmlElement.GetAttribute ("needNum"));
				xmlData.part = int.Parse (xmlElement.GetAttribute ("part"));
				xmlData.strongPrice = int.Parse (xmlElement.GetAttribute ("strongPrice"));
				xmlData.strongPriceArg = int.Parse (xmlElement.GetAttribute ("strongPriceArg"));
				// The XML attribute useLevel fills the field spelled useLavel.
				xmlData.useLavel = int.Parse (xmlElement.GetAttribute ("useLevel"));
				xmlData.upId = int.Parse (xmlElement.GetAttribute ("upId"));
				xmlData.itemIcon = int.Parse (xmlElement.GetAttribute ("itemIcon"));
				xmlData.quality = int.Parse (xmlElement.GetAttribute ("quality"));
				// occurId and attribute stay raw strings, unlike the integer fields around them.
				xmlData.occurId = xmlElement.GetAttribute ("occurId");
				xmlData.attribute = xmlElement.GetAttribute ("attribute");
				xmlData.attack = int.Parse (xmlElement.GetAttribute ("attack"));
				xmlData.attackArg = int.Parse (xmlElement.GetAttribute ("attackArg"));
				xmlData.speed = int.Parse (xmlElement.GetAttribute ("speed"));
				xmlData.speedArg = int.Parse (xmlElement.GetAttribute ("speedArg"));
				xmlData.rang = int.Parse (xmlElement.GetAttribute ("rang"));
				xmlData.rangArg = int.Parse (xmlElement.GetAttribute ("rangArg"));
				xmlData.Hp = int.Parse (xmlElement.GetAttribute ("hp"));
				xmlData.HpArg = int.Parse (xmlElement.GetAttribute ("hpArg"));

				// AttributeList re-reads attack, speed, rang and hp, which this row has already
				// parsed, so it cannot fail where the lines above succeeded. The list is saved
				// under the equipment id before the row itself.
				List < Attribute > attribute_list = AttributeList (xmlElement);
				PropDataManage.GetInstance.SaveEquipXmlAttributeData (xmlData.id, attribute_list);
				StoreXMLDataManage.GetInstance.SaveEquipXmlData (xmlData);
			}
		});
		
	}

	public void ReadGiftBagXml ()
	{
		string filePath = "Document/GiftBag.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (filePath, (www) => {
			TextAsset textAsset = www.assetBundle.mainAsset as TextAsset;
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.XmlResolver = null;
			byte[] baTextByte = Encoding.UTF8.GetBytes (textAsset.text);
			MemoryStream stream = new MemoryStream (baTextByte);
			xmlDoc.Load (stream);
			stream.Close ();
			XmlNode nodexml = xmlDoc.DocumentElement;
			// Each row fills a GitfBagXmlData, with the XML attribute overlap going into the field
			// overLap.
			foreach (XmlNode node in nodexml.ChildNodes) {
				GitfBagXmlData xmlData = new GitfBagXmlData ();
				XmlElement xmlElement = node as XmlElement;
				xmlData.id = int.Parse (xmlElement.GetAttribute ("id"));
				xmlData.useLevel = int.Parse (xmlElement.GetAttribute ("useLevel"));
				xmlData.vipLevel = int.Parse (xmlElement.GetAttribute ("vipLevel"));
				xmlData.overLap = int.Parse (xmlElement.GetAttribute ("overlap"));
				xmlData.introduce = xmlElement.GetAttribute ("introduce");
				xmlData.itemIcon = int.Parse (xmlElement.GetAttribute ("itemIcon"));
				xmlData.quality = int.Parse (xmlElement.GetAttribute ("quality"));
				xmlData.name = xmlElement.GetAttribute ("name");
				StoreXMLDataManage.GetInstance.SaveGiftBag (xmlData);
			}
		});
		
	}
    /// <summary>
    /// 返回一个属性集合
    /// </summary>
	List < Attribute > AttributeList (XmlElement debrisData)
	{
		// Returns a new list of exactly four entries in fixed order. The first argument is 1 to 4
		// for attack, speed, rang and hp, each paired with its Arg attribute and a final 1. For
		// example, attack="10" attackArg="2" gives a first entry from AttributeValue(1, 10, 2, 1).
		// Both hero rows and equip rows pass through here, so both need all eight attributes.
		List < Attribute > attribute_list = new List<Attribute> ();
		Attribute attribute = new Attribute ();
		attribute = StoreXMLDataManage.GetInstance.AttributeValue (1, int.Parse (debrisData.GetAttribute ("attack")), int.Parse (debrisData.GetAttribute ("attackArg")), 1);
		attribute_list.Add (attribute);
		attribute = StoreXMLDataManage.GetInstance.AttributeValue (2, int.Parse (debrisData.GetAttribute ("speed")), int.Parse (debrisData.GetAttribute ("speedArg")), 1);
		attribute_list.Add (attribute);
		attribute = StoreXMLDataManage.GetInstance.AttributeValue (3, int.Parse (debrisData.GetAttribute ("rang")), int.Parse (debrisData.GetAttribute ("rangArg")), 1);
		attribute_list.Add (attribute);
		attribute = StoreXMLDataManage.GetInstance.AttributeValue (4, int.Parse (debrisData.GetAttribute ("hp")), int.Parse (debrisData.GetAttribute ("hpArg")), 1);
		attribute_list.Add (attribute);
		return attribute_list;
	}


	public void ReadHeroLevelXml ()
	{
		string filePath = "Document/HeroLevel.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (filePath, (www) => {
			TextAsset textAsset = www.assetBundle.mainAsset as TextAsset;
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.XmlResolver = null;
			byte[] baTextByte = Encoding.UTF8.GetBytes (textAsset.text);
			MemoryStream stream = new MemoryStream (baTextByte);
			xmlDoc.Load (stream);
			stream.Close ();
			XmlNode nodexml = xmlDoc.DocumentElement;
			// Each row supplies one level and its experience value, and both are required
			// integers.
			foreach (XmlNode node in nodexml.ChildNodes) {
				XmlElement xmlElement = node as XmlElement;
				// Stores the pair directly without building a row object.
				StoreXMLDataManage.GetInstance.SaveHeroLevelExp (int.Parse (xmlElement.GetAttribute ("heroLevel")), int.Parse (xmlElement.GetAttribute ("exp")));
			}
		});
	}

	//拉霸活动
	public void ReadHuntXml ()
	{
		string file = "Document/HuntXML.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (file, (www) => {
			TextAsset textAsset = www.assetBundle.mainAsset as TextAsset;
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.XmlResolver = null;
			byte[] baTextByte = Encoding.UTF8.GetBytes (textAsset.text);
			MemoryStream stream = new MemoryStream (baTextByte);
			xmlDoc.Load (stream);
			stream.Close ();
			XmlNode nodexml = xmlDoc.DocumentElement;
			foreach (XmlNode node in nodexml.ChildNodes) {
				XmlElement xmlElement = node as XmlElement;
				HuntXmlData xmlData = new HuntXmlData ();

				// isShow is parsed first so that hidden rows can be dropped before anything else
				// is read. A row with isShow="0" is skipped and never saved, and its other
				// attributes need not be present. Any other integer, such as 1 or 2, keeps the
				// row.
				xmlData.isShow = int.Parse (xmlElement.GetAttribute ("isShow"));
				if (xmlData.isShow == 0)
					continue;
				// The XML attributes items, itemsType, junior and senior fill itemId, itemType,
				// low and height.
				xmlData.itemId = int.Parse (xmlElement.GetAttribute ("items"));
				xmlData.itemType = int.Parse (xmlElement.GetAttribute ("itemsType"));
				xmlData.low = int.Parse (xmlElement.GetAttribute ("junior"));
				xmlData.middle = int.Parse (xmlElement.GetAttribute ("middle"));
				xmlData.height = int.Parse (xmlElement.GetAttribute ("senior"));
				StoreXMLDataManage.GetInstance.SaveHunt (xmlData);
			}
		});
	}

	/// <summary>
	/// Shared by the sign-in and daily-task reward tables. They have the same reward columns and
	/// differ only in the key column and in where the rows are saved.
	/// </summary>
	public void ReadItemRewardXml (string filepath, ItemRewardType reward)
	{
		TFLoadAssets.instance.GetAssetsSD (filepath, (www) => {
			TextAsset textAsset = www.assetBundle.mainAsset as TextAsset;
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.XmlResolver = null;
			byte[] baTextByte = Encoding.UTF8.GetBytes (textAsset.text);
			MemoryStream stream = new MemoryStream (baTextByte);
			xmlDoc.Load (stream);
			stream.Close ();
			XmlNode nodexml = xmlDoc.DocumentElement;
			foreach (XmlNode node in nodexml.ChildNodes) {
				XmlElement xmlElement = node as XmlElement;
				// RewardData reads the common reward strings, and only the key column depends on
				// the table type.
				SignInXmlData data = RewardData (xmlElement);

				// An ItemRewardType other than SignIn or DayTask matches no case, so its rows are
				// parsed but nothing is saved.
				switch (reward) {
				case ItemRewardType.SignIn:
					// Sign-in rows take their key from the date attribute.
					data.date = int.Parse (xmlElement.GetAttribute ("date"));
					StoreXMLDataManage.GetInstance.SaveSignIn (data);
					break;
				case ItemRewardType.DayTask:
					// Daily-task rows put taskScore into the date field, so a row with
					// taskScore="60" is saved with date 60.
					data.date = int.Parse (xmlElement.GetAttribute ("taskScore"));
					StoreXMLDataManage.GetInstance.SaveDayTaskReward (data);
					break;
				}	
			}
		});
	}

	//-日常任务
	public void ReadDayTaskXml ()
	{
		string filePath = "Document/DayTaskXML.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (filePath, (www) => {
			TextAsset textAsset = www.assetBundle.mainAsset as TextAsset;
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.XmlResolver = null;
			byte[] baTextByte = Encoding.UTF8.GetBytes (textAsset.text);
			MemoryStream stream = new MemoryStream (baTextByte);
			xmlDoc.Load (stream);
			stream.Close ();
			XmlNode nodexml = xmlDoc.DocumentElement;
			foreach (XmlNode node in nodexml.ChildNodes) {
				XmlElement xmlElement = node as XmlElement;
				// Each row becomes a daily task. taskType and taskDesc stay strings, while id,
				// taskTarget and taskScore are required integers.
				DayTaskXmlData xmlData = new DayTaskXmlData ();
				xmlData.id = int.Parse (xmlElement.GetAttribute ("id"));
				xmlData.taskType = xmlElement.GetAttribute ("taskType");
				xmlData.taskTarget = int.Parse (xmlElement.GetAttribute ("taskTarget"));
				xmlData.taskDesc = xmlElement.GetAttribute ("taskDesc");
				xmlData.taskScore = int.Parse (xmlElement.GetAttribute ("taskScore"));

				StoreXMLDataManage.GetInstance.SaveDayTask (xmlData);
			}
		});
	}

	//-成就任务
	public void ReadGeneralTaskXml ()
	{
		string filePath = "Document/GeneralTaskXML.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (filePath, (www) => {
			TextAsset textAsset = www.assetBundle.mainAsset as TextAsset;
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.XmlResolver = null;
			byte[] baTextByte = Encoding.UTF8.GetBytes (textAsset.text);
			MemoryStream stream = new MemoryStream (baTextByte);
			xmlDoc.Load (stream);
			stream.Close ();
			XmlNode nodexml = xmlDoc.DocumentElement;
			foreach (XmlNode node in nodexml.ChildNodes) {
				XmlElement xmlElement = node as XmlElement;
				// Achievement rows reuse DayTaskXmlData but read taskLevel, nextId and targetType
				// instead of taskScore, which keeps its default value.
				DayTaskXmlData xmlData = new DayTaskXmlData ();
				xmlData.id = int.Parse (xmlElement.GetAttribute ("id"));
				xmlData.taskType = xmlElement.GetAttribute ("taskType");
				xmlData.taskTarget = int.Parse (xmlElement.GetAttribute ("taskTarget"));
				xmlData.taskDesc = xmlElement.GetAttribute ("taskDesc");
				xmlData.taskLevel = int.Parse (xmlElement.GetAttribute ("taskLevel"));
				xmlData.nextId = int.Parse (xmlElement.GetAttribute ("nextId"));
				xmlData.targetType = xmlElement.GetAttribute ("targetType");
				// The reward columns come from the same row element and are saved together with
				// the task in one call.
				SignInXmlData rewardData = RewardData (xmlElement);
				StoreXMLDataManage.GetInstance.SaveGeneralTaskReward (rewardData, xmlData);
			}
		});
	}

	//pointFor表
	public void ReadPointForXml ()
	{
		string filePath = "Document/PointForXml.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (filePath, (www) => {
			TextAsset textAsset = www.assetBundle.mainAsset as TextAsset;
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.XmlResolver = null;
			byte[] baTextByte = Encoding.UTF8.GetBytes (textAsset.text);
			MemoryStream stream = new MemoryStream (baTextByte);
			xmlDoc.Load (stream);
			stream.Close ();
			XmlNode nodexml = xmlDoc.DocumentElement;
			foreach (XmlNode node in nodexml.ChildNodes) {
				XmlElement xmlElement = node as XmlElement;
				PointForXmlData xmlData = new PointForXmlData ();
				xmlData.mapId = int.Parse (xmlElement.GetAttribute ("mapId"));
				xmlData.chapters = xmlElement.GetAttribute ("chapters");
				xmlData.mapName = xmlElement.GetAttribute ("mapName");
				xmlData.score = int.Parse (xmlElement.GetAttribute ("score"));
				// The reward columns share the map row, and the parsed reward object is kept
				// inside the map record rather than saved on its own.
				xmlData.rewardData = RewardData (xmlElement);
				StoreXMLDataManage.GetInstance.SavePointForData (xmlData);
			}
		});	
	}

	//奖励
	public SignInXmlData RewardData (XmlElement element)
	{
		// Every field is copied as a raw string with no parsing, so a missing column yields an
		// empty string rather than an exception. Callers decide how to split or convert these
		// values.
		SignInXmlData xmlData = new SignInXmlData ();
		xmlData.coins = element.GetAttribute ("coins");
		xmlData.exp = element.GetAttribute ("exp");
		xmlData.exploit = element.GetAttribute ("exploit");
		xmlData.diamond = element.GetAttribute ("diamond");
		xmlData.consum = element.GetAttribute ("items");//消耗品
		xmlData.gift = element.GetAttribute ("gift");//礼包
		xmlData.equip = element.GetAttribute ("equip");
		xmlData.equipChip = element.GetAttribute ("equipChip");
		xmlData.hero = element.GetAttribute ("hero");
		xmlData.heroChip = element.GetAttribute ("heroChip");
        return xmlData;
	}
		

	//训练营等级所消耗的金币
	public void ReadLevelMoneyData ()
	{
		string path = "Document/LevelMoneyXML.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (path, (www) => {
			TextAsset textAsset = www.assetBundle.mainAsset as TextAsset;
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.XmlResolver = null;
			byte[] baTextByte = Encoding.UTF8.GetBytes (textAsset.text);
			MemoryStream stream = new MemoryStream (baTextByte);
			xmlDoc.Load (stream);
			stream.Close ();
			XmlNode nodexml = xmlDoc.DocumentElement;
			foreach (XmlNode node in nodexml.ChildNodes) {
				XmlElement xmlElement = node as XmlElement;
				// heroLevel fills level, and each level row holds one integer each for junior,
				// middle and senior.
				TrainLevelMoney xmlData = new TrainLevelMoney ();
				xmlData.level = int.Parse (xmlElement.GetAttribute ("heroLevel"));
				xmlData.junior = int.Parse (xmlElement.GetAttribute ("junior"));
				xmlData.middle = int.Parse (xmlElement.GetAttribute ("middle"));
				xmlData.senior = int.Parse (xmlElement.GetAttribute ("senior"));
				StoreXMLDataManage.GetInstance.SaveTrainMoneyXml (xmlData);
			}
		});
	}

	//----------------PK模式相关需求---------------


	//对战奖励
	public void PKRewardData ()
	{
		string path = "Document/PKRewardXML.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (path, (www) => {
			TextAsset textAsset = www.assetBundle.mainAsset as TextAsset;
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.XmlResolver = null;
			byte[] baTextByte = Encoding.UTF8.GetBytes (textAsset.text);
			MemoryStream stream = new MemoryStream (baTextByte);
			xmlDoc.Load (stream);
			stream.Close ();
			XmlNode nodexml = xmlDoc.DocumentElement;
			foreach (XmlNode node in nodexml.ChildNodes) {
				XmlElement xmlElement = node as XmlElement;
				PKFightXmlData xmlData = new PKFightXmlData ();
				xmlData.id = int.Parse (xmlElement.GetAttribute ("id"));
				// The XML uses zhangjie for levelType and starStep for startStep, and the reward
				// columns stay strings.
				xmlData.levelType = int.Parse (xmlElement.GetAttribute ("zhangjie"));
				xmlData.startStep = int.Parse (xmlElement.GetAttribute ("starStep"));
				xmlData.endStep = int.Parse (xmlElement.GetAttribute ("endStep"));
				xmlData.coins = xmlElement.GetAttribute ("coins");
				xmlData.exp = xmlElement.GetAttribute ("exp");
				xmlData.exploit = xmlElement.GetAttribute ("exploit");
				xmlData.diamond = xmlElement.GetAttribute ("diamond");
				xmlData.items = xmlElement.GetAttribute ("items");
				// Rows are appended straight to the manager's list with no duplicate check, so
				// calling this method twice stores every row twice.
				StoreXMLDataManage.GetInstance.m_PKFightXmlData_List.Add (xmlData);
			}
		});
	}

	public void PKSoulXmlData ()
	{
		string path = "Document/FightSpiritData.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (path, (www) => {
			TextAsset textAsset = www.assetBundle.mainAsset as TextAsset;
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.XmlResolver = null;
			byte[] baTextByte = Encoding.UTF8.GetBytes (textAsset.text);
			MemoryStream stream = new MemoryStream (baTextByte);
			xmlDoc.Load (stream);
			stream.Close ();
			// This table selects its root by name instead of using DocumentElement, so the root
			// element must be called fightData. With any other root name nodexml is null and the
			// loop throws.
			XmlNode nodexml = xmlDoc.SelectSingleNode ("fightData");
			// Because the loop variable is declared as XmlElement, each child is cast, and a
			// comment node between rows throws InvalidCastException. Fields come from the
			// InnerText of child elements, not from attributes. A missing child makes
			// SelectSingleNode return null, and the InnerText access then throws.
			foreach (XmlElement node in nodexml.ChildNodes) {
				SoulXmlData xmlData = new SoulXmlData ();
				xmlData.id = int.Parse (node.SelectSingleNode ("id").InnerText);
				xmlData.name = node.SelectSingleNode ("name").InnerText;
				xmlData.level = int.Parse (node.SelectSingleNode ("level").InnerText);
				xmlData.color = int.Parse (node.SelectSingleNode ("color").InnerText);
				xmlData.type = int.Parse (node.SelectSingleNode ("type").InnerText);
				xmlData.desc = node.SelectSingleNode ("desc").InnerText;
				xmlData.materialId = int.Parse (node.SelectSingleNode ("materialId").InnerText);
				xmlData.materialNum = int.Parse (node.SelectSingleNode ("materialNum").InnerText);
				// float.Parse here and below follows the current thread culture, so the decimal
				// separator in the table must match that culture.
				xmlData.fighticon = float.Parse (node.SelectSingleNode ("fighticon").InnerText);
				xmlData.fightValue = new SoulFightValue ();
				// Collects the fourteen bonus values in fixed order, from attackChange at index 0
				// to skillArgChange at index 13. An index into this list picks a bonus by that
				// order.
				List < float > value_list = new List<float> ();
				//---攻击加成
				xmlData.fightValue.attackChange = float.Parse (node.SelectSingleNode ("attackChange").InnerText);
				value_list.Add (xmlData.fightValue.attackChange);
				//---速度加成
				xmlData.fightValue.speedChange = float.Parse (node.SelectSingleNode ("speedChange").InnerText);
				value_list.Add (xmlData.fightValue.speedChange);
				//--范围加成
				xmlData.fightValue.rangeChange = float.Parse (node.SelectSingleNode ("rangeChange").InnerText);
				value_list.Add (xmlData.fightValue.rangeChange);
				//--生命加成
				xmlData.fightValue.hpChange = float.Parse (node.SelectSingleNode ("hpChange").InnerText);
				value_list.Add (xmlData.fightValue.hpChange);
				//--命中加成
				xmlData.fightValue.hitRateChange = float.Parse (node.SelectSingleNode ("hitRateChange").InnerText);
				value_list.Add (xmlData.fightValue.hitRateChange);
				//--闪避加成
				xmlData.fightValue.evadeRateChange = float.Parse (node.SelectSingleNode ("evadeRateChange").InnerText);
				value_list.Add (xmlData.fightValue.evadeRateChange);
				//---暴击加成
				xmlData.fightValue.critChange = float.Parse (node.SelectSingleNode ("critChange").InnerText);
				value_list.Add (xmlData.fightValue.critChange);
				//--坚韧加成
				xmlData.fightValue.tenacityChange = float.Parse (node.SelectSingleNode ("tenacityChange").InnerText);
				value_list.Add (xmlData.fightValue.tenacityChange);
				//--击杀加成
				xmlData.fightValue.killChange = float.Parse (node.SelectSingleNode ("killChange").InnerText);
				value_list.Add (xmlData.fightValue.killChange);
				//--守护加成
				xmlData.fightValue.guardChange = float.Parse (node.SelectSingleNode ("guardChange").InnerText);
				value_list.Add (xmlData.fightValue.guardChange);
				//--摧毁加成
				xmlData.fightValue.wreckChange = float.Parse (node.SelectSingleNode ("wreckChange").InnerText);
				value_list.Add (xmlData.fightValue.wreckChange);
				//--格挡加成
				xmlData.fightValue.parryChange = float.Parse (node.SelectSingleNode ("parryChange").InnerText);
				value_list.Add (xmlData.fightValue.parryChange);
				//--技能概率加成
				xmlData.fightValue.skillPerChange = float.Parse (node.SelectSingleNode ("skillPerChange").InnerText);
				value_list.Add (xmlData.fightValue.skillPerChange);
				//--技能效果加成
				xmlData.fightValue.skillArgChange = float.Parse (node.SelectSingleNode ("skillArgChange").InnerText);
				value_list.Add (xmlData.fightValue.skillArgChange);
                //将数值存储于字典中
				StoreXMLDataManage.GetInstance.dic_SoulFightValue.Add (xmlData.id, value_list);
				StoreXMLDataManage.GetInstance.m_SoulXmlData_List.Add (xmlData);
			}
		});	
	}

	public void PKExchangeData ()
	{
		string path = "Document/ExchangeXml.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (path, (www) => {
			TextAsset textAsset = www.assetBundle.mainAsset as TextAsset;
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.XmlResolver = null;
			byte[] baTextByte = Encoding.UTF8.GetBytes (textAsset.text);
			MemoryStream stream = new MemoryStream (baTextByte);
			xmlDoc.Load (stream);
			stream.Close ();
			XmlNode nodexml = xmlDoc.DocumentElement;
			foreach (XmlNode node in nodexml.ChildNodes) {
				XmlElement xmlElement = node as XmlElement;
				PkExchange xmlData = new PkExchange ();
				// itemsId, itemsType and material fill itemId, itemType and materialId, and all
				// five columns are required integers.
				xmlData.itemId = int.Parse (xmlElement.GetAttribute ("itemsId"));
				xmlData.itemType = int.Parse (xmlElement.GetAttribute ("itemsType"));
				xmlData.materialId = int.Parse (xmlElement.GetAttribute ("material"));
				xmlData.materialNum = int.Parse (xmlElement.GetAttribute ("materialNum"));
				xmlData.id = int.Parse (xmlElement.GetAttribute ("id"));
				StoreXMLDataManage.GetInstance.SavePKExchange (xmlData);
			}
		});
	}
}
