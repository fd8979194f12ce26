/*
 * Turns a web-service response object into a DataTable whose columns are the flattened leaf fields
 * of the response schema. The constructor walks the properties of responseType.GetSimpleType()
 * against the response WsClass once and records each leaf as a service column. ReadResult then
 * builds a fresh table, with either all service columns or the user's renamed subset, and walks
 * the result again to fill one row per object or per array item. Column discovery and value
 * reading share ReadProperty, switched by its forColumn flag, so both walks produce the same
 * names. The dataTable, currentRow and UserResponseColumns fields are shared state that each
 * ReadResult call resets, so an instance reads one result at a time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using ElbeRix.Flow.WsRuntime.WsElements;
using ElbeRix.Flow.WsRuntime.WsdlRead;

namespace ElbeRix.Flow.WsRuntime.WsElementOperation
{
    class ClassToResponseTranslator
    {
        private DataTable dataTable;
        private DataRow currentRow;

        private readonly Type responseType;
        private readonly WsClass responseWsClass;
        private List<WsResponseColumn> UserResponseColumns { get; set; }
        private List<ServiceResponseColumn> ServiceResponseColumns { get; set; }

        public ClassToResponseTranslator(Type responseType, WsClass responseWsClass)
        {
            this.responseType = responseType;
            this.responseWsClass = responseWsClass;
            ReadAllServiceColumns();
        }

        public DataTable ReadResult(object result, List<WsResponseColumn> userResponseColumns)
        {
            // Types must match exactly, so a derived type of responseType is rejected.
            if (result.GetType() != responseType)
            {
                throw new NotSupportedException(string.Format("Unable read result. Result type ({0}) is other than supported response type ({1})", result.GetType().Name, responseType.Name));
            }

            UserResponseColumns = userResponseColumns;
            dataTable = new DataTable();
            // With user columns, each user name is typed from the service column it maps to. First
            // throws if a mapping names an unknown service column, and ToDictionary throws on a
            // repeated user name.
            var responseColumns = userResponseColumns.Count == 0
                ? ServiceResponseColumns.ToDictionary(c => c.Name, c => c.Type)
                : userResponseColumns.ToDictionary(c => c.UserColumnName, 
                    c => ServiceResponseColumns.First(p => p.Name == c.ServiceColumnName).Type);

            foreach (var column in responseColumns)
            {
                // Schema types read from token (typeof(Enum)) or from an empty type name (null
                // Type) get string columns.
                Type columnType = column.Value == null || column.Value ==typeof(Enum)
                    ? typeof(string)
                    : column.Value;
                dataTable.Columns.Add(column.Key, columnType);
            }

            ReadRows(result, responseWsClass);
            return dataTable;
        }

        public List<string> GetServiceResponseColumns()
        {
            return ServiceResponseColumns.Select(c => c.Name).ToList();
        }

        private void ReadAllServiceColumns()
        {
            ServiceResponseColumns = new List<ServiceResponseColumn>();
            Type runtimeType = responseType.GetSimpleType();
            ReadColumns(runtimeType, responseWsClass, string.Empty);
        }

        private void ReadColumns(Type type, WsClass wsClass, string parentName)
        {
            var properties = type.GetProperties();
            foreach (var property in properties)
            {
                ReadProperty(property, null, wsClass, parentName, true);
            }
        }

        private void ReadRows(object result, WsClass outputClass)
        {
            // An array result gives one row per item; any other object gives one row.
            if (!(result is Array))
            {
                ReadRow(result, outputClass);
                return;
            }

            var resultAsArray = result as Array;
            foreach (var item in resultAsArray)
            {
                ReadRow(item, outputClass);
            }
        }

        private void ReadRow(object rowObject, WsClass outputClass)
        {
            // currentRow must be set before ReadValues runs, because SetValue writes into it.
            currentRow = dataTable.NewRow();
            ReadValues(rowObject, outputClass, string.Empty);
            dataTable.Rows.Add(currentRow);
        }

        private void ReadValues(object result, WsClass wsClass, string parentName)
        {
            if (result == null)
            {
                return;
            }

            var properties = result.GetType().GetProperties();
            foreach (var property in properties)
            {
                var propertyValue = property.GetValue(result, null);
                ReadProperty(property, propertyValue, wsClass, parentName, false);
            }
        }

        private void ReadProperty(PropertyInfo property, object propertyValue, WsClass wsClass, string parentName, bool forColumn)
        {
            // Nested names are joined with underscores: property City inside Address becomes
            // column Address_City.
            string columnName = parentName + property.Name;
            WsElement fitField = wsClass.GetFitField(property.Name);

            if (fitField is WsFieldType)
            {
                if (forColumn)
                {
                    ServiceResponseColumns.Add(new ServiceResponseColumn()
                    {
                        Name = columnName,
                        Type = (fitField as WsFieldType).WsType.Type
                    });
                }
                else
                {
                    SetValue(columnName, propertyValue ?? DBNull.Value);
                }
               
                return;
            }

            var wsFieldClass = fitField as WsFieldClass;
            // A property with no matching WsFieldType or WsFieldClass produces neither a column
            // nor a value.
            if (wsFieldClass == null)
            {
                return;
            }

            string newParentName = columnName + "_"; 

            // For a nested array, columns come from the element type and values from the first
            // element only, so later items are never read.
            if (property.PropertyType.IsArray)
            {
                if (forColumn)
                {
                    ReadColumns(property.PropertyType.GetElementType(), wsFieldClass.WsClass, newParentName);
                }
                else
                {
                    ReadValues(GetArrayPropertyValue(propertyValue), wsFieldClass.WsClass, newParentName);
                }
            }
            else
            {
                // A simple-content class maps to one column named after the property and typed by
                // its Value field, instead of one column per member.
                if (wsFieldClass.WsClass.IsSimpleContent)
                {
                    if (forColumn)
                    {
                        ServiceResponseColumns.Add(new ServiceResponseColumn()
                        {
                            Name = columnName,
                            Type = wsFieldClass.WsClass.SimpleContetField.WsType.Type
                        });
                    }
                    else
                    {
                        object simpleValue = GetSimplePropertyValue(propertyValue);
                        SetValue(columnName, simpleValue ?? DBNull.Value);
                    }
                }
                else
                {
                    if (forColumn)
                    {
                        ReadColumns(property.PropertyType, wsFieldClass.WsClass, newParentName);
                    }
                    else
                    {
                        ReadValues(propertyValue, wsFieldClass.WsClass, newParentName);
                    }
                }
            }
        }

        private void SetValue(string columnName, object columnValue)
        {
            // Without a user mapping every service column exists, so the name is used directly.
            // With a mapping, values of unmapped service columns are dropped.
            if (UserResponseColumns.Count == 0)
            {
                currentRow[columnName] = columnValue;
                return;
            }

            var userResponseColumn = UserResponseColumns.FirstOrDefault(p => p.ServiceColumnName == columnName);
            if (userResponseColumn != null)
            {
                currentRow[userResponseColumn.UserColumnName] = columnValue;
            }
        }

        private static object GetArrayPropertyValue(object arrayObject)
        {
            if (arrayObject == null)
            {
                return null;
            }

            var items = (object[])(arrayObject as Array);
            // A null or empty array leaves the nested columns at their DataTable default.
            if (items == null || items.Length == 0)
            {
                return null;
            }

            return items[0];
        }

        private static object GetSimplePropertyValue(object simpleObject)
        {
            if (simpleObject == null)
            {
                return null;
            }

            // Reads the property named Value, the same name that WsClass.SimpleContetField looks
            // for.
            var property = simpleObject.GetType().GetProperty(WsField.SimpleContetFieldValue);
            return property.GetValue(simpleObject, null);
        }
    }
}
