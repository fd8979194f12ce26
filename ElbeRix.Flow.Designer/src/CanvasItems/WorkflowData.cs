/*
 * Describes the XML-serializable form of a stored workflow. A Container holds a WorkflowHeader of
 * workflow-wide settings, a flat list of Base elements (steps, captions, arrows and notes), and
 * the data of the swimlanes and phases. Elements point to each other by number, not by reference:
 * a label through ParentItemId, a connector through SourceId and TargetId, while an item lists its
 * connector ids as strings. Fields the serializer does not write sit next to the stored lists and
 * hold the matching live canvas objects, and DeserializedContainer bundles a container with the
 * lanes, phases and items built from it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.Canvas.Swimlanes.Phases;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Designer.Data.Elements;
using ElbeRix.Flow.Designer.WorkflowConfiguration;

namespace ElbeRix.Flow.Designer.Data
{
    /// <summary>The workflow-wide settings stored with a workflow.</summary>
    public class WorkflowHeader
    {
        public string Id { get; set; }
        public Guid VersionId { get; set; }
        public List<string> LanguageCodes { get; set; }
        /// <summary>
        /// The header's properties and lists start non-null for a header built in code;
        /// LanguageCodes and the variable collections have no initializer and stay null until
        /// something sets them.
        /// </summary>
        public WorkflowProperties Properties { get; set; } = new WorkflowProperties();
        public List<PublicVariableDefinition> PublicVariables { get; set; } = new List<PublicVariableDefinition>();
        public List<string> OutputVariableNames { get; set; } = new List<string>();
        public SerializableWorkflowVariableCollection OutputVariableCollection { get; set; }
        public SerializableWorkflowVariableCollection StartParameters { get; set; }
        public SerializableWorkflowVariableCollection PredefinedStartParameters { get; set; }
        public bool UseSQLiteTables { get; set; }
        public SharedPredefinedWorkflowInput PredefinedWorkflowInput { get; set; }
        public SharedWorkflowOutputType WorkflowOutputType { get; set; }
    }

    /// <summary>
    /// The stored form of a workflow (see <see cref="ModelSerializer"/>). Items and swimlanes read from a
    /// container stay attached to it, so edits to them are written by <see cref="ModelSerializer.SerializeContainer"/>.
    /// </summary>
    public class Container
    {
        public WorkflowHeader Header { get; set; }
        /// <summary>
        /// Typed as the abstract Base; the XmlInclude attributes on Base tell XmlSerializer which
        /// derived element types may appear in this list.
        /// </summary>
        public List<Base> Elements { get; set; } = new List<Base>();
        public List<SwimlaneData> Swimlanes { get; set; } = new List<SwimlaneData>();
        public List<SwimlanePhaseData> SwimlanePhases { get; set; } = new List<SwimlanePhaseData>();

        /// <summary>
        /// Not part of the XML: they hold the canvas objects that go with the stored lists, and in
        /// a container just read from XML they are null.
        /// </summary>
        [XmlIgnore] internal List<CanvasItem> ItemObjects;
        [XmlIgnore] internal List<Swimlane> SwimlaneObjects;
        [XmlIgnore] internal List<SwimlanePhase> PhaseObjects;
    }

    /// <summary>A container read from the server with its items, lanes and phases.</summary>
    public class DeserializedContainer
    {
        /// <summary>
        /// Keeps the given list references without copying, so later changes to the caller's lists
        /// show through this object.
        /// </summary>
        public DeserializedContainer(Container container, List<Swimlane> swimlanes, List<SwimlanePhase> swimlanePhases, List<CanvasItem> items)
        {
            Container = container;
            Swimlanes = swimlanes;
            SwimlanePhases = swimlanePhases;
            Items = items;
        }
        public Container Container { get; }
        public List<Swimlane> Swimlanes { get; }
        public List<SwimlanePhase> SwimlanePhases { get; }
        public List<CanvasItem> Items { get; }
    }
}

namespace ElbeRix.Flow.Designer.Data.Elements
{
    public class XmlPoint
    {
        public float X { get; set; }
        public float Y { get; set; }
    }

    public class XmlSize
    {
        public float Width { get; set; }
        public float Height { get; set; }
    }

    /// <summary>One element of a stored workflow.</summary>
    [XmlInclude(typeof(Item))]
    [XmlInclude(typeof(Label))]
    [XmlInclude(typeof(Connector))]
    [XmlInclude(typeof(Annotation))]
    public abstract class Base
    {
        /// <summary>
        /// The number other elements use to point at this one: Label.ParentItemId,
        /// Connector.SourceId and Connector.TargetId compare against it.
        /// </summary>
        public int Id { get; set; }
    }

    /// <summary>A step; <see cref="Tag"/> is its step configuration.</summary>
    public class Item : Base
    {
        /// <summary>
        /// Declared as object so that any step configuration type can be stored here.
        /// </summary>
        public object Tag { get; set; }
        /// <summary>
        /// Held as strings even though Base.Id, which connectors carry, is an int.
        /// </summary>
        public List<string> IncomingConnectorIds { get; set; } = new List<string>();
        public List<string> OutgoingConnectorIds { get; set; } = new List<string>();
        public ItemType Type { get; set; }
        public XmlPoint Location { get; set; }
        public XmlSize Size { get; set; }
        /// <summary>
        /// Nullable, so an item may have no stored colour at all.
        /// </summary>
        public ImageItem.ImageItemColor? ItemColor { get; set; }
        public Guid Key { get; set; }
        /// <summary>The elements of an embedded sub-process (its configuration does not carry them).</summary>
        public List<Base> SubElements { get; set; }
        /// <summary>
        /// XmlSerializer calls this by naming convention: SubElements is written only when it holds
        /// at least one element. A null list and an empty list therefore both leave nothing in the
        /// XML, and both read back as null because the property has no initializer.
        /// </summary>
        public bool ShouldSerializeSubElements() => SubElements != null && SubElements.Count > 0;
    }

    /// <summary>The caption of a step.</summary>
    public class Label : Base
    {
        public int ParentItemId { get; set; }
        public string Text { get; set; }
        public XmlPoint Location { get; set; }
        public XmlSize Size { get; set; }
    }

    /// <summary>An arrow from the item <see cref="SourceId"/> to the item <see cref="TargetId"/>.</summary>
    public class Connector : Base
    {
        public object Tag { get; set; }
        public ArrowType Type { get; set; }
        /// <summary>
        /// Both ends are Base.Id values of items in the same element list.
        /// </summary>
        public int SourceId { get; set; }
        public int TargetId { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// Starts empty, so an arrow with no stored points serializes an empty list rather than
        /// null.
        /// </summary>
        public List<XmlPoint> Points { get; set; } = new List<XmlPoint>();
        public SwimlaneSwitchConfiguration SwimlaneSwitch { get; set; }
        public bool StartsTransaction { get; set; }
        public bool EndsTransaction { get; set; }
    }

    /// <summary>A free note.</summary>
    public class Annotation : Base
    {
        public string Text { get; set; }
        public XmlPoint Location { get; set; }
        public XmlSize Size { get; set; }
    }

    public class SwimlaneData
    {
        public Guid Identifier { get; set; }
        public string Name { get; set; }
        public List<string> Roles { get; set; }
        /// <summary>
        /// A lane is placed by its vertical extent (Top and Height), while a phase below is placed
        /// by its horizontal extent (Left and Width).
        /// </summary>
        public float Top { get; set; }
        public float Height { get; set; }
        public int BackColor { get; set; }
        public SwimlaneMode SwimlaneMode { get; set; }
        public bool RunSeedsOffline { get; set; }
    }

    public class SwimlanePhaseData
    {
        public Guid Identifier { get; set; }
        public string Name { get; set; }
        public float Left { get; set; }
        public float Width { get; set; }
    }
}
