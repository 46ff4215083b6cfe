/*
 * Holds one exported drawing: its paths and name, PDF data, configurations, custom properties,
 * attachment URLs and transport files. The three type checks read the "typ" custom property and
 * compare it with a fixed lowercase value. A missing property gives false.
 * ShallowCopyForSubmitting copies the strings and PDF bytes and gives the copy its own
 * configuration list. That list holds the same Configuration objects, and the other three lists
 * are shared by reference.
 */
using System.Collections.Generic;
using System.Linq;

namespace CadExporter
{
    public class Drawing
    {
        public string RelativePath {get;set;}
        public string Extension { get; set; }
        public string Path { get; set; }
        public string Name { get; set; }
        public string PdfPath { get; set; }
        public byte[] PdfBase64 { get; set; }
        public List<Configuration> Configurations { get; set; } = new List<Configuration>();
        public List<CustomProperty> CustomProperties { get; set; } = new List<CustomProperty>();

        public List<string> AttachmentUrls { get; set; } = new List<string>();

        public List<transport.DrawingFile> DrawingFiles { get; set; } = new List<transport.DrawingFile>();

        public bool IsVirtual()
        {
            string typ=GetCustomProperty("typ");
            // GetCustomProperty returns null when no key matches, so an absent property counts as
            // false rather than throwing.
            return typ!=null ? typ.Equals("virtualni") : false;
        }

        public bool IsBought()
        {
            string typ=GetCustomProperty("typ");
            return typ!=null ? typ.Equals("nakupovany") : false;
        }

        public bool IsWelded()
        {
            string typ=GetCustomProperty("typ");
            return typ!=null ? typ.Equals("svarovany") : false;
        }

        /// <summary>
        /// Both key and query are lowercased, so the first key that matches ignores case and wins.
        /// The value also comes back lowercased, which makes "Virtualni" match. Each Key and Value
        /// must be non-null.
        /// </summary>
        private string GetCustomProperty(string property)
        {
            property=property.ToLower();
            foreach (CustomProperty customProperty in this.CustomProperties)
            {
                if (customProperty.Key.ToLower().Equals(property)) return customProperty.Value.ToLower();
            }
            return null;
        }

        public Drawing ShallowCopyForSubmitting()
        {
            Drawing newDrawing=new Drawing();
            
            if (this.RelativePath != null) newDrawing.RelativePath = string.Copy(this.RelativePath);
            if (this.Extension != null) newDrawing.Extension = string.Copy(this.Extension);
            if (this.Path != null) newDrawing.Path = string.Copy(this.Path);
            if (this.Name != null) newDrawing.Name = string.Copy(this.Name);
            if (this.PdfPath != null) newDrawing.PdfPath = string.Copy(this.PdfPath);
            // ToArray creates a new byte array, so changing the copy's PDF bytes leaves the
            // original unchanged.
            if (this.PdfBase64 != null) newDrawing.PdfBase64 = PdfBase64.ToArray();
            
            // A new list holding the same Configuration objects: adding or removing entries
            // affects only the copy, but edits to a configuration show in both.
            if (this.Configurations != null) newDrawing.Configurations = new List<Configuration>(this.Configurations);
            // This list and the next two are the same instances as the original's, so changes to
            // them are seen by both drawings.
            if (this.CustomProperties != null) newDrawing.CustomProperties = this.CustomProperties;
            if (this.AttachmentUrls != null) newDrawing.AttachmentUrls = this.AttachmentUrls;
            if (this.DrawingFiles != null) newDrawing.DrawingFiles = this.DrawingFiles;
            
            return newDrawing;
        }
    }
}
