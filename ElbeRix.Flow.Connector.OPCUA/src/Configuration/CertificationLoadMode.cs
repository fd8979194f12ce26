/*
 * File and PrivateKeyStore are aliases of Referenced (0); only Embedded differs, at 1.
 */
namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    public enum CertificationLoadMode
	{
		Referenced,
		Embedded,
		File = Referenced,
		PrivateKeyStore = Referenced
	};
}
