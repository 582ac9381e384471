/*
 * Resource manager whose Id joins the base name with the loaded assembly's file path, escaped so
 * it holds no filename-reserved characters.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;

namespace ScanToPDF.Plugin
{
    public class ScanToPDFResourceManager : ResourceManager
    {
        private string _baseName;
        private string _dllPath;

        public ScanToPDFResourceManager(string baseName, Assembly assembly)
            : base(baseName, assembly)
        {
            _baseName = baseName;
            _dllPath = GetDllName();
        }

        public string Id { get { return string.Format("{0}-{1}", _baseName, _dllPath); } }

        public override string ToString()
        {
            return Id;
        }

        private string GetDllName()
        {
            // Each of % " \ / : * ? < > | becomes % plus its four-digit hex code, e.g. ':' becomes
            // "%003A"; escaping % itself keeps the result unambiguous.
            var r = new Regex("[" + Regex.Escape(@"%""\/:*?<>|") + "]", RegexOptions.Compiled);
            return r.Replace(MainAssembly.Location, m => "%" + ((short)m.Value[0]).ToString("X4"));
        }
    }
}
