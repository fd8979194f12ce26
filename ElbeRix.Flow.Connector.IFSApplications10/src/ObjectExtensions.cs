namespace ElbeRix.Flow.Connector.IFSApplications10
{
    internal static class ObjectExtensions
    {
        /// <summary>The value as T (a typed cast that can end a fluent expression).</summary>
        public static T Cast<T>(this object value) => (T)value;
    }
}
