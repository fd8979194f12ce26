/*
 * A titled group of menu items; Items has no default and starts null.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.MenuConfiguration
{
    public class SharedMenuCategory
    {
        public List<SharedMenuItem> Items { get; set; }
        public SharedMultilanguageString Title { get; set; }
    }
}
