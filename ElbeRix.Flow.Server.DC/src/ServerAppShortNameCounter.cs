/*
 * Pairs an application short name with the last number recorded for it; the parameterless
 * constructor leaves the name null and the number zero.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DC
{
    public class ServerAppShortNameCounter
    {
        public ServerAppShortNameCounter()
        {
        }

        public ServerAppShortNameCounter(string appShortName, int lastNumber)
        {
            AppShortName = appShortName;
            LastNumber = lastNumber;
        }

        public string AppShortName { get; set; }
        public int LastNumber { get; set; }
    }
}
