/*
 * A plain settable pair of an icon name and a background colour index.
 */
using System;

namespace ElbeRix.Flow.Designer.Model
{
    public class PinnedConfigModel
    {
        public String IconStringName { get; set; }

        public Int32 BackgroundColorIndex { get; set; }
    }
}
