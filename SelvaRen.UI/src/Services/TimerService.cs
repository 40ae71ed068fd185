/*
 * Wraps a DispatcherTimer, whose ticks run on the dispatcher of the thread that created the
 * service, and re-raises each tick through Tick with the timer as sender.
 */
using System;
using System.Windows.Threading;

namespace SelvaRen.UI.Services
{
	public class TimerService : ITimerService
	{
		private readonly DispatcherTimer _timer;

		public TimerService()
		{
			_timer = new DispatcherTimer();
			_timer.Tick += (s, e) => Tick?.Invoke(s, e);
		}

		public event EventHandler Tick;

		public void SetInterval(TimeSpan interval) => _timer.Interval = interval;

		public void Start() => _timer.Start();

		public void Stop() => _timer.Stop();
	}
}
