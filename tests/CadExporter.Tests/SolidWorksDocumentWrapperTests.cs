/*
 * Checks PDF printing for a batch of three drawings: one with a two-sheet drawing file, one whose
 * drawing file is empty and fails to open, and one with no drawing file. Progress is reported per
 * drawing as position over total. An open failure goes to a message box naming the drawing, and
 * only the printed drawing gets a PdfPath. An empty batch returns false.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace CadExporter.Tests
{
    public class SolidWorksDocumentWrapperTests
    {
        [Fact]
        public void PrintsMissingPdfsThroughSolidWorks()
        {
            string dir = Support.NewFolder();
            File.WriteAllText(Path.Combine(dir, "RAM-001-A01.SLDDRW"), "List1\nList2\n");
            File.WriteAllText(Path.Combine(dir, "PRAZDNY.SLDDRW"), "");
            // The drawing file is found from the model path's name; the model file itself is never
            // written.
            var printed = new Drawing { Name = "RAM-001-A01", Path = Path.Combine(dir, "RAM-001-A01.SLDASM") };
            var unreadable = new Drawing { Name = "PRAZDNY", Path = Path.Combine(dir, "PRAZDNY.SLDPRT") };
            var noDrawing = new Drawing { Name = "BEZ", Path = Path.Combine(dir, "BEZ.SLDPRT") };
            var progress = new List<string>();

            Support.Gui(() =>
            {
                Task<string> errors = Support.Answer("OK");
                // Still returns true although one of three drawings failed to open.
                Assert.True(SolidWorksDocumentWrapper.GenerateAndSavePDFs(new List<Drawing> { printed, unreadable, noDrawing }, progress.Add));
                Assert.Contains("PRAZDNY - otevírání dokumentu selhalo. ErrorCode: 1", errors.Result);
                Assert.DoesNotContain("RAM-001-A01", errors.Result);
            });

            Assert.Equal(new[] { "(1/3) RAM-001-A01", "(2/3) PRAZDNY", "(3/3) BEZ" }, progress);
            string pdf = File.ReadAllText(printed.PdfPath);
            Assert.StartsWith("%PDF", pdf);
            Assert.Contains("(List1)", pdf);
            Assert.Contains("(List2)", pdf);
            Assert.Null(unreadable.PdfPath);
            Assert.Null(noDrawing.PdfPath);
            Assert.False(SolidWorksDocumentWrapper.GenerateAndSavePDFs(new List<Drawing>(), progress.Add));
        }
    }
}
