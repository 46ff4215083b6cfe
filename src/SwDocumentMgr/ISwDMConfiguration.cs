/*
 * Declares Document Manager COM types for reading one configuration of a SolidWorks file.
 * ISwDMConfiguration14 extends ISwDMConfiguration13 with the configuration's name, update stamp,
 * ID, mass properties, custom properties, components, a Delete flag and a PNG preview.
 * SwDmMassPropError gives the status codes for mass property reads. Several methods return an
 * object marshalled from a VARIANT and report status through an out enum, so callers should check
 * that enum before using the result.
 */
namespace SwDocumentMgr
{

    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("4A52818A-D054-4B4D-AB6D-AF98DBF6732B")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface ISwDMConfiguration14 : ISwDMConfiguration13
    {
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        string Name { [System.Runtime.InteropServices.DispIdAttribute(3)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        get; }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetLastUpdateStamp();
        
        /// <summary>
        /// Compare bRet with swDmMassPropErrorNone before reading the returned VARIANT.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetMassProperties(out SwDmMassPropError bRet);
        
        /// <summary>
        /// Takes the property name as a BSTR, returns the value as a string, and writes a
        /// SwDmCustomInfoType to type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetCustomProperty([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FieldName, out SwDmCustomInfoType type);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetCustomPropertyNames();
        
        /// <summary>
        /// Like GetCustomPropertyNames, GetComponents hands back an untyped VARIANT that callers
        /// must cast.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetComponents();
        
        /// <summary>
        /// Delete is a read-write bool property under DispId 32, not a method. Setting it passes
        /// the value in only.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32)]
        bool Delete { [System.Runtime.InteropServices.DispIdAttribute(32)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        get; [System.Runtime.InteropServices.DispIdAttribute(32)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [param: System.Runtime.InteropServices.In()]
        set; }
        
        /// <summary>
        /// Check result against swDmPreviewErrorNone before reading the returned VARIANT of PNG
        /// bytes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetPreviewPNGBitmapBytes(out SwDmPreviewError result);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetID();
    }

    /// <summary>
    /// Mass property status codes, where 0 means no error.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("FE9B7567-003F-45A8-BCDB-324DADB31C8C")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("4f55c30f-4cfd-49e9-a1a2-00c161ef4395", "SwDocumentMgr.SwDmMassPropError")]
    public enum SwDmMassPropError {
        
        swDmMassPropErrorNone = 0,
        
        swDmMassPropErrorEarlierVersion = 1,
        
        swDmMassPropErrorNoData = 2,
        
        swDmMassPropErrorUnknown = 3,
    }
}
