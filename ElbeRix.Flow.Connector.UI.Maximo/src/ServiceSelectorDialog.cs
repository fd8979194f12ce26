/*
 * Lets the user pick one Maximo service by name. Bind builds a MaximoInput on a background task,
 * fills the list view with its service names and hands that list to the task panel, preselecting
 * the earlier choice when its text matches. The OK button follows the selection, and
 * GetSelectedService resolves the chosen name through the same MaximoInput, so Bind must have
 * finished first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Controls.TaskPanel;
using ElbeRix.Flow.Connector.Maximo.Maximo;
namespace ElbeRix.Flow.Connector.UI.Maximo;

public partial class ServiceSelectorDialog : Form
{
    private readonly ListView serviceListView;
    private MaximoInput? maximoInput;

    public ServiceSelectorDialog()
    {
        InitializeComponent();
        
        if (!DesignMode)
        {
            serviceListView = new ListView
            {
                View = View.List,
                MultiSelect = false,
                BorderStyle = BorderStyle.None
            };
            
            // This handler is the only place the OK button gets enabled, since the designer
            // creates it disabled.
            serviceListView.ItemSelectionChanged += this.serviceListView_ItemSelectionChanged;
        }
    }

    private void serviceListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
    {
        okButton.Enabled = serviceListView.SelectedItems.Count > 0;
    }

    public async void Bind(string? baseAddress, string? previouslySelectedService)
    {
        await taskPanel.SetContentControl(Task.Run(() =>
        {
            maximoInput = new MaximoInput(baseAddress!);

            foreach (string service in maximoInput.Services)
                serviceListView.Items.Add(service);
            
            // Matching is exact text, so a null or unknown previous service selects nothing and OK
            // stays disabled.
            var selectedItem = serviceListView.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Text == previouslySelectedService);
            if (selectedItem != null)
                selectedItem.Selected = true;
            
            return serviceListView;
        }));
    }
    
    public Task<MaximoService> GetSelectedService()
    {
        if (serviceListView.SelectedItems.Count == 0)
            throw new InvalidOperationException("No service selected");

        // The name is read here, on the calling thread, so only the GetService lookup runs on the
        // pool thread.
        string selectedText = serviceListView.SelectedItems[0].Text;
        return Task.Run(() =>
        {
            return maximoInput!.GetService(selectedText);
        });
    }
}
