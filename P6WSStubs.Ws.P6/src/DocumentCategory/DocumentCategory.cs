using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.DocumentCategory
{

    #region DataObject
    /// <remarks/>
    [Serializable()]
    [DesignerCategoryAttribute("code")]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [XmlTypeAttribute(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/DocumentCategory/V1")]
    public class DocumentCategory
    {

        private System.Nullable<System.DateTime> createDateField;

        private bool createDateFieldSpecified;

        private string createUserField;

        private System.Nullable<System.DateTime> lastUpdateDateField;

        private bool lastUpdateDateFieldSpecified;

        private string lastUpdateUserField;

        private string nameField;

        private int objectIdField;

        private bool objectIdFieldSpecified;

        private int sequenceNumberField;

        private bool sequenceNumberFieldSpecified;

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true)]
        public System.Nullable<System.DateTime> CreateDate
        {
            get
            {
                return this.createDateField;
            }
            set
            {
                this.createDateField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool CreateDateSpecified
        {
            get
            {
                return this.createDateFieldSpecified;
            }
            set
            {
                this.createDateFieldSpecified = value;
            }
        }

        /// <remarks/>
        public string CreateUser
        {
            get
            {
                return this.createUserField;
            }
            set
            {
                this.createUserField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(IsNullable = true)]
        public System.Nullable<System.DateTime> LastUpdateDate
        {
            get
            {
                return this.lastUpdateDateField;
            }
            set
            {
                this.lastUpdateDateField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool LastUpdateDateSpecified
        {
            get
            {
                return this.lastUpdateDateFieldSpecified;
            }
            set
            {
                this.lastUpdateDateFieldSpecified = value;
            }
        }

        /// <remarks/>
        public string LastUpdateUser
        {
            get
            {
                return this.lastUpdateUserField;
            }
            set
            {
                this.lastUpdateUserField = value;
            }
        }

        /// <remarks/>
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        /// <remarks/>
        public int ObjectId
        {
            get
            {
                return this.objectIdField;
            }
            set
            {
                this.objectIdField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool ObjectIdSpecified
        {
            get
            {
                return this.objectIdFieldSpecified;
            }
            set
            {
                this.objectIdFieldSpecified = value;
            }
        }

        /// <remarks/>
        public int SequenceNumber
        {
            get
            {
                return this.sequenceNumberField;
            }
            set
            {
                this.sequenceNumberField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool SequenceNumberSpecified
        {
            get
            {
                return this.sequenceNumberFieldSpecified;
            }
            set
            {
                this.sequenceNumberFieldSpecified = value;
            }
        }
    }
    #endregion

    #region DeleteResponse
    /// <remarks/>
    [Serializable()]
    [DesignerCategoryAttribute("code")]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [XmlTypeAttribute(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/DocumentCategory/V1")]
    public class DeleteDocumentCategoriesResponse
    {

        private bool returnField;

        /// <remarks/>
        public bool Return
        {
            get
            {
                return this.returnField;
            }
            set
            {
                this.returnField = value;
            }
        }
    }
    #endregion

    #region UpdateResponse
    /// <remarks/>
    [Serializable()]
    [DesignerCategoryAttribute("code")]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [XmlTypeAttribute(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/DocumentCategory/V1")]
    public class UpdateDocumentCategoriesResponse
    {

        private bool returnField;

        /// <remarks/>
        public bool Return
        {
            get
            {
                return this.returnField;
            }
            set
            {
                this.returnField = value;
            }
        }
    }
    #endregion
    

    #region Requests
    /// <remarks/>
    [Serializable()]
    [DesignerCategoryAttribute("code")]
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    [XmlTypeAttribute(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/DocumentCategory/V1")]
    public class ReadDocumentCategories
    {

        private DocumentCategoryFieldType[] fieldField;

        private string filterField;

        private string orderByField;

        /// <remarks/>
        [XmlElementAttribute("Field")]
        public DocumentCategoryFieldType[] Field
        {
            get
            {
                return this.fieldField;
            }
            set
            {
                this.fieldField = value;
            }
        }

        /// <remarks/>
        public string Filter
        {
            get
            {
                return this.filterField;
            }
            set
            {
                this.filterField = value;
            }
        }

        /// <remarks/>
        public string OrderBy
        {
            get
            {
                return this.orderByField;
            }
            set
            {
                this.orderByField = value;
            }
        }
    }
    #endregion
    
    #region Service
    /// <remarks/>
    [GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [DesignerCategoryAttribute("code")]
    [DebuggerStepThroughAttribute()]
    public class CreateDocumentCategoriesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {

        private object[] results;

        internal CreateDocumentCategoriesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <remarks/>
        public int[] Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((int[])(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [DesignerCategoryAttribute("code")]
    [DebuggerStepThroughAttribute()]
    public class ReadDocumentCategoriesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {

        private object[] results;

        internal ReadDocumentCategoriesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <remarks/>
        public DocumentCategory[] Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((DocumentCategory[])(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [DesignerCategoryAttribute("code")]
    [DebuggerStepThroughAttribute()]
    public class UpdateDocumentCategoriesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {

        private object[] results;

        internal UpdateDocumentCategoriesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <remarks/>
        public UpdateDocumentCategoriesResponse Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((UpdateDocumentCategoriesResponse)(this.results[0]));
            }
        }
    }
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [DesignerCategoryAttribute("code")]
    [DebuggerStepThroughAttribute()]
    public class DeleteDocumentCategoriesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {

        private object[] results;

        internal DeleteDocumentCategoriesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <remarks/>
        public DeleteDocumentCategoriesResponse Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((DeleteDocumentCategoriesResponse)(this.results[0]));
            }
        }
    }
    #endregion
}
