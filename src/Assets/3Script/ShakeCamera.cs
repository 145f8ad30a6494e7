/*
 * Jitters a transform around the position it had at Start: every shakeCD seconds Update shifts it
 * by one random offset on all three axes, and restores the start position after the last step.
 */
using UnityEngine;

public class TFShakeCamera : MonoBehaviour 
{
	public Transform shakeTarget;
	
	Vector3 originPosition;
	
	float offsetValue;
	
	float shakeTime;
	
	float shakeValue;

	//震动幅度
	public float offsetRatio = 0.015f;

	//震动的频率值 值越小频率越高
	public float shakeCD = 0.002f;

	//震动的次数
	public int shakeCount = 50;


	void Start () 
	{
		if(null == shakeTarget)
		{
			shakeTarget = transform;
		}
		originPosition = shakeTarget.position;
		StartShake();
	}
	
	void Update () 
	{
		if(shakeTime < Time.time && shakeValue > 0)
		{
			shakeValue--;
			offsetValue = Random.Range(-offsetRatio , offsetRatio);
			shakeTime = Time.time + shakeCD;
			shakeTarget.position = originPosition + Vector3.one * offsetValue;
			
			if (shakeValue == 0)
			{
				shakeTarget.position = originPosition;
			}
		}
	}
		
	void StartShake()
	{
		//距离下次震动的时间
		shakeTime = 0f;
		//距离下次震动幅度的大小
		offsetValue = 0f;
		//总的震动次数
		shakeValue = Random.Range(shakeCount - 5, shakeCount + 5);
	}
}
