/*
 * An inbox entry node placed under a menu category. Its identifier is the inbox item's Identifier.
 * ImageString is taken from IconString, or is empty when that is null, and it can be set later.
 */
using ElbeRix.Flow.Communication.DC;
using System;

namespace ElbeRix.Flow.Designer.Model.Nodes
{
    public class MenuInboxConfigItemNode : CategorizedIdentifiableTreeNode, IImageStringNode
    {

        public MenuInboxConfigItemNode(SharedInboxConfiguration inboxItem, Guid categoryIdentifier, String name) : base(categoryIdentifier, inboxItem.Identifier, name)
        {
            ImageString = inboxItem.IconString ?? String.Empty;
        }

        public String ImageString { get; set; }
    }
}
