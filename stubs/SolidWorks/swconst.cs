// Stand-in for the SolidWorks constants that the program passes to the SolidWorks stand-in in
// SldWorks.cs; the values are the stand-in's own.
namespace SolidWorks.Interop.swconst
{
    public enum swOpenDocOptions_e
    {
        swOpenDocOptions_Silent = 1,
        swOpenDocOptions_DontLoadHiddenComponents = 2,
    }

    public enum swExportDataFileType_e
    {
        swExportPdfData = 1,
    }

    public enum swSaveAsVersion_e
    {
        swSaveAsCurrentVersion = 0,
    }

    [System.Flags]
    public enum swSaveAsOptions_e
    {
        swSaveAsOptions_Silent = 1,
        swSaveAsOptions_UpdateInactiveViews = 2,
    }
}
