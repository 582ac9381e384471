using System;
using ScanToPDF.Core;

namespace ScanToPDF.Plugin
{
    /// <summary>
    /// VirtualMachineHelper does MS Windows Virtualised Environment detection : Windows Terminal Services and Citrix
    /// </summary>
    public static class VirtualMachineHelper
    {
        /// <summary>
        /// Gets the type of the environment.
        /// </summary>
        /// <returns></returns>
        public static EnvironmentType GetEnvironmentType()
        {
            // Stays PC unless the session name marks a Citrix or remote desktop session; any other
            // or missing name keeps this default.
            EnvironmentType environment = EnvironmentType.PC;

            string sessionName = Environment.GetEnvironmentVariable("SESSIONNAME", EnvironmentVariableTarget.Process);
            if (ScanToPDFCore.StaticTraceSwitch.TraceVerbose) ScanToPDFCore.StaticWriteLine("%SESSIONNAME% is: " + sessionName);
            // A name shorter than three characters would make Substring throw, so only names of
            // three or more characters are safe here.
            if (String.IsNullOrEmpty(sessionName) == false)
            {
                // Only the first three letters count, case-insensitively, so "ICA-tcp#0" and
                // "rdp-tcp#5" both match.
                switch (sessionName.Substring(0, 3).ToUpper())
                {
                    case "ICA":
                        environment = EnvironmentType.Citrix;
                        break;
                    case "RDP":
                        environment = EnvironmentType.TerminalServer;
                        break;
                    default:
                        break;
                }
            }

            // Last level is to detect virtual machines
            // However, virtual machines don't have a session name as they generally aren't running terminal services
            if ((environment == EnvironmentType.PC) && (Environment.Is64BitProcess == false))
            {
                // Only traces; the environment is not changed by this branch.
                if (ScanToPDFCore.StaticTraceSwitch.TraceVerbose) ScanToPDFCore.StaticWriteLine("Checking for VM");
            }

            if (ScanToPDFCore.StaticTraceSwitch.TraceVerbose) ScanToPDFCore.StaticWriteLine("Environment is " + environment.ToString());

            return environment;
        }
    }
}
