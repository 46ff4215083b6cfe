using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CadExporter
{
    public class WeldedComponentsHandler
    {
        /// <summary>
        /// Builds one preview for each welded drawing and configuration that some other welded
        /// drawing references by path and configuration name. Configurations with no match are left
        /// out.
        /// </summary>
        public static List<AssemblyWithWeldedComponentsPreview> LinkWeldedDrawings(List<Drawing> drawings)
        {
            var weldedDrawings = FindWeldedDrawings(drawings);

            var previews = new List<AssemblyWithWeldedComponentsPreview>();

            // Search for drawings that have at least one weld part in configurations like form
            foreach (var drawing in weldedDrawings)
            {
                foreach (var configuration in drawing.Configurations)
                {
                    // Only welded drawings are searched on both sides, so an assembly that is not
                    // itself welded never gets a preview.
                    var externalReferences = FindComponentsFromExternalReferences(drawing, configuration, weldedDrawings);

                    if (externalReferences.Count > 0)
                    {
                        previews.Add(new AssemblyWithWeldedComponentsPreview(drawing, configuration, externalReferences));
                    }
                }
            }

            return previews;
        }

        /// <summary>
        /// External references are not always referring to assemblies and do not consider configurations.
        ///
        /// This method resolve external references to assemblies for specific configuration and finds
        /// weld-parts that it contains.
        /// </summary>
        /// <param name="asm">Assembly</param>
        /// <param name="asmCfg">Assembly configuration</param>
        /// <param name="welded">Other drawings that contain welded parts</param>
        /// <returns>References from assemlby to welded components & their quantity; If zero no references were found.</returns>
        private static List<ComponentPreview> FindComponentsFromExternalReferences(Drawing asm, Configuration asmCfg, List<Drawing> welded)
        {
            var previews = new List<ComponentPreview>();

            foreach (var weldedDrawing in welded)
            {
                foreach (var cfg in weldedDrawing.Configurations)
                {
                    for (var i = 0; i < cfg.ExternalReferences.Count; i++)
                    {
                        var extRef = cfg.ExternalReferences[i];

                        // Path and configuration name are compared ignoring case, after ToLower,
                        // so the paths must be spelled the same apart from case.
                        bool extRefPointsToThisAssembly = asm.Path.ToLower().Equals(extRef.DrawingPath.ToLower());
                        bool configurationsHaveSameName = asmCfg.ConfigurationName.ToLower().Equals(extRef.ConfigurationName.ToLower());

                        if (extRefPointsToThisAssembly && configurationsHaveSameName)
                        {
                            int quantity = ResolveQuantityOfExtRefComponent(weldedDrawing.Name);
                            previews.Add(new ComponentPreview(weldedDrawing, cfg, quantity));

                            // Each external reference should be unique -> we have found this one, so remove it.
                            // For performance reasons.
                            cfg.ExternalReferences.RemoveAt(i--);
                        }
                    }
                }
            }

            return previews;
        }

        /// <summary>
        /// Reads a trailing "-&lt;digits&gt;x" from the name, for example "frame-0003x" gives 3.
        /// With no such suffix, or with digits that overflow int, the quantity is 1.
        /// </summary>
        public static int ResolveQuantityOfExtRefComponent(string drawingName)
        {
            // Quantityu has form
            //      filename-cczzzzx.sldmrp
            // where: c - constant, z - zeroes except final digit, x - quantity
            Match match = new Regex("-\\d+x$").Match(drawingName);
            if (match.Success)
            {
                string val = match.Value;
                // Drops the leading '-' and the trailing 'x'. For "-0003x" the length is 6, so 4
                // digits from index 1 give "0003".
                int quantityIndicatorLength = val.Length - 2;

                var quantityStr = val.Substring(1, quantityIndicatorLength);
                if (int.TryParse(quantityStr, out int quantity))
                {
                    return quantity;
                }
            }

            return 1;
        }

        /// <summary>
        /// IsWelded is decided per drawing, and only those drawings take part in linking.
        /// </summary>
        private static List<Drawing> FindWeldedDrawings(List<Drawing> drawings)
        {
            return drawings.FindAll(drawing => drawing.IsWelded());
        }
    }

    /// <summary>
    /// Holds one assembly configuration together with the welded components that reference it.
    /// Components always has at least one entry when built by LinkWeldedDrawings.
    /// </summary>
    public class AssemblyWithWeldedComponentsPreview
    {
        public Drawing Assembly;
        public Configuration AssemblyConfiguration;
        public List<ComponentPreview> Components;

        public AssemblyWithWeldedComponentsPreview(Drawing assembly, Configuration assemblyConfiguration, List<ComponentPreview> components)
        {
            Assembly = assembly;
            AssemblyConfiguration = assemblyConfiguration;
            Components = components;
        }
    }
}
