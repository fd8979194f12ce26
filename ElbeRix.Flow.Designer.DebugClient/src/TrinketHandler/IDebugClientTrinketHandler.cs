using System;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Designer.DebugClient.TrinketHandler
{
    /// <summary>
    /// Contract defining supported debug client support of a specific trinket.
    /// </summary>
    public interface IDebugClientTrinketHandler
    {
        /// <summary>
        /// Indicates whether GetValue is supported.
        /// </summary>
        bool AllowGetValue { get; }

        /// <summary>
        /// Indicate whether GetValueAsJson is supported.
        /// </summary>
        bool AllowGetValueAsJson { get; }

        /// <summary>
        /// Indicates whether GetValueAsCsv is supported.
        /// </summary>
        bool AllowGetValueAsCsv { get; }

        /// <summary>
        /// Indicates whether SaveToDisk is supported.
        /// </summary>
        bool AllowSaveToDisk { get; }

        /// <summary>
        /// Indicates whether CopyAsTableItem is supported.
        /// </summary>
        bool AllowCopyAsTableItem { get; }

        /// <summary>
        /// Indicates whether CopyAsScriptItem is supported.
        /// </summary>
        bool AllowCopyAsScriptItem { get; }

        /// <summary>
        /// Indicates whether CopyAsAssignmentItem is supported.
        /// </summary>
        bool AllowCopyAsAssignmentItem { get; }

        /// <summary>
        /// Indicates whether CopyAsFlowScript is supported.
        /// </summary>
        bool AllowCopyAsFlowScript { get; }

        /// <summary>
        /// Indicates whether CopyAsStartStepEditorCode is supported.
        /// </summary>
        bool AllowCopyAsStartStepEditorCode { get; }

        /// <summary>
        /// Indicates whether trinket value can to be parsed from a string value
        /// through <see cref="ParseNewTrinketFromString"/>.
        /// </summary>
        bool CanParseFromString { get; }

        /// <summary>
        /// Indicate whether the handler should return anonymized values, for instance when getting string value.
        /// </summary>
        bool Anonymize { get; set; }

        /// <summary>
        /// Returns the trinket as a native type.
        /// </summary>
        /// <returns>
        /// Returns the trinket as a native type.
        /// Returns NULL if AllowNativeValue = FALSE.
        /// </returns>
        object ToNativeType();

        /// <summary>
        /// Returns the trinket name.
        /// Namely returns the fully qualified trinket name is Anonymize = FALSE,
        /// and the "Last Name" if Anonymize = TRUE.
        /// </summary>
        /// <returns>Returns the trinket name.</returns>
        ValueTask<string> GetName();

        /// <summary>
        /// <para>
        /// Returns the value of the trinket.
        /// </para>
        /// <para>
        /// Returns NULL if AllowValue = FALSE.
        /// </para>
        /// <para>
        /// Returns Json, Xml, CSV or something else if Anonymize = FALSE,
        /// and the type if Anonymize = TRUE.
        /// </para>
        /// </summary>
        /// <returns>Returns the value of the trinket.</returns>
        ValueTask<string> GetValue();

        /// <summary>
        /// <para>
        /// Returns the value of the trinket as Json.
        /// </para>
        /// <para>
        /// Namely returns NULL if the handler does not support Json.
        /// </para>
        /// </summary>
        /// <returns>Returns the the value of the trinket as Json.</returns>
        ValueTask<string> GetValueAsJson();

        /// <summary>
        /// Returns the value of the trinket as Csv.
        /// Namely returns NULL if the handler does not support Csv.
        /// </summary>
        /// <returns>Returns the the value of the trinket as Csv.</returns>
        ValueTask<string> GetValueAsCsv();

        /// <summary>
        /// Returns only the value part of the script with no "let", nested at the given indent.
        /// </summary>
        ValueTask<string> GetValueAsFlowScript(string indent = "    ");

        /// <summary>
        /// trinketName is the label written before the value; an empty name lets record handlers
        /// write fields only.
        /// </summary>
        ValueTask<string> GetStartStepCode(string trinketName, string indent = "    ");

        /// <summary>
        /// Saves the value of the trinket to disk.
        /// </summary>
        /// <returns>Returns the path for the saved file.</returns>
        ValueTask<string> SaveToDisk();

        /// <summary>
        /// Returns the trinket as XML, formatted for the table task item.
        /// </summary>
        /// <returns>Returns the trinket as XML, formatted for the table task item.</returns>
        ValueTask<string> ToTableTaskPasteBucketXml();

        /// <summary>
        /// Returns the trinket as XML, formatted for the script task item.
        /// </summary>
        /// <param name="key">(Optional) <see cref="Guid"/> to use as the id for this item. If null, will generate a new ID.</param>
        /// <param name="startIndex">(Optional) first index to use for generating the ids of the items. defaults to 0.</param>
        /// <returns>Returns the trinket as XML, formatted for the script task item.</returns>
        ValueTask<string> ToScriptTaskPasteBucketXml(Guid? key = null, int startIndex = 0);

        /// <summary>
        /// Returns the trinket as XML, formatted for the assignment task item.
        /// </summary>
        /// <returns>Returns the trinket as XML, formatted for the assignment task item.</returns>
        ValueTask<string> ToAssignmentTaskPasteBucketXml();

        /// <summary>
        /// Returns a full script that assigns the value to the trinket name and returns it.
        /// </summary>
        ValueTask<string> ToFlowScript();

        /// <summary>
        /// Returns start-step code for this trinket under its own name.
        /// </summary>
        ValueTask<string> ToStartStepCode();

        /// <summary>
        /// Tries to parse a new trinket value from the string argument and
        /// returns a new trinket with the assigned value if succeded.
        /// 
        /// Returns NULL if unsuccessful.
        /// </summary>
        /// <param name="stringValue">String value to parse.</param>
        /// <returns>
        /// <para>
        /// Returns a new trinket with the assigned value if succeded.
        /// </para>
        /// <para>
        /// Returns NULL if unsuccessful,
        /// namely if the trinket handler has CanParseFromString = FALSE.
        /// </para>
        /// </returns>
        Trinket ParseNewTrinketFromString(string stringValue);

        /// <summary>
        /// Determines whether, <paramref name="searchText"/>, is contained somewhere in data represented by the Trinket.
        /// </summary>
        /// <param name="searchText">The search text.</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/> that can be used to cancel the operation. </param>
        /// <param name="searchTrinketName">(Optional) indicates whether or not to search for the text in the trinket name, along with the values contained.</param>
        /// <returns>
        ///   <c>true</c> if the specified search text is contained; otherwise, <c>false</c>.
        /// </returns>
        ValueTask<bool> ContainsText(string searchText, CancellationToken cancellationToken, bool searchTrinketName = true);

        /// <summary>
        /// <para>Returns a trinket value that fits the Classification of the underlying trinket value, based on the type and Classification.</para>
        /// <para>
        /// Namely this method provides a bases for resolving problems with anonymizing
        /// Table Trinkets that will evaluate to a non-Boolean Classification in Documents.
        /// </para>
        /// </summary>
        /// <returns>Returns a trinket value that fits the Classification of the underlying trinket.</returns>
        ValueTask<object> GetAnonymizedValue();
    } 
}
