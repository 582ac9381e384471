/*
 * Lists every icon the UI can draw, covering scanning, page actions, editor tools, shapes, layer
 * order, text styling, theme choice and window buttons.
 */
using System.Drawing;
using ScanToPDF.UI;

namespace ScanToPDF.UI
{
    internal enum IconKind
    {
        /// <summary>
        /// As the first member it has value 0, so an IconKind field that was never assigned reads
        /// as None.
        /// </summary>
        None,
        Scanner,
        Scan,
        RotateRight,
        RotateLeft,
        Trash,
        Pdf,
        Plus,
        Clear,
        ChevronLeft,
        ChevronRight,
        Pages,
        Edit,
        Crop,
        Text,
        Image,
        Pointer,
        Marquee,
        Copy,
        Cut,
        Eraser,
        Undo,
        Redo,
        Sun,
        Moon,
        Monitor,
        Back,
        Extract,
        Bold,
        Close,
        Check,
        Minus,
        SelectAll,
        Shapes,
        ShapeRect,
        ShapeEllipse,
        ShapeTriangle,
        ShapeStar,
        ShapeLine,
        ShapeArrow,
        Layers,
        BringToFront,
        BringForward,
        SendBackward,
        SendToBack,
        FillStyle,
        OutlineStyle,
        Duplicate,
        Heart,
        HeartFilled,
        ChevronDown,
        WinMinimize,
        WinMaximize,
        WinRestore,
        WinClose,
        Save,
        Paste,
        Info,
        Italic,
        Underline
    }
}
