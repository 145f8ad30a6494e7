/*
 * Runs one monster from spawn to death or escape. On Start it takes its path from the game
 * manager's map data for the current level and wayId, puts itself on the first point, then gets
 * its frame textures from a static cache shared by every monster, or from an asset bundle that
 * fills that cache. Only after that does it set size, collider, health bar, speed and draw depth.
 * In Run state each FixedUpdate plays the animation and walks toward the current waypoint. The
 * buff coroutines read BuffData that callers must first store in dicOwnBuff under "buff1", "buff2"
 * or "buff3".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TFMonsterManager : TFTextureAnimationBase
{

	/// <summary>
	/// Holds parent-local path points; InitializeMonsterAttribute replaces it with the level's
	/// list, so this field refers to that same list object.
	/// </summary>
	List<Vector3> WayPoint = new List<Vector3>();
	
	/// <summary>
	/// Starts at 1 because the monster is placed on point 0, so a path needs at least two points.
	/// </summary>
	int curPoint = 1;
	
	public TextureAnimation runAniamtion;

	Transform trans;

	public enum AnimationType
	{
		None,
		Run,
	}
	/// <summary>
	/// Only Run lets FixedUpdate animate and move; a full slow sets None to freeze the monster in
	/// place.
	/// </summary>
	public AnimationType CurrentType;

	[HideInInspector]
	public int wayId;

	Vector3 moveDirection;
	
	int wayCount;

	Vector3 dirRight;
	
	/// <summary>
	/// Either 1 or -1, written into localScale.x to mirror the sprite toward the current segment.
	/// </summary>
	int moveDir;
	
	public MonsterData monsterData;
	
	int depth;
	
	float curSpeed;
	
	float height;

	
#region 怪物血条相关
	UISlider hpSlider;

	UISprite shadow;

	[HideInInspector]
	private int hp;

	/// <summary>
	/// Stores nothing until both monsterData and hpSlider exist, so it only takes effect after
	/// InitMonsterData finds the slider. Example: max 200, set to 50 gives a slider value of 0.25.
	/// Death effects run once, when hp crosses from above zero to zero or below.
	/// </summary>
	public int Hp
	{
		get{return hp;}
		set 
		{ 
			if(null != monsterData && null != hpSlider)
			{
				int oldHp = hp;
				hp = value; 
				hpSlider.value = (float)hp / (float)monsterData.hp;
				if (hp <= 0 && oldHp > 0)
				{
					TFFightManager.instance.CreateMonsterDie(transform.localPosition + new Vector3(0f, 20f, 0f));
					TFFightManager.instance.CreateMonsterBrow(transform.localPosition + hpSlider.transform.localPosition);
					
					//加精力1点
					TFFightManager.instance.ShowEnergyPoint(transform);
					//怪物死亡
					Destroy(gameObject);
				}
			}
		}
	}
#endregion

#region 诅咒buff相关
		//当前怪的总伤害值
	[HideInInspector]
	public int hitValue;

		//怪物当前剩余的伤害值
	[HideInInspector]
	public int surplusValue;

		//怪物叠buff的个数
	[HideInInspector]
	public int buffNum;

		//当前额外添加的伤害值
	int addHitValue;

		//怪物初始伤害值
	int startValue;

		//怪物头顶buff的标志
	GameObject buff1;

	GameObject buff2;

	GameObject buff3;

		//怪物头顶buff标志显示的位置
	Vector3 buffPos;

	UISprite hpbg1;

	UISprite hpbg2;

		//怪物身上各个buff类型
	public Dictionary<string, BuffData> dicOwnBuff = new Dictionary<string, BuffData>();

#endregion

	/// <summary>
	/// trans must be cached before InitializeMonsterAttribute uses it; the three buff keys are
	/// created up front so indexing them later finds an entry.
	/// </summary>
	protected override void Start() 
	{
		trans = transform;
		base.Start();
		dicOwnBuff["buff1"] = null;
		dicOwnBuff["buff2"] = null;
		dicOwnBuff["buff3"] = null;
		
		InitializeMonsterAttribute();
	}

	void FixedUpdate () 
	{
		// Textures arrive asynchronously, so until InitMonsterData fills the list the monster
		// neither animates nor moves.
		if(runAniamtion.lsTexture.Count > 0)
		{
			//以动作的方式来播放动画
			if(CurrentType == AnimationType.Run)
			{
				PlayAnimation(runAniamtion);
				MoveWayPoint();
			}
		}
	}


		//初始化怪物的各种属性
	void InitializeMonsterAttribute()
	{
		WayPoint = TFGameManager.instance.mtfGameXmlData.lsMapData[TFGameManager.instance.currentLevelMapId].wayRoot.lsWayType[wayId].lsPosPoint;
		
		wayCount = WayPoint.Count;
		
		transform.localPosition = WayPoint[0];
		
		moveDirection = WayPoint[curPoint] - transform.localPosition;
		
		Vector3 lastPoint = WayPoint[0];
		Vector3 nextPoint = WayPoint[wayCount-1];
		
		// Sets the first facing from the path's overall direction, e.g. x 0 to 500 gives scale 1
		// and 500 to 0 gives -1; SetMoveDirection later overrides it per segment.
		int direction = lastPoint.x <= nextPoint.x ? 1 : -1;
		
		trans.localScale = new Vector3(direction, 1f, 1f);


		// The first monster using an image loads the bundle and its callback fills the cache and
		// finishes setup; later ones set up at once.
		if(!TFFightManager.dicMonsterTexture.ContainsKey(monsterData.img))
		{
			string monsterimagename = "MonsterTexture/" + monsterData.img + ".assetbundle";

			TFLoadAssets.instance.GetAssetsSD(monsterimagename,
			                                  delegate(WWW www)
			                                  {
				AssetBundle bundle = www.assetBundle;
				Object[] objects = bundle.LoadAll();

				List<Texture> texturelist = new List<Texture>();
				
				for(int n = 0; n < objects.Length; n++)
				{
					texturelist.Add(objects[n] as Texture);
				}
				TFFightManager.dicMonsterTexture[monsterData.img] = texturelist;
				InitMonsterData();
				// Unload(false) frees the bundle but keeps the loaded textures that the cache
				// still references.
				bundle.Unload(false);
			});
		}else{
			InitMonsterData();
		}
	}

		//初始化怪物的标志属性
	void InitMonsterData()
	{
		//设置动作动画的数据
		foreach(Texture t in TFFightManager.dicMonsterTexture[monsterData.img])
		{
			runAniamtion.lsTexture.Add(t);
		}
		curTexture.mainTexture = runAniamtion.lsTexture[0];
		curTexture.MakePixelPerfect();

		
		//怪物的尺寸信息
		float sizeWidth = curTexture.width * monsterData.scale;
		height = curTexture.height * monsterData.scale;
		curTexture.SetDimensions((int)sizeWidth, (int)height);

		//设置怪物的碰撞体信息
		BoxCollider2D mCollider2D = GetComponent<BoxCollider2D>();
		// Collider width is 70% of the scaled sprite width with full height, and the centre is
		// raised by half the height so the box's bottom edge sits at the object's origin.
		mCollider2D.size = new Vector2(sizeWidth * 0.7f, height);
		mCollider2D.center = new Vector3(0f, height * 0.5f);


		//设置怪物的血条信息
		hpSlider = transform.Find("hp").GetComponent<UISlider>();
		hpSlider.transform.localPosition = new Vector3(-20f, height + 5f, 0f);
		hpbg1 = hpSlider.transform.Find("Background").GetComponent<UISprite>();
		hpbg2 = hpSlider.transform.Find("Foreground").GetComponent<UISprite>();


		//设置怪物的移动速度以及表现
		curSpeed = monsterData.speed;
		// Frame interval is inversely proportional to speed, e.g. speed 2 gives 0.00625.
		runAniamtion.frameSpeed = 0.0125f / curSpeed;

		Hp = monsterData.hp;
		// Snapshot of hitValue that AddDoubleNumHarm restores once the last damage stack expires.
		startValue = hitValue;

		//设置怪物血条的图片表现
		hpbg2.spriteName = "blood_" + monsterData.monsterType;

		//检测和创建boss
		if(monsterData.monsterType == 5 && TFFightManager.instance.isAppearBoss == false)
		{
			TFFightManager.instance.CreateBoosAppearAni();
		}

		//创建怪物的阴影
		shadow = trans.Find("shadow").GetComponent<UISprite>();

		//设置怪物的层级
		SetMonsterTextureDepth();

		SetMoveDirection();
	}

		//怪物移动
	void MoveWayPoint()
	{
		// Moves curSpeed units per second along the direction fixed when the segment started;
		// coming within 10 units counts as reaching the point.
		if(Vector3.Distance(trans.localPosition, WayPoint[curPoint]) > 10f)
		{
			trans.Translate(moveDirection.normalized * Time.deltaTime * curSpeed);
		}else{
			curPoint ++;
			// Past the final point, the index is clamped, the fail count rises up to the level's
			// failNum cap, and the monster is removed; enabled = false stops further FixedUpdate
			// calls before the deferred Destroy runs.
			if(curPoint >= wayCount)
			{
				curPoint = wayCount - 1;
				
				if(TFGameManager.instance.FailNum < TFGameManager.instance.mtfGameXmlData.failNum)
				{
					TFGameManager.instance.FailNum ++;
				}

				TFFightManager.instance.TipSurplusMonster();
				
				Destroy(gameObject);
				enabled = false;
			}
			
			// Still runs after the end is reached; the clamp keeps the index valid.
			SetMoveDirection();
		}
		
		// Depth depends only on y, so it is refreshed every tenth frame instead of every step.
		if(Time.frameCount % 10 == 0)
		{
			SetMonsterTextureDepth();
		}
	}
	
		//设置怪物移动方向
	void SetMoveDirection()
	{
		// Recomputed from the current position, so the next segment starts from where the monster
		// really is.
		moveDirection = WayPoint[curPoint] - trans.localPosition;
		
		dirRight = base.transform.TransformDirection(Vector3.right);
		
		if(Vector3.Dot(dirRight, moveDirection) >= 0) 
		{
			moveDir = 1;
		}
		else
		{
			moveDir = -1;
		}
		
		trans.localScale = new Vector3(moveDir, 1f, 1f);
	}


		//判断是否走到路径终点
	public bool IsEndWay()
	{
		// True while the index is on the last point, that is, during the final segment or after
		// arrival.
		if(curPoint == wayCount-1)
		{
			return true;
		}
		return false;
	}


	void SetMonsterTextureDepth()
	{
		
		// Lower positions draw on top, e.g. y = -120 gives depth 120, bars at 121 and 122, and the
		// shadow at 119.
		depth = -(int)trans.localPosition.y;
		curTexture.depth = depth;
		
		hpbg1.depth = depth + 1;
		hpbg2.depth = depth + 2;
		
		shadow.depth = depth - 1;
	}


	void OnDestroy()
	{
		// Any destroyed monster, whether killed or escaped, asks the game manager to check for
		// victory.
		TFGameManager.instance.CheckSuccessGame();
	}


#region 怪物诅咒相关

	//减速
	public void BuffTypeReduceSpeed()
	{
		// Restarted by name, so a new slow replaces the running one instead of stacking.
		StopCoroutine("ReduceSpeed");
		StartCoroutine("ReduceSpeed");
	}

	IEnumerator ReduceSpeed()
	{
		float secondtime = dicOwnBuff["buff1"].buffTime;

		// A speedDownPer of 1 stops the monster and shows sign 4 above its head; smaller values
		// show sign 1 at its feet.
		if(dicOwnBuff["buff1"].speedDownPer == 1)
		{
			//变羊状态
			CurrentType = AnimationType.None;

			if(buff1 != null)
			{
				Destroy(buff1);
			}
			//创建buff标志
			buffPos = new Vector3(0f, height, 0f);
			buff1 = TFFightManager.instance.CreateBuffSign(transform, 4, buffPos, depth + 1);
		}else{
			
			if(buff1 != null)
			{
				Destroy(buff1);
			}

			//创建buff标志
			buffPos = new Vector3(0f, 0f, 0f);
			buff1 = TFFightManager.instance.CreateBuffSign(transform, 1, buffPos, depth - 1);
		}

		//状态表现
		curSpeed = monsterData.speed * (1-dicOwnBuff["buff1"].speedDownPer);

		yield return new WaitForSeconds(secondtime);

		dicOwnBuff["buff1"] = null;
	
		//恢复状态
		curSpeed = monsterData.speed;

		if(CurrentType == AnimationType.None)
		{
			CurrentType = AnimationType.Run;
		}

		if(buff1 != null)
		{
			Destroy(buff1);
		}
	}


		//持续掉血
	public void BuffTypeContinueHarm()
	{
		StopCoroutine("ContinueHarm");
		StartCoroutine("ContinueHarm");
	}

	
	
	IEnumerator ContinueHarm()
	{
		if(buff2 != null)
		{
			Destroy(buff2);
		}
		//创建buff标志
		buffPos = new Vector3(0f, 10f, 0f);
		buff2 = TFFightManager.instance.CreateBuffSign(transform, 2, buffPos, depth - 1);

		int curtime = 0;
		
		// Ticks once per second for buffTime ticks, each dealing hitValue × lastPer, e.g. 40 × 0.5
		// = 20; surplusValue holds hitValue times the remaining ticks. The coroutine ends with the
		// object if a tick kills it.
		while(curtime < dicOwnBuff["buff2"].buffTime)
		{
			yield return new WaitForSeconds(1f);
			
			Hp -= (int)((float)hitValue * dicOwnBuff["buff2"].lastPer);
			curtime ++;
			surplusValue = hitValue * (int)(dicOwnBuff["buff2"].buffTime - curtime);
		}

		dicOwnBuff["buff2"] = null;

		if(buff2 != null)
		{
			Destroy(buff2);
		}
	}


		//增加掉血的数量
	public void BuffTypeDoubleHarm()
	{
		// There is no StopCoroutine here, so each call adds its own stack, counted by buffNum.
		StartCoroutine("AddDoubleNumHarm");
	}
	
	IEnumerator AddDoubleNumHarm()
	{
		if(buff3 != null)
		{
			Destroy(buff3);
		}
		//创建buff标志
		buffPos = new Vector3(0f, 10f, 0f);
		buff3 = TFFightManager.instance.CreateBuffSign(transform, 3, buffPos, depth - 1);


		buffNum ++;
		// e.g. hitValue 100 with buffUpPer 0.5 adds 50 for a total of 150. addHitValue is one
		// field, so each expiring stack subtracts the most recent amount; at zero stacks hitValue
		// returns to startValue.
		addHitValue = (int)((float)hitValue * dicOwnBuff["buff3"].buffUpPer);
		hitValue += addHitValue;
	
		yield return new WaitForSeconds(dicOwnBuff["buff3"].buffTime);
		
		if(buffNum > 0)
		{
			buffNum --;
			hitValue -= addHitValue;
			
			if(buffNum == 0)
			{
				hitValue = startValue;
				if(buff3 != null)
				{
					Destroy(buff3);
				}
				dicOwnBuff["buff3"] = null;
			}
		}
	}

#endregion
}
