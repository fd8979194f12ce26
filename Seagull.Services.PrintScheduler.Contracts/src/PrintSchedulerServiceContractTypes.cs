/*
 * Defines the enumerations exchanged with the print scheduler service as option values, statuses
 * and error codes. Every type is marked DataContract and every member EnumMember, so
 * DataContractSerializer writes each value by its member name and accepts only those names. Most
 * enums number their members implicitly from zero, which makes the first member what an unset
 * field holds. OverwriteOptions and Shape start at 1 instead, so zero, their default, has no named
 * member.
 */
using System.Drawing;
using System.Runtime.Serialization;

namespace Seagull.Services.PrintScheduler.Contracts {
    /// <summary>
    /// Members without explicit values count up from zero, so MixedQuoteAndComma is 0 and
    /// NumberOfBytes is 11; a member added after NumberOfBytes would take 12.
    /// </summary>
    [DataContract]
    public enum DatabaseDelimitation {
        /// <summary>
        /// Without this attribute DataContractSerializer would not recognize the member, and any
        /// value holding it would fail to serialize; each member in this file carries one.
        /// </summary>
        [EnumMember]
        MixedQuoteAndComma,
        [EnumMember]
        QuoteAndComma,
        [EnumMember]
        Comma,
        [EnumMember]
        Tab,
        [EnumMember]
        Custom,
        [EnumMember]
        FixedWidth,
        [EnumMember]
        CustomRegEx,
        [EnumMember]
        LineBreak,
        [EnumMember]
        SemiColon,
        [EnumMember]
        NumberOfCharacters,
        [EnumMember]
        Delineated,
        [EnumMember]
        NumberOfBytes,
        /// <summary>
        /// Pinned to -1, outside the 0 to 11 run of the other members, so
        /// default(DatabaseDelimitation) is MixedQuoteAndComma, not Unknown.
        /// </summary>
        [EnumMember]
        Unknown = -1
    }

    [DataContract]
    public enum EllipsePrintMethod {
        [EnumMember]
        RasterGraphics,
        [EnumMember]
        DeviceEllipses,
        [EnumMember]
        Auto
    }

    [DataContract]
    public enum ImageResolution {
        [EnumMember]
        Screen, 
        [EnumMember]
        Printer
    }

    /// <summary>
    /// Numbered implicitly in declaration order, JPEG 0 through XBM 34. The wire form is the member
    /// name, but inserting or reordering members shifts the number of every later one for any code
    /// that casts these values to integers or stores them as integers.
    /// </summary>
    [DataContract]
    public enum ImageType {
        [EnumMember]
        JPEG,
        [EnumMember]
        TIFF,
        [EnumMember]
        GIF,
        [EnumMember]
        PNG,
        [EnumMember]
        PSD,
        [EnumMember]
        CLP,
        [EnumMember]
        CUT,
        [EnumMember]
        ECW,
        [EnumMember]
        EMF,
        [EnumMember]
        EPS,
        [EnumMember]
        EXF,
        [EnumMember]
        FLC,
        [EnumMember]
        FPX,
        [EnumMember]
        IMG,
        [EnumMember]
        IFF,
        [EnumMember]
        CMP,
        [EnumMember]
        CIN,
        [EnumMember]
        AWD,
        [EnumMember]
        MSP,
        [EnumMember]
        PCX,
        [EnumMember]
        PSP,
        [EnumMember]
        PBM,
        [EnumMember]
        PGM,
        [EnumMember]
        PPM,
        [EnumMember]
        SCT,
        [EnumMember]
        SGI,
        [EnumMember]
        SFF,
        [EnumMember]
        RAS,
        [EnumMember]
        TGA,
        [EnumMember]
        BMP,
        [EnumMember]
        WFX,
        [EnumMember]
        WMF,
        [EnumMember]
        WPG,
        [EnumMember]
        XWD,
        [EnumMember]
        XBM
    }

    /// <summary>
    /// TextFile is 0, so an unset data source field reads as TextFile rather than as any database
    /// kind.
    /// </summary>
    [DataContract]
    public enum InputDataFile {
        [EnumMember]
        TextFile,
        [EnumMember]
        ODBC,
        [EnumMember]
        SAPIdoc,
        [EnumMember]
        OLEDB,
        [EnumMember]
        SQLServer,
        [EnumMember]
        Access,
        [EnumMember]
        Excel,
        [EnumMember]
        Informix,
        [EnumMember]
        Oracle,
        [EnumMember]
        Azure,
        [EnumMember]
        MySQL,
        [EnumMember]
        Firebird,
        [EnumMember]
        DB2,
        [EnumMember]
        PostgreSQL,
        [EnumMember]
        XMLDatabase,
        [EnumMember]
        MariaDB,
        [EnumMember]
        DataBuilder,
        [EnumMember]
        Json,
        [EnumMember]
        GoogleSheets,
        [EnumMember]
        ExcelOnline,
        [EnumMember]
        QuickBooksOnline,
        [EnumMember]
        SAPHANA
    }

    /// <summary>
    /// None is 0, so an unset command field carries None rather than any of the three actions.
    /// </summary>
    [DataContract]
    public enum IsolatedTaskManagerCommand {
        [EnumMember]
        None,
        [EnumMember]
        StopEngines,
        [EnumMember]
        StartEngines,
        [EnumMember]
        RemoveTaskManager
    }

    [DataContract]
    public enum LinePrintMethod {
        [EnumMember]
        RasterGraphics,
        [EnumMember]
        DeviceLines,
        [EnumMember]
        Auto
    }

    /// <summary>
    /// DriverSettings is 0 and is the value an unset action field holds.
    /// </summary>
    [DataContract]
    public enum MediaHandlingActions {
        [EnumMember]
        DriverSettings,
        [EnumMember]
        PageBreak,
        [EnumMember]
        Pause,
        [EnumMember]
        WaitForLabelTakenSensor,
        [EnumMember]
        Cut,
        [EnumMember]
        CutAndPause,
        [EnumMember]
        PartialCut,
        [EnumMember]
        PartialCutAndPause
    }

    [DataContract]
    public enum MediaHandlingDataItemType {
        [EnumMember]
        DatabaseField,
        [EnumMember]
        NamedSubString,
        [EnumMember]
        NamedObject
    }

    /// <summary>
    /// AtEndOfPrintJob is 0, so an unset occurrence field means the end of the print job.
    /// </summary>
    [DataContract]
    public enum MediaHandlingOccurrence {
        [EnumMember]
        AtEndOfPrintJob,
        [EnumMember]
        AfterEveryPage,
        [EnumMember]
        AfterEveryRecord,
        [EnumMember]
        AfterIdenticalCopies,
        [EnumMember]
        AfterDataChange,
        [EnumMember]
        AfterNumberOfLabels
    }

    [DataContract]
    public enum MessageSeverity {
        [EnumMember]
        Information,
        [EnumMember]
        Warning,
        [EnumMember]
        Error
    }

    [DataContract]
    public enum Orientation {
        [EnumMember]
        Portrait,
        [EnumMember]
        Landscape,
        [EnumMember]
        Portrait180,
        [EnumMember]
        Landscape180
    }

    /// <summary>
    /// Starts at 1, so 0, the value of an unset field, has no name; DataContractSerializer refuses
    /// to write such a value, and one of the two members must be assigned before sending.
    /// </summary>
    [DataContract]
    public enum OverwriteOptions {
        [EnumMember]
        DoNotOverwrite = 1,
        [EnumMember]
        Overwrite = 2
    }

    [DataContract]
    public enum PctExportType {
        [EnumMember]
        Separate,
        [EnumMember]
        Combined,
        [EnumMember]
        Port
    }

    /// <summary>
    /// Codes run from 0 for WrongEdition through 14 for EnginesCircularWait. Unknown is fixed at
    /// 999, so codes appended after EnginesCircularWait take 15, 16 and so on without moving it.
    /// </summary>
    [DataContract]
    public enum PrintEngineExceptionErrorCode {
        [EnumMember]
        WrongEdition,
        [EnumMember]
        NotStarted,
        [EnumMember]
        NotAssosciatedWithPrintEngine,
        [EnumMember]
        FailedStart,
        [EnumMember]
        AccessDenied,
        [EnumMember]
        LicenseCannotBeVerified,
        [EnumMember]
        Unresponsive,
        [EnumMember]
        PasswordRequired,
        [EnumMember]
        IncorrectPasswordSpecified,
        [EnumMember]
        FileNotFound,
        [EnumMember]
        DecryptionKeyNotFound,
        [EnumMember]
        NewerDocumentVersion,
        [EnumMember]
        FeaturesNotSupported,
        [EnumMember]
        EngineImpersonationFailed,
        [EnumMember]
        EnginesCircularWait,

        /// <summary>
        /// An unset error code field reads as WrongEdition (0), not as Unknown.
        /// </summary>
        [EnumMember]
        Unknown = 999

    }

    /// <summary>
    /// Returned directly by GetTaskStatus; members count from Created at 0 through Timeout at 5.
    /// </summary>
    [DataContract]
    public enum PrintSchedulerTaskStatus {
        [EnumMember]
        Created,
        [EnumMember]
        Submitted,
        [EnumMember]
        Started,
        [EnumMember]
        Success,
        [EnumMember]
        Failure,
        [EnumMember]
        Timeout
    }

    [DataContract]
    public enum ResolutionMode {
        [EnumMember]
        Dimensions,
        [EnumMember]
        DPI,
        [EnumMember]
        ImageResolution
    }

    [DataContract]
    public enum SaveChangesPrintOption {
        [EnumMember]
        All,
        [EnumMember]
        DataSourceValues
    }

    /// <summary>
    /// Always is 0, so an unset option field means Always.
    /// </summary>
    [DataContract]
    public enum SaveWhenPrintOption {
        [EnumMember]
        Always,
        [EnumMember]
        IfSerialized,
        [EnumMember]
        IfModified
    }

    /// <summary>
    /// Numbered 1 to 4, leaving 0 unnamed; as with OverwriteOptions, a field left at its default
    /// cannot be serialized until a member is assigned.
    /// </summary>
    [DataContract]
    public enum Shape {
        [EnumMember]
        Square = 1,
        [EnumMember]
        Rectangle = 2,
        [EnumMember]
        Round = 3,
        [EnumMember]
        Ellipse = 4
    }

    [DataContract]
    public enum StartingCorners {
        [EnumMember]
        TopLeft,
        [EnumMember]
        TopRight,
        [EnumMember]
        BottomLeft,
        [EnumMember]
        BottomRight
    }

    [DataContract]
    public enum StartingPositionDirections {
        [EnumMember]
        Horizontal,
        [EnumMember]
        Vertical,
        [EnumMember]
        HorizontalAlternating,
        [EnumMember]
        VerticalAlternating
    }

    [DataContract]
    public enum StartingPositionSelectionMethod {
        [EnumMember]
        LabelNumber,
        [EnumMember]
        RowColumn
    }

    [DataContract]
    public enum SubstringType {
        [EnumMember]
        ScreenData,
        [EnumMember]
        Date,
        [EnumMember]
        Time,
        [EnumMember]
        VBScript,
        [EnumMember]
        Database,
        [EnumMember]
        DiskWizard,
        [EnumMember]
        TemplateField,
        [EnumMember]
        LabelObject,
        [EnumMember]
        PrintJobField,
        [EnumMember]
        GlobalDataField,
        [EnumMember]
        TableDataField,
        [EnumMember]
        ExternalFile,
        [EnumMember]
        LibraryField
    }

    [DataContract]
    public enum TextPrintMethod {
        [EnumMember]
        RasterGraphics,
        [EnumMember]
        PlainText
    }

    /// <summary>
    /// Current is 0, so an unset Units field holds Current rather than a fixed measure such as
    /// Inches.
    /// </summary>
    [DataContract]
    public enum Units {
        [EnumMember]
        Current,
        [EnumMember]
        Inches,
        [EnumMember]
        Centimeters,
        [EnumMember]
        Millimeters
    }

}
