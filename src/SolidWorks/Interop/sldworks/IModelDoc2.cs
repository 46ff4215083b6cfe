/*
 * Exposes one read-only property of a SolidWorks model document, Extension, fetched through COM as
 * an interface pointer under dispatch ID 66306.
 */
namespace SolidWorks.Interop.sldworks
{

    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("B90793FB-EF3D-4B80-A5C4-99959CDB6CEB")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IModelDoc2
    {
        [System.Runtime.InteropServices.DispIdAttribute(66306)]
        ModelDocExtension Extension { [System.Runtime.InteropServices.DispIdAttribute(66306)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        get; }
    }
}
