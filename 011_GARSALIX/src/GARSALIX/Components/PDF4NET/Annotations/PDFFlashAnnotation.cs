/*
 * Wraps a RichMedia annotation that embeds a Flash file and an optional poster image. The
 * annotation dictionary links to a content object, which holds the embedded asset and its instance
 * configuration. It also links to a settings object, which holds the activation and deactivation
 * conditions; setters create either object on demand. The poster is stored under /MK /I and also
 * used as the appearance. isStandardAppearance decides whether UpdateAppearance redraws the poster
 * into the annotation rectangle or only refreshes the matrix of an existing custom appearance, and
 * moving the annotation calls UpdateAppearance.
 */
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Annotations.RichMedia;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using System;
using System.IO;

namespace GARSALIX.Components.PDF4NET.Annotations
{
    public class PDFFlashAnnotation : PDFAnnotation
    {
        /// <summary>
        /// Activation and deactivation settings; null for a loaded annotation that has neither
        /// /RichMediaSettings nor /Params.
        /// </summary>
        Pdf4Net.RichMedia.RichMediaSettings configuration;
        /// <summary>
        /// Content holding the embedded file and its instance; null when a loaded annotation has
        /// neither /RichMediaContent nor /Params.
        /// </summary>
        Pdf4Net.RichMedia.RichMediaContent assets;
        /// <summary>
        /// Form drawn as the preview, mirrored in /MK /I.
        /// </summary>
        PDFFormXObject poster;

        #region Constructors

        public PDFFlashAnnotation()
            : base()
        {
            RawAnnotation.SetName("/Subtype", "/RichMedia");
            annotationType = PDFAnnotationType.Flash;

            assets = new Pdf4Net.RichMedia.RichMediaContent();
            RawAnnotation["/RichMediaContent"] = assets.RichMediaContentObject;

            configuration = new Pdf4Net.RichMedia.RichMediaSettings();
            RawAnnotation["/RichMediaSettings"] = configuration.RichMediaSettingsObject;
        }

        public PDFFlashAnnotation(String flashFile, PDFFormXObject poster)
            : this()
        {
            FlashFile = flashFile;
            Poster = poster;
        }

        internal PDFFlashAnnotation(Cos.PDFCosObject rawAnnotation)
            : base(rawAnnotation)
        {
            PDFCosObject richMediaSettings = RawAnnotation["/RichMediaSettings"] as PDFCosObject;
            if (richMediaSettings == null)
            {
                // When /RichMediaSettings is absent, a /Params dictionary is wrapped instead. The
                // content lookup below falls back to the same /Params, so both objects may then
                // read one dictionary.
                PDFDictionary settings = RawAnnotation["/Params"] as PDFDictionary;
                if (settings != null)
                    richMediaSettings = new PDFCosObject(settings);
            }

            if (richMediaSettings != null)
                configuration = new Pdf4Net.RichMedia.RichMediaSettings(richMediaSettings);


            PDFCosObject richMediaContent = RawAnnotation["/RichMediaContent"] as PDFCosObject;
            if (richMediaContent == null)
            {
                PDFDictionary content = RawAnnotation["/Params"] as PDFDictionary;
                if (content != null)
                    richMediaContent = new PDFCosObject(content);
            }

            if (richMediaContent != null)
                assets = new Pdf4Net.RichMedia.RichMediaContent(richMediaContent);

            PDFDictionary mkDictionary = rawAnnotation.Dictionary.GetValue("/MK", (PDFDictionary)null);
            if (mkDictionary != null)
            {
                PDFCosObject iCosObject = mkDictionary.GetValue("/I", (PDFCosObject)null);
                if (iCosObject != null)
                {
                    poster = new PDFFormXObject(iCosObject);
                }
            }

            // appearance is the inherited field. When it is set, the loaded appearance is treated
            // as custom, so UpdateAppearance only updates its matrix instead of redrawing the
            // poster.
            if (appearance != null)
                isStandardAppearance = false;
        }

        #endregion

        public String FlashFile
        {
            get
            {
                String file = "";
                // An empty string is returned unless the full chain down to the embedded file
                // exists.
                if (assets != null
                    && assets.Assets != null
                    && assets.Assets.FileAsset != null
                    && assets.Assets.FileAsset.EmbeddedFile != null)
                {
                    file = assets.Assets.FileAsset.FileName;
                }
                return file;
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                    throw new ArgumentNullException("FlashFile", "FlashFile cannot be null or empty.");

                // The file is read only when nothing is embedded yet, so assigning a second path
                // while data is present does nothing. FlashData must be set first, because its
                // setter builds the asset and file specification that the name assignments below
                // write to.
                if (FlashData == null)
                {
                    FileStream file = new FileStream(value, FileMode.Open, FileAccess.Read, FileShare.Read);
                    byte[] data = new byte[file.Length];
                    file.Read(data, 0, data.Length);
                    file.Close();
                    FlashData = data;

                    // Only the file name part is kept, so C:\media\intro.swf becomes intro.swf for
                    // both the file specification and the asset name.
                    assets.Assets.FileAsset.FileName = Path.GetFileName(value);
                    assets.Assets.AssetName = Path.GetFileName(value);
                }
            }
        }

        public byte[] FlashData
        {
            get
            {
                byte[] data = null;

                if (assets != null
                    && assets.Assets != null
                    && assets.Assets.FileAsset != null
                    && assets.Assets.FileAsset.EmbeddedFile != null)
                {
                    data = assets.Assets.FileAsset.EmbeddedFile.FileData;
                }

                return data;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("FlashData", "FlashData data cannot be null.");

                // Each missing link is created before the assignments at the end: content, assets,
                // file specification and embedded file on one path, configuration and instance on
                // the other.
                if (assets == null)
                {
                    assets = new Pdf4Net.RichMedia.RichMediaContent();
                    RawAnnotation["/RichMediaContent"] = assets.RichMediaContentObject;
                }

                if (assets.Assets == null)
                    assets.Assets = new Pdf4Net.RichMedia.RichMediaAssets();
                if (assets.Assets.FileAsset == null)
                    assets.Assets.FileAsset = new PDFFileSpecification();
                if (assets.Assets.FileAsset.EmbeddedFile == null)
                    assets.Assets.FileAsset.EmbeddedFile = new PDFEmbeddedFile();
                if (assets.Configuration == null)
                    assets.Configuration = new Pdf4Net.RichMedia.RichMediaConfiguration();
                if (assets.Configuration.Instance == null)
                    assets.Configuration.Instance = new Pdf4Net.RichMedia.RichMediaInstance();

                assets.Assets.FileAsset.EmbeddedFile.FileData = value;
                // The configuration instance is pointed at the same file specification that holds
                // the data.
                assets.Configuration.Instance.Asset = assets.Assets.FileAsset;
            }
        }

        public PDFRichMediaActivationCondition ActivationCondition
        {
            get
            {
                // Without a settings object the getter reports ExplicitActivation. The setter
                // creates and links settings the first time a different value is assigned.
                PDFRichMediaActivationCondition condition = PDFRichMediaActivationCondition.ExplicitActivation;
                if (configuration != null)
                    condition = configuration.ActivationCondition;

                return condition;
            }
            set
            {
                if (ActivationCondition != value)
                {
                    if (configuration == null)
                    {
                        configuration = new Pdf4Net.RichMedia.RichMediaSettings();
                        RawAnnotation["/RichMediaSettings"] = configuration.RichMediaSettingsObject;
                    }

                    configuration.ActivationCondition = value;
                }
            }
        }

        public PDFRichMediaDeactivationCondition DeactivationCondition
        {
            get
            {
                // Follows the same lazy pattern as ActivationCondition, with ExplicitDeactivation
                // as the default.
                PDFRichMediaDeactivationCondition condition = PDFRichMediaDeactivationCondition.ExplicitDeactivation;
                if (configuration != null)
                    condition = configuration.DeactivationCondition;

                return condition;
            }
            set
            {
                if (DeactivationCondition != value)
                {
                    if (configuration == null)
                    {
                        configuration = new Pdf4Net.RichMedia.RichMediaSettings();
                        RawAnnotation["/RichMediaSettings"] = configuration.RichMediaSettingsObject;
                    }

                    configuration.DeactivationCondition = value;
                }
            }
        }

        public PDFFormXObject Poster
        {
            get
            {
                return poster;
            }
            set
            {
                if (poster != value)
                {
                    poster = value;
                    // A poster becomes both the /MK /I icon and the annotation appearance, which
                    // is built from the poster's own graphics container.
                    if (poster != null)
                    {
                        PDFDictionary mkDictionary = RawAnnotation.GetValue("/MK", (PDFDictionary)null);
                        if (mkDictionary == null)
                        {
                            mkDictionary = new PDFDictionary();
                            RawAnnotation.SetDictionary("/MK", mkDictionary);
                        }

                        mkDictionary.SetValue("/I", poster.GraphicsContainerObject);

                        Appearance = new PDFAnnotationAppearance(poster.RawGraphicsContainer as PDFCosObject);
                    }
                    else
                    {
                        PDFDictionary mkDictionary = RawAnnotation.GetValue("/MK", (PDFDictionary)null);
                        if (mkDictionary != null)
                        {
                            mkDictionary.RemoveObject("/I");
                            // /MK is dropped once removing /I leaves it empty.
                            if (mkDictionary.Count == 0)
                                RawAnnotation.RemoveObject("/MK");
                        }
                        Appearance = null;
                    }
                    // A poster is a custom appearance; clearing it goes back to the standard
                    // appearance, which without a poster is none.
                    isStandardAppearance = poster == null;
                }
            }
        }

        internal override void UpdateAppearance()
        {
            // In standard mode the poster is redrawn stretched to the annotation size, preferring
            // PDFRectangle over DisplayRectangle; with neither, the appearance keeps the size its
            // constructor gives. Without a poster there is no appearance.
            if (isStandardAppearance)
            {
                if (poster != null)
                {
                    // This local shadows the inherited appearance field, which the else branch
                    // uses.
                    PDFAnnotationAppearance appearance = new PDFAnnotationAppearance();

                    if (PDFRectangle != null)
                    {
                        appearance.Width = PDFRectangle.Width;
                        appearance.Height = PDFRectangle.Height;
                    }
                    else if (DisplayRectangle != null)
                    {
                        appearance.Width = DisplayRectangle.Width;
                        appearance.Height = DisplayRectangle.Height;
                    }

                    appearance.Canvas.DrawFormXObject(poster, 0, 0, appearance.Width, appearance.Height);

                    Appearance = appearance;
                }
                else
                    Appearance = null;
            }
            else
            {
                // A custom appearance is not redrawn; only its /Matrix entry is replaced with the
                // result of GetMatrixArray.
                PDFArray box = GetMatrixArray();

                appearance.GraphicsContainerObject.Dictionary["/Matrix"] = box;
            }
        }

        internal override void OnMove(double deltaX, double deltaY)
        {
            // Moving goes through UpdateAppearance, so a standard poster is redrawn and a custom
            // appearance gets a new matrix.
            UpdateAppearance();
        }
    }
}
