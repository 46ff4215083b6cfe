/*
 * Declares a COM interface for a SolidWorks drawing document, with members for reading and
 * switching sheets. ComImport with the given GUID binds it to the native interface, and each
 * DispId is the dispatch number used when the member is called late-bound.
 */
namespace SolidWorks.Interop.sldworks {
    
    
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("83A33D33-27C5-11CE-BFD4-00400513BB57")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IDrawingDoc {
        
        [System.Runtime.InteropServices.DispIdAttribute(70)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object GetCurrentSheet();
        
        /// <summary>
        /// The result is marshalled as a VARIANT, so callers get a plain object and must cast it
        /// themselves.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(124)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object GetSheetNames();
        
        /// <summary>
        /// The sheet name goes in as a BSTR and the native call returns a bool.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(126)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool ActivateSheet([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name);
    }
}
