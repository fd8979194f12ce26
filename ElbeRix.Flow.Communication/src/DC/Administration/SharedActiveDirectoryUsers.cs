/*
 * A directory user known only by its Flow login; the empty constructor leaves FlowLogin null.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedActiveDirectoryUsers
    {
        public string FlowLogin { get; set; }
        public SharedActiveDirectoryUsers()
        {
        }

        public SharedActiveDirectoryUsers(string flowLogin)
        {
            FlowLogin = flowLogin;
        }
    }
}
