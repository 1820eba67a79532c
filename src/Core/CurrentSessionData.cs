/*
 * Process-wide stopwatch and counter: InterRequested starts timing, InterIntervalFromLastTime
 * reads the elapsed time, and ResetInterInterval increments the count and zeroes the stopwatch.
 */
using System.Diagnostics;

namespace Core
{
	public class CurrentSessionData
	{
		public static CurrentSessionData instance = new CurrentSessionData();

		private Stopwatch _inter_sw;

		CurrentSessionData()
		{
			_inter_sw = new Stopwatch();
			InterRequestedCount = 0;
		}

		public int InterRequestedCount { get; private set; }

		internal System.TimeSpan InterIntervalFromLastTime()
		{
			return _inter_sw.Elapsed;
		}

		internal void InterRequested()
		{
			// Starting an already running Stopwatch keeps accumulating; it does not restart from
			// zero.
			_inter_sw.Start();
		}

		internal void ResetInterInterval()
		{
			InterRequestedCount ++;
			_inter_sw.Reset();
		}
	}
}
