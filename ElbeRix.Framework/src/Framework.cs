using System;
using System.Reflection;

namespace ElbeRix.Framework
{
    /// <summary>
    /// Thrown where the code reached a state its programmer ruled out.
    /// </summary>
    [Serializable]
    public class ProgrammerSanityException : Exception
    {
        public ProgrammerSanityException(string message) : base(message)
        {
        }

        public ProgrammerSanityException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// A value of a type that a conversion has no mapping for.
        /// </summary>
        public static ProgrammerSanityException MissingMapping(string typeName) => new ProgrammerSanityException("No mapping for " + typeName);
    }

    /// <summary>
    /// The name shown to users for a class, property or field.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class FriendlyNameAttribute : Attribute
    {
        public FriendlyNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// The friendly name of the member, or null when it has none.
        /// </summary>
        public static string GetOrNull(MemberInfo member) => member.GetCustomAttribute<FriendlyNameAttribute>(true)?.Name;
    }

    /// <summary>
    /// The tool tip shown for a property; it is its description, so property grids show it as such.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class ToolTipTextAttribute : System.ComponentModel.DescriptionAttribute
    {
        public ToolTipTextAttribute(string text) : base(text)
        {
        }
    }

    /// <summary>
    /// The four parts of an assembly version.
    /// </summary>
    public class NcAssemblyVersion
    {
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Build { get; set; }
        public int Revision { get; set; }

        public string VersionInfo => $"{Major}.{Minor}.{Build}.{Revision}";

        public override string ToString() => VersionInfo;
    }
}
