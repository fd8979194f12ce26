/*
 * Turns a table trinket plus search, sort and paging settings into a query result by filling a
 * PredicateBuilder with filters, then ordering, then a page window, and then running it against
 * the input table. Filters come from two lists, a pre-search list followed by the settings' own
 * search list, and each top-level entry is AND-ed onto the builder. Each filter's editor type
 * decides how its string value is converted (date, decimal, string or boolean) and which builder
 * call it becomes. A value that fails to parse raises a FormatException before the query is
 * executed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.QuerySettings;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Connector.TableOperations
{
    public class TableOperationsExecutor
    {
        /// <summary>
        /// Fills one builder in a fixed order (filters, ordering, paging), then awaits Execute and
        /// FilteredCount one after the other on the same builder and input. Both settings arguments
        /// may be null; a null sharedQuerySettings adds no search entries, an empty ordering list
        /// and no paging.
        /// </summary>
        public async Task<TableOperationsResult> GetTableOperationsResult(TableTrinket input, SharedQuerySettings sharedQuerySettings = null, List<SharedQuerySearchPredicate> preSearch = null)
        {
            var predicateBuilder = new PredicateBuilder();

            // Pre-search filters go in first, and both lists are checked against the same field
            // names, so a leaf key that is not among them is dropped from either list.
            CreateSearchExpression(predicateBuilder, preSearch, input.FieldNames);
            CreateSearchExpression(predicateBuilder, sharedQuerySettings?.Search, input.FieldNames);

            CreateOrderBy(predicateBuilder, sharedQuerySettings);

            CreatePaging(predicateBuilder, sharedQuerySettings);

            var result = new TableOperationsResult
            {
                ResultData = await predicateBuilder.Execute(input),
                FilteredCount = await predicateBuilder.FilteredCount(input)
            };

            return result;
        }

        private static void CreateSearchExpression(PredicateBuilder predicateBuilder, IReadOnlyCollection<SharedQuerySearchPredicate> search, IEnumerable<string> fieldNames)
        {
            // Null and empty lists add nothing; otherwise each top-level entry is handled on its
            // own.
            if (search == null || search.Count == 0) return;

            foreach (var seachPredicate in search)
            {
                ApplyPredicate(predicateBuilder, seachPredicate, fieldNames);
            }
        }

        private static void CreateOrderBy(PredicateBuilder predicateBuilder, SharedQuerySettings sharedQuerySettings)
        {
            // The group predicate goes first when its Code is non-empty, ahead of the sort
            // entries, which keep their given order.
            var sortPredicates = new List<SharedQuerySortPredicate>();

            if (!string.IsNullOrEmpty(sharedQuerySettings?.Group?.Code))
            {
                sortPredicates.Add(sharedQuerySettings.Group);
            }

            if (sharedQuerySettings?.Sort != null)
            {
                foreach (var sort in sharedQuerySettings.Sort)
                {
                    sortPredicates.Add(sort);
                }
            }

            // OrderBy is called even when the list is empty, for example when the settings are
            // null.
            predicateBuilder.OrderBy(sortPredicates);
        }

        private static void CreatePaging(PredicateBuilder predicateBuilder, SharedQuerySettings sharedQuerySettings)
        {
            // Paging is skipped when the settings are missing or when either PageNumber or
            // PageSize is zero or negative.
            if (sharedQuerySettings == null || sharedQuerySettings.PageNumber <= 0 || sharedQuerySettings.PageSize <= 0) return;

            var page = Math.Max(1, sharedQuerySettings.PageNumber);

            // Page numbers are one-based. PageNumber 3 with PageSize 20 gives startIndex 20 * (3 -
            // 1) = 40 and 20 rows, which is rows 40 to 59 counting from zero; page 1 starts at 0.
            var startIndex = sharedQuerySettings.PageSize * (page - 1);
            var rows = sharedQuerySettings.PageSize;

            predicateBuilder.Paging(startIndex, rows);
        }

        private static void ApplyPredicate(PredicateBuilder predicateBuilder, SharedQuerySearchPredicate searchPredicate, IEnumerable<string> fieldNames)
        {
            // Materialized on each call, so the field-name sequence is enumerated once per
            // top-level predicate.
            var fields = fieldNames.ToList();

            // An entry with no nested predicates is a single leaf filter. It is applied with And
            // only when its Key matches a field name exactly, since List.Contains uses default
            // case-sensitive string equality; otherwise it is ignored without error.
            if (searchPredicate.Predicates == null || searchPredicate.Predicates.Count == 0)
            {
                if (fields.Contains(searchPredicate.Key))
                {
                    ApplyPredicate(predicateBuilder, SharedQuerySearchLogic.And, searchPredicate.Editor, searchPredicate.Operator, searchPredicate.Key, searchPredicate.Value);
                }
                return;
            }

            // An entry with nested predicates becomes a group. Its inner predicates are combined
            // with the entry's own Logic in a separate builder, and that builder is then AND-ed
            // onto the outer one as a single unit. Each inner predicate contributes its Editor,
            // Operator, Key and Value.
            var innerPredicateBuilder = new PredicateBuilder();

            foreach (var innerPredicate in searchPredicate.Predicates)
            {
                ApplyPredicate(innerPredicateBuilder, searchPredicate.Logic, innerPredicate.Editor, innerPredicate.Operator, innerPredicate.Key, innerPredicate.Value);
            }

            predicateBuilder.SubPredicateBuilder(SharedQuerySearchLogic.And, innerPredicateBuilder);
        }

        /// <summary>
        /// Maps one editor and operator pair onto a single builder call joined with logicOperator.
        /// Any combination not listed here, including an unlisted editor, adds nothing and raises
        /// no error.
        /// </summary>
        private static void ApplyPredicate(PredicateBuilder predicateBuilder, SharedQuerySearchLogic logicOperator, SharedQuerySearchEditorType editor, SharedQuerySearchOperator searchOperator, string key, string value)
        {
            switch (editor)
            {
                case SharedQuerySearchEditorType.DateRange:
                {
                    switch (searchOperator)
                    {
                        case SharedQuerySearchOperator.GreaterThanOrEqualTo:
                            // Comparison and equality operators parse value with
                            // ParseDateTimeOrThrow, so an unreadable date throws FormatException;
                            // IsNull and IsNotNull below ignore value.
                            predicateBuilder.WhereGreaterThanOrEquals(logicOperator, key, new DateTimeTrinket(ParseDateTimeOrThrow(key, value)));
                            break;
                        case SharedQuerySearchOperator.LessThanOrEqualTo:
                            predicateBuilder.WhereLessThanOrEquals(logicOperator, key, new DateTimeTrinket(ParseDateTimeOrThrow(key, value)));
                            break;
                        case SharedQuerySearchOperator.GreaterThan:
                            predicateBuilder.WhereGreaterThan(logicOperator, key, new DateTimeTrinket(ParseDateTimeOrThrow(key, value)));
                            break;
                        case SharedQuerySearchOperator.LessThan:
                            predicateBuilder.WhereLessThan(logicOperator, key, new DateTimeTrinket(ParseDateTimeOrThrow(key, value)));
                            break;
                        case SharedQuerySearchOperator.EqualTo:
                            predicateBuilder.WhereEquals(logicOperator, key, new DateTimeTrinket(ParseDateTimeOrThrow(key, value)));
                            break;
                        case SharedQuerySearchOperator.NotEqual:
                            predicateBuilder.WhereNotEqual(logicOperator, key, new DateTimeTrinket(ParseDateTimeOrThrow(key, value)));
                            break;
                        case SharedQuerySearchOperator.IsNull:
                            predicateBuilder.WhereIsNull(logicOperator, key);
                            break;
                        case SharedQuerySearchOperator.IsNotNull:
                            predicateBuilder.WhereIsNotNull(logicOperator, key);
                            break;
                    }
                }
                    break;
                case SharedQuerySearchEditorType.String:
                {
                    switch (searchOperator)
                    {
                        case SharedQuerySearchOperator.Contains:
                            // The text-matching operators pass the raw string, while EqualTo and
                            // NotEqual wrap it in a StringTrinket.
                            predicateBuilder.WhereContains(logicOperator, key, value);
                            break;
                        case SharedQuerySearchOperator.DoesNotContain:
                            predicateBuilder.WhereDoesNotContain(logicOperator, key, value);
                            break;
                        case SharedQuerySearchOperator.StartsWith:
                            predicateBuilder.WhereStartsWith(logicOperator, key, value);
                            break;
                        case SharedQuerySearchOperator.EndsWith:
                            predicateBuilder.WhereEndsWith(logicOperator, key, value);
                            break;
                        case SharedQuerySearchOperator.EqualTo:
                            predicateBuilder.WhereEquals(logicOperator, key, StringTrinket.Create(value));
                            break;
                        case SharedQuerySearchOperator.NotEqual:
                            predicateBuilder.WhereNotEqual(logicOperator, key, StringTrinket.Create(value));
                            break;
                        case SharedQuerySearchOperator.IsNull:
                        // IsNullOrWhiteSpace produces the same WhereIsNull call as IsNull, and
                        // IsNotNullNorWhiteSpace produces the same WhereIsNotNull call as
                        // IsNotNull.
                        case SharedQuerySearchOperator.IsNullOrWhiteSpace:
                            predicateBuilder.WhereIsNull(logicOperator, key);
                            break;
                        case SharedQuerySearchOperator.IsNotNull:
                        case SharedQuerySearchOperator.IsNotNullNorWhiteSpace:
                            predicateBuilder.WhereIsNotNull(logicOperator, key);
                            break;
                    }
                }
                    break;
                case SharedQuerySearchEditorType.NumberRange:
                {
                    switch (searchOperator)
                    {
                        case SharedQuerySearchOperator.EqualTo:
                            // Comparison and equality operators parse value as a decimal and throw
                            // FormatException when that fails; IsNull and IsNotNull ignore value.
                            predicateBuilder.WhereEquals(logicOperator, key, NumericTrinket.Create(ParseDecimalOrThrow(key, value)));
                            break;
                        case SharedQuerySearchOperator.NotEqual:
                            predicateBuilder.WhereNotEqual(logicOperator, key, NumericTrinket.Create(ParseDecimalOrThrow(key, value)));
                            break;
                        case SharedQuerySearchOperator.LessThan:
                            predicateBuilder.WhereLessThan(logicOperator, key, NumericTrinket.Create(ParseDecimalOrThrow(key, value)));
                            break;
                        case SharedQuerySearchOperator.GreaterThan:
                            predicateBuilder.WhereGreaterThan(logicOperator, key, NumericTrinket.Create(ParseDecimalOrThrow(key, value)));
                            break;
                        case SharedQuerySearchOperator.LessThanOrEqualTo:
                            predicateBuilder.WhereLessThanOrEquals(logicOperator, key, NumericTrinket.Create(ParseDecimalOrThrow(key, value)));
                            break;
                        case SharedQuerySearchOperator.GreaterThanOrEqualTo:
                            predicateBuilder.WhereGreaterThanOrEquals(logicOperator, key, NumericTrinket.Create(ParseDecimalOrThrow(key, value)));
                            break;
                        case SharedQuerySearchOperator.IsNull:
                            predicateBuilder.WhereIsNull(logicOperator, key);
                            break;
                        case SharedQuerySearchOperator.IsNotNull:
                            predicateBuilder.WhereIsNotNull(logicOperator, key);
                            break;
                    }
                }
                    break;
                case SharedQuerySearchEditorType.Bool:
                {
                    // A value counts as true only when it is "true" in any letter case, or "1";
                    // null, "yes", "0" and anything else give false.
                    var result = value != null && (value.ToLower() == "true" || value == "1");

                    switch (searchOperator)
                    {
                        // Only EqualTo is handled for booleans, so any other operator adds no
                        // filter.
                        case SharedQuerySearchOperator.EqualTo:
                            predicateBuilder.WhereEquals(logicOperator, key, BooleanTrinket.Get(result));
                            break;
                    }
                }
                    break;
            }
        }

        private static DateTime ParseDateTimeOrThrow(string key, string value)
        {
            // DateTime.TryParse uses the current culture, so which date formats are accepted
            // depends on the culture of the running process. On failure the message names both the
            // value and the key.
            if (DateTime.TryParse(value, out var dateResult))
            {
                return dateResult;
            }

            throw new FormatException("Unable to parse value: " + value + " to DateTime for key: " + key + ".");
        }

        private static decimal ParseDecimalOrThrow(string key, string value)
        {
            // Uses the invariant culture with NumberStyles.Any, so a comma is read as a thousands
            // separator ("1,234.5" gives 1234.5), and signs, exponents and parentheses are
            // accepted as well.
            if (decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var decimalResult))
            {
                return decimalResult;
            }

            throw new FormatException("Unable to parse value: " + value + " to decimal for key: " + key + ".");
        }
    }
}
