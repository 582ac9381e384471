/*
 * Models a PDF extended graphics state dictionary (/Type /ExtGState) and writes it to a stream as
 * an indirect object. Each setting starts at a "not set" marker: -1 for numbers, an empty string
 * for text and null for referenced objects. WriteObject emits only the keys whose values differ
 * from that marker. The eight referenced objects (functions, halftone, soft mask) are written
 * before this dictionary, which then refers to them as "N 0 R". ResetSaveState and CountReferences
 * walk the same eight objects, to clear their save state and to count the objects still to be
 * numbered.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Globalization;

/// <summary>
/// Holds graphics state settings as plain properties; the file's content depends only on what
/// WriteObject turns them into.
/// </summary>
internal class PdfExtGState:GARSALIX.Components.PDF4NET.PDFFile.PDFImportedObject
{
    public PdfExtGState()
    {
    }

    private string name="";
    public string Name
    {
        get{return name;}
        set{name=value;}
    }

    /// <summary>
    /// A value of -1 means the /LW key is left out, so a width of exactly -1 can never be written;
    /// the other numeric fields below follow the same rule.
    /// </summary>
    private float lineWidth=-1;
    public float LineWidth
    {
        get{return lineWidth;}
        set{lineWidth=value;}
    }

    /// <summary>
    /// Written as a bare integer after /LC, e.g. 1 becomes "/LC 1"; -1 leaves the key out.
    /// </summary>
    private int lineCap=-1;
    public int LineCap
    {
        get{return lineCap;}
        set{lineCap=value;}
    }

    private int lineJoin=-1;
    public int LineJoin
    {
        get{return lineJoin;}
        set{lineJoin=value;}
    }

    private float miterLimit=-1;
    public float MiterLimit
    {
        get{return miterLimit;}
        set{miterLimit=value;}
    }

    /// <summary>
    /// Written verbatim after /D with no brackets added, so it must already be PDF array syntax
    /// such as "[3 2] 0".
    /// </summary>
    private string dashPattern="";
    public string DashPattern
    {
        get{return dashPattern;}
        set{dashPattern=value;}
    }

    /// <summary>
    /// The format adds no leading slash, so a name value must include it, e.g. "/Perceptual"; an
    /// empty string leaves /RI out.
    /// </summary>
    private string renderingIntent="";
    public string RenderingIntent
    {
        get{return renderingIntent;}
        set{renderingIntent=value;}
    }

    /// <summary>
    /// Written verbatim after /OP, so it must be PDF boolean text such as "true"; OverprintFill
    /// goes under the lowercase /op key.
    /// </summary>
    private string overprintStroke="";
    public string OverprintStroke
    {
        get{return overprintStroke;}
        set{overprintStroke=value;}
    }

    private string overprintFill="";
    public string OverprintFill
    {
        get{return overprintFill;}
        set{overprintFill=value;}
    }

    private int overprintMode=-1;
    public int OverprintMode
    {
        get{return overprintMode;}
        set{overprintMode=value;}
    }

    private ArrayList font=null;
    public ArrayList Font
    {
        get{return font;}
        set{font=value;}
    }

    /// <summary>
    /// The string form is written verbatim under /BG, and the function form below is written under
    /// the same key as an indirect reference; the UCR, TR and HT pairs work the same way.
    /// </summary>
    private string blackGeneration="";
    public string BlackGeneration
    {
        get{return blackGeneration;}
        set{blackGeneration=value;}
    }

    /// <summary>
    /// When set, this function is written as its own object before the dictionary, and its ObjectID
    /// is used in the reference.
    /// </summary>
    private PdfFunction blackGenerationFunction=null;
    public PdfFunction BlackGenerationFunction
    {
        get{return blackGenerationFunction;}
        set{blackGenerationFunction=value;}
    }

    private string blackGeneration2="";
    public string BlackGeneration2
    {
        get{return blackGeneration2;}
        set{blackGeneration2=value;}
    }

    private PdfFunction blackGeneration2Function=null;
    public PdfFunction BlackGeneration2Function
    {
        get{return blackGeneration2Function;}
        set{blackGeneration2Function=value;}
    }

    private string undercolorRemoval="";
    public string UndercolorRemoval
    {
        get{return undercolorRemoval;}
        set{undercolorRemoval=value;}
    }

    private PdfFunction undercolorRemovalFunction=null;
    public PdfFunction UndercolorRemovalFunction
    {
        get{return undercolorRemovalFunction;}
        set{undercolorRemovalFunction=value;}
    }

    private string undercolorRemoval2="";
    public string UndercolorRemoval2
    {
        get{return undercolorRemoval2;}
        set{undercolorRemoval2=value;}
    }

    private PdfFunction undercolorRemoval2Function=null;
    public PdfFunction UndercolorRemoval2Function
    {
        get{return undercolorRemoval2Function;}
        set{undercolorRemoval2Function=value;}
    }

    private string transferFunction="";
    public string TransferFunction
    {
        get{return transferFunction;}
        set{transferFunction=value;}
    }

    private PdfFunction transferFunctionRef=null;
    public PdfFunction TransferFunctionRef
    {
        get{return transferFunctionRef;}
        set{transferFunctionRef=value;}
    }

    private string transferFunction2="";
    public string TransferFunction2
    {
        get{return transferFunction2;}
        set{transferFunction2=value;}
    }

    private PdfFunction transferFunction2Ref=null;
    public PdfFunction TransferFunction2Ref
    {
        get{return transferFunction2Ref;}
        set{transferFunction2Ref=value;}
    }

    private string halftone="";
    public string Halftone
    {
        get{return halftone;}
        set{halftone=value;}
    }

    private PdfHalftone halftoneRef=null;
    public PdfHalftone HalftoneRef
    {
        get{return halftoneRef;}
        set{halftoneRef=value;}
    }

    /// <summary>
    /// Like the other float settings, written with exactly three decimals, e.g. 1.25 becomes "/FL
    /// 1.250".
    /// </summary>
    private float flatnessTolerance=-1;
    public float FlatnessTolerance
    {
        get{return flatnessTolerance;}
        set{flatnessTolerance=value;}
    }

    private float smoothnessTolerance=-1;
    public float SmoothnessTolerance
    {
        get{return smoothnessTolerance;}
        set{smoothnessTolerance=value;}
    }

    private string strokeAdjustment="";
    public string StrokeAdjustment
    {
        get{return strokeAdjustment;}
        set{strokeAdjustment=value;}
    }

    /// <summary>
    /// Written verbatim after /BM, so a blend mode name needs its slash, e.g. "/Multiply".
    /// </summary>
    private string blendMode="";
    public string BlendMode
    {
        get{return blendMode;}
        set{blendMode=value;}
    }

    private string softMask="";
    public string SoftMask
    {
        get{return softMask;}
        set{softMask=value;}
    }

    /// <summary>
    /// Written before the dictionary and referenced under /SMask; a non-empty SoftMask string is
    /// written under the same key verbatim.
    /// </summary>
    private PdfSoftMask softMaskRef=null;
    public PdfSoftMask SoftMaskRef
    {
        get{return softMaskRef;}
        set{softMaskRef=value;}
    }

    /// <summary>
    /// Goes under /CA, while FillAlpha goes under lowercase /ca; PDF keys are case-sensitive, so
    /// the two must not be swapped.
    /// </summary>
    private float strokeAlpha=-1;
    public float StrokeAlpha
    {
        get{return strokeAlpha;}
        set{strokeAlpha=value;}
    }

    private float fillAlpha=-1;
    public float FillAlpha
    {
        get{return fillAlpha;}
        set{fillAlpha=value;}
    }

    private string alphaIsShape="";
    public string AlphaIsShape
    {
        get{return alphaIsShape;}
        set{alphaIsShape=value;}
    }

    private string textKnockout="";
    public string TextKnockout
    {
        get{return textKnockout;}
        set{textKnockout=value;}
    }

    internal override void WriteObject(Stream outputStream, ref int objID)
    {
        // Saving again to the same stream is skipped, but a different stream gets a full new copy,
        // children included.
        if(isObjectSaved && this.lastSaveObjectStream==outputStream) return;
        // Each referenced object is attached to this document and written first, taking the shared
        // objID counter by reference, so its object comes ahead of the dictionary that points to
        // it.
        if(null!=blackGenerationFunction) {blackGenerationFunction.SetDocument(document);blackGenerationFunction.WriteObject(outputStream,ref objID);}
        if(null!=blackGeneration2Function) {blackGeneration2Function.SetDocument(document);blackGeneration2Function.WriteObject(outputStream,ref objID);}
        if(null!=undercolorRemovalFunction) {undercolorRemovalFunction.SetDocument(document);undercolorRemovalFunction.WriteObject(outputStream,ref objID);}
        if(null!=undercolorRemoval2Function) {undercolorRemoval2Function.SetDocument(document);undercolorRemoval2Function.WriteObject(outputStream,ref objID);}
        if(null!=transferFunctionRef) {transferFunctionRef.SetDocument(document);transferFunctionRef.WriteObject(outputStream,ref objID);}
        if(null!=transferFunction2Ref) {transferFunction2Ref.SetDocument(document);transferFunction2Ref.WriteObject(outputStream,ref objID);}
        if(null!=halftoneRef) {halftoneRef.SetDocument(document);halftoneRef.WriteObject(outputStream,ref objID);}
        if(null!=softMaskRef) {softMaskRef.SetDocument(document);softMaskRef.WriteObject(outputStream,ref objID);}

        base.WriteObject (outputStream,ref objID);
        StringBuilder sb=new StringBuilder();
        // The object header uses objectID as read after the base call, always with generation 0.
        sb.AppendFormat("{0} 0 obj\n<<\n/Type /ExtGState\n",objectID);

        // InvariantCulture keeps the decimal point a '.', so 0.5 becomes "0.500"; under a culture
        // with a decimal comma it would become "0,500", which is not a valid PDF number.
        if(lineWidth!=-1)sb.AppendFormat(CultureInfo.InvariantCulture,"/LW {0:0.000}\n",lineWidth);
        // Integers need no culture, because their default formatting is plain digits.
        if(lineCap!=-1)sb.AppendFormat("/LC {0}\n",lineCap);
        if(lineJoin!=-1)sb.AppendFormat("/LJ {0}\n",lineJoin);
        if(miterLimit!=-1)sb.AppendFormat(CultureInfo.InvariantCulture,"/ML {0:0.000}\n",miterLimit);
        if(dashPattern!="")sb.AppendFormat("/D {0}\n",dashPattern);
        if(renderingIntent!="")sb.AppendFormat("/RI {0}\n",renderingIntent);
        if(overprintStroke!="")sb.AppendFormat("/OP {0}\n",overprintStroke);
        if(overprintFill!="")sb.AppendFormat("/op {0}\n",overprintFill);
        if(overprintMode!=-1)sb.AppendFormat("/OPM {0}\n",overprintMode);
        if(blackGeneration!="")sb.AppendFormat("/BG {0}\n",blackGeneration);
        // A function whose ObjectID is 12 yields "/BG 12 0 R".
        if(null!=blackGenerationFunction)sb.AppendFormat("/BG {0} 0 R\n",blackGenerationFunction.ObjectID);
        if(blackGeneration2!="")sb.AppendFormat("/BG2 {0}\n",blackGeneration2);
        if(null!=blackGeneration2Function)sb.AppendFormat("/BG2 {0} 0 R\n",blackGeneration2Function.ObjectID);
        if(undercolorRemoval!="")sb.AppendFormat("/UCR {0}\n",undercolorRemoval);
        if(null!=undercolorRemovalFunction)sb.AppendFormat("/UCR {0} 0 R\n",undercolorRemovalFunction.ObjectID);
        if(undercolorRemoval2!="")sb.AppendFormat("/UCR2 {0}\n",undercolorRemoval2);
        if(null!=undercolorRemoval2Function)sb.AppendFormat("/UCR2 {0} 0 R\n",undercolorRemoval2Function.ObjectID);
        if(transferFunction!="")sb.AppendFormat("/TR {0}\n",transferFunction);
        if(null!=transferFunctionRef)sb.AppendFormat("/TR {0} 0 R\n",transferFunctionRef.ObjectID);
        if(transferFunction2!="")sb.AppendFormat("/TR2 {0}\n",transferFunction2);
        if(null!=transferFunction2Ref)sb.AppendFormat("/TR2 {0} 0 R\n",transferFunction2Ref.ObjectID);
        if(halftone!="")sb.AppendFormat("/HT {0}\n",halftone);
        if(null!=halftoneRef)sb.AppendFormat("/HT {0} 0 R\n",halftoneRef.ObjectID);
        if(flatnessTolerance!=-1)sb.AppendFormat(CultureInfo.InvariantCulture,"/FL {0:0.000}\n",flatnessTolerance);
        if(smoothnessTolerance!=-1)sb.AppendFormat(CultureInfo.InvariantCulture,"/SM {0:0.000}\n",smoothnessTolerance);
        if(strokeAdjustment!="")sb.AppendFormat("/SA {0}\n",strokeAdjustment);
        if(blendMode!="")sb.AppendFormat("/BM {0}\n",blendMode);
        if(softMask!="")sb.AppendFormat("/SMask {0}\n",softMask);
        if(null!=softMaskRef)sb.AppendFormat("/SMask {0} 0 R\n",softMaskRef.ObjectID);
        // Alpha values are written with three decimals, so 0.25 becomes "/CA 0.250".
        if(strokeAlpha!=-1)sb.AppendFormat(CultureInfo.InvariantCulture,"/CA {0:0.000}\n",strokeAlpha);
        if(fillAlpha!=-1)sb.AppendFormat(CultureInfo.InvariantCulture,"/ca {0:0.000}\n",fillAlpha);
        if(alphaIsShape!="")sb.AppendFormat("/AIS {0}\n",alphaIsShape);
        if(textKnockout!="")sb.AppendFormat("/TK {0}\n",textKnockout);
        // Closes the dictionary and the object; no stream data follows, because an ExtGState is a
        // plain dictionary.
        sb.Append(">>\nendobj\n");

        // The whole object is built in memory and handed to the stream in one call.
        writeStringToStream(outputStream,sb.ToString());
    }
    /// <summary>
    /// Clears the save state of every referenced object and then of this one, so a later
    /// WriteObject to the same stream writes the whole tree again instead of returning early.
    /// </summary>
    internal override void ResetSaveState(Stream outputStream)
    {
        if(null!=blackGenerationFunction) blackGenerationFunction.ResetSaveState(outputStream);
        if(null!=blackGeneration2Function) blackGeneration2Function.ResetSaveState(outputStream);
        if(null!=undercolorRemovalFunction) undercolorRemovalFunction.ResetSaveState(outputStream);
        if(null!=undercolorRemoval2Function) undercolorRemoval2Function.ResetSaveState(outputStream);
        if(null!=transferFunctionRef) transferFunctionRef.ResetSaveState(outputStream);
        if(null!=transferFunction2Ref) transferFunction2Ref.ResetSaveState(outputStream);
        if(null!=halftoneRef) halftoneRef.ResetSaveState(outputStream);
        if(null!=softMaskRef) softMaskRef.ResetSaveState(outputStream);
        base.ResetSaveState (outputStream);
    }
    /// <summary>
    /// Returns how many referenced objects still need numbering: each set child not yet marked
    /// counted adds one for itself plus whatever its own CountReferences returns. For example, with
    /// only a halftone and a soft mask set, both uncounted and each returning 0, the result is 2. A
    /// child already counted through another state is skipped, so a shared object is counted only
    /// once.
    /// </summary>
    internal override int CountReferences()
    {
        int i=0;
        if(null!=blackGenerationFunction&&!blackGenerationFunction.IsObjectCounted) {i++;i+=blackGenerationFunction.CountReferences();}
        if(null!=blackGeneration2Function&&!blackGeneration2Function.IsObjectCounted) {i++;i+=blackGeneration2Function.CountReferences();}
        if(null!=undercolorRemovalFunction&&!undercolorRemovalFunction.IsObjectCounted) {i++;i+=undercolorRemovalFunction.CountReferences();}
        if(null!=undercolorRemoval2Function&&!undercolorRemoval2Function.IsObjectCounted) {i++;i+=undercolorRemoval2Function.CountReferences();}
        if(null!=transferFunctionRef&&!transferFunctionRef.IsObjectCounted) {i++;i+=transferFunctionRef.CountReferences();}
        if(null!=transferFunction2Ref&&!transferFunction2Ref.IsObjectCounted) {i++;i+=transferFunction2Ref.CountReferences();}
        if(null!=halftoneRef&&!halftoneRef.IsObjectCounted) {i++;i+=halftoneRef.CountReferences();}
        if(null!=softMaskRef&&!softMaskRef.IsObjectCounted) {i++;i+=softMaskRef.CountReferences();}
        // Marks this state as counted; the method does not add one for itself, because that is
        // left to whoever counts it as a reference.
        isObjectCounted=true;
        return i;
    }
}
