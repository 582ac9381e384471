using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace ScanToPDF
{
	/// <summary>
	/// Tells how long the application has been idle: no keyboard or mouse input and the
	/// process's CPU use below a threshold. Checked once a second on the UI thread; while idle,
	/// ApplicationIdle is raised with the time since the last activity.
	/// </summary>
	public static class ApplicationIdleTimer
	{
		public delegate void ApplicationIdleEventHandler(ApplicationIdleEventArgs e);

		public class ApplicationIdleEventArgs : EventArgs
		{
			public TimeSpan IdleDuration { get; private set; }

			public ApplicationIdleEventArgs(TimeSpan idleDuration)
			{
				IdleDuration = idleDuration;
			}
		}

		/// <summary>
		/// CPU use of the process, in percent of all processors, above which it counts as busy.
		/// </summary>
		public static double CPUUsageThreshold { get; set; }

		private static ApplicationIdleEventHandler applicationIdle;
		private static Timer timer;
		private static DateTime lastActivity = DateTime.Now;
		private static TimeSpan lastProcessorTime;
		private static DateTime lastCheck;
		private static InputFilter inputFilter;

		/// <summary>
		/// The timer runs while there are subscribers.
		/// </summary>
		public static event ApplicationIdleEventHandler ApplicationIdle
		{
			add
			{
				applicationIdle += value;
				Start();
			}
			remove
			{
				applicationIdle -= value;
				if (applicationIdle == null)
				{
					Stop();
				}
			}
		}

		private static void Start()
		{
			if (timer != null)
			{
				return;
			}
			lastActivity = DateTime.Now;
			lastCheck = DateTime.Now;
			lastProcessorTime = Process.GetCurrentProcess().TotalProcessorTime;
			inputFilter = new InputFilter();
			Application.AddMessageFilter(inputFilter);
			timer = new Timer();
			timer.Interval = 1000;
			timer.Tick += new EventHandler(timer_Tick);
			timer.Start();
		}

		private static void Stop()
		{
			if (timer == null)
			{
				return;
			}
			timer.Stop();
			timer.Dispose();
			timer = null;
			Application.RemoveMessageFilter(inputFilter);
			inputFilter = null;
		}

		private static void timer_Tick(object sender, EventArgs e)
		{
			DateTime now = DateTime.Now;
			TimeSpan processorTime = Process.GetCurrentProcess().TotalProcessorTime;
			double elapsedMs = (now - lastCheck).TotalMilliseconds;
			double cpuUsage = (elapsedMs > 0)
				? (processorTime - lastProcessorTime).TotalMilliseconds * 100.0 / (elapsedMs * Environment.ProcessorCount)
				: 0;
			lastCheck = now;
			lastProcessorTime = processorTime;

			if (cpuUsage > CPUUsageThreshold)
			{
				lastActivity = now;
				return;
			}
			if (applicationIdle != null && now > lastActivity)
			{
				applicationIdle(new ApplicationIdleEventArgs(now - lastActivity));
			}
		}

		/// <summary>
		/// Keyboard and mouse messages count as activity.
		/// </summary>
		private class InputFilter : IMessageFilter
		{
			private const int WM_KEYFIRST = 0x0100;
			private const int WM_KEYLAST = 0x0109;
			private const int WM_MOUSEFIRST = 0x0200;
			private const int WM_MOUSELAST = 0x020E;

			public bool PreFilterMessage(ref Message m)
			{
				if ((m.Msg >= WM_KEYFIRST && m.Msg <= WM_KEYLAST) || (m.Msg >= WM_MOUSEFIRST && m.Msg <= WM_MOUSELAST))
				{
					lastActivity = DateTime.Now;
				}
				return false;
			}
		}
	}
}
