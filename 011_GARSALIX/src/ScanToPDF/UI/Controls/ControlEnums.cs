/*
 * Visual styles for buttons and status-message kinds used by custom controls.
 */
namespace ScanToPDF.UI.Controls
{
    internal enum ButtonStyleKind { Normal, Accent, Ghost, Danger, DangerOutline, Primary, Donate, Window, WindowClose }
    internal enum StatusKind { Normal, Busy, Success, Error, Warning }
}
