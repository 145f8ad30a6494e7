/*
 * At start, anchors each of UITexture, UI2DSprite and UISprite that is present on this object to
 * the hierarchy's root transform, so each widget follows the root's bounds on its own.
 */
using UnityEngine;

public class TFTilingScreen : MonoBehaviour
{
    Transform root;
    UITexture bgTexture;
    UI2DSprite bg2DSprite;
    UISprite bgSprite;
    void Start()
    {
        bgTexture = gameObject.GetComponent<UITexture>();
        bg2DSprite = gameObject.GetComponent<UI2DSprite>();
        bgSprite = gameObject.GetComponent<UISprite>();
        if (bgTexture != null)
        {
            root = transform.root;
            bgTexture.SetAnchor(root);
        }
        if (bg2DSprite != null)
        {
            root = transform.root;
            bg2DSprite.SetAnchor(root);
        }
        if (bgSprite != null)
        {
            root = transform.root;
            bgSprite.SetAnchor(root);
        }
    }

}
