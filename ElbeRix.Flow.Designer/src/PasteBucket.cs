/*
 * Serializable holders for clipboard data: one carries XML text, the other a list item and an
 * accompanying object.
 */
using System;

namespace ElbeRix.Flow.Designer
{
    [Serializable]
    public class PasteBucket
    {
        public string XmlData { get; set; }
    }

    [Serializable]
    public class PasteListItemBucket
    {
        public object ListItem { get; set; }
        public object SupplementItem { get; set; }
    }
}
