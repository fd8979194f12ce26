using System;
using System.Collections.Generic;
using ElbeRix.Flow.Storage.Services.Base.Entities;

namespace ElbeRix.Flow.Storage.Services.Entities
{
    /// <summary>
    /// Описывает характеристики разделов в дереве разделов
    /// </summary>
    public class Node : Entity<Int32>
    {
        /// <summary>
        /// ИД родительского раздела
        /// </summary>
        public virtual Int32? NodeId { get; set; }

        /// <summary>
        /// Наименование раздела
        /// </summary>
        public virtual String Title { get; set; }

        /// <summary>
        /// Путь в раздела по дереву
        /// </summary>
        public virtual String HierarchyPath { get; set; }

        /// <summary>
        /// Дочерние разделы
        /// </summary>
        public virtual IList<Node> Nodes { get; set; }

        /// <summary>
        /// Документы раздела
        /// </summary>
        public virtual IList<Document> Documents { get; set; }

        /// <summary>
        /// Связь с ролями безопасности
        /// </summary>
        public virtual IList<Role> Roles { get; set; }
    }
}
