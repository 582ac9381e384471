/*
 * Collects script text for a syntax request: each plug-in handler appends its declarations to
 * StaticCodeDeclarations, which starts empty.
 */
using System.Collections.Generic;

namespace ScanToPDF.Plugin
{
    public class SyntaxEventArgs : ScanToPDFJobBaseEventArgs {
        public List<string> StaticCodeDeclarations { get; private set; }
        public SyntaxEventArgs(IScanToPDF ScanToPDF) : base(ScanToPDF) {
            StaticCodeDeclarations = new List<string>();
        }
    }
}
