/*
 * Two singletons: one holds nullable per-game fields that Reset sets to null, and the other logs
 * level start, win, back and loss events to Firebase Analytics. Each event carries one parameter,
 * "idx", taken from the game data's Idx: Idx plus one when set, otherwise -1, sent as a string.
 */
using Firebase.Analytics;

namespace bbs
{
	public class AnalyiticsData
	{
		public class EGameData
		{
			/// <summary>
			/// Null means not set; of these fields, only Idx is read by the logging methods below.
			/// </summary>
			public int? Idx = null;
			public int? StartMoves = null;
			public int? CurrentMoves = null;
			public long? TimeBeforeRunScene = null;
			public long? InterStartClosed = null;

			public EGameData()
			{
				Reset();
			}

			public void Reset()
			{
				Idx = null;
				StartMoves = null;
				CurrentMoves = null;
				TimeBeforeRunScene = null;
				InterStartClosed = null;
			}
		}


		private AnalyiticsData()
		{
			GameData = new EGameData();
		}

		public EGameData GameData
		{
			get; set;
		}

		public static AnalyiticsData Instance = new AnalyiticsData();
	}

	public class Analyitics
	{
		private Analyitics()
		{
			
		}

		public void GameStart()
		{
			var game_data = AnalyiticsData.Instance.GameData;
			// Idx 0 is sent as "1", and an unset Idx as "-1".
			var idx = game_data.Idx.HasValue ? game_data.Idx.Value+1 : -1;
			FirebaseAnalytics.LogEvent("z_lvl_strt", "idx", idx.ToString());
		}

		public void GameWon()
		{
			var game_data = AnalyiticsData.Instance.GameData;
			var idx = game_data.Idx.HasValue ? game_data.Idx.Value+1 : -1;
			FirebaseAnalytics.LogEvent("z_lvl_won", "idx", idx.ToString());
		}

		public void GameBack()
		{
			var game_data = AnalyiticsData.Instance.GameData;
			var idx = game_data.Idx.HasValue ? game_data.Idx.Value+1 : -1;
			FirebaseAnalytics.LogEvent("z_lvl_bck", "idx", idx.ToString());
		}

		public void GameLoose()
		{
			var game_data = AnalyiticsData.Instance.GameData;
			var idx = game_data.Idx.HasValue ? game_data.Idx.Value+1 : -1;
			FirebaseAnalytics.LogEvent("z_lvl_lse", "idx", idx.ToString());
		}

		/// <summary>
		/// Built when the class is first used; the private constructor leaves this as the only
		/// instance.
		/// </summary>
		public static Analyitics Instance = new Analyitics();
	}
}
