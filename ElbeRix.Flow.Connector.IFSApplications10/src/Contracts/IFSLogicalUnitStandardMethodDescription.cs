/*
 * Describes a standard method of a logical unit. It classifies the method by comparing its
 * identifier exactly and case-sensitively against three fixed method names.
 */
using System.Runtime.Serialization;
using ElbeRix.Flow.ApiConnector.Contracts;

namespace ElbeRix.Flow.Connector.IFSApplications10.Contracts
{
    [DataContract(Namespace = "http://connector.example/connector/apiconnector/1.3")]
    public class IFSLogicalUnitStandardMethodDescription : IFSOperationDescription
    {
        public IFSLogicalUnitStandardMethodDescription(string packageName, string identifier, string displayName)
            : base(packageName, identifier, displayName)
        {
        }

        /// <summary>
        /// An identifier that matches none of the three leaves all of these flags false.
        /// </summary>
        public bool IsNew => Identifier == "New__";
        public bool IsRemove => Identifier == "Remove__";
        public bool IsModify => Identifier == "Modify__";

    }
}
