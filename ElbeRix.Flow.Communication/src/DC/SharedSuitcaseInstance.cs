/*
 * Records one filled suitcase: fill date, instance and suitcase Guids, an inventory list of Guids
 * and the packed root trinket.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedSuitcaseInstance
    {
        public DateTime FillDate { get; set; }
        public Guid InstanceIdentifier { get; set; }
        public List<Guid> Inventory { get; set; }
        public PackedContent RootTrinket { get; set; }
        public Guid SuitcaseIdentifier { get; set; }
    }
}
