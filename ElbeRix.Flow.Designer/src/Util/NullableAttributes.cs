// Stands in for System.Diagnostics.CodeAnalysis.NotNullWhenAttribute, which .NET Framework 4.8
// does not have (the copies in referenced packages are internal to them).
namespace System.Diagnostics.CodeAnalysis
{
    [AttributeUsage(AttributeTargets.Parameter)]
    internal sealed class NotNullWhenAttribute : Attribute
    {
        public NotNullWhenAttribute(bool returnValue) => ReturnValue = returnValue;

        public bool ReturnValue { get; }
    }
}
