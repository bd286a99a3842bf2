using System;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Progress of the tutorial guides, kept in PlayerPrefs so it survives restarts: whether a
    /// guide is finished and the last step it reached (steps of guide N are numbered from N * 1000).
    /// </summary>
    public class GuideMgr : TMonoSingleton<GuideMgr>
    {
        private const string GUIDE_FINISH_KEY = "guide_finish_";
        private const string GUIDE_STEP_KEY = "guide_step_";

        public bool IsGuideFinish<T>(T guideID) where T : IConvertible
        {
            return PlayerPrefs.GetInt(GUIDE_FINISH_KEY + guideID.ToInt32(null), 0) == 1;
        }

        /// <summary>
        /// 0 while the guide has not started.
        /// </summary>
        public int GetGuideLastStep<T>(T guideID) where T : IConvertible
        {
            return PlayerPrefs.GetInt(GUIDE_STEP_KEY + guideID.ToInt32(null), 0);
        }
    }
}
