/*
 * Declares the enum types the in-memory client model uses for list kinds, field kinds, file
 * states, roles and principals.
 */
using System;

namespace Microsoft.SharePoint.Client
{
    public enum BaseType { Invalid = -1, GenericList = 0, DocumentLibrary = 1, Unused = 2, DiscussionBoard = 3, Survey = 4, Issue = 5 }

    public enum FieldType
    {
        Invalid, Integer, Text, Note, DateTime, Counter, Choice, Lookup, Boolean, Number, Currency, URL, Computed, Threading, Guid, MultiChoice, GridChoice,
        Calculated, File, Attachments, User, Recurrence, CrossProjectLink, ModStat, Error, ContentTypeId, PageSeparator, ThreadIndex, WorkflowStatus, AllDayEvent,
        WorkflowEventType, Geolocation, OutcomeChoice, MaxItems
    }

    public enum CheckOutType { Online = 0, Offline = 1, None = 2 }

    public enum CheckinType { MinorCheckIn = 0, MajorCheckIn = 1, OverwriteCheckIn = 2 }

    public enum CustomizedPageStatus { None = 0, Uncustomized = 1, Customized = 2 }

    public enum FileLevel { Published = 1, Draft = 2, Checkout = 255 }

    public enum RoleType { None = 0, Guest = 1, Reader = 2, Contributor = 3, WebDesigner = 4, Administrator = 5, Editor = 6 }

    public enum FileSystemObjectType { Invalid = -1, File = 0, Folder = 1, Web = 2 }

    [Flags]
    public enum MoveOperations { None = 0, Overwrite = 1, AllowBrokenThickets = 8, BypassApprovePermission = 64 }
}

namespace Microsoft.SharePoint.Client.Utilities
{
    [Flags]
    public enum PrincipalType { None = 0, User = 1, DistributionList = 2, SecurityGroup = 4, SharePointGroup = 8, All = 15 }
}
