/*
 * Maps a file path to a DocumentType through PathUtils, checking SolidWorks before STL and falling
 * back to UNKNOWN when neither matches.
 */
namespace CadExporter.file_handling
{
    public static class DocumentTypeResolver
    {
        public static DocumentType Resolve(string path)
        {
            if (PathUtils.IsSolidWorksFile(path))
            {
                return DocumentType.SOLIDWORKS;
            }

            if (PathUtils.IsStl(path))
            {
                return DocumentType.STL;
            }

            return DocumentType.UNKNOWN;
        }
    }
}
