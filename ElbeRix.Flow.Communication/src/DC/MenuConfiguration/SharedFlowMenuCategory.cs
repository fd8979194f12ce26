/*
 * A Guid-identified, titled group of designer menu entries; Items starts as an empty list but may
 * be set to null.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.MenuConfiguration
{
    public class SharedFlowMenuCategory
    {
        public Guid Identifier { get; set; }
        public SharedMultilanguageString Title { get; set; }
        public List<SharedDesignerMenuItem> Items { get; set; } = new List<SharedDesignerMenuItem>();
    }
}
