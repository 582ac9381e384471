/*
 * Declares two delegate types, one for page stamping and one for progress reporting, each taking a
 * sender and a PDF-specific event-args object; with no access modifier they are internal to the
 * assembly.
 */
using System.Windows.Forms;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Actions;
using GARSALIX.Components.PDF4NET.Annotations;
using GARSALIX.Components.PDF4NET.Forms;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Barcode;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.IO;
using GARSALIX.Components.PDF4NET.PDFFile;
using GARSALIX.Components.PDF4NET.Graphics.Text;
using Vallator.ToolKit.ImageUtils;
using Vallator.ToolKit.Log.TraceLog;

namespace Vallator.ToolKit.PDF
{
    delegate void StampingEvent(object sender, PDFStampingEventArgs e);

    delegate void ProgressEvent(object sender, PDFProgressEventArgs e);
}
