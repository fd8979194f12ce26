/*
 * Validates SQL text for a database type and turns the validator's findings into task
 * configuration errors, caching the list per text, type and alias setting. Cached results are kept
 * for a day after last use, so repeated checks of the same query skip validation.
 */
using System;
using System.Runtime.Caching;
using System.Security.Cryptography;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Flow.Connector.Database.Validation;

namespace ElbeRix.Flow.Connector
{
    internal static class SqlCodeAnalysis
    {
        /// <summary>
        /// Shared by all callers; entries are keyed by SqlCodeAnalysisMeta.GetHash.
        /// </summary>
        private static readonly MemoryCache Cache = new MemoryCache("SqlCodeAnalysis");
        private static readonly CacheItemPolicy Policy = new CacheItemPolicy { SlidingExpiration = TimeSpan.FromDays(1) };

        public static IEnumerable<TaskConfigurationError> FindSqlQueryErrors(SqlCodeAnalysisMeta meta)
        {
            // A cache hit returns the stored list and stores it again with the same one-day
            // sliding policy.
            string key = meta.GetHash();
            if (Cache.Contains(key))
            {
                var value = (IEnumerable<TaskConfigurationError>)Cache[key];
                Cache.Set(key, value, Policy);
                return value;
            }

            IDatabaseCommandSqlUtils validator = new DatabaseCommandSqlValidatorFactory().CreateUtils(meta.Type);

            // The third argument is passed as true on every call.
            IEnumerable<DataBaseCommandSqlValidationError> foundErrors = validator.ValidateSql(meta.Text, meta.RequireAliases, true);

            var errors = new List<TaskConfigurationError>();

            foreach (var foundError in foundErrors)
            {
                switch (foundError.SqlValidationErrorType)
                {
                    // Missing aliases are reported only when aliases are required, and then with
                    // true as the second argument.
                    case SqlValidationErrorType.AliasMissing:
                        if (meta.RequireAliases)
                        {
                            errors.Add(new TaskConfigurationError(foundError.ErrorMessage, true));
                        }
                        break;
                    case SqlValidationErrorType.ReservedKeywordUsed:
                        errors.Add(new TaskConfigurationError(foundError.ErrorMessage, true));
                        break;
                    case SqlValidationErrorType.ApplicationOwnerMissing:
                        errors.Add(new TaskConfigurationError(foundError.ErrorMessage, false));
                        break;
                    case SqlValidationErrorType.SyntaxError:
                        errors.Add(new TaskConfigurationError(foundError.ErrorMessage, false));
                        break;
                    case SqlValidationErrorType.Unspecified:
                        errors.Add(new TaskConfigurationError(foundError.ErrorMessage, false));
                        break;
                    case SqlValidationErrorType.ProhibitedSqlCodeUsed:
                        errors.Add(new TaskConfigurationError(foundError.ErrorMessage, true));
                        break;
                    case SqlValidationErrorType.InadvisableSqlCodeUsed:
                        errors.Add(new TaskConfigurationError(foundError.ErrorMessage, false));
                        break;
                    // Any error type not handled above throws, so a new validator error type must
                    // be added here.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            // The list is cached even when empty, so clean queries are not validated again.
            Cache.Set(key, errors, Policy);
            return errors;
        }
    }

    public class SqlCodeAnalysisMeta
    {
        public string Text { get; set; }
        public DatabaseType Type { get; set; }
        public bool RequireAliases { get; set; }

        /// <summary>
        /// Joins text, type and flag with underscores, for example "select 1_MySql_True", hashes
        /// the UTF-8 bytes with SHA-512, and decodes the hash bytes as UTF-8 to form the key.
        /// </summary>
        public string GetHash()
        {
            byte[] buffer = Encoding.UTF8.GetBytes($"{Text}_{Type.ToString()}_{RequireAliases}");
            return Encoding.UTF8.GetString(SHA512.Create().ComputeHash(buffer));
        }
    }
}
