using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Communication.DC.MenuConfiguration
{
    public class SharedMenuCategory
    {
        public List<SharedMenuItem> Items { get; set; }
        public SharedMultilanguageString Title { get; set; }
    }
}
