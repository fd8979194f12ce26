namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    using ElbeRix.Controls.PropertyGrid;
    using ElbeRix.Flow.Designer.Search;
    using ElbeRix.Flow.Designer.Util;
    using ElbeRix.Framework;
    using ElbeRix.Framework.Search;
    using System.Collections.Generic;
    using System;

    /// <summary>
    /// Defines the configuration of a user step souvenir.
    /// </summary>
    [Serializable]
    public class UserStepSouvenirConfiguration
    {
        /// <summary>
        /// Initiates the configuration.
        /// </summary>
        public UserStepSouvenirConfiguration()
        {
            // New souvenirs default to being shown in history, with empty text and no detail
            // lines.
            Show = true;
            Text = new DesignerLocalizedString();
            Details = [];
        }

        /// <summary>
        /// Gets or set the decision of showing this souvenir or not in the historical view
        /// </summary>
        [UnlocalizedCategory(@"Historical View Configuration")]
        [FriendlyName(@"Show in History")]
        public bool Show { get; set; }

        /// <summary>
        /// Gets or sets the text of the souvenir.
        /// </summary>
        [UnlocalizedCategory(@"Historical View Configuration")]
        public DesignerLocalizedString Text { get; set; }

        /// <summary>
        /// Gets or sets the title and value lines of the souvenir.
        /// </summary>
        [UnlocalizedCategory(@"Historical View Configuration")]
        [FriendlyName(@"History Details")]
        public List<TitleValueLocalizedString> Details { get; set; }

        /// <summary>
        /// The text is tried first, then each detail line's title before its value. The first match
        /// wins, and matchingText holds that match.
        /// </summary>
        public bool SearchForText(SearchCondition searchTerm, out SearchMatch? matchingText)
        {
            if (DesignerWorkflowSearch.TryMatchString(Text, searchTerm, out matchingText))
            {
                return true;
            }

            // Details can be null after assignment or deserialization, so a null list is treated
            // as having no lines.
            if (Details != null)
            {
                foreach (var details in Details)
                {
                    if (DesignerWorkflowSearch.TryMatchString(details.Title, searchTerm, out matchingText))
                    {
                        return true;
                    }

                    if (DesignerWorkflowSearch.TryMatchString(details.Value, searchTerm, out matchingText))
                    {
                        return true;
                    }
                }
            }

            // Clears any partial result left by the failed tries, so a false return always comes
            // with null.
            matchingText = null;
            return false;
        }
    }
}
