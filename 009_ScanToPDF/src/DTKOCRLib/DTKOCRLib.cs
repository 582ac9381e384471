/*
 * Declares managed wrappers for COM classes of an OCR library. Each class is imported by its GUID,
 * and every member is an extern call that the runtime forwards to the COM object, matched by the
 * DispId on the property and on its getter. Blocks expose bounds, text, a page number and a
 * collection of lines. Characters expose bounds, text and font details. The two collection classes
 * give Count, an indexer and Clear, and the enums hold the integer codes the library uses for case
 * mode, character set and font type.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DTKOCRLib
{
    /// <summary>
    /// Creating this class with new activates the COM object registered under its GUID. With
    /// ClassInterfaceType.None no class interface is generated, so callers reach the members
    /// through the implemented interfaces or these extern declarations.
    /// </summary>
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("211A0DD1-C932-403F-A0AC-2FB4E6CA7AEC")]
    public class BlockClass : Block, IBlock
    {
        /// <summary>
        /// Each getter is an InternalCall with no managed body. The runtime forwards it to the COM
        /// object, so the DispId on the property and on its getter must agree with the library's
        /// dispatch number.
        /// </summary>
        [DispId(4)]
        public extern int bottom
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            get;
        }
        [DispId(2)]
        public extern int left
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            get;
        }
        /// <summary>
        /// The line collection is marshalled as a COM interface pointer wrapped by the runtime.
        /// </summary>
        [DispId(6)]
        public extern TextLineCollection Lines
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        [DispId(7)]
        public extern int Page
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(7)]
            get;
        }
        [DispId(3)]
        public extern int right
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3)]
            get;
        }
        /// <summary>
        /// The text comes back as a BSTR, which the marshaller converts into a managed string.
        /// </summary>
        [DispId(5)]
        public extern string Text
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        [DispId(1)]
        public extern int top
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            get;
        }
    }

    [ComImport]
    [Guid("2CC2DBDC-8BD6-4C82-8213-3BE431C20C7A")]
    [ClassInterface(ClassInterfaceType.None)]
    public class BlockCollectionClass : BlockCollection, IBlockCollection
    {
        /// <summary>
        /// Clear is virtual and, like the other members, has no managed implementation.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void Clear();
        [DispId(2)]
        public extern int Count
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            get;
        }
        [DispId(1)]
        public extern Block this[int index]
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    /// <summary>
    /// The explicit integer values tie each name to the code the library expects, so reordering the
    /// members does not change what is sent.
    /// </summary>
    public enum CaseRecognitionModeEnum : int
    {
        CRM_Auto = 0,
        CRM_UpperCase = 1,
        CRM_LowerCase = 2,
    }

    [ComImport]
    [Guid("0733C179-A23C-4C25-99A7-7461115C0141")]
    [ClassInterface(ClassInterfaceType.None)]
    public class CharacterClass : Character, ICharacter
    {
        [DispId(4)]
        public extern int bottom
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(4)]
            get;
        }
        [DispId(9)]
        public extern int FontSize
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(9)]
            get;
        }
        /// <summary>
        /// The library's integer is read directly as FontTypeEnum, so a value with no named member
        /// still comes through as a plain number.
        /// </summary>
        [DispId(8)]
        public extern FontTypeEnum FontType
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(8)]
            get;
        }
        [DispId(7)]
        public extern bool IsBold
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(7)]
            get;
        }
        [DispId(6)]
        public extern bool IsItalic
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(6)]
            get;
        }
        [DispId(2)]
        public extern int left
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            get;
        }
        [DispId(3)]
        public extern int right
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(3)]
            get;
        }
        [DispId(5)]
        public extern string Text
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        [DispId(1)]
        public extern int top
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            get;
        }
    }

    [ComImport]
    [Guid("10032F10-5D24-4276-A64A-52BA698D09DA")]
    [ClassInterface(ClassInterfaceType.None)]
    public class CharacterCollectionClass : CharacterCollection, ICharacterCollection
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void Clear();
        [DispId(2)]
        public extern int Count
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            get;
        }
        [DispId(1)]
        public extern Character this[int index]
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    /// <summary>
    /// The numbering runs downwards from CHM_All = 3, so member order and value order differ.
    /// </summary>
    public enum CharsetModeEnum : int
    {
        CHM_All = 3,
        CHM_LettersOnly = 2,
        CHM_NumbersOnly = 1,
    }

    /// <summary>
    /// FT_OCRA and FT_OCRB share the value 3, so a FontType of 3 compares equal to both names, and
    /// converting it to text yields only one of them.
    /// </summary>
    public enum FontTypeEnum : int
    {
        FT_Arial = 0,
        FT_Courier = 2,
        FT_OCRA = 3,
        FT_OCRB = 3,
        FT_Times = 1,
    }
}
