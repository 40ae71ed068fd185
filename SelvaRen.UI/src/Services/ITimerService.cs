/*
 * Contract for a timer that raises Tick at a settable interval, started and stopped on demand.
 */
using System;

namespace SelvaRen.UI.Services
{
    public interface ITimerService
    {
        event EventHandler Tick;

        void SetInterval(TimeSpan interval);

        void Start();

        void Stop();
    }
}
