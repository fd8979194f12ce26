/*
 * Names the value types a Maximo parameter can declare.
 */
using System;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
    public enum MaximoParameterType
    {
        String, DateTime, Boolean, Compound
    }
}
