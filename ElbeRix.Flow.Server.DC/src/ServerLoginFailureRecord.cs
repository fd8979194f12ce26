/*
 * Records one failed login attempt: the login, the requester and the attempt time; the constructor
 * stores the time as given and converts nothing to UTC.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DC
{
    public class ServerLoginFailureRecord
    {
        public ServerLoginFailureRecord()
        {
        }

        public ServerLoginFailureRecord(string login, string requester, DateTime timeOfAttemptUTC)
        {
            Login = login;
            Requester = requester;
            TimeOfAttemptUTC = timeOfAttemptUTC;
        }

        public string Login { get; set; }
        public string Requester { get; set; }
        public DateTime TimeOfAttemptUTC { get; set; }
    }
}
