using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Designer.Model
{
    /// <summary>The server object and version whose metadata the designer shows, and the languages it is shown in.</summary>
    public class DesignerMetaDataModel
    {
        public SharedFlowServerObject ServerObject { get; private set; }

        public SharedFlowServerObjectVersion ServerVersion { get; private set; }

        public IReadOnlyList<string> LanguageCodes { get; private set; } = Array.Empty<string>();

        /// <summary>Raised when the object shown changes or is cleared.</summary>
        public event EventHandler Changed;

        public void LoadServerObject(SharedFlowServerObject serverObject, SharedFlowServerObjectVersion serverVersion, IReadOnlyList<string> languageCodes)
        {
            ServerObject = serverObject;
            ServerVersion = serverVersion;
            LanguageCodes = languageCodes ?? Array.Empty<string>();
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void Clear()
        {
            ServerObject = null;
            ServerVersion = null;
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>Reads the customer's extended information of the environment (tags, write access).</summary>
    public interface ICustomerExtendedInfoProvider
    {
        Task<SharedCustomerExtendedInfo> GetCustomerExtendedInfo();
    }
}
