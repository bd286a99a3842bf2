namespace Ixberex
{
    /// <summary>
    /// Host module for the resources shared by every screen; the game's resources load on demand,
    /// so it holds nothing more.
    /// </summary>
    public class CommonResModule : AbstractModule
    {
    }
}
