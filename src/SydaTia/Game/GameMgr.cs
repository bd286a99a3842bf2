using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// The game's entry object, the one the scene holds. It hosts the modules added with AddCom,
    /// runs the start process and then starts the gameplay. It also passes the application's quit,
    /// pause and focus changes on as EngineEventID events.
    /// </summary>
    public class GameMgr : TMonoSingleton<GameMgr>
    {
        /// <summary>
        /// Whether the tutorial guides run.
        /// </summary>
        public bool showGuide = true;

        private List<AbstractModule> m_Coms = new List<AbstractModule>();

        /// <summary>
        /// Creates a module, keeps it and wakes it. From then on it is updated every frame.
        /// </summary>
        public T AddCom<T>() where T : AbstractModule, new()
        {
            T com = new T();
            m_Coms.Add(com);
            com.AwakeCom();
            return com;
        }

        private void Start()
        {
            // The logo panel shows while the start process and the gameplay load; GameplayMgr
            // closes it at the end.
            UIDataModule.RegisterStaticPanel();
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.LogoPanel);

            StartProcessModule startProcess = AddCom<StartProcessModule>();
            startProcess.finishCallback = OnStartProcessFinish;
        }

        private void Update()
        {
            // Indexed, because a module may add another while it updates (LoadTableNode).
            for (int i = 0; i < m_Coms.Count; ++i)
            {
                m_Coms[i].OnComUpdate(Time.deltaTime);
            }
        }

        private void OnStartProcessFinish()
        {
            Log.i("Start process finished");
            // The start process is the first fifth of the load; GameplayMgr sends the rest.
            TSingleton<EventSystem>.S.Send(EventID.OnUpdateLoadProgress, 0.2f);
            TMonoSingleton<GameplayMgr>.S.InitGameplay(() =>
            {
                Log.i("Gameplay started");
            });
        }

        private void OnApplicationQuit()
        {
            TSingleton<EventSystem>.S.Send(EngineEventID.OnApplicationQuit);
        }

        private void OnApplicationPause(bool pause)
        {
            TSingleton<EventSystem>.S.Send(EngineEventID.OnApplicationPauseChange, pause);
        }

        private void OnApplicationFocus(bool focus)
        {
            TSingleton<EventSystem>.S.Send(EngineEventID.OnApplicationFocusChange, focus);
        }
    }
}
