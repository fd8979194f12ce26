/*
 * Turns a SharePoint list item into a flat object of strings, dates and a percentage, and writes
 * part of it back. Reading goes through SharepointProperties.GetProperty, which yields an empty
 * string for a missing or null field. The constructor leaves the typed properties null in that
 * case and parses them otherwise. Saving sets seven fields on the client item through
 * SharepointProperties.SetProperty: Title, PercentComplete, Body, StartDate, DueDate, Priority and
 * Status. SetProperty skips empty values and fields the list lacks. The remaining properties, such
 * as ID, Created and Author, are read but never written back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.SharePoint.Client;
using System.Globalization;

namespace ElbeRix.Flow.Connector.SharePoint
{
	public class SharepointListItem
	{
		#region Fields

		private string _Title;
		private decimal? _PercentComplete;
		private string _ID;
		private string _Modified;
		private string _Created;
		private string _Author;
		private string _Attachments;
		private string _Body;
		private DateTime? _StartDate;
		private DateTime? _DueDate;
		private string _TaskGroup;
		private string _Priority;
		private string _Status;
		private string _Order;
		private string _AuthorName;
		private string _DisplayName;

		#endregion Fields

		#region Properties

		public string ID { get => _ID; set => _ID = value; }
		public string Title { get => _Title; set => _Title = value; }
		public string AuthorName { get => _AuthorName; set => _AuthorName = value; }
		public string DisplayName { get => _DisplayName; set => _DisplayName = value; }
		public string Created { get => _Created; set => _Created = value; }
		public decimal? PercentComplete { get => _PercentComplete; set => _PercentComplete = value; }
		public string Modified { get => _Modified; set => _Modified = value; }
		public string Author { get => _Author; set => _Author = value; }
		public string Attachments { get => _Attachments; set => _Attachments = value; }
		public string Body { get => _Body; set => _Body = value; }
		public DateTime? StartDate { get => _StartDate; set => _StartDate = value; }
		public DateTime? DueDate { get => _DueDate; set => _DueDate = value; }
		public string TaskGroup { get => _TaskGroup; set => _TaskGroup = value; }
		public string Priority { get => _Priority; set => _Priority = value; }
		public string Status { get => _Status; set => _Status = value; }
		public string Order { get => _Order; set => _Order = value; }

		#endregion Properties

		#region Methods

		/// <summary>
		/// The only way to read an item, since the constructor is private. Exceptions from reading
		/// a field propagate to the caller.
		/// </summary>
		internal static SharepointListItem Get(ListItem item)
		{
			return new SharepointListItem(item);
		}
		/// <summary>
		/// Does nothing when spItem is null. Values are only assigned to the client-side item; no
		/// update or query is issued here, so the caller must submit them. The lcid selects the
		/// culture used to format numbers and dates. An unknown lcid makes the CultureInfo
		/// constructor throw before any field is set.
		/// </summary>
		internal static void Save(List spList, ListItem spItem, SharepointListItem details, int lcid)
		{
			if (spItem != null)
			{
				try
				{
					CultureInfo currentCulture = new CultureInfo(lcid);
					// Title
					SharepointProperties.SetProperty(spList, spItem, SharepointProperties.Title, details.Title);
					// PercentComplete
					if (details.PercentComplete != 0.00M)
					{
						// A null percentage also passes the check above, since null is not equal
						// to zero. Convert.ToString turns it into an empty string, which
						// SetProperty then skips. Zero is skipped by the check itself, so neither
						// value can clear the field. For example, 0.5 with lcid 1031 gives "0,5".
						var percentComplete = Convert.ToString(details.PercentComplete, currentCulture); // Set the percentage complete for the task
						SharepointProperties.SetProperty(spList, spItem, SharepointProperties.PercentComplete, percentComplete);
					}
					// Body
					SharepointProperties.SetProperty(spList, spItem, SharepointProperties.Body, details.Body);

					// Start Date
					if (details.StartDate != null)
					{
						// Written in the culture's short date pattern, so the text sent depends on
						// the lcid given and the time of day is dropped.
						SharepointProperties.SetProperty(spList, spItem, SharepointProperties.StartDate, details.StartDate.Value.ToString("d", currentCulture));
					}

					// Due Date
					if (details.DueDate != null)
					{
						SharepointProperties.SetProperty(spList, spItem, SharepointProperties.DueDate, details.DueDate.Value.ToString("d", currentCulture));
					}

					// Priority
					SharepointProperties.SetProperty(spList, spItem, SharepointProperties.Priority, details.Priority);

					// Status
					SharepointProperties.SetProperty(spList, spItem, SharepointProperties.Status, details.Status);
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
		}

		/// <summary>
		/// Reading stops at the first failing field, whose error reaches the caller.
		/// </summary>
		private SharepointListItem(ListItem item)
		{
			try
			{
				this.Title = SharepointProperties.GetProperty(item, SharepointProperties.Title);

				// GetProperty converts the stored value with the current thread culture, and
				// decimal.Parse below reads it with the same culture, so a value like 0.5 survives
				// the round trip. An empty string means missing or null and leaves PercentComplete
				// null.
				string strValue = SharepointProperties.GetProperty(item, SharepointProperties.PercentComplete);

				if (strValue != "")
					this.PercentComplete = decimal.Parse(strValue);
				this.ID = SharepointProperties.GetProperty(item, SharepointProperties.ID);
				this.Modified = SharepointProperties.GetProperty(item, SharepointProperties.Modified);
				this.Created = SharepointProperties.GetProperty(item, SharepointProperties.Created);
				this.Author = SharepointProperties.GetProperty(item, SharepointProperties.Author);
				this.Attachments = SharepointProperties.GetProperty(item, SharepointProperties.Attachments);
				this.Body = SharepointProperties.GetProperty(item, SharepointProperties.Body);

				// Dates likewise pass through ToString and DateTime.Parse in the current culture.
				// Detail finer than the formatted text, such as milliseconds, is lost.
				strValue = SharepointProperties.GetProperty(item, SharepointProperties.StartDate);

				if (strValue != "")
					this.StartDate = DateTime.Parse(strValue);

				strValue = SharepointProperties.GetProperty(item, SharepointProperties.DueDate);

				if (strValue != "")
					this.DueDate = DateTime.Parse(strValue);

				this.TaskGroup = SharepointProperties.GetProperty(item, SharepointProperties.TaskGroup);
				this.Priority = SharepointProperties.GetProperty(item, SharepointProperties.Priority);
				this.Status = SharepointProperties.GetProperty(item, SharepointProperties.Status);
				this.Order = SharepointProperties.GetProperty(item, SharepointProperties.Order);
				// Author above holds the field value's string form; this line reads the lookup's
				// display value instead. It throws InvalidCastException if the Author value is not
				// a FieldLookupValue.
				this.AuthorName = SharepointProperties.GetUserName(item, SharepointProperties.Author);
				this.DisplayName = SharepointProperties.GetProperty(item, SharepointProperties.DisplayName);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		#endregion Methods
	}
}
