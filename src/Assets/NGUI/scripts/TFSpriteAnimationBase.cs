/*
 * Animates the object's UISprite by switching its sprite name. Start keeps the current name minus
 * its last character as a prefix, and each frame is that prefix plus a number from
 * SpriteAnimation.lsSprite. PlayAnimation advances one frame every frameSpeed seconds and pauses
 * deltaTime after each loop. It messages eventTarget on the second-to-last frame and destroys the
 * object once a one-shot animation ends.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// sprite动画关键帧包
/// </summary>
[System.Serializable]
public class SpriteAnimation
{
    public bool isOnce;
    public GameObject eventTarget;
    public string functionName;
    public List<int> lsSprite = new List<int>();
}
public class TFSpriteAnimationBase : MonoBehaviour
{
    //sprite组件
    [HideInInspector]
    public UISprite curSprite;
    //每次间隔
    public float frameSpeed = 0.1f;
    //每次循环额外休眠时间
    public float deltaTime;
    //当前时间点
    private float curTime;
    //当前纹理缓存id
    protected int textureId;
    private string sprname;
    protected virtual void Start()
    {
        curSprite = GetComponent<UISprite>();
        var index = curSprite.spriteName.Length - 1;
        sprname = curSprite.spriteName.Substring(0, index);
    }

    public void PlayAnimation(SpriteAnimation animation)
    {
        if (Time.time > curTime)
        {
            ++textureId;
            curTime = Time.time + frameSpeed;
            if (null != animation.eventTarget && textureId == animation.lsSprite.Count - 2)
            {
                animation.eventTarget.SendMessage(animation.functionName);
            }
            if (textureId >= animation.lsSprite.Count)
            {
                if (!animation.isOnce)
                {
                    textureId = 0;
                    curTime = Time.time + frameSpeed + deltaTime;
                }
                else
                {
                    Destroy(gameObject);
                    return;
                }

            }
            // E.g. a starting name "run1" gives the prefix "run", so entry 3 shows "run3".
            curSprite.spriteName = sprname + animation.lsSprite[textureId];
        }
    }
}
