using System;
using System.Linq;
using System.Reflection;
using ElbeRix.Flow.WsRuntime.WsElements;

namespace ElbeRix.Flow.WsRuntime.WsdlRead
{
    /// <summary>Matches the members of the compiled client's types to the fields read from the WSDL.</summary>
    public static class WsElementExtensions
    {
        /// <summary>
        /// The field of the class with the member's name (case-insensitive). A "...Specified" member that
        /// the serializer adds for an optional value field answers as a boolean field that is true when
        /// that field has a value. Null when nothing fits.
        /// </summary>
        public static WsElement GetFitField(this WsClass wsClass, string name)
        {
            var field = wsClass.WsFields.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
            if (field != null || !name.EndsWith(WsType.XsdSpecifiedPostfix, StringComparison.Ordinal))
            {
                return field;
            }

            var specifiedName = name.Substring(0, name.Length - WsType.XsdSpecifiedPostfix.Length);
            if (!(wsClass.WsFields.FirstOrDefault(f => string.Equals(f.Name, specifiedName, StringComparison.OrdinalIgnoreCase)) is WsFieldType valueField))
            {
                return null;
            }

            var specified = new WsFieldType(new WsType(name, WsType.XsdBoolean), name);
            specified.Value.Set(valueField.Value.IsNull ? null : true, false);
            return specified;
        }

        /// <summary>The element type of an array, the underlying type of a nullable, otherwise the type itself.</summary>
        public static Type GetSimpleType(this Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }

            return Nullable.GetUnderlyingType(type) ?? type;
        }

        /// <summary>The method's return type, null for a void method.</summary>
        public static Type GetReturnType(this MethodInfo methodInfo)
        {
            return methodInfo.ReturnType == typeof(void) ? null : methodInfo.ReturnType;
        }
    }
}
