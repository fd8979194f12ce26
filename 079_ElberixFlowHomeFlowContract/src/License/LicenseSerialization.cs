using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Elberix.FlowHome.Flow.Contract.License
{
    public static class LicenseSerialization
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
    }
}
