/*
 * Finds localized-string properties through reflection, so subclasses take part just by declaring
 * public properties of type DesignerLocalizedString. The same property scan drives both expression
 * checking and language initialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Designer.Languages
{
    [Serializable]
    public class ReflectingMultilanguageStringOwner : IMultilanguageStringOwner
    {
        /// <summary>
        /// Re-scans on every enumeration. It matches the exact declared type only and skips
        /// properties whose current value is null.
        /// </summary>
        public IEnumerable<DesignerLocalizedString> AllMultilanguageStrings => GetType().GetProperties().Where(p=>p.PropertyType == typeof(DesignerLocalizedString)).Select(p=>p.GetValue(this) as DesignerLocalizedString).Where(s=>s != null); 
        

        public async ValueTask CheckExpressions(WorkflowVariableCollection variableSpace)
        {
            // Checks each string in turn and awaits each one before the next starts.
            foreach (var dls in AllMultilanguageStrings)
            {
                await dls.CheckExpressions(variableSpace);
            }
        }

        public void InitializeAllMultilanguageStrings(IEnumerable<string> languages)
        {
            foreach (var dls in GetType().GetProperties().Where(p => p.PropertyType == typeof(DesignerLocalizedString)))
            {
                // A null property gets a new instance for the given languages. An existing
                // instance keeps its identity and only has its language set updated.
                if (dls.GetValue(this) == null)
                {
                    dls.SetValue(this, new DesignerLocalizedString(languages));
                }
                else
                {
                    (dls.GetValue(this) as DesignerLocalizedString).SetLanguages(languages);
                }
            }
        }
    }
}
