using System;

// The data the Studio's parts publish to each other through PublishSubscribe.Extension.
namespace ElbeRix.Flow.Designer.Util.PublishSubscribeData
{
    /// <summary>A canvas tab for a version could not be created.</summary>
    public class PubSubCanvasTabCreationFailed
    {
        public PubSubCanvasTabCreationFailed(Guid versionIdentifier) => VersionIdentifier = versionIdentifier;

        public Guid VersionIdentifier { get; }
    }

    /// <summary>The server objects under a folder were reloaded.</summary>
    public class PubSubServerObjectsReloaded
    {
        public PubSubServerObjectsReloaded(Guid identifier) => Identifier = identifier;

        public Guid Identifier { get; }
    }

    /// <summary>The admin content search is to be cleared.</summary>
    public class PubSubCleanAdminContentSearch
    {
    }
}

namespace ElbeRix.Flow.Designer.Util.PublishSubscribeData.ServerContentNode
{
    /// <summary>A server content node was deleted; open documents of deleted objects close.</summary>
    public class PubSubServerContentNodeDeleted
    {
    }
}

namespace ElbeRix.Flow.Designer.Util.PublishSubscribeData.TestBenchBreakpoint
{
    /// <summary>A test bench session started on the canvas with this key.</summary>
    public class PubSubTestBenchSessionStarted
    {
        public PubSubTestBenchSessionStarted(Guid flowCanvasKey) => FlowCanvasKey = flowCanvasKey;

        public Guid FlowCanvasKey { get; }
    }

    /// <summary>The test bench session ended.</summary>
    public class PubSubTestBenchSessionEnded
    {
    }

    /// <summary>The debugging moved on to the canvas with this key.</summary>
    public class PubSubTestBenchSwitchDebugToAnotherCanvas
    {
        public PubSubTestBenchSwitchDebugToAnotherCanvas(Guid flowCanvasKey) => FlowCanvasKey = flowCanvasKey;

        public Guid FlowCanvasKey { get; }
    }

    /// <summary>The debugging entered a step on the canvas with this key.</summary>
    public class PubSubTestBenchStepEntered
    {
        public PubSubTestBenchStepEntered(Guid flowCanvasKey, bool isUserStep)
        {
            FlowCanvasKey = flowCanvasKey;
            IsUserStep = isUserStep;
        }

        public Guid FlowCanvasKey { get; }

        public bool IsUserStep { get; }
    }

    /// <summary>"Next" was pressed on the canvas with this key.</summary>
    public class PubSubTestBenchNextInvoked
    {
        public PubSubTestBenchNextInvoked(Guid flowCanvasKey) => FlowCanvasKey = flowCanvasKey;

        public Guid FlowCanvasKey { get; }
    }

    /// <summary>"Forward" was pressed on the canvas with this key.</summary>
    public class PubSubTestBenchForwardInvoked
    {
        public PubSubTestBenchForwardInvoked(Guid flowCanvasKey) => FlowCanvasKey = flowCanvasKey;

        public Guid FlowCanvasKey { get; }
    }
}
