/*
 * Two certificate store kinds: X509Store is 0, Directory is 1.
 */
namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    public enum StoreType
	{
		X509Store,
		Directory
	} ;
}
