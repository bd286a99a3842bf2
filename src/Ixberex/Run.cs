namespace Ixberex
{
    /// <summary>
    /// Callback without arguments, as passed to IInputter.RegisterKeyCodeMonitor.
    /// </summary>
    public delegate void Run();
}
