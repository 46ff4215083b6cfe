/*
 * Holds one drawing, one of its configurations and a count of that component, with the count
 * defaulting to 1 when omitted.
 */
namespace CadExporter
{
    public class ComponentPreview
    {
        public Drawing Drw { get; set; }
        public Configuration Cfg { get; set; }
        public int Quantity { get; set; }

        public ComponentPreview(Drawing drw, Configuration cfg, int quantity = 1)
        {
            Drw = drw;
            Cfg = cfg;
            Quantity = quantity;
        }
    }
}
