/*
 * Hands out sequential numbers per application short name by loading its stored counter,
 * incrementing it and saving it back.
 */
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.SharedServices
{
    public static class AppShortNameCounterService
    {
        private static readonly object counterLock = new object();

        public static int GetAppShortNameNextNumber(string appShortName, IFlowServerObjectSource flowServerObjectSource)
        {
            // The static lock serialises the read-increment-save sequence for all callers in this
            // process, so two threads asking for the same name cannot receive the same number.
            lock (counterLock)
            {
                var counter = flowServerObjectSource.GetServerAppShortNameCounterOrNull(appShortName);
                if (counter == null)
                {
                    // A name with no stored counter starts at 1, so successive calls for one name
                    // yield 1, 2, 3 and so on.
                    counter = new ServerAppShortNameCounter(appShortName, 1);
                }
                else
                {
                    counter.LastNumber += 1;
                }

                flowServerObjectSource.SaveServerAppShortNameCounter(counter);

                return counter.LastNumber;
            }
        }
    }
}
