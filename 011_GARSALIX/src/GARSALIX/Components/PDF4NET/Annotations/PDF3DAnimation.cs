using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Annotations
{
    /// <summary>
    /// Representation of a 3D annotation animation, for example a dictionary.
    /// </summary>
    public class PDF3DAnimation : PDF3DEntity
    {
        /// <summary>
        /// Intializes a new instance of the <see cref="PDF3DAnimation"/> class.
        /// </summary>
        public PDF3DAnimation()
        {
            // Only the public constructor writes /Type; an instance wrapping an existing object
            // keeps whatever that dictionary holds.
            EntityObject.Dictionary.SetName("/Type", "/3DAnimationStyle");
            Type = PDF3DAnimationType.None;
            TimeMultiplier = 1.0d;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDF3DAnimation"/> class.
        /// </summary>
        /// <param name="type">The animation type.</param>
        public PDF3DAnimation(PDF3DAnimationType type) : this()
        {
            Type = type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDF3DAnimation"/> class.
        /// </summary>
        internal PDF3DAnimation(PDFCosObject entityObject)
            : base(entityObject)
        { }

        /// <summary>
        /// Gets or sets the animation type.
        /// </summary>
        public PDF3DAnimationType Type
        {
            get
            {
                var type = EntityObject.Dictionary.GetValue("/Subtype", "/None");
                // Strips the leading "/" and parses case-insensitively, so "/JavaScript" or
                // "/javascript" map to the matching enum member. A name that matches no member
                // makes Enum.Parse throw.
                return (PDF3DAnimationType)System.Enum.Parse(typeof(PDF3DAnimationType), type.Substring(1), true);
            }
            set
            {
                // The enum member name becomes the PDF name, for example None is stored as
                // "/None", so member names must stay valid /Subtype names.
                EntityObject.Dictionary.SetName("/Subtype", "/" + value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the play count for an animation.
        /// </summary>
        public int PlayCount
        {
            get
            {
                // A missing /PC reads as 0; the setter stores any int unchanged, negative values
                // included.
                return EntityObject.Dictionary.GetValue("/PC", 0);
            }
            set
            {
                EntityObject.Dictionary.SetInt("/PC", value);
            }
        }

        /// <summary>
        /// Gets or sets the time multiplier for an animation.
        /// </summary>
        public double TimeMultiplier
        {
            get
            {
                return EntityObject.Dictionary.GetValue("/TM", 1.0d);
            }
            set
            {
                // Zero or negative multipliers are replaced with 1.0 rather than rejected, so
                // setting -2.0 stores 1.0 and reads back as 1.0.
                if (value <= 0.0d)
                {
                    value = 1.0;
                }
                EntityObject.Dictionary.SetDouble("/TM", value);
            }
        }
    }
}
