/*
 * Sizes the UISprite pixel-perfect, then calls the inherited PlayAnimation only during frames
 * whose count is a multiple of five.
 */
using UnityEngine;

public class TFPlaySpriteAnimation : TFSpriteAnimationBase
{
    public SpriteAnimation currentAnimation;

    protected override void Start()
    {
        base.Start();

        curSprite.MakePixelPerfect();
    }

    void FixedUpdate()
    {
        if (Time.frameCount % 5 == 0)
        {
            PlayAnimation(currentAnimation);
        }

    }
}
