using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedLanguage
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
