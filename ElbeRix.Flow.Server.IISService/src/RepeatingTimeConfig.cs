/*
 * Turns hour, minute and second repeat intervals into a six-field Quartz cron string; zero or
 * negative values count as unset.
 */
namespace ElbeRix.Flow.Server.IISService
{
    public class RepeatingTimeConfig
    {
        private readonly int Hour;
        private readonly int Minute;
        private readonly int Seconds;


        public RepeatingTimeConfig(int Hour, int Minute, int Seconds)
        {
            this.Hour = Hour;
            this.Minute = Minute;
            this.Seconds = Seconds;
        }
        public string GetCronExpression()
        {
            string quartzSeconds = this.Seconds > 0 ? "*/" + this.Seconds.ToString() : (this.Minute > 0 || this.Hour > 0 ? "0" : "*");
            string quartzMinute = this.Minute > 0 ? "*/" + this.Minute.ToString() : (this.Hour > 0 ? "0" : "*");
            string quartzHour = this.Hour > 0 ? "*/" + this.Hour.ToString() : "*";
            return quartzSeconds + " " + quartzMinute + " " + quartzHour + " ? * *";
        }
    }
}
