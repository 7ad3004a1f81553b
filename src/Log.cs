/*
 * Keeps per-player play statistics: lifetime play, ad and invite counts in PlayerPrefs, and a
 * rolling list of daily entries serialized to a binary file. Awake loads the counters, reads the
 * last play time and then classifies the player, so now and lastTime are set before GetPlayerType
 * uses them. CheckDay appends an entry when the calendar date has moved on and saves the list.
 * SetAdCountForToday and GetAdRate work on that same list, which Load replaces from disk.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;

public class Log : MonoBehaviour {
	[HideInInspector]
	public int totalPlayCount;
	[HideInInspector]
	public int totalAdCount;
	[HideInInspector]
	public int playerType; // 1 -> new user, 2 -> high AdRate, 3-> mid AdRate, 4-> low AdRate, 5 -> long time no see
	[HideInInspector]
	public int resurectTime;
	[HideInInspector]
	public int crashFireTruck;
	[HideInInspector]
	public int eitsCount;
	[HideInInspector]
	public int boxCount;
	// day
	[HideInInspector]
	public List<Day> listDay = new List<Day> ();

	[HideInInspector]
	public int totalInviteCount;

	public DateTime lastTime;
	public DateTime now;
	private readonly string fileName = "log.txt";

	[System.Serializable]
	public class Day {
		public DateTime time;
		public int adPerDay;
		public int playCount;

		public Day(DateTime time) {
			this.time = time;
		}
	}

	// only lets the stored day list types through when reading the log file
	private sealed class DayListBinder : SerializationBinder {
		public override Type BindToType(string assemblyName, string typeName) {
			Type type = Type.GetType (typeName + ", " + assemblyName);
			if (type == typeof(List<Day>) || type == typeof(Day) || type == typeof(Day[]) || type == typeof(DateTime)) {
				return type;
			}
			throw new SerializationException ("Unexpected type in log file");
		}
	}

	/// <summary>
	/// Set by the first Log to wake; later instances leave it pointing at the first one.
	/// </summary>
	public static Log Instance 
	{
		set;
		get;
	}

	// Awake, so the last time played is read before MenuController.Awake moves it to today.
	void Awake() {
		if (Log.Instance == null) {
			Log.Instance = this;
		}
		totalPlayCount = PlayerPrefs.GetInt ("PlayCount", 0);
		totalAdCount = PlayerPrefs.GetInt ("AdCount", 0);
		eitsCount = PlayerPrefs.GetInt ("EITSCount", 0);
		totalInviteCount = PlayerPrefs.GetInt ("InviteCount", 0);

		now = System.DateTime.Now;
		lastTime = GetLastTimePlay ();
		playerType = GetPlayerType ();
	} 

	public void SetAdCountForToday() {
		// The last entry is taken as today, which holds only after CheckDay has run for the
		// current date, and the list must not be empty.
		Day today = listDay [listDay.Count - 1];
		today.adPerDay ++;
	}

	/// <summary>
	/// Mean ads per stored day: entries with 2, 0 and 4 ads give 6 / 3 = 2.
	/// </summary>
	public float GetAdRate() {
		float adRate = 0;
		for (int i = 0; i < listDay.Count; i ++) {
			adRate +=listDay [i].adPerDay;
		}
		adRate /= listDay.Count;
		return adRate;
	}

	public void CheckDay() {

		now = System.DateTime.Now;
		DateTime lastPlayingDay = listDay [listDay.Count - 1].time;

		if (now.Date.CompareTo (lastPlayingDay.Date) > 0) {
			listDay.Add (new Day (now));
			// Trims after adding: at 19 entries a new day makes 20, the oldest is dropped, and the
			// list stays at 19.
			if (listDay.Count >= 20) {
				listDay.RemoveAt (0);
			}
			SaveListDay ();
		}
	}

	public void GetListDay() {
		Load ();
	}

	public void SaveListDay() {
		Save ();
	}

	public int GetPlayerType() {
		if (totalPlayCount <= 20) {
			return 1;
		} else {
			// A gap of five or more days outranks the ad rate; with no stored time, lastTime keeps
			// its default and the gap is far above five days.
			System.TimeSpan t = now.Subtract (lastTime);
			if (t.TotalDays >= 5) {
				return 5;
			} else {
				// Integer division runs before the float conversion: 3 ads over 40 plays gives 300
				// / 40 = 7, so type 3.
				float adRate = (100 * totalAdCount) / totalPlayCount;
				if (adRate >= 10) {
					return 2;
				} else if (adRate >= 5) {
					return 3;
				} else {
					return 4;
				}
			}
		}
	}

	// log play count
	public void PlayCount() {
		totalPlayCount++;
		PlayerPrefs.SetInt ("PlayCount", totalPlayCount);
		PlayerPrefs.Save ();
	}

	// log invite count
	public void InviteCount() {
		totalInviteCount ++;
		PlayerPrefs.SetInt ("InviteCount", totalInviteCount);
		PlayerPrefs.Save ();
	}

	// log ad count
	public void AdCount() {
		totalAdCount++;
		PlayerPrefs.SetInt ("AdCount", totalAdCount);
		PlayerPrefs.Save ();
	}

	// get date for last time play this game
	public DateTime GetLastTimePlay() {
		string savedTime = PlayerPrefs.GetString ("LastTime", string.Empty);
		if (savedTime != string.Empty) {
			long binary = Convert.ToInt64 (savedTime);

			lastTime = DateTime.FromBinary (binary);
		}
		return lastTime;
	}

	public void Save() {
		BinaryFormatter bf = new BinaryFormatter ();
		FileStream fs;

		if (!Application.isEditor) {
			fs = File.Create (Application.persistentDataPath + "/" + fileName);
		} else {
			fs = File.Create (fileName);
		}
		bf.Serialize (fs, listDay);
		fs.Close ();
	}

	public void Load() {
		string path = "";
		if (!Application.isEditor) {
			path = Application.persistentDataPath + "/" + fileName;
		} else {
			path = fileName; 
		}
		if (File.Exists (path)) {
			BinaryFormatter bf = new BinaryFormatter ();
			// The binder limits deserialization to the day list and its element types; any other
			// type in the stream raises SerializationException.
			bf.Binder = new DayListBinder ();
			FileStream file = File.Open (path, FileMode.Open);
			listDay = new List<Day> ();
			listDay = (List<Day>)bf.Deserialize(file);

			file.Close ();
		}
	}
}
