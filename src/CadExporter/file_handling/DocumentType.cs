/*
 * Kinds of file the resolver can report, with UNKNOWN for everything else.
 */
namespace CadExporter.file_handling
{
    public enum DocumentType
    {
        SOLIDWORKS,
        STL,
        UNKNOWN
    }
}
