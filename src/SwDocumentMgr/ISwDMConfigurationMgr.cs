/*
 * Declares a dual COM interface for the configurations of a Document Manager document. It lets
 * callers list configuration names, look one up by name and read the active configuration's name.
 * All names go in and come out as BSTRs.
 */
namespace SwDocumentMgr
{

    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("6C2E5743-A4D8-49F9-8DBD-86C53B68C01D")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface ISwDMConfigurationMgr {
        
        /// <summary>
        /// Returns the base ISwDMConfiguration type rather than ISwDMConfiguration14, so reaching
        /// the newer members takes a cast.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        ISwDMConfiguration GetConfigurationByName([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string ConfigurationName);
        
        /// <summary>
        /// The names come back as one VARIANT object, not as a typed array.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetConfigurationNames();

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetActiveConfigurationName();
    }
}
