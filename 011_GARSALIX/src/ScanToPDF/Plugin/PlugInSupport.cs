using System;
using System.Runtime.InteropServices;
using Vallator.Core.Localisation;

namespace ScanToPDF.Plugin
{
    /// <summary>
    /// State of the user interface as set by the core.
    /// </summary>
    public enum ScanToPDFUIState
    {
        Idle,
        Capturing,
        Saving
    }

    /// <summary>
    /// Where the program runs: a plain PC, a terminal server session or Citrix.
    /// </summary>
    public enum EnvironmentType
    {
        PC,
        TerminalServer,
        Citrix
    }

    /// <summary>
    /// The user chose another language.
    /// </summary>
    public class LanguageChangeEventArgs : ScanToPDFBaseEventArgs
    {
        public ILanguage NewLanguage { get; private set; }

        public LanguageChangeEventArgs(IScanToPDF scanToPDFInstance, ILanguage newLanguage) : base(scanToPDFInstance)
        {
            NewLanguage = newLanguage;
        }
    }

    /// <summary>
    /// Thrown by a plug-in's Load; tells the host what to do with the plug-in.
    /// </summary>
    public class PluginLoadException : Exception
    {
        public PlugInLoadErrorAction ErrorAction { get; private set; }

        public PluginLoadException(string message, PlugInLoadErrorAction errorAction) : base(message)
        {
            ErrorAction = errorAction;
        }
    }

    /// <summary>
    /// A plug-in that tells whether its licence module is licensed.
    /// </summary>
    public interface IScanToPDFPlugInLicence
    {
        bool IsLicenced { get; }
    }

    /// <summary>
    /// Settings of a plug-in, one XML file per document profile.
    /// </summary>
    public interface IPlugInSettings
    {
        bool Enabled { get; }
        bool CanBeDefaultedInUnattendedMode { get; }
        IPlugInSettings Create();
        bool LoadFromXMLFile(string xmlFilePath);
        bool SaveToXMLFile(string xmlFilePath);
    }

    /// <summary>
    /// The options page of a plug-in.
    /// </summary>
    public interface IScanToPDFPropertyPage : ILocalisable
    {
        bool IsDisposed { get; }
        bool ShouldFlush { get; }
        void LoadData();
        void FlushData();
    }
}

namespace ScanToPDF.Core.Kernel32
{
    /// <summary>
    /// kernel32 calls: the volume serial number of the system drive (licence) and the loading of
    /// the 64-bit scanner library (EZTwain).
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern IntPtr LoadLibrary(string fileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        internal static extern bool GetVolumeInformationA(string rootPathName, string volumeNameBuffer, int volumeNameSize,
            ref int volumeSerialNumber, ref int maximumComponentLength, ref int fileSystemFlags, string fileSystemNameBuffer, int fileSystemNameSize);
    }
}
