/*
 * Throttles bursts of a control's TextChanged events, releasing after a quiet interval of 1000 ms
 * by default.
 */
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Helpers;

public class TextChangeThrottler : ThrottlerBase
{
    public TextChangeThrottler(Control control, int interval = 1000) : base(interval)
    {
        control.TextChanged += (s, e) => EventRaised();
    }
}
