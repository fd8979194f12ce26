/*
 * Converts between the designer's canvas objects and the XML Container form of a workflow, in both
 * directions. Reading parses the XML with one lazily built XmlSerializer that knows every Tag type
 * it can handle. It then turns the elements into canvas items in two passes: first it creates
 * them, then it links arrows and captions by element number. The resulting items, lanes and phases
 * are cached on the container. Writing numbers every item uniquely, turns items, lanes and phases
 * back into elements, and leaves out captions and arrows whose items are not written.
 * SerializeContainer first rebuilds a container from its cached objects, so edits made to read
 * items are what gets written.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Canvas.CanvasProviders;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.Canvas.Swimlanes.Phases;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Controls.WorkflowModel;
using ElbeRix.Flow.Designer.Data;
using ElbeRix.Flow.Designer.Data.Elements;
using StoredConnector = ElbeRix.Flow.Designer.Data.Elements.Connector;
using ElbeRix.Flow.Designer.Rules;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.StepConfiguration.User;

namespace ElbeRix.Flow.Designer
{
    /// <summary>
    /// The XML format of a workflow: a <see cref="Container"/> written by XmlSerializer, holding the
    /// header, the elements (steps with their configurations as Tag, captions, arrows, notes), the
    /// swimlanes and the phases.
    /// </summary>
    public static class ModelSerializer
    {
        /// <summary>
        /// Built on first use and then shared by every read and write in the process.
        /// </summary>
        private static XmlSerializer _serializer;

        /// <summary>
        /// The first access pays for scanning the assemblies and testing every Tag type; later
        /// accesses reuse the cached serializer.
        /// </summary>
        private static XmlSerializer Serializer => _serializer ?? (_serializer = CreateSerializer());

        private static XmlSerializer CreateSerializer()
        {
            // Materialised once because the list is enumerated again in the fallback loop, and
            // each enumeration would repeat the reflection and the CanSerialize trials.
            var tagTypes = TagTypes().ToList();
            try
            {
                // The extra types let XmlSerializer write and read object-typed Tag values as
                // their concrete types.
                return new XmlSerializer(typeof(Container), tagTypes.ToArray());
            }
            catch (InvalidOperationException)
            {
                // Two tag types clash (same XML type name): keep those that fit together.
                var fitting = new List<Type>();
                // Greedy selection in list order: each candidate is kept only if
                // XmlSerializer.FromTypes accepts it together with Container and the types kept so
                // far. For example, if A and B clash and A comes first, A is kept and B is
                // dropped.
                foreach (var type in tagTypes)
                {
                    try
                    {
                        XmlSerializer.FromTypes(new[] { typeof(Container) }.Concat(fitting).Concat(new[] { type }).ToArray());
                        fitting.Add(type);
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
                // The result knows only the fitting types, so a Tag of a dropped type is not among
                // the serializer's known types.
                return new XmlSerializer(typeof(Container), fitting.ToArray());
            }
        }

        /// <summary>Every type an item or arrow Tag can hold: the step configurations and the arrow configurations.</summary>
        private static IEnumerable<Type> TagTypes()
        {
            // Tag types that are not step configurations: rule collections, user step exits and
            // lane switches on arrows.
            var fixedTypes = new[] { typeof(FlowRuleCollection), typeof(UserStepExitConfiguration), typeof(SwimlaneSwitchConfiguration) };
            // Only public, concrete, non-generic types with a parameterless constructor qualify,
            // since XmlSerializer must be able to create instances when reading.
            var stepTypes = typeof(IStepConfiguration).Assembly.GetTypes()
                .Where(t => typeof(IStepConfiguration).IsAssignableFrom(t) && t.IsPublic && !t.IsAbstract && !t.IsGenericTypeDefinition && t.GetConstructor(Type.EmptyTypes) != null);
            // A type XmlSerializer can not handle is left out rather than breaking every workflow.
            // A user step's instructions (InstructionBase[]) are written with their own types.
            var instructionTypes = typeof(InstructionBase).Assembly.GetTypes()
                .Where(t => typeof(InstructionBase).IsAssignableFrom(t) && t.IsPublic && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null);
            // Distinct removes a type found by more than one query, and every survivor must also
            // pass CanSerialize on its own.
            return fixedTypes.Concat(stepTypes).Concat(instructionTypes).Distinct().Where(CanSerialize);
        }

        private static bool CanSerialize(Type type)
        {
            try
            {
                // FromTypes throws InvalidOperationException when it cannot build a mapping for
                // the type, and that exception is the signal used here.
                XmlSerializer.FromTypes(new[] { type });
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        #region Reading

        public static Container DeserializeContainer(string data)
        {
            // Malformed XML or content that does not match Container makes this throw, because no
            // error is caught here, unlike in IsSerializedItemList.
            using (var reader = XmlReader.Create(new StringReader(data)))
            {
                return (Container)Serializer.Deserialize(reader);
            }
        }

        public static bool IsSerializedItemList(string data)
        {
            // Empty or whitespace input is rejected without building a reader.
            if (string.IsNullOrWhiteSpace(data))
            {
                return false;
            }
            try
            {
                using (var reader = XmlReader.Create(new StringReader(data)))
                {
                    // CanDeserialize only checks whether the root element is one the serializer
                    // reads as a Container, so a later full read can still fail.
                    return Serializer.CanDeserialize(reader);
                }
            }
            catch (XmlException)
            {
                // Input that is not XML at all, such as plain clipboard text, yields false instead
                // of an exception.
                return false;
            }
        }

        public static WorkflowHeader GetHeaderFromContainer(Container container) => container.Header;

        /// <summary>The container's items; the same objects on every call, with Tags shared with the container.</summary>
        public static IEnumerable<CanvasItem> DeserializeItems(Container container)
        {
            // Returning the cached list means callers and SerializeContainer see the same item
            // objects, including any edits made to them.
            if (container.ItemObjects != null)
            {
                return container.ItemObjects;
            }
            var items = ReadElements(container.Elements);
            // Until the items are put on a canvas they see each other through an off-screen provider.
            var provider = new OffscreenCanvasProvider(DeserializeSwimlanes(container), items, null);
            items.ForEach(i => i.SetCanvasProvider(provider));
            // The cache is also what makes SerializeContainer write these items instead of the raw
            // elements.
            container.ItemObjects = items;
            return items;
        }

        /// <summary>Creates the items in element order, then links arrows and captions to their items.</summary>
        private static List<CanvasItem> ReadElements(List<Base> elements)
        {
            // Maps each stored element number to its created item. If two elements share a number,
            // both are added to the list, but links resolve to the later one because it overwrites
            // the map entry.
            var byId = new Dictionary<int, CanvasItem>();
            var items = new List<CanvasItem>();
            foreach (var element in elements)
            {
                CanvasItem created;
                switch (element)
                {
                    case Item stored:
                        var item = CreateItem(stored.Type);
                        // A missing key is replaced by a fresh Guid, so every read step gets an
                        // identifier.
                        item.Key = stored.Key == Guid.Empty ? Guid.NewGuid() : stored.Key;
                        // The Tag object is shared with the stored element, not copied, so changes
                        // to the configuration show through both.
                        item.Tag = stored.Tag;
                        // An element written without a colour becomes None, which matches how the
                        // writer stores None as no value.
                        item.ItemColor = stored.ItemColor ?? ImageItem.ImageItemColor.None;
                        SetBounds(item, stored.Location, stored.Size);
                        // Nested elements are read only when the subworkflow has a configuration
                        // to hold them; otherwise they are dropped. The nested items get their own
                        // provider, which has no lanes.
                        if (item is SubworkflowItem subworkflow && subworkflow.Configuration != null && stored.SubElements != null)
                        {
                            var nested = ReadElements(stored.SubElements);
                            var nestedProvider = new OffscreenCanvasProvider(new List<Swimlane>(), nested, null);
                            nested.ForEach(i => i.SetCanvasProvider(nestedProvider));
                            subworkflow.Configuration.Items = nested;
                        }
                        created = item;
                        break;
                    case Annotation stored:
                        var annotation = new AnnotationItem { Text = stored.Text };
                        SetBounds(annotation, stored.Location, stored.Size);
                        created = annotation;
                        break;
                    case Label stored:
                        var label = new TextLabelItem { Text = stored.Text };
                        SetBounds(label, stored.Location, stored.Size);
                        created = label;
                        break;
                    case StoredConnector stored:
                        ArrowItem arrow;
                        // Any arrow type other than Data, Association and BezierSequence,
                        // including plain sequence, becomes a SequenceArrow.
                        switch (stored.Type)
                        {
                            case ArrowType.Data: arrow = new DataArrow(); break;
                            case ArrowType.Association: arrow = new AssociationArrow(); break;
                            case ArrowType.BezierSequence: arrow = new BezierSequenceArrow(); break;
                            default: arrow = new SequenceArrow(); break;
                        }
                        arrow.Tag = stored.Tag;
                        arrow.Text = stored.Text;
                        arrow.Points = stored.Points.Select(p => new PointF(p.X, p.Y)).ToList();
                        if (arrow is SequenceArrow sequence)
                        {
                            sequence.StartsTransaction = stored.StartsTransaction;
                            sequence.EndsTransaction = stored.EndsTransaction;
                            sequence.SwimlaneSwitchConfigOrNull = stored.SwimlaneSwitch;
                        }
                        created = arrow;
                        break;
                    // Unknown element kinds are skipped entirely, so they get no number entry and
                    // nothing can link to them.
                    default:
                        continue;
                }
                // Identity carries the stored number, which CreateElements reuses when writing, so
                // numbers survive a read and write cycle.
                created.Identity = element.Id.ToString();
                byId[element.Id] = created;
                items.Add(created);
            }
            // A second pass is needed because a caption or arrow can refer to an element that
            // appears later in the list.
            foreach (var element in elements)
            {
                switch (element)
                {
                    case Label stored when byId[stored.Id] is TextLabelItem label:
                        // A parent number with no matching element, such as the writer's 0 for no
                        // parent, or a parent that is not a bounded item, leaves the caption
                        // without a parent.
                        label.ParentItem = byId.TryGetValue(stored.ParentItemId, out var parent) ? parent as BoundedItem : null;
                        break;
                    case StoredConnector stored when byId[stored.Id] is ArrowItem arrow:
                        // SinkItem holds the arrow's source end, which is stored as SourceId; an
                        // unknown number or a non-connectable item leaves that end null.
                        arrow.SinkItem = byId.TryGetValue(stored.SourceId, out var source) ? source as ConnectableItem : null;
                        arrow.TargetItem = byId.TryGetValue(stored.TargetId, out var target) ? target as ConnectableItem : null;
                        break;
                }
            }
            return items;
        }

        /// <summary>The items of serialized data (a pasted or dropped item list).</summary>
        public static IEnumerable<CanvasItem> DeserializeItems(string data) => DeserializeItems(DeserializeContainer(data));

        public static List<Swimlane> DeserializeSwimlanes(Container container)
        {
            // Built once and cached on the container. Color.FromArgb restores the integer that the
            // writer produced with ToArgb, and a missing lane list gives no lanes.
            return container.SwimlaneObjects ?? (container.SwimlaneObjects = (container.Swimlanes ?? new List<SwimlaneData>()).Select(s => new Swimlane
            {
                Identifier = s.Identifier,
                Name = s.Name,
                Roles = s.Roles,
                Top = s.Top,
                Height = s.Height,
                BackColor = Color.FromArgb(s.BackColor),
                SwimlaneMode = s.SwimlaneMode,
                RunSeedsOffline = s.RunSeedsOffline
            }).ToList());
        }

        public static List<SwimlanePhase> DeserializeSwimLanePhases(Container container)
        {
            // Cached like the lanes; a missing phase list gives an empty list.
            return container.PhaseObjects ?? (container.PhaseObjects = (container.SwimlanePhases ?? new List<SwimlanePhaseData>()).Select(p => new SwimlanePhase
            {
                Identifier = p.Identifier,
                Name = p.Name,
                Left = p.Left,
                Width = p.Width
            }).ToList());
        }

        /// <summary>
        /// Maps stored type names to item classes; EndItem is created as TerminateTaskItem. An
        /// unknown type throws, which stops the whole read.
        /// </summary>
        private static ImageItem CreateItem(ItemType type)
        {
            switch (type)
            {
                case ItemType.AssertTaskItem: return new AssertTaskItem();
                case ItemType.DecisionTaskItem: return new DecisionTaskItem();
                case ItemType.AssignmentItem: return new AssignmentItem();
                case ItemType.InitialStepItem: return new InitialStepItem();
                case ItemType.MachineTaskItem: return new MachineTaskItem();
                case ItemType.EventItem: return new EventItem();
                case ItemType.UserTaskItem: return new UserTaskItem();
                case ItemType.LogPointItem: return new LogPointItem();
                case ItemType.TableItem: return new TableItem();
                case ItemType.TagItem: return new TagItem();
                case ItemType.EndItem: return new TerminateTaskItem();
                case ItemType.ScriptTaskItem: return new ScriptTaskItem();
                case ItemType.SubworkflowItem: return new SubworkflowItem();
                case ItemType.CheckpointItem: return new CheckpointItem();
                case ItemType.JoinTaskItem: return new JoinTaskItem();
                case ItemType.IncludedWorkflowItem: return new IncludedWorkflowItem();
                case ItemType.SuitcaseItem: return new SuitcaseItem();
                case ItemType.SplitTaskItem: return new SplitTaskItem();
                case ItemType.LinkedworkflowItem: return new LinkedworkflowItem();
                default: throw new InvalidOperationException("Unsupported item type " + type + ".");
            }
        }

        /// <summary>
        /// A missing size or location leaves the item's defaults, for example the 48 by 48 size
        /// that image items start with.
        /// </summary>
        private static void SetBounds(BoundedItem item, XmlPoint location, XmlSize size)
        {
            if (size != null)
            {
                item.Size = new SizeF(size.Width, size.Height);
            }
            if (location != null)
            {
                item.Location = new PointF(location.X, location.Y);
            }
        }

        #endregion

        #region Writing

        /// <summary>Writes the container; items and lanes read from it are written as they are now.</summary>
        public static string SerializeContainer(Container container)
        {
            // If anything was read into objects, the container is rebuilt from their current
            // state. Any object list that was never read is produced from the raw data first. For
            // example, after a read and a step move, the new position is written.
            if (container.ItemObjects != null || container.SwimlaneObjects != null || container.PhaseObjects != null)
            {
                // Reading the items also builds the lane cache through their provider, so the lane
                // argument then reuses those lanes.
                container = CreateContainer(container.ItemObjects ?? DeserializeItems(container), container.Header,
                    container.SwimlaneObjects ?? DeserializeSwimlanes(container), container.PhaseObjects ?? DeserializeSwimLanePhases(container));
            }
            var builder = new StringBuilder();
            using (var writer = new StringWriter(builder))
            {
                // A StringWriter makes XmlSerializer declare utf-16 as the encoding in the XML
                // declaration.
                Serializer.Serialize(writer, container);
            }
            return builder.ToString();
        }

        public static string SerializeCore(IEnumerable<CanvasItem> items, WorkflowHeader header, IEnumerable<Swimlane> swimlanes, IEnumerable<SwimlanePhase> phases)
        {
            return SerializeContainer(CreateContainer(items, header, swimlanes, phases));
        }

        /// <summary>Writes loose items (clipboard, toolbox) as a container without header.</summary>
        public static string SerializeItems(params CanvasItem[] items) => SerializeItems((IEnumerable<CanvasItem>)items);

        /// <summary>
        /// Loose items are written with a null header and with no lanes and no phases.
        /// </summary>
        public static string SerializeItems(IEnumerable<CanvasItem> items) => SerializeCore(items, null, Enumerable.Empty<Swimlane>(), Enumerable.Empty<SwimlanePhase>());

        public static Container GetContainer(WorkflowModelControl editor)
        {
            // A canvas without a lane or phase container is written with no lanes or phases.
            return CreateContainer(editor.ObjectCanvas.Items, GetHeaderFromEditor(editor), editor.ObjectCanvas.SwimlaneContainer?.Swimlanes ?? Enumerable.Empty<Swimlane>(),
                editor.ObjectCanvas.SwimlanePhaseContainer?.SwimlanesPhases ?? Enumerable.Empty<SwimlanePhase>());
        }

        public static string SerializeCanvas(WorkflowModelControl editor) => SerializeContainer(GetContainer(editor));

        public static WorkflowHeader GetHeaderFromEditor(this WorkflowModelControl editor)
        {
            // When the editor has a header, that same object is updated in place and returned.
            var header = editor.WorkflowHeader ?? new WorkflowHeader();
            if (editor.Languages != null)
            {
                // Language codes are replaced only when the editor has a language list; otherwise
                // the header keeps its own codes.
                header.LanguageCodes = editor.Languages.Select(l => l.Code).ToList();
            }
            // The workflow's start parameters are the ones its start step takes; its outputs are the chosen output variables.
            header.StartParameters = editor.ObjectCanvas.Items.OfType<InitialStepItem>().FirstOrDefault()?.Configuration?.StartParameters
                ?? header.StartParameters ?? new SerializableWorkflowVariableCollection();
            // An output variable collection is built from OutputVariableNames only when the header
            // has none yet.
            header.OutputVariableCollection ??= new SerializableWorkflowVariableCollection(new Engine.Model.Variables.WorkflowVariableCollection(header.OutputVariableNames));
            return header;
        }

        /// <summary>What the server must have before this version can run; the canvas itself asks for nothing.</summary>
        public static SharedFlowServerVersionPrerequisites GatherFirstLevelPrerequisites(WorkflowModelControl editor) => SharedFlowServerVersionPrerequisites.Empty();

        /// <summary>The content of a new workflow: the header and a start step.</summary>
        public static string InitialWorkflowContent(SharedWorkflowOutputType workflowOutputType, SharedPredefinedWorkflowInput workflowInput, WorkflowProperties properties)
        {
            // Fresh Guids give the new workflow its own Id and its own first VersionId.
            var header = new WorkflowHeader
            {
                Id = Guid.NewGuid().ToString(),
                VersionId = Guid.NewGuid(),
                // The editor fills in the environment's languages when it saves.
                LanguageCodes = new List<string>(),
                Properties = properties,
                WorkflowOutputType = workflowOutputType,
                PredefinedWorkflowInput = workflowInput
            };
            // The start step is centred at (100, 200) and has an empty configuration; it gets its
            // number when the content is written.
            var start = new InitialStepItem { Size = new SizeF(48, 48), Center = new PointF(100, 200), Tag = new InitialStepConfiguration() };
            return SerializeCore(new CanvasItem[] { start }, header, Enumerable.Empty<Swimlane>(), Enumerable.Empty<SwimlanePhase>());
        }

        private static Container CreateContainer(IEnumerable<CanvasItem> items, WorkflowHeader header, IEnumerable<Swimlane> swimlanes, IEnumerable<SwimlanePhase> phases)
        {
            var container = new Container { Header = header, Elements = CreateElements(items) };
            container.Swimlanes = swimlanes.Select(s => new SwimlaneData
            {
                Identifier = s.Identifier,
                Name = s.Name,
                Roles = s.Roles,
                Top = s.Top,
                Height = s.Height,
                BackColor = s.BackColor.ToArgb(),
                SwimlaneMode = s.SwimlaneMode,
                RunSeedsOffline = s.RunSeedsOffline
            }).ToList();
            container.SwimlanePhases = phases.Select(p => new SwimlanePhaseData { Identifier = p.Identifier, Name = p.Name, Left = p.Left, Width = p.Width }).ToList();
            return container;
        }

        private static List<Base> CreateElements(IEnumerable<CanvasItem> items)
        {
            // Materialised once because the items are walked several times below.
            var list = items.ToList();
            var elements = new List<Base>();
            // Items keep their numbers; an item without a (unique) number gets the next free one.
            var ids = new Dictionary<CanvasItem, int>();
            foreach (var item in list)
            {
                // A parsable number is kept only if no earlier item already claimed it. For
                // example, identities "3", "3" and "x" keep 3 for the first item, and the other
                // two items are renumbered.
                if (int.TryParse(item.Identity, out var id) && !ids.ContainsValue(id))
                {
                    ids[item] = id;
                }
            }
            // DefaultIfEmpty makes numbering start at 1 when no number was kept. In the example
            // above the highest kept number is 3, so the second and third items get 4 and 5.
            var nextId = ids.Values.DefaultIfEmpty(0).Max() + 1;
            foreach (var item in list.Where(i => !ids.ContainsKey(i)))
            {
                ids[item] = nextId++;
            }
            // Used to list each step's incoming and outgoing arrows by their numbers.
            var arrows = list.OfType<ArrowItem>().ToList();
            foreach (var item in list)
            {
                switch (item)
                {
                    case ImageItem image:
                        // None is stored as no colour value and read back as None. Subworkflow
                        // contents are written recursively with their own numbering, and only when
                        // they hold at least one item.
                        elements.Add(new Item
                        {
                            Id = ids[image],
                            Tag = image.Tag,
                            Type = image.ItemType,
                            Key = image.Key,
                            ItemColor = image.ItemColor == ImageItem.ImageItemColor.None ? null : image.ItemColor,
                            Location = new XmlPoint { X = image.Location.X, Y = image.Location.Y },
                            Size = new XmlSize { Width = image.Size.Width, Height = image.Size.Height },
                            IncomingConnectorIds = arrows.Where(a => a.TargetItem == image && ids.ContainsKey(a)).Select(a => ids[a].ToString()).ToList(),
                            OutgoingConnectorIds = arrows.Where(a => a.SinkItem == image && ids.ContainsKey(a)).Select(a => ids[a].ToString()).ToList(),
                            SubElements = image is SubworkflowItem subworkflow && subworkflow.Configuration?.Items?.Count > 0 ? CreateElements(subworkflow.Configuration.Items) : null
                        });
                        break;
                    case AnnotationItem annotation:
                        elements.Add(new Annotation
                        {
                            Id = ids[annotation],
                            Text = annotation.Text,
                            Location = new XmlPoint { X = annotation.Location.X, Y = annotation.Location.Y },
                            Size = new XmlSize { Width = annotation.Size.Width, Height = annotation.Size.Height }
                        });
                        break;
                    case TextLabelItem label:
                        // A caption whose step is not written goes with it.
                        if (label.ParentItem != null && !ids.ContainsKey(label.ParentItem))
                        {
                            break;
                        }
                        elements.Add(new Label
                        {
                            Id = ids[label],
                            ParentItemId = label.ParentItem != null ? ids[label.ParentItem] : 0,
                            Text = label.Text,
                            Location = new XmlPoint { X = label.Location.X, Y = label.Location.Y },
                            Size = new XmlSize { Width = label.Size.Width, Height = label.Size.Height }
                        });
                        break;
                    case ArrowItem arrow:
                        // An arrow is written only with both its ends.
                        if (arrow.SinkItem == null || arrow.TargetItem == null || !ids.ContainsKey(arrow.SinkItem) || !ids.ContainsKey(arrow.TargetItem))
                        {
                            break;
                        }
                        // Sequence arrows supply their own ArrowType, and any other arrow is
                        // written as Data or Association. The source end comes from SinkItem,
                        // matching how the reader restores it.
                        elements.Add(new StoredConnector
                        {
                            Id = ids[arrow],
                            Tag = arrow.Tag,
                            Type = arrow is SequenceArrow sequence ? sequence.ArrowType : arrow is DataArrow ? ArrowType.Data : ArrowType.Association,
                            SourceId = ids[arrow.SinkItem],
                            TargetId = ids[arrow.TargetItem],
                            Text = arrow.Text,
                            Points = arrow.Points.Select(p => new XmlPoint { X = p.X, Y = p.Y }).ToList(),
                            StartsTransaction = (arrow as SequenceArrow)?.StartsTransaction ?? false,
                            EndsTransaction = (arrow as SequenceArrow)?.EndsTransaction ?? false,
                            SwimlaneSwitch = (arrow as SequenceArrow)?.SwimlaneSwitchConfigOrNull
                        });
                        break;
                }
            }
            return elements;
        }

        #endregion
    }
}
