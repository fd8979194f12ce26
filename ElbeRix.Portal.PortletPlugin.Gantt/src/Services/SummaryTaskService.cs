using ElbeRix.Portal.PortletPlugin.Gantt.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.PortletPlugin.Gantt.Services
{
    /// <summary>
    /// Методы вычисления дат начала и окончания задач, которые имеют подзадачи. Даты вычисляются по принципу:
    /// 1. Дата начала суммарной задачи это минимальная дата среди дат начала дочерних задач
    /// 2. Дата окончания суммарной задачи это максимальная дата среди дат окончания дочерних задач
    /// </summary>
    public class SummaryTaskService : ISummaryTaskService
    {
        /// <summary>
        /// Marks each task as Summary when another task names it as parent. Undated parents then
        /// get the earliest child start and the latest child end, working from the deepest level
        /// up.
        /// </summary>
        public void CalculateSummaryTasks(IList<TaskViewModel> tasks)
        {
            // An empty list is left unchanged.
            if (tasks.Count > 0)
            {
                //Определяем, есть ли у найдых задач подзадачи.
                foreach (var task in tasks)
                {
                    // This check is quadratic in the task count. The setting warns it may be slow.
                    task.Summary = tasks.Any(x => x.ParentId == task.Id);
                }

                //Create a list of structures, as they are useful to improve performance
                var tasksToIdByDictionary = new Dictionary<string, TaskViewModel>();
                try
                {
                    // Ids must be unique. A duplicate id is reported as a clear ArgumentException
                    // and does not surface as the dictionary's generic message.
                    tasksToIdByDictionary = tasks.ToDictionary(x => x.Id);
                }
                catch (ArgumentException)
                {
                    throw new ArgumentException("Tasks query returns duplicated tasks identifiers.");
                }

                var ascendingParentalRelations = new List<List<string>>();
                // Builds levels breadth-first from the roots, which are tasks with a null
                // ParentId. Tasks whose parent is absent from the list, or that are part of a
                // cycle, are never reached. Example: A is the root, B is a child of A, and C is a
                // child of B, giving levels [A], [B], [C].
                var nodes = tasks.Where(x => x.ParentId == null).Select(y => y.Id).ToList();
                while (nodes.Count > 0)
                {
                    ascendingParentalRelations.Add(nodes);
                    nodes = tasks.Where(x => nodes.Contains(x.ParentId)).Select(y => y.Id).ToList();
                }

                if (ascendingParentalRelations.Count > 0)
                {
                    // The deepest level has no children, so it is dropped. In the example, [C] is
                    // removed.
                    ascendingParentalRelations.RemoveAt(ascendingParentalRelations.Count - 1);
                }
                // Processing runs bottom-up, [B] and then [A], so that B's dates are already
                // derived when A aggregates them.
                ascendingParentalRelations.Reverse();

                foreach (var parentalRelation in ascendingParentalRelations)
                {
                    foreach (var key in parentalRelation)
                    {
                        var task = tasksToIdByDictionary[key];
                        if (!task.Start.HasValue || task.Start.Value == DateTime.MinValue)
                        {
                            // Only missing dates are filled. Dates a parent already has are kept
                            // even if children fall outside them. Min and Max skip null children
                            // and return null when no child has a date.
                            task.Start = tasks.Where(x => x.ParentId == task.Id && x.Start != DateTime.MinValue).Min(x => x.Start);
                        }

                        if (!task.End.HasValue || task.End.Value == DateTime.MinValue)
                        {
                            task.End = tasks.Where(x => x.ParentId == task.Id).Max(x => x.End);
                        }
                    }
                }
            }
        }
    }
}
