using System.Collections.Generic;
using Seagull.Services.PrintScheduler.Contracts;

namespace Seagull.Services.PrintScheduler
{
    /// <summary>
    /// Encapsulates the configuration for a document anticipated to print a single document
    /// </summary>
    public class Document
    {
        private Dictionary<string, string> _namedDataSources;
        private Dictionary<string, string> _queryPromptFields;
        private Dictionary<string, string> _dataEntryFields;
        private Dictionary<string, string> _globalDataFields;
        private PrintSetup _printSetup;
        /// <summary>
        /// Base ctor
        /// </summary>
        public Document()
        {
            this._namedDataSources = new Dictionary<string, string>();
            this._queryPromptFields = new Dictionary<string, string>();
            this._dataEntryFields = new Dictionary<string, string>();
            this._globalDataFields = new Dictionary<string, string>();
            this._printSetup = new PrintSetup();
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="source">object to copy from</param>
        public Document(Document source)
        {
            // Each dictionary is rebuilt so adding or removing entries on the copy leaves the
            // source unchanged.
            CloneDictionary(source._namedDataSources, out this._namedDataSources);
            CloneDictionary(source._queryPromptFields, out this._queryPromptFields);
            CloneDictionary(source._dataEntryFields, out this._dataEntryFields);
            CloneDictionary(source._globalDataFields, out this._globalDataFields);
            this._printSetup = new PrintSetup(source.PrintSetup);
        }

        /// <summary>
        /// Overrides the default value for a named data source.
        /// </summary>
        public Dictionary<string, string> NamedDataSourceFields
        {
            get { return _namedDataSources; }
            // Stores the caller's instance as is, so later changes to it show up here, and accepts
            // null, unlike the PrintSetup setter.
            set { _namedDataSources = value; }
        }

        /// <summary>
        /// Specifies values for Prompt fields in a format instead of prompting.
        /// </summary>
        public Dictionary<string, string> QueryPromptFields
        {
            get { return _queryPromptFields; }
            set { _queryPromptFields = value; }
        }

        /// <summary>
        /// Specifies values for Date Time fields in a format instead of prompting.
        /// </summary>
        public Dictionary<string, string> DataEntryFields
        {
            get { return _dataEntryFields; }
            set { _dataEntryFields = value; }
        }

        /// <summary>
        /// Specifies values for global data fields in a format instead of prompting.
        /// </summary>
        public Dictionary<string, string> GlobalDataFields
        {
            get { return _globalDataFields; }
            set { _globalDataFields = value; }
        }

        /// <summary>
        /// Specifies the Print Setup for the format.
        /// </summary>
        public PrintSetup PrintSetup
        {
            get { return _printSetup; }
            set
            {
                // Null becomes a default setup, so the getter and GetLabelFormatProperties never
                // see null.
                if (null == value)
                {
                    _printSetup = new PrintSetup();
                    return;
                }
                // Stores a copy, so later changes to value do not affect this document.
                _printSetup = new PrintSetup(value);
            }
        }

        /// <summary>
        /// Converts to a label format properties data contract. 
        /// </summary>
        /// <returns>New DocumentProperties instance.</returns>
        internal DocumentProperties GetLabelFormatProperties()
        {
            // Print setup values are copied one by one, but the four dictionaries are passed by
            // reference, so the returned contract shares them with this document.
            return new DocumentProperties
            {
                CopiesPerSerialNumber = this.PrintSetup.CopiesPerSerialNumber,
                Printer = this.PrintSetup.Printer,
                RecordRange = this.PrintSetup.RecordRange,
                ReloadTextDatabaseFields = this.PrintSetup.ReloadTextDatabaseFields,
                ReloadTextDatabaseFieldChanged = this.PrintSetup.ReloadTextDatabasePropertyChanged,
                SerialNumbers = this.PrintSetup.SerialNumbers,
                StartingPosition = this.PrintSetup.StartingPosition,

                GlobalDataFields = GlobalDataFields,
                NamedDataSourceFields = NamedDataSourceFields,
                DataEntryFields = DataEntryFields,
                QueryPromptFields = QueryPromptFields,
            };
        }

        /// <summary>
        /// Builds a new dictionary with the default comparer, so a custom comparer on the source,
        /// such as a case-insensitive one, is not carried over. The source must not be null, since
        /// enumerating a null dictionary throws. Keys and values are strings, so copying the
        /// entries is enough to make the clone independent.
        /// </summary>
        private void CloneDictionary(Dictionary<string, string> source, out Dictionary<string, string> destination)
        {
            destination = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> entry in source)
            {
                destination.Add(entry.Key, entry.Value);
            }
        }
    }
}
