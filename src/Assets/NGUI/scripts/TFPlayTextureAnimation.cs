/*
 * Shows currentAnimation's first texture on the UITexture at start, sized pixel-perfect, then
 * passes the animation to the inherited PlayAnimation every physics step.
 */
using UnityEngine;
/// <summary>
/// 直接为texture中的maintexture赋值
/// </summary>
public class TFPlayTextureAnimation : TFTextureAnimationBase
{
    public TextureAnimation currentAnimation;

    protected override void Start()
    {
        base.Start();
        curTexture.mainTexture = currentAnimation.lsTexture[0];
        curTexture.MakePixelPerfect();
    }

    void FixedUpdate()
    {
        PlayAnimation(currentAnimation);
    }
}
