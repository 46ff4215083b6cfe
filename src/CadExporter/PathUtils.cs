/*
 * Classifies paths by the text after their last dot, lowercased and without the dot, unlike
 * Path.GetExtension. It maps the SolidWorks extensions to the Document Manager document type enum,
 * and parts and assemblies count as the types that have configurations.
 */
using System.Linq;
using SwDocumentMgr;

namespace CadExporter
{
    internal class PathUtils
    {
        public const string TemporaryDirPath = "C:/Windows/Temp/";

        private static readonly string[] SolidworksExtensions = { "sldasm", "sldprt", "slddrw" };
        private static readonly string[] SolidworksHavingConfigurationsExtensions = { "sldasm", "sldprt" };
        public const string AssemblyExtension = "sldasm";
        public const string PartExtension = "sldprt";
        public const string DrawingExtension = "slddrw";
        public const string StlExtension = "stl";

        /// <summary>
        /// Examples: "Part.SLDPRT" gives "sldprt", "a.tar.gz" gives "gz", and a path with no dot
        /// gives "".
        /// </summary>
        public static string GetExtension(string path)
        {
            return path.Contains('.') ? path.Substring(path.LastIndexOf('.') + 1).ToLower() : "";
        }

        public static bool IsSolidWorksFile(string path)
        {
            return SolidworksExtensions.Contains(GetExtension(path));
        }
    
        public static bool IsSolidWorksFileWithConfiguration(string path)
        {
            return SolidworksHavingConfigurationsExtensions.Contains(GetExtension(path));
        }
    
        public static bool IsSolidWorksDrawing(string path)
        {
            return DrawingExtension.Equals(GetExtension(path));
        }

        public static bool IsStl(string path)
        {
            return StlExtension.Equals(GetExtension(path));
        }

        /// <summary>
        /// Drawings are recognised here too; any other extension maps to the unknown document type.
        /// </summary>
        public static SwDmDocumentType DetermineSolidworksFileType(string filePath)
        {
            string extension = GetExtension(filePath);

            if (extension.Equals(AssemblyExtension))
            {
                return SwDmDocumentType.swDmDocumentAssembly;
            }

            if (extension.Equals(PartExtension))
            {
                return SwDmDocumentType.swDmDocumentPart;
            }

            if (extension.Equals(DrawingExtension))
            {
                return SwDmDocumentType.swDmDocumentDrawing;
            }

            return SwDmDocumentType.swDmDocumentUnknown;
        }

        /// <summary>
        /// Drawings (.slddrw) are excluded, so only files that carry configurations pass.
        /// </summary>
        public static bool IsPartOrAssembly(string path)
        {
            return IsSolidWorksFileWithConfiguration(path);
        }

        /// <summary>
        /// Path.ChangeExtension replaces only the last extension and adds the dot when ext lacks
        /// one: "a.sldprt" with "pdf" gives "a.pdf".
        /// </summary>
        public static string PathToType(string path, string ext)
        {
            return System.IO.Path.ChangeExtension(path, ext);
        }
    }
}
