// Stand-in for WSE 3.0 (Microsoft.Web.Services3.Design): policies and their assertions.
using System.Collections.ObjectModel;

namespace Microsoft.Web.Services3.Design
{
    /// <summary>The assertions whose filters process the messages of a proxy.</summary>
    public class Policy
    {
        public Collection<PolicyAssertion> Assertions { get; } = new Collection<PolicyAssertion>();
    }

    /// <summary>Creates the filters of one policy assertion; a null filter means the assertion does nothing at that point.</summary>
    public abstract class PolicyAssertion
    {
        public abstract SoapFilter CreateClientInputFilter(FilterCreationContext context);

        public abstract SoapFilter CreateClientOutputFilter(FilterCreationContext context);

        public abstract SoapFilter CreateServiceInputFilter(FilterCreationContext context);

        public abstract SoapFilter CreateServiceOutputFilter(FilterCreationContext context);
    }

    /// <summary>An assertion that secures messages for the given service and client actors.</summary>
    public abstract class SecurityPolicyAssertion : PolicyAssertion
    {
        public string ServiceActor { get; set; } = "";

        public string ClientActor { get; set; } = "";
    }

    /// <summary>What a filter is created for.</summary>
    public class FilterCreationContext
    {
        public FilterCreationContext(WebServicesClientProtocol protocol)
        {
            Protocol = protocol;
        }

        public WebServicesClientProtocol Protocol { get; }
    }
}
