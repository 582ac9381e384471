using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Functions;

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
	/// <summary>
	/// Represents a nonspecified, predefined colorants.
	/// </summary>
	public partial class PDFPantoneColor : GARSALIX.Components.PDF4NET.Graphics.PDFSeparationColor
	{
		#region Class Properties for common tints

		/// <summary>
		/// Gets the PANTONE686 separation colorant (Colorant = "PANTONE 686 C").
		/// </summary>
		public static PDFPantoneColor PANTONE686
		{
			// Every read builds a new colour, function and colour space, so two reads never return
			// the same object. Reference comparisons between two reads are always false, and
			// changing one result does not affect later reads.
			get
			{
				// A fresh function per call keeps the C1 array below owned by this one colour.
				// Editing it on a returned object cannot leak into other colours.
				PDFType2Function oFunction = new PDFType2Function(true);
				// These are the four process-ink values at full tint, one per entry. A Type 2
				// function gives C0 + t^N × (C1 − C0) for tint t in 0..1, so at t = 1 the output
				// is exactly these numbers: 0, 0.3, 0, 0.05. Every entry must stay within 0..1,
				// and the array must keep four entries to match the four-component alternate
				// space.
				oFunction.C1 = new double[]{0f,0.3f,0f,0.05f};
				// The Colorant string is the separation name written into the PDF, and it must
				// match the ink name character for character. The property name drops the spaces,
				// so it cannot be reused here.
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 686 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE687 separation colorant (Colorant = "PANTONE 687 C").
		/// </summary>
		public static PDFPantoneColor PANTONE687
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				// The bare 0 is an int literal. It widens to 0.0 like the float literals do, so
				// the mix has no effect on the stored values.
				oFunction.C1 = new double[]{0.02f,0.44f,0,0.12f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 687 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE688 separation colorant (Colorant = "PANTONE 688 C").
		/// </summary>
		public static PDFPantoneColor PANTONE688
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				// Float literals are widened to double, so 0.57f is stored as the nearest float
				// value and not the exact decimal. Values in the written PDF may therefore carry
				// extra trailing digits.
				oFunction.C1 = new double[]{0.05f,0.57f,0f,0.19f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 688 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE689 separation colorant (Colorant = "PANTONE 689 C").
		/// </summary>
		public static PDFPantoneColor PANTONE689
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0.07f,0.77f,0f,0.34f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 689 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE690 separation colorant (Colorant = "PANTONE 690 C").
		/// </summary>
		public static PDFPantoneColor PANTONE690
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				// A second entry of 0.97 with a first and third of 0 leaves this colour driven
				// almost entirely by the second and fourth components.
				oFunction.C1 = new double[]{0f,0.97f,0f,0.59f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 690 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE691 separation colorant (Colorant = "PANTONE 691 C").
		/// </summary>
		public static PDFPantoneColor PANTONE691
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				// The third entry becomes non-zero from this colour on, where the earlier group
				// used only the second and fourth.
				oFunction.C1 = new double[]{0f,0.15f,0.08f,0.01f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 691 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE692 separation colorant (Colorant = "PANTONE 692 C").
		/// </summary>
		public static PDFPantoneColor PANTONE692
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.23f,0.1f,0.02f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 692 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE693 separation colorant (Colorant = "PANTONE 693 C").
		/// </summary>
		public static PDFPantoneColor PANTONE693
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.3f,0.12f,0.06f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 693 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE694 separation colorant (Colorant = "PANTONE 694 C").
		/// </summary>
		public static PDFPantoneColor PANTONE694
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.36f,0.21f,0.1f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 694 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE695 separation colorant (Colorant = "PANTONE 695 C").
		/// </summary>
		public static PDFPantoneColor PANTONE695
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.5f,0.28f,0.2f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 695 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE696 separation colorant (Colorant = "PANTONE 696 C").
		/// </summary>
		public static PDFPantoneColor PANTONE696
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.6f,0.36f,0.32f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 696 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE697 separation colorant (Colorant = "PANTONE 697 C").
		/// </summary>
		public static PDFPantoneColor PANTONE697
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.68f,0.47f,0.42f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 697 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE698 separation colorant (Colorant = "PANTONE 698 C").
		/// </summary>
		public static PDFPantoneColor PANTONE698
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				// A zero in the fourth entry means a full tint of this colour adds nothing to that
				// component.
				oFunction.C1 = new double[]{0f,0.16f,0.08f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 698 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE699 separation colorant (Colorant = "PANTONE 699 C").
		/// </summary>
		public static PDFPantoneColor PANTONE699
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.24f,0.1f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 699 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE700 separation colorant (Colorant = "PANTONE 700 C").
		/// </summary>
		public static PDFPantoneColor PANTONE700
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.36f,0.14f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 700 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE701 separation colorant (Colorant = "PANTONE 701 C").
		/// </summary>
		public static PDFPantoneColor PANTONE701
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.45f,0.2f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 701 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE702 separation colorant (Colorant = "PANTONE 702 C").
		/// </summary>
		public static PDFPantoneColor PANTONE702
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.69f,0.34f,0.05f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 702 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE703 separation colorant (Colorant = "PANTONE 703 C").
		/// </summary>
		public static PDFPantoneColor PANTONE703
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.83f,0.54f,0.16f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 703 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE704 separation colorant (Colorant = "PANTONE 704 C").
		/// </summary>
		public static PDFPantoneColor PANTONE704
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.9f,0.72f,0.29f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 704 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE705 separation colorant (Colorant = "PANTONE 705 C").
		/// </summary>
		public static PDFPantoneColor PANTONE705
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.09f,0.06f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 705 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE706 separation colorant (Colorant = "PANTONE 706 C").
		/// </summary>
		public static PDFPantoneColor PANTONE706
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.17f,0.1f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 706 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE707 separation colorant (Colorant = "PANTONE 707 C").
		/// </summary>
		public static PDFPantoneColor PANTONE707
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.3f,0.14f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 707 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE708 separation colorant (Colorant = "PANTONE 708 C").
		/// </summary>
		public static PDFPantoneColor PANTONE708
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.46f,0.22f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 708 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE709 separation colorant (Colorant = "PANTONE 709 C").
		/// </summary>
		public static PDFPantoneColor PANTONE709
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.66f,0.38f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 709 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE710 separation colorant (Colorant = "PANTONE 710 C").
		/// </summary>
		public static PDFPantoneColor PANTONE710
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.79f,0.58f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 710 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE711 separation colorant (Colorant = "PANTONE 711 C").
		/// </summary>
		public static PDFPantoneColor PANTONE711
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				// The second entry is 1, the upper end of the allowed 0..1 range. Any larger value
				// would fall outside the range a Type 2 output is expected to have.
				oFunction.C1 = new double[]{0f,1f,0.8f,0.02f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 711 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE712 separation colorant (Colorant = "PANTONE 712 C").
		/// </summary>
		public static PDFPantoneColor PANTONE712
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.14f,0.31f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 712 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE713 separation colorant (Colorant = "PANTONE 713 C").
		/// </summary>
		public static PDFPantoneColor PANTONE713
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.19f,0.41f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 713 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE714 separation colorant (Colorant = "PANTONE 714 C").
		/// </summary>
		public static PDFPantoneColor PANTONE714
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.27f,0.55f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 714 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE715 separation colorant (Colorant = "PANTONE 715 C").
		/// </summary>
		public static PDFPantoneColor PANTONE715
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.36f,0.71f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 715 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE716 separation colorant (Colorant = "PANTONE 716 C").
		/// </summary>
		public static PDFPantoneColor PANTONE716
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.45f,0.91f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 716 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE717 separation colorant (Colorant = "PANTONE 717 C").
		/// </summary>
		public static PDFPantoneColor PANTONE717
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				// The third entry reaches 1 here, which is the range limit, as it also does in
				// several of the following colours.
				oFunction.C1 = new double[]{0f,0.53f,1f,0.02f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 717 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE718 separation colorant (Colorant = "PANTONE 718 C").
		/// </summary>
		public static PDFPantoneColor PANTONE718
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.56f,1f,0.08f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 718 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE719 separation colorant (Colorant = "PANTONE 719 C").
		/// </summary>
		public static PDFPantoneColor PANTONE719
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.1f,0.25f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 719 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE720 separation colorant (Colorant = "PANTONE 720 C").
		/// </summary>
		public static PDFPantoneColor PANTONE720
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.15f,0.36f,0.01f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 720 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE721 separation colorant (Colorant = "PANTONE 721 C").
		/// </summary>
		public static PDFPantoneColor PANTONE721
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.24f,0.52f,0.03f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 721 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE722 separation colorant (Colorant = "PANTONE 722 C").
		/// </summary>
		public static PDFPantoneColor PANTONE722
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.36f,0.76f,0.09f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 722 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE723 separation colorant (Colorant = "PANTONE 723 C").
		/// </summary>
		public static PDFPantoneColor PANTONE723
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.43f,0.97f,0.17f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 723 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE724 separation colorant (Colorant = "PANTONE 724 C").
		/// </summary>
		public static PDFPantoneColor PANTONE724
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.51f,1f,0.36f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 724 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE725 separation colorant (Colorant = "PANTONE 725 C").
		/// </summary>
		public static PDFPantoneColor PANTONE725
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				// At t = 0.5 with C0 all zero and N = 1, this colour would give 0, 0.265, 0.5,
				// 0.24. This shows how each entry scales linearly with the tint.
				oFunction.C1 = new double[]{0f,0.53f,1f,0.48f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 725 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE726 separation colorant (Colorant = "PANTONE 726 C").
		/// </summary>
		public static PDFPantoneColor PANTONE726
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.08f,0.23f,0.02f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 726 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE727 separation colorant (Colorant = "PANTONE 727 C").
		/// </summary>
		public static PDFPantoneColor PANTONE727
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.15f,0.34f,0.05f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 727 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE728 separation colorant (Colorant = "PANTONE 728 C").
		/// </summary>
		public static PDFPantoneColor PANTONE728
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.21f,0.48f,0.1f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 728 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE729 separation colorant (Colorant = "PANTONE 729 C").
		/// </summary>
		public static PDFPantoneColor PANTONE729
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.31f,0.62f,0.18f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 729 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE730 separation colorant (Colorant = "PANTONE 730 C").
		/// </summary>
		public static PDFPantoneColor PANTONE730
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.38f,0.78f,0.29f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 730 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE731 separation colorant (Colorant = "PANTONE 731 C").
		/// </summary>
		public static PDFPantoneColor PANTONE731
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.52f,1f,0.54f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 731 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE732 separation colorant (Colorant = "PANTONE 732 C").
		/// </summary>
		public static PDFPantoneColor PANTONE732
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.55f,1f,0.64f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 732 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE7401 separation colorant (Colorant = "PANTONE 7401 C").
		/// </summary>
		public static PDFPantoneColor PANTONE7401
		{
			get
			{
				// The four-digit catalogue numbers follow the three-digit ones. The same pattern
				// applies: each one gets a fresh function and a four-entry C1.
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.04f,0.18f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 7401 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE7402 separation colorant (Colorant = "PANTONE 7402 C").
		/// </summary>
		public static PDFPantoneColor PANTONE7402
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.06f,0.3f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 7402 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE7403 separation colorant (Colorant = "PANTONE 7403 C").
		/// </summary>
		public static PDFPantoneColor PANTONE7403
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.1f,0.5f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 7403 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE7404 separation colorant (Colorant = "PANTONE 7404 C").
		/// </summary>
		public static PDFPantoneColor PANTONE7404
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.09f,0.79f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 7404 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE7405 separation colorant (Colorant = "PANTONE 7405 C").
		/// </summary>
		public static PDFPantoneColor PANTONE7405
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.1f,0.99f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 7405 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE7406 separation colorant (Colorant = "PANTONE 7406 C").
		/// </summary>
		public static PDFPantoneColor PANTONE7406
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				// 0.18f is widened to double here as well. Comparing the stored value to 0.18 as a
				// double literal would not be equal.
				oFunction.C1 = new double[]{0f,0.18f,1f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 7406 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE7407 separation colorant (Colorant = "PANTONE 7407 C").
		/// </summary>
		public static PDFPantoneColor PANTONE7407
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.22f,0.85f,0.11f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 7407 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE7408 separation colorant (Colorant = "PANTONE 7408 C").
		/// </summary>
		public static PDFPantoneColor PANTONE7408
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.25f,0.95f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 7408 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE7409 separation colorant (Colorant = "PANTONE 7409 C").
		/// </summary>
		public static PDFPantoneColor PANTONE7409
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.3f,0.95f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 7409 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE7410 separation colorant (Colorant = "PANTONE 7410 C").
		/// </summary>
		public static PDFPantoneColor PANTONE7410
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.3f,0.55f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 7410 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE7411 separation colorant (Colorant = "PANTONE 7411 C").
		/// </summary>
		public static PDFPantoneColor PANTONE7411
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.35f,0.69f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 7411 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE7412 separation colorant (Colorant = "PANTONE 7412 C").
		/// </summary>
		public static PDFPantoneColor PANTONE7412
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.42f,1f,0.07f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 7412 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE7413 separation colorant (Colorant = "PANTONE 7413 C").
		/// </summary>
		public static PDFPantoneColor PANTONE7413
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.53f,1f,0.04f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 7413 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE7414 separation colorant (Colorant = "PANTONE 7414 C").
		/// </summary>
		public static PDFPantoneColor PANTONE7414
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.46f,1f,0.11f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 7414 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE7415 separation colorant (Colorant = "PANTONE 7415 C").
		/// </summary>
		public static PDFPantoneColor PANTONE7415
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				oFunction.C1 = new double[]{0f,0.18f,0.15f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 7415 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE7416 separation colorant (Colorant = "PANTONE 7416 C").
		/// </summary>
		public static PDFPantoneColor PANTONE7416
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				// Equal second and third entries give an output whose two components stay equal at
				// every tint, because both scale by the same factor t^N.
				oFunction.C1 = new double[]{0f,0.6f,0.6f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 7416 C", TintTransform = oFunction}));
			}
		}

		/// <summary>
		/// Gets the PANTONE7417 separation colorant (Colorant = "PANTONE 7417 C").
		/// </summary>
		public static PDFPantoneColor PANTONE7417
		{
			get
			{
				PDFType2Function oFunction = new PDFType2Function(true);
				// Like the entry above, the second and third values match. The larger 0.75 makes
				// every tint proportionally stronger than in the colour before it.
				oFunction.C1 = new double[]{0f,0.75f,0.75f,0f};
				return (new PDFPantoneColor(new PDFSeparationColorSpace(){Colorant = "PANTONE 7417 C", TintTransform = oFunction}));
			}
		}
		#endregion
	}
}
