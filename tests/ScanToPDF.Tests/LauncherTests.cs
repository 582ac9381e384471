using System.IO;
using System.Reflection;
using Xunit;

// Windows Forms and the program's statics are shared per process: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ScanToPDF.Tests
{
    public class LauncherTests
    {
        // The launcher loads the program from its own folder by the exe's file name: on a
        // case-sensitive file system that name must match the built assembly.
        [Fact]
        public void LauncherLooksForTheProgramBesideItself()
        {
            var launcher = typeof(ScanToPDF.KeyActivation.SingleProgramInstance).Assembly;
            var path = (string)launcher.GetType("ScanToPDF.KeyActivation.Program")
                .GetProperty("ScanToPDFPath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Equal("ScanToPDF.exe", Path.GetFileName(path));
        }
    }
}
