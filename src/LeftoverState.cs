namespace Lightrealm
{
    /// <summary>
    /// Named by a field of Game1 that nothing reads.
    /// </summary>
    public class LeftoverState
    {
    }
}
