/*
 * Translates enum values between the SharePoint client library and the connector's own SP-prefixed
 * enums. This lets wrapper classes such as SPFile and SPField expose library data without exposing
 * library types. Most methods convert from library to connector enums. ToMoveOperations and
 * ToCheckinType go the other way and turn connector choices into library values. Each method is a
 * plain switch that maps the members it lists one to one and throws ArgumentOutOfRangeException
 * for any value it does not list. A member added on either side therefore has to be added here
 * before it can pass through.
 */
using System;
using Microsoft.SharePoint.Client;

namespace ElbeRix.Flow.Connector.SharePoint.SPWrappedTypes
{
	using System;
	using Microsoft.SharePoint.Client;
	using MoveOperations = Microsoft.SharePoint.Client.MoveOperations;
	using Utilities = Microsoft.SharePoint.Client.Utilities;

	internal static class SPExtensions
	{
		/// <summary>
		/// Called when a wrapped file's checkout type is read. A value outside Online, Offline and
		/// None, such as an integer cast to the enum, reaches the default branch and throws.
		/// </summary>
		public static SPCheckOutType ToSPCheckOutType(this CheckOutType checkOutType)
		{
			switch (checkOutType)
			{
				case CheckOutType.Online:
					return SPCheckOutType.Online;
				case CheckOutType.Offline:
					return SPCheckOutType.Offline;
				case CheckOutType.None:
					return SPCheckOutType.None;
				default:
					throw new ArgumentOutOfRangeException("checkOutType", checkOutType, null);
			}
		}

		/// <summary>
		/// Backs SPFile.CustomizedPageStatus. Only the three listed statuses convert, and any other
		/// value throws.
		/// </summary>
		public static SPCustomizedPageStatus ToSPCustomizedPageStatus(this CustomizedPageStatus customizedPageStatus)
		{
			switch (customizedPageStatus)
			{
				case CustomizedPageStatus.None:
					return SPCustomizedPageStatus.None;
				case CustomizedPageStatus.Uncustomized:
					return SPCustomizedPageStatus.Uncustomized;
				case CustomizedPageStatus.Customized:
					return SPCustomizedPageStatus.Customized;
				default:
					throw new ArgumentOutOfRangeException("customizedPageStatus", customizedPageStatus, null);
			}
		}

		/// <summary>
		/// Backs SPFile.Level. Published, Draft and Checkout each map to the member of the same
		/// name, and anything else throws.
		/// </summary>
		public static SPFileLevel ToSPFileLevel(this FileLevel fileLevel)
		{
			switch (fileLevel)
			{
				case FileLevel.Published:
					return SPFileLevel.Published;
				case FileLevel.Draft:
					return SPFileLevel.Draft;
				case FileLevel.Checkout:
					return SPFileLevel.Checkout;
				default:
					throw new ArgumentOutOfRangeException("fileLevel", fileLevel, null);
			}
		}

		/// <summary>
		/// Maps each of the seven listed role types by name. An unlisted value throws rather than
		/// falling back to None.
		/// </summary>
		public static SPRoleType ToSPRoleType(this RoleType roleType)
		{
			switch (roleType)
			{
				case RoleType.None:
					return SPRoleType.None;
				case RoleType.Guest:
					return SPRoleType.Guest;
				case RoleType.Reader:
					return SPRoleType.Reader;
				case RoleType.Contributor:
					return SPRoleType.Contributor;
				case RoleType.WebDesigner:
					return SPRoleType.WebDesigner;
				case RoleType.Administrator:
					return SPRoleType.Administrator;
				case RoleType.Editor:
					return SPRoleType.Editor;
				default:
					throw new ArgumentOutOfRangeException("roleType", roleType, null);
			}
		}

		/// <summary>
		/// Unlike the other methods here, its name drops the Type suffix. A value built by
		/// combining members that equals none of the six listed ones is not a case here and throws.
		/// </summary>
		public static SPPrincipalType ToSPPrincipal(this Utilities.PrincipalType principalType)
		{
			switch (principalType)
			{
				case Utilities.PrincipalType.None:
					return SPPrincipalType.None;
				case Utilities.PrincipalType.User:
					return SPPrincipalType.User;
				case Utilities.PrincipalType.DistributionList:
					return SPPrincipalType.DistributionList;
				case Utilities.PrincipalType.SecurityGroup:
					return SPPrincipalType.SecurityGroup;
				case Utilities.PrincipalType.SharePointGroup:
					return SPPrincipalType.SharePointGroup;
				case Utilities.PrincipalType.All:
					return SPPrincipalType.All;
				default:
					throw new ArgumentOutOfRangeException("principalType", principalType, null);
			}
		}

		public static SPBaseType ToSPBaseType(this BaseType baseType)
		{
			switch (baseType)
			{
				case BaseType.Invalid:
					// The library's Invalid base type becomes None on the connector side; this is
					// the only mapping in these methods whose member names differ.
					return SPBaseType.None;
				case BaseType.GenericList:
					return SPBaseType.GenericList;
				case BaseType.DocumentLibrary:
					return SPBaseType.DocumentLibrary;
				case BaseType.Unused:
					return SPBaseType.Unused;
				case BaseType.DiscussionBoard:
					return SPBaseType.DiscussionBoard;
				case BaseType.Survey:
					return SPBaseType.Survey;
				case BaseType.Issue:
					return SPBaseType.Issue;
				default:
					throw new ArgumentOutOfRangeException("baseType", baseType, null);
			}
		}

		/// <summary>
		/// Backs SPField.FieldTypeKind, so reading that property on a field whose kind is not in
		/// this list throws instead of returning a value. Members map by identical name, including
		/// Invalid and MaxItems.
		/// </summary>
		public static SPFieldType ToSPFieldType(this FieldType fieldType)
		{
			switch (fieldType)
			{
				case FieldType.Invalid:
					return SPFieldType.Invalid;
				case FieldType.Integer:
					return SPFieldType.Integer;
				case FieldType.Text:
					return SPFieldType.Text;
				case FieldType.Note:
					return SPFieldType.Note;
				case FieldType.DateTime:
					return SPFieldType.DateTime;
				case FieldType.Counter:
					return SPFieldType.Counter;
				case FieldType.Choice:
					return SPFieldType.Choice;
				case FieldType.Lookup:
					return SPFieldType.Lookup;
				case FieldType.Boolean:
					return SPFieldType.Boolean;
				case FieldType.Number:
					return SPFieldType.Number;
				case FieldType.Currency:
					return SPFieldType.Currency;
				case FieldType.URL:
					return SPFieldType.URL;
				case FieldType.Computed:
					return SPFieldType.Computed;
				case FieldType.Threading:
					return SPFieldType.Threading;
				case FieldType.Guid:
					return SPFieldType.Guid;
				case FieldType.MultiChoice:
					return SPFieldType.MultiChoice;
				case FieldType.GridChoice:
					return SPFieldType.GridChoice;
				case FieldType.Calculated:
					return SPFieldType.Calculated;
				case FieldType.File:
					return SPFieldType.File;
				case FieldType.Attachments:
					return SPFieldType.Attachments;
				case FieldType.User:
					return SPFieldType.User;
				case FieldType.Recurrence:
					return SPFieldType.Recurrence;
				case FieldType.CrossProjectLink:
					return SPFieldType.CrossProjectLink;
				case FieldType.ModStat:
					return SPFieldType.ModStat;
				case FieldType.Error:
					return SPFieldType.Error;
				case FieldType.ContentTypeId:
					return SPFieldType.ContentTypeId;
				case FieldType.PageSeparator:
					return SPFieldType.PageSeparator;
				case FieldType.ThreadIndex:
					return SPFieldType.ThreadIndex;
				case FieldType.WorkflowStatus:
					return SPFieldType.WorkflowStatus;
				case FieldType.AllDayEvent:
					return SPFieldType.AllDayEvent;
				case FieldType.WorkflowEventType:
					return SPFieldType.WorkflowEventType;
				case FieldType.Geolocation:
					return SPFieldType.Geolocation;
				case FieldType.OutcomeChoice:
					return SPFieldType.OutcomeChoice;
				case FieldType.MaxItems:
					return SPFieldType.MaxItems;
				default:
					throw new ArgumentOutOfRangeException("fieldType", fieldType, null);
			}
		}

		/// <summary>
		/// Turns a connector move option into the library's MoveOperations. A combined value that
		/// equals none of the four listed members reaches the default branch and throws.
		/// </summary>
		public static MoveOperations ToMoveOperations(this SPMoveOperations operations)
		{
			switch (operations)
			{
				case SPMoveOperations.None:
					return MoveOperations.None;
				case SPMoveOperations.Overwrite:
					return MoveOperations.Overwrite;
				case SPMoveOperations.AllowBrokenThickets:
					return MoveOperations.AllowBrokenThickets;
				case SPMoveOperations.BypassApprovePermission:
					return MoveOperations.BypassApprovePermission;
				default:
					throw new ArgumentOutOfRangeException("operations", operations, null);
			}
		}

		/// <summary>
		/// Converts the opposite way to most methods here, from the connector's check-in choice to
		/// the library's CheckinType. Major, minor and overwrite check-ins map by name.
		/// </summary>
		public static CheckinType ToCheckinType(this SPCheckinType checkinType)
		{
			switch (checkinType)
			{
				case SPCheckinType.MajorCheckIn:
					return CheckinType.MajorCheckIn;
				case SPCheckinType.MinorCheckIn:
					return CheckinType.MinorCheckIn;
				case SPCheckinType.OverwriteCheckIn:
					return CheckinType.OverwriteCheckIn;
				default:
					throw new ArgumentOutOfRangeException("checkinType", checkinType, null);
			}
		}
	}
}
