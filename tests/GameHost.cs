using System;
using System.IO;
using System.Reflection;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Boots the game the way the example does (a save folder, the GameMgr object, the player loop at
    /// a fixed step), and lets a test click, wait and look.
    /// </summary>
    public sealed class GameHost : IDisposable
    {
        public const float STEP = 0.1f;

        public readonly string saveDir;

        public GameHost(string saveDir = null)
        {
            this.saveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Boot();
        }

        /// <summary>
        /// A fresh start on the same save folder: every object and singleton of the last run is gone.
        /// </summary>
        public void Boot()
        {
            ResetStatics();
            EngineHost.resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
            EngineHost.SetPersistentDataPath(saveDir);
            new GameObject("GameMgr").AddComponent<GameMgr>();
            bool started = RunUntil(() => Panel(UIID.MainGamePanel) != null && Panel(UIID.LogoPanel) == null, 30);
            if (!started)
            {
                throw new InvalidOperationException("the game did not start");
            }
        }

        public void Restart()
        {
            EngineHost.SendApplicationQuit();
            Boot();
        }

        public void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += STEP)
            {
                EngineHost.Step(STEP);
            }
        }

        public bool RunUntil(Func<bool> done, float maxSeconds)
        {
            for (float t = 0; t < maxSeconds; t += STEP)
            {
                if (done())
                {
                    return true;
                }
                EngineHost.Step(STEP);
            }
            return done();
        }

        public void Press(KeyCode key)
        {
            EngineHost.PressKey(key);
            EngineHost.Step(STEP);
        }

        public static AbstractPanel Panel(UIID id)
        {
            return TMonoSingleton<UIMgr>.S.FindPanel(id);
        }

        public static PlayerInfoData player
        {
            get { return TSingleton<GameDataMgr>.S.GetPlayerInfoData(); }
        }

        public static BlockData blocks
        {
            get { return TSingleton<GameDataMgr>.S.GetBlockData(); }
        }

        /// <summary>
        /// The tile of a block in the main panel's list.
        /// </summary>
        public static FieldItemView Tile(int blockId)
        {
            FieldScrollView list = Get<FieldScrollView>(Panel(UIID.MainGamePanel), "m_ListView");
            return Get<Transform>(list, "m_ContentRoot").Find("block" + blockId).GetComponent<FieldItemView>();
        }

        /// <summary>
        /// Blocks 1002..lastId unlocked in the save, as a player who got that far has them.
        /// </summary>
        public static void UnlockBlocksTo(int lastId)
        {
            for (int id = 1002; id <= lastId; id++)
            {
                blocks.GetBlockItemData(id).isUnlocked = true;
            }
        }

        public static void Click(object owner, string buttonField)
        {
            Get<Button>(owner, buttonField).onClick.Invoke();
        }

        /// <summary>
        /// A private or serialized field of a panel or view, as the prefab filled it.
        /// </summary>
        public static T Get<T>(object owner, string field)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (info != null)
                {
                    return (T)info.GetValue(owner);
                }
            }
            throw new MissingFieldException(owner.GetType().Name, field);
        }

        /// <summary>
        /// Engine objects go with EngineHost.Reset; the plain singletons (TSingleton) are dropped so
        /// the next start builds them again, as a new process would.
        /// </summary>
        private static void ResetStatics()
        {
            EngineHost.Reset();
            foreach (Type type in typeof(GameMgr).Assembly.GetTypes())
            {
                Type baseType = type.BaseType;
                if (type.IsGenericTypeDefinition || baseType == null || !baseType.IsGenericType)
                {
                    continue;
                }
                if (baseType.GetGenericTypeDefinition() == typeof(TSingleton<>))
                {
                    baseType.GetField("s_Instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                }
            }
        }

        public void Dispose()
        {
            EngineHost.Reset();
            if (Directory.Exists(saveDir))
            {
                Directory.Delete(saveDir, true);
            }
        }
    }
}
