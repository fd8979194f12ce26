/*
 * Builds a six-field cron string for the given time with the day-of-week field fixed to 2, e.g. 3
 * and 15 give "0 15 3 ? * 2"; negative values become 0.
 */
namespace ElbeRix.Flow.Server.IISService
{
    public class MonthlyTimeConfig
    {
        private readonly int _hour;
        private readonly int _minute;

        public MonthlyTimeConfig(int hour, int minute)
        {
            _hour = hour;
            _minute = minute;
        }

        public string GetCronExpression()
        {
            var minute = _minute > 0 ? _minute : 0;
            var hour = _hour > 0 ? _hour : 0;
            return $"0 {minute} {hour} ? * 2";
        }
    }
}
