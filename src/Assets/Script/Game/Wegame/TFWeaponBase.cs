/*
 * Drives a weapon sprite launched by a tower in one of three modes. Start takes the weapon's
 * textures and draw depth from the owning tower and then prepares the chosen mode. Update advances
 * the weapon each frame and LateUpdate plays its texture animation. Follow flies along an
 * AnimationCurve toward the target and is destroyed on hitting it or when its flight time runs
 * out. Flexible stretches a left-pivoted texture from the tower to the target and deals damage
 * once after half a second. Embrace spins a bar of the tower's attack length that damages each
 * monster it touches; damage goes through two virtual HitMonster methods that are empty in this
 * class.
 */
using UnityEngine;

public class TFWeaponBase : TFTextureAnimationBase
{

    //基类武器
    public enum HitMoveType
    {
        //跟随
        Follow,
        //伸缩
        Flexible,
        //拥抱
        Embrace
    }


    //飞行类型
    public HitMoveType hitMoveType = HitMoveType.Follow;


    /// <summary>
    /// The monster this weapon aims at; without one, Follow and Flexible weapons destroy themselves
    /// in Start.
    /// </summary>
    public Transform hitTarget;
    //拥有此武器的防御塔
    [HideInInspector]
    public TFTowerManager curTowerManager;
    //开始位置
    protected Vector3 startpos;
    /// <summary>
    /// Time.time at launch; FollowMove measures flight progress from it.
    /// </summary>
    protected float startTime;
    //两者之间的距离
    protected Vector3 deltaPos;
    //本次路线的方向计算
    protected float direction;
    //飞行路线，由贝塞尔曲线定义
    public AnimationCurve line1 = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    /// <summary>
    /// Used when the weapon starts above its aim point, line1 otherwise. The curve maps flight
    /// progress to the fraction of vertical distance covered; with more than two keys, key 1 marks
    /// the bend between the two straight segments used for facing.
    /// </summary>
    public AnimationCurve line2 = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    /// <summary>
    /// The curve chosen for this flight in InitializeFollowHit.
    /// </summary>
    private AnimationCurve line;
    /// <summary>
    /// Flight progress: 0 at launch and 1 once the full horizontal offset is covered.
    /// </summary>
    protected float movetime;
    public TextureAnimation weaponAnimation;

    //速度
    private float speed;
    //靶心
    private Vector3 hitpos;

    //两种类型 弯曲  or  旋转
    [SerializeField]
    private bool isCurveLook = false;
    [SerializeField]
    private bool isCurveRotate = false;


    //弯曲武器的俩段角度
    private float angle1;
    private float angle2;


    //中心模型的位置
    private Vector3 addPos = new Vector3(0, 30, 0);
    //替身对象
    private Transform weapon;
    //防御塔到怪物的方向
    private Vector3 dirValue1;
    //两个武器选转方向
    private Vector3 dirValue2;
    //弯曲位移的长度
    private float curdis;
    //伸紧武器的比例
    private float curScale;


    /// <summary>
    /// Damage helper; Start gives it the owning tower.
    /// </summary>
    protected TFMonsterHramValue monsterHarm = new TFMonsterHramValue();
    //用于基础的水平方向向量

    private Vector3 dirVector;


    /// <summary>
    /// curTowerManager must be set before Start runs, since its tower id drives the texture and
    /// attribute lookups.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        monsterHarm.curTowerManager = curTowerManager;

        int towerid = curTowerManager.towerData.towerId;

        //武器的动态纹理设置

        curTexture.mainTexture = TFGameManager.instance.dicTowerTexture[towerid].lsWeapon[0];
        weaponAnimation.lsTexture = TFGameManager.instance.dicTowerTexture[towerid].lsWeapon;

        curTexture.MakePixelPerfect();
        // Drawn two layers above the tower so the weapon appears over it.
        curTexture.depth = curTowerManager.curTexture.depth + 2;

        if (hitMoveType == HitMoveType.Embrace)
        {
            InitializeEmbrace();
        }
        else
        {
            if (null != hitTarget)
            {
                hitpos = hitTarget.localPosition;
            }
            else
            {
                // Disabling stops Update and LateUpdate from running with no target and no curve
                // before the deferred Destroy takes effect.
                enabled = false;
                Destroy(gameObject);
                return;
            }
            //标准方向的向量
            dirVector = Vector3.right;

            //根据配置决定武器是弯曲还是旋转
            if (TFGameManager.instance.mtfGameXmlData.lsTowerAttribute[towerid - 1].directiontype == 1)
            {
                // Tower attributes are indexed by tower id minus one, so ids start at 1; type 1
                // turns the sprite to face its path, type 2 spins a child named Weapon, and any
                // other value does neither.
                isCurveLook = true;
            }
            else if (TFGameManager.instance.mtfGameXmlData.lsTowerAttribute[towerid - 1].directiontype == 2)
            {
                isCurveRotate = true;
            }

            //初始化
            startTime = Time.time;
            startpos = transform.localPosition;

            // The aim point is 30 units above the target's position.
            deltaPos = hitTarget.localPosition + addPos - startpos;

            // Positive when the weapon starts above the aim point; this sign picks the curve, the
            // speed and the angle signs.
            direction = transform.localPosition.y - (hitTarget.localPosition.y + addPos.y);
            if (hitMoveType == HitMoveType.Follow)
            {
                InitializeFollowHit();
            }
            else if (hitMoveType == HitMoveType.Flexible)
            {
                InitializeFlexible();
            }

        }
    }



    void LateUpdate()
    {
        PlayAnimation(weaponAnimation);
    }


    void Update()
    {
        //飞行移动
        if (hitMoveType == HitMoveType.Follow)
        {
            FollowMove();
        }
        else if (hitMoveType == HitMoveType.Flexible)
        {
            FlexibleMove();
        }
        else if (hitMoveType == HitMoveType.Embrace)
        {
            EmbraceMove();
        }
    }


    /// <summary>
    /// 初始化飞行武器
    /// </summary>
    private void InitializeFollowHit()
    {
        //赋予不同的飞行曲线
        if (direction > 0)
        {
            line = line2;
        }
        else
        {
            line = line1;
        }
        //初始化各个向量
        if (line.keys.Length > 2)
        {
            //2次曲线，dianta
            Vector3 pos = new Vector3(line.keys[1].time * deltaPos.x, line.keys[1].value * deltaPos.y) + startpos;
            // The bend point scales key 1 by the offset: with deltaPos (200, -100) and key 1 at
            // (0.5, 0.8), it lies 100 right of and 80 below the start.
            dirValue1 = pos - startpos;
            // The second segment ends at the target's own position, without the 30-unit lift.
            dirValue2 = hitTarget.localPosition - pos;

        }
        else if (line.keys.Length == 2)
        {
            dirValue1 = hitTarget.localPosition - startpos;
            dirValue2 = Vector3.zero;
        }
        // Speed is 400 divided by the total path length, times 1.2 from above, so movetime reaches
        // 1 after curdis/400 seconds (curdis/480 from above). A path of 800 gives speed 0.5 and a
        // two-second flight.
        curdis = dirValue1.magnitude + dirValue2.magnitude;
        //伸缩比例
        curScale = 400 / curdis;
        //直线方向--   



        speed = (direction > 0) ? curScale * 1.2f : curScale;


        //曲线武器，先获得两端曲线的角度
        if (isCurveLook)
        {
            if (line.keys.Length > 2)
            {

                // Vector3.Angle returns an unsigned 0 to 180, so the signs below come from the
                // target's side.
                angle1 = Vector3.Angle(dirValue1, dirVector);
                angle2 = Vector3.Angle(dirValue2, dirVector);

                if (deltaPos.x < 0)
                {
                    // Target to the left: 360 minus the angle; to the right: the angle is negated,
                    // turning clockwise.
                    angle2 = 360 - angle2;
                }
                else
                {
                    angle2 = -angle2;
                }
            }
            else
            {
                angle1 = Vector3.Angle(dirValue1, dirVector);
                // A single straight segment heading down from above gets a negative angle.
                if (direction > 0)
                {
                    angle1 = -angle1;
                }
            }
        }
        else if (isCurveRotate)
        {
            // The child spun in FollowMove; it must exist for towers of rotate type.
            weapon = transform.Find("Weapon");
        }
    }


    /// <summary>
    /// The pivot sits on the left so that widening the texture in FlexibleMove extends it from the
    /// launch point toward the target.
    /// </summary>
    private void InitializeFlexible()
    {
        //伸缩武器，以左侧为轴心
        curTexture.pivot = UIWidget.Pivot.Left;
        transform.localPosition = startpos;
        // Damage is dealt once, half a second after launch, not on collision.
        Invoke("HarmMonsterBlood", 0.5f);
    }

    private void HarmMonsterBlood()
    {

        // If the target is gone before the delay ends, the weapon is removed without dealing
        // damage.
        if (null == hitTarget)
        {
            Destroy(gameObject);
            return;
        }

        HitMonster(hitTarget.gameObject);
        Destroy(gameObject);

    }


    /// <summary>
    /// 旋转武器
    /// </summary>
    private BoxCollider2D box2d;
    private void InitializeEmbrace()
    {
        box2d = gameObject.GetComponent<BoxCollider2D>();
        // The tower's attack length sets a length-by-20 collider, centred at half length so it
        // runs out from the pivot, and a texture fill of length out of 400.
        float length = curTowerManager.hitArea;
        //设置贴图比例
        curTexture.fillAmount = length / 400;

        box2d.size = new Vector2(length, 20);
        box2d.center = new Vector2(length * 0.5f, 0);

        // Degrees per second for one full turn per launch interval: an interval of 2 gives 180
        // degrees a second.
        angle1 = 360 / curTowerManager.launchInterval;
    }

    private void FollowMove()
    {
        // Grows linearly with time at the rate set in InitializeFollowHit.
        movetime = (Time.time - startTime) * speed;
        //飞行武器，持续跟跟随怪物

        if (null != hitTarget)
        {
            // Recomputed every frame so the weapon follows a moving target.
            deltaPos = hitTarget.localPosition + addPos - startpos;
        }
        else
        {
            // Once the target is gone, the weapon keeps flying toward where the target stood at
            // launch.
            deltaPos = hitpos + addPos - startpos;
        }

        // x advances linearly while y follows the curve; at movetime 0.5 on a straight two-key
        // curve, the weapon is halfway along both axes.
        float x = movetime * deltaPos.x;
        float y = line.Evaluate(movetime) * deltaPos.y;

        transform.localPosition = startpos + new Vector3(x, y, 0);
        //曲线武器，根据对应角度，改变方向


        if (isCurveLook)
        {
            if (line.keys.Length > 2)
            {
                // The first segment's angle applies before key 1's time and the second's after it.
                if (movetime < line.keys[1].time)
                {
                    transform.localEulerAngles = new Vector3(0, 0, angle1);
                }
                else
                {
                    transform.localEulerAngles = new Vector3(0, 0, angle2);
                }
            }
            else if (line.keys.Length == 2)
            {
                transform.localEulerAngles = new Vector3(0, 0, angle1);
            }
        }

        if (isCurveRotate)
        {
            // Spins the child 1400 degrees a second about the view axis.
            weapon.Rotate(Vector3.forward * 1400 * Time.deltaTime);
        }
        //超时自动销毁武器
        if (movetime > 1)
        {
            // Past the end of the path with no hit, the weapon is removed.
            Destroy(gameObject);
        }
    }



    private void FlexibleMove()
    {
        // With no target the texture stays as last drawn until the delayed damage call removes it.
        if (null == hitTarget)
        {
            return;
        }

        //计算两者之间的距离
        dirValue1 = hitTarget.localPosition + addPos - startpos;
        // The texture width is set to this distance below, so it spans from the launch point to
        // the aim point.
        curdis = dirValue1.magnitude;
        //伸缩比例
        curScale = 400 / curdis;
        //直线方向--   

        speed = (direction > 0) ? curScale * 1.2f : curScale;
        //根据夹角，选择方向

        angle1 = Vector3.Angle(dirValue1, dirVector);
        direction = transform.localPosition.y - (hitTarget.localPosition.y + addPos.y);

        // When the aim point is at or below the weapon, the angle is negated so the bar tilts
        // down.
        if (direction >= 0)
        {
            angle1 = -angle1;
        }

        transform.localEulerAngles = new Vector3(0, 0, angle1);

        //武器大小
        curTexture.SetDimensions((int)curdis, curTexture.height);
    }

    private void EmbraceMove()
    {
        // A negative angle turns the bar clockwise.
        transform.Rotate(Vector3.forward, Time.deltaTime * (-angle1));
    }


    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Monster")
        {
            // Embrace damages each monster entering its bar and stays alive; Follow reacts only to
            // its own target; Flexible ignores triggers.
            if (hitMoveType == HitMoveType.Embrace)
            {
                HitMonster(other.gameObject);
            }
            else if (null != hitTarget && other.transform == hitTarget && hitMoveType == HitMoveType.Follow)
            {
                // The effect, area damage and target damage run in this order, then the weapon is
                // removed.
                CreateHitEffect();
                HitMonster();
                HitMonster(other.gameObject);

                //销毁本身
                Destroy(gameObject);
            }
        }

    }


    private void CreateHitEffect()
    {
        Vector3 pos = hitTarget.localPosition;
        int t = curTowerManager.towerData.towerId - 1;
        int effectid = TFGameManager.instance.mtfGameXmlData.lsTowerAttribute[t].weaponeffectid;
        // An effect id of 0 means this tower has no hit effect.
        if (effectid != 0)
        {
            TFFightManager.instance.CreateWeaponEffect(effectid, pos);
        }
    }


    //对整个攻击范围的怪物造成伤害
    protected virtual void HitMonster()
    {


    }


    //对碰撞目标的怪物造成伤害
    protected virtual void HitMonster(GameObject target)
    {


    }

}
