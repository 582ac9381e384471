/*
 * Opens the licence-maintenance screen of the ScanToPDF executable that sits beside this program,
 * letting only one copy do so at a time. A named mutex decides the path. The first copy loads the
 * executable by reflection, builds its "MainFrame" type with the argument true and calls
 * MaintainLicences on it. A later copy instead brings the first copy's window forward and passes
 * it this command line.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace ScanToPDF.KeyActivation
{
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            string AppName = "ScanToPDF";

            // The using block disposes SPI, which releases the mutex once LaunchNewInstance
            // returns.
            using (SingleProgramInstance SPI = new SingleProgramInstance(@"talreRo" + AppName))
            {
                if (SPI.IsSingleInstance)
                {
                    LaunchNewInstance();
                }
                else
                {
                    SPI.RaiseOtherProcess(args);
                }
            }
        }

        private static string ScanToPDFPath
        {
            get
            {
                const string cApplicationExename = "ScanToPDF.exe";
                // Application.StartupPath is this executable's folder, so ScanToPDF.exe must sit
                // beside it.
                return Path.Combine(Application.StartupPath, cApplicationExename);
            }
        }

        private static void LaunchNewInstance()
        {
            Assembly ScanToPDFAssembly = Assembly.LoadFile(ScanToPDFPath);
            if (ScanToPDFAssembly != null)
            {
                // A null result, meaning no match or unreadable types, makes the launch end
                // without doing anything.
                Type PGTO = GetPlugTypeImplementation(ScanToPDFPath, ScanToPDFAssembly, "MainFrame", false/* no exception thrown */);
                if (PGTO != null)
                {
                    // CreateInstance needs a public MainFrame constructor that takes one
                    // bool-compatible parameter, or it throws.
                    object[] Args = new object[] { true };
                    object SPIO = System.Activator.CreateInstance(PGTO, Args);
                    if (SPIO != null)
                    {
                        // Calls the public instance method MaintainLicences with no arguments and
                        // discards its return value.
                        PGTO.InvokeMember("MaintainLicences", System.Reflection.BindingFlags.InvokeMethod, null, SPIO, null);
                    }
                }
            }
        }

        private static Type GetPlugTypeImplementation(string assemblyPath, Assembly assembly, string requiredTypeName, bool displayErrors)
        {
            Type result = null;
            if (assembly != null)
            {
                Type[] types = null;
                try
                {
                    // If this throws, types stays null and the method returns null.
                    types = assembly.GetExportedTypes();
                }
                catch (Exception)
                {
                }
                if (types != null)
                {
                    for (int j = 0; j < types.Length; j++)
                    {
                        // The match uses the simple type name and ignores the namespace, and the
                        // first non-abstract match in exported order wins.
                        if (!types[j].IsAbstract && types[j].Name == requiredTypeName)
                        {
                            result = types[j];
                            break;
                        }
                    }
                }
            }
            return result;
        }
    }
}
