/*
 * Switches to the hit or await texture animation through the inherited PlayAnimation, then makes
 * the current texture pixel-perfect.
 */
using UnityEngine;

public class TFAttactAnimation : TFTextureAnimationBase
{
	public TextureAnimation hitAnimation;
	public TextureAnimation awaitAnimation;

	public void PlayHitAnimation()
	{
		PlayAnimation(hitAnimation);
		
		curTexture.MakePixelPerfect();
	}

	public void PlayeAwaitAnimation()
	{
		PlayAnimation(awaitAnimation);
		
		curTexture.MakePixelPerfect();
	}
}
