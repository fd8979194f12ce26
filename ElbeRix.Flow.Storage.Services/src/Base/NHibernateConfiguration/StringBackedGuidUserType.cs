/*
 * Lets NHibernate map a Guid property onto a string column. Writing formats the Guid in "D" form,
 * and reading parses the column back, with a null or empty column read as null. Guids are
 * immutable, so the copy, cache and merge methods return the value unchanged.
 */
using System;
using System.Data.Common;
using NHibernate;
using NHibernate.Engine;
using NHibernate.SqlTypes;
using NHibernate.UserTypes;

namespace ElbeRix.Flow.Storage.Services.Base.NHibernateConfiguration
{
    /// <summary>
    /// Stores a Guid as its 36-character string ("D" format).
    /// </summary>
    public class StringBackedGuidUserType : IUserType
    {
        /// <summary>
        /// Length 36 fits the "D" form: 32 hex digits plus 4 hyphens.
        /// </summary>
        public SqlType[] SqlTypes => new SqlType[] { new StringSqlType(36) };

        public Type ReturnedType => typeof(Guid);

        public bool IsMutable => false;

        public new bool Equals(object x, object y) => object.Equals(x, y);

        public int GetHashCode(object x) => x?.GetHashCode() ?? 0;

        public object NullSafeGet(DbDataReader rs, string[] names, ISessionImplementor session, object owner)
        {
            var value = NHibernateUtil.String.NullSafeGet(rs, names[0], session) as string;
            // Guid.Parse throws a FormatException when the column holds text that is not a Guid.
            return string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
        }

        public void NullSafeSet(DbCommand cmd, object value, int index, ISessionImplementor session)
        {
            NHibernateUtil.String.NullSafeSet(cmd, value == null ? null : ((Guid)value).ToString("D"), index, session);
        }

        /// <summary>
        /// No copy is made because a boxed Guid cannot be changed.
        /// </summary>
        public object DeepCopy(object value) => value;

        public object Replace(object original, object target, object owner) => original;

        public object Assemble(object cached, object owner) => cached;

        public object Disassemble(object value) => value;
    }
}
