/*
 * Declares the option enumerations of a PDF component, grouped into namespaces for actions,
 * annotations, forms, graphics, shapes and file settings, with no logic of their own. Several
 * enums assign values out of declaration order or as bits, so any code that stores, casts or
 * compares them must go by the explicit numbers, not by position. Two carry FlagsAttribute, while
 * TextAlign and PDFFieldWidgetVisibilityStatus instead list ready-made bit combinations as
 * members.
 */
namespace GARSALIX.Components.PDF4NET.Actions {
    using System;
    using Design = System.ComponentModel.Design;
    using Drawing = System.Drawing;
    using Collections = System.Collections;
    using CodeDom = System.CodeDom;

    /// <summary>
    /// Names match the PDF destination types /XYZ, /Fit, /FitH, /FitV, /FitR, /FitB, /FitBH and
    /// /FitBV, numbered 0 to 7 in that order.
    /// </summary>
    public enum PDFMagnificationMode {
        
        XYZ = 0,
        
        Fit = 1,
        
        FitH = 2,
        
        FitV = 3,
        
        FitR = 4,
        
        FitB = 5,
        
        FitBH = 6,
        
        FitBV = 7,
    }
}

namespace GARSALIX.Components.PDF4NET.Annotations {
    using System;
    using Design = System.ComponentModel.Design;
    using Drawing = System.Drawing;
    using Collections = System.Collections;
    using CodeDom = System.CodeDom;

    /// <summary>
    /// Each member is one bit, so flags combine with OR, e.g. Hidden | Print = 2 + 4 = 6; no member
    /// is 0, so default(PDFAnnotationFlags) means no flag set.
    /// </summary>
    [FlagsAttribute()]
    public enum PDFAnnotationFlags {
        
        Hidden = 2,
        
        Print = 4,
        
        NoZoom = 8,
        
        NoRotate = 16,
        
        NoView = 32,
        
        ReadOnly = 64,
    }

    public enum PDFBorderStyle {
        
        Solid = 0,
        
        Dashed = 1,
        
        Beveled = 2,
        
        Inset = 3,
        
        Underline = 4,
    }

    public enum PDFFileAttachmentAnnotationIcon {
        
        None = 0,
        
        Graph = 1,
        
        Paperclip = 2,
        
        PushPin = 3,
        
        Tag = 4,
        
        Custom = 5,
    }

    /// <summary>
    /// None is the last member (5), not 0, so default(PDFLineEndingStyle) is Square.
    /// </summary>
    public enum PDFLineEndingStyle {
        
        Square = 0,
        
        Circle = 1,
        
        Diamond = 2,
        
        OpenArrow = 3,
        
        ClosedArrow = 4,
        
        None = 5,
    }

    public enum PDFTextMarkupType {
        
        Highlight = 0,
        
        Underline = 1,
        
        Squiggly = 2,
        
        StrikeOut = 3,
    }

    /// <summary>
    /// Names mirror video MIME types with slashes and hyphens turned into underscores, e.g.
    /// Video_X_Ms_Wmv for video/x-ms-wmv.
    /// </summary>
    public enum PDFMovieType {
        
        Video_Avi = 0,
        
        Video_Flc = 1,
        
        Video_Mp4 = 2,
        
        Video_Mpg = 3,
        
        Video_Mpeg = 4,
        
        Video_MsVideo = 5,
        
        Video_QuickTime = 6,
        
        Video_X_Dv = 7,
        
        Video_X_Ivf = 8,
        
        Video_X_Mpeg = 9,
        
        Video_X_Mpg = 10,
        
        Video_X_Ms_Asf = 11,
        
        Video_X_Ms_Asx = 12,
        
        Video_X_Ms_Wm = 13,
        
        Video_X_Ms_Wmp = 14,
        
        Video_X_Ms_Wmv = 15,
        
        Video_X_Ms_Wmx = 16,
        
        Video_X_Ms_Wvx = 17,
        
        Video_X_MsVideo = 18,
    }

    public enum PDFRubberStampAnnotationIcon {
        
        Approved = 0,
        
        AsIs = 1,
        
        Confidential = 2,
        
        Departmental = 3,
        
        Draft = 4,
        
        Experimental = 5,
        
        Expired = 6,
        
        Final = 7,
        
        ForComment = 8,
        
        ForPublicRelease = 9,
        
        NotApproved = 10,
        
        NotForPublicRelease = 11,
        
        Sold = 12,
        
        SBRejected = 13,
        
        SHAccepted = 14,
        
        SHInitialHere = 15,
        
        SHSignHere = 16,
        
        SHWitness = 17,
        
        TopSecret = 18,
        
        Custom = 19,
    }

    /// <summary>
    /// Values 0 to 14 follow the icon names in alphabetical order, with Custom appended at 15.
    /// </summary>
    public enum PDFTextAnnotationIcon {
        
        Check = 0,
        
        Circle = 1,
        
        Comment = 2,
        
        Cross = 3,
        
        Help = 4,
        
        Insert = 5,
        
        Key = 6,
        
        NewParagraph = 7,
        
        Note = 8,
        
        Paragraph = 9,
        
        RightArrow = 10,
        
        RightPointer = 11,
        
        Star = 12,
        
        UpArrow = 13,
        
        UpLeftArrow = 14,
        
        Custom = 15,
    }
}

namespace GARSALIX.Components.PDF4NET.Forms {
    using System;
    using Design = System.ComponentModel.Design;
    using Drawing = System.Drawing;
    using Collections = System.Collections;
    using CodeDom = System.CodeDom;

    public enum PDFFormDataFormat {
        
        FDF = 0,
        
        XFDF = 1,
        
        XML = 2,
    }

    /// <summary>
    /// FormData = 1 is the only named bit; 0 means no option.
    /// </summary>
    [FlagsAttribute()]
    public enum PDFExportDataOptions {
        
        FormData = 1,
    }

    /// <summary>
    /// These are the same styles as PDFBorderStyle in a different order, so casting by number
    /// changes the style: FieldBorderStyle.Beveled (1) cast to PDFBorderStyle gives Dashed.
    /// </summary>
    public enum FieldBorderStyle {
        
        Solid = 0,
        
        Beveled = 1,
        
        Inset = 2,
        
        Underlined = 3,
        
        Dashed = 4,
    }

    /// <summary>
    /// Picks whether removal touches only the active widget (0, the default) or all widgets;
    /// FieldRenameOptions makes the same choice for renaming.
    /// </summary>
    public enum FieldRemoveOptions {
        
        RemoveActiveWidget = 0,
        
        RemoveAllWidgets = 1,
    }

    public enum FieldRenameOptions {
        
        RenameActiveWidget = 0,
        
        RenameAllWidgets = 1,
    }

    public enum PDFFieldTextAlign {
        
        Left = 0,
        
        Center = 1,
        
        Right = 2,
    }

    /// <summary>
    /// Values are combinations of PDFAnnotationFlags bits: Visible is Print (4), Hidden is Hidden |
    /// Print (2 + 4 = 6), HiddenPrintable is Print | NoView (4 + 32 = 36), and VisibleNonPrintable
    /// sets no bit (0), which also makes it the default.
    /// </summary>
    public enum PDFFieldWidgetVisibilityStatus {
        
        Visible = 4,
        
        Hidden = 6,
        
        VisibleNonPrintable = 0,
        
        HiddenPrintable = 36,
    }

    public enum PDFPushButtonHighlightMode {
        
        None = 0,
        
        Invert = 1,
        
        Outline = 2,
        
        Push = 3,
    }

    public enum PDFPushButtonIconLayoutMode {
        
        NoIcon = 0,
        
        IconOnly = 1,
        
        IconTop = 2,
        
        IconBottom = 3,
        
        IconLeft = 4,
        
        IconRight = 5,
        
        IconOverlay = 6,
    }

    /// <summary>
    /// Custom comes first at 0, so default(PDFCheckSymbolStyle) is Custom, not Check.
    /// </summary>
    public enum PDFCheckSymbolStyle {
        
        Custom = 0,
        
        Check = 1,
        
        Circle = 2,
        
        Cross = 3,
        
        Cross2 = 4,
        
        Cross3 = 5,
        
        Diamond = 6,
        
        Square = 7,
        
        Star = 8,
    }
}

namespace GARSALIX.Components.PDF4NET.Graphics {
    using System;
    using Design = System.ComponentModel.Design;
    using Drawing = System.Drawing;
    using Collections = System.Collections;
    using CodeDom = System.CodeDom;

    /// <summary>
    /// Declared out of numeric order: Solid 0, Dash 1, Dot 2, DashDot 3, DashDotDot 4, and Custom
    /// skips to 7.
    /// </summary>
    public enum DashStyle {
        
        Custom = 7,
        
        Dash = 1,
        
        DashDot = 3,
        
        DashDotDot = 4,
        
        Dot = 2,
        
        Solid = 0,
    }

    /// <summary>
    /// The five names are the families of the PDF standard 14 fonts, numbered 0 to 4.
    /// </summary>
    public enum FontFace {
        
        Helvetica = 0,
        
        TimesRoman = 1,
        
        Courier = 2,
        
        Symbol = 3,
        
        ZapfDingbats = 4,
    }

    /// <summary>
    /// Declared out of order; by value the members run Horizontal 0, Vertical 1, ForwardDiagonal 2,
    /// BackwardDiagonal 3, Cross 4, DiagonalCross 5.
    /// </summary>
    public enum HatchType {
        
        BackwardDiagonal = 3,
        
        ForwardDiagonal = 2,
        
        Cross = 4,
        
        DiagonalCross = 5,
        
        Horizontal = 0,
        
        Vertical = 1,
    }

    public enum LineCap {
        
        Flat = 0,
        
        Round = 1,
        
        Square = 2,
    }

    public enum LineJoin {
        
        Miter = 0,
        
        Round = 1,
        
        Bevel = 2,
    }
}

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes {
    using System;
    using Design = System.ComponentModel.Design;
    using Drawing = System.Drawing;
    using Collections = System.Collections;
    using CodeDom = System.CodeDom;

    /// <summary>
    /// None at 0 comes before Normal at 1, so default(BlendMode) is None; the other fifteen names,
    /// 2 to 16, match the PDF blend mode names.
    /// </summary>
    public enum BlendMode {
        
        None = 0,
        
        Normal = 1,
        
        Multiply = 2,
        
        Screen = 3,
        
        Overlay = 4,
        
        Darken = 5,
        
        Lighten = 6,
        
        ColorDodge = 7,
        
        ColorBurn = 8,
        
        HardLight = 9,
        
        SoftLight = 10,
        
        Difference = 11,
        
        Exclusion = 12,
        
        Hue = 13,
        
        Saturation = 14,
        
        Color = 15,
        
        Luminosity = 16,
    }

    public enum ClipText {
        
        ClipNone = 0,
        
        ClipGlyphs = 1,
        
        ClipWords = 2,
    }

    /// <summary>
    /// No member is 0, so default(FillMode) is not a named value; EvenOdd is 1 and NonZeroWinding
    /// is 2, declared in reverse order.
    /// </summary>
    public enum FillMode {
        
        NonZeroWinding = 2,
        
        EvenOdd = 1,
    }

    /// <summary>
    /// Vertical positions use bits 1, 2 and 4 and horizontal ones 8, 16, 32 and 64, and each
    /// combined member is their sum, e.g. TopCenter = 1 + 16 = 17; the Justified combinations also
    /// include Left, so TopJustified is 1 + 8 + 64 = 73.
    /// </summary>
    public enum TextAlign {
        
        Top = 1,
        
        Middle = 2,
        
        Bottom = 4,
        
        Left = 8,
        
        Center = 16,
        
        Right = 32,
        
        Justified = 64,
        
        TopLeft = 9,
        
        TopCenter = 17,
        
        TopRight = 33,
        
        MiddleLeft = 10,
        
        MiddleCenter = 18,
        
        MiddleRight = 34,
        
        BottomLeft = 12,
        
        BottomCenter = 20,
        
        BottomRight = 36,
        
        TopJustified = 73,
        
        MiddleJustified = 74,
        
        BottomJustified = 76,
    }
}

namespace GARSALIX.Components.PDF4NET.PDFFile {
    using System;
    using Design = System.ComponentModel.Design;
    using Drawing = System.Drawing;
    using Collections = System.Collections;
    using CodeDom = System.CodeDom;

    public enum ContentMirroring {
        
        NoMirroring = 0,
        
        XAxisMirroring = 1,
        
        YAxisMirroring = 2,
    }
}
