/*
 * A key and value string pair, set by the constructor and changeable afterwards.
 */
namespace ElbeRix.Flow.Connector.AD
{
    public class BasicListItem
    {
        
        public BasicListItem(string _key, string _value)
        {
            this.Key = _key;
            this.Value = _value;
        }

        public string Key { get; set; }

        public string Value { get; set; }
        
    }
}
