/*
 * Turns a fixed hour and minute into a six-field cron string that fires daily at that time, e.g.
 * 22 and 0 give "0 0 22 ? * *"; negative values become 0.
 */
namespace ElbeRix.Flow.Server.IISService
{
    public class DailyTimeConfig
    {
        private readonly int Hour;
        private readonly int Minute;


        public DailyTimeConfig(int Hour, int Minute)
        {
            this.Hour = Hour;
            this.Minute = Minute;
        }
        public string GetCronExpression()
        {            
            int quartzMinute = this.Minute > 0 ? this.Minute : 0;
            int quartzHour   = this.Hour   > 0 ? this.Hour   : 0;
            return $"0 {quartzMinute} {quartzHour} ? * *";
        }
    }
}
