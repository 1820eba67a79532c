/*
 * Singleton that stores an ad-removal flag and a session counter in PlayerPrefs; the constructor
 * seeds the counter at 0 when absent, so the first SessionStarted stores 1.
 */
using UnityEngine;

namespace Core
{
	public class UserData
	{
		const string REMOVE_AD  = "ra";
		const string SESSIONS_COUNT = "sc";

		private UserData()
		{
			int sc = PlayerPrefs.GetInt(SESSIONS_COUNT, -1);
			if (sc == -1)
			{
				PlayerPrefs.SetInt(SESSIONS_COUNT, 0);
			}
		}

		public void SessionStarted()
		{
			PlayerPrefs.SetInt(SESSIONS_COUNT, GetSessionCount() + 1);
		}

		public int GetSessionCount()
		{
			return PlayerPrefs.GetInt(SESSIONS_COUNT);
		}

		public bool isRemovedAds()
		{
			var ra = PlayerPrefs.GetInt(REMOVE_AD, 0);
			// Only a stored 1 counts as removed; a missing key reads as 0.
			return ra == 1;
		}

		public void RemoveAds()
		{
			PlayerPrefs.SetInt(REMOVE_AD, 1);
		}

		public static UserData Instance = new UserData();
	}
}
