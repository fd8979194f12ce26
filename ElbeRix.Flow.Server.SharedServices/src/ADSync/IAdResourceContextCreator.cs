/*
 * Creates directory resource contexts and reports whether the configuration is usable or empty.
 */
namespace ElbeRix.Flow.Server.SharedServices.ADSync
{
    public interface IAdResourceContextCreator
	{
		IAdResourceContext GetAdResourceContext();
		bool OkConfig();
		bool HasEmptyConfig();
	}
}
