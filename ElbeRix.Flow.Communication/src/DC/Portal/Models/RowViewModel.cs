using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
    /// <summary>Describes a server object; further values live in ApplicationMetaData under fixed keys.</summary>
    /// <summary>One row of a portal result grid: values by column key.</summary>
    public class RowViewModel : Dictionary<string, object>
    {
    }
}
