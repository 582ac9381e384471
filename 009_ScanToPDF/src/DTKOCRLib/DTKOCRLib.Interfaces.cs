using System.Runtime.InteropServices;

namespace DTKOCRLib
{
    // Interfaces of the DTK OCR COM library (outside code: DTKOCR.dll) that the classes in
    // DTKOCRLib.cs implement and that the DTKOCR engine class calls; only those members. The
    // engine is used only where DTKOCR.dll is in the plug-in's folder.

    public interface IBlock
    {
        int bottom { get; }
        int left { get; }
        TextLineCollection Lines { get; }
        int Page { get; }
        int right { get; }
        string Text { get; }
        int top { get; }
    }

    public interface Block : IBlock
    {
    }

    public interface IBlockCollection
    {
        void Clear();
        int Count { get; }
        Block this[int index] { get; }
    }

    public interface BlockCollection : IBlockCollection
    {
    }

    public interface ICharacter
    {
        int bottom { get; }
        int FontSize { get; }
        FontTypeEnum FontType { get; }
        bool IsBold { get; }
        bool IsItalic { get; }
        int left { get; }
        int right { get; }
        string Text { get; }
        int top { get; }
    }

    public interface Character : ICharacter
    {
    }

    public interface ICharacterCollection
    {
        void Clear();
        int Count { get; }
        Character this[int index] { get; }
    }

    public interface CharacterCollection : ICharacterCollection
    {
    }

    /// <summary>
    /// The lines of a block (its Lines); no member of it is called.
    /// </summary>
    public interface TextLineCollection
    {
    }

    public enum TextTypeEnum : int
    {
        TT_Normal = 0,
    }

    /// <summary>
    /// What a recognition found: its blocks of text.
    /// </summary>
    public interface OCRResult
    {
        BlockCollection Blocks { get; }
    }

    /// <summary>
    /// The engine object that DTKOCR.dll's CreateOCREngine hands out.
    /// </summary>
    public interface OCREngine
    {
        void GetVersion(ref string version);
        void SetScanRectangle(int left, int top, int right, int bottom);
        TextTypeEnum TextType { get; set; }
        bool UseDictionary { get; set; }
        void ReadFromFile(string fileName);
        OCRResult Result { get; }
    }
}
