/*
 * Declares a dual COM interface for a component as seen by the SolidWorks Document Manager. It
 * extends ISwDMComponent8 with read access to the component's name, configuration name, file path
 * and configuration ID, a suppression check and a settable BOM exclusion flag. Because the
 * interface is dual, each member can be reached through IDispatch by its DispId or through its
 * vtable slot. The vtable slots follow declaration order, so reordering members changes which
 * native method a call reaches.
 */
namespace SwDocumentMgr
{

    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("E945D303-E8B5-4F3C-88C1-D10E17FA8271")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface ISwDMComponent9 : ISwDMComponent8
    {
        /// <summary>
        /// Each string getter here marshals a native BSTR into a .NET string.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        string Name { [System.Runtime.InteropServices.DispIdAttribute(1)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        get; }
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        string ConfigurationName { [System.Runtime.InteropServices.DispIdAttribute(2)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        get; }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool IsSuppressed();
        
        /// <summary>
        /// ExcludeFromBOM is an int rather than a bool, and it is the only member here with a
        /// setter. The In attribute on that setter marks the value as passed into the native call
        /// only.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        int ExcludeFromBOM { [System.Runtime.InteropServices.DispIdAttribute(11)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        get; [System.Runtime.InteropServices.DispIdAttribute(11)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [param: System.Runtime.InteropServices.In()]
        set; }
        
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        string PathName { [System.Runtime.InteropServices.DispIdAttribute(13)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        get; }
        
        /// <summary>
        /// ConfigurationID is a number kept apart from the ConfigurationName string. Both are
        /// read-only.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        int ConfigurationID { [System.Runtime.InteropServices.DispIdAttribute(16)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        get; }
    }
}
