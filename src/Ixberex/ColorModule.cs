namespace Ixberex
{
    /// <summary>
    /// Colour settings shared by the screens.
    /// </summary>
    public class ColorModule : TSingleton<ColorModule>
    {
        public void Init()
        {
            // Called once at start; the screens keep the colours of their prefabs.
        }
    }
}
