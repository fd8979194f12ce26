/*
 * Tree-node icon controls for the designer's server content tree and its version timeline. Each
 * control reads the node's Tag and returns an image, or null or a blank bitmap when nothing
 * applies; images are loaded once per instance or held in static fields. Server objects get an
 * icon chosen by lock state and object type, folders by whether they are expanded, subscriptions
 * by whether a newer version exists, and version rows by their place and state in the timeline.
 * The menu warning control also raises EditNode when a category or inbox configuration node is
 * clicked.
 */
using System;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Presenter.Helpers;
using ElbeRix.Flow.Designer.Properties;
using ElbeRix.Flow.Designer.Model.Nodes;
using System.Drawing;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Designer.Util;

namespace ElbeRix.Flow.Designer.ServerContent
{
    /// <summary>
    /// Shows a clock only for server-object nodes flagged Scheduled; every other node gets null and
    /// shows no icon. The image is static and shared by all instances.
    /// </summary>
    public class ScheduledIconControl : NodeStateIcon
    {
        private static readonly Image scheduleIcon = Resources.schedule_clock;

        protected override Image GetIcon(TreeNodeAdv node)
        {
            if (node.Tag is ServerObjectTreeNode serverTreeNode && serverTreeNode.Scheduled)
            {
                return scheduleIcon;
            }

            return null;
        }
    }

    public class SubscribedIconControl : NodeStateIcon
    {
        private static readonly Image updateIcon = Resources.update;

        protected override Image GetIcon(TreeNodeAdv node)
        {
            // A subscription on its latest version gets no icon; only one that is behind shows the
            // update image, and any node that is not a subscription gets null.
            if (node.Tag is SubscriptionTreeNode subNode && subNode.IsLatestVersion)
            {
                return null;
            }
            else if (node.Tag is SubscriptionTreeNode subNode2 && !subNode2.IsLatestVersion)
            {
                return updateIcon;
            }
            else
            {
                return null;
            }
        }

        public override string GetToolTip(TreeNodeAdv node)
        {
            // The tooltip is given only where the update icon is shown; other nodes fall back to
            // the base tooltip.
            if (node.Tag is SubscriptionTreeNode subNode && !subNode.IsLatestVersion)
            {
                return "Update Available";
            }

            return base.GetToolTip(node);
        }
    }

    public class WorkflowWarningIconControl : NodeStateIcon
    {
        private readonly Image _warningIcon;
        private readonly Image _errorIcon;

        public WorkflowWarningIconControl()
        {
            _errorIcon = ImageManager.GetImage("Images.Icons", "error.png");
            _warningIcon = ImageManager.GetImage("Images.Icons", "warning.png");
        }

        protected override Image GetIcon(TreeNodeAdv node)
        {
            // Warning and Error select their images; any other Errors value, or a node that is not
            // a server object, gets no icon.
            if (node.Tag is ServerObjectTreeNode ftn && ftn.Errors == ServerObjectVersionError.Warning)
            {
                return _warningIcon;
            }
            else if (node.Tag is ServerObjectTreeNode ftn2 && ftn2.Errors == ServerObjectVersionError.Error)
            {
                return _errorIcon;
            }
            else
            {
                return null;
            }
        }

        public override string GetToolTip(TreeNodeAdv node)
        {
            // The same text is returned for every node, whichever icon, if any, is shown.
            return "Last commit contain errors.";
        }
    }

    /// <summary>
    /// Chooses the main icon of each node in the server content tree: workflow icons by lock state
    /// and object type, folder and package-folder icons by expanded state, and fixed icons for
    /// subscriptions, menus and application packages.
    /// </summary>
    public class ServerContentNodeStateIcon : NodeStateIcon
    {
        private readonly Image workflowFragment;
        private readonly Image workflowFragmentActive;
        private readonly Image workflowFragmentLocked;
        private readonly Image workflowMachine;
        private readonly Image workflowMachineActive;
        private readonly Image workflowMachineLocked;
        private readonly Image workflowUser;
        private readonly Image workflowUserActive;
        private readonly Image workflowUserLocked;
        private readonly Image folderOpenIcon;
        private readonly Image folderClosedIcon;
        private readonly Image menuIcon;
        private readonly Image applicationPackageIcon;
        private readonly Image folderApplicationPackageOpenIcon;
        private readonly Image folderApplicationPackageClosedIcon;
        private readonly Image subscription;

        public ServerContentNodeStateIcon()
            : base()
        {
            // Every image is loaded at size 32 once per control and reused for all nodes.
            this.workflowFragment = ImageManager.GetImageBySize("workflow-fragment", 32);
            this.workflowFragmentActive = ImageManager.GetImageBySize("workflow-fragment-active", 32);
            this.workflowFragmentLocked = ImageManager.GetImageBySize("workflow-fragment-locked", 32);
            this.workflowMachine = ImageManager.GetImageBySize("workflow-machine", 32);
            this.workflowMachineActive = ImageManager.GetImageBySize("workflow-machine-active", 32);
            this.workflowMachineLocked = ImageManager.GetImageBySize("workflow-machine-locked", 32);
            this.workflowUser = ImageManager.GetImageBySize("workflow-user", 32);
            this.workflowUserActive = ImageManager.GetImageBySize("workflow-user-active", 32);
            this.workflowUserLocked = ImageManager.GetImageBySize("workflow-user-locked", 32);
            this.folderOpenIcon = ImageManager.GetImageBySize("folder-open", 32);
            this.folderClosedIcon = ImageManager.GetImageBySize("folder-closed", 32);
            this.menuIcon = ImageManager.GetImageBySize("admin-menu-config", 32);
            this.subscription = ImageManager.GetImageBySize("subscription-inactive", 32);
            this.applicationPackageIcon = ImageManager.GetImageBySize("icon-package-settings", 32);
            this.folderApplicationPackageOpenIcon = ImageManager.GetImageBySize("package-active", 32);
            this.folderApplicationPackageClosedIcon = ImageManager.GetImageBySize("package-create-not-active", 32);
        }


        protected override Image GetIcon(TreeNodeAdv node)
        {
            if (node.Tag is ServerObjectTreeNode serverObjectNode)
            {
                // A lock held by the current user takes precedence; otherwise a lock by anyone
                // else, or being a subscription or lying beneath one, shows the locked variant
                // even when nobody holds a lock.
                if (serverObjectNode.LockedByCurrentUser)
                {
                    return GetTypedImage(serverObjectNode, workflowUserActive, workflowFragmentActive, workflowMachineActive);
                }
                else if
                (
                    serverObjectNode.LockedByUserOrNull != null ||
                    ServerContentTreeHelper.IsSubscribedOrChildOfSubscribed(node)
                )
                {
                    return GetTypedImage(serverObjectNode, workflowUserLocked, workflowFragmentLocked, workflowMachineLocked);
                }

                return GetTypedImage(serverObjectNode, workflowUser, workflowFragment, workflowMachine);
            }
            else if (node.Tag is SubscriptionTreeNode)
            {
                return subscription;
            }
            else if (node.Tag is ServerApplicationPackageFolderTreeNode)
            {
                // A folder that cannot expand always shows closed, even if IsExpanded were set.
                if (!node.CanExpand || !node.IsExpanded)
                {
                    //closed folder
                    return folderApplicationPackageClosedIcon;
                }
                else
                {
                    //opened folder
                    return folderApplicationPackageOpenIcon;
                }
            }
            else if (node.Tag is ServerFolderTreeNode)
            {
                if (!node.CanExpand || !node.IsExpanded)
                {
                    //closed folder
                    return folderClosedIcon;
                }
                else
                {
                    //opened folder
                    return folderOpenIcon;
                }
            }
            else if (node.Tag is ServerMenuTreeNode)
            {
                return menuIcon;
            }
            else if (node.Tag is ServerApplicationPackageTreeNode)
            {
                return applicationPackageIcon;
            }

            // Tags not handled above get whatever the base class provides.
            return base.GetIcon(node);
        }

        /// <summary>
        /// Picks one of three images for the node's Type: user workflow for Root, fragment, or
        /// machine controller. Any other type throws NotImplementedException, so a new
        /// ServerObjectType must be added here before such nodes can be drawn.
        /// </summary>
        private Image GetTypedImage(ServerObjectTreeNode flowNode, Image userImage, Image fragmentImage, Image machineImage)
        {
            switch (flowNode.Type)
            {
                case ServerObjectType.Root:
                    return userImage;

                case ServerObjectType.Fragment:
                    return fragmentImage;

                case ServerObjectType.MachineController:
                    return machineImage;

                default:
                    throw new NotImplementedException();
            }
        }

    }


    /// <summary>
    /// Draws the timeline column of the version list. Each version row gets a dot whose colour is
    /// green when active, blue when created by the user and grey otherwise, and whose shape depends
    /// on whether the row is top, bottom, both or neither.
    /// </summary>
    public class TimeLineIcon : NodeStateIcon
    {
        private readonly Image abandonIcon;
        private readonly Image abandonTopIcon;
        private readonly Image breakIcon;
        private readonly Image lineIcon;
        private readonly Image blueSingle;
        private readonly Image blueTop;
        private readonly Image blueBottom;
        private readonly Image blueBoth;
        private readonly Image greenSingle;
        private readonly Image greenTop;
        private readonly Image greenBottom;
        private readonly Image greenBoth;
        private readonly Image greySingle;
        private readonly Image greyTop;
        private readonly Image greyBottom;
        private readonly Image greyBoth;
        private readonly Image empty;

        public TimeLineIcon()
        {
            abandonIcon = MakeTransparent(Resources.timeline_abandoned);
            abandonTopIcon = MakeTransparent(Resources.timeline_abandoned_top);
            breakIcon = MakeTransparent(Resources.icon_timeline_break);
            lineIcon = MakeTransparent(Resources.timeline_line);
            blueBoth = MakeTransparent(Resources.timeline_dot_blue_both);
            blueBottom = MakeTransparent(Resources.timeline_dot_blue_bottom);
            blueSingle = MakeTransparent(Resources.timeline_dot_blue_single);
            blueTop = MakeTransparent(Resources.timeline_dot_blue_top);
            greenBoth = MakeTransparent(Resources.timeline_dot_green_both);
            greenBottom = MakeTransparent(Resources.timeline_dot_green_bottom);
            greenSingle = MakeTransparent(Resources.timeline_dot_green_single);
            greenTop = MakeTransparent(Resources.timeline_dot_green_top);
            greyBoth = MakeTransparent(Resources.timeline_dot_grey_both);
            greyBottom = MakeTransparent(Resources.timeline_dot_grey_bottom);
            greySingle = MakeTransparent(Resources.timeline_dot_grey_single);
            greyTop = MakeTransparent(Resources.timeline_dot_grey_top);
            // A blank 13 by 18 bitmap, used for rows that show no timeline marker.
            empty = MakeTransparent(new Bitmap(13, 18));
        }

        /// <summary>
        /// Checks run in a fixed order: group headers, break rows, non-version rows, abandoned
        /// versions, then position. An active version that is both top and bottom gets greenSingle;
        /// an inactive, user-created top version gets blueTop.
        /// </summary>
        protected override Image GetIcon(TreeNodeAdv node)
        {
            if (node.Tag is TimeLineGroupHeader gh)
            {
                if (!gh.ShowVerticalLine)
                {
                    return empty;
                }
                else
                {
                    return lineIcon;
                }
            }
            else if (node.Tag is TimeLineBreakRow)
            {
                return breakIcon;
            }

            // Any other tag gets the blank image rather than null.
            if (!(node.Tag is FlowVersionNode vn))
                return empty;

            // abandoned
            if (vn.IsAbandon && vn.IsTop)
                return abandonTopIcon;
            if (vn.IsAbandon)
                return abandonIcon;

            // both
            if (vn.IsTop && vn.IsBottom)
            {
                if (vn.IsActive)
                {
                    return greenSingle;
                }
                else if (vn.IsCreatedByUser)
                {
                    return blueSingle;
                }
                else
                {
                    return greySingle;
                }
            }

            // top
            if (vn.IsTop)
            {
                if (vn.IsActive)
                {
                    return greenTop;
                }
                else if (vn.IsCreatedByUser)
                {
                    return blueTop;
                }
                else
                {
                    return greyTop;
                }
            }

            //bottom
            if (vn.IsBottom)
            {
                if (vn.IsActive)
                {
                    return greenBottom;
                }
                else if (vn.IsCreatedByUser)
                {
                    return blueBottom;
                }
                else
                {
                    return greyBottom;
                }
            }

            // only line
            if (vn.IsActive)
            {
                return greenBoth;
            }
            else if (vn.IsCreatedByUser)
            {
                return blueBoth;
            }
            else
            {
                return greyBoth;
            }
        }
    }

    /// <summary>
    /// Marks shared versions: the dark image for the latest shared version and the light one for
    /// any older shared version. Both are scaled to 10 by 10 when the control is built.
    /// </summary>
    public class SharedVersionIcon : NodeIcon
    {
        private readonly Image sharedVersionIconDark;
        private readonly Image sharedVersionIconLight;

        public SharedVersionIcon()
        {
            sharedVersionIconDark = new Bitmap(Resources.share, new Size(10, 10));
            sharedVersionIconLight = new Bitmap(Resources.sharedVersion_light_gray, new Size(10, 10));
        }

        protected override Image GetIcon(TreeNodeAdv node)
        {
            // The latest-shared check must come first, since such a version also satisfies the
            // plain IsShared test below.
            if ((node.Tag is FlowVersionNode vn) && (vn.IsShared && vn.IsLatestShared))
            {
                return sharedVersionIconDark;
            }
            else if ((node.Tag is FlowVersionNode vn2) && vn2.IsShared)
            {
                return sharedVersionIconLight;
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Shows a ship for the active version and a dimmed ship for versions that were published
    /// before; headers, break rows, other tags and unpublished versions get a blank 10 by 18 image.
    /// </summary>
    public class PublishStateIcon : NodeStateIcon
    {
        private readonly Image shipIcon;
        private readonly Image oldShipIcon;
        private readonly Image empty;

        public PublishStateIcon()
        {
            shipIcon = MakeTransparent(Resources.icon_published_workflow);
            oldShipIcon = MakeTransparent(Resources.ship_small_dimmed);
            empty = MakeTransparent(new Bitmap(10, 18));
        }

        protected override Image GetIcon(TreeNodeAdv node)
        {
            if (node.Tag is TimeLineGroupHeader)
            {
                return empty;
            }
            else if (node.Tag is TimeLineBreakRow)
            {
                return empty;
            }
            if (!(node.Tag is FlowVersionNode fvn))
            {
                return empty;
            }

            // Active is checked first, so an active version that has also been published shows the
            // full ship.
            if (fvn.IsActive)
            {
                return shipIcon;
            }
            else if (fvn.HasBeenPublished)
            {
                return oldShipIcon;
            }
            else
            {
                return empty;
            }
        }
    }

    /// <summary>
    /// Shows a warning or info icon on menu workflow items and raises EditNode when a category or
    /// inbox configuration node receives a mouse-up.
    /// </summary>
    public class MenuWarningIconControl : NodeStateIcon
    {
        private Image warningIcon;
        private Image infoIcon;


        public event EventHandler<IdentifiableTreeNode> EditNode;

        public MenuWarningIconControl()
            : base()
        {
            warningIcon = new Bitmap(Resources.warning, new Size(16, 16));
            infoIcon = new Bitmap(Resources.soft_warning, new Size(16, 16));
            ToolTipProvider = new DefaultToolTipProvider();
        }

        protected override Image GetIcon(TreeNodeAdv node)
        {
            if (node.Tag is MenuWorkflowItemNode menuNode)
            {
                // The icon appears only when the node has a non-empty tooltip; SoftWarning then
                // picks the info icon over the warning icon.
                if (!string.IsNullOrEmpty(menuNode.ToolTip))
                {
                    if (!menuNode.SoftWarning)
                    {
                        return warningIcon;
                    }
                    else
                    {
                        return infoIcon;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Subscribers get the clicked category or configuration node before base handling runs; a
        /// missing node or tag raises nothing.
        /// </summary>
        public override void MouseUp(TreeNodeAdvMouseEventArgs args)
        {
            if (args.Node?.Tag is MenuCategoryNode categoryNode)
            {
                EditNode?.Invoke(this, categoryNode);
            }

            if (args.Node?.Tag is MenuInboxConfigItemNode configurationNode)
            {
                EditNode?.Invoke(this, configurationNode);
            }

            base.MouseUp(args);
        }

        /// <summary>
        /// Disposes the two scaled bitmaps created in the constructor, setting each to null so a
        /// later Dispose call skips it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing && warningIcon != null)
            {
                warningIcon.Dispose();
                warningIcon = null;
            }

            if (disposing && infoIcon != null)
            {
                infoIcon.Dispose();
                infoIcon = null;
            }
        }
    }

    /// <summary>
    /// Shows a lock only on package folder nodes whose Locked flag is set; all other nodes get no
    /// icon.
    /// </summary>
    public class PackageLockControl : NodeStateIcon
    {
        private static readonly Image lockIcon = Resources.locked_package;

        protected override Image GetIcon(TreeNodeAdv node)
        {
            if (node.Tag is ServerApplicationPackageFolderTreeNode fn && fn.Locked)
            {
                return lockIcon;
            }

            return null;
        }
    }
}
