namespace GARSALIX.Components.PDF4NET.Functions
{
    /// <summary>
    /// Interpolation of a sampled function between its samples (the /Order entry).
    /// </summary>
    public enum InterpolationMode
    {
        Linear = 1,

        Cubic = 3,
    }
}
