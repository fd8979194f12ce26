/*
 * A field of a simple schema type; Copy copies the facets but shares the WsType, which WsType.Copy
 * also returns unchanged.
 */
namespace ElbeRix.Flow.WsRuntime.WsElements
{
    public class WsFieldType : WsField
    {
        public WsType WsType { get; private set; }

        public WsFieldType(WsType wsType, string fieldName)
        {
            WsType = wsType;
            Name = fieldName;
        }

        public override WsElement Copy()
        {
            var result = new WsFieldType(WsType, Name);
            CopyWsFieldProperties(result);
            return result;
        }
    }
}
