using System;
using System.Collections.Generic;
using SydaTia.Game;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Runs the tutorial guides of TDGuideTable and keeps their progress in PlayerPrefs, so it
    /// survives restarts: whether a guide is finished and the last step it reached (steps of
    /// guide N are numbered from N * 1000). A guide starts on its trigger event while it is not
    /// finished; a trigger that comes while another guide runs waits until that one ends. Each
    /// step shows its words and the hand at its target until its end event, and the guide is
    /// finished after its last step.
    /// </summary>
    public class GuideMgr : TMonoSingleton<GuideMgr>
    {
        private const string GUIDE_FINISH_KEY = "guide_finish_";
        private const string GUIDE_STEP_KEY = "guide_step_";

        private TDGuideStep m_CurStep;
        private readonly List<int> m_WaitingGuides = new List<int>();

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

        /// <summary>
        /// Listens to every trigger and step end event the tables name.
        /// </summary>
        public void InitGuideMgr()
        {
            HashSet<int> events = new HashSet<int>();
            foreach (TDGuide guide in TDGuideTable.dataList)
            {
                events.Add(ToEventID(guide.trigger));
            }
            foreach (TDGuideStep step in TDGuideStepTable.dataList)
            {
                events.Add(ToEventID(step.end));
            }
            foreach (int key in events)
            {
                TSingleton<EventSystem>.S.Register(key, OnGuideEvent);
            }
        }

        private void OnGuideEvent(int key, params object[] param)
        {
            foreach (TDGuide guide in TDGuideTable.dataList)
            {
                if (GameMgr.S.showGuide && key == ToEventID(guide.trigger) && !IsGuideFinish(guide.id) && !m_WaitingGuides.Contains(guide.id)
                    && (guide.triggerParam == 0 || (param.Length > 0 && param[0].Equals(guide.triggerParam))))
                {
                    m_WaitingGuides.Add(guide.id);
                    break;
                }
            }

            if (m_CurStep != null && key == ToEventID(m_CurStep.end))
            {
                FinishStep();
            }

            while (m_CurStep == null && m_WaitingGuides.Count > 0)
            {
                int guideID = m_WaitingGuides[0];
                m_WaitingGuides.RemoveAt(0);
                if (GameMgr.S.showGuide && !IsGuideFinish(guideID))
                {
                    StartNextStep(guideID);
                }
            }
        }

        private void StartNextStep(int guideID)
        {
            m_CurStep = TDGuideStepTable.GetNextStep(guideID, GetGuideLastStep(guideID));
            if (m_CurStep == null)
            {
                PlayerPrefs.SetInt(GUIDE_FINISH_KEY + guideID, 1);
                PlayerPrefs.Save();
                Log.i("Guide finished: " + guideID);
                return;
            }

            Log.i("Guide step: " + m_CurStep.id);
            TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.GuideWordsPanel, null, "false", m_CurStep.words);
            Transform target = FindTarget(m_CurStep.target);
            if (target != null)
            {
                TMonoSingleton<UIMgr>.S.OpenTopPanel(EngineUI.GuideHandPanel, null, target);
            }
            else
            {
                Log.w("Guide target not found: " + m_CurStep.target);
            }
        }

        private void FinishStep()
        {
            int guideID = m_CurStep.guideId;
            PlayerPrefs.SetInt(GUIDE_STEP_KEY + guideID, m_CurStep.id);
            PlayerPrefs.Save();
            m_CurStep = null;
            TMonoSingleton<UIMgr>.S.ClosePanelAsUIID(UIID.GuideWordsPanel);
            TMonoSingleton<UIMgr>.S.ClosePanelAsUIID(EngineUI.GuideHandPanel);
            StartNextStep(guideID);
        }

        /// <summary>
        /// "block1001/m_UpgradeBtn": the first object named block1001 in the open panels, then
        /// the path below it.
        /// </summary>
        private Transform FindTarget(string path)
        {
            string[] parts = path.Split(new char[] { '/' }, 2);
            foreach (Transform t in TMonoSingleton<UIMgr>.S.GetComponentsInChildren<Transform>())
            {
                if (t.name == parts[0])
                {
                    return parts.Length == 1 ? t : t.Find(parts[1]);
                }
            }
            return null;
        }

        private static int ToEventID(string name)
        {
            return (int)Enum.Parse(typeof(EventID), name);
        }
    }
}
