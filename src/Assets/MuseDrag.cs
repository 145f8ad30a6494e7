/*
 * Lets the player drag a background image while its local position stays within half the
 * difference between map size and screen size on each axis.
 */
using UnityEngine;
//拖拽脚本 bgpic
public class MuseDrag : MonoBehaviour {
	
float Map_W;
float Map_H;

float screen_W;
float screen_H;

bool is_move;

float time;

RaycastHit hit;
Ray ray;

void Start() {
	
	Map_W =1136;//所有2d素材的长 必须wei素材本身
	Map_H =720; //所有2d素材得 高度 必须为素材本身的

	SetMap(Map_W,Map_H);
}
	//p拖拽的范围计算方式-------------------------
public void SetMap(float width,float heirht) {
	// With an 1136-wide map on a 960-wide screen, screen_W is 88, so dragging keeps x between -88
	// and 88.
	screen_W = (width -Screen.width)*0.5f;
	screen_H = (heirht -Screen.height)*0.5f;
}

//-------拖拽的信息不要修改--------
void Update() {
		if(is_move) {
			
			// time grows at twice the frame time, so the move lasts half a second before the
			// position snaps to the origin and is_move clears.
			time +=Time.deltaTime*2;
			
			float x = interpolation(time, 0.0f, 0.0f);
			float y = interpolation(time, 0.0f, 0.0f);
			
			transform.localPosition = new Vector3(x,y,0);
			
			if(time>=1.0f) {
				time =0.0f;
				transform.localPosition = new Vector3(0,0,0);
				is_move = false;
			}
		}
	}
	//拖拽-------------
	void OnDrag(Vector2 vec) {
		Vector3 trans = transform.localPosition;
		trans.x +=vec.x;
		trans.y +=vec.y;
		
		if(trans.x > screen_W)
		{
			trans.x=screen_W;
		}
		
		else if(trans.x < -screen_W)
		{
			trans.x=-screen_W;
		}
		
		if(trans.y > screen_H)
		{
			trans.y=screen_H;
		}
		
		else if(trans.y < -screen_H)
		{
			trans.y=-screen_H;
		}
		
		transform.localPosition = trans;
		
		
	}
	//拖拽-------------
	float interpolation(float time,float star,float end) {
		
		float result =(1-time)*star +time*end;
		
		return result;
	}

}
