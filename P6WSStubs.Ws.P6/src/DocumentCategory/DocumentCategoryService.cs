using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System;
using P6WSStubs.Properties;

namespace P6WSStubs.Ws.P6.DocumentCategory
{
    /// <remarks/>
    [GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [DesignerCategoryAttribute("code")]
    [WebServiceBindingAttribute(Name = "DocumentCategoryPortBinding", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/DocumentCategory/V1")]
    [DebuggerStepThroughAttribute()]
    public class DocumentCategoryService : SoapHttpClientProtocol
    {

        private System.Threading.SendOrPostCallback CreateDocumentCategoriesOperationCompleted;

        private System.Threading.SendOrPostCallback ReadDocumentCategoriesOperationCompleted;

        private System.Threading.SendOrPostCallback UpdateDocumentCategoriesOperationCompleted;

        private System.Threading.SendOrPostCallback DeleteDocumentCategoriesOperationCompleted;

        private bool useDefaultCredentialsSetExplicitly;

        /// <remarks/>
        public DocumentCategoryService()
        {
            this.Url = Settings.Default.P6WSStubs_Ws_P6_DocumentCategory_DocumentCategoryService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true))
            {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else
            {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        /// <remarks/>
        public new string Url
        {
            get
            {
                return base.Url;
            }
            set
            {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false)))
                {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }

        /// <remarks/>
        public new bool UseDefaultCredentials
        {
            get
            {
                return base.UseDefaultCredentials;
            }
            set
            {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        /// <remarks/>
        public event CreateDocumentCategoriesCompletedEventHandler CreateDocumentCategoriesCompleted;

        /// <remarks/>
        public event ReadDocumentCategoriesCompletedEventHandler ReadDocumentCategoriesCompleted;

        /// <remarks/>
        public event UpdateDocumentCategoriesCompletedEventHandler UpdateDocumentCategoriesCompleted;

        /// <remarks/>
        public event DeleteDocumentCategoriesCompletedEventHandler DeleteDocumentCategoriesCompleted;

        /// <remarks/>
        [SoapDocumentMethodAttribute("CreateDocumentCategories", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("ObjectId", IsNullable = false)]
        [return: System.Xml.Serialization.XmlArrayAttribute("CreateDocumentCategoriesResponse", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/DocumentCategory/V1")]
        public int[] CreateDocumentCategories([System.Xml.Serialization.XmlArrayAttribute("CreateDocumentCategories", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/DocumentCategory/V1")]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable = false)] DocumentCategory[] CreateDocumentCategories1)
        {
            object[] results = this.Invoke("CreateDocumentCategories", new object[] {
                        CreateDocumentCategories1});
            return ((int[])(results[0]));
        }

        /// <remarks/>
        public void CreateDocumentCategoriesAsync(DocumentCategory[] CreateDocumentCategories1)
        {
            this.CreateDocumentCategoriesAsync(CreateDocumentCategories1, null);
        }

        /// <remarks/>
        public void CreateDocumentCategoriesAsync(DocumentCategory[] CreateDocumentCategories1, object userState)
        {
            if ((this.CreateDocumentCategoriesOperationCompleted == null))
            {
                this.CreateDocumentCategoriesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateDocumentCategoriesOperationCompleted);
            }
            this.InvokeAsync("CreateDocumentCategories", new object[] {
                        CreateDocumentCategories1}, this.CreateDocumentCategoriesOperationCompleted, userState);
        }

        private void OnCreateDocumentCategoriesOperationCompleted(object arg)
        {
            if ((this.CreateDocumentCategoriesCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateDocumentCategoriesCompleted(this, new CreateDocumentCategoriesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("ReadDocumentCategories", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlArrayAttribute("ReadDocumentCategoriesResponse", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/DocumentCategory/V1")]
        [return: System.Xml.Serialization.XmlArrayItemAttribute(IsNullable = false)]
        public DocumentCategory[] ReadDocumentCategories([System.Xml.Serialization.XmlElementAttribute("ReadDocumentCategories", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/DocumentCategory/V1")]
        ReadDocumentCategories ReadDocumentCategories1)
        {
            object[] results = this.Invoke("ReadDocumentCategories", new object[] {
                        ReadDocumentCategories1});
            return ((DocumentCategory[])(results[0]));
        }

        /// <remarks/>
        public void ReadDocumentCategoriesAsync(ReadDocumentCategories ReadDocumentCategories1)
        {
            this.ReadDocumentCategoriesAsync(ReadDocumentCategories1, null);
        }

        /// <remarks/>
        public void ReadDocumentCategoriesAsync(ReadDocumentCategories ReadDocumentCategories1, object userState)
        {
            if ((this.ReadDocumentCategoriesOperationCompleted == null))
            {
                this.ReadDocumentCategoriesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReadDocumentCategoriesOperationCompleted);
            }
            this.InvokeAsync("ReadDocumentCategories", new object[] {
                        ReadDocumentCategories1}, this.ReadDocumentCategoriesOperationCompleted, userState);
        }

        private void OnReadDocumentCategoriesOperationCompleted(object arg)
        {
            if ((this.ReadDocumentCategoriesCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReadDocumentCategoriesCompleted(this, new ReadDocumentCategoriesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("UpdateDocumentCategories", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("UpdateDocumentCategoriesResponse", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/DocumentCategory/V1")]
        public UpdateDocumentCategoriesResponse UpdateDocumentCategories([System.Xml.Serialization.XmlArrayAttribute("UpdateDocumentCategories", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/DocumentCategory/V1")]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable = false)] DocumentCategory[] UpdateDocumentCategories1)
        {
            object[] results = this.Invoke("UpdateDocumentCategories", new object[] {
                        UpdateDocumentCategories1});
            return ((UpdateDocumentCategoriesResponse)(results[0]));
        }

        /// <remarks/>
        public void UpdateDocumentCategoriesAsync(DocumentCategory[] UpdateDocumentCategories1)
        {
            this.UpdateDocumentCategoriesAsync(UpdateDocumentCategories1, null);
        }

        /// <remarks/>
        public void UpdateDocumentCategoriesAsync(DocumentCategory[] UpdateDocumentCategories1, object userState)
        {
            if ((this.UpdateDocumentCategoriesOperationCompleted == null))
            {
                this.UpdateDocumentCategoriesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateDocumentCategoriesOperationCompleted);
            }
            this.InvokeAsync("UpdateDocumentCategories", new object[] {
                        UpdateDocumentCategories1}, this.UpdateDocumentCategoriesOperationCompleted, userState);
        }

        private void OnUpdateDocumentCategoriesOperationCompleted(object arg)
        {
            if ((this.UpdateDocumentCategoriesCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateDocumentCategoriesCompleted(this, new UpdateDocumentCategoriesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("DeleteDocumentCategories", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("DeleteDocumentCategoriesResponse", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/DocumentCategory/V1")]
        public DeleteDocumentCategoriesResponse DeleteDocumentCategories([System.Xml.Serialization.XmlArrayAttribute("DeleteDocumentCategories", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/DocumentCategory/V1")]
        [System.Xml.Serialization.XmlArrayItemAttribute("ObjectId", IsNullable = false)] int[] DeleteDocumentCategories1)
        {
            object[] results = this.Invoke("DeleteDocumentCategories", new object[] {
                        DeleteDocumentCategories1});
            return ((DeleteDocumentCategoriesResponse)(results[0]));
        }

        /// <remarks/>
        public void DeleteDocumentCategoriesAsync(int[] DeleteDocumentCategories1)
        {
            this.DeleteDocumentCategoriesAsync(DeleteDocumentCategories1, null);
        }

        /// <remarks/>
        public void DeleteDocumentCategoriesAsync(int[] DeleteDocumentCategories1, object userState)
        {
            if ((this.DeleteDocumentCategoriesOperationCompleted == null))
            {
                this.DeleteDocumentCategoriesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteDocumentCategoriesOperationCompleted);
            }
            this.InvokeAsync("DeleteDocumentCategories", new object[] {
                        DeleteDocumentCategories1}, this.DeleteDocumentCategoriesOperationCompleted, userState);
        }

        private void OnDeleteDocumentCategoriesOperationCompleted(object arg)
        {
            if ((this.DeleteDocumentCategoriesCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteDocumentCategoriesCompleted(this, new DeleteDocumentCategoriesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        public new void CancelAsync(object userState)
        {
            base.CancelAsync(userState);
        }

        private bool IsLocalFileSystemWebService(string url)
        {
            if (((url == null) 
                        || (url == string.Empty)))
            {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0)))
            {
                return true;
            }
            return false;
        }
    }
}
