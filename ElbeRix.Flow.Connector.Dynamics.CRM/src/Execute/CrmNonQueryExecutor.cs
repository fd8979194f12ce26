/*
 * Turns a task configuration into a CRM create, update or delete call and reports the outcome as a
 * one-row, one-column DataTable. Each attribute is converted to a typed CRM property by
 * GetPropertyForAttribute, chosen by its CrmType string. Create and update send all the converted
 * properties as a DynamicEntity, while delete uses only the first attribute, which must map to a
 * KeyProperty. SOAP faults from the service are rethrown as plain exceptions carrying the fault
 * detail text or message.
 */
namespace ElbeRix.Flow.Connector.Dynamics.CRM.Execute {
    using System;
    using System.Data;
    using System.Linq;
    using ElbeRix.Flow.Connector.TaskConfig;
    using ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig;

    class CrmNonQueryExecutor {
        public static DataTable ExecuteNonQuery(CrmService.CrmService crmService, CrmTaskConfig taskConfig) {
            // Only Create replaces this default, with the new record's Guid as text; Update,
            // Delete and any other operation that reaches here report "Ok".
            string createResult = "Ok";
            switch (taskConfig.Operation) {
                case CrmOperation.Create:
                    createResult = RunCreate(crmService, taskConfig).ToString();
                    break;

                case CrmOperation.Update:
                    RunUpdate(crmService, taskConfig);
                    break;

                case CrmOperation.Delete:
                    RunDelete(crmService, taskConfig);
                    break;
                    
            }
            
            // The single column is named Result and holds exactly one row, whatever the operation.
            var dataTable = new DataTable {Columns = {"Result"}};
            var row = dataTable.NewRow();
            row["Result"] = createResult;
            dataTable.Rows.Add(row);

            return dataTable;
        }
        
        static Guid RunCreate(CrmService.CrmService crmService, CrmTaskConfig taskConfig) {
            // Select is lazy, so conversion runs at ToArray below, before the try;
            // NotSupportedException and parse errors from conversion escape unwrapped rather than
            // as CRM errors.
            var props = taskConfig.OparationAttributes.Select(a => GetPropertyForAttribute(taskConfig, a));
            var entity = new CrmService.DynamicEntity {
                Name = taskConfig.EntityName, Properties = props.ToArray()
            };

            try {
                return crmService.Create(entity);
            }
            catch (System.Web.Services.Protocols.SoapException soapException) {
                // When the fault carries detail XML its inner text is preferred; otherwise the
                // exception's own message is used.
                string messageTemplate = (soapException.Detail?.InnerText ?? soapException.Message);
                throw new Exception($"Exception during create CRM record for entity {taskConfig.EntityName}. Error: {messageTemplate} ");
            }
        }
        
        /// <summary>
        /// Builds the entity exactly as RunCreate does, so conversion errors likewise surface
        /// before the service call.
        /// </summary>
        static void RunUpdate(CrmService.CrmService crmService,  CrmTaskConfig taskConfig) {
            var props = taskConfig.OparationAttributes.Select(a => GetPropertyForAttribute(taskConfig, a));

            var entity = new CrmService.DynamicEntity {
                Name = taskConfig.EntityName, Properties = props.ToArray()
            };
            
            try { 
                crmService.Update(entity);
            }
            catch (System.Web.Services.Protocols.SoapException soapException) {
                string messageTemplate = (soapException.Detail?.InnerText ?? soapException.Message);
                throw new Exception($"Exception during update CRM record for entity {taskConfig.EntityName}. Error: {messageTemplate} ");
            }
        }

        static void RunDelete(CrmService.CrmService crmService, CrmTaskConfig taskConfig) {
            // Only the first attribute is used and any further ones are ignored; an empty list
            // stops here before any service call.
            var key = taskConfig.OparationAttributes.FirstOrDefault();
            if (key == null) 
                throw new NotSupportedException($"No attribute for Delete operation. Entity: '{taskConfig.EntityName}'.");
            
            // The as cast yields null for every CrmType except PrimaryKey, since only that branch
            // builds a KeyProperty; a PrimaryKey with a null value throws inside the conversion
            // instead.
            var keyProperty = GetPropertyForAttribute(taskConfig, key) as CrmService.KeyProperty;

            if (keyProperty == null)
                throw new NotSupportedException($"Attribute for Delete operation is not KeyProperty. Entity: '{taskConfig.EntityName}'.");
            
            try { 
                crmService.Delete(taskConfig.EntityName, keyProperty.Value.Value);
            }
            catch (System.Web.Services.Protocols.SoapException soapException) {
                string messageTemplate = (soapException.Detail?.InnerText ?? soapException.Message);
                throw new Exception($"Exception during delete CRM record for entity {taskConfig.EntityName}. Error: {messageTemplate} ");
            }
        }

        /// <summary>
        /// Maps one attribute to the CRM property matching its CrmType; comparison is exact and
        /// case-sensitive, so "string" reaches the final throw. For wrapper types a null value sets
        /// both IsNull and IsNullSpecified and leaves Value unset; otherwise the value is converted
        /// from its text, so "42" as Integer becomes 42 while "4.2" throws FormatException.
        /// </summary>
        static CrmService.Property GetPropertyForAttribute(CrmTaskConfig taskConfig, CrmAttributeInfo attribute) {
            var key = attribute.Name;
            var val = attribute.Value.GetObjectValue();

            // A key must have a value, and its text must parse as a Guid or the Guid constructor
            // throws FormatException.
            if (attribute.CrmType == "PrimaryKey") {
                if (val == null) 
                    throw new NotSupportedException($"Value for property {key} " +
                                                    $"in entity {taskConfig.EntityName} is null. This property is 'Key' type and value must be set.");

                return new CrmService.KeyProperty() {
                    Name = key, Value = new CrmService.Key(){ Value = new Guid(val.ToString())}
                };
            }
            if (attribute.CrmType == "UniqueIdentifier") {
                var uid = new CrmService.UniqueIdentifier()
                    { IsNull = val == null, IsNullSpecified = val == null };
                if (val != null) uid.Value = new Guid(val.ToString());

                return new CrmService.UniqueIdentifierProperty()
                    { Name = key, Value = uid };
            }
            // String, Memo and PartyList all become plain string properties; a null value stays
            // null rather than being flagged with IsNull.
            if (attribute.CrmType == "String" || attribute.CrmType == "Memo" || attribute.CrmType == "PartyList") {
                return new CrmService.StringProperty() { Name = key, Value = val == null ? null : val.ToString() };
            }
            if (attribute.CrmType == "Integer") {
                var number = new CrmService.CrmNumber() { IsNull = val == null, IsNullSpecified = val == null };
                if (val != null) number.Value = int.Parse(val.ToString());

                return new CrmService.CrmNumberProperty() { Name = key, Value = number };
            }
            // Float, Decimal and Money parse with the current culture, so the decimal separator
            // the text needs depends on the machine's settings.
            if (attribute.CrmType == "Float") {
                var floatType = new CrmService.CrmFloat() { IsNull = val == null, IsNullSpecified = val == null };
                if (val != null) floatType.Value = float.Parse(val.ToString());

                return new CrmService.CrmFloatProperty() { Name = key, Value = floatType };
            }
            if (attribute.CrmType == "Decimal") {
                var dec = new CrmService.CrmDecimal() { IsNull = val == null, IsNullSpecified = val == null };
                if (val != null) dec.Value = decimal.Parse(val.ToString());

                return new CrmService.CrmDecimalProperty() { Name = key, Value = dec };
            }
            if (attribute.CrmType == "DateTime") {
                var dateTime = new CrmService.CrmDateTime() { IsNull = val == null, IsNullSpecified = val == null };
                // A DateTime is written in sortable form yyyy-MM-ddTHH:mm:ss with no zone offset;
                // any other value is passed on as its text unchanged.
                if (val != null) dateTime.Value = val is DateTime ? ((DateTime) val).ToString("s") : val.ToString();
                    
                return new CrmService.CrmDateTimeProperty() { Name = key, Value = dateTime };
            }
            if (attribute.CrmType == "Boolean") {
                var boolean = new CrmService.CrmBoolean() { IsNull = val == null, IsNullSpecified = val == null };
                // bool.Parse accepts only true or false in any letter case, so text such as "1" or
                // "yes" throws FormatException.
                if (val != null) boolean.Value = bool.Parse(val.ToString());

                return new CrmService.CrmBooleanProperty() { Name = key, Value = boolean };
            }
            if (attribute.CrmType == "Status") {
                var status = new CrmService.Status() { IsNull = val == null, IsNullSpecified = val == null };
                // A boxed int is used as is; any other value, such as the string "3", is parsed
                // from its text.
                if (val != null) status.Value = val as int? ?? int.Parse(val.ToString());

                return new CrmService.StatusProperty() { Name = key, Value = status };
            }
            if (attribute.CrmType == "State") {
                // State is sent as a plain string, with no IsNull flag for a null value.
                return new CrmService.StateProperty() { Name = key, Value = val == null ? null : val.ToString() };
            }
            if (attribute.CrmType == "Picklist") {
                var picklist = new CrmService.Picklist() { IsNull = val == null, IsNullSpecified = val == null };
                if (val != null) picklist.Value = val as int? ?? int.Parse(val.ToString());

                return new CrmService.PicklistProperty() { Name = key, Value = picklist };
            }
            if (attribute.CrmType == "Owner") {
                // Owner is the only wrapper that also carries the attribute's CrmReferenceType,
                // set as its type.
                var owner = new CrmService.Owner() {IsNull = val == null, IsNullSpecified = val == null, type = attribute.CrmReferenceType};
                if (val != null) owner.Value = new Guid(val.ToString());

                return new CrmService.OwnerProperty() { Name = key, Value = owner };
            }
            if (attribute.CrmType == "Lookup") {
                var lookup = new CrmService.Lookup() { IsNull = val == null, IsNullSpecified = val == null };
                if (val != null) lookup.Value = new Guid(val.ToString());

                return new CrmService.LookupProperty() { Name = key, Value = lookup };
            }
            if (attribute.CrmType == "Customer") {
                var customer = new CrmService.Customer() { IsNull = val == null, IsNullSpecified = val == null };
                if (val != null) customer.Value = new Guid(val.ToString());

                return new CrmService.CustomerProperty() { Name = key, Value = customer };
            }
            if (attribute.CrmType == "Money") {
                var money = new CrmService.CrmMoney() { IsNull = val == null, IsNullSpecified = val == null };
                if (val != null) money.Value = decimal.Parse(val.ToString());

                return new CrmService.CrmMoneyProperty() { Name = key, Value = money };
            }
            
            // Reached for any CrmType not matched above, including a null CrmType.
            throw new NotSupportedException($"Unsupported Crm meta type {attribute.CrmType}. " +
                                            $"Entity: '{taskConfig.EntityName}', property '{key}'.");
        }
    }
}
