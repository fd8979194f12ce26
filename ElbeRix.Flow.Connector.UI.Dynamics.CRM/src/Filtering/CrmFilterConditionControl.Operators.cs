using System;
using System.Linq;
using ElbeRix.Flow.Connector.Dynamics.CRM.CRM;
using ElbeRix.Framework.Util;
using ConditionOperator = ElbeRix.Flow.Connector.Dynamics.CRM.CrmService.ConditionOperator;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.Filtering
{
	public partial class CrmFilterConditionControl
	{
		/// <summary>
		/// Offers the operators that suit the selected attribute: like/not like only for text,
		/// the orderings only for numbers and dates; setting the list selects its first operator.
		/// </summary>
		private void ReloadOperatorComboBox()
		{
			var crmType = CurrentMetaAttribute.CrmType;
			var isText = crmType.In(CrmHelper.META_TYPE_STRING, CrmHelper.META_TYPE_MEMO);
			var isOrdered = crmType.In(CrmHelper.META_TYPE_INT, CrmHelper.META_TYPE_MONEY, CrmHelper.META_TYPE_FLOAT, CrmHelper.META_TYPE_DECIMAL, CrmHelper.META_TYPE_DATE);
			operatorComboBox.DataSource = Enum.GetValues(typeof(ConditionOperator)).Cast<ConditionOperator>()
				.Where(o => (isText || !o.In(ConditionOperator.Like, ConditionOperator.NotLike))
					&& (isOrdered || !o.In(ConditionOperator.GreaterThan, ConditionOperator.LessThan, ConditionOperator.GreaterEqual, ConditionOperator.LessEqual)))
				.ToList();
		}
	}
}
