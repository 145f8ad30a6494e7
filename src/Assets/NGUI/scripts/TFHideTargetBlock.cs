/*
 * On each left click, sends the message named in fuctionName to Target, except when the click hits
 * a UI collider tagged TowerNull or falls inside a width-by-height box centred on this object.
 * Start halves width and height once so Update can compare against half-extents.
 */
using UnityEngine;

public class TFHideTargetBlock : MonoBehaviour
{
    public GameObject Target;
    public string fuctionName;
    public float width = 0;
    public float height = 0;

    private float x;
    private float y;
    private LayerMask laymask;
    void Start()
    {
        x = width*0.5f;
        y = height*0.5f;
        laymask = LayerMask.NameToLayer("UI");
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit h = new RaycastHit();
            if (Physics.Raycast(ray, out h, 50, 1 << (int)laymask))
            {
                Collider gameobj = h.collider;
                if (gameobj.tag == "TowerNull")
                    return;
            }

            // Both points are divided by the menu panel's scale, so the box is tested in unscaled
            // units; e.g. width 200 gives x = 100, and a click 120 units right of centre sends the
            // message.
            Vector3 p = transform.position / TFMainMenuPanel.instance.scale;
            var worldPoint = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition) / TFMainMenuPanel.instance.scale;
            if (worldPoint.x - p.x > -x && worldPoint.x - p.x < x && worldPoint.y - p.y > -y && worldPoint.y - p.y < y)
                return;
            Target.SendMessage(fuctionName);
        }
    }

}
