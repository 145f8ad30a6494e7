/*
 * Hides this object and destroys the tower info panel when a left click lands farther than
 * distance from it. Both points are divided by the UIRoot's x scale, so distance is in unscaled UI
 * units.
 */
using System;
using UnityEngine;

public class TFHideTargetRaduis : MonoBehaviour
{
    public float distance;
    float scale;
    void Start()
    {
        scale = UnityEngine.Object.FindObjectOfType<UIRoot>().transform.localScale.x;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0)&&gameObject.activeSelf)
        {
            var worldPoint =  UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition)/scale;
			Vector3 p = transform.position / scale;
            float i = Vector3.Distance(p, worldPoint);
			if(i>distance)
			{
                gameObject.SetActive(false);
                TFTipPanelManager.GetInstance().DestroyTowerInfoPanel();
			}
        }
        
    }

}
