/*
 * Builds the level select grid. InitLevelBlock asks singlePage to create its blocks, collects each
 * block's toggle and button, and configures each block by index. A level is enabled, and shows
 * stars, only if the main menu's level data has an entry for that index.
 */
using UnityEngine;
using System.Collections.Generic;

public class TFCreateLevel : TFDestroySelf
{

	//NGUI 关卡按钮组
	public TFPageSingleLine singlePage;
	public EventDelegate.Callback clickLevelEvent;

	public UIButton quickFight;

    protected List<UIToggle> lsLevelToggle = new List<UIToggle>();
    protected List<UIButton> lsLevelButton = new List<UIButton>();

	//创建关卡选择
	public void InitLevelBlock()
	{
		singlePage.CreateCompleteBlock();

		int starnum = 0;
		bool isenable = false;
		for (int i = 0; i < singlePage.lsAllBlock.Count; i++)
		{
			UIToggle toggle = singlePage.lsAllBlock[i].GetComponent<UIToggle>();
			UIButton button = singlePage.lsAllBlock[i].GetComponent<UIButton>();

			lsLevelToggle.Add(toggle);
			lsLevelButton.Add(button);

			if (TFMainMenuPanel.instance.dicLevelData.ContainsKey(i))
			{
				starnum = TFMainMenuPanel.instance.dicLevelData[i].starnum;
				isenable = true;
			}
			else
			{
				starnum = 0;
				isenable = false;
			}


			// The index doubles as the position in both lists, since each list was just appended
			// in the same order.
			SetLevelData(i, starnum, isenable);
		}

        
	}


	//参数非直接引用，可以重复调用，随机控制按钮，给按钮赋值
	private void SetLevelData(int levelid, int starnum, bool isenable)
	{
		lsLevelButton[levelid].GetComponentInChildren<UILabel>().text = (levelid + 1).ToString();

        //如果关卡是10的倍数，那么是关卡BOSS
		if ((levelid + 1) % 10 == 0)
		{
			lsLevelButton[levelid].transform.Find("boss").GetComponent<UISprite>().spriteName = "fighbg" + (levelid + 1);
		}

		lsLevelButton[levelid].isEnabled = isenable;

		EventDelegate.Add(lsLevelToggle[levelid].onChange, clickLevelEvent);

		//解决slect 问题
		EventDelegate.Add(lsLevelToggle[levelid].onChange, () =>
		{
			UIToggle scr = UIToggle.current;
			if (scr.value)
			{
				if (null != quickFight)
				{
					if (starnum > 0)
					{
						quickFight.isEnabled = true;
					}
					else
					{
						quickFight.isEnabled = false;
					}

				}
			}

		});

		UISprite[] starsprite = lsLevelButton[levelid].transform.Find("AchieveStars").GetComponentsInChildren<UISprite>();
		// Lights the first starnum star sprites; starnum must not exceed the number of star
		// children.
		for (int i = 0; i < starnum; i++)
		{
			starsprite[i].spriteName = "small_star";
		}

	}


}
