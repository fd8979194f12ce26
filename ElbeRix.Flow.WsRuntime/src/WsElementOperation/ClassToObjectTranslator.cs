/*
 * Builds a CLR object of a given runtime type from the values held in a WsClass description,
 * recursing through the properties by name. The public CreateObject looks up the matching field
 * for one property. A WsFieldType yields its stored value converted to the target type, and a
 * WsFieldClass yields either a nested object or a one-element array built from that nested class;
 * anything else yields null. Nested objects are created with Activator, so each target class needs
 * a parameterless constructor. ConvertObject is the one conversion point and runs at each level,
 * so a value can be converted twice on its way up.
 */
using ElbeRix.Flow.WsRuntime.WsElements;
using ElbeRix.Flow.WsRuntime.WsdlRead;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.WsRuntime.WsElementOperation
{
    class ClassToObjectTranslator
    {
        public static object CreateObject(Type runtimeType, string name, WsClass wsClass)
        {
            WsElement fitField = wsClass.GetFitField(name);
            if (fitField is WsFieldType)
            {
                var wsFieldType = fitField as WsFieldType;
                // An enum property is parsed by name from the stored value. Any other property is
                // first converted to the CLR type its schema type maps to, and the caller converts
                // it again to the property type.
                Type typeToConvert = runtimeType.IsEnum ? runtimeType : wsFieldType.WsType.Type;
                return wsFieldType.Value.GetObjectValue() == null
                    ? null 
                    : ConvertObject(wsFieldType.Value.GetObjectValue(), typeToConvert);
            }

            var wsFieldClass = fitField as WsFieldClass;
            if (wsFieldClass == null)
            {
                return null;
            }

            return runtimeType.IsArray 
                ? CreateArray(runtimeType, wsFieldClass) 
                : CreateObject(runtimeType, wsFieldClass);
        }

        private static Array CreateArray(Type arrayType, WsFieldClass wsFieldClass)
        {
            Type arrayElementType = arrayType.GetElementType();
            if (arrayElementType == null)
            {
                return null;
            }

            // The whole nested class is mapped into a single element, so the array never holds
            // more than one item.
            object elementValue = CreateObject(arrayElementType, wsFieldClass);

            // An optional element (MinOccur 0) with no values becomes a null array. A required one
            // still gets an array of length 1, whose slot stays at its default if nothing was
            // built.
            if (elementValue == null && wsFieldClass.MinOccur == 0)
            {
                return null;
            }

            var newArray = Array.CreateInstance(arrayElementType, 1);
            if (elementValue != null)
            {
                newArray.SetValue(ConvertObject(elementValue, arrayElementType), 0);
            }

            return newArray;
        }

        private static object CreateObject(Type runtimeType, WsFieldClass wsFieldClass)
        {
            var newObject = Activator.CreateInstance(runtimeType);
            var objectProperties = newObject.GetType().GetProperties();

            bool hasNonNullProperties = false;
            foreach (var property in objectProperties)
            {
                object propertyValue = CreateObject(property.PropertyType, property.Name, wsFieldClass.WsClass);
                if (propertyValue == null)
                {
                    continue;
                }

                hasNonNullProperties = true;
                // Example: an xsd integer field maps to string, so the nested call returns "42".
                // For an int? property the underlying int is used here, and ChangeType turns "42"
                // into 42.
                property.SetValue(newObject, ConvertObject(propertyValue, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType), null);
            }

            // Only optional elements collapse to null when no property received a value; required
            // ones return the empty instance.
            if (wsFieldClass.MinOccur == 0 && !hasNonNullProperties)
            {
                return null;
            }

            return newObject;
        }

        private static object ConvertObject(object objectToConvert, Type typeToConvert)
        {
            if (typeToConvert.IsEnum)
            {
                return Enum.Parse(typeToConvert, objectToConvert.ToString());
            }

            // Every target except byte[] goes through Convert.ChangeType, which needs the value to
            // be IConvertible or already of that type.
            if (typeToConvert != typeof(byte[]))
            {
                return Convert.ChangeType(objectToConvert, typeToConvert);
            }

            if (objectToConvert == null || objectToConvert.GetType() == typeof(byte[]))
            {
                return objectToConvert;
            }

            if (objectToConvert is BinaryStreamTrinket)
            {
                // The asynchronous read runs on the thread pool and is waited on synchronously.
                // The returned stream is disposed once its bytes are copied out.
                var task = Task.Run(async () => await (objectToConvert as BinaryStreamTrinket).Read());
                using (var readStream = task.GetAwaiter().GetResult())
                using (var finalStream = new MemoryStream())
                {
                    readStream.CopyTo(finalStream);
                    return finalStream.ToArray();
                }
            }

            // Any other value headed for byte[] is stored as its BinaryFormatter serialization.
            BinaryFormatter bs = new BinaryFormatter();
            using (MemoryStream ms = new MemoryStream())
            {
                bs.Serialize(ms, objectToConvert);
                return ms.ToArray();
            }
        }
    }
}
