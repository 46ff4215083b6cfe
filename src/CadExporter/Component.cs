/*
 * Represents one component entry of a configuration, with its file path, configuration ID and
 * name, quantity and a code. It can be built from a document-manager component, which also works
 * out the code, from another Component as a copy, or from a drawing plus one of its
 * configurations. Two Equals overloads use different keys: another Component matches on path and
 * configuration name, and a document-manager component matches on path and configuration ID.
 */
using System.Collections.Generic;
using System.IO;

namespace CadExporter
{
    public class Component
    {
        public string Path { get; set; }
        public string Code { get; set; }
        public int Quantity { get; set; } = 1;
        public int ConfigurationID { get; set; }
        public string ConfigurationName { get; set; }
        /// <summary>
        /// Path and ConfigurationName must be set before GenerateCode runs, because it reads both.
        /// </summary>
        public Component(SwDocumentMgr.ISwDMComponent9 component, List<string>defaultConfigNames)
        {
            this.Path = string.Copy(component.PathName);
            this.ConfigurationID = component.ConfigurationID;
            this.ConfigurationName = string.Copy(component.ConfigurationName);
            this.GenerateCode(component, defaultConfigNames);
        }

        /// <summary>
        /// string.Copy throws on null, so the source's Path, Code and ConfigurationName must all be
        /// non-null.
        /// </summary>
        public Component(Component component)
        {
            this.Path=string.Copy(component.Path);
            this.Code=string.Copy(component.Code);
            this.ConfigurationID=component.ConfigurationID;
            this.ConfigurationName=string.Copy(component.ConfigurationName);
            this.Quantity=component.Quantity;
        }

        /// <summary>
        /// Code and ConfigurationName are shared from the configuration rather than copied, and a
        /// null drawing.Path throws.
        /// </summary>
        public Component(Drawing drawing, Configuration configuration, int quantity=1)
        {
            this.Path=string.Copy(drawing.Path);
            this.Code = configuration.Code;
            this.ConfigurationID = configuration.ConfigurationID;
            this.ConfigurationName = configuration.ConfigurationName;
            this.Quantity=quantity;
        }

        private void GenerateCode(SwDocumentMgr.ISwDMComponent9 component, List<string> defaultConfigNames) 
        {
            // The first guess uses the configuration name if the wrapper judges it relevant to the
            // component name, otherwise the component's own name.
            this.Code = SolidWorksDocumentWrapper.IsConfigurationRelevantByName(component.Name, this.ConfigurationName) ?  this.ConfigurationName : string.Copy(component.Name);

            // This overrides the code only for a file that exists: for example, a file at
            // C:\parts\bracket.x with exactly one configuration gets the code "bracket".
            if (File.Exists(Path)) {
                // Any failure while opening the file or counting its configurations is swallowed,
                // and the name-based code from above stays.
                try
                {
                    using (var otherDoc = SolidWorksDocumentWrapper.Open(Path, defaultConfigNames))
                    {
                        this.Code = otherDoc.GetConfigurationCount() == 1 ? System.IO.Path.GetFileNameWithoutExtension(Path) : this.Code;
                    }
                }
                catch (System.Exception) { }
            }
        }

        /// <summary>
        /// Quantity and Code are ignored here, and both string comparisons are case-sensitive.
        /// </summary>
        public bool Equals(Component component)
        {
            if (component == this) return true;
            return this.Path.Equals(component.Path) && this.ConfigurationName.Equals(component.ConfigurationName);
        }

        /// <summary>
        /// Matches on configuration ID rather than name, and == on strings is an ordinal,
        /// case-sensitive comparison.
        /// </summary>
        public bool Equals(SwDocumentMgr.ISwDMComponent9 component)
        {
            return component.PathName == this.Path && component.ConfigurationID==this.ConfigurationID;
        }
    }
}
