/// <summary>
/// 为了后续塔炮类型的扩充 将塔炮伤害结算部分从TFTowerManager当中分离出来
/// </summary>
using UnityEngine;


/// <summary>
/// 结算伤害值 记录当前塔炮
/// 结算伤害值 执行命中怪物的buff类型
/// </summary>
public class TFMonsterHramValue
{
	/// <summary>
	/// Must be set before SetCurrentHitValue; while it is null the call returns without dealing
	/// damage.
	/// </summary>
	public TFTowerManager curTowerManager;
	/// <summary>
	/// The caller sets the base damage here; SetCurrentHitValue scales it in place, and the final
	/// value is also written to the monster's hitValue.
	/// </summary>
	public int resultValue;//最后结算伤害数值

 	/// <summary>
 	/// The matched buff is kept between calls and read by BuffHandle and the three AddBuff methods.
 	/// </summary>
 	private BuffData curbuffdata;//塔炮出来的buff
	/// <summary>
	/// Order: elemental halving, poison-stack bonus, crit, Hp subtraction, then buff application.
	/// The stack bonus therefore uses the stacks present before this hit.
	/// </summary>
	public void SetCurrentHitValue(GameObject target,int buffid)
	{
		if(null == curTowerManager) return;

		TFMonsterManager monstermanager = target.GetComponentInChildren<TFMonsterManager>();
		if(null == monstermanager) return;

		//1火  2冰  3土 4毒 5混
		//塔类型 /克制特殊
		switch (curTowerManager.towerData.towerType)
		{
			case 1:
				if (monstermanager.monsterData.monsterType== 1 || monstermanager.monsterData.monsterType== 5)
				{
					// A tower of type k halves damage against monster type k or type 5,
					// truncating: 37 becomes 18. Tower types outside 1–4 skip this.
					resultValue = (int)(resultValue * 0.5f);
				}
				break;
			case 2:
				if (monstermanager.monsterData.monsterType == 2 || monstermanager.monsterData.monsterType== 5)
				{
					resultValue = (int)(resultValue * 0.5f);
				}
				break;
			case 3:
				if (monstermanager.monsterData.monsterType == 3 || monstermanager.monsterData.monsterType== 5)
				{
					resultValue = (int)(resultValue * 0.5f);
				}
				break; 
			case 4:
				if (monstermanager.monsterData.monsterType == 4 || monstermanager.monsterData.monsterType== 5)
				{
					resultValue = (int)(resultValue * 0.5f);
				}
				break;
		}
		//计算当前buff加成
		if (buffid == 0)
		{
			resultValue = resultValue * 1;
		} else
		{
			// Takes the first buff whose buffId matches.
			for (int i = 0; i < TFGameManager.instance.mtfGameXmlData.lsBuffData.Count; i++)
			{
				if (buffid == TFGameManager.instance.mtfGameXmlData.lsBuffData[i].buffId)
				{
					curbuffdata = TFGameManager.instance.mtfGameXmlData.lsBuffData[i];
					break;
				}
			}
			//处理目标中毒 加成层技能
			if(monstermanager.dicOwnBuff.ContainsKey("buff3") && null != monstermanager.dicOwnBuff["buff3"])
			{
				// Uses the incoming buff's buffUpPer with the monster's stack count: 100 damage,
				// 0.1 per stack, 3 stacks gives 130.
				resultValue = (int)(resultValue * (1 + curbuffdata.buffUpPer * monstermanager.buffNum));
			}
		}
		//结算暴击
		if (curTowerManager.towerData.critProbability != 0)
		{
			// Random.Range with ints excludes 100, so rad is 0–99; a critProbability of 0.25 crits
			// when rad is below 25.
			int rad = Random.Range(0, 100);
			if (rad < curTowerManager.towerData.critProbability * 100)
			{
				resultValue = (int)(resultValue * curTowerManager.towerData.critArg);
				TFFightManager.instance.CreateMonsterBuffHitEffect(monstermanager.transform, "baoji");
			}
		}

		monstermanager.Hp -= resultValue;

		if (null != curbuffdata)
		{
			BuffHandle(curbuffdata.buffType,monstermanager);
		}
		monstermanager.hitValue = resultValue;
	}

	/// <summary>
	/// 塔攻击给目标添加buff
	/// </summary>
	/// <param name="bufftype"></param>
	public void BuffHandle(int bufftype, TFMonsterManager monster)
	{
		// Buff types other than 1–3 add nothing.
		switch (bufftype)
		{
		case 1:
			//减速
			AddBuffTypeReduceSpeed(monster);
			break;
		case 2:
			//持续伤害
			AddBuffTypeContinueHarm(monster);
			break;
		case 3:
			//中毒
			AddBuffTypeTogetherHarm(monster);
			break;
		}
	}


	public void AddBuffTypeReduceSpeed(TFMonsterManager monster)
	{
		//处理目标身上是否有该塔炮buff类型对应的字典 没有直接return掉
		if (!monster.dicOwnBuff.ContainsKey("buff1"))
			return;
		//处理当前目标身上有没有减速buff
		if (null == monster.dicOwnBuff["buff1"])
		{
			monster.dicOwnBuff["buff1"] = curbuffdata;
			monster.BuffTypeReduceSpeed();
			TFFightManager.instance.CreateMonsterBuffHitEffect(monster.transform,"jiansu");
		} else if (monster.dicOwnBuff["buff1"].buffId == curbuffdata.buffId)
		{
			monster.BuffTypeReduceSpeed();
		} else if (monster.dicOwnBuff["buff1"].buffUpPer < curbuffdata.buffUpPer)
		{
			monster.dicOwnBuff["buff1"] = curbuffdata;//这个时候重置时间
			monster.BuffTypeReduceSpeed();
		}
	}

	/// <summary>
	/// 类型2 被塔炮攻击给目标添加buff
	/// </summary>
	/// <param name="monster"></param>
	public void AddBuffTypeContinueHarm(TFMonsterManager monster)
	{
		if (!monster.dicOwnBuff.ContainsKey("buff2"))
			return;

		if (null == monster.dicOwnBuff["buff2"])
		{
			monster.dicOwnBuff["buff2"] = curbuffdata;
			monster.BuffTypeContinueHarm();
			TFFightManager.instance.CreateMonsterBuffHitEffect(monster.transform,"ranshao");
		} else if (monster.dicOwnBuff["buff2"].buffId == curbuffdata.buffId)
		{
			monster.BuffTypeContinueHarm();
		} else if (monster.surplusValue < curbuffdata.buffTime * resultValue)
		{
			monster.dicOwnBuff["buff2"] = curbuffdata;
			monster.BuffTypeContinueHarm();
		}
	}
	public void AddBuffTypeTogetherHarm(TFMonsterManager monster)
	{
		if (!monster.dicOwnBuff.ContainsKey("buff3"))
			return;

		if (null == monster.dicOwnBuff["buff3"])
		{
			monster.dicOwnBuff["buff3"] = curbuffdata;
			monster.BuffTypeDoubleHarm();
			TFFightManager.instance.CreateMonsterBuffHitEffect(monster.transform,"liuxue");
		} else if (monster.dicOwnBuff["buff3"].buffId == curbuffdata.buffId)
		{
			// The same poison adds a stack only while buffNum is under its buffUpNum cap.
			if (monster.buffNum < monster.dicOwnBuff["buff3"].buffUpNum)
				monster.BuffTypeDoubleHarm();
		} else
		{
			// Strength is max stacks × per-stack bonus: 5 × 0.1 = 0.5 loses to 3 × 0.2 = 0.6. The
			// stronger buff then resets stacks to 0 before applying.
			float userability = monster.dicOwnBuff["buff3"].buffUpNum * monster.dicOwnBuff["buff3"].buffUpPer;
			float towerability = curbuffdata.buffUpNum * curbuffdata.buffUpPer;
			if (towerability > userability)
			{
				monster.buffNum = 0;
				monster.dicOwnBuff["buff3"] = curbuffdata;
				monster.BuffTypeDoubleHarm();
			}
		}
	}
}
