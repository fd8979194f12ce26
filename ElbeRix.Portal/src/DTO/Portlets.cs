/*
 * Carries portlets and the items of the planning portlets between the services and the plug-ins.
 * PortletDto pairs a portlet id with its configuration JSON. The abstract task, assignment,
 * dependency and resource items declare their fields, and each leaves it to a derived class to set
 * them through Create, from one data source row and the plug-in's configuration.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Interfaces.Configuration;
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.DTO
{
    /// <summary>A portlet as the services hand it out.</summary>
    public class PortletDto
    {
        public int Id { get; set; }

        /// <summary>The plug-in's configuration JSON.</summary>
        public string Configuration { get; set; }
    }
}

// The items of the planning portlets (Gantt, resource buckets, scheduler); each plug-in fills them from a
// data source row with the column names of its configuration.
namespace ElbeRix.Portal.DTO.Portlets.VisualPlanning
{
    public abstract class TaskDto
    {
        public string Id { get; set; }

        public string ParentId { get; set; }

        public int OrderId { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public DateTime? Start { get; set; }

        public DateTime? End { get; set; }

        /// <summary>0..1.</summary>
        public decimal PercentComplete { get; set; }

        public bool Summary { get; set; }

        public bool Expanded { get; set; }

        public List<string> ResourceIds { get; set; }

        /// <summary>
        /// A data source row carried with the task, of the same type Create reads from.
        /// </summary>
        public RowDto Data { get; set; }

        /// <summary>
        /// Nothing in the base class sets any field, so each stays at its default (null, 0 or
        /// false) until a derived Create assigns it.
        /// </summary>
        public abstract void Create(PluginConfigurationBase configurationBase, RowDto row);
    }

    public abstract class AssignmentDto
    {
        public string Id { get; set; }

        public string TaskId { get; set; }

        public string ResourceId { get; set; }

        public decimal Units { get; set; }

        public abstract void Create(PluginConfigurationBase configurationBase, RowDto row);
    }

    public abstract class DependencyDto
    {
        public string Id { get; set; }

        public string PredecessorId { get; set; }

        public string SuccessorId { get; set; }

        public int Type { get; set; }

        public RowDto Data { get; set; }

        public abstract void Create(PluginConfigurationBase configurationBase, RowDto row);
    }

    public abstract class ResourceDto
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Group { get; set; }

        public abstract void Create(PluginConfigurationBase configurationBase, RowDto row);
    }
}
