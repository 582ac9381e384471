/// <summary>
/// Produces a compressed MemoryStream of font bytes. The bytes are either a subset built by
/// FontSubsetBuilder or, in the file-name overload with cffFormat set, the raw file contents. Each
/// path reports the uncompressed byte count as the single element of sectionLengths and returns the
/// stream after Finish.
/// </summary>
internal class FontProgram
{
   internal FontProgram()
   {
   }

   /// <summary>
   /// cffFormat is not read in this overload, so a subset is built whatever its value.
   /// </summary>
   internal static System.IO.MemoryStream CreateStream(System.Drawing.Font font, System.Collections.Hashtable asciiGlyphs, bool cffFormat, out int[] sectionLengths)
   {
      FontSubsetBuilder program = new FontSubsetBuilder(font, asciiGlyphs, 0, true);
      byte[] b = program.Build();
      sectionLengths = new[] { b.Length };
      System.IO.MemoryStream stream = new System.IO.MemoryStream();
      CompressedOutputStream writer = new CompressedOutputStream(stream);
      writer.Write(b, 0, b.Length);
      writer.Finish();
      return stream;
   }

   internal static System.IO.MemoryStream CreateStream(string fileName, System.Collections.Hashtable asciiGlyphs, bool cffFormat, out int[] sectionLengths)
   {
      if ((cffFormat == false))
      {
         FontSubsetBuilder program = new FontSubsetBuilder(fileName, asciiGlyphs, 0, true);
         byte[] b = program.Build();
         sectionLengths = new[] { b.Length };
         System.IO.MemoryStream stream = new System.IO.MemoryStream();
         CompressedOutputStream writer = new CompressedOutputStream(stream);
         writer.Write(b, 0, b.Length);
         writer.Finish();
         return stream;
      }
      else
      {
         System.IO.FileStream a;
         try {
            a = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
         }
         catch (System.Exception d) {
            // The new exception keeps the file name and message but not the original exception
            // object.
            throw new System.Exception("Can not open file '" + fileName + "' for reading. Error: " + d.Message);
         }

         int c = (int) a.Length;
         // c - 1 + 1 equals c, so the buffer is sized to the whole file length.
         byte[] data = new byte[(int) (c - 1 + 1)];
         sectionLengths = new int[]{c};
         a.Read(data, 0, c);
         a.Close();
         System.IO.MemoryStream ms = new System.IO.MemoryStream();
         // Unlike the subset paths, this writer is given an explicit Compressor, and it is flushed
         // before Finish.
         CompressedOutputStream writer = new CompressedOutputStream(ms, new Compressor());
         writer.Write(data, 0, data.Length);
         writer.Flush();
         writer.Finish();
         return ms;
      }

   }
}
