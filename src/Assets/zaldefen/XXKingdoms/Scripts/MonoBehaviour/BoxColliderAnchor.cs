using UnityEngine;
//在 开始的时候
public class BoxColliderAnchor : MonoBehaviour {

	// Use this for initialization
	void Start () {
		BoxCollider boxR = gameObject.GetComponent<BoxCollider>();
		boxR.size = new Vector3(Screen.width , Screen.height , 0);
	}
}
