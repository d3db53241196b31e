namespace Lightrealm
{
    /// <summary>
    /// Where a point lies within a square, as DeterminePointLocation reports it.
    /// </summary>
    public enum PointLocation
    {
        Northwest,
        North,
        Northeast,
        West,
        Center,
        East,
        Southwest,
        South,
        Southeast
    }
}
