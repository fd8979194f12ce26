/*
 * Lists the users holding one role as sorted labels and lets an administrator change that
 * membership through a dialog. Reload sets the role, the user list and the control height. The
 * edit button loads every user profile with its roles and opens EditUsersByRoleForm with the
 * current members preselected. It saves the role for each user whose checked state differs, then
 * reloads with the checked users. Presenter calls run through Task.Run under the shared
 * ProgressService.
 */
using Elberix.Flow.Studio.Common;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Client;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Controls
{
    /// <summary>
    /// Visar alla användare för en given roll
    /// </summary>
    public partial class UsersByRoleControl : UserControl
    {
        private readonly IBasicAdminPresenter presenter;
        private readonly ProgressService progressService;
        /// <summary>
        /// This is null after construction and must be set by Reload before the edit button is
        /// used, because saving compares role paths against it.
        /// </summary>
        private SharedRole selectedRole;
        /// <summary>
        /// Holds a sorted copy of the users from the last Reload, which is handed to the edit form
        /// as the preselected members.
        /// </summary>
        private List<string> usersOnRole;


        public bool EditButtonEnabled
        {
            get { return editButton.Enabled; }
            set { editButton.Enabled = value; }
        }


        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="users">lista på alla användare</param>
        /// <param name="presenter">basic-admin presenter</param>
        public UsersByRoleControl(IEnumerable<string> users, IBasicAdminPresenter presenter)
        {
            InitializeComponent();

            this.presenter = presenter;
            progressService = new ProgressService(this, 3);

            // The role is not known at construction, so the list is filled with a null role.
            Reload(users, null);
        }

        public void Reload(IEnumerable<string> users, SharedRole role)
        {
            selectedRole = role;
            listPanel.Controls.Clear();
            usersOnRole = new List<string>();
            users = users.OrderBy(u => u);

            foreach (string user in users)
            {                
                usersOnRole.Add(user);

                // Skapa upp userlist på sidan
                listPanel.Controls.Add(new Label()
                {
                    Text = user,
                    AutoSize = true,
                });
            }

            // The height assumes every label is as tall as the first, plus 40. For three 15-pixel
            // labels h is 85, and an empty list gives 40.
            int h = listPanel.Controls.Count > 0 ? listPanel.Controls.Count * listPanel.Controls[0].Bounds.Height + 40 : 40;
            this.Height = h;
            listPanel.Height = h;
        }

        private async void EditButton_Click(object sender, EventArgs e)
        {
            // Hämta userprofilerna med roller först, för att kunna öppna editorn med de förvalda användarna.
            var usersWithRoles = (await GetUsersWithRoles()).ToList();
            var usernames = usersWithRoles.Select(u => u.UserProfile.Login);
            var updatedUserRoleList = new List<string>();

            using (var form = new EditUsersByRoleForm(usernames, usersOnRole))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    var updatedUsers = form.GetUpdatedUserList();

                    // Fills updatedUserRoleList with the checked users that have a profile, and
                    // that list then becomes the displayed one.
                    await UpdateRoleOnUsers(usersWithRoles, updatedUserRoleList, updatedUsers);

                    Reload(updatedUserRoleList, selectedRole);
                }
            }
        }

        private async Task UpdateRoleOnUsers(IEnumerable<SharedUserProfileWithRoles> users, List<string> updatedUserRoleList, IEnumerable<ListViewItem> usersToUpdate)
        {
            // Membership is compared by role Path. A checked user without the role gets it added,
            // an unchecked user holding it gets it removed, and unchanged users are not saved.
            // Items with no matching login are skipped and left out of the result list.
            foreach (var user in usersToUpdate)
            {
                try
                {
                    var currentUser = users.FirstOrDefault(u => u.UserProfile.Login == user.Text);

                    if (currentUser != null)
                    {
                        var currentRole = currentUser.Roles.FirstOrDefault(r => r.Path == selectedRole.Path);

                        if (user.Checked && currentRole == null)
                        {
                            var currentUserRoles = currentUser.Roles.ToList();
                            currentUserRoles.Add(selectedRole);

                            await SaveUserRoles(currentUser.UserProfile, currentUserRoles);
                        }

                        if (!user.Checked && currentRole != null)
                        {
                            var currentUserRoles = currentUser.Roles.ToList();
                            currentUserRoles.Remove(currentRole);

                            await SaveUserRoles(currentUser.UserProfile, currentUserRoles);
                        }

                        if (user.Checked)
                        {
                            updatedUserRoleList.Add(user.Text);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The first failure ends the loop with a user-facing error naming that user.
                    // Saves already made for earlier users remain.
                    throw new FlowClientUserMessageException("Failed to save role for user " + user.Text) { IsUserError = true, DetailText = ex.Message };
                }
            }
        }

        private async Task<IEnumerable<SharedUserProfileWithRoles>> GetUsersWithRoles()
        {
            // Task.Run moves the presenter call off the UI thread while the progress service
            // tracks it.
            return await progressService.ExecuteWithProgress(Task.Run(() => presenter.GetUserProfilesWithRolesAsync()));
        }

        private async Task<bool?> SaveUserRoles(SharedUserProfile userProfile, IEnumerable<SharedRole> roleList)
        {
            return await progressService.ExecuteWithProgress(Task.Run(() => presenter.SetRolesAsync(userProfile, roleList)));
        }
    }
}
