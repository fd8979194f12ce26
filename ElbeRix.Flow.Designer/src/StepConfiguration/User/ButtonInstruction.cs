/*
 * Configures a button in a user step: its caption, the arrow it follows, flags for enablement and
 * default, and a template condition for visibility, all edited in the property grid.
 */
#region Using directives

using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;

#endregion

namespace ElbeRix.Flow.Designer.StepConfiguration.User;

[Serializable]
[FriendlyName( "Button" )]
[HelpKeyword( "flow-studio/applications/workflow/user-step/external-app-launcher" )]
public class ButtonInstruction : InstructionBase
{
   [UnlocalizedCategory( "Appearance" )]
   public DesignerLocalizedString Text { get; set; }

   [UnlocalizedCategory( "\tTransition" )]
   [FriendlyName( "Go to" )]
   public ArrowReference Arrow { get; set; }

   [UnlocalizedCategory( "Behavior" )]
   [FriendlyName( "Always Enabled" )]
   public Boolean IsAlwaysEnabled { get; set; }

   [UnlocalizedCategory( "Behavior" )]
   [FriendlyName( "Default" )]
   public Boolean IsDefault { get; set; }

   [UnlocalizedCategory( "Behavior" )]
   [FriendlyName( "Conditional Visibility" )]
   [EditAsTemplateString]
   public String Condition { get; set; }

   /// <summary>
   /// Always reports no match and sets match to null without calling the base search, so neither
   /// the button's own fields nor its inherited ones are ever found by workflow text search.
   /// </summary>
   public override Boolean SearchForText( SearchCondition searchTerm, out SearchMatch match )
   {
      // Intentionally, searching of the getter/setter has been disabled in favor of UX usefullness
      match = null;
      return false;
   }
}
