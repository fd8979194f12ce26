/*
 * Maps a named trinket to the debug-client handler for its runtime type, passing on its name, the
 * trinket, the services that handler accepts and the anonymize flag. Handlers such as the table
 * handler call it again for each record or field to build nested output.
 */
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Designer.DebugClient.TrinketHandler
{
    /// <summary>
    /// Factory base for accessing trinket handlers.
    /// </summary>
    public static class DebugClientTrinketHandlerFactory
    {
        /// <summary>
        /// Get reference to specific trinket handlers based on a trinket.
        /// </summary>
        public static IDebugClientTrinketHandler GetHandler(NamedTrinket trinket, IDispatcherService dispatcherService, ISaveFileDialogService saveFileDialogService,
            IFileService fileService, bool anonymize = false)
        {
            // Cases are tested top to bottom, so a trinket matching more than one pattern gets the
            // first handler listed.
            switch (trinket.Trinket)
            {
                // Table, nil record and scalar handlers take no services; the dispatcher, save
                // dialog and file service reach only the record and binary stream handlers.
                case TableTrinket tableTrinket: return new DebugClientTableTrinketHandler(trinket.Name, tableTrinket) {Anonymize = anonymize};
                case RecordTrinket recordTrinket: return new DebugClientRecordTrinketHandler(trinket.Name, recordTrinket, dispatcherService, saveFileDialogService, fileService) { Anonymize = anonymize };
                case BinaryStreamTrinket binaryStreamTrinket: return new DebugClientBinaryStreamTrinketHandler(trinket.Name, binaryStreamTrinket, dispatcherService, saveFileDialogService, fileService) { Anonymize = anonymize };
                case NilRecordTrinket nilRecordTrinket: return new DebugClientNilRecordTrinketHandler(trinket.Name) { Anonymize = anonymize };
                case NumericTrinket numericTrinket: return new DebugClientNumericTrinketHandler(trinket.Name, numericTrinket) { Anonymize = anonymize };
                case StringTrinket stringTrinket: return new DebugClientStringTrinketHandler(trinket.Name, stringTrinket) { Anonymize = anonymize };
                case BooleanTrinket booleanTrinket: return new DebugClientBooleanTrinketHandler(trinket.Name, booleanTrinket) { Anonymize = anonymize };
                case DateTimeTrinket dateTimeTrinket: return new DebugClientDateTimeTrinketHandler(trinket.Name, dateTimeTrinket) { Anonymize = anonymize };
                // Any other trinket type yields null instead of a handler.
                default: return null;
            }
        }
    }
}
