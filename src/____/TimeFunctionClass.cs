/*
 * Formats whole-second counts as zero-padded clock text for UILabel or return values, and turns
 * millisecond timestamp strings into local date text. TimeDesc calls TimeStampConv, splits the
 * dash-joined result with TWFunctionClass.StrInterception, then rejoins the pieces using
 * separators from TimeSaid. Instance methods are reached through a lazily created shared instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TimeFunctionClass  {
		private static TimeFunctionClass instance;
		
		/// <summary>
		/// 获取时间 
		/// </summary>
		/// <value>The time instance.</value>
		public static TimeFunctionClass Getinstance {get{
						if(instance == null){
								instance = new TimeFunctionClass();
						}
						return instance;
				}
		}
		
		/// <summary>
		/// 时间计算到时
		/// </summary>
		/// <param name="label">Label.</param>
		/// <param name="timee">Timee.</param>
		public void UpdateHoursTime(UILabel label, int timee){
				string seconds = (timee % 60).ToString();
				string minutes = (timee / 60 % 60).ToString();
				// Hours also wrap at 60; 3725 seconds gives 01:02:05.
				string hours = (timee / 60 / 60 % 60).ToString();
		
				if(timee % 60 < 10)
						seconds = "0" + seconds;
				if(timee / 60 % 60 < 10)
						minutes = "0" + minutes;
				if(timee / 60 / 60 % 60 < 10)
						hours = "0" + hours;
				label.text = hours + ":" + minutes + ":" + seconds;
		}
		/// <summary>
		/// 时间计算到分
		/// </summary>
		/// <returns>The minutes time.</returns>
		/// <param name="timee">Timee.</param>	
		public static string UpdateMinutesTime(int timee){
				// Seconds are dropped, so 3725 gives 01:02.
				string minutes = (timee / 60 % 60).ToString();
				string hours = (timee / 60 / 60 % 60).ToString();
				if(timee / 60 % 60 < 10)
						minutes = "0" + minutes;
				if(timee / 60 / 60 % 60 < 10)
						hours = "0" + hours;
		
				return hours + ":" + minutes;
		}
		/// <summary>
		/// 时间计算到秒
		/// </summary>
		/// <param name="label">Label.</param>
		/// <param name="timee">Timee.</param>
		public void UpdateSecondsTime(UILabel label, int timee){
				string seconds = (timee % 60).ToString();
				string minutes = (timee / 60 % 60).ToString();
				if(timee % 60 < 10)
						seconds = "0" + seconds;
				if(timee / 60 % 60 < 10)
						minutes = "0" + minutes;
				
				// Hours are dropped and minutes wrap at 60; 3725 gives 02:05.
				label.text = minutes + ":" + seconds;
		}
			
		public int ReturnSecondsSpan(int days,int hours, int minutes, int seconds,int milliseconds ){
				TimeSpan timeSpan = new TimeSpan(days,hours,minutes,seconds,milliseconds);		
				int hourss = timeSpan.Hours;
				int minutess = timeSpan.Minutes;
				int secondss = timeSpan.Seconds;
				// Parts are read from the normalized span, so 90 minutes counts as 3600 + 1800 =
				// 5400; milliseconds never reach the total.
				int _totalSeconds = ((timeSpan.Days*24*60*60) + (hourss*60*60) + (minutess*60) + secondss);
				return _totalSeconds;
		}
		
		public static string TimeStampConv(string TimeStamp){
				
				// The epoch is shifted to local time, so the result is local time.
				DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
				// Appending four zeros multiplies by 10000, turning milliseconds into 100 ns
				// ticks; "1000" becomes one second. Non-numeric text makes long.Parse throw.
				long lTime = long.Parse(TimeStamp + "0000");
				System.TimeSpan toNow = new TimeSpan(lTime);
				return startTime.Add(toNow).ToString("yyyy-MM-dd-HH-mm-ss");
		} 
	
		public static string TimeDesc(string timestamp){
				string said = null;
				string data = TimeStampConv(timestamp);
				List<string> numtemple = TWFunctionClass.StrInterception(data,'-');
				// Pieces 0 to 4 get ".", ".", " ", ":", ":"; the sixth piece gets null from
				// TimeSaid, which concatenates as nothing.
				for(int i = 0; i < numtemple.Count; i ++){
						said += numtemple[i] + TimeSaid(i);
				}
				return said;
		}
		
		public static string TimeSaid(int type){
				string getSaid = null;
				// Any type outside 0 to 4 returns null.
				switch(type){
				case 0:
						getSaid =  ".";
						break;
				case 1:
						getSaid = ".";
						break;
				case 2:
						getSaid = " ";
						break;
				case 3:
						getSaid = ":";
						break;
				case 4:
						getSaid = ":";
						break;
				}
				return getSaid;
		}
}
