/*
 * Records a reference to another drawing's configuration. Path and configuration name are
 * lowercased, and the file name comes from the path, e.g. "C:\Dwg\Frame.drw" gives "frame".
 */
using System.IO;

namespace CadExporter
{
    public class ExternalConfigurationReference
    {
        public string DrawingPath { get; set; }
        public string DrawingFileName { get; set; }
        public string ConfigurationName { get; set; }

        /// <summary>
        /// Both arguments must be non-null, because ToLower is called on them.
        /// </summary>
        public ExternalConfigurationReference(string drwPath, string confName)
        {
            this.DrawingPath=drwPath.ToLower();
            this.DrawingFileName=Path.GetFileNameWithoutExtension(this.DrawingPath);
            this.ConfigurationName=confName.ToLower();
        }
    }
}
