/*
 * Validates an edited custom property against a package's property list by name and updates that
 * list in place, returning an error text, or an empty string on success.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Designer.Presenter.ApplicationPackage
{
    public class ApplicationPackagePropertyPresenter : ApplicationPackageConfigurationPresenter
    {
        public const string EMPTY_PROPERTY = "Empty property.";
        public const string PROPERTY_ALREADY_EXIST = "Property with this name already exist.";
        public const string PROPERTY_DOESNOT_EXIST = "Edited property doesn't exist.";

        /// <summary>
        /// A new property is rejected when its name already exists. An edited one must match an
        /// existing name, and that entry is replaced by removing it and appending the edited
        /// object, so the property moves to the end of the list. Names are compared exactly with
        /// ==.
        /// </summary>
        public string ValidateAndUpdatePropertiesFromEditedOne(List<SharedCustomProperty> packageProperties, SharedCustomProperty editedProperty, bool isNew)
        {
            if (editedProperty == null)
            {
                return EMPTY_PROPERTY;
            }

            var existing = packageProperties.FirstOrDefault(g => g.Name == editedProperty.Name);
            if (isNew)
            {
                // Already exists
                if (existing != null)
                {
                    return PROPERTY_ALREADY_EXIST;
                }
            }
            else
            {
                // Edited exists -> remove old one
                if (existing == null)
                {
                    return PROPERTY_DOESNOT_EXIST;
                }

                packageProperties.Remove(existing);
            }

            // New one is added to collection
            packageProperties.Add(editedProperty);

            return string.Empty;
        }
    }
}
