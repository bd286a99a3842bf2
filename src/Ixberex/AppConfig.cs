namespace Ixberex
{
    /// <summary>
    /// App-wide switches read at start. dumpToFile asks for the log to be copied to a file; it is
    /// off.
    /// </summary>
    public class AppConfig : TSingleton<AppConfig>
    {
        public bool dumpToFile;

        public void InitAppConfig()
        {
            // Called first at start; the switches keep their defaults.
        }
    }
}
