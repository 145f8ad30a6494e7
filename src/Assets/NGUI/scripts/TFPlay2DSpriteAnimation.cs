/*
 * Shows the first sprite of currentAnimation at start, sized pixel-perfect, then advances it each
 * physics step through the inherited timed PlayAnimation.
 */
using UnityEngine;
/// <summary>
/// 直接为2dsprite赋值
/// </summary>

public class TFPlay2DSpriteAnimation : TFSprite2DAnimationBase
{
    public Sprite2DAnimation currentAnimation;

    protected override void Start()
    {
        base.Start();
            curSprite.sprite2D = currentAnimation.lsSprite[0];
            curSprite.MakePixelPerfect();

    }

    void FixedUpdate()
    {
        PlayAnimation(currentAnimation);
    }
}
