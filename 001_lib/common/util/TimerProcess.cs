using System;
using System.Threading;

namespace lib.util
{
	/// <summary>
	/// A job that a TimerProcess runs every getInterval() milliseconds.
	/// </summary>
	public interface ITimerProcess
	{
		void run();
		int getInterval();
	}

	/// <summary>
	/// Runs an ITimerProcess on a pool thread at its interval from start() until endProcess();
	/// an error of one run is logged and the next run goes ahead.
	/// </summary>
	public class TimerProcess
	{
		private ITimerProcess process;
		private Timer timer=null;

		public TimerProcess(ITimerProcess a_process)
		{
			process=a_process;
		}

		public void start()
		{
			int interval=process.getInterval();
			timer=new Timer(new TimerCallback(runProcess), null, interval, interval);
		}

		public void endProcess()
		{
			if (timer!=null)
			{
				timer.Dispose();
				timer=null;
			}
		}

		private void runProcess(object a_state)
		{
			try
			{
				process.run();
			}
			catch (Exception e)
			{
				Library.errHandle(this, e);
			}
		}
	}
}
