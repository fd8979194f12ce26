using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.Interfaces
{
    /// <summary>Marks a server API implementation reached through the HTTP handlers.</summary>
    public interface IFlowServerGateway
    {
    }
}
