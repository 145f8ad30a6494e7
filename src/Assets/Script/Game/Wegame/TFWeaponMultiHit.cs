/*
 * Area weapon hit. It damages up to four tagged monsters within the tower's hit range, taking them
 * in the order FindGameObjectsWithTag returns, not nearest first.
 */
using UnityEngine;

public class TFWeaponMultiHit : TFWeaponBase
{

    //最多可以攻击多少单位
    protected override void HitMonster()
    {
        GameObject[] monsterarr = GameObject.FindGameObjectsWithTag("Monster");
        int num = 0;
        foreach (GameObject monster in monsterarr)
        {
            float tempdis = Vector3.Distance(transform.localPosition, monster.transform.localPosition);

            if (tempdis < curTowerManager.hitArea)
            {
                monsterHarm.resultValue = curTowerManager.towerHitValue;
                monsterHarm.SetCurrentHitValue(monster, curTowerManager.towerData.buffId);

                num += 1;
                // Stops after the fourth monster in range; monsters out of range don't count
                // toward the limit.
                if (num >= 4)
                {
                    break;
                }
            }
        }
    }

}
