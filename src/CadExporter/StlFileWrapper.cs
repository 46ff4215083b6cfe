using System.Collections.Generic;
using System.IO;

namespace CadExporter
{
    /// <summary>
    /// Wrapper for STL files.
    /// </summary>
    internal class StlFileWrapper
    {
        /// <summary>
        /// The name of the file to read.
        /// </summary>
        private readonly string file;

        /// <summary>
        /// Initializes a new instance of the StlFileWrapper class.
        /// </summary>
        public StlFileWrapper(string file)
        {
            this.file = file;
        }

        /// <summary>
        /// Loads file to wrapper.
        /// </summary>
        internal Drawing Load()
        {
            // PdfPath is set only when a file exists at this derived path, so a drawing without a
            // PDF beside it gets null rather than a dangling path.
            var pdf = PathUtils.PathToType(file, "pdf");
            // The name without extension also serves as the relative path.
            var fileName = Path.GetFileNameWithoutExtension(file);
            return new Drawing
            {
                RelativePath = fileName,
                Extension = PathUtils.GetExtension(file),
                Path = file,
                Name = fileName,
                PdfPath = File.Exists(pdf) ? pdf : null,               
                Configurations = new List<Configuration>
                {
                    new Configuration 
                    { 
                        // An STL file holds one configuration, so the file name doubles as its
                        // code and name, with version one and quantity one.
                        Code = fileName,
                        ConfigurationName = fileName,
                        Version = 1,
                        Quantity = 1
                    }
                }
            };
        }
    }  
}
