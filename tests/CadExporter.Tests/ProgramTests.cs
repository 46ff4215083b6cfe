/*
 * Calls the program's private CheckForOtherExporterInstances through reflection with given start
 * arguments, and checks that a second start hands its path to the first and that a start with no
 * path loads nothing and shows a message.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace CadExporter.Tests
{
    public class ProgramTests
    {
        private static List<string> Start(params string[] args)
        {
            MethodInfo check = typeof(SubmitPreview).Assembly.GetType("CadExporter.Program")
                .GetMethod("CheckForOtherExporterInstances", BindingFlags.NonPublic | BindingFlags.Static);
            return (List<string>)check.Invoke(null, new object[] { args });
        }

        [Fact]
        public void SecondStartHandsItsPathToTheFirst()
        {
            Task<List<string>> first = Task.Run(() => Start("/data/RAM-001-A01.SLDASM"));
            // Gives the first start time to run before the second; the second then gets null and
            // the first returns both paths in start order.
            Thread.Sleep(300);

            Assert.Null(Start("/data/DESKA-001-A01.SLDPRT"));
            Assert.Equal(new[] { "/data/RAM-001-A01.SLDASM", "/data/DESKA-001-A01.SLDPRT" }, first.Result);
        }

        [Fact]
        public void StartWithoutPathSaysSoAndLoadsNothing()
        {
            Support.Gui(() =>
            {
                Assert.Empty(Start());
                Task<string> message = Support.CloseMessageBox();
                using (var form = new SubmitPreview())
                {
                    Assert.False(form.LoadFiles(Start()));
                }
                Assert.Equal("Nebyl vybraný žádný soubor.", message.Result);
            });
        }
    }
}
