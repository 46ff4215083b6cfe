/*
 * Holds one configuration of a drawing: its ID, code, name, image bytes, quantity, submit flag,
 * version, custom properties, child components and external references, plus optional overwrite,
 * goods-block and weight values. AddComponent merges entries. It builds a Component from a drawing
 * and configuration, and if an entry with the same path and configuration name already exists, it
 * adds to that entry's quantity.
 */
using System.Collections.Generic;

namespace CadExporter
{
    public class Configuration
    {
        public int ConfigurationID { get; set; }
        public string Code { get; set; }
        public string ConfigurationName { get; set; }
        public byte[] PngBase64 { get; set; }
        public int Quantity { get; set; } = 1;
        public bool SelectedToSubmit { get; set; } = true;
        public int Version { get; set; }
        public List<CustomProperty> CustomProperties { get; set; } = new List<CustomProperty>();
        public List<Component> Components { get; set; } = new List<Component>();
        public List<ExternalConfigurationReference> ExternalReferences {get;set;} = new List<ExternalConfigurationReference>();

        internal void AddComponent(Drawing drawing, Configuration configuration, int quantity)
        {
            // A quantity of zero or less is rejected before Components changes.
            if (quantity<1) throw new System.ArgumentException("Quantity is less than 1 which isn't possible");

            Component newComponent = new Component(drawing, configuration, quantity);
            bool found=false;
            // For example, an existing entry with path A, configuration "X" and quantity 2, added
            // again with quantity 3, becomes quantity 5 and no new entry is added.
            foreach (Component comp in Components)
            {
                if (comp.Equals(newComponent))
                {
                    comp.Quantity+=newComponent.Quantity;
                    found=true;
                    break;
                }
            }
            // Only the first match is updated, so a pair added only through this method appears
            // once.
            if (!found) this.Components.Add(newComponent);
        }

        public bool overwrite {get;set;}

        public long? goodsBlockId {get;set;}
        
        public double? weightKg;
    }
}
