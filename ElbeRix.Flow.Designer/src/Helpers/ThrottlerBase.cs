/*
 * Debounces events. The first event of a burst raises StartThrottle, and ReleaseThrottle fires
 * once the interval passes with no new event. For example, events at 0, 300 and 600 ms with a 1000
 * ms interval release near 1600 ms.
 */
using System;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Helpers;

public abstract class ThrottlerBase
{
    public event Action StartThrottle;
    public event Action ReleaseThrottle;
    private Timer timer;

    private int Interval { get; }
        
    protected ThrottlerBase(int interval)
    {
        Interval = interval;
    }

    protected void EventRaised()
    {
        if (timer == null)
        {
            StartThrottle?.Invoke();
        }
        else
        {
            // A pending timer is discarded, which restarts the quiet interval.
            timer.Stop();
            timer.Dispose();
        }
            
        timer = new Timer();
        timer.Tick += (a, b) =>
        {
            ReleaseThrottle?.Invoke();
            timer.Stop();
            timer = null;
        };
        timer.Interval = Interval;
        timer.Start();
    }
}
