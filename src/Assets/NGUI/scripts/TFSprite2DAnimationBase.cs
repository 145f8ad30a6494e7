/*
 * Plays a list of sprites as a frame animation on the object's UI2DSprite. Sprite2DAnimation holds
 * the frames, the play-once flag and an optional message target. Subclasses call PlayAnimation
 * repeatedly, and it advances one frame whenever frameSpeed seconds have passed. It adds deltaTime
 * as a pause after each loop and destroys the object after the last frame of a one-shot animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 2dsprite动画关键帧包
/// </summary>
[System.Serializable]
public class Sprite2DAnimation
{
    public bool isOnce;
    public GameObject eventTarget;
    public string functionName;
    public List<Sprite> lsSprite = new List<Sprite>();
}

/// <summary>
/// 2dsprite动画基础类
/// </summary>
public class TFSprite2DAnimationBase : MonoBehaviour
{
    //2dsprite组件
    [HideInInspector]
    public UI2DSprite curSprite;
    //每次间隔
    public float frameSpeed = 0.1f;
    //每次循环额外休眠时间
    public float deltaTime;
    //当前时间点
    private float curTime;
    //当前纹理缓存id
    protected int textureId;

    protected virtual void Start()
    {
        curSprite = GetComponent<UI2DSprite>();
    }

    public void PlayAnimation(Sprite2DAnimation animation)
    {
        if (Time.time > curTime)
        {
            ++textureId;
            curTime = Time.time + frameSpeed;
            // Fires when the second-to-last frame comes up; e.g. with 6 frames, at index 4.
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
            curSprite.sprite2D = animation.lsSprite[textureId];
        }
    }
}
