using System;
using System.ComponentModel;

namespace ElbeRix.Flow.Client.Runtime.TypeConverters
{
    public static class FlowClientRuntimeContextTypeConverters
    {
        /// <summary>The converters a runtime context packs values with: those of the client context.</summary>
        public static Func<Type, TypeConverter> DefaultResolver => ElbeRix.Flow.Client.TypeConverters.FlowClientContextTypeConverters.DefaultResolver;
    }
}
