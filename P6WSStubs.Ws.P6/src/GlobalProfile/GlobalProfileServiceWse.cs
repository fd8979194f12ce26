using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using Microsoft.Web.Services3;
using P6WSStubs.Properties;

namespace P6WSStubs.Ws.P6.GlobalProfile
{
	[GeneratedCode("System.Web.Services", "4.0.30319.1")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[WebServiceBinding(Name = "GlobalProfilePortBinding", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/GlobalProfile/V1")]
	public class GlobalProfileServiceWse : WebServicesClientProtocol
	{

		private SendOrPostCallback CreateGlobalProfilesOperationCompleted;

		private SendOrPostCallback ReadGlobalProfilesOperationCompleted;

		private SendOrPostCallback UpdateGlobalProfilesOperationCompleted;

		private SendOrPostCallback DeleteGlobalProfilesOperationCompleted;

		private bool useDefaultCredentialsSetExplicitly;

		public new string Url
		{
			get
			{
				return base.Url;
			}
			set
			{
				if (IsLocalFileSystemWebService(base.Url) && !useDefaultCredentialsSetExplicitly && !IsLocalFileSystemWebService(value))
				{
					base.UseDefaultCredentials = false;
				}
				base.Url = value;
			}
		}

		public new bool UseDefaultCredentials
		{
			get
			{
				return base.UseDefaultCredentials;
			}
			set
			{
				base.UseDefaultCredentials = value;
				useDefaultCredentialsSetExplicitly = true;
			}
		}

		public event CreateGlobalProfilesCompletedEventHandler CreateGlobalProfilesCompleted;

		public event ReadGlobalProfilesCompletedEventHandler ReadGlobalProfilesCompleted;

		public event UpdateGlobalProfilesCompletedEventHandler UpdateGlobalProfilesCompleted;

		public event DeleteGlobalProfilesCompletedEventHandler DeleteGlobalProfilesCompleted;

		public GlobalProfileServiceWse()
		{
			Url = Settings.Default.P6WSStubs_Ws_P6_GlobalProfile_GlobalProfileService;
			if (IsLocalFileSystemWebService(Url))
			{
				UseDefaultCredentials = true;
				useDefaultCredentialsSetExplicitly = false;
			}
			else
			{
				useDefaultCredentialsSetExplicitly = true;
			}
		}

		[SoapDocumentMethod("CreateGlobalProfiles", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
		[return: XmlArrayItem("ObjectId", IsNullable = false)]
		[return: XmlArray("CreateGlobalProfilesResponse", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/GlobalProfile/V1")]
		public int[] CreateGlobalProfiles([XmlArray("CreateGlobalProfiles", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/GlobalProfile/V1"), XmlArrayItem(IsNullable = false)] GlobalProfile[] CreateGlobalProfiles1)
		{
			object[] array = Invoke("CreateGlobalProfiles", new object[1] { CreateGlobalProfiles1 });
			return (int[])array[0];
		}

		public void CreateGlobalProfilesAsync(GlobalProfile[] CreateGlobalProfiles1)
		{
			CreateGlobalProfilesAsync(CreateGlobalProfiles1, null);
		}

		public void CreateGlobalProfilesAsync(GlobalProfile[] CreateGlobalProfiles1, object userState)
		{
			if (CreateGlobalProfilesOperationCompleted == null)
			{
				CreateGlobalProfilesOperationCompleted = OnCreateGlobalProfilesOperationCompleted;
			}
			InvokeAsync("CreateGlobalProfiles", new object[1] { CreateGlobalProfiles1 }, CreateGlobalProfilesOperationCompleted, userState);
		}

		private void OnCreateGlobalProfilesOperationCompleted(object arg)
		{
			CreateGlobalProfilesCompleted?.Invoke(this, new CreateGlobalProfilesCompletedEventArgs(((InvokeCompletedEventArgs)arg).Results, ((InvokeCompletedEventArgs)arg).Error, ((InvokeCompletedEventArgs)arg).Cancelled, ((InvokeCompletedEventArgs)arg).UserState));
		}

		[SoapDocumentMethod("ReadGlobalProfiles", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
		[return: XmlArrayItem(IsNullable = false)]
		[return: XmlArray("ReadGlobalProfilesResponse", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/GlobalProfile/V1")]
		public GlobalProfile[] ReadGlobalProfiles([XmlElement("ReadGlobalProfiles", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/GlobalProfile/V1")] ReadGlobalProfiles ReadGlobalProfiles1)
		{
			object[] array = Invoke("ReadGlobalProfiles", new object[1] { ReadGlobalProfiles1 });
			return (GlobalProfile[])array[0];
		}

		public void ReadGlobalProfilesAsync(ReadGlobalProfiles ReadGlobalProfiles1)
		{
			ReadGlobalProfilesAsync(ReadGlobalProfiles1, null);
		}

		public void ReadGlobalProfilesAsync(ReadGlobalProfiles ReadGlobalProfiles1, object userState)
		{
			if (ReadGlobalProfilesOperationCompleted == null)
			{
				ReadGlobalProfilesOperationCompleted = OnReadGlobalProfilesOperationCompleted;
			}
			InvokeAsync("ReadGlobalProfiles", new object[1] { ReadGlobalProfiles1 }, ReadGlobalProfilesOperationCompleted, userState);
		}

		private void OnReadGlobalProfilesOperationCompleted(object arg)
		{
			ReadGlobalProfilesCompleted?.Invoke(this, new ReadGlobalProfilesCompletedEventArgs(((InvokeCompletedEventArgs)arg).Results, ((InvokeCompletedEventArgs)arg).Error, ((InvokeCompletedEventArgs)arg).Cancelled, ((InvokeCompletedEventArgs)arg).UserState));
		}

		[SoapDocumentMethod("UpdateGlobalProfiles", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
		[return: XmlElement("UpdateGlobalProfilesResponse", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/GlobalProfile/V1")]
		public UpdateGlobalProfilesResponse UpdateGlobalProfiles([XmlArray("UpdateGlobalProfiles", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/GlobalProfile/V1"), XmlArrayItem(IsNullable = false)] GlobalProfile[] UpdateGlobalProfiles1)
		{
			object[] array = Invoke("UpdateGlobalProfiles", new object[1] { UpdateGlobalProfiles1 });
			return (UpdateGlobalProfilesResponse)array[0];
		}

		public void UpdateGlobalProfilesAsync(GlobalProfile[] UpdateGlobalProfiles1)
		{
			UpdateGlobalProfilesAsync(UpdateGlobalProfiles1, null);
		}

		public void UpdateGlobalProfilesAsync(GlobalProfile[] UpdateGlobalProfiles1, object userState)
		{
			if (UpdateGlobalProfilesOperationCompleted == null)
			{
				UpdateGlobalProfilesOperationCompleted = OnUpdateGlobalProfilesOperationCompleted;
			}
			InvokeAsync("UpdateGlobalProfiles", new object[1] { UpdateGlobalProfiles1 }, UpdateGlobalProfilesOperationCompleted, userState);
		}

		private void OnUpdateGlobalProfilesOperationCompleted(object arg)
		{
			UpdateGlobalProfilesCompleted?.Invoke(this, new UpdateGlobalProfilesCompletedEventArgs(((InvokeCompletedEventArgs)arg).Results, ((InvokeCompletedEventArgs)arg).Error, ((InvokeCompletedEventArgs)arg).Cancelled, ((InvokeCompletedEventArgs)arg).UserState));
		}

		[SoapDocumentMethod("DeleteGlobalProfiles", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
		[return: XmlElement("DeleteGlobalProfilesResponse", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/GlobalProfile/V1")]
		public DeleteGlobalProfilesResponse DeleteGlobalProfiles([XmlArray("DeleteGlobalProfiles", Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/GlobalProfile/V1"), XmlArrayItem("ObjectId", IsNullable = false)] int[] DeleteGlobalProfiles1)
		{
			object[] array = Invoke("DeleteGlobalProfiles", new object[1] { DeleteGlobalProfiles1 });
			return (DeleteGlobalProfilesResponse)array[0];
		}

		public void DeleteGlobalProfilesAsync(int[] DeleteGlobalProfiles1)
		{
			DeleteGlobalProfilesAsync(DeleteGlobalProfiles1, null);
		}

		public void DeleteGlobalProfilesAsync(int[] DeleteGlobalProfiles1, object userState)
		{
			if (DeleteGlobalProfilesOperationCompleted == null)
			{
				DeleteGlobalProfilesOperationCompleted = OnDeleteGlobalProfilesOperationCompleted;
			}
			InvokeAsync("DeleteGlobalProfiles", new object[1] { DeleteGlobalProfiles1 }, DeleteGlobalProfilesOperationCompleted, userState);
		}

		private void OnDeleteGlobalProfilesOperationCompleted(object arg)
		{
			DeleteGlobalProfilesCompleted?.Invoke(this, new DeleteGlobalProfilesCompletedEventArgs(((InvokeCompletedEventArgs)arg).Results, ((InvokeCompletedEventArgs)arg).Error, ((InvokeCompletedEventArgs)arg).Cancelled, ((InvokeCompletedEventArgs)arg).UserState));
		}

		public new void CancelAsync(object userState)
		{
			base.CancelAsync(userState);
		}

		private bool IsLocalFileSystemWebService(string url)
		{
			if (url == null || url == string.Empty)
			{
				return false;
			}
			Uri uri = new Uri(url);
			if (uri.Port >= 1024 && string.Compare(uri.Host, "localHost", StringComparison.OrdinalIgnoreCase) == 0)
			{
				return true;
			}
			return false;
		}
	}
}
