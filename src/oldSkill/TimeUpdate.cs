/*
 * Counts a label down one second at a time from the value given to ReceviceMessage, then disables
 * itself once the count falls below zero.
 */
using UnityEngine;

public class TimeUpdate : MonoBehaviour {

		private float lastTime, nextTime;
		private int totalTime;
		private UILabel  labelTarget;

		private TimeUpdate markLabel;
		
		private void OnDestroy(){
				markLabel = null;
		}
		
		// Update is called once per frame
		void Update () {
				// With nextTime at 1, totalTime drops by one per elapsed second; when it reaches
				// -1, the component is disabled.
				if(Time.time - lastTime >= nextTime){
						totalTime --;
						lastTime = Time.time; 
				}
				if(totalTime < 0){
						markLabel.enabled = false;
						return;
				}

			TimeFunctionClass.Getinstance.UpdateHoursTime(labelTarget,totalTime);
		}
		
		//接收时间
		public void ReceviceMessage(int timee){
				markLabel = this;
				markLabel.enabled = true;
				totalTime = TimeFunctionClass.Getinstance.ReturnSecondsSpan(0,0,0,0,timee);
				lastTime = Time.time;    //当前激活该类函数的时间，以秒为单位
				nextTime = 1f;   //以秒为刻度
				if(labelTarget == null){
						labelTarget = gameObject.GetComponent<UILabel>();
				}
		}
}
