/*
 * Drives one hero card in the PK fight view. Start reads dir and pkHeroData, which are set before
 * Start runs, takes the card texture from TFPKManager's cache, shows the coloured name and a full
 * HP bar, and asks TFPKFightPanel to add the matching list item. Callers then apply damage through
 * SetBloodValue and play effects through the Play*Animation methods. These queue scale, position
 * and rotation tweens on TFUIAnimation with fixed durations and delays.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 用于显示英雄列表
/// </summary>
public class TFHeroCard : MonoBehaviour
{
	[HideInInspector]
	//方向 -1为左方 1为右方
	public int dir;
	public PKHeroData pkHeroData;

	[HideInInspector]
	//创建的item
	public GameObject ItemHero;

	//卡牌图标
	UITexture heroCard;
	//卡牌图片贴图
	Texture cardImage;
	//打斗时的位置偏移
	int addPos;
	//英雄血量
	UISlider Blood;
	//最大血量
	int totalHp;

	void Start ()
	{
		// The forward step points toward the opponent: dir -1 (left) gives +cardAddX and dir 1
		// (right) gives -cardAddX.
		addPos = TFCardManager.instance.cardAddX * -dir;

		//获取英雄图标并设置图标id
		heroCard = transform.Find ("Texture").GetComponent<UITexture> ();
		heroCard.mainTexture = TFPKManager.instance.dicHeroCardImage [pkHeroData.heroData.itemIconId];
		// Left cards pivot on the bottom-right corner and right cards on the bottom-left, so the
		// scale tweens keep the corner facing the centre fixed.
		heroCard.pivot = (dir == -1) ? UIWidget.Pivot.BottomRight : UIWidget.Pivot.BottomLeft;

		Blood = transform.Find ("HP").GetComponent<UISlider> ();

		UILabel label1 = Blood.GetComponentInChildren<UILabel> ();
		label1.text = TFWordWithTableClass.GetInstance ().GetColorRGB (pkHeroData.heroData.color) + pkHeroData.heroData.heroName;

		// totalHp is captured before any damage, and SetBloodValue(0) only refreshes the slider,
		// so the bar starts full.
		totalHp = pkHeroData.hp;
		SetBloodValue (0);

		ItemHero = TFPKFightPanel.instance.CreatePKHero (dir, pkHeroData);
	}

	//设置item为无效
	public void SetItemHeroInvalid ()
	{
		UILabel label = ItemHero.GetComponentInChildren<UILabel> ();
		label.color = Color.grey;

		UISprite sprite = ItemHero.GetComponentInChildren<UISprite> ();
		sprite.color = new Color (1f, 1f, 1f, 0.5f);
	}

	//设置血量
	/// <summary>
	/// 设置血量
	/// </summary>
	/// <param name="reducehp">reducehp</param>
	public void SetBloodValue (int reducehp)
	{
		// Damage accumulates on the shared pkHeroData and is clamped at 0. For example, hp 30 with
		// reducehp 50 gives hp 0 and a slider value of 0.
		pkHeroData.hp -= reducehp;
		if (pkHeroData.hp < 0)
			pkHeroData.hp = 0;

		Blood.value = (float)pkHeroData.hp / (float)totalHp;
	}

	//播放前进的动画
	public void PlayForwardAnimation ()
	{
		StartCoroutine (ChargeForwardAnimation ());
	}

	IEnumerator ChargeForwardAnimation ()
	{
		Vector3 fromscale = Vector3.one;
		Vector3 toscale = new Vector3 (1.2f, 1.2f, 1f);
		int i = 0;
		// Two lunges. Each one scales the card from 1 to 1.2 and back and moves it addPos along x
		// over 0.35 s, so the card ends 2*addPos from where it started.
		while (i < 2) {
			TFUIAnimation.AddScaleAnimation (heroCard.gameObject, fromscale, toscale, 0.1f, 0);
			TFUIAnimation.AddScaleAnimation (heroCard.gameObject, toscale, fromscale, 0.1f, 0.15f);

			// The position is read again on each pass, so the second lunge starts where the first
			// one ended.
			Vector3 frompos = base.gameObject.transform.localPosition;
			Vector3 topos = base.gameObject.transform.localPosition + new Vector3 (addPos, 0, 0);
			TFUIAnimation.AddPostionAnimation (base.gameObject, frompos, topos, 0.35f, 0);
			yield return new WaitForSeconds (0.35f);
			i++;
		}
	}

	//播放英雄受击
	public void PlayHitAnimation ()
	{
		Vector3 frompos = transform.localPosition;
		// Moves to the mirrored local position (x and y negated) over 0.2 s and moves back after
		// 0.5 s.
		Vector3 topos = -transform.localPosition;
		TFUIAnimation.AddPostionAnimation (this.gameObject, frompos, topos, 0.2f, 0f);
		TFUIAnimation.AddPostionAnimation (this.gameObject, topos, frompos, 0.2f, 0.5f);
		//开始x y 缓冲器
		Vector3 fromscale = Vector3.one;
		Vector3 toscale = new Vector3 (1.2f, 1.2f, 1f);
		TFUIAnimation.AddScaleAnimation (heroCard.gameObject, fromscale, toscale, 0.1f, 0);
		TFUIAnimation.AddScaleAnimation (heroCard.gameObject, toscale, fromscale, 0.05f, 0.1f);

		//设置rotate a z开始转 
		Vector3 startra = Vector3.zero;
		Vector3 firstra = new Vector3 (0, 0, -30);
		Vector3 secondra = new Vector3 (0, 0, 30);
		// A z-rotation wobble from 0 to -30, then 30, then -30, then back to 0, running from 0.2 s
		// to 0.5 s.
		TFUIAnimation.AddRotateAnimation (this.gameObject, startra, firstra, 0.05f, 0.2f);
		TFUIAnimation.AddRotateAnimation (this.gameObject, firstra, secondra, 0.1f, 0.25f);
		TFUIAnimation.AddRotateAnimation (this.gameObject, secondra, firstra, 0.1f, 0.35f);
		TFUIAnimation.AddRotateAnimation (this.gameObject, firstra, startra, 0.05f, 0.45f);

		StartCoroutine (ChangeDepth ());
	}

	//改变卡牌图标深度
	IEnumerator ChangeDepth ()
	{
		// Hides the HP bar and raises the card depth for 0.8 s, which covers the hit tweens that
		// end at 0.7 s (0.5 delay + 0.2 duration).
		Blood.gameObject.SetActive (false);
		heroCard.depth = 1;

		yield return new WaitForSeconds (0.8f);
		Blood.gameObject.SetActive (true);
		heroCard.depth = 0;
	}

	//播放受击伤害
	public void PlayHurtAnimation ()
	{
		Vector3 vec = transform.localPosition;

		// r is randomly 1 or -1. The card shakes three times by 27*dir along x and 32*r along y,
		// and each shake lasts 0.1 s.
		int r = Random.Range (0, 2);
		r = (r == 0) ? 1 : -1;
		Vector3 toPos = new Vector3 (27 * dir, 32 * r, 0);
		Vector3 tempPos = transform.localPosition + toPos;

		for (int i = 0; i < 3; i++) {
			float delayTime = 0.05f * i;
			TFUIAnimation.AddPostionAnimation (this.gameObject, vec, tempPos, 0.05f, delayTime);
			TFUIAnimation.AddPostionAnimation (this.gameObject, tempPos, vec, 0.05f, delayTime + 0.05f);
		}
	}

	//播放闪避动画
	public void PlayShanBiAnimation ()
	{
		Vector3 startra = Vector3.zero;
		// Tilts by -dir*20 degrees, holds the tilt until 0.35 s, then rotates back.
		Vector3 firstra = new Vector3 (0, 0, -dir * 20);
		TFUIAnimation.AddRotateAnimation (heroCard.gameObject, startra, firstra, 0.06f, 0);
		TFUIAnimation.AddRotateAnimation (heroCard.gameObject, firstra, startra, 0.1f, 0.35f);
	}
}
