using ScanToPDF.UI;

namespace ScanToPDF.UI
{
    /// <summary>Shared animation durations for the whole UI.</summary>
    internal static class Motion
    {
        /// <summary>Interaction feedback (press).</summary>
        public const int Press = 90;
        /// <summary>Hover highlight fades in.</summary>
        public const int Hover = 150;
        /// <summary>Hover highlight fades out.</summary>
        public const int HoverOut = 110;
        /// <summary>Slower state changes.</summary>
        public const int State = 190;
        /// <summary>Entering view.</summary>
        public const int Enter = 220;
        /// <summary>Transition exits.</summary>
        public const int Exit = 150;
    }
}
