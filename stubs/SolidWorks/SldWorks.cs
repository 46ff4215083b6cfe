// Stand-in for the SolidWorks application (COM), which can't be had here. It is not the CAD system:
// a stand-in drawing (.SLDDRW) is a text file of sheet names, one a line, and "printing" it writes a
// small PDF file that names the exported sheets.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace SolidWorks.Interop.sldworks
{
    /// <summary>
    /// Reads a drawing's sheet names into a DrawingDoc whose first sheet starts as the current one;
    /// ExportPdfData keeps the sheets chosen through SetSheets, and the document's Extension.SaveAs
    /// writes those sheets, so they must be set before saving.
    /// </summary>
    [ProgId("SldWorks.Application")]
    public class SldWorks
    {
        /// <summary>
        /// A drawing that can't be read or holds no sheet names is not opened: null, and Errors 1.
        /// </summary>
        public IModelDoc2 OpenDoc6(string FileName, int Type, int Options, string Configuration, ref int Errors, ref int Warnings)
        {
            try
            {
                var sheets = File.ReadAllLines(FileName).Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
                Errors = sheets.Count > 0 ? 0 : 1;
                return sheets.Count > 0 ? new DrawingDoc(FileName, sheets) : null;
            }
            catch (IOException)
            {
                Errors = 1;
                return null;
            }
        }

        public ExportPdfData GetExportFileData(int FileType)
        {
            return FileType == (int)swconst.swExportDataFileType_e.swExportPdfData ? new ExportPdfData() : null;
        }

        /// <summary>
        /// Returns true without closing anything, and ExitApp below does nothing, where the real
        /// SolidWorks closes its documents and quits.
        /// </summary>
        public bool CloseAllDocuments(bool IncludeUnsaved)
        {
            return true;
        }

        public void ExitApp()
        {
        }
    }

    public class Sheet
    {
        internal Sheet(string name)
        {
            SheetName = name;
        }

        internal string SheetName { get; }
    }

    public class ExportPdfData
    {
        internal List<Sheet> Sheets = new List<Sheet>();

        public bool ViewPdfAfterSaving { get; set; }

        public bool SetSheets(int Which, object Sheets)
        {
            var sheets = ((object[])Sheets).Select(s => (s as DispatchWrapper)?.WrappedObject as Sheet).ToList();
            if (sheets.Count == 0 || sheets.Contains(null))
            {
                return false;
            }
            this.Sheets = sheets;
            return true;
        }
    }

    public class DrawingDoc : IModelDoc2, IDrawingDoc
    {
        private readonly List<Sheet> sheets;
        private Sheet current;

        internal DrawingDoc(string path, List<string> sheetNames)
        {
            sheets = sheetNames.Select(n => new Sheet(n)).ToList();
            current = sheets[0];
            Extension = new ModelDocExtension(path);
        }

        public ModelDocExtension Extension { get; }

        public object GetCurrentSheet()
        {
            return current;
        }

        public object GetSheetNames()
        {
            return sheets.Select(s => s.SheetName).ToArray();
        }

        public bool ActivateSheet(string Name)
        {
            current = sheets.FirstOrDefault(s => s.SheetName == Name) ?? current;
            return current.SheetName == Name;
        }
    }

    public class ModelDocExtension
    {
        private readonly string drawingPath;

        internal ModelDocExtension(string drawingPath)
        {
            this.drawingPath = drawingPath;
        }

        /// <summary>
        /// Writes a one-page PDF naming the drawing and its exported sheets; Errors is 1 when there
        /// is nothing to export or the file can't be written.
        /// </summary>
        public bool SaveAs(string Name, int Version, int Options, object ExportData, ref int Errors, ref int Warnings)
        {
            var data = ExportData as ExportPdfData;
            Errors = 1;
            if (data == null || data.Sheets.Count == 0)
            {
                return false;
            }
            var lines = new[] { Path.GetFileName(drawingPath) }.Concat(data.Sheets.Select(s => s.SheetName));
            string text = string.Join(" ", lines.Select(l => "(" + l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") '"));
            string content = "BT /F1 12 Tf 50 800 Td 16 TL " + text + " ET";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + Encoding.UTF8.GetByteCount(content) + " >>\nstream\n" + content + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(Encoding.UTF8.GetByteCount(pdf.ToString()));
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = Encoding.UTF8.GetByteCount(pdf.ToString());
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            offsets.ForEach(o => pdf.Append(o.ToString("D10")).Append(" 00000 n \n"));
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            try
            {
                File.WriteAllBytes(Name, Encoding.UTF8.GetBytes(pdf.ToString()));
                Errors = 0;
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
