/*
 * Single-target hit that applies the tower's damage value and buff to the given target only.
 */
using UnityEngine;
public class TFWeaponSingleHit : TFWeaponBase
{
    protected override void HitMonster(GameObject target)
    {
        monsterHarm.resultValue = curTowerManager.towerHitValue;
        monsterHarm.SetCurrentHitValue(target, curTowerManager.towerData.buffId);
    }
}
