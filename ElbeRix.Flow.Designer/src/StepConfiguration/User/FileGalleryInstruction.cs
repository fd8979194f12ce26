/*
 * Defines a designer step that displays files drawn from a data set and can optionally accept
 * uploads, with settings for prompt, source, grouping, collapse, upload mode, allowed suffixes,
 * image size and reload behavior. The upload Mode drives the rest: it makes the step read-only
 * when uploads are off, and it picks whether the produced Target variable is a single record or a
 * table. FindProblemsAsync first streams the base problems, then checks the source, group field,
 * prompt and suffix list, tagging each blocker with the property it belongs to. SearchForText
 * tries the prompt, source and group field in turn before falling back to the base search.
 */
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    [Serializable]
    [ FriendlyName("File Gallery")]
    [HelpKeyword("flow-studio/applications/workflow/user-step/file-gallery")] 
    [XmlType(TypeName = "FileBox")]
    public class FileGalleryInstruction : InputInstructionBase, IInstructionWithPrompt
    {
        /// <summary>
        /// With uploads disabled the step only displays files, so nothing is written back to its
        /// target.
        /// </summary>
        public override bool IsReadOnly => Mode == FileBoxUploadMode.None;

        #region Visual, but not uploading, related settings

        [UnlocalizedCategory("Appearance")]
        public DesignerLocalizedString Prompt { get; set; }

        [IsDataSetReference(true)]
        [UnlocalizedCategory("Data Source")]
        public DesignerVariableUsage Source { get; set; }

        [UnlocalizedCategory("Appearance")]
        [ FriendlyName("Group Rows By")]
        [IsDataSetColumn(true, sourceParameterName: "Source")]
        public string GroupFieldId { get; set; }

        [UnlocalizedCategory("Appearance")]
        [ FriendlyName("Collapse")]
        public bool AutoShow { get; set; }

        public override int WantedColumnSpan => 4;

        #endregion

        #region Upload settings

        [Browsable(false)]
        public bool AllowAddFiles
        {
            // There is no getter, so this only maps a boolean onto Mode: true gives Multiple and
            // false gives None, which means Single can never be reached this way.
            set => Mode = value ? FileBoxUploadMode.Multiple : FileBoxUploadMode.None;
        }

        public enum FileBoxUploadMode
        {
            None,
            Single,
            Multiple
        }

        private FileBoxUploadMode mode;

        [UnlocalizedCategory("Uploading")]
        [ FriendlyName("Uploads")]
        public FileBoxUploadMode Mode
        {
            get => mode;
            // Every assignment raises OnTargetTypeChanged, even when the value is unchanged,
            // because TargetType is derived from Mode.
            set
            {
                mode = value;
                OnTargetTypeChanged();
            }
        }

        [UnlocalizedCategory("Uploading")]
        [ FriendlyName("Allowed File Endings")]
        public string AllowedUploadFileSuffixes { get; set; }

        private ImageSizeMode selectedImageSize;

        [UnlocalizedCategory("Uploading")]
        [ FriendlyName("Target Image Size")]
        [ToolTipText("File sizing only applies to image files.")]
        public ImageSizeMode ImageSize
        {
            get => selectedImageSize;
            set => selectedImageSize = value;
        }

        #endregion Upload

        #region Reload settings

        [UnlocalizedCategory("Reloading")]
        [ FriendlyName("Reload Behavior")]
        public ReloadStrategy ReloadStrategy { get; set; }

        #endregion Reload

        /// <summary>
        /// Only Single yields a Record; both None and Multiple yield a Table.
        /// </summary>
        internal override WorkflowVariable.VariableType TargetType => Mode == FileBoxUploadMode.Single ? 
            WorkflowVariable.VariableType.Record : WorkflowVariable.VariableType.Table;
        /// <summary>
        /// The variable's shape matches TargetType, and its two file members are the same ones the
        /// source is required to contain.
        /// </summary>
        internal override IAsyncEnumerable<WorkflowVariable> GetYieldedVariables(IVariableSpace variableSpace)
        {
            return Mode == FileBoxUploadMode.Single
                ? new RecordVariable(Target, new[] { RecordVariable.FileRecordDataMember, RecordVariable.FileRecordFilenameMember }).Yield().ToAsyncEnumerable()
                : new TableVariable(Target, new[] {
                    RecordVariable.FileRecordDataMember, 
                    RecordVariable.FileRecordFilenameMember }).Yield().ToAsyncEnumerable();
        }

        public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
        {
            await foreach (var problem in base.FindProblemsAsync(variableSpace, parent))
            {
                yield return problem;
            }

            // A null Source skips every source and group-field check below.
            if (Source is not null)
            {
                if (!variableSpace.CanResolve(Source))
                {
                    yield return WorkflowProblem.Blocker("Cannot resolve the source expression", parent).ToInstructionProblem(this, 
                        nameof(Source));
                }
                else
                {
                    var resolved = variableSpace.Resolve<ComplexVariable>(Source);
                    // This is the same resolved object, only under a second name.
                    var sourceTable = resolved;

                    // If either member is missing, exactly one blocker is reported.
                    if (!resolved.Members.ContainsKey(RecordVariable.FileRecordDataMember) ||
                        !resolved.Members.ContainsKey(RecordVariable.FileRecordFilenameMember))
                    {
                        yield return WorkflowProblem.Blocker("Source must contain fields/columns 'data' and 'filename'", parent).ToInstructionProblem(this, 
                            nameof(Source));
                    }

                    // The group field is checked only when the source resolved. A missing column
                    // is reported in place of the simple-value check, never together with it.
                    if (!string.IsNullOrEmpty(GroupFieldId))
                    {
                        if (!sourceTable.Members.ContainsKey(GroupFieldId))
                        {
                            yield return WorkflowProblem.Blocker($"Group field {GroupFieldId} is not a part of data set {Source}", parent).ToInstructionProblem(this, 
                                nameof(GroupFieldId));
                        }
                        else if (!sourceTable.Members[GroupFieldId].IsSimple())
                        {
                            yield return WorkflowProblem.Blocker("Group field " + GroupFieldId + " is not a simple value", parent).ToInstructionProblem(this, 
                                nameof(GroupFieldId));
                        }
                    }
                }
            }

            // Problems found in the prompt are re-tagged so they point at the Prompt property.
            await foreach (var problem in Prompt.FindProblemsAsync(variableSpace, parent))
            {
                yield return problem.ToInstructionProblem(this, 
                    nameof(Prompt));
            }

            // For ".jpg, png,*,tar.gz" the parsed entries are "jpg", "png" and "tar.gz", and the
            // dot in "tar.gz" raises the blocker. An empty entry, as in "jpg,,png", passes,
            // because All is true for an empty string.
            if (IndividualAllowedSuffixes().Any(s => !s.All(char.IsLetterOrDigit)))
            {
                yield return WorkflowProblem.Blocker("File name suffix list must be a comma-separated list of valid suffixes.", parent).ToInstructionProblem(this, 
                    nameof(AllowedUploadFileSuffixes));
            }
        }

        /// <summary>
        /// Returns a lazy sequence: it splits on commas, trims whitespace and then leading dots,
        /// and drops "*" wildcard entries. A null or empty setting yields no entries at all.
        /// </summary>
        internal IEnumerable<string> IndividualAllowedSuffixes()
        {
            if (!string.IsNullOrEmpty(AllowedUploadFileSuffixes))
            {
                return AllowedUploadFileSuffixes.Split(',')
                    .Select(s => s.Trim().TrimStart('.'))
                    .Where(s => s != "*");
            }

            return Enumerable.Empty<string>();
        }

        public override IEnumerable<ClientTypes> NonSupportedClients
        {
            get
            {
                // Windows CE is the only client reported as unsupported.
                yield return ClientTypes.WindowsCE;
            }
        }

        /// <summary>
        /// The checks run in order, and the first match found supplies matchingText.
        /// </summary>
        public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
        {
            if (DesignerWorkflowSearch.TryMatchString(Prompt, searchTerm, out matchingText))
            {
                return true;
            }
            // When either Source or its VariableUsage is null, a null string is passed in rather
            // than an exception being thrown.
            if (WorkflowSearch.TryMatchString(Source?.VariableUsage?.ToString(), searchTerm, false, true, out matchingText))
            {
                return true;
            }

            if (WorkflowSearch.TryMatchString(GroupFieldId, searchTerm, out matchingText))
            {
                return true;
            }

            return base.SearchForText(searchTerm, out matchingText);
        }
    }
}
