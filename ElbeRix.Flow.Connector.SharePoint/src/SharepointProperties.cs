/*
 * Names the list fields the connector uses and provides helpers around them. The helpers read
 * values from an item's loaded FieldValues and set values only when they are non-empty and the
 * field exists on the list or item.
 */
using System.Collections.Generic;

using Microsoft.SharePoint.Client;

namespace ElbeRix.Flow.Connector.SharePoint
{
	internal class SharepointProperties
	{
		#region Properties

		public const string Title = "Title";
		public const string PercentComplete = "PercentComplete";
		public const string ID = "ID";
		public const string Modified = "Modified";
		public const string Created = "Created";
		public const string Author = "Author";
		public const string DisplayName = "DisplayName";
		public const string Attachments = "Attachments";
		public const string Body = "Body";
		public const string StartDate = "StartDate";
		public const string DueDate = "DueDate";
		public const string TaskGroup = "TaskGroup";
		public const string Priority = "Priority";
		public const string Status = "Status";
		public const string Order = "Order";

		#endregion Properties

		#region Methods

		/// <summary>
		/// Returns an empty string both when the field is absent and when its value is null, so
		/// callers cannot tell the two apart. Otherwise it uses ToString in the current culture.
		/// </summary>
		internal static string GetProperty(ListItem item, string propertyName)
		{
			string propertyValue = "";
			if (item.FieldValues.ContainsKey(propertyName) && item.FieldValues[propertyName] != null)
			{
				propertyValue = item.FieldValues[propertyName].ToString();
			}

			return propertyValue;
		}

		/// <summary>
		/// Skips null or empty values, so this cannot clear a field, and skips names the list does
		/// not define; otherwise it sets the text on the client item.
		/// </summary>
		internal static void SetProperty(List spList, ListItem spItem, string propertyName, string propertyValue)
		{
			if (!string.IsNullOrEmpty(propertyValue) && ListContainsField(spList.Fields, propertyName))
			{
				spItem.ParseAndSetFieldValue(propertyName, propertyValue);
			}
		}

		/// <summary>
		/// Linear scan that matches either the display title or the internal name, so "Status"
		/// matches a field with that title even if its internal name differs. The collection must
		/// have been loaded for the iteration to work.
		/// </summary>
		internal static bool ListContainsField(FieldCollection fields, string fieldName)
		{
			bool fieldExists = false;

			foreach (Field field in fields)
			{
				if (field.Title == fieldName || field.InternalName == fieldName)
				{
					fieldExists = true;
					break;
				}
			}
			return fieldExists;
		}

		/// <summary>
		/// Checks the item's own FieldValues instead of the list's fields, so only fields already
		/// loaded on the item can be set.
		/// </summary>
		internal static void SetProperty(ListItem spItem, string propertyName, string propertyValue)
		{
			if (!string.IsNullOrEmpty(propertyValue) && spItem.FieldValues.ContainsKey(propertyName))
			{
				spItem.ParseAndSetFieldValue(propertyName, propertyValue);
			}
		}

		/// <summary>
		/// Returns the lookup's display text; a value of any other type makes the cast throw.
		/// </summary>
		internal static string GetUserName(ListItem item, string propertyName)
		{
			string propertyValue = "";
			if (item.FieldValues.ContainsKey(propertyName) && item.FieldValues[propertyName] != null)
			{
				propertyValue = ((FieldLookupValue)item.FieldValues[propertyName]).LookupValue;
			}

			return propertyValue;
		}

		#endregion Methods
	}
}
