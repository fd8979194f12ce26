/*
 * Builds start links for workflows and shows them in a dialog. Each link configuration type
 * assembles its own address; four of them use the shared Query helper, which escapes the fixed
 * values and the parameter mappings, while the machine one puts the mappings into a JSON body
 * instead. GenerateLinkForm is bound with a configuration and the public users. On every change of
 * the chosen user or the web client URL, it writes those values back into the configuration and
 * regenerates the link and body text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Designer.Controls;
using Newtonsoft.Json;

namespace ElbeRix.Flow.Designer.Controls
{
    /// <summary>
    /// A link that starts a workflow: the object, the user it runs for and the start parameters
    /// (name -> value) written into the query or the body.
    /// </summary>
    public abstract class WorkflowLinkConfiguration : IGenerateLinkConfiguration
    {
        public string ServerObjectName { get; set; }

        public Guid ServerObjectIdentifier { get; set; }

        public string PublicUser { get; set; }

        /// <summary>
        /// Callers may set this to null; Query and the machine body treat null as an empty set of
        /// mappings.
        /// </summary>
        public Dictionary<string, string> ParameterMappings { get; set; } = new Dictionary<string, string>();

        public abstract string GenerateLink();

        public virtual bool HasBodyInput => false;

        public virtual string GenerateBodyInput() => string.Empty;

        /// <summary>
        /// When false, GenerateLinkForm leaves out the empty first entry of its user list.
        /// </summary>
        public virtual bool SupportEmptyUser => true;

        /// <summary>
        /// Fixed values with a null or empty value are dropped, but mappings are always kept, with
        /// a null value written as empty; fixed values come first. Each name and value is escaped,
        /// e.g. ("user", null) with the mapping "a b" -&gt; "x&amp;y" gives "a%20b=x%26y".
        /// </summary>
        protected string Query(params (string Name, string Value)[] fixedValues)
            => string.Join("&", fixedValues.Where(v => !string.IsNullOrEmpty(v.Value))
                .Concat((ParameterMappings ?? new Dictionary<string, string>()).Select(p => (Name: p.Key, Value: p.Value ?? string.Empty)))
                .Select(v => Uri.EscapeDataString(v.Name) + "=" + Uri.EscapeDataString(v.Value)));
    }

    /// <summary>Starts a machine workflow on the server (JSON endpoint); the parameters go in the body.</summary>
    public class MachineGenerateLinkConfiguration : WorkflowLinkConfiguration
    {
        public string ServerUrl { get; set; }

        /// <summary>
        /// A trailing slash on the server URL is trimmed, so the result has a single slash before
        /// rpc either way; the object name is escaped as one path segment.
        /// </summary>
        public override string GenerateLink() => (ServerUrl ?? string.Empty).TrimEnd('/') + "/rpc/json2/" + Uri.EscapeDataString(ServerObjectName ?? string.Empty);

        public override bool HasBodyInput => true;

        public override string GenerateBodyInput() => JsonConvert.SerializeObject(ParameterMappings ?? new Dictionary<string, string>(), Formatting.Indented);

        /// <summary>
        /// So the user list starts with the first public user instead of an empty entry.
        /// </summary>
        public override bool SupportEmptyUser => false;
    }

    /// <summary>Opens a user workflow in the web client, signed in as the chosen public user (or asking).</summary>
    public class AzureUserGenerateLinkConfiguration : WorkflowLinkConfiguration
    {
        public string ServerUrl { get; set; }

        public string WebClientUrl { get; set; }

        /// <summary>
        /// The user parameter disappears when no user is chosen, because Query drops empty fixed
        /// values; the workflow identifier is always written, even when it is Guid.Empty.
        /// </summary>
        public override string GenerateLink()
            => (WebClientUrl ?? string.Empty).TrimEnd('/') + "/?" + Query(("server", ServerUrl), ("workflow", ServerObjectIdentifier.ToString()), ("user", PublicUser));
    }

    /// <summary>Opens the portal in the web client, signed in as the chosen public user (or asking).</summary>
    public class PortalGenerateLinkConfiguration : WorkflowLinkConfiguration
    {
        public string WebClientUrl { get; set; }

        public override string GenerateLink() => (WebClientUrl ?? string.Empty).TrimEnd('/') + "/portal?" + Query(("user", PublicUser));
    }

    /// <summary>Starts a user workflow in the mobile client.</summary>
    public class UserMobileClientLinkConfiguration : WorkflowLinkConfiguration
    {
        public override string GenerateLink() => "elberixflow://start?" + Query(("workflow", ServerObjectIdentifier.ToString()));
    }

    /// <summary>Opens a user workflow in the mobile client from a web page (deep link).</summary>
    public class UserMobileClientDeepLinkConfiguration : WorkflowLinkConfiguration
    {
        /// <summary>
        /// The name parameter is left out when ServerObjectName is null or empty.
        /// </summary>
        public override string GenerateLink() => "elberixflow://deeplink?" + Query(("workflow", ServerObjectIdentifier.ToString()), ("name", ServerObjectName));
    }
}

namespace ElbeRix.Flow.Designer.Forms
{
    /// <summary>Shows the generated link (and body) of a link configuration for the chosen user.</summary>
    public class GenerateLinkForm : StudioDialog
    {
        private readonly ComboBox users = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox webClientUrl = new TextBox { Dock = DockStyle.Top };
        private readonly TextBox link = new TextBox { Dock = DockStyle.Top, ReadOnly = true };
        private readonly TextBox body = new TextBox { Dock = DockStyle.Fill, ReadOnly = true, Multiline = true, ScrollBars = ScrollBars.Vertical };
        private IGenerateLinkConfiguration configuration;

        public GenerateLinkForm()
        {
            Text = "Generate link";
            ClientSize = new Size(560, 320);
            CancelButton2.Visible = false;
            Add(body);
            Add(link);
            Add(webClientUrl);
            Add(users);
            users.SelectedIndexChanged += (s, e) => Update();
            webClientUrl.TextChanged += (s, e) => Update();
        }

        /// <summary>
        /// Entries are appended to the user list rather than replacing it, so each call adds the
        /// users again.
        /// </summary>
        public void Bind(IGenerateLinkConfiguration linkConfiguration, IEnumerable<SharedUserProfile> publicUsers)
        {
            configuration = linkConfiguration;
            if (linkConfiguration.SupportEmptyUser)
            {
                users.Items.Add(string.Empty);
            }

            users.Items.AddRange((publicUsers ?? Enumerable.Empty<SharedUserProfile>()).Select(u => (object)u.Login).ToArray());
            // The list is hidden when there is nothing to choose, e.g. a machine link and no
            // public users.
            users.Visible = users.Items.Count > 0;
            webClientUrl.Visible = linkConfiguration is AzureUserGenerateLinkConfiguration || linkConfiguration is PortalGenerateLinkConfiguration;
            // Setting Text can raise TextChanged and so run Update early; configuration is already
            // assigned above, so that early run works on it.
            webClientUrl.Text = (linkConfiguration as AzureUserGenerateLinkConfiguration)?.WebClientUrl ?? (linkConfiguration as PortalGenerateLinkConfiguration)?.WebClientUrl ?? string.Empty;
            body.Visible = linkConfiguration.HasBodyInput;
            if (users.Items.Count > 0)
            {
                // Selecting the first entry raises SelectedIndexChanged and runs Update; the
                // explicit call below still covers an empty list.
                users.SelectedIndex = 0;
            }

            Update();
        }

        /// <summary>
        /// Hides Control.Update with new, and the constructor's handlers call this version. It
        /// pushes the current choices into the configuration before generating, so the link always
        /// matches what is shown.
        /// </summary>
        private new void Update()
        {
            if (configuration is WorkflowLinkConfiguration workflowLink)
            {
                // The empty entry gives "" and no selection gives null; in both cases Query drops
                // the user parameter.
                workflowLink.PublicUser = users.SelectedItem as string;
            }

            if (configuration is AzureUserGenerateLinkConfiguration azure)
            {
                azure.WebClientUrl = webClientUrl.Text;
            }
            else if (configuration is PortalGenerateLinkConfiguration portal)
            {
                portal.WebClientUrl = webClientUrl.Text;
            }

            link.Text = configuration?.GenerateLink() ?? string.Empty;
            // The body is generated only for configurations that have one; otherwise it is
            // cleared.
            body.Text = configuration?.HasBodyInput == true ? configuration.GenerateBodyInput() : string.Empty;
        }
    }

    /// <summary>The link to the portal, for a chosen public user.</summary>
    public class GeneratePortalLinkForm : GenerateLinkForm
    {
        public GeneratePortalLinkForm()
        {
            Text = "Generate portal link";
        }
    }
}
