/*
 * Holds a float minimum, maximum and step for a numeric range; the parameterless constructor
 * leaves all three at zero.
 */
namespace Vallator.Twain
{
    public class CapabilityRange
    {
        public float    Min { get; set; }
        public float    Max { get; set; }
        public float    Step { get; set; }

        public CapabilityRange ()
        {
        }

        public CapabilityRange (float min, float max, float step)
        {
            Min = min;
            Max = max;
            Step = step;
        }
    }
}
