/*
 * Drives the hero-pick panel that slides in when an empty tower point is chosen. ShowHeroPanel
 * builds one block per usable hero and plays the tween forward. Clicking a block opens an info
 * panel for that hero, and its button calls AccreditHeroCreateTower, which posts an add-tower
 * request. On success the callback stores the server's tower record and moves the hero from the
 * usable list to the authorized list. It also removes the placeholder tower object and, 0.2 s
 * later, builds the real tower and destroys this manager. curCreatePointId must be set before the
 * request is sent.
 */
using UnityEngine;
using System.Collections.Generic;

public class TFHeroManager : MonoBehaviour
{
	public static TFHeroManager instance;

	[HideInInspector]
	public int curCreatePointId; //当前选择装饰的塔位置 点击塔位置才会赋值

	[HideInInspector]
	public HeroData curSelectHero; //当前选中的英雄

	private int buildTowerId; //当前英雄塔模板ID

	public TFPageSingleLine singleLine;
	private GameObject selectEffect;
	private Transform[] pages;

	private int totalwidth;

	public TweenPosition tweenPos;

	//选择英雄界面
	private GameObject heroInfoPanel, pfbHeroInfoPanel;

	void Awake()
	{
		// Pressing the panel background closes any open hero info panel and selection effect; the
		// info-panel prefab is loaded once here and instantiated on each block click.
		instance = this;
		UIEventTrigger triggerPress = tweenPos.transform.Find("BackGround").GetComponent<UIEventTrigger>();
		EventDelegate.Add(triggerPress.onPress,delegate {
			if(null!=heroInfoPanel)
			{
				Destroy(heroInfoPanel);
			}

			if(null!=selectEffect)
			{
				Destroy(selectEffect);
			}
		});
		pfbHeroInfoPanel = TFGameTool.LoadUIObject("HeroInfoPanel");
	}

	public void ShowHeroPanel()
	{
		if(null != heroInfoPanel)
		{
			Destroy(heroInfoPanel);
			Destroy(selectEffect);
		}

		// Blocks are built and the tween played only when the panel sits exactly at local y -250,
		// so repeated calls while it is moving or already shown do not duplicate blocks.
		if (tweenPos.transform.localPosition.y == -250)
		{
			CreateHeroBlock();
			tweenPos.PlayForward();
		}
	}
	public void HideHeroPanel()
	{
		if(null != heroInfoPanel)
		{
			Destroy(heroInfoPanel);
			Destroy(selectEffect);
		}
		// The panel object destroys itself once the reverse tween finishes, so this handler runs
		// only after the slide-out.
		tweenPos.PlayReverse();
		EventDelegate.Add(tweenPos.onFinished,delegate {
			Destroy(gameObject);
		});
	}

	private void CreateHeroBlock()
	{
		//创建头像块
		singleLine.total = TFGameManager.instance.lsCanUseHero.Count;
		// total must be set before CreateCompleteBlock. Block i is then paired with hero i, which
		// the click handler relies on when it maps a block name back to a list index.
		singleLine.CreateCompleteBlock();

		//数据和按钮点击
		for (int i = 0; i < singleLine.lsAllBlock.Count; i++)
		{
			SetHeroData(singleLine.lsAllBlock[i],TFGameManager.instance.lsCanUseHero[i]);
		}

	}

	private void SetHeroData(GameObject target,HeroData herodata)
	{
		//Position按钮属性设置
		UIButton heroblockBtn = target.GetComponent<UIButton>();
		EventDelegate.Add(heroblockBtn.onClick,ClickOpenCurrentHeroInfo);

		UILabel namelab = target.transform.Find("nameLabel").GetComponent<UILabel>();
		UILabel lvlab = target.transform.Find("lvLabel").GetComponent<UILabel>();
		string colorstr = TFWordWithTableClass.GetInstance().GetColorRGB(herodata.color);
		// The colour prefix opens an NGUI colour tag and "[-]" closes it, so only the name is
		// tinted.
		string heroname = colorstr + herodata.heroName + "[-]";
		namelab.text = heroname;
		lvlab.text = "LV:" + herodata.curLevel;
		heroblockBtn.normalSprite = "ground_"+herodata.color;
		UISprite jobspr = target.transform.Find("Job").GetComponent<UISprite>();
		jobspr.spriteName = "profession_"+herodata.vocation;

		Transform heroicon = target.transform.Find("Icon");
		LoadTexture.GetInsatnce.FindBundleTexture(herodata.headIconID, TextureType.HeroHead, heroicon);

		// Pressing any block first clears the previous info panel and effect; the click that
		// follows then opens a fresh one.
		UIEventTrigger triggerPress = target.AddComponent<UIEventTrigger>();
		EventDelegate.Add(triggerPress.onPress,delegate {
			if(null!=heroInfoPanel)
			{
				Destroy(heroInfoPanel);
			}

			if(null!=selectEffect)
			{
				Destroy(selectEffect);
			}
		});
	}

	//点击角色，创建英雄相关信息界面
	private void ClickOpenCurrentHeroInfo()
	{
		UIButton currentheroblock = UIButton.current;
		// The hero index is the integer after the first five characters of the block's name, used
		// directly as an index into lsCanUseHero.
		int n = int.Parse(currentheroblock.name.Substring(5));
		Vector3 worldpos = currentheroblock.transform.position / TFMainMenuPanel.instance.scale;
		// The world position is divided by the menu scale, then offset by (100, 350, 0) so the
		// info panel appears above the pressed block.
		heroInfoPanel = TFGameTool.InstantiateUIObject(pfbHeroInfoPanel, tweenPos.transform, worldpos + new Vector3(100, 350, 0));
		Vector3 localpos = Vector3.zero; 
		selectEffect = TFMainMenuPanel.instance.CreateSelectEffect(currentheroblock.transform, localpos, 150, 3, 1.55f);
		UILabel infoLab = heroInfoPanel.transform.Find("Label").GetComponent<UILabel>();

		curSelectHero = TFGameManager.instance.lsCanUseHero[n];
		string colorstr = TFWordWithTableClass.GetInstance().GetColorRGB(curSelectHero.color);
		string heroname = colorstr + curSelectHero.heroName + "[-]";
		string herodataStr = ("[ffcc00]魔导士:[-]" + heroname + "\n[ffcc00]攻击:[-]" + curSelectHero.atk + "\n[ffcc00]攻速:[-]" + curSelectHero.atkSpeed + 
			"\n[ffcc00]范围:[-]" + curSelectHero.range + "\n[ffcc00]血量:[-]" + curSelectHero.Hp );
		infoLab.text = herodataStr;

		UISprite skillspr1 = heroInfoPanel.transform.Find("Skill1").GetComponent<UISprite>();
		UISprite skillspr2 = heroInfoPanel.transform.Find("Skill2").GetComponent<UISprite>();

		HeroXmlData heroxmldata = StoreXMLDataManage.GetInstance.GetHeroIdData(curSelectHero.tableId);
		skillspr1.spriteName = heroxmldata.towerSkill.ToString();
		// Skill ids are 1-based in the skill list (id 3 reads entry 2); an id of 0 or less leaves
		// the second sprite unchanged.
		if (heroxmldata.pkSkillId1 > 0)
		{
			skillspr2.spriteName = TFGameManager.instance.mtfGameXmlData.lsPKSkillData[heroxmldata.pkSkillId1-1].skillIcon.ToString();
		}

		UIButton accreditbtn = heroInfoPanel.GetComponentInChildren<UIButton>();
		EventDelegate.Add(accreditbtn.onClick,AccreditHeroCreateTower);

	}

	//授权英雄创建塔
	public void AccreditHeroCreateTower()
	{
		// Tower template id steps by 7 per vocation: vocation 1 gives 1 and vocation 3 gives 15.
		buildTowerId = 1 + (curSelectHero.vocation - 1)*7;

		Dictionary<string,string> dic = new Dictionary<string, string> ()
		{
			{"type","add"},
			{"mapId",(TFGameManager.instance.currentLevelMapId+1).ToString()},
			{"pos",this.curCreatePointId.ToString()},
			{"heroId",this.curSelectHero.serverID.ToString()},
			{"tableId",this.buildTowerId.ToString()}
		};

		// The success handler is assigned on the shared network manager before the post starts,
		// replacing whatever handler was there.
		TFNetWorkManager.instance.ResultSuccessEvent = delegate()
		{
			UpdateAddServerTowerData();

			// Tower points are 1-based, so point 4 reads lsTowerPoint[3]; the effect is placed 15
			// units below it.
			Vector3 effectpos = TFGameManager.instance.mtfGameXmlData.lsMapData[TFGameManager.instance.currentLevelMapId].lsTowerPoint[curCreatePointId-1] - new Vector3(0,15,0);
			TFMainMenuPanel.instance.CreateBuildTowerEffect(effectpos);
			Invoke("CreateTower",0.2f);
			gameObject.SetActive(false);

			//将英雄从候选池里移除放到授权池里
			TFGameManager.instance.lsCanUseHero.Remove(curSelectHero);
			TFGameManager.instance.lsAccreditHero.Add(curSelectHero);

			//移除对应的NULL塔移除清空
			GameObject targetobj = GameObject.Find("TowerNull"+curCreatePointId);
			TFGameManager.instance.lsNullTower.Remove(targetobj);
			Destroy(targetobj);
		};

		StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.towerUrl, dic));
	}

	private void CreateTower()
	{
		TFGameManager.instance.CreateCompleteTower(this.curCreatePointId, this.buildTowerId, this.curSelectHero);

		Destroy(gameObject);
	}

	private void UpdateAddServerTowerData()
	{
		//更新本地数据，添加英雄后
		SingleTowerPoint sp = new SingleTowerPoint();
		sp.heroId = (int)TFNetWorkManager.instance.jsRootData["tower"]["heroId"];
		sp.towerServerId = (int)TFNetWorkManager.instance.jsRootData["tower"]["id"];
		sp.pointId = (int)TFNetWorkManager.instance.jsRootData["tower"]["pos"];
		sp.towreId = (int)TFNetWorkManager.instance.jsRootData["tower"]["towerTableId"];

		// Keyed by the local point id, so a later record for the same point overwrites the earlier
		// one.
		TFGameManager.instance.dicAccreditTowerData[this.curCreatePointId] = sp;

	}


	public void ClickGoAddHero()
	{
		// Destroys the singleton's object before requesting the main-scene refresh.
		Destroy(instance.gameObject);
		//刷新
		MainSceneOperation.Instance.RequestLastRefresh();
	}
}
