/*
 * Converts between SharePoint client enums and this connector's own enums, one case per member.
 * Conversions from the client (check-out type, page status, file level) throw on any value without
 * a case, and so does check-in type going to the client. Move operations going to the client
 * instead cast unmatched values through. File uses the first three when its CheckOutType,
 * CustomizedPageStatus and Level properties are read.
 */
using MSSPClient = Microsoft.SharePoint.Client;
using System;

namespace ElbeRix.Flow.Connector.SharePoint.Model
{
    /// <summary>
    /// Has no access modifier, so it is internal, and these extension methods can be called only
    /// from inside this assembly.
    /// </summary>
    static class SPExtensions
    {
        public static CheckOutType ToSPCheckOutType(this MSSPClient.CheckOutType checkOutType)
        {
            switch(checkOutType)
            {
                case MSSPClient.CheckOutType.Online:
                    return CheckOutType.Online;
                case MSSPClient.CheckOutType.Offline:
                    return CheckOutType.Offline;
                case MSSPClient.CheckOutType.None:
                    return CheckOutType.None;
                default:
                    // An unknown client value throws here rather than being mapped, so it surfaces
                    // as an exception at the moment File.CheckOutType is read.
                    throw new ArgumentOutOfRangeException(nameof(checkOutType), checkOutType, null);
            }
        }

        /// <summary>
        /// Maps None, Uncustomized and Customized by name. Any other client value throws when
        /// File.CustomizedPageStatus is read.
        /// </summary>
        public static CustomizedPageStatus ToSPCustomizedPageStatus(this MSSPClient.CustomizedPageStatus customizedPageStatus)
        {
            switch(customizedPageStatus)
            {
                case MSSPClient.CustomizedPageStatus.None:
                    return CustomizedPageStatus.None;
                case MSSPClient.CustomizedPageStatus.Uncustomized:
                    return CustomizedPageStatus.Uncustomized;
                case MSSPClient.CustomizedPageStatus.Customized:
                    return CustomizedPageStatus.Customized;
                default:
                    throw new ArgumentOutOfRangeException(nameof(customizedPageStatus), customizedPageStatus, null);
            }
        }

        /// <summary>
        /// Maps Published, Draft and Checkout by name. Any other client level throws when
        /// File.Level is read.
        /// </summary>
        public static FileLevel ToSPFileLevel(this MSSPClient.FileLevel fileLevel)
        {
            switch(fileLevel)
            {
                case MSSPClient.FileLevel.Published:
                    return FileLevel.Published;
                case MSSPClient.FileLevel.Draft:
                    return FileLevel.Draft;
                case MSSPClient.FileLevel.Checkout:
                    return FileLevel.Checkout;
                default:
                    throw new ArgumentOutOfRangeException(nameof(fileLevel), fileLevel, null);
            }
        }

        /// <summary>
        /// A value with no case of its own, such as two members combined with a bitwise or, falls
        /// to the default branch. That branch casts the underlying number unchanged. It keeps its
        /// meaning only as long as both enums give each member the same number.
        /// </summary>
        public static MSSPClient.MoveOperations ToMoveOperations(this MoveOperations operations)
        {
            switch (operations)
            {
                case MoveOperations.None:
                    return MSSPClient.MoveOperations.None;
                case MoveOperations.Overwrite:
                    return MSSPClient.MoveOperations.Overwrite;
                case MoveOperations.AllowBrokenThickets:
                    return MSSPClient.MoveOperations.AllowBrokenThickets;
                case MoveOperations.BypassApprovePermission:
                    return MSSPClient.MoveOperations.BypassApprovePermission;
                default:
                    return (MSSPClient.MoveOperations) operations;
            }
        }

        /// <summary>
        /// Goes from the connector's enum to the client's. Unlike ToMoveOperations, an unmatched
        /// value throws here instead of being cast.
        /// </summary>
        public static MSSPClient.CheckinType ToCheckinType(this CheckinType checkinType)
        {
            switch(checkinType)
            {
                case CheckinType.MajorCheckIn:
                    return MSSPClient.CheckinType.MajorCheckIn;
                case CheckinType.MinorCheckIn:
                    return MSSPClient.CheckinType.MinorCheckIn;
                case CheckinType.OverwriteCheckIn:
                    return MSSPClient.CheckinType.OverwriteCheckIn;
                default:
                    throw new ArgumentOutOfRangeException(nameof(checkinType), checkinType, null);
            }
        }
    }
}
