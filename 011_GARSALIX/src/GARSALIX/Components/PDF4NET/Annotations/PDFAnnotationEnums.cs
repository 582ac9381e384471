namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Rotation of a page or of an annotation appearance. The values are the degrees written to /Rotate.
    /// </summary>
    public enum PDFRotationMode
    {
        Rotate0Degrees = 0,

        Rotate90Degrees = 90,

        Rotate180Degrees = 180,

        Rotate270Degrees = 270,
    }
}

namespace GARSALIX.Components.PDF4NET.Annotations
{
    /// <summary>
    /// The kind of an annotation, set by each annotation class.
    /// </summary>
    public enum PDFAnnotationType
    {
        Unknown = 0,

        Text,

        Link,

        FreeText,

        Line,

        Rectangle,

        Ellipse,

        Highlight,

        Underline,

        Squiggly,

        StrikeOut,

        Stamp,

        Ink,

        FileAttachment,

        Movie,

        Widget,

        Flash,

        _3D,
    }

    /// <summary>
    /// Highlighting mode of a link annotation (/H): the first letter of the name is written.
    /// </summary>
    public enum PDFLinkHighlightMode
    {
        None = 0,

        Invert = 1,

        Outline = 2,

        Push = 3,
    }

    /// <summary>
    /// State of a text annotation (/State, /StateModel).
    /// </summary>
    public enum PDFTextAnnotationState
    {
        NoState = 0,

        None,

        Accepted,

        Rejected,

        Cancelled,

        Completed,

        Marked,

        Unmarked,
    }

    /// <summary>
    /// Direction in which a line annotation is drawn inside its rectangle.
    /// </summary>
    public enum PDFLineDirection
    {
        LeftToRight = 0,

        RightToLeft,

        TopToBottom,

        BottomToTop,

        TopLeftToBottomRight,

        BottomRightToTopLeft,

        TopRightToBottomLeft,

        BottomLeftToTopRight,
    }

    /// <summary>
    /// 3D annotation: when the 3D artwork is activated (/AIS in /3DA).
    /// </summary>
    public enum PDF3DActivationMode
    {
        ExplicitActivation = 0,

        PageOpen,

        PageVisible,
    }

    /// <summary>
    /// 3D annotation: the state the artwork is in once activated.
    /// </summary>
    public enum PDF3DActivationState
    {
        Instantiated = 0,

        Live,
    }

    /// <summary>
    /// 3D annotation: when the 3D artwork is deactivated.
    /// </summary>
    public enum PDF3DDeactivationMode
    {
        ExplicitDeactivation = 0,

        PageClose,

        PageInvisible,
    }

    /// <summary>
    /// 3D annotation: the state the artwork returns to once deactivated.
    /// </summary>
    public enum PDF3DDeactivationState
    {
        Uninstantiated = 0,

        Instantiated,

        Live,
    }

    /// <summary>
    /// 3D view projection type (/CS in /P).
    /// </summary>
    public enum PDF3DProjectionType
    {
        Perspective = 0,

        Orthographic,
    }

    /// <summary>
    /// 3D view projection clipping style.
    /// </summary>
    public enum PDF3DProjectionClipStyle
    {
        ExplicitNearFar = 0,

        AutomaticNearFar,
    }

    /// <summary>
    /// 3D orthographic projection scale mode (/OB).
    /// </summary>
    public enum PDF3DProjectionOrthoScaleMode
    {
        Width = 0,

        Height,

        Min,

        Max,

        Absolute,
    }

    /// <summary>
    /// 3D animation style (/Subtype of /3DAnimationStyle).
    /// </summary>
    public enum PDF3DAnimationType
    {
        None = 0,

        Linear,

        Oscillating,
    }

    /// <summary>
    /// 3D lighting scheme (/Subtype of /3DLightingScheme).
    /// </summary>
    public enum PDF3DLightingStyle
    {
        Artwork = 0,

        None,

        White,

        Day,

        Night,

        Hard,

        Primary,

        Blue,

        Red,

        Cube,

        CAD,

        Headlamp,
    }

    /// <summary>
    /// 3D render mode (/Subtype of /3DRenderMode).
    /// </summary>
    public enum PDF3DRenderStyle
    {
        Solid = 0,

        SolidWireframe,

        Transparent,

        TransparentWireframe,

        BoundingBox,

        TransparentBoundingBox,

        TransparentBoundingBoxOutline,

        Wireframe,

        ShadedWireframe,

        HiddenWireframe,

        Vertices,

        ShadedVertices,

        Illustration,

        SolidOutline,

        ShadedIllustration,
    }
}

namespace GARSALIX.Components.PDF4NET.Annotations.RichMedia
{
    /// <summary>
    /// Rich media (Flash) annotation: when the content is activated.
    /// </summary>
    public enum PDFRichMediaActivationCondition
    {
        ExplicitActivation = 0,

        PageOpen,

        PageVisible,
    }

    /// <summary>
    /// Rich media (Flash) annotation: when the content is deactivated.
    /// </summary>
    public enum PDFRichMediaDeactivationCondition
    {
        ExplicitDeactivation = 0,

        PageClose,

        PageInvisible,
    }
}
