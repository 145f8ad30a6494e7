/*
 * Shows the world map of level blocks. Start loads the background, sets the chapter sprite and
 * pages the view to the page holding the highest unlocked map. InitWorldMapData then places each
 * block, locks those past maxMapId and fills each tip with a description and a stars-out-of-60
 * progress. Clicking a block posts a level query for that map; on success it parses the star data
 * and opens the level panel. The static fields carry star counts and block positions across
 * panels.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TFWorldMapPanel : TFDestroySelf
{
	public TFpageMultiLine multiLine;	
	private UISprite chapterLabel;
    public static int maxMapId = 0;

    //当前所点的地图ID
    public static int selectMapId = 0;
    // 类级静态变量，用于记录服务器在线的时候 玩家的 每个副本  所能拥有的星星数量
    public static Dictionary<int, int> dicMapStar = new Dictionary<int, int>();
    // 保存地图位置信息的列表
    public static List<Vector3> lsMapLinePos = new List<Vector3>();
	// 地图关卡详细信息面板
	private GameObject pfbMapLevelPanel = null;

    void Start()
	{
        SetMapBg();
		chapterLabel = transform.Find("PageButton/ChapterLabel").GetComponent<UISprite>();
		SelectMapChapter();
        // An empty dictionary gives -1 here, which disables every block in InitWorldMapData.
        maxMapId = dicMapStar.Count -1;
		multiLine.dragCall = SelectMapChapter;
		multiLine.CreateCompleteBlock();
		// Integer division picks the 10-block page, which is then scaled by the slider's step
		// size. For example, maxMapId 23 with 6 steps gives 2 * 0.2 = 0.4.
		multiLine.slider.value = maxMapId / 10 * (1f / (multiLine.slider.numberOfSteps-1));
		InitWorldMapData();
	}

    void SetMapBg()
    {
        UITexture mapbgtexture = transform.Find("bg/Texture").GetComponent<UITexture>();
        Texture mapbg = null;

        string imageName="UITexture/"+"WorldMapbg.assetbundle";
        TFLoadAssets.instance.GetAssetsSD(imageName, www =>
        {
            AssetBundle asset = www.assetBundle;
            mapbg = asset.mainAsset as Texture;
            mapbgtexture.mainTexture = mapbg;
            // Unload(false) frees the bundle but keeps the texture already assigned.
            asset.Unload(false);
        });
    }

	void InitWorldMapData()
	{
        multiLine.lsAllBlock[TFGameManager.instance.currentLevelMapId].GetComponent<UIToggle>().value = true;

        // 加载地图连接线图片
        string lineimage = "UITexture/WorldMapLine.assetbundle";
        TFLoadAssets.instance.GetAssetsSD(lineimage, www =>
        {
            AssetBundle lineasset = www.assetBundle;
            UnityEngine.Object[] lineobj = lineasset.LoadAll();

            // One line texture is attached to the parent of blocks 0, 10, ..., 50, so this needs
            // at least 51 blocks and 6 objects in the bundle. Each texture is shown at twice its
            // pixel size.
            for (int i = 0; i < 6; i++ )
            {
                Transform parent = multiLine.lsAllBlock[i*10].transform.parent;
                GameObject prefab = new GameObject();
                prefab.layer = LayerMask.NameToLayer("UI");
                UITexture linetexture=prefab.AddComponent<UITexture>();
                linetexture.transform.parent = parent;
                linetexture.transform.localScale = Vector3.one;
                linetexture.transform.localPosition = Vector3.zero;
                linetexture.mainTexture = lineobj[i] as Texture;
                linetexture.MakePixelPerfect();
                linetexture.SetDimensions(linetexture.width * 2, linetexture.height * 2);
            }
            lineasset.Unload(false);
        });

        pfbMapLevelPanel = TFGameTool.LoadUIObject("MapLevelPanel");

		// Every block needs a matching entry in lsMapLinePos and in lsDescribe.
		for(int i = 0; i < multiLine.lsAllBlock.Count; i++)
		{
            // 设置每个地图的位置
            
            multiLine.lsAllBlock[i].transform.localPosition = lsMapLinePos[i];

			// 获取出点击文件夹按钮的事件
			UIButton btnControll = multiLine.lsAllBlock[i].GetComponent<UIButton>();
		    EventDelegate.Add(btnControll.onClick, ClickSelectCurrentMap);

			// 获取出地图详细信息Tip
			Transform tipTransform = btnControll.transform.Find("Tip");
		    // Blocks past maxMapId are disabled and their tips hidden, but their tip text is still
		    // filled in below.
		    if(i > maxMapId)
		    {
				btnControll.isEnabled = false;
				tipTransform.gameObject.SetActive(false);
		    }

			// 设置玩家对地名的文字描述
			UILabel tipdesLabel1 = tipTransform.Find("Label1").GetComponent<UILabel>();
            tipdesLabel1.text = TFGameManager.instance.mtfGameXmlData.lsDescribe[i];

			// 设置玩家的进度
			UILabel tipdesLabel2 = tipTransform.Find("Label2").GetComponent<UILabel>();
            int starcount = 0;
            // Star keys are 1-based map ids, so block i reads key i + 1; a missing key counts as 0
            // stars.
            if (dicMapStar.ContainsKey(i + 1))
            {
                starcount = dicMapStar[i + 1];
            }
            else
            {
                starcount = 0;
            }
            
			tipdesLabel2.text = starcount + "/" + 60; 

            // 加载地图关卡详细信息界面
            pfbMapLevelPanel = TFGameTool.LoadUIObject("MapLevelPanel");

            //设置关卡的详细信息中的进度条
            UISlider tipdesslider = tipTransform.Find("Progress Bar").GetComponent<UISlider>();
            // Progress is stars over 60, so 45 stars gives 0.75.
            tipdesslider.value = starcount / 60f;
		}
	}
		
	// 选择地图的章节
	private void SelectMapChapter()
	{		
		chapterLabel.spriteName = "sept" + multiLine.curPage;	
		chapterLabel.MakePixelPerfect();
	}

	private void ClickSelectCurrentMap()
	{
        string mapname = UIButton.current.name;
        // The button name must hold an integer from its sixth character on. That 0-based id plus 1
        // is sent as mapId.
        selectMapId = int.Parse(mapname.Substring(5));

        //通过点击 地图按钮的时候计算出 玩家获取出 玩家ID为多少的地图（加1是因为表中的地图ID是从1开始，而游戏中设定的是从0开始）
        Dictionary<string, string> postPaylod = new Dictionary<string, string>
        {
            {"type", "searchone"},
            {"mapId", (selectMapId + 1).ToString()}
        };

        // 解析出地图中玩家可领取的礼物
        TFNetWorkManager.instance.ResultSuccessEvent = () =>
        {
            // 解析地图数据
            TFMainMenuPanel.instance.AnalyzeLevelStarData();

            // 加载详细地图数据
            TFGameTool.InstantiateUIObject(pfbMapLevelPanel, transform);
        };

        // The success handler above is assigned, replacing any others, before the request starts.
        StartCoroutine(TFNetWorkManager.instance.PostDataToServer(TFNetWorkManager.levelUrl, postPaylod));
    }
	
	public void OpenFightPanel()
	{
        if (null != TFFightLevelPanel.instance)
        {
            TFFightLevelPanel.instance.gameObject.SetActive(true);
        }
	}
}
