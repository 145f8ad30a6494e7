/*
 * Lets other code destroy this object immediately or after 0.6 seconds.
 */
using UnityEngine;

//可以将自身销毁
public class TFDestroySelf : MonoBehaviour {



    public void DestorySelf()
    {
        Destroy(gameObject);
    }


    public void DestoryBaseTime()
    {
        Destroy(gameObject,0.6f);
    }




}
