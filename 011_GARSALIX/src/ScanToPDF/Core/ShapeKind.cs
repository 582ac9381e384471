/*
 * Kinds of shape the editor can draw on a page.
 */
namespace ScanToPDF.Core
{
    internal enum ShapeKind { Rectangle, Ellipse, Triangle, Star, Line, Arrow }
}
