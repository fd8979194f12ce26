/*
 * Throttles bursts of a control's SizeChanged events, releasing after a quiet interval of 1000 ms
 * by default.
 */
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Helpers;

public class SizeChangeThrottler : ThrottlerBase
{
    public SizeChangeThrottler(Control control, int interval = 1000) : base(interval)
    {
        control.SizeChanged += (s, e) => EventRaised();
    }
}
