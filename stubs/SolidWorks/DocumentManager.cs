// Stand-in for the SolidWorks Document Manager (COM), which can't be had here. It is not the CAD
// system: it reads stand-in documents, .SLDPRT/.SLDASM files that hold a small JSON text (see the
// README), and serves them through the program's own Document Manager interfaces.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace SwDocumentMgr
{
    public interface ISwDMDocument17
    {
    }

    public interface ISwDMConfiguration
    {
    }

    public interface ISwDMConfiguration13 : ISwDMConfiguration
    {
    }

    public interface ISwDMComponent8
    {
    }

    /// <summary>
    /// Created by the program through its ProgID. The library key is taken as it is: the Document
    /// Manager's own licensing is not rebuilt.
    /// </summary>
    [System.Runtime.InteropServices.ProgId("SwDocumentMgr.SwDMClassFactory")]
    public class SwDMClassFactory
    {
        public SwDMApplication4 GetApplication(string key)
        {
            return new SwDMApplication4();
        }
    }

    public class SwDMApplication4
    {
        /// <summary>
        /// The type and readOnly arguments are ignored in this stub, unlike the real Document
        /// Manager, which uses them for the kind of document and for read-only access; here any
        /// existing file is parsed as JSON, and anything that can't be parsed gives Fail.
        /// </summary>
        public object GetDocument(string path, SwDmDocumentType type, bool readOnly, out SwDmDocumentOpenError error)
        {
            if (!File.Exists(path))
            {
                error = SwDmDocumentOpenError.swDmDocumentOpenErrorFileNotFound;
                return null;
            }
            try
            {
                var data = JsonConvert.DeserializeObject<DocumentData>(File.ReadAllText(path));
                error = data == null ? SwDmDocumentOpenError.swDmDocumentOpenErrorFail : SwDmDocumentOpenError.swDmDocumentOpenErrorNone;
                return data == null ? null : new SwDMDocument(path, data);
            }
            catch (System.Exception)
            {
                error = SwDmDocumentOpenError.swDmDocumentOpenErrorFail;
                return null;
            }
        }

        public SwDMExternalReferenceOption2 GetExternalReferenceOptionObject2()
        {
            return new SwDMExternalReferenceOption2();
        }

        public SwDMSearchOption GetSearchOptionObject()
        {
            return new SwDMSearchOption();
        }
    }

    public class SwDMSearchOption
    {
        public int SearchFilters { get; set; }
    }

    public class SwDMExternalReferenceOption2
    {
        public string Configuration { get; set; }
        public bool NeedSuppress { get; set; }
        public SwDMSearchOption SearchOption { get; set; }
        public object ExternalReferences { get; set; }
        public object ReferencedConfigurations { get; set; }
        public object BrokenStatus { get; set; }
    }

    internal class DocumentData
    {
        public Dictionary<string, string> Properties = new Dictionary<string, string>();
        public string ActiveConfiguration;
        public List<ConfigurationData> Configurations = new List<ConfigurationData>();
    }

    internal class ConfigurationData
    {
        public string Name;
        public int Id;
        public int LastUpdateStamp;
        public double? MassKg;
        public byte[] Preview;
        public bool Delete;
        public Dictionary<string, string> Properties = new Dictionary<string, string>();
        public List<ComponentData> Components = new List<ComponentData>();
        public List<ReferenceData> ExternalReferences = new List<ReferenceData>();
    }

    internal class ComponentData
    {
        public string Path;
        public string Name;
        public string Configuration;
        public int ConfigurationId;
        public bool Suppressed;
        public bool ExcludeFromBom;
    }

    internal class ReferenceData
    {
        public string Path;
        public string Configuration;
        public int BrokenStatus;
    }

    internal class SwDMDocument : ISwDMDocument18, ISwDMConfigurationMgr
    {
        private readonly DocumentData data;

        public SwDMDocument(string path, DocumentData data)
        {
            FullName = path;
            this.data = data;
        }

        public string FullName { get; }

        public ISwDMConfigurationMgr ConfigurationManager => this;

        public string GetCustomProperty(string FieldName, out SwDmCustomInfoType type)
        {
            return SwDMConfiguration.ReadProperty(data.Properties, FieldName, out type);
        }

        public string GetCustomProperty2(string FieldName, out SwDmCustomInfoType type)
        {
            return GetCustomProperty(FieldName, out type);
        }

        public object GetCustomPropertyNames()
        {
            return data.Properties.Keys.ToArray();
        }

        public void CloseDoc()
        {
        }

        /// <summary>
        /// Relative paths in a stand-in document are taken from the document's own folder.
        /// </summary>
        internal string Resolve(string path)
        {
            return System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(FullName), path));
        }

        public int GetExternalFeatureReferences2(SwDMExternalReferenceOption2 ExtRefOption)
        {
            var configuration = data.Configurations.FirstOrDefault(c => c.Name == ExtRefOption.Configuration);
            var references = configuration == null ? new List<ReferenceData>() : configuration.ExternalReferences;
            ExtRefOption.ExternalReferences = references.Select(r => Resolve(r.Path)).ToArray();
            ExtRefOption.ReferencedConfigurations = references.Select(r => r.Configuration).ToArray();
            ExtRefOption.BrokenStatus = references.Select(r => r.BrokenStatus).ToArray();
            return references.Count;
        }

        public ISwDMConfiguration GetConfigurationByName(string ConfigurationName)
        {
            var configuration = data.Configurations.FirstOrDefault(c => c.Name == ConfigurationName);
            return configuration == null ? null : new SwDMConfiguration(this, configuration);
        }

        public object GetConfigurationNames()
        {
            return data.Configurations.Select(c => c.Name).ToArray();
        }

        public string GetActiveConfigurationName()
        {
            return data.ActiveConfiguration;
        }
    }

    internal class SwDMConfiguration : ISwDMConfiguration14
    {
        private readonly SwDMDocument document;
        private readonly ConfigurationData data;

        public SwDMConfiguration(SwDMDocument document, ConfigurationData data)
        {
            this.document = document;
            this.data = data;
        }

        internal static string ReadProperty(Dictionary<string, string> properties, string name, out SwDmCustomInfoType type)
        {
            type = properties.ContainsKey(name) ? SwDmCustomInfoType.swDmCustomInfoText : SwDmCustomInfoType.swDmCustomInfoUnknown;
            return properties.ContainsKey(name) ? properties[name] : null;
        }

        public string Name => data.Name;

        public int GetLastUpdateStamp()
        {
            return data.LastUpdateStamp;
        }

        /// <summary>
        /// Only the mass, at index 5, is known to a stand-in document.
        /// </summary>
        public object GetMassProperties(out SwDmMassPropError bRet)
        {
            bRet = data.MassKg.HasValue ? SwDmMassPropError.swDmMassPropErrorNone : SwDmMassPropError.swDmMassPropErrorNoData;
            return data.MassKg.HasValue ? new double[] { 0, 0, 0, 0, 0, data.MassKg.Value } : null;
        }

        public string GetCustomProperty(string FieldName, out SwDmCustomInfoType type)
        {
            return ReadProperty(data.Properties, FieldName, out type);
        }

        public object GetCustomPropertyNames()
        {
            return data.Properties.Keys.ToArray();
        }

        public object GetComponents()
        {
            return data.Components.Select(c => (object)new SwDMComponent(document.Resolve(c.Path), c)).ToArray();
        }

        public bool Delete
        {
            get { return data.Delete; }
            set { data.Delete = value; }
        }

        public object GetPreviewPNGBitmapBytes(out SwDmPreviewError result)
        {
            result = data.Preview == null ? SwDmPreviewError.swDmPreviewErrorNoPreview : SwDmPreviewError.swDmPreviewErrorNone;
            return data.Preview;
        }

        public int GetID()
        {
            return data.Id;
        }
    }

    internal class SwDMComponent : ISwDMComponent9
    {
        private readonly ComponentData data;

        public SwDMComponent(string path, ComponentData data)
        {
            PathName = path;
            this.data = data;
        }

        public string Name => data.Name ?? System.IO.Path.GetFileNameWithoutExtension(PathName);

        public string ConfigurationName => data.Configuration;

        public bool IsSuppressed()
        {
            return data.Suppressed;
        }

        public int ExcludeFromBOM
        {
            get { return data.ExcludeFromBom ? 1 : 0; }
            set { data.ExcludeFromBom = value != 0; }
        }

        public string PathName { get; }

        public int ConfigurationID => data.ConfigurationId;
    }
}
