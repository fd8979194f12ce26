/*
 * Wraps the library's FieldStringValues. It exposes the FieldValues dictionary of field names to
 * string forms and returns the wrapped object through GetImplementation.
 */
using System.Collections.Generic;
using Microsoft.SharePoint.Client;

namespace ElbeRix.Flow.Connector.SharePoint.SPWrappedTypes
{
	using System.Collections.Generic;
	using Microsoft.SharePoint.Client;

	public class SPFieldStringValues : IProvidesImplementation<FieldStringValues>
	{
		private readonly FieldStringValues fieldStringValues;

		public SPFieldStringValues(FieldStringValues fieldStringValues)
		{
			this.fieldStringValues = fieldStringValues;
		}

		public Dictionary<string, string> FieldValues
		{
			get
			{
				// Hands out the wrapped object's dictionary; this getter makes no copy of its own.
				return fieldStringValues.FieldValues;
			}
		}

		public FieldStringValues GetImplementation()
		{
			return fieldStringValues;
		}
	}
}
