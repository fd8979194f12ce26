namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    /// <summary>
    /// No explicit values, so Anonymous is 0 and each following member adds one. Append new members
    /// at the end.
    /// </summary>
    public enum IdentityMode
	{
		Anonymous,
		Username,
		Certificate,
        // workaround to map the SDK <see cref="UserIdentityToken"/> serialisation
        // Issue deserializes token schema and overwrites is as uanull token
        IdentityToken
	};
}
