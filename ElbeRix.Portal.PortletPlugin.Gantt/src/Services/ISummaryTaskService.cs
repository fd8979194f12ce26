using ElbeRix.Portal.PortletPlugin.Gantt.ViewModels;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.Gantt.Services
{
    /// <summary>
    /// Методы вычисления дат начала и окончания задач, которые имеют подзадачи. Даты вычисляются по принципу:
    /// 1. Дата начала суммарной задачи это минимальная дата среди дат начала дочерних задач
    /// 2. Дата окончания суммарной задачи это максимальная дата среди дат окончания дочерних задач
    /// </summary>
    public interface ISummaryTaskService
    {
        /// <summary>
        /// Sets Summary and fills missing parent dates in place.
        /// </summary>
        void CalculateSummaryTasks(IList<TaskViewModel> tasks);
    }
}
