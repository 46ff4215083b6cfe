/*
 * Declares Document Manager COM types for an opened SolidWorks document. ISwDMDocument18 extends
 * ISwDMDocument17 with the document's full name, its configuration manager, document-level custom
 * properties, external feature references and CloseDoc. Three enums give the numeric codes for
 * custom property kinds, open errors and document kinds. These enum values are fixed numbers that
 * cross COM as integers, so they must not be renumbered.
 */
namespace SwDocumentMgr
{

    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("68B14EAF-C7CD-4B11-BE79-C24C76230F0A")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface ISwDMDocument18 : ISwDMDocument17
    {
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        string FullName { [System.Runtime.InteropServices.DispIdAttribute(2)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        get; }
        
        /// <summary>
        /// ConfigurationManager is the route from a document to its configurations, through
        /// ISwDMConfigurationMgr and then its GetConfigurationByName.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        ISwDMConfigurationMgr ConfigurationManager { [System.Runtime.InteropServices.DispIdAttribute(5)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        get; }

        /// <summary>
        /// GetCustomProperty and GetCustomProperty2 share one signature: each takes a BSTR name and
        /// writes the value's SwDmCustomInfoType to type. Both are declared on the document, while
        /// ISwDMConfiguration14 has its own per-configuration GetCustomProperty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetCustomProperty([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FieldName, out SwDmCustomInfoType type);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetCustomPropertyNames();

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CloseDoc();

          [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetCustomProperty2([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FieldName, out SwDmCustomInfoType type);
        
        /// <summary>
        /// Takes its options as an SwDMExternalReferenceOption2 interface pointer rather than as
        /// separate arguments, and returns a plain int.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetExternalFeatureReferences2([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] SwDMExternalReferenceOption2 ExtRefOption);
    }

    [System.Runtime.InteropServices.GuidAttribute("453E6E97-6541-404F-95A1-9DD3E30B3296")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("4f55c30f-4cfd-49e9-a1a2-00c161ef4395", "SwDocumentMgr.SwDmCustomInfoType")]
    public enum SwDmCustomInfoType {
        
        swDmCustomInfoUnknown = 0,
        
        /// <summary>
        /// The values are not in order: text is 30 and number is 3. Code must compare against the
        /// named members and never against positions or ranges.
        /// </summary>
        swDmCustomInfoText = 30,
        
        swDmCustomInfoDate = 64,
        
        swDmCustomInfoNumber = 3,
        
        swDmCustomInfoYesOrNo = 11,
        
        swDmCustomInfoEquation = 105,
    }

    [System.Runtime.InteropServices.GuidAttribute("B3373D34-0D7B-4E3B-8458-A84D54ECF47C")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("4f55c30f-4cfd-49e9-a1a2-00c161ef4395", "SwDocumentMgr.SwDmDocumentOpenError")]
    public enum SwDmDocumentOpenError {
        
        swDmDocumentOpenErrorNone = 0,
        
        swDmDocumentOpenErrorFail = 1,
        
        swDmDocumentOpenErrorNonSW = 2,
        
        swDmDocumentOpenErrorFileNotFound = 3,
        
        swDmDocumentOpenErrorFileReadOnly = 4,
        
        swDmDocumentOpenErrorNoLicense = 5,
        
        swDmDocumentOpenErrorFutureVersion = 6,
    }

    [System.Runtime.InteropServices.GuidAttribute("46AC2AEE-4EE9-4A29-9966-78300320C0F6")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("4f55c30f-4cfd-49e9-a1a2-00c161ef4395", "SwDocumentMgr.SwDmDocumentType")]
    public enum SwDmDocumentType {
        
        swDmDocumentUnknown = 0,
        
        swDmDocumentPart = 1,
        
        swDmDocumentAssembly = 2,
        
        swDmDocumentDrawing = 3,
    }
}
