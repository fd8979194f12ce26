/*
 * Wraps a SharePoint client library Field behind read-only properties, so connector callers see
 * field metadata without handling the library type. Every getter reads the matching property of
 * the wrapped object at call time. Values therefore reflect whatever the client context has loaded
 * into it, and the library raises an error for properties that were not loaded. FieldTypeKind is
 * the only converted value; it passes through SPExtensions.ToSPFieldType. GetImplementation hands
 * back the wrapped Field for code that calls the library directly.
 */
using System;
using Microsoft.SharePoint.Client;

namespace ElbeRix.Flow.Connector.SharePoint.SPWrappedTypes
{
	using System;
	using Microsoft.SharePoint.Client;

	public class SPField : IProvidesImplementation<Field>
	{
		/// <summary>
		/// Set once by the constructor. Every property reads through it, so nothing is cached in
		/// this class.
		/// </summary>
		private readonly Field field;

		/// <summary>
		/// The reference is stored as given. A null field is not rejected here and fails only when
		/// a property is read.
		/// </summary>
		public SPField(Field field)
		{
			this.field = field;
		}

		public bool CanBeDeleted
		{
			get
			{
				return field.CanBeDeleted;
			}
		}

		public string DefaultValue
		{
			get
			{
				return field.DefaultValue;
			}
		}

		public string Description
		{
			get
			{
				return field.Description;
			}
		}

		public string Direction
		{
			get
			{
				return field.Direction;
			}
		}

		public bool EnforceUniqueValues
		{
			get
			{
				return field.EnforceUniqueValues;
			}
		}

		public string EntityPropertyName
		{
			get
			{
				return field.EntityPropertyName;
			}
		}

		/// <summary>
		/// Throws ArgumentOutOfRangeException from the conversion if the library reports a kind
		/// that has no case in ToSPFieldType.
		/// </summary>
		public SPFieldType FieldTypeKind
		{
			get
			{
				return field.FieldTypeKind.ToSPFieldType();
			}
		}

		public bool Filterable
		{
			get
			{
				return field.Filterable;
			}
		}

		public bool FromBaseType
		{
			get
			{
				return field.FromBaseType;
			}
		}

		public string Group
		{
			get
			{
				return field.Group;
			}
		}

		public bool Hidden
		{
			get
			{
				return field.Hidden;
			}
		}

		public Guid Id
		{
			get
			{
				return field.Id;
			}
		}

		public bool Indexed
		{
			get
			{
				return field.Indexed;
			}
		}

		public string InternalName
		{
			get
			{
				return field.InternalName;
			}
		}

		public string JSLink
		{
			get
			{
				return field.JSLink;
			}
		}

		public bool ReadOnlyField
		{
			get
			{
				return field.ReadOnlyField;
			}
		}

		public bool Required
		{
			get
			{
				return field.Required;
			}
		}

		public string SchemaXml
		{
			get
			{
				return field.SchemaXml;
			}
		}

		public string SchemaXmlWithResourceTokens
		{
			get
			{
				return field.SchemaXmlWithResourceTokens;
			}
		}

		public string Scope
		{
			get
			{
				return field.Scope;
			}
		}

		public bool Sealed
		{
			get
			{
				return field.Sealed;
			}
		}

		public bool Sortable
		{
			get
			{
				return field.Sortable;
			}
		}

		public string StaticName
		{
			get
			{
				return field.StaticName;
			}
		}

		public string Title
		{
			get
			{
				return field.Title;
			}
		}

		public string TypeAsString
		{
			get
			{
				return field.TypeAsString;
			}
		}

		public string TypeDisplayName
		{
			get
			{
				return field.TypeDisplayName;
			}
		}

		public string TypeShortDescription
		{
			get
			{
				return field.TypeShortDescription;
			}
		}

		public string ValidationFormula
		{
			get
			{
				return field.ValidationFormula;
			}
		}

		public string ValidationMessage
		{
			get
			{
				return field.ValidationMessage;
			}
		}

		public Field GetImplementation()
		{
			return field;
		}
	}
}
