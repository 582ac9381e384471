using System;
using System.Text;
using System.IO;
using GARSALIX.Components.PDF4NET.Actions;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;

namespace GARSALIX.Components.PDF4NET.Annotations
{
	/// <summary>
	/// This class represents a PDF Movie annotation.
	/// </summary>
	/// <remarks>
	/// <para>The movie annotation represents a movie that plays within a rectangular area on the page.</para>
	/// </remarks>
	public class PDFMovieAnnotation : PDFAnnotation
	{
		RenditionActions.PDFRenditionAction movieActivationRendition =null;
		PDFFormXObject poster = null;
		
		/// <summary>
		/// Constructor PDFMovieAnnotation
		/// </summary>
		public PDFMovieAnnotation() : base()
		{
			// Creates the Movie Annotation .
			RawAnnotation.SetName(PDFCosName.Subtype, "/Screen");
			this.annotationType = PDFAnnotationType.Movie;
		
			// The whole rendition chain is built up front so the property accessors below can walk
			// it without null checks.
			this.movieActivationRendition = new RenditionActions.PDFRenditionAction();
			this.movieActivationRendition.Annotation = this;
			this.movieActivationRendition.Rendition = new global::Renditions.Rendition();
			this.movieActivationRendition.Rendition.MediaClip = new global::Multimedia.MediaClip();
			this.movieActivationRendition.Rendition.MediaClip.FileSpecification = new PDFFileSpecification();
			this.movieActivationRendition.Rendition.MediaClip.FileSpecification.EmbeddedFile = new PDFEmbeddedFile();
			// /A holds the rendition's dictionary, so later changes to the rendition appear in the
			// saved action.
			this.RawAnnotation[PDFCosName.A] = new PDFCosObject(this.movieActivationRendition.Dictionary);
			
		}

		/// <summary>
		/// Constructor PDFMovieAnnotation
		/// </summary>
		/// <param name="movieFile">
		/// The movie file.
		/// </param>
		/// <param name="movieType">
		/// The type of movie file stored in MovieFile.
		/// </param>
		/// <param name="poster">
		/// Poster image for the movie.
		/// </param>
		public PDFMovieAnnotation(string movieFile, PDFMovieType movieType, PDFFormXObject poster) : this()
		{
			this.MovieFile = movieFile;
			this.MovieType = movieType;
			this.Poster = poster;
		}


		internal PDFMovieAnnotation(PDFCosObject rawAnnotation) : base(rawAnnotation)
		{
			// When a loaded annotation has no /A, movieActivationRendition stays null and the
			// movie accessors fall back to empty values or do nothing.
			PDFDictionary actionDict = (PDFDictionary)rawAnnotation.Dictionary.GetObject(PDFCosName.A);
			if (actionDict != null)
			{
				this.movieActivationRendition = new RenditionActions.PDFRenditionAction(actionDict);
				this.movieActivationRendition.Annotation = this;
			}
			
			PDFDictionary mkDict = (PDFDictionary)rawAnnotation.Dictionary.GetObject(PDFCosName.MK);
			if (mkDict != null)
			{
				PDFCosObject appCos = (PDFCosObject)mkDict.GetObject(PDFCosName.I);
				
				if (appCos != null)
				{
					this.poster = new PDFFormXObject(appCos);
				}
			}
			
			// A loaded annotation that already has an appearance keeps it instead of regenerating
			// one from the poster.
			if (this.appearance != null)
			{
				//Non Standard Appearance : AP + MK
				this.isStandardAppearance = false;
			}
			
		}

		#region Properties

		/// <summary>
		/// Gets or sets the annotation's movie title.
		/// </summary>
		public string Title
		{
			get
			{
				return RawAnnotation.GetString(PDFCosName.T, "");
			}
			set
			{
				if (value != null)
				{
					RawAnnotation.SetString(PDFCosName.T, value);
				}
				else
				{
					RawAnnotation.RemoveObject(PDFCosName.T);
				}
			}
		}

		/// <summary>
		/// Specify the movie file.
		/// </summary>
		public string MovieFile
		{
			// Returns an empty string when no rendition exists.
			get
			{
				string str = "";
				if (this.movieActivationRendition != null)
				{
					str = this.movieActivationRendition.Rendition.MediaClip.FileSpecification.FileName;
				}
				return str;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentNullException("MovieFile", "MovieFile cannot be null or empty.");
				}

				// The whole file is read into memory and embedded; a missing file throws before
				// anything is changed.
				FileStream sw = new FileStream(value, FileMode.Open, FileAccess.Read, FileShare.Read);
				byte[] movieData = new byte[sw.Length];
				sw.Read(movieData, 0, movieData.Length);
				sw.Close();
				this.MovieData = movieData;
				
				if (this.movieActivationRendition != null)
				{
					// Only the file name without its directory is stored in the file specification
					// and rendition names.
					string movName = Path.GetFileName(value);
					this.movieActivationRendition.Rendition.MediaClip.FileSpecification.FileName = movName;
					this.movieActivationRendition.Rendition.Name = movName;
					this.movieActivationRendition.Rendition.MediaClip.Name = movName;
				}
			}
		}

		/// <summary>
		/// Specify the movie data.
		/// </summary>
		public byte[] MovieData
		{
			get
			{
				byte[] data = null;
				if (this.movieActivationRendition != null)
				{
					data = this.movieActivationRendition.Rendition.MediaClip.FileSpecification.EmbeddedFile.FileData;
				}
				return data;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("MovieData", "Movie data cannot be null.");
				}
				if (this.movieActivationRendition != null)
				{
					this.movieActivationRendition.Rendition.MediaClip.FileSpecification.EmbeddedFile.FileData = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the movie type of the movie stored in MovieData or the movie file specified with MovieFile.
		/// </summary>
		public PDFMovieType MovieType
		{
			get
			{
				// Unknown or missing MIME types read back as Video_Mpeg.
				PDFMovieType movieType = PDFMovieType.Video_Mpeg;
				if (this.movieActivationRendition != null)
				{
					string str = this.movieActivationRendition.Rendition.MediaClip.FileSpecification.EmbeddedFile.MimeType;
					movieType = this.GetEnumFromString(str);
				}
				return movieType;
			}
			set
			{
				if (this.movieActivationRendition != null)
				{
					string str = this.GetStringFromEnum(value, false);
					this.movieActivationRendition.Rendition.MediaClip.MediaType = str;
					this.movieActivationRendition.Rendition.MediaClip.FileSpecification.EmbeddedFile.MimeType = str;
				}
			}
		}

		/// <summary>
		/// Gets or sets the poster image for the movie. The poster shall be a Form XObject.
		/// </summary>
		/// <remarks>
		/// The DrawFormXObject operator allows an additional graphics state operator /BBox.
		/// This operator rectangle matches in both size and position the rectangle of the
		/// movie annotation. It can be used to scale and / or translate the poster XObject
		/// to the Dimensions specified by this rectangle.
		/// </remarks>
		public PDFFormXObject Poster
		{
			get
			{
				return this.poster;
			}
			set
			{
				if (!object.ReferenceEquals(this.poster, value))
				{
					this.poster = value;
					if (this.poster != null)
					{
						//Non Standard Appearance : AP + MK
						PDFDictionary mkDict = this.RawAnnotation.GetDictionary(PDFCosName.MK, null);
						if (mkDict == null)
						{
							mkDict = new PDFDictionary();
							this.RawAnnotation.SetValue(PDFCosName.MK, mkDict);
						}
						
						// The poster also goes into /MK /I, where the loading constructor looks
						// for it.
						mkDict.SetValue(PDFCosName.I, this.poster.GraphicsContainerObject);
					}
					else
					{
						PDFDictionary mkDict = this.RawAnnotation.GetDictionary(PDFCosName.MK, null);
						if (mkDict != null)
						{
							mkDict.RemoveObject(PDFCosName.I); //Remove
							// An /MK left empty after removing the poster is dropped altogether.
							if (mkDict.Count == 0)
							{
								this.RawAnnotation.RemoveObject(PDFCosName.MK); //Remove
							}

						}


					}
					// Setting a poster, even to null, switches back to a generated appearance.
					this.isStandardAppearance = true;
					this.OnAnnotationModified();
				}
			}
		}

		/// <summary>
		/// Specify whether to show movie controls while playing.
		/// </summary>
		public bool ShowPlayerControls
		{
			get
			{
				bool value = false;
				if (this.movieActivationRendition != null)
				{
					value = this.movieActivationRendition.Rendition.ShowPlayerControls;
				}
				return value;
			}
			set
			{
				if (this.movieActivationRendition != null)
				{
					this.movieActivationRendition.Rendition.ShowPlayerControls = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets duration in seconds of the movie.
		/// </summary>
		public double Duration
		{
			get
			{
				// -1 signals that no rendition is present.
				double value = -1;
				if (this.movieActivationRendition != null)
				{
					value = this.movieActivationRendition.Rendition.Duration;
				}
				return value;
			}
			set
			{
				if (this.movieActivationRendition != null)
				{
					this.movieActivationRendition.Rendition.Duration = value;
				}
			}
		}

		#endregion //Properties

		/// <summary>
		/// Maps enum names to MIME types, e.g. Video_Mpeg gives "video/mpeg" and an underscore
		/// after that gives "-"; isURI also escapes "/" as "#2F".
		/// </summary>
		private string GetStringFromEnum(PDFMovieType movieType, bool isURI)
		{
			StringBuilder str = new StringBuilder(movieType.ToString().ToLower());
			str.Replace("video_", "video/");
			str.Replace("_", "-");
			if (isURI)
			{
				str.Replace("/", "#2F");
			}
			return str.ToString();
		}
		/// <summary>
		/// Tries every enum value in turn; the first whose MIME string matches wins.
		/// </summary>
		private PDFMovieType GetEnumFromString(string movieType)
		{
			PDFMovieType[] values = ((PDFMovieType[]) Enum.GetValues(typeof(PDFMovieType)));
			for (int i = 0; i < values.Length; i++)
			{
				if (movieType == this.GetStringFromEnum(values[i], false))
				{
					return values[i];
				}
			}
			return PDFMovieType.Video_Mpeg;
		}

		internal override void OnAnnotationModified()
		{
			// A generated appearance is the poster stretched over the annotation's rectangle;
			// without a poster there is no appearance.
			if (isStandardAppearance)
			{
				if (this.poster != null)
				{
					PDFAnnotationAppearance app = new PDFAnnotationAppearance();
					// PDFRectangle is preferred; DisplayRectangle is used only when it is null.
					if (this.PDFRectangle != null)
					{
						app.Width = this.PDFRectangle.Width;
						app.Height = this.PDFRectangle.Height;
					}
					else if (this.DisplayRectangle != null)
					{
						app.Width = this.DisplayRectangle.Width;
						app.Height = this.DisplayRectangle.Height;
					}
					app.Canvas.DrawFormXObject(this.poster, 0, 0, app.Width, app.Height);
					this.Appearance = app;
				}
				else
				{
					this.Appearance = null;
				}
			}
			else
			{
				// For an existing appearance only the form matrix is refreshed.
				PDFArray matix = this.GetMatrixArray();
				this.appearance.GraphicsContainerObject.Dictionary[PDFCosName.Matrix] = matix;
			}
		}

		/// <summary>
		/// A resize rebuilds or re-matrixes the appearance through OnAnnotationModified.
		/// </summary>
		internal override void RectangleModified(double width, double height)
		{
			this.OnAnnotationModified();
		}
	}
}
