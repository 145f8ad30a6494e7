/*
 * Loads the game's configuration tables from XML text packed in asset bundles under "Document/"
 * and keeps the parsed rows in public lists, a dictionary and a few strings on one TFGameXmlData
 * object. Each private loader asks TFLoadAssets.instance.GetAssetsSD for a bundle path and hands
 * it a callback. The callback takes the bundle's main TextAsset, parses it as XML, walks the child
 * elements of a fixed root node and appends one typed record per element. The public grouping
 * methods only start these requests, so a list holds data once its callback has run, not when the
 * grouping method returns. A few loaders write into static lists of other classes (story panel,
 * guide manager, world map panel) or into TFGameManager's award lists instead of fields here.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml;
using System.Text;
using LitJson;

/// <summary>
/// Container for every parsed table; lists are only ever appended to, so calling a loader twice
/// leaves each row in them twice.
/// </summary>
public class TFGameXmlData
{
	#region 成员变量
	//地图数据列表
	public List<MapData> lsMapData = new List<MapData> ();
	//塔数据列表
	public List<TowerData> lsTowerData = new List<TowerData> ();
	//技能数据
	public List<SkillData> lsSkillData = new List<SkillData>();
	//技能的位置
	public List<SkillPos> lsSkillPostion = new List<SkillPos>();
	//buffer数据
	public List<BuffData> lsBuffData = new List<BuffData>();
	//vip数据
	public List<VipData> lsVipData = new List<VipData>();
	//钻石购买数据
	public List<PriceData> lsPriceData = new List<PriceData> ();
	//钻石购买物品数据
	public List<SpecialPriceData> lsSpecialPriceData = new List<SpecialPriceData> ();
	//神秘商人数据
	public List<ShopData> lsShopData = new List<ShopData> ();
	//Vip奖励数据
	public List<VipAwardData> lsVipAwardData =new List<VipAwardData>();
	//Vip特权数据
	[HideInInspector]
	public List<string> lsPrivilegeText = new List<string> ();
	//玩法说明
	[HideInInspector]
	public List<string> lsStrategyText = new List<string> ();
	[HideInInspector]
	public List<string> lsName1 = new List<string> ();
	[HideInInspector]
	public List<string> lsName2 = new List<string>();
	//装备兑换
	public List<EquipExchangeData> lsEquipExchange = new List<EquipExchangeData>();
	//塔的位置
	public List<TowerAttribute> lsTowerAttribute = new List<TowerAttribute>();
	//特效位置
	public Dictionary<int,Vector3> dicWeaponEffectPos = new Dictionary<int,Vector3>();
	//PK Skill数据
	public List<PKSkillData> lsPKSkillData = new List<PKSkillData>();
	//新手引导提示文字
	[HideInInspector]
	public string text1;
	[HideInInspector]
	public string text2;
	#endregion
	#region 地图战斗关卡这些数据(加载Xml文件)
	//关卡数
	[HideInInspector]
	public int failNum;
	//关卡章节
	[HideInInspector]
	public List<string> lsChapters = new List<string>();
	//关卡描述
	[HideInInspector]
	public List<string> lsDescribe = new List<string>();
	//关卡图片
	[HideInInspector]
	public List<string> lsImage = new List<string>();
	#endregion


	//加载资源回调处理
	private static TFLoadAssets.HandleLoadOver gv, gw, gx, gy, gz, ha, hb;
	/// <summary>
	/// 初始化MapData,TowerData,PKSkillData
	/// </summary>
	public void InitializeImportantXmlData ()
	{		
		// Starts five bundle requests in this order; the map, tower, tower-attribute, map-level
		// and PK skill lists fill only when their callbacks run, so a reader must not assume they
		// are ready when this method returns.
		LoadMapData ();
		LoadTowerData ();
		LoadTowerPos ();		
		LoadMapLevelData ();
		LoadPKSkillData ();
	}
	/// <summary>
	/// 加载类型1的Xml，SkillData/VipData/
	/// </summary>
	public void LoadXmlType1 ()
	{		
		// Second group of requests: VIP levels, battle skills, skill offsets and both price
		// tables.
		LoadVipData ();
		LoadSkillData ();
		LoadSkillPos ();
		LoadPriceData ();
	}
	//读取后面的XML文件
	public void LoadXmlType2 ()
	{		
		// Third group: buffs, shop goods, VIP awards and equipment exchange; LoadVipAwardData also
		// pushes rows into TFGameManager.instance lists, so that manager must exist when its
		// callback runs.
		LoadBuffData ();
		LoadShopData ();
		LoadVipAwardData ();
		LoadEquipExchange ();
	}
	public void LoadXmlType3 ()
	{
		// Fourth group: privilege text, help and guide text, and world map line points, which go
		// to a static list on TFWorldMapPanel.
		LoadPrivilegeData ();
		LoadStrategyText ();
		LoadMapLinePos ();
	}
	//加载地图数据
	private void LoadMapData ()
	{
		// Every loader below follows the same steps: bundle path, GetAssetsSD callback, main asset
		// as TextAsset, UTF-8 bytes into a MemoryStream, XmlDocument.Load, then a walk of the root
		// node's children.
		string strUrl = "Document/MapData.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (strUrl, delegate (WWW www) {
			// The "as" cast gives null when the main asset is not a TextAsset, and asset.text then
			// throws, so each bundle must hold a single text asset as its main asset.
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;			
			XmlDocument mapDatas = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes (asset.text);
			MemoryStream stream = new MemoryStream (bytesText);
			mapDatas.Load (stream);
			// The stream can be closed here because Load has already read the whole document into
			// memory.
			stream.Close ();
			// The root must be named "map"; each of its child elements describes one map in the
			// order they appear, which is the order of lsMapData.
			XmlNode isRoot = mapDatas.SelectSingleNode ("map");
			// The loop casts every child to XmlElement, so an XML comment or other non-element
			// node placed among the map entries would throw an InvalidCastException.
			foreach (XmlElement map in isRoot.ChildNodes) {
				MapData mapData = new MapData ();
				//地图的名称
				XmlNode mapNameNode = map.SelectSingleNode ("mapName");
				mapData.mapName = mapNameNode.InnerText;
				//怪物路线
				WayRoot wayRoot = new WayRoot ();
				XmlNode wayRootNode = map.SelectSingleNode ("wayRoot");
				// wayRoot holds one child per route, and each route holds one child per point,
				// giving a two-level list: lsWayType[route].lsPosPoint[point].
				foreach (XmlElement postype in wayRootNode.ChildNodes) {
					PosType posType = new PosType ();
					foreach (XmlElement pos in postype.ChildNodes) {
						//将字符串转换为Vector3
						string str = pos.InnerText;
						// A point text with other than three comma-separated parts becomes
						// Vector3.zero instead of throwing, so a typo can silently move a waypoint
						// to the origin.
						Vector3 wayRootPos = ConvertStringToVector3 (str);
						posType.lsPosPoint.Add (wayRootPos);
					}
					wayRoot.lsWayType.Add (posType);
				}
				// Replaces the empty WayRoot that MapData creates for itself with the one just
				// filled.
				mapData.wayRoot = wayRoot;
				//建塔点
				XmlNode towerRootNode = map.SelectSingleNode ("towerRoot");
				foreach (XmlElement pos in towerRootNode.ChildNodes) {
					string str = pos.InnerText;
					Vector3 towerRootPos = ConvertStringToVector3 (str);
					// Build spots keep document order, so a spot's index here is its position
					// among the towerRoot children.
					mapData.lsTowerPoint.Add (towerRootPos);
				}
				//英雄大招起点 终点
				XmlNode magicOriginNode = map.SelectSingleNode ("magicOrigin");
				foreach (XmlElement pos in magicOriginNode.ChildNodes) {
					string str = pos.InnerText;
					Vector3 magicOriginPos = ConvertStringToVector3 (str);
					// Origin and end points of the hero's big skill are read into separate lists;
					// nothing here checks that both have the same count.
					mapData.lsMagicOrigin.Add (magicOriginPos);
				}
				XmlNode magicEndNode = map.SelectSingleNode ("magicEnd");
				foreach (XmlElement pos in magicEndNode.ChildNodes) {
					string str = pos.InnerText;
					Vector3 magicEndPos = ConvertStringToVector3 (str);
					mapData.lsMagicEnd.Add (magicEndPos);
				}
				lsMapData.Add (mapData);	
			}
		});
	}
	//转换成Vector3
	private Vector3 ConvertStringToVector3 (string str)
	{
		// Example: "1.5,2,-3" splits into three parts and gives (1.5, 2, -3); "1,2" has two parts
		// and gives Vector3.zero.
		Vector3 pos = Vector3.zero;
		string[] s = str.Split (',');
		// Only exactly three parts are accepted; four parts such as "1,2,3,4" also fall back to
		// zero.
		if (s.Length == 3) {
			// float.Parse throws on a part that is not a number, such as an empty part from
			// "1,,3".
			float x = float.Parse (s [0]);
			float y = float.Parse (s [1]);
			float z = float.Parse (s [2]);
			pos = new Vector3 (x, y, z);
		}
		return pos;
	}
	//加载地图关卡XML文件
	private void LoadMapLevelData ()
	{
		string strUrl = "Document/MapLevelData.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (strUrl, delegate (WWW www) {
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;			
			XmlDocument mapLevelDatas = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes (asset.text);
			MemoryStream stream = new MemoryStream (bytesText);
			mapLevelDatas.Load (stream);
			stream.Close ();
			// The root must be "results"; failNum is parsed as an integer, and a missing or
			// non-numeric value throws inside the callback.
			XmlNode result = mapLevelDatas.SelectSingleNode ("results");
			//读取总的数量
			XmlNode failNumNode = result.SelectSingleNode ("failNum");
			failNum = int.Parse (failNumNode.InnerText);
			//读取章节
			XmlNode chapter = result.SelectSingleNode ("chapters");
			// Chapters, descriptions and images go into three separate lists in document order;
			// their lengths follow the XML and are not checked against failNum or each other.
			foreach (XmlElement cha in chapter.ChildNodes) {
				string str = cha.InnerText;
				lsChapters.Add (str);
			}
			//读取描述
			XmlNode describe = result.SelectSingleNode ("describe");
			foreach (XmlElement des in describe.ChildNodes) {
				string str = des.InnerText;
				lsDescribe.Add (str);
			}
			//读取图片
			XmlNode iamge = result.SelectSingleNode ("image");
			foreach (XmlElement ima in iamge.ChildNodes) {
				string str = ima.InnerText;
				lsImage.Add (str);
			}
		});
	}
	//加载塔数据
	private void LoadTowerData ()
	{
		string strUrl = "Document/TowerData.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (strUrl, delegate (WWW www) {
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;
			
			XmlDocument towerDatas = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes (asset.text);
			MemoryStream stream = new MemoryStream (bytesText);
			towerDatas.Load (stream);
			stream.Close ();
			// Each child of "towerData" becomes one TowerData; every listed sub-element must be
			// present.
			XmlNode towerData = towerDatas.SelectSingleNode ("towerData");
			foreach (XmlElement towerNode in towerData.ChildNodes) {
				TowerData td = new TowerData ();
				//塔的唯一Id
				XmlNode towerId = towerNode.SelectSingleNode ("towerId");
				// int.Parse rejects decimals, so towerId, heroLevel, towerType, speedArg,
				// initialAang, maxRang and towerBuff must be whole numbers in the XML, while the
				// float fields may hold fractions.
				td.towerId = int.Parse (towerId.InnerText);
				//塔的名字
				XmlNode towerName = towerNode.SelectSingleNode ("towerName");
				td.towerName = towerName.InnerText;
				//关卡等级
				XmlNode heroLevel = towerNode.SelectSingleNode ("heroLevel");
				td.heroLevel = int.Parse (heroLevel.InnerText);
				//塔的类型
				XmlNode towerType = towerNode.SelectSingleNode ("towerType");
				td.towerType = int.Parse (towerType.InnerText);
				//塔的攻击系数
				XmlNode atkArg = towerNode.SelectSingleNode ("atkArg");
				td.atkArg = float.Parse (atkArg.InnerText);
				//塔的子弹飞行初速度
				XmlNode initialSpeed = towerNode.SelectSingleNode ("initialSpeed");
				td.initialSpeed = float.Parse (initialSpeed.InnerText);
				//塔每增加一级子弹飞行速度增加的系数
				XmlNode speedArg = towerNode.SelectSingleNode ("speedArg");
				// speedArg is parsed as an integer even though it sits among float speed values;
				// "1.5" here would throw.
				td.speedArg = int.Parse (speedArg.InnerText);
				//塔的子弹飞行最低速度
				XmlNode minSpeed = towerNode.SelectSingleNode ("minSpeed");
				td.minSpeed = float.Parse (minSpeed.InnerText);
				//塔的初始攻击间隔
				XmlNode initialAang = towerNode.SelectSingleNode ("initialAang");
				td.initialAang = int.Parse (initialAang.InnerText);
				//塔的初始攻击范围
				XmlNode rangAtk = towerNode.SelectSingleNode ("rangAtk");
				td.rangAtk = float.Parse (rangAtk.InnerText);
				//塔的最大攻击范围
				XmlNode maxRang = towerNode.SelectSingleNode ("maxRang");
				td.maxRang = int.Parse (maxRang.InnerText);
				//塔每增加一级攻击影响系数
				XmlNode changeAtkArg = towerNode.SelectSingleNode ("changeAtkArg");
				td.changeAtkArg = float.Parse (changeAtkArg.InnerText);
				//buff
				XmlNode towerBuff = towerNode.SelectSingleNode ("towerBuff");
				// The XML element is named towerBuff but fills buffId.
				td.buffId = int.Parse (towerBuff.InnerText);
				//塔的描述
				XmlNode towerDesc = towerNode.SelectSingleNode ("towerDesc");
				td.towerDesc = towerDesc.InnerText;
				//塔的暴击系数
				XmlNode cirtProbability = towerNode.SelectSingleNode ("cirtProbability");
				// The XML element names are spelled cirtProbability and cirtArg and fill
				// critProbability and critArg; renaming either side breaks the lookup.
				td.critProbability = float.Parse (cirtProbability.InnerText);
				//塔的暴击影响系数
				XmlNode cirtArg = towerNode.SelectSingleNode ("cirtArg");
				td.critArg = float.Parse (cirtArg.InnerText);
				lsTowerData.Add (td);
			}
		});
	}
	//加载塔的位置 名字 弹道类型
	private void LoadTowerPos ()
	{
		string strUrl = "Document/TowerAttribute.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (strUrl, delegate (WWW www) {	
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;
			
			XmlDocument towerAttribute = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes (asset.text);
			MemoryStream stream = new MemoryStream (bytesText);
			towerAttribute.Load (stream);
			stream.Close ();
			// The root "date" holds two sections: "tower" with one element per tower attribute
			// row, and "weaponeffect" with id-tagged positions.
			XmlNode date = towerAttribute.SelectSingleNode ("date");
			XmlNode towerNode = date.SelectSingleNode ("tower");
			foreach (XmlElement tower in towerNode.ChildNodes) {
				TowerAttribute ta = new TowerAttribute ();
				//是否根据朝向修改位置
				XmlNode isLookAtTarget = tower.SelectSingleNode ("islookattarget");
				// 0 means false and any other integer means true, so "2" is also read as true.
				ta.islookattarget = int.Parse (isLookAtTarget.InnerText) == 0 ? false : true;
				//modelY轴偏移量
				XmlNode mPosYNode = tower.SelectSingleNode ("mposY");
				// mposY is parsed as an integer, so fractional offsets are rejected.
				ta.offsetY = int.Parse (mPosYNode.InnerText);
				//特效位置
				XmlNode weaponEffect = tower.SelectSingleNode ("weaponeffectid");
				ta.weaponeffectid = int.Parse(weaponEffect.InnerText);
				//特效类型
				XmlNode hitType = tower.SelectSingleNode ("hittype");
				ta.hittype = hitType.InnerText;
				//特效方向类型
				XmlNode dirType = tower.SelectSingleNode ("directiontype");
				ta.directiontype = int.Parse(dirType.InnerText);
				//命中声音
				XmlNode hitAudio = tower.SelectSingleNode ("hitaudio");
				ta.hitaudio = hitAudio.InnerText;
				lsTowerAttribute.Add (ta);
			}
			XmlNode weaponEffectId = date.SelectSingleNode("weaponeffect");
			// Enumerating the node itself walks its child nodes, as ChildNodes does elsewhere.
			foreach(XmlElement w in weaponEffectId) {
				//添加到字典
				int id = int.Parse(w.GetAttribute("id"));
				string idPos = w.InnerText;
				string[] s = idPos.Split(',');
				// Both parts go through int.Parse and are then widened to float; "12,-30" gives
				// (12, -30, 1), while "12.5,3" throws and "12" alone throws on s[1]. Z is always
				// 1.
				float x = int.Parse(s[0]);
				float y = int.Parse(s[1]);
				Vector3 addPos = new Vector3(x,y,1);
				// Dictionary.Add throws on a repeated id, whether it repeats within the file or
				// because LoadTowerPos runs a second time on the same object.
				dicWeaponEffectPos.Add(id ,addPos);
			}
		});
	}
	//加载VIp数据
	private void LoadVipData ()
	{
		string strUrl = "Document/VipData.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (strUrl, delegate (WWW www) {
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;			
			XmlDocument vipData = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes (asset.text);
			MemoryStream stream = new MemoryStream (bytesText);
			vipData.Load (stream);
			stream.Close ();
			// Each child of "vipData" becomes one VipData; all ten fields are integers and each
			// element must be present.
			XmlNode vipNode = vipData.SelectSingleNode ("vipData");
			foreach (XmlElement v in vipNode.ChildNodes) {
				VipData vNode;
				vNode = new VipData ();
				//vip等级
				XmlNode vipLevel = v.SelectSingleNode ("vipLevel");
				vNode.vipLevel = int.Parse (vipLevel.InnerText);
				//伙伴个数
				XmlNode heroNum = v.SelectSingleNode ("heroNum");
				vNode.heroNum = int.Parse (heroNum.InnerText);
				//背包个数
				XmlNode packNum = v.SelectSingleNode ("packNum");
				vNode.packNum = int.Parse (packNum.InnerText);
				//连续战斗个数
				XmlNode fightNum = v.SelectSingleNode ("fightNum");
				vNode.fightNum = int.Parse (fightNum.InnerText);
				//挑战次数
				XmlNode challengeNum = v.SelectSingleNode ("challengeNum");
				vNode.challengeNum = int.Parse (challengeNum.InnerText);
				//训练次数
				XmlNode trainNum = v.SelectSingleNode ("trainNum");
				vNode.trainNum = int.Parse (trainNum.InnerText);
				//扫荡次数
				XmlNode masterNum = v.SelectSingleNode ("masterNum");
				vNode.masterNum = int.Parse (masterNum.InnerText);
				//购买连续战斗个数
				XmlNode buyFightNum = v.SelectSingleNode ("buyFightNum");
				vNode.buyFightNum = int.Parse (buyFightNum.InnerText);
				//购买Pk次数
				XmlNode pkNum = v.SelectSingleNode ("pkNum");
				vNode.pkNum = int.Parse (pkNum.InnerText);
				//购买需要的钻石
				XmlNode buyDiamond = v.SelectSingleNode ("buyDiamond");
				vNode.buyDiamond = int.Parse (buyDiamond.InnerText);
				// Rows are stored in file order; nothing here sorts them by vipLevel, so any
				// lookup by index relies on the XML order.
				lsVipData.Add (vNode);
			}	
		});
	}
/// <summary>
	/// 加载技能数据
	/// </summary>
	private void LoadSkillData(){
		string strUrl = "Document/SkillData.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (strUrl, delegate (WWW www) {
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;			
			XmlDocument skillData = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes (asset.text);
			MemoryStream stream = new MemoryStream (bytesText);
			skillData.Load (stream);
			stream.Close ();
			// The root is "skill"; skillCd, skillCost, skillType, atkArea and addBuffId must be
			// integers, the rest of the numeric fields floats.
			XmlNode skNode = skillData.SelectSingleNode ("skill");
			foreach (XmlElement v in skNode.ChildNodes) {
				SkillData sNode;
				sNode = new SkillData ();
				XmlNode skillId = v.SelectSingleNode("skillId");
				sNode.skillId = int.Parse(skillId.InnerText);
				XmlNode skillName = v.SelectSingleNode("skillName");
				sNode.skillName = skillName.InnerText;
				XmlNode skillType = v.SelectSingleNode("skillType");
				sNode.skillType = int.Parse(skillType.InnerText);
				XmlNode skillDesc = v.SelectSingleNode("skillDesc");
				sNode.skillDesc = skillDesc.InnerText;
				XmlNode skillCd = v.SelectSingleNode("skillCd");
				sNode.skillCd = int.Parse(skillCd.InnerText);
				XmlNode skillCost = v.SelectSingleNode("skillCost");
				sNode.skillCost = int.Parse(skillCost.InnerText);
				XmlNode atkarg = v.SelectSingleNode("atkarg");
				sNode.atkarg = float.Parse(atkarg.InnerText);
				XmlNode atkArea = v.SelectSingleNode("atkArea");
				sNode.atkArea = int.Parse(atkArea.InnerText);
				XmlNode crit = v.SelectSingleNode("crit");
				sNode.crit = float.Parse(crit.InnerText);
				XmlNode critArg = v.SelectSingleNode("critArg");
				sNode.critArg = float.Parse(critArg.InnerText);
				XmlNode addBuffId = v.SelectSingleNode("addBuffId");
				sNode.addBuffId = int.Parse(addBuffId.InnerText);
				lsSkillData.Add (sNode);
			}	
		});
	}
	/// <summary>
	/// 加载技能位置
	/// </summary>
	private void LoadSkillPos(){
		string strUrl = "Document/SkillPos.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (strUrl, delegate (WWW www) {
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;			
			XmlDocument skillPos = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes (asset.text);
			MemoryStream stream = new MemoryStream (bytesText);
			skillPos.Load (stream);
			stream.Close ();
			// Each child of "skillPos" carries an id and an "x,y" offset.
			XmlNode skpNode = skillPos.SelectSingleNode ("skillPos");
			foreach (XmlElement v in skpNode.ChildNodes) {
				SkillPos spNode;
				spNode = new SkillPos ();
				XmlNode id = v.SelectSingleNode("id");
				spNode.id = int.Parse(id.InnerText);
				XmlNode offsetNode = v.SelectSingleNode("offset");
				string posNode = offsetNode.InnerText;
				string[] s = posNode.Split(',');
				// As with weapon effects, x and y pass through int.Parse, so only whole numbers
				// are accepted, and z is fixed at 1.
				float x = int.Parse(s [0]);
				float y = int.Parse(s [1]);
				Vector3 offsetPos = new Vector3 (x, y, 1);
				spNode.offsetPos = offsetPos;
				lsSkillPostion.Add (spNode);
			}	
		});
	}
	/// <summary>
	/// 加载buffer数据
	/// </summary>
	private void LoadBuffData()
	{
		string strUrl = "Document/BuffData.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (strUrl, delegate (WWW www) {
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;			
			XmlDocument buffData = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes (asset.text);
			MemoryStream stream = new MemoryStream (bytesText);
			buffData.Load (stream);
			stream.Close ();
			// Each child of "buffData" becomes one BuffData; buffType, buffUpNum and buffIcon must
			// be integers and the time and percentage fields may be fractional.
			XmlNode skNode = buffData.SelectSingleNode ("buffData");
			foreach (XmlElement v in skNode.ChildNodes) {
				BuffData bNode;
				bNode = new BuffData ();
				XmlNode buffId = v.SelectSingleNode("buffId");
				bNode.buffId = int.Parse(buffId.InnerText);
				XmlNode buffType = v.SelectSingleNode("buffType");
				bNode.buffType = int.Parse(buffType.InnerText);
				XmlNode buffTime = v.SelectSingleNode("buffTime");
				bNode.buffTime = float.Parse(buffTime.InnerText);
				XmlNode speedDownPer = v.SelectSingleNode("speedDownPer");
				bNode.speedDownPer = float.Parse(speedDownPer.InnerText);
				XmlNode lastPer = v.SelectSingleNode("lastPer");
				bNode.lastPer = float.Parse(lastPer.InnerText);
				XmlNode buffUpPer = v.SelectSingleNode("buffUpPer");
				bNode.buffUpPer = float.Parse(buffUpPer.InnerText);
				XmlNode buffUpNum = v.SelectSingleNode("buffUpNum");
				bNode.buffUpNum = int.Parse(buffUpNum.InnerText);
				XmlNode buffIcon = v.SelectSingleNode("buffIcon");
				bNode.buffIcon = int.Parse(buffIcon.InnerText);
				lsBuffData.Add (bNode);
			}
		});
	}
    private void LoadPriceData() {
        string strUrl = "Document/PriceData.assetbundle";
        TFLoadAssets.instance.GetAssetsSD (strUrl, delegate (WWW www) {
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;			
			XmlDocument priceData = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes (asset.text);
			MemoryStream stream = new MemoryStream (bytesText);
			priceData.Load (stream);
			stream.Close ();
			// "moneydata" has two sections parsed in turn: "normalprice" into lsPriceData and
			// "specialprice" into lsSpecialPriceData; both sections must exist.
			XmlNode moneydata = priceData.SelectSingleNode ("moneydata");
			XmlNode normalprice = moneydata.SelectSingleNode("normalprice");
			foreach (XmlElement v in normalprice.ChildNodes) {
				PriceData pNode;
				pNode = new PriceData ();
				XmlNode rmb = v.SelectSingleNode("rmb");
				pNode.rmb = int.Parse(rmb.InnerText);
				XmlNode diamond = v.SelectSingleNode("diamond");
				pNode.diamond = int.Parse(diamond.InnerText);
				XmlNode present = v.SelectSingleNode("present");
				pNode.present = int.Parse(present.InnerText);
				XmlNode remarks = v.SelectSingleNode("remarks");
				pNode.remarks = remarks.InnerText;
				lsPriceData.Add (pNode);
			}
			// Special price rows add times, dayDiamond and des to the fields that normal price
			// rows carry.
			XmlNode specialprice = moneydata.SelectSingleNode("specialprice");
			foreach (XmlElement v in specialprice.ChildNodes) {
				SpecialPriceData sNode;
				sNode = new SpecialPriceData ();
				XmlNode rmb = v.SelectSingleNode("rmb");
				sNode.rmb = int.Parse(rmb.InnerText);
				XmlNode diamond = v.SelectSingleNode("diamond");
				sNode.diamond = int.Parse(diamond.InnerText);
				XmlNode times = v.SelectSingleNode("times");
				sNode.times = int.Parse(times.InnerText);
				XmlNode dayDiamond = v.SelectSingleNode("dayDiamond");
				sNode.dayDiamond = int.Parse(dayDiamond.InnerText);
				XmlNode remarks = v.SelectSingleNode("remarks");
				sNode.remarks = remarks.InnerText;
				XmlNode des = v.SelectSingleNode("des");
				sNode.des = des.InnerText;
				lsSpecialPriceData.Add (sNode);
			}
		});
    }
    private void LoadShopData() {
        string strUrl = "Document/ShopData.assetbundle";
        TFLoadAssets.instance.GetAssetsSD(strUrl, delegate (WWW www) {
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;			
			XmlDocument shopData = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes (asset.text);
			MemoryStream stream = new MemoryStream (bytesText);
			shopData.Load (stream);
			stream.Close ();
			// Each child of "shopData" becomes one ShopData with six integer fields.
			XmlNode sp = shopData.SelectSingleNode ("shopData");
			foreach (XmlElement v in sp.ChildNodes) {
				ShopData sData;
				sData = new ShopData ();
				XmlNode id = v.SelectSingleNode("id");
				sData.id = int.Parse(id.InnerText);
				XmlNode items = v.SelectSingleNode("items");
				sData.items = int.Parse(items.InnerText);
				XmlNode type = v.SelectSingleNode("type");
				sData.type = int.Parse(type.InnerText);
				XmlNode diamond = v.SelectSingleNode("diamond");
				sData.diamond = int.Parse(diamond.InnerText);
				XmlNode vip4Diamond = v.SelectSingleNode("vip4Diamond");
				sData.vip4Diamond = int.Parse(vip4Diamond.InnerText);
				XmlNode vipLevel = v.SelectSingleNode("vipLevel");
				sData.vipLevel = int.Parse(vipLevel.InnerText);
				lsShopData.Add (sData);
			}
		});
    }
    private void LoadVipAwardData() {
        string strUrl = "Document/VipAwardData.assetbundle";
        TFLoadAssets.instance.GetAssetsSD(strUrl, delegate (WWW www) {
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;			
			XmlDocument awardData = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes (asset.text);
			MemoryStream stream = new MemoryStream (bytesText);
			awardData.Load (stream);
			stream.Close ();
			// Each child of "awardData" becomes one VipAwardData whose award list is built from
			// ten sub-elements.
			XmlNode aw = awardData.SelectSingleNode ("awardData");
			foreach (XmlElement v in aw.ChildNodes) {
				VipAwardData aData = new VipAwardData ();
			
				XmlNode id = v.SelectSingleNode("id");
				aData.id = int.Parse(id.InnerText);
				XmlNode vipLevel = v.SelectSingleNode("vipLevel");
				aData.vipLevel = int.Parse(vipLevel.InnerText);
				XmlNode type = v.SelectSingleNode("type");
				aData.type = int.Parse(type.InnerText);
				
				XmlNode coins = v.SelectSingleNode("coins");
				// Each sub-element is expanded by AddAwardItems with its type code, and the
				// results are appended in a fixed order: coins 1, exp 2, exploit 3, diamond 4,
				// items 11, gift 21, equip 31, equipChip 41, hero 51, heroChip 61.
				List<Award> AddList = AddAwardItems(coins.InnerText,1);
				foreach(Award a in AddList){
					aData.lsVipAward.Add(a);
				}
				XmlNode exp = v.SelectSingleNode("exp");
				List<Award> AddList2 = AddAwardItems(exp.InnerText,2);
				foreach(Award a in AddList2){
					aData.lsVipAward.Add(a);
				}
				XmlNode exploit = v.SelectSingleNode("exploit");
				List<Award> AddList3 = AddAwardItems(exploit.InnerText,3);
				foreach(Award a in AddList3){
					aData.lsVipAward.Add(a);
				}
				XmlNode diamond = v.SelectSingleNode("diamond");
				List<Award> AddList4 = AddAwardItems(diamond.InnerText,4);
				foreach(Award a in AddList4){
					aData.lsVipAward.Add(a);
				}
				
				XmlNode items = v.SelectSingleNode("items");
				List<Award> AddList11 = AddAwardItems(items.InnerText,11);
				foreach(Award a in AddList11){
					aData.lsVipAward.Add(a);
				}
				XmlNode gift = v.SelectSingleNode("gift");
				List<Award> AddList21 = AddAwardItems(gift.InnerText,21);
				foreach(Award a in AddList21){
					aData.lsVipAward.Add(a);
				}
				
				XmlNode equip = v.SelectSingleNode("equip");
				List<Award> AddList31 = AddAwardItems(equip.InnerText,31);
				foreach(Award a in AddList31){
					aData.lsVipAward.Add(a);
				}
				XmlNode equipChip = v.SelectSingleNode("equipChip");
				List<Award> AddList41 = AddAwardItems(equipChip.InnerText,41);
				foreach(Award a in AddList41){
					aData.lsVipAward.Add(a);
				}
				
				XmlNode hero = v.SelectSingleNode("hero");
				List<Award> AddList51 = AddAwardItems(hero.InnerText,51);
				foreach(Award a in AddList51){
					aData.lsVipAward.Add(a);
				}
				XmlNode heroChip =  v.SelectSingleNode("heroChip");
				List<Award> AddList61 = AddAwardItems(heroChip.InnerText,61);
				foreach(Award a in AddList61){
					aData.lsVipAward.Add(a);
				}
				lsVipAwardData.Add(aData);
			}
			// Sorts the rows of TFGameManager.instance.mtfGameXmlData.lsVipAwardData: type 1 goes
			// to lsDayAward and type 2 to lsPrivilegeAward; any other type is kept only in the
			// source list.
			foreach(VipAwardData v in TFGameManager.instance.mtfGameXmlData.lsVipAwardData){
				// This loop walks the whole list and never clears the target lists, so running the
				// loader again adds every row to them a second time.
				if(v.type==1){
					TFGameManager.instance.lsDayAward.Add(v);
				}
				else if(v.type==2){
					TFGameManager.instance.lsPrivilegeAward.Add(v);
				}
			}
		});
    }
	//byte 1 金币 2经验值 3功勋 4钻石 11 道具 21礼包 31装备 41装备宝箱 51伙伴 61伙伴碎片
	//处理数据
	public List<Award> AddAwardItems(string str,int type){
		// Returns a new list, empty when the text is shorter than two characters, so an empty or
		// one-character value such as "0" means no award of that type.
		List<Award> lsAddAward = new List<Award>();
		if(str.Length>1){
			string[] items;
			// Items are separated by '|'; a string without one is treated as a single item, the
			// same result Split would give.
			if(str.Contains("|")){
				items = str.Split('|');
			}
			else{
				items = new string[]{str};
			}
			foreach(string i in items){
				Award NewAward = new Award();
				// Each item must be "id:count:ratio"; fewer than three parts throws an
				// IndexOutOfRangeException and non-numeric parts throw a FormatException.
				string[] Change = i.Split(':');
				NewAward.propId = int.Parse(Change[0]);
				NewAward.baseCount = int.Parse(Change[1]);
				NewAward.ratio = float.Parse(Change[2]);
				NewAward.propType = type;
				// Count grows with player level, truncated toward zero: "1001:50:2.5" at level 5
				// gives 50 + (int)(4 × 2.5) = 60, and at level 1 gives 50. The level is read once
				// here, so stored counts do not follow later level changes.
				NewAward.propCount = NewAward.baseCount+(int)((HeroDataManage.GetInstance.playerBasicData.level-1)*NewAward.ratio);
				lsAddAward.Add(NewAward);
			}
		}
		return lsAddAward;
	}
	/// <summary>
	/// 加载Vip特权数据
	/// </summary>
	private void LoadPrivilegeData ()
	{
		string strUrl = "Document/PrivilegeData.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (strUrl, delegate (WWW www) {
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;			
			XmlDocument privilegeData = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes (asset.text);
			MemoryStream stream = new MemoryStream (bytesText);
			privilegeData.Load (stream);
			stream.Close ();
			// Each child of "pridata" is one block of privilege text, stored in document order.
			XmlNode priNode = privilegeData.SelectSingleNode ("pridata");
			foreach (XmlElement n in priNode.ChildNodes) {
				string str = n.InnerText;
				// The two-character sequence backslash-n in the XML text becomes a real line
				// break, because the XML holds it as plain characters.
				str = str.Replace ("\\n", "\n");
				lsPrivilegeText.Add (str);
			}
		});
	}
	/// <summary>
	///     加载玩法说明
	/// </summary>
	private void LoadStrategyText ()
	{
		string strUrl = "Document/NGCData.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (strUrl, delegate (WWW www) {
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;			
			XmlDocument NgcData = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes (asset.text);
			MemoryStream stream = new MemoryStream (bytesText);
			NgcData.Load (stream);
			stream.Close ();
			// Root "date" holds the help entries under "ngcdata" plus two single texts, text1 and
			// text2, used for guide hints.
			XmlNode sdNode = NgcData.SelectSingleNode ("date");
			XmlNode ngcNode = sdNode.SelectSingleNode ("ngcdata");
			foreach (XmlElement n in ngcNode.ChildNodes) {
				string str = n.InnerText;
				// The Contains check only skips Replace when there is nothing to replace; the
				// result is the same either way.
				if (str.Contains ("\\n")) {
					str = str.Replace ("\\n", "\n");
				}
				lsStrategyText.Add (str);
			}
			// text1 and text2 overwrite the previous values rather than appending, so reloading
			// leaves them unchanged unless the XML changed.
			XmlNode t1 = sdNode.SelectSingleNode ("text1");
			text1 = t1.InnerText;
			if (text1.Contains ("\\n")) {
				text1 = text1.Replace ("\\n", "\n");
			}
			XmlNode t2 = sdNode.SelectSingleNode ("text2");
			text2 = t2.InnerText;
			if (text2.Contains ("\\n")) {
				text2 = text2.Replace ("\\n", "\n");
			}
		});
	}
	/// <summary>
	/// 加载装备兑换的数据
	/// </summary>
	private void LoadEquipExchange ()
	{
		string strUrl = "Document/EquipExchange.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (strUrl, delegate (WWW www) {
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;			
			XmlDocument equipExchange = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes (asset.text);
			MemoryStream stream = new MemoryStream (bytesText);
			equipExchange.Load (stream);
			stream.Close ();
			// Each child of "equipData" becomes one EquipExchangeData with six integer fields.
			XmlNode eData = equipExchange.SelectSingleNode ("equipData");
			foreach (XmlElement v in eData.ChildNodes) {
				EquipExchangeData eNode;
				eNode = new EquipExchangeData ();
				XmlNode equipId = v.SelectSingleNode ("equipId");
				eNode.equipId = int.Parse (equipId.InnerText);
				XmlNode part = v.SelectSingleNode ("part");
				eNode.part = int.Parse (part.InnerText);
				XmlNode material = v.SelectSingleNode ("material");
				eNode.material = int.Parse (material.InnerText);
				XmlNode materialNum = v.SelectSingleNode ("materialNum");
				eNode.materialNum = int.Parse (materialNum.InnerText);
				XmlNode source = v.SelectSingleNode ("source");
				eNode.source = int.Parse (source.InnerText);
				XmlNode wave = v.SelectSingleNode ("wave");
				eNode.wave = int.Parse (wave.InnerText);
				lsEquipExchange.Add (eNode);
			}	
		});
	}
	/// <summary>
	/// Public and not called by any grouping method above, so names are loaded only when a caller
	/// invokes it directly.
	/// </summary>
	public void LoadNameText ()
	{
		string strUrl = "Document/Name.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (strUrl, delegate (WWW www) {
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;			
			XmlDocument nameData = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes (asset.text);
			MemoryStream stream = new MemoryStream (bytesText);
			nameData.Load (stream);
			stream.Close ();
			// Root "name" holds two pools, data1 and data2, copied into lsName1 and lsName2 in
			// document order.
			XmlNode sdNode = nameData.SelectSingleNode ("name");
			XmlNode n1 = sdNode.SelectSingleNode ("data1");
			foreach (XmlElement n in n1.ChildNodes) {
				string str = n.InnerText;
				lsName1.Add (str);
			}
			XmlNode n2 = sdNode.SelectSingleNode ("data2");
			foreach (XmlElement n in n2.ChildNodes) {
				string str = n.InnerText;
				lsName2.Add (str);
			}
		});
	}

	#region 读取主界面各个面板的XML文件
	/// <summary>
	/// 加载游戏剧情文本
	/// </summary>
	public void LoadStoryText ()
	{
		string strUrl = "Document/Story.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (strUrl, delegate (WWW www) {
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;			
			XmlDocument storyData = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes (asset.text);
			MemoryStream stream = new MemoryStream (bytesText);
			storyData.Load (stream);
			stream.Close ();
			// Root "date" holds "type1" dialog lines and "type2" plain lines; the same Story
			// bundle is read again by each guide loader below, each picking its own section.
			XmlNode sdNode = storyData.SelectSingleNode ("date");
			XmlNode n1 = sdNode.SelectSingleNode ("type1");
			foreach (XmlElement n in n1.ChildNodes) {
				// A dialog line is split on '_': the first part must parse as an integer and the
				// second is passed as text. "2_Hello" gives (2, "Hello"), while "2_a_b" keeps only
				// "a" and a line without '_' throws.
				string[] strs = n.InnerText.Split ('_');
				//对话内容人物自定义
				StoryDialog s = new StoryDialog (int.Parse (strs [0]), strs [1]);
				// TFGameStoryPanel's static lists are appended to and never cleared here, so
				// loading the story twice doubles its lines.
				TFGameStoryPanel.lsStoryDialog.Add (s);
			}
			XmlNode n2 = sdNode.SelectSingleNode ("type2");
			foreach (XmlElement n in n2.ChildNodes) {
				string str = n.InnerText;
				//黑屏提示
				TFGameStoryPanel.lsSmallDialog.Add (str);
			}
		});
	}
	//新玩家引导关卡End1剧情
	public void LoadGuideStoryText1 ()
	{
		// The guide dialog list is cleared before the request, so a later guide loader replaces an
		// earlier guide's dialog instead of adding to it.
		TFGuideManager.lsStoryDialog.Clear ();
		string strUrl = "Document/Story.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (strUrl, delegate (WWW www) {
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;			
			XmlDocument storyData = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes (asset.text);
			MemoryStream stream = new MemoryStream (bytesText);
			storyData.Load (stream);
			stream.Close ();
			XmlNode sdNode = storyData.SelectSingleNode ("date");
			// Reads only the "wave1" section; the parsing matches LoadStoryText's type1 lines.
			XmlNode n1 = sdNode.SelectSingleNode ("wave1");
			foreach (XmlElement n in n1.ChildNodes) {
				string[] strs = n.InnerText.Split ('_');
				//对话内容人物自定义
				StoryDialog s = new StoryDialog (int.Parse (strs [0]), strs [1]);
				TFGuideManager.lsStoryDialog.Add (s);
			}
		});
	}
	//新玩家引导关卡End3剧情
	public void LoadGuideStoryText3 ()
	{
		// Same steps as LoadGuideStoryText1, clearing the shared guide list first.
		TFGuideManager.lsStoryDialog.Clear ();
		string strUrl = "Document/Story.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (strUrl, delegate (WWW www) {
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;			
			XmlDocument storyData = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes (asset.text);
			MemoryStream stream = new MemoryStream (bytesText);
			storyData.Load (stream);
			stream.Close ();
			XmlNode sdNode = storyData.SelectSingleNode ("date");
			// Reads only the "wave3" section.
			XmlNode n1 = sdNode.SelectSingleNode ("wave3");
			foreach (XmlElement n in n1.ChildNodes) {
				string[] strs = n.InnerText.Split ('_');
				//对话内容人物自定义
				StoryDialog s = new StoryDialog (int.Parse (strs [0]), strs [1]);
				TFGuideManager.lsStoryDialog.Add (s);
			}
		});
	}
	//新玩家引导关卡End10剧情
	public void LoadGuideStoryText10 ()
	{
		// Same steps as the other guide loaders, clearing the shared guide list first.
		TFGuideManager.lsStoryDialog.Clear ();
		string strUrl = "Document/Story.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (strUrl, delegate (WWW www) {
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;			
			XmlDocument storyData = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes (asset.text);
			MemoryStream stream = new MemoryStream (bytesText);
			storyData.Load (stream);
			stream.Close ();
			XmlNode sdNode = storyData.SelectSingleNode ("date");
			// Reads only the "wave10" section.
			XmlNode n1 = sdNode.SelectSingleNode ("wave10");
			foreach (XmlElement n in n1.ChildNodes) {
				string[] strs = n.InnerText.Split ('_');
				//对话内容人物自定义
				StoryDialog s = new StoryDialog (int.Parse (strs [0]), strs [1]);
				TFGuideManager.lsStoryDialog.Add (s);
			}
		});
	}
	//新玩家引导关卡End11剧情
	public void LoadGuideStoryText11 ()
	{
		// Same steps as the other guide loaders, clearing the shared guide list first.
		TFGuideManager.lsStoryDialog.Clear ();
		string strUrl = "Document/Story.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (strUrl, delegate (WWW www) {
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;			
			XmlDocument storyData = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes (asset.text);
			MemoryStream stream = new MemoryStream (bytesText);
			storyData.Load (stream);
			stream.Close ();
			XmlNode sdNode = storyData.SelectSingleNode ("date");
			// Reads only the "wave11" section.
			XmlNode n1 = sdNode.SelectSingleNode ("wave11");
			foreach (XmlElement n in n1.ChildNodes) {
				string[] strs = n.InnerText.Split ('_');
				//对话内容人物自定义
				StoryDialog s = new StoryDialog (int.Parse (strs [0]), strs [1]);
				TFGuideManager.lsStoryDialog.Add (s);
			}
		});
	}
	//新玩家引导关卡End12剧情
	public void LoadGuideStoryText12 ()
	{
		// Same steps as the other guide loaders, clearing the shared guide list first.
		TFGuideManager.lsStoryDialog.Clear ();
		string strUrl = "Document/Story.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (strUrl, delegate (WWW www) {
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;			
			XmlDocument storyData = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes (asset.text);
			MemoryStream stream = new MemoryStream (bytesText);
			storyData.Load (stream);
			stream.Close ();
			XmlNode sdNode = storyData.SelectSingleNode ("date");
			// Reads only the "wave12" section.
			XmlNode n1 = sdNode.SelectSingleNode ("wave12");
			foreach (XmlElement n in n1.ChildNodes) {
				string[] strs = n.InnerText.Split ('_');
				//对话内容人物自定义
				StoryDialog s = new StoryDialog (int.Parse (strs [0]), strs [1]);
				TFGuideManager.lsStoryDialog.Add (s);
			}
		});
	}
	//加载世界地图线段位置
	private void LoadMapLinePos(){		
		// Each child of "map" is an "x,y" point for a world map line, appended to
		// TFWorldMapPanel's static list, which is not cleared here.
		string strUrl = "Document/WorldMapData.assetbundle";
		TFLoadAssets.instance.GetAssetsSD(strUrl,delegate(WWW www){
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;			
			XmlDocument worldMapPos = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes(asset.text);
			MemoryStream stream=new MemoryStream(bytesText);
			worldMapPos.Load(stream);
			stream.Close();
			XmlNode posNode=worldMapPos.SelectSingleNode("map");
			foreach(XmlElement n in posNode.ChildNodes){
				string str=n.InnerText;
				string[] s=str.Split(',');
				// Unlike the skill and weapon offsets, these points use float.Parse, so "10.5,-4"
				// gives (10.5, -4, 1); a point without a comma throws on s[1].
				float x=float.Parse(s[0]);
				float y=float.Parse(s[1]);
				Vector3 vec3=new Vector3(x,y,1);
				TFWorldMapPanel.lsMapLinePos.Add(vec3);
			}
		});
	}
	#endregion
	//加载PK SKill数据
	private void LoadPKSkillData(){
		string strUrl = "Document/PKSkillData.assetbundle";
		TFLoadAssets.instance.GetAssetsSD (strUrl, delegate (WWW www) {
			TextAsset asset = www.assetBundle.mainAsset as TextAsset;			
			XmlDocument skillData = new XmlDocument ();
			//将字符串转换为MemoryStream
			byte[] bytesText = System.Text.Encoding.UTF8.GetBytes (asset.text);
			MemoryStream stream = new MemoryStream (bytesText);
			skillData.Load (stream);
			stream.Close ();
			// Each child of "pkSkillData" becomes one PKSkillData; id, skillIcon and nameIcon must
			// be integers and hurtArg and skillPer may be fractional.
			XmlNode skNode = skillData.SelectSingleNode ("pkSkillData");
			foreach (XmlElement v in skNode.ChildNodes) {
				PKSkillData sNode;
				sNode = new PKSkillData ();
				XmlNode id = v.SelectSingleNode("id");
				sNode.id = int.Parse(id.InnerText);
				XmlNode name = v.SelectSingleNode("name");
				sNode.name = name.InnerText;
				XmlNode hurtArg = v.SelectSingleNode("hurtArg");
				sNode.hurtArg = float.Parse(hurtArg.InnerText);
				XmlNode desc = v.SelectSingleNode("description");
				sNode.description = desc.InnerText;
				XmlNode skillPer = v.SelectSingleNode("skillPer");
				sNode.skillPer = float.Parse(skillPer.InnerText);
				XmlNode effect = v.SelectSingleNode("effect");
				sNode.effect = effect.InnerText;
				XmlNode skillIcon = v.SelectSingleNode("skillIcon");
				sNode.skillIcon = int.Parse(skillIcon.InnerText);
				XmlNode nameIcon = v.SelectSingleNode("nameIcon");
				sNode.nameIcon = int.Parse(nameIcon.InnerText);
				lsPKSkillData.Add (sNode);
			}	
		});
	}
	//地图数据
	public class MapData
	{
		//地图名
		public string mapName;
		//怪物行动路线
		public WayRoot wayRoot = new WayRoot ();
		//建塔点
		public List<Vector3> lsTowerPoint = new List<Vector3> ();
		//英雄大招起点
		public List<Vector3> lsMagicOrigin = new List<Vector3> ();
		//终点
		public List<Vector3> lsMagicEnd = new List<Vector3> ();
	}

	//根据出生点，保存多个路线，每一个路线都是通过节点得到的path数组
	//注：数组的索引要和出生点多少一致
	public class WayRoot
	{
		/// <summary>
		/// One PosType per route, in the order the routes appear under wayRoot.
		/// </summary>
		public List<PosType> lsWayType = new List<PosType> ();
	}

	//利用此属性对节点分类（因为现在的路线多样，所以要对节点区别对待）
	public class PosType
	{
		//节点(不用LinkedList是因为移动的时候getnext需要eator，而enator不能移动)
		public List<Vector3> lsPosPoint = new List<Vector3> ();
	}
}

//塔数据
public class TowerData
{
	//塔的Id
	public int towerId;
	//塔的名字
	public string towerName;
	//关卡等级
	public int heroLevel;
	//塔的类型1单体2范围3加速4停止5加攻
	public int towerType;
	//塔的初始攻击力系数
	public float atkArg;
	//塔的子弹飞行初速度
	public float initialSpeed;
	//塔的子弹飞行速度增加系数
	public int speedArg;
	//塔的子弹最慢飞行速度
	public float minSpeed;
	//塔的初始攻击间隔
	public int initialAang;
	//塔的初始攻击范围
	public float rangAtk;
	//塔的最大攻击范围
	public int maxRang;
	//塔的转移攻击影响系数
	public float changeAtkArg;
	//塔的Buff状态
	public int buffId;
	//塔的资料简介
	public string towerDesc;
	//塔的暴击几率
	public float critProbability;
	//塔暴击影响系数
	public float critArg;
}
//Tower的位置
public class TowerAttribute{
	//攻击目标时是否转动Tower
	public bool islookattarget;
	//model的Y轴偏移位置
	public int offsetY;
	//特效
	public int weaponeffectid;
	//命中类型
	public string hittype;
	//特效的方向类型
	public int directiontype;
	//命中声音
	public string hitaudio;
}
//战斗技能数据
public class SkillData
{
	//技能的Id
	public int skillId;
	//技能的名字
	public string skillName;
	//技能的类型
	public int skillType;
	//技能的描述
	public string skillDesc;
	//技能的CD
	public int skillCd;
	//技能的能量块消耗
	public int skillCost;
	//技能的攻击力系数
	public float atkarg;
	//技能的攻击范围
	public int atkArea;
	//技能的暴击系数
	public float crit;
	//技能暴击影响系数
	public float critArg;
	//技能的增加Buff
	public int addBuffId;
}
//技能位置数据
public class SkillPos
{
	//技能Id
	public int id;
	//技能中心位置偏移量
	public Vector3 offsetPos;
}
//buffer数据
public class BuffData
{
	//buff的id
	public int buffId;
	//属性
	public int buffType;
	//buff持续时间
	public float buffTime;
	//减速的百分比
	public float speedDownPer;
	//毒药的损血
	public float lastPer;
	//buff的叠加的百分比
	public float buffUpPer;
	//buff能叠加的次数
	public int buffUpNum;
	//buffIcon为主界面上S_UI_Common图标序列
	public int buffIcon;
}
//VIP数据
public class VipData
{
	//Vip等级
	public int vipLevel;
	//可添加伙伴个数
	public int heroNum;
	//背包可存储物品最大个数
	public int packNum;
	//连续战斗最多个数
	public int fightNum;
	//挑战最多次数
	public int challengeNum;
	//训练最多次数
	public int trainNum;
	//扫荡次数
	public int masterNum;
	//购买连续战斗个数
	public int buyFightNum;
	//购买Pk次数
	public int pkNum;
	//购买需要的钻石
	public int buyDiamond;
}
//配置钻石购买
public class PriceData
{
	//消费RMB
	public int rmb;
	//钻石
	public int diamond;
	//满足要求赠送百分比，1为默认没有充值筛选条件
	public int present;
	//储存备注
	public string remarks;
}
//特殊钻石购买物品
public class SpecialPriceData
{
	/// <summary>
	/// Filled from the "rmb" element with int.Parse, so fractional amounts are rejected.
	/// </summary>
	public int rmb;
	/// <summary>
	/// Filled from the "diamond" element with int.Parse.
	/// </summary>
	public int diamond;
	//消耗次数
	public int times;
	//每日消费的钻石
	public int dayDiamond;
	/// <summary>
	/// Copied as raw text from the "remarks" element.
	/// </summary>
	public string remarks;
	//描述
	public string des;
}
//商品数据
public class ShopData
{
	//商品唯一Id
	public int id;
	//商品物品Id
	public int items;
	//商品类型
	public int type;
	//对应的钻石
	public int diamond;
	//Vip购买
	public int vip4Diamond;
	//VIP等级
	public int vipLevel;
}
//Vip奖励领取
public class VipAwardData
{
	//唯一Id
	public int id;
	//Vip等级
	public int vipLevel;
	//Vip奖励类型
	public int type;
	/// <summary>
	/// Filled by LoadVipAwardData in the fixed type-code order 1, 2, 3, 4, 11, 21, 31, 41, 51, 61,
	/// with zero or more entries per type.
	/// </summary>
	public List<Award> lsVipAward = new List<Award>();
}
//装备兑换数据
public class EquipExchangeData{
	//装备Id
	public int equipId;
    //部位
    public int part;
    //材料
    public int material;
    //材料需求数量
    public int materialNum;
    //消耗金币
    public int source;
    //波数限制
    public int wave;
}
