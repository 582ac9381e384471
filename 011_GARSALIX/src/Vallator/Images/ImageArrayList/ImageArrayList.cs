using System;
using System.Collections;
using System.Drawing;
using Vallator.Core;
using System.IO;

namespace Vallator.Images.ImageArrayList
{
	/// <summary>
	/// Class for building array of Images.
	/// Images stored internally on disk so array can be large.
	/// </summary>
	public class ImageArrayList : ArrayList
	{
		#region Variables
		/// <summary>
		/// The user's temp folder used by this class to store 
		/// temporary image files.
		/// </summary>
		private string tempImageFilesFolderPath = "";		
		/// <summary>
		/// Quality is passed to every save; 100 is the highest JPEG quality.
		/// </summary>
		private long jpegQuality = 100L;
		/// <summary>
		/// Paths of the temporary image files created by this collection.
		/// </summary>
		private ArrayList ownedTempFilePaths = new ArrayList();
		#endregion

		#region Constructor
		public ImageArrayList()
		{
			// Files come from Path.GetTempFileName, which creates each file itself, so this folder
			// path is not used when naming them.
			tempImageFilesFolderPath = Path.GetTempPath();
		}
		#endregion 

		#region Public Properties
		/// <summary>
		/// Gets/Sets the JPEG quality level to use when saving JPEG files.
		/// </summary>
		public long JpegQuality
		{
			get
			{
				return jpegQuality;
			}
			set
			{
				jpegQuality = value;
			}
		}
		#endregion

		#region ArrayList methods
		/// <summary>
		/// Clears all the image files and reinitialises the object to its empty array state.
		/// </summary>
		public override void Clear()
		{
			// The files are deleted before the list is emptied, because the list holds the only
			// record of their paths.
			ClearFiles();
			base.Clear ();
		}

		/// <summary>
		/// Adds a new image to the end of the collection. 
		/// The image files are stored internally.
		/// </summary>
		/// <param name="image">Image to add</param>
		public string Add(Image image)
		{
			// The image is saved to a temp file and its path is stored, so the list keeps paths
			// rather than images in memory.
			object obj = GetNewListObject(image);
			base.Add(obj);
			if (obj is string)
			{
				return (string) obj;
			}
			return "";
		}

		/// <summary>
		/// Adds a new image reference to the end of the collection. 
		/// The image reference can be an image file path, or a URL reference.
		/// </summary>
		/// <param name="filePath">The image reference to add</param>
		public void Add(string filePath)
		{
			base.Add(filePath);
		}

		/// <summary>
		/// Inserts an image into the collection at specified index. 
		/// Any images in the collection at (and after) that index are moved back.
		/// The image files are stored internally.
		/// </summary>
		/// <param name="index">The index to insert the image at.</param>
		/// <param name="image">The image to insert.</param>
		public void Insert (int index, Image image)
		{
			object obj = GetNewListObject(image);
			base.Insert (index, obj);
		}

		/// <summary>
		/// A new image record to be added to the image collection.
		/// </summary>
		/// <param name="image"></param>
		/// <returns></returns>
		private object GetNewListObject(Image image)
		{
			object obj = ImageArrayList.GetFilenameAndSaveNewFile(image, jpegQuality);		
			ownedTempFilePaths.Add(obj);
			return obj;
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Creates a new temporary file from the given image, saves it, and returns the file name.
		/// </summary>
		/// <param name="image">The image to save.</param>
		/// <returns>The filename of the temporary file.</returns>
		public static string GetFilenameAndSaveNewFile(Image image, long jpegQuality)
		{
			string strFilePath = GetTempFileName(image);
			ImageHelper.SaveImageToFile(image, strFilePath, false, jpegQuality);
			return strFilePath;
		}

		/// <summary>
		/// Derives a filename for a temporary file for the given image.
		/// The image itself is not used.
		/// </summary>
		/// <param name="image">The image for which to derive a temporary file name.</param>
		/// <returns>The temporary file name.</returns>
		private static string GetTempFileName(Image image)
		{
			string strOut = null;

			// This creates a new empty temp file right away; the save then writes into it.
			strOut = System.IO.Path.GetTempFileName();
			return strOut;
		}

		/// <summary>
		/// Copies an image out of the collection's stored image file.
		/// </summary>
		/// <param name="index">The index of the image record in the collection to return.</param>
		/// <returns>A copy of the image.</returns>
		public Image RetrieveImage(int index)
		{
			string strFilePath = (string) this[index];
			return ImageHelper.ImageFromFile(strFilePath);
		}

		/// <summary>
		/// Overwrites the stored image file at the given index with the given image.
		/// </summary>
		/// <param name="index">The index of the image in the collection to flush.</param>
		/// <param name="image">The image file to overwrite with.</param>
		public void Flush(int index, Image image)
		{
			ImageHelper.SaveImageToFile(image, (string) this[index], true, jpegQuality);
		}

		/// <summary>
		/// Replace an image with a  new one.
		/// </summary>
		/// <param name="index">The index of the image to replace.</param>
		/// <param name="image">The new image.</param>
		public void Replace(int index, Image image)
		{
			// The old file is deleted before the new one is made, so a failed save leaves the slot
			// pointing at a deleted file.
			DisposeOf(index);
			this[index] = GetNewListObject(image);
		}

		/// <summary>
		/// Overrides the RemoveAt method of ArrayList to ensure that the
		/// temporary files are deleted when the image is removed from the collection.
		/// </summary>
		/// <param name="index">The index to delete the object at.</param>
		public override void RemoveAt(int index)
		{
			DisposeOf(index);
			base.RemoveAt (index);
		}

		/// <summary>
		/// Moves an image record within the collection.
		/// </summary>
		/// <param name="indexToMove">The index of the item to move.</param>
		/// <param name="indexToMoveBefore">The index to insert before. This
		/// index refers to the state after the record has been taken out.</param>
		public void Move(int indexToMove, int indexToMoveBefore)
		{
			// Only the position changes: base methods are used so the file is not deleted as
			// RemoveAt would.
			object objMove = this[indexToMove];
			if (objMove != null){
				base.RemoveAt(indexToMove);
				base.Insert(indexToMoveBefore, objMove);
			}
		}

		/// <summary>
		/// Returns all the image file references contained by reference as an array 
		/// of string filenames or URLs.
		/// </summary>
		/// <returns></returns>
		public object[] GetArray()
		{
			string[] objectStringArray = new string[this.Count];
			// Throws if any entry is not a string.
			CopyTo(0, objectStringArray, 0, this.Count);
			return objectStringArray;
		}

		#endregion
		
		#region Private methods
		/// <summary>
		/// Deletes all the temporary image files associated with this collection
		/// from the disk.
		/// </summary>
		private void ClearFiles()
		{
			// A short counter overflows if the list holds more than 32767 entries.
			for (short i = 0; i < this.Count; i++)
			{
				DisposeOf(i);
			}
		}

		/// <summary>
		/// Disposes of the temporary file associated with the given image.
		/// </summary>
		/// <param name="index">The index of the image to dispose of.</param>
		private void DisposeOf(int index)
		{
			string strFilepath = (string)this[index];
			if (strFilepath != null && ownedTempFilePaths.Contains(strFilepath))
			{
				// Path was created by this collection, which means temp file exists
				GlobalHelper.DeleteFile(strFilepath);
				ownedTempFilePaths.Remove(strFilepath);
			}
		}
		#endregion

	}
}
