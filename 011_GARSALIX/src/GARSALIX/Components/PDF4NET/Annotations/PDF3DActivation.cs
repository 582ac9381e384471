using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Annotations
{
    /// <summary>
    /// Represents a 3D activation dictionary.
    /// </summary>
    public class PDF3DActivation : PDF3DEntity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PDF3DActivation"/> class.
        /// </summary>
        public PDF3DActivation()
            : base()
        {
            // Writes every key explicitly so a new dictionary always carries /A, /AIS, /D, /DIS,
            // /TB and /NP, even where a value matches the getter's fallback.
            ActivationMode = PDF3DActivationMode.ExplicitActivation;
            ActivationState = PDF3DActivationState.Live;
            DeactivationMode = PDF3DDeactivationMode.PageInvisible;
            DeactivationState = PDF3DDeactivationState.Uninstantiated;
            ShowToolbar = true;
            // ShowUI maps to /NP, whose getter falls back to true, so a freshly built activation
            // reads false only because this line writes it.
            ShowUI = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDF3DActivation"/> class.
        /// </summary>
        internal PDF3DActivation(PDFCosObject entityObject)
            : base(entityObject)
        { }

        /// <summary>
        /// Gets or sets the activation mode.
        /// </summary>
        public PDF3DActivationMode ActivationMode
        {
            get
            {
                // Missing or unrecognised /A values read back as ExplicitActivation, matching the
                // "/XA" the setter writes for any other enum value.
                var mode = PDF3DActivationMode.ExplicitActivation;

                var activationMode = EntityObject.Dictionary.GetValue("/A", "");
                switch (activationMode)
                {
                    case "/PO":
                        mode = PDF3DActivationMode.PageOpen;
                        break;
                    case "/PV":
                        mode = PDF3DActivationMode.PageVisible;
                        break;
                    case "/XA":
                        mode = PDF3DActivationMode.ExplicitActivation;
                        break;
                }

                return mode;
            }

            set
            {
                // Any mode other than PageOpen or PageVisible is stored as "/XA", so the getter
                // round-trips every value it can return.
                var mode = "/XA";
                switch (value)
                {
                    case PDF3DActivationMode.PageOpen:
                        mode = "/PO";
                        break;
                    case PDF3DActivationMode.PageVisible:
                        mode = "/PV";
                        break;
                }

                EntityObject.Dictionary.SetName("/A", mode);
            }
        }

        /// <summary>
        /// Gets or sets the activation state.
        /// If set to Instantiated (/I), the 3D artwork should be instantiated when the activation
        /// conditions are met, but activation of the 3D rendering itself should be deferred until the
        /// user clicks the annotation’s activation region.
        /// </summary>
        public PDF3DActivationState ActivationState
        {
            get
            {
                // A missing /AIS counts as "/L", and any value other than "/L" reads as
                // Instantiated, so unknown names never fall back to Live.
                var activationState = EntityObject.Dictionary.GetValue("/AIS", "/L");
                var state = activationState == "/L" ? PDF3DActivationState.Live : PDF3DActivationState.Instantiated;
                return state;
            }

            set
            {
                var activationState = value == PDF3DActivationState.Live ? "/L" : "/I";
                EntityObject.Dictionary.SetName("/AIS", activationState);
            }
        }

        /// <summary>
        /// Gets or sets the deactivation mode.
        /// </summary>
        public PDF3DDeactivationMode DeactivationMode
        {
            get
            {
                // A missing or unknown /D reads as ExplicitDeactivation, which is also what "/XD"
                // from the setter maps to, because neither hits a case below.
                var mode = PDF3DDeactivationMode.ExplicitDeactivation;

                var deactivationMode = EntityObject.Dictionary.GetValue("/D", "");
                switch (deactivationMode)
                {
                    case "/PC":
                        mode = PDF3DDeactivationMode.PageClose;
                        break;
                    case "/PI":
                        mode = PDF3DDeactivationMode.PageInvisible;
                        break;
                }

                return mode;
            }

            set
            {
                // Values other than PageClose and PageInvisible are written as "/XD", keeping the
                // stored name within the three the getter recognises.
                var mode = "/XD";
                switch (value)
                {
                    case PDF3DDeactivationMode.PageClose:
                        mode = "/PC";
                        break;
                    case PDF3DDeactivationMode.PageInvisible:
                        mode = "/PI";
                        break;
                }

                EntityObject.Dictionary.SetName("/D", mode);
            }
        }

        /// <summary>
        /// Gets or sets the deactivation state.
        /// </summary>
        public PDF3DDeactivationState DeactivationState
        {
            get
            {
                // A missing /DIS, or the "/U" written by the setter, falls through to
                // Uninstantiated.
                var state = PDF3DDeactivationState.Uninstantiated;

                var deactivationState = EntityObject.Dictionary.GetValue("/DIS", "");
                switch (deactivationState)
                {
                    case "/L":
                        state = PDF3DDeactivationState.Live;
                        break;
                    case "/I":
                        state = PDF3DDeactivationState.Instantiated;
                        break;
                }

                return state;
            }

            set
            {
                var viewNode = "/U";
                switch (value)
                {
                    case PDF3DDeactivationState.Live:
                        viewNode = "/L";
                        break;
                    case PDF3DDeactivationState.Instantiated:
                        viewNode = "/I";
                        break;
                }

                EntityObject.Dictionary.SetName("/DIS", viewNode);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the toolbar.
        /// </summary>
        public bool ShowToolbar
        {
            // A missing /TB reads as true, so the toolbar shows unless the key is explicitly
            // false.
            get { return EntityObject.Dictionary.GetValue("/TB", true); }

            set { EntityObject.Dictionary.SetBoolean("/TB", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the user interface.
        /// </summary>
        public bool ShowUI
        {
            // A missing /NP reads as true, although the public constructor writes false.
            get { return EntityObject.Dictionary.GetValue("/NP", true); }
            set { EntityObject.Dictionary.SetBoolean("/NP", value); }
        }
    }
}
