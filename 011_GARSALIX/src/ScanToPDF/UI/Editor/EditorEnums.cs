/*
 * Layer-order commands and the tools available in the page editor.
 */
namespace ScanToPDF.UI.Editor
{
    internal enum ArrangeCommand { BringToFront, BringForward, SendBackward, SendToBack }
    internal enum EditorTool { Select, Text, Image, Shape, Area, Crop }
}
