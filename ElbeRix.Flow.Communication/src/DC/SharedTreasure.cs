/*
 * Identifies a treasure by Guid; the empty constructor leaves Identifier as Guid.Empty.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedTreasure
    {
        public SharedTreasure()
        {
        }

        public SharedTreasure(Guid identifier)
        {
            Identifier = identifier;
        }

        public Guid Identifier { get; set; }
    }
}
