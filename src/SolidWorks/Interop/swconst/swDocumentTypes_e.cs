/*
 * Numbers SolidWorks document kinds for interop, from swDocNONE at 0 to swDocLAYOUT at 5. These
 * numbers cross COM as plain integers, so the explicit values must not be renumbered.
 */
namespace SolidWorks.Interop.swconst {
    
    
    #pragma warning disable 1591

    [System.Runtime.InteropServices.GuidAttribute("55A9AAAE-97D1-4621-A5A9-21A67CDCE87A")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("4687F359-55D0-4CD3-B6CF-2EB42C11F989", "SolidWorks.Interop.swconst.swDocumentTypes_e")]
    public enum swDocumentTypes_e {
        
        swDocNONE = 0,
        
        swDocPART = 1,
        
        swDocASSEMBLY = 2,
        
        swDocDRAWING = 3,
        
        swDocSDM = 4,
        
        swDocLAYOUT = 5,
    }

    #pragma warning restore 1591
}
