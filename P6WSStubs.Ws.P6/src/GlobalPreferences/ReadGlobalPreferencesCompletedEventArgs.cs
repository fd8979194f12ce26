using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.GlobalPreferences
{
	[GeneratedCode("System.Web.Services", "4.0.30319.1")]
	[DesignerCategory("code")]
	[DebuggerStepThrough]
	public class ReadGlobalPreferencesCompletedEventArgs : AsyncCompletedEventArgs
	{
		private object[] results;

		public GlobalPreferences[] Result
		{
			get
			{
				RaiseExceptionIfNecessary();
				return (GlobalPreferences[])results[0];
			}
		}

		internal ReadGlobalPreferencesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
			: base(exception, cancelled, userState)
		{
			this.results = results;
		}
	}
}
