/*
 * Contract for nodes that expose an image string. The implementers shown here substitute an empty
 * string for null.
 */
using System;

namespace ElbeRix.Flow.Designer.Model.Nodes
{
    public interface IImageStringNode
    {
        String ImageString { get; }
    }
}
