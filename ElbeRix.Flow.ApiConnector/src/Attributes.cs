using System;

namespace ElbeRix.Flow.ApiConnector
{
    /// <summary>A method of an API class that a connector step can call.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ApiMethodAttribute : Attribute
    {
        public ApiMethodAttribute(int order = 0)
        {
            Order = order;
        }

        public int Order { get; }
    }

    /// <summary>A method that waits for an event and starts a workflow (its first parameter is a CancellationToken).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ApiTriggerAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
    public class ParameterDisplayNameAttribute : Attribute
    {
        public ParameterDisplayNameAttribute(string displayName)
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; }
    }

    /// <summary>Whether calling the method changes the outside system (a step without side effects is reversible).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class HasSideEffectsAttribute : Attribute
    {
        public HasSideEffectsAttribute(bool hasSideEffects = true)
        {
            HasSideEffects = hasSideEffects;
        }

        public bool HasSideEffects { get; }
    }

    /// <summary>An error code (and its meaning) the method can fail with.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class CanFailWithAttribute : Attribute
    {
        public CanFailWithAttribute(int errorCode, string description)
        {
            ErrorCode = errorCode;
            Description = description;
        }

        public int ErrorCode { get; }

        public string Description { get; }
    }

    /// <summary>A regular expression a design-time value of the parameter must match.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property)]
    public class ParameterPatternAttribute : Attribute
    {
        public ParameterPatternAttribute(string pattern)
        {
            Pattern = pattern;
        }

        public string Pattern { get; }
    }

    /// <summary>The help topic of a class or method; with appendToParent the topic of the declaring class comes first.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class HelpLinkAttribute : Attribute
    {
        public HelpLinkAttribute(string link, bool appendToParent = false)
        {
            Link = link;
            AppendToParent = appendToParent;
        }

        public string Link { get; }

        public bool AppendToParent { get; }
    }

    /// <summary>The icon (name known to the connector's icon service) of a tree node.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class TreeIconAttribute : Attribute
    {
        public TreeIconAttribute(string iconName)
        {
            IconName = iconName;
        }

        public string IconName { get; }
    }

    /// <summary>The configuration property that receives the user name given at run time.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ApiUsernameAttribute : Attribute
    {
    }

    /// <summary>The configuration property that receives the password given at run time.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ApiPasswordAttribute : Attribute
    {
    }

    /// <summary>The connector configuration value (a property path) a parameter can refer to.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter | AttributeTargets.Field)]
    public class ConfigurationMappingAttribute : Attribute
    {
        public ConfigurationMappingAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    /// <summary>The runtime mode a parameter starts with in the editor.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter | AttributeTargets.Field)]
    public class DefaultRuntimeModeAttribute : Attribute
    {
        public DefaultRuntimeModeAttribute(Engine.Model.Variables.RuntimeMode mode)
        {
            Mode = mode;
        }

        public Engine.Model.Variables.RuntimeMode Mode { get; }
    }
}
