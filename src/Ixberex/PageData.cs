namespace Ixberex
{
    /// <summary>
    /// Page prefabs share the panels' layout; {0} takes a page's relative path.
    /// </summary>
    public class PageData
    {
        public static string PREFIX_PATH = "Resources/UI/Panels/{0}";
    }
}
