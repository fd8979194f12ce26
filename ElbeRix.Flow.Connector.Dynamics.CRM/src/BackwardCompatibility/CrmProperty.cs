/*
 * Wraps one CRM attribute as an editable property: a name, entity and control name, a value held
 * as a string, a CLR type, default value and index, and optional option rows. The dictionary
 * constructor binds the property to a shared dictionary keyed by Name, which SetValue later writes
 * into. The typed constructor fills the descriptive fields instead. VariableSpace is kept out of
 * XML serialization.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Connector.Dynamics.CRM.BackwardCompatibility {
	[Serializable]
	public class CrmProperty {
		bool bReadOnly;
        string entityName = string.Empty;
        string sName = string.Empty;
		string controlName = string.Empty;
		bool required = true;
		/// <summary>
		/// The value is stored only as a string; Value and ToString both read this field, and
		/// ToString turns null into an empty string.
		/// </summary>
		string stringValue = "";
		object defaultValue;
	    int defaultIndex;

	    List<string[]> lOptions;
		Dictionary<string,object> dictionary;

		string typeName=string.Empty;
		WorkflowVariableCollection _VariableSpace;
		private Type type;

		internal CrmProperty(){}

		/// <summary>
		/// Binds to an existing dictionary entry; value must not be null, because its ToString
		/// result becomes the stored string.
		/// </summary>
		public CrmProperty(Dictionary<string, object> dictionary, string key, object value,WorkflowVariableCollection variableSpace)
		{
			this.dictionary=dictionary;
			this.sName=key;
			this.stringValue=value.ToString();
			_VariableSpace=variableSpace;
		}

		/// <summary>
		/// type must not be null, because typeName is read from type.Name at the end.
		/// </summary>
		public CrmProperty(string entityName, string sName, string cName, string value, int defaultIndex, object defaultValue, Type type, bool bReadOnly, bool required, List<string[]> lOptions)
		{
            this.entityName = entityName;
		    this.sName=sName;
			this.controlName=cName;
			this.stringValue=value;
			this.type=type;
			this.bReadOnly=bReadOnly;
			this.required=required;
			this.defaultValue=defaultValue;
		    this.defaultIndex = defaultIndex;
			if (lOptions!=null) this.lOptions=lOptions;
			this.typeName=type.Name;
		}

		[XmlIgnore]
		public WorkflowVariableCollection VariableSpace{
			get{return _VariableSpace;}
			set{_VariableSpace=value;}
		}

		public Type Type
		{ 
			get{return type;}
		}
		public Type EditorType
		{
			// DateTime and string are both edited as plain text; every other type, including null,
			// is returned unchanged.
			get{
			if (type==typeof(DateTime)
				|| type==typeof(string))
				return typeof(string);
			else
				return type;
			}
		}

		public bool ReadOnly 
		{
			get{return bReadOnly;}
		}

        public int DefaultIndex {
		    get { return defaultIndex; }
		}

		public string Name 
		{
			get{return sName;}
		    set { sName = value; }
		}

        public string TypeName {
            get { return typeName; }
            set { typeName = value; }
	    }

        public string EntityName {
            get { return entityName; }
            set { entityName = value; }
		}

		public string ControlName
		{
			get{ return controlName;}
		    set { controlName = value; }
		}

		public bool Required
		{
			get{return required;}
		}

		public object Value 
		{
			get{return this.stringValue;}
			// The setter casts rather than converts, so assigning anything other than a string or
			// null throws InvalidCastException.
			set{this.stringValue=(string)value;}
		}

		public object DefaultValue
		{
			get{return this.defaultValue;}
			set{this.defaultValue=value;}
		}

	    public List<string[]> Options {
	        get { return lOptions; }
	        set { lOptions = value; }
	    }

	    public override string ToString() {
			return stringValue??"";
		}

		public bool ShowName
		{
			get{return  true;}
		}

        public string Category
        {
            get { return ""; }
        }

		public void SetDictionary(Dictionary<string,object> Dictionary)
		{
			dictionary=Dictionary;
		}

		/// <summary>
		/// Keeps the local string and the dictionary entry in step. The dictionary must have been
		/// supplied through the first constructor or SetDictionary. A non-string value throws in
		/// the Value setter before the dictionary is touched. The entry is written under the
		/// current Name, so renaming first leaves any old key in place.
		/// </summary>
		public void SetValue(object Value)
		{
			this.Value=Value;
			dictionary[Name]=Value;
		}		
	}
}
