/*
 * Status codes written by GetPreviewPNGBitmapBytes. The numbers skip 3 and run 0, 1, 2, 4, so
 * match them by name and not by range.
 */
namespace SwDocumentMgr
{

    [System.Runtime.InteropServices.GuidAttribute("DFE025C8-3F62-4EBF-9DD9-7CE27AF2D2A9")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("4f55c30f-4cfd-49e9-a1a2-00c161ef4395", "SwDocumentMgr.SwDmPreviewError")]
    public enum SwDmPreviewError {
        
        swDmPreviewErrorNone = 0,
        
        swDmPreviewErrorFileOpen = 1,
        
        swDmPreviewErrorNoPreview = 2,
        
        swDmPreviewErrorMakeBmpFail = 4,
    }
}
