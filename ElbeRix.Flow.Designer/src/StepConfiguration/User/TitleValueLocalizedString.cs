/*
 * Holds a localized title and a localized value together as one serializable pair.
 */
using System;
using System.ComponentModel;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Util;
namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
	[Serializable()]
	public class  TitleValueLocalizedString
	{
        /// <summary>
        /// Both properties start as new instances, so neither is null unless a caller later assigns
        /// null.
        /// </summary>
        public TitleValueLocalizedString()
        {
           Title = new DesignerLocalizedString();
            Value = new DesignerLocalizedString();
        }
		public DesignerLocalizedString Title {get;set;}
		public DesignerLocalizedString Value {get;set;}
	}
}
