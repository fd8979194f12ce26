/*
 * A field whose type is a nested WsClass; Copy copies that class deeply along with the field's
 * schema facets.
 */
namespace ElbeRix.Flow.WsRuntime.WsElements
{
    public class WsFieldClass : WsField
    {
        public WsClass WsClass { get; private set; }

        public WsFieldClass(WsClass wsClass, string fieldName)
        {
            WsClass = wsClass;
            Name = fieldName;
        }

        public override WsElement Copy()
        {
            var result = new WsFieldClass(WsClass.Copy() as WsClass, Name);
            CopyWsFieldProperties(result);
            return result;
        }
    }
}
