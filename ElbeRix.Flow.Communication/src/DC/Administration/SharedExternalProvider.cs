/*
 * Names an external provider with its authorization address and the list of scopes it offers.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedExternalProvider
    {
        public List<SharedScope> Scopes { get; set; }
        public string Name { get; set; }
        public string AuthorizationURL { get; set; }
    }
}
