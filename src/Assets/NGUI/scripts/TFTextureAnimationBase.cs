/*
 * Plays frame-by-frame texture animations on a child UITexture, one frame per call whenever the
 * frame interval has passed. TextureAnimation holds the frames, timing, one-shot flag and message
 * target. TFTextureAnimationBase keeps the frame counter and next-frame time shared across calls
 * to PlayAnimation. Start must run first so that curTexture is found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 纹理动画关键帧包
/// </summary>
[System.Serializable]
public class TextureAnimation
{
    public bool isOnce;
    public GameObject eventTarget;
    public string functionName;
    public List<Texture> lsTexture = new List<Texture>();
    public float frameSpeed = 0.1f;
}



public class TFTextureAnimationBase : MonoBehaviour
{
    //texture组件
    [HideInInspector]
    public UITexture curTexture;
    //每次循环额外休眠时间
    public float deltaTime;
    //当前时间点
    private float curTime;
    //当前纹理缓存id
    private  int textureId;

    protected virtual void Start()
    {
        curTexture = gameObject.GetComponentInChildren<UITexture>();
    }

    protected void PlayAnimation(TextureAnimation animation)
    {
        // Lists with zero or one frame never advance.
        if (Time.time > curTime && animation.lsTexture.Count > 1)
        {
            ++textureId;
            curTime = Time.time + animation.frameSpeed;
            // The message fires when the counter lands on the second-to-last index, e.g. with 4
            // frames when textureId is 2.
            if (null != animation.eventTarget && textureId % animation.lsTexture.Count == animation.lsTexture.Count - 2)
            {
                animation.eventTarget.SendMessage(animation.functionName);
            }
            // After the last frame, a looping animation restarts at index 0 and waits deltaTime
            // longer; a one-shot one destroys the object before any texture is assigned.
            if (textureId >= animation.lsTexture.Count)
            {
                if (!animation.isOnce)
                {
                    textureId = 0;
                    curTime = Time.time + animation.frameSpeed+deltaTime;
                }
                else
                {
                    Destroy(gameObject);
                    return;
                }

            }
            curTexture.mainTexture = animation.lsTexture[textureId];
        }
    }
}
