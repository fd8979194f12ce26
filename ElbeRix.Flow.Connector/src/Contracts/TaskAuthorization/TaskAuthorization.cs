using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.TaskAuthorization
{
    /// <summary>Credentials handed to a task when it is executed.</summary>
    public interface ITaskAuthorization
    {
    }

    /// <summary>User name and password of the signed-in user for the connector instance.</summary>
    public class BasicAuthorization : ITaskAuthorization
    {
        public string Username { get; set; }

        public string Password { get; set; }
    }

    /// <summary>A bearer token of the caller.</summary>
    public class OAuth2Authorization : ITaskAuthorization
    {
        public string Token { get; set; }
    }

    /// <summary>A kind of credentials a task needs.</summary>
    public interface IAuthorizationDefinition
    {
    }

    /// <summary>The task needs user name and password (BasicAuthorization).</summary>
    public class BasicAuthorizationDefinition : IAuthorizationDefinition
    {
    }

    /// <summary>What a task needs to be authorized.</summary>
    public interface IAuthorizationRequirements
    {
        IEnumerable<IAuthorizationDefinition> Requirements { get; }
    }

    /// <summary>Settings a task may consult when it states its requirements.</summary>
    public interface IAuthorizationConfiguration
    {
    }
}
