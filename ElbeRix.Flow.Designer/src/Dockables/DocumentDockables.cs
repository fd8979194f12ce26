using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Designer.MessagePassing;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Model.Nodes;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.Presenter.Helpers;
using ElbeRix.Flow.Designer.Presenter.Interfaces;
using ElbeRix.Flow.Designer.Presenter.ApplicationPackage;

namespace ElbeRix.Flow.Designer.Dockables
{
    /// <summary>
    /// A menu opened as a document: its name and, as a tree, its categories and the workflows in them.
    /// The menu's identifier is the tab's Tag.
    /// </summary>
    public class FlowMenuConfigurationDockable : FlowDockContent, IMenuConfigurationView, ISessionDependentObject
    {
        private readonly Label title = new Label { Dock = DockStyle.Top, Height = 28, Font = new System.Drawing.Font("Segoe UI", 11f) };
        private readonly TreeViewAdv items = new TreeViewAdv { Dock = DockStyle.Fill };
        private MenuConfigurationMainPresenter presenter;

        public FlowMenuConfigurationDockable()
        {
            items.NodeControls.Add(new NodeTextBox { DataPropertyName = "Text" });
            // Workflows dragged from the server content are added where they are dropped; the menu's own entries are moved there.
            items.AllowDrop = true;
            items.ItemDrag += (s, e) => items.DoDragDrop(e.Item, DragDropEffects.Move);
            items.DragOver += (s, e) => e.Effect = e.Data.GetDataPresent(typeof(TreeNodeAdv[])) ? DragDropEffects.Move : DragDropEffects.None;
            items.DragDrop += ItemsDragDrop;
            Controls.Add(items);
            Controls.Add(title);
            SessionHandler.Current.RegisterSessionDependentObject(this);
        }

        public event EventHandler UpdateSidePanels;

        public event Action<OpenObjectEventArgs> OpenServerObject;

        private Guid Identifier => Tag is Guid identifier ? identifier : Guid.Empty;

        /// <summary>Loads the menu and its items; false when it could not be loaded.</summary>
        public async Task<bool> UpdateContent()
        {
            if (presenter == null)
            {
                return false;
            }

            try
            {
                await presenter.OnLoadConfigurationAsync(Identifier, UserSettings.Instance.PrimaryLanguageCode);
                UpdateTexts();
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        public async Task ReloadServerContent()
        {
            if (presenter != null && await presenter.ReloadAndUpdateContentAsync())
            {
                UpdateTexts();
                UpdateSidePanels?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A workflow lands in the category it is dropped on (or in the category of the entry it is dropped on); an entry of the
        /// menu goes into the category it is dropped on, before or after the entry it is dropped next to, or to the end.
        /// </summary>
        private async void ItemsDragDrop(object sender, DragEventArgs e)
        {
            var target = items.DropPosition.Node?.Tag as IdentifiableTreeNode;
            var before = items.DropPosition.Position == NodePosition.Before;
            var inside = items.DropPosition.Position == NodePosition.Inside;
            foreach (var node in (e.Data.GetData(typeof(TreeNodeAdv[])) as TreeNodeAdv[] ?? new TreeNodeAdv[0]).Select(n => n.Tag))
            {
                if (presenter == null || node == target)
                {
                    return;
                }
                if (node is ServerObjectTreeNode serverObject)
                {
                    await presenter.AddObjectToMenuAsync(serverObject.Identifier, target, false);
                }
                else if (node is MenuCategoryNode category && target is MenuCategoryNode nextTo)
                {
                    await presenter.MoveCategoryNextToCategory(category, nextTo, before);
                }
                else if (node is CategorizedIdentifiableTreeNode entry)
                {
                    await (target is MenuCategoryNode into && inside ? presenter.MoveItemToCategory(entry, into)
                        : target is CategorizedIdentifiableTreeNode ? presenter.MoveItemNextToItem(entry, target, before) : presenter.MoveItemToRootAsync(entry));
                }
            }
        }

        public void UpdateTexts()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(UpdateTexts));
                return;
            }

            var name = presenter?.GetMenuName() ?? string.Empty;
            TabText = Text = title.Text = name;
        }

        public void BindConfiguration(SharedFlowMenuConfiguration configuration, IEnumerable<SharedLanguage> languages)
            => UpdateView(configuration, true);

        public void UpdateView(SharedFlowMenuConfiguration configuration, bool bindTitle)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => UpdateView(configuration, bindTitle)));
                return;
            }

            if (bindTitle)
            {
                title.Text = configuration?.Name ?? string.Empty;
            }
        }

        public void BindWorkflowItems(MenuContentModel model)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => BindWorkflowItems(model)));
                return;
            }

            items.Model = model;
        }

        public void DisableItemsControl() => items.Enabled = false;

        public void EnableItemsControl() => items.Enabled = true;

        public bool ShowYesNo(string message, string caption)
            => MessageBox.Show(this, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;

        public void ProvideSession(IAdminSession adminSession)
        {
            presenter = new MenuConfigurationMainPresenter(this, adminSession);
            presenter.OpenServerObject += e => OpenServerObject?.Invoke(e);
        }

        public void SessionEnded(bool hard) => presenter = null;

        public bool TryUnloadSessionDependencies() => true;
    }

    /// <summary>An application package opened as a document: its settings as the server keeps them.</summary>
    public class FlowApplicationPackageConfigurationDockable : FlowDockContent
    {
        private readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
        private readonly ApplicationPackageConfigurationPresenter presenter = new ApplicationPackageConfigurationPresenter();
        private readonly IMessageHandler<SharedApplicationPackageBasic> messageHandler;

        static FlowApplicationPackageConfigurationDockable()
        {
            // The grid reports a change only when a property gets another value, so the package's lists are edited into new ones.
            foreach (var list in new[] { typeof(List<SharedRoleTree>), typeof(List<SharedCustomProperty>), typeof(List<SharedApplicationPackageConnector>) })
            {
                TypeDescriptor.AddAttributes(list, new EditorAttribute(typeof(NewListCollectionEditor), typeof(UITypeEditor)));
            }
        }

        public FlowApplicationPackageConfigurationDockable(Guid applicationPackageIdentifier, IMessageHandler<SharedApplicationPackageBasic> messageHandler)
        {
            ApplicationPackageIdentifier = applicationPackageIdentifier;
            this.messageHandler = messageHandler;
            grid.PropertyValueChanged += async (s, e) => await SaveContent();
            Controls.Add(grid);
        }

        /// <summary>The collection editor, whose OK puts the items into a new list: the grid sets it and raises PropertyValueChanged.</summary>
        private class NewListCollectionEditor : CollectionEditor
        {
            public NewListCollectionEditor(Type type) : base(type)
            {
            }

            protected override object SetItems(object editValue, object[] value)
            {
                return base.SetItems(Activator.CreateInstance(CollectionType), value);
            }
        }

        public Guid ApplicationPackageIdentifier { get; }

        public BrandingPresenter BrandingPresenter { get; } = new BrandingPresenter();

        /// <summary>Saves the package's role groups, properties and connectors as the grid holds them after an edit.</summary>
        private async Task SaveContent()
        {
            if (grid.SelectedObject is SharedApplicationPackageConfiguration configuration)
            {
                await presenter.SaveApplicationPackageRoleGroups(ApplicationPackageIdentifier, configuration.RoleGroups);
                await presenter.SaveApplicationPackageProperties(ApplicationPackageIdentifier, configuration.Properties);
                await presenter.SaveApplicationPackageConnectors(ApplicationPackageIdentifier, configuration.ConnectorConfigurations);
            }
        }

        /// <summary>Loads the package again and tells the package's listeners (the metadata pane) about it.</summary>
        public async Task ReloadContent()
        {
            var configuration = await presenter.GetApplicationPackageConfiguration(ApplicationPackageIdentifier);
            grid.SelectedObject = configuration;
            var basic = presenter.GetBasicApplicationPackageFromSessionOrNull(ApplicationPackageIdentifier);
            TabText = Text = basic?.Name ?? configuration?.ToString() ?? string.Empty;
            if (basic != null)
            {
                messageHandler?.Publish(new Message<SharedApplicationPackageBasic>(basic, MessageChangeType.Update));
            }
        }
    }
}
