/*
 * A key/value text pair; the empty constructor lets both values be set later.
 */
namespace CadExporter
{
    public class CustomProperty
    {
        public string Key { get; set; }
        public string Value { get; set; }

        public CustomProperty() { }

        public CustomProperty(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
