/*
 * Destroys this object when a left click, cast as a ray from the UI camera, hits a collider named
 * unlike any child button, then has the game manager collect assets.
 */
using UnityEngine;

public class RayDelete : MonoBehaviour
{
    private UIButtonScale[] btns;

    void Start()
    {
        btns = this.GetComponentsInChildren<UIButtonScale>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(ray, out hit))
            {
                bool isOut = true;
                for (int i = 0; i < btns.Length; i++)
                {
                    // Compared by name only, so any hit object sharing a button's name keeps this
                    // object alive.
                    if (hit.transform.name == btns[i].name)
                    {
                        isOut = false;
                        break;
                    }
                }
                if (isOut)
                {
                    Destroy(gameObject);
                    TFGameManager.instance.CollectAssets();
                }
            }
        }
    }
}
