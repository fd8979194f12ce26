/*
 * Immutable holder of a publishable object's name, identifier and version identifier, all set once
 * in the constructor.
 */
using System;

namespace ElbeRix.Flow.Designer.Presenter
{
    /// <summary>
    /// Object holding information of publishable objects
    /// </summary>
    public class PublishableObjectInformation
    {
        public PublishableObjectInformation(string name, Guid identifier, Guid version)
        {
            // A null name is stored as an empty string, so Name is never null.
            Name = name ?? String.Empty;
            Identifier = identifier;
            Version = version;
        }

        public string Name { get; }
        public Guid Identifier { get; }
        public Guid Version { get; }
        
    }

}
