using System;
using ElbeRix.Flow.Storage.Services.Base.Entities;

namespace ElbeRix.Flow.Storage.Services.Entities
{
    /// <summary>
    /// Описывает связи ролей безопасности с разделами в документах
    /// </summary>
    public class Role : Entity<Int32>
    {
        /// <summary>
        /// ИД раздела
        /// </summary>
        public virtual Int32 NodeId { get; set; }

        /// <summary>
        /// Путь в дереве ролей безопасности
        /// до роли безопасности
        /// </summary>
        public virtual String RolePath { get; set; }
    }
}
