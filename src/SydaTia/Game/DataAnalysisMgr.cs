using System.Collections.Generic;
using Ixberex;
using OutsideServices;

namespace SydaTia.Game
{
    /// <summary>
    /// Sends the game's custom events to the analytics service. The optional label goes along as
    /// the "label" parameter.
    /// </summary>
    public class DataAnalysisMgr : TMonoSingleton<DataAnalysisMgr>
    {
        public void CustomEvent(string eventId, string label = null)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            if (label != null)
            {
                parameters.Add("label", label);
            }
            Analytics.LogEvent(eventId, parameters);
        }
    }
}
