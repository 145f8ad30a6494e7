/*
 * A trigger zone. When an entering monster is near the end of its path, it spawns one tilted
 * warning marker near the zone; while that marker exists, no other is made. On levels below 10 it
 * also shows a short dialog line over the Luxi character.
 */
using UnityEngine;

public class TFDangerArea : MonoBehaviour
{
    GameObject pfbMonsterTip;
    //提示体
    GameObject MonsterTip;

	void Start()
	{
        pfbMonsterTip = TFGameTool.LoadDeputyPrefab("MonsterTip");
	}

    private void OnTriggerEnter2D(Collider2D other)
    {


        if (other.tag == "Monster" && null == MonsterTip)
        {
            //怪物即将到达城门
            if (other.gameObject.GetComponent<TFMonsterManager>().IsEndWay())
            {
                Vector3 pos = transform.localPosition + new Vector3(-40, 60, 0);

                MonsterTip = TFGameTool.InstantiateUIObject(pfbMonsterTip, pos);

                // The tilt is a whole number of degrees from -30 to 29, because int Random.Range
                // excludes its upper bound.
                int random = Random.Range(-30, 30);
                MonsterTip.transform.localEulerAngles = new Vector3(0, 0, random);

                if (TFGameManager.instance.CurrentLevelId < 10)
                {
                    Transform hitpos = TFFightManager.instance.Luxi.transform;
                    string content = "讨厌，快走开啦!";
                    TFGuideTool.GetInstance().ShowSmallDialog(1, content, hitpos, new Vector3(-5, 50, 0));
                }

            }
        }
    }
}
