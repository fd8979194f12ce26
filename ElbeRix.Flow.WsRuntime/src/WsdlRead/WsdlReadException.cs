using System;

namespace ElbeRix.Flow.WsRuntime.WsdlRead
{
    /// <summary>A WSDL part the reader cannot map to a WsElement.</summary>
    public class WsdlReadException : Exception
    {
        public WsdlReadException(string message) : base(message)
        {
        }
    }

    /// <summary>One column a service response offers, with its .NET type (null or Enum columns become strings).</summary>
    public class ServiceResponseColumn
    {
        public string Name { get; set; }
        public Type Type { get; set; }
    }
}
