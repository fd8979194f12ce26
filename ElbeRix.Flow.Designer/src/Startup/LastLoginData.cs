/*
 * Carries a server name and login together as two plain settable strings.
 */
namespace ElbeRix.Flow.Designer.Startup
{
	public class LastLoginData
	{	
		public string Server{get;set;}
		public string Login{get;set;}
	}
}
