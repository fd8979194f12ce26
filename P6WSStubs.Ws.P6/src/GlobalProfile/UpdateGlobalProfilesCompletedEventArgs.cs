using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.GlobalProfile
{
	[GeneratedCode("System.Web.Services", "4.0.30319.1")]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	public class UpdateGlobalProfilesCompletedEventArgs : AsyncCompletedEventArgs
	{
		private object[] results;

		public UpdateGlobalProfilesResponse Result
		{
			get
			{
				RaiseExceptionIfNecessary();
				return (UpdateGlobalProfilesResponse)results[0];
			}
		}

		internal UpdateGlobalProfilesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
			: base(exception, cancelled, userState)
		{
			this.results = results;
		}
	}
}
