/*
 * Exercises the framework the game features build on: EventSystem dispatch, Timer and CustomTimer
 * ticks, CallWithDelay, the UIMgr panel life cycle, BigInteger arithmetic and money formatting,
 * and the tab-separated table reader. The time-based tests drive frames through Steps at 0.25
 * seconds each, so four steps make one second and every expected tick count can be worked out by
 * hand. Panel tests run inside PanelScene, which builds a throwaway resources folder holding only
 * the mask panel and FrameworkProbePanel. The probe records each life-cycle hook in order, so a
 * test can compare the whole sequence. The table test swaps in a static table of its own and
 * parses the real one back before it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The framework rules the jobs rest on: events, timers, the panel life cycle, BigInteger and
    /// the table reader. Most run on the engine stand-in alone, without booting the game.
    /// </summary>
    public class FrameworkTests
    {
        /// <summary>
        /// Advances the engine count frames of dt seconds each; with the default 0.25, Steps(4) is
        /// one second of real time.
        /// </summary>
        private static void Steps(int count, float dt = 0.25f)
        {
            for (int i = 0; i < count; i++)
            {
                EngineHost.Step(dt);
            }
        }

        #region Events

        [Fact]
        public void EventKeysHandlersAndUnregisterDuringSend()
        {
            EventSystem events = new EventSystem();
            List<string> got = new List<string>();
            // once starts as null so that the lambda can refer to itself when it unregisters.
            OnEvent once = null;
            once = (key, param) =>
            {
                got.Add("once");
                // Removes itself from inside the send, so the next send must not call it.
                events.UnRegister(key, once);
            };
            // Records the key and how many extra arguments came with the send: "x" gives 1, no
            // arguments give 0.
            OnEvent each = (key, param) => got.Add(key + ":" + param.Length);

            // Register returns true only when the handler was not yet there for that key.
            Assert.True(events.Register(EventID.OnBossDead, once));
            Assert.True(events.Register((int)EventID.OnBossDead, each));
            // A handler is kept once per key, whether the key is given as the enum or its int.
            Assert.False(events.Register(EventID.OnBossDead, each));

            // The self-removing handler does not stop the others of the same send.
            Assert.True(events.Send((int)EventID.OnBossDead, "x"));
            // Both handlers ran in registration order, and the key printed as its int value.
            Assert.Equal(new[] { "once", "8:1" }, got);

            got.Clear();
            Assert.True(events.Send(EventID.OnBossDead));
            // The second send reaches only each, because once removed itself during the first.
            Assert.Equal(new[] { "8:0" }, got);

            events.UnRegister(EventID.OnBossDead, each);
            got.Clear();
            // With no handlers left for the key, Send returns false and calls nothing.
            Assert.False(events.Send(EventID.OnBossDead, "y"));
            Assert.Empty(got);
        }

        #endregion

        #region Timers

        [Fact]
        public void TimerRepeatsCountsCancelsOnRealOrScaledTime()
        {
            EngineHost.Reset();
            // The timer is the TMonoSingleton instance, so everything posted here shares its
            // queue.
            Timer timer = TMonoSingleton<Timer>.S;
            List<int> real = new List<int>();
            List<int> scaled = new List<int>();
            List<int> endless = new List<int>();
            // Post2Really counts real time and Post2Scale scaled time; the arguments are callback,
            // interval in seconds and repeat count, and the callback gets the tick number starting
            // at 1.
            timer.Post2Really(real.Add, 1, 3);
            timer.Post2Scale(scaled.Add, 1, 3);
            // A count of -1 repeats until cancelled; the returned id is what Cancel takes.
            int endlessId = timer.Post2Really(endless.Add, 0.5f, -1);
            int cancelled = 0;
            int cancelledId = timer.Post2Scale(count => cancelled++, 0.5f);
            // Cancelled before any frame, so the callback never runs and cancelled is still 0 at
            // the end.
            timer.Cancel(cancelledId);

            // One second at scale 1: the 1-second timers tick once and the 0.5-second one twice.
            Steps(4);
            Assert.Equal(new[] { 1 }, real);
            Assert.Equal(new[] { 1 }, scaled);
            Assert.Equal(new[] { 1, 2 }, endless);

            // Paused: real time goes on and the real timer stops after its three ticks.
            Time.timeScale = 0;
            // Three real seconds at scale 0: the real timer reaches 4 seconds in all and stops
            // after its third tick, the scaled one gains nothing, and the endless one reaches 4 /
            // 0.5 = 8 ticks.
            Steps(12);
            Assert.Equal(new[] { 1, 2, 3 }, real);
            Assert.Equal(new[] { 1 }, scaled);
            Assert.Equal(8, endless.Count);

            // Double speed: one real second is two scaled seconds.
            Time.timeScale = 2;
            // One real second at scale 2 adds two scaled seconds, taking the scaled timer to 3
            // seconds and its last two ticks; the endless one, on real time, gets just 2 more,
            // reaching 10.
            Steps(4);
            Assert.Equal(new[] { 1, 2, 3 }, scaled);
            Assert.Equal(10, endless.Count);

            timer.Cancel(endlessId);
            // Two more seconds change nothing: the endless timer is cancelled and the other two
            // have used all three ticks.
            Steps(8);
            Assert.Equal(10, endless.Count);
            Assert.Equal(3, real.Count);
            Assert.Equal(3, scaled.Count);
            Assert.Equal(0, cancelled);
            EngineHost.Reset();
        }

        /// <summary>
        /// BlockContent's tap boost: each tap is ForceStop then UpdateSeconds(0.6); the boost ends
        /// 0.6 scaled seconds after the last tap, and a global speed-up stops it with ForceStop.
        /// </summary>
        [Fact]
        public void CustomTimerTapBoostRestartsReachesOnceAndForceStops()
        {
            EngineHost.Reset();
            int starts = 0;
            int reaches = 0;
            CustomTimer timer = new CustomTimer(0.6f, 0.6f);
            // starts counts each time the timer starts, and reaches counts each time it runs out.
            timer.timerStartAction = () => starts++;
            timer.timerReachAction = () => reaches++;
            Action tap = () =>
            {
                // ForceStop comes first, so a tap during a running boost restarts it from a full
                // 0.6 seconds.
                timer.ForceStop();
                timer.UpdateSeconds(0.6f);
            };

            tap();
            Assert.Equal(1, starts);
            // At 0.5 seconds, still short of 0.6, a second tap restarts the count.
            Steps(2);
            tap();
            Assert.Equal(2, starts);
            Steps(2);
            // 0.5 seconds after the second tap is still under 0.6, so there is no reach.
            Assert.Equal(0, reaches);
            Steps(1);
            // At 0.75 seconds the 0.6 has passed and the reach action runs once.
            Assert.Equal(1, reaches);
            Steps(4);
            // Another second brings no second reach: the timer does not repeat after reaching.
            Assert.Equal(1, reaches);

            tap();
            // ForceStop right after a tap ends the boost without calling the reach action, though
            // the start action has now run three times.
            timer.ForceStop();
            Steps(4);
            Assert.Equal(1, reaches);

            // Scaled time: at double speed the boost lasts half as long.
            Time.timeScale = 2;
            tap();
            Steps(1);
            // At scale 2, one 0.25-second step is 0.5 scaled seconds, still short of 0.6.
            Assert.Equal(1, reaches);
            Steps(1);
            // The next step brings it to 1.0 scaled seconds, past 0.6; starts is 4 after four
            // taps.
            Assert.Equal(2, reaches);
            Assert.Equal(4, starts);
            EngineHost.Reset();
        }

        [Fact]
        public void CallWithDelayWaitsScaledTimeAndDiesWithItsObject()
        {
            EngineHost.Reset();
            // Two separate objects, so one can be destroyed while the other keeps running its
            // calls.
            FrameworkProbeBehaviour mono = new GameObject("Delay").AddComponent<FrameworkProbeBehaviour>();
            FrameworkProbeBehaviour doomed = new GameObject("Doomed").AddComponent<FrameworkProbeBehaviour>();
            int now = 0;
            int later = 0;
            int dropped = 0;
            // With no delay given, the call still waits for the next frame: now reads 0 before any
            // step.
            mono.CallWithDelay(() => now++);
            mono.CallWithDelay(() => later++, 0.5f);
            doomed.CallWithDelay(() => dropped++, 0.5f);
            // The object is destroyed before its 0.5 seconds pass; dropped staying 0 shows its
            // call never runs.
            UnityEngine.Object.Destroy(doomed.gameObject);
            Assert.Equal(0, now);

            Steps(1);
            Assert.Equal(1, now);
            // After 0.25 seconds the 0.5-second call has not run yet.
            Assert.Equal(0, later);
            Steps(2);
            // By 0.75 seconds the 0.5 has passed.
            Assert.Equal(1, later);

            Time.timeScale = 0;
            mono.CallWithDelay(() => later++, 0.5f);
            // Two real seconds at scale 0 add no scaled time, so the new delayed call keeps
            // waiting.
            Steps(8);
            Assert.Equal(1, later);
            Time.timeScale = 1;
            Steps(3);
            // Back at scale 1, 0.75 seconds pass the 0.5 delay and the call runs.
            Assert.Equal(2, later);
            Assert.Equal(0, dropped);
            EngineHost.Reset();
        }

        #endregion

        #region Panels

        /// <summary>
        /// UIMgr with the probe panel and the game's own mask prefab, read from a resources folder
        /// of the test's own.
        /// </summary>
        private sealed class PanelScene : IDisposable
        {
            /// <summary>
            /// A GUID gives each instance its own folder name.
            /// </summary>
            private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "panel-test-" + Guid.NewGuid().ToString("N"));

            public PanelScene()
            {
                EngineHost.Reset();
                string realRes = Path.Combine(AppContext.BaseDirectory, "Resources");
                Directory.CreateDirectory(Path.Combine(m_Dir, "UI/Panels/Common"));
                Directory.CreateDirectory(Path.Combine(m_Dir, "UI/Panels/Probe"));
                // The mask panel file is copied from the real resources, while the probe panel
                // file is written here with only the FrameworkProbePanel component.
                File.Copy(Path.Combine(realRes, "UI/Panels/Common/MaskPanel.json"), Path.Combine(m_Dir, "UI/Panels/Common/MaskPanel.json"));
                File.WriteAllText(Path.Combine(m_Dir, "UI/Panels/Probe/ProbePanel.json"), "{ \"components\": [\"FrameworkProbePanel\"] }");
                // Panel loads read from this folder until Dispose points the path back.
                EngineHost.resourcesPath = m_Dir;
                // The same entry as UIDataModule's.
                UIDataTable.AddPanelData<EngineUI>(EngineUI.MaskPanel, null, "Common/MaskPanel", true, 1);
                // Registers the probe's path under the new folder, so UIMgr can open it by
                // ProbeID.Panel.
                UIDataTable.AddPanelData(ProbeID.Panel, null, "Probe/ProbePanel", true, 0);
            }

            public static FrameworkProbePanel probe
            {
                // FindPanel gives null once the panel is closed, which the tests use to check
                // closing.
                get { return (FrameworkProbePanel)TMonoSingleton<UIMgr>.S.FindPanel(ProbeID.Panel); }
            }

            public static AbstractPanel mask
            {
                get { return TMonoSingleton<UIMgr>.S.FindPanel(EngineUI.MaskPanel); }
            }

            public void Dispose()
            {
                EngineHost.Reset();
                EngineHost.resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
                // Deletes the folder with all its contents after the default resources path is
                // back.
                Directory.Delete(m_Dir, true);
            }
        }

        [Fact]
        public void PanelOpensOnceReopensAsSingletonAndHidesWithAnimInOrder()
        {
            using (new PanelScene())
            {
                UIMgr ui = TMonoSingleton<UIMgr>.S;
                // The arguments reach OnPanelOpen, which records them joined by commas.
                ui.OpenPanel(ProbeID.Panel, "a", 1);
                FrameworkProbePanel panel = PanelScene.probe;
                Assert.Equal(new[] { "init", "open:a,1" }, panel.calls);
                // The probe opens the mask as a dependent panel, one sorting order below it.
                Assert.Equal(panel.sortingOrder - 1, PanelScene.mask.sortingOrder);
                Steps(2);
                // After half a second the show animation has ended and OnPanelShowComplete has
                // run.
                Assert.Equal("shown", panel.calls[2]);

                AbstractPanel listened = null;
                // Opening an open panel reuses it: no second init, OnPanelOpen runs with the new
                // arguments, and the callback gets the same object.
                ui.OpenTopPanel(ProbeID.Panel, p => listened = p, "b");
                AbstractPanel mask = PanelScene.mask;
                Assert.Same(panel, listened);
                Assert.Same(panel, PanelScene.probe);
                Assert.Equal("open:b", panel.calls[3]);
                Assert.Equal(panel.sortingOrder - 1, mask.sortingOrder);
                // m_OpenPanels holds two entries, the probe and one mask, though OnPanelOpen asked
                // for the mask a second time.
                Assert.Equal(2, GameHost.Get<List<AbstractPanel>>(ui, "m_OpenPanels").Count);

                TSingleton<EventSystem>.S.Send(ProbeID.Ping);
                // The handler that OnUIInit registered through RegisterEvent is live while the
                // panel is open.
                Assert.Equal("ping", panel.calls[4]);
                Steps(2);

                panel.HideSelfWithAnim();
                // A second hide call while the first is running adds no second hide entry.
                panel.HideSelfWithAnim();
                Assert.Equal("hide", panel.calls[6]);
                // The panel can still be found while its hide animation plays.
                Assert.Same(panel, PanelScene.probe);
                Steps(2);
                // When the hide ends, OnPanelHideComplete closes the panel, so hidden and close
                // follow and nothing more.
                Assert.Equal(new[] { "init", "open:a,1", "shown", "open:b", "ping", "shown", "hide", "hidden", "close" }, panel.calls);
                Assert.Null(PanelScene.probe);
                // Closing the probe also closes the mask it opened as a dependent.
                Assert.Null(PanelScene.mask);
                // Unity's == makes destroyed objects compare equal to null, though the variables
                // still hold them.
                Assert.True(panel == null && mask == null);
                TSingleton<EventSystem>.S.Send(ProbeID.Ping);
                // A ping after close adds nothing: the event registered by the panel went away
                // with it.
                Assert.Equal(9, panel.calls.Count);
            }
        }

        [Fact]
        public void PanelClosedByIdOrDuringItsShowRunsOnCloseAndDropsEvents()
        {
            using (new PanelScene())
            {
                UIMgr ui = TMonoSingleton<UIMgr>.S;
                ui.OpenPanel(ProbeID.Panel);
                FrameworkProbePanel first = PanelScene.probe;
                // Closing by id skips the hide animation: there is no hide or hidden entry, only
                // close.
                ui.ClosePanelAsUIID(ProbeID.Panel);
                // No arguments join to an empty string, hence "open:".
                Assert.Equal(new[] { "init", "open:", "close" }, first.calls);
                Assert.Null(PanelScene.probe);
                Assert.Null(PanelScene.mask);

                // A new instance; hidden before its show ends, it never reports the show.
                ui.OpenPanel(ProbeID.Panel, 2);
                FrameworkProbePanel second = PanelScene.probe;
                Assert.NotSame(first, second);
                // Only 0.1 seconds in, so the show has not finished when the hide starts.
                Steps(1, 0.1f);
                second.HideSelfWithAnim();
                Steps(2);
                Assert.Null(PanelScene.mask);
                TSingleton<EventSystem>.S.Send(ProbeID.Ping);
                Assert.Equal(new[] { "init", "open:", "close" }, first.calls);
                // There is no shown entry: a show cut short by a hide never reports completion,
                // and neither closed panel records the ping.
                Assert.Equal(new[] { "init", "open:2", "hide", "hidden", "close" }, second.calls);
            }
        }

        #endregion

        #region BigInteger

        [Fact]
        public void BigIntegerArithmeticComparisonAndConversion()
        {
            // 27 nines, beyond long's range.
            BigInteger big = new BigInteger("999999999999999999999999999");
            BigInteger sum = big + 1;
            // Adding 1 carries through all 27 nines, giving a 1 followed by 27 zeros.
            Assert.Equal("1000000000000000000000000000", sum.ToString());
            Assert.Equal("-999999999999999999999999998", (1 - big).ToString());
            Assert.Equal("2999999999999999999999999997", (3 * big).ToString());
            // Division truncates toward zero: -7 / 2 gives -3, not -4.
            Assert.Equal("-3", (new BigInteger(-7) / 2).ToString());
            // 3000 * 4000000 = 12000000000, past int's range, so the product must not wrap at 32
            // bits.
            Assert.Equal("12000000000", (new BigInteger(3000) * (BigInteger)4000000L).ToString());
            BigInteger acc = 5;
            acc += new BigInteger(10);
            Assert.Equal(15, BigInteger.ToInt32(-(-acc)));
            Assert.Equal(long.MaxValue, BigInteger.ToInt64((BigInteger)long.MaxValue));
            // A value too big for int makes ToInt32 throw OverflowException.
            Assert.Throws<OverflowException>(() => BigInteger.ToInt32(big));

            Assert.True(big > (BigInteger)long.MaxValue);
            // Comparison operators take a plain int on the right, converted to BigInteger.
            Assert.True(new BigInteger(100) <= 100 && new BigInteger(99) < 100 && !(new BigInteger(100) < 100));
            Assert.True(new BigInteger(101) >= 100 && !(new BigInteger(101) <= 100));
            Assert.True(new BigInteger("15") == acc && acc != big && acc.Equals(new BigInteger(15)));

            // BigInteger is a reference type here, so a variable can be null and comparing it with
            // null must work.
            BigInteger unset = null;
            Assert.True(unset == null && !(unset != null));
            Assert.False(acc == null || null == acc);
            Assert.True(acc != null);
            // Equals(null) returns false.
            Assert.False(acc.Equals(null));
        }

        [Fact]
        public void FormatBigMoneyAtUnitBoundaries()
        {
            // Each pair is input and expected text: three significant digits, cut rather than
            // rounded, with trailing zeros dropped, so 1239 gives 1.23K, 1005 gives 1K and 999999
            // stays 999K.
            string[][] cases =
            {
                new[] { "0", "0" }, new[] { "999", "999" }, new[] { "1000", "1K" }, new[] { "1005", "1K" },
                new[] { "1050", "1.05K" }, new[] { "1239", "1.23K" }, new[] { "12345", "12.3K" },
                new[] { "999999", "999K" }, new[] { "1000000", "1M" }, new[] { "1500000000", "1.5B" },
                new[] { "999999999999999", "999T" }, new[] { "1000000000000000", "1aa" },
                new[] { "1000000000000000000000000000", "1ae" }, new[] { "-1500", "-1.5K" },
                new[] { "1" + new string('0', 93), "1ba" },
            };
            // Past T the units are two letters, one step per factor of 1000: 10^15 is aa, 10^27 is
            // ae after ab, ac and ad, and 10^93 is ba, the unit after az at 10^90.
            foreach (string[] c in cases)
            {
                BigInteger value = new BigInteger(c[0]);
                Assert.Equal(c[1], StringHelper.FormatBigMoney(value));
                // The static helper and the extension method must give the same text for every
                // case.
                Assert.Equal(c[1], value.FormatBigMoney());
            }
        }

        #endregion

        #region Tables

        [Fact]
        public void TableReaderMapsColumnsByNameAndKeepsTheFirstOfADuplicateId()
        {
            // A byte order mark, columns in an order of the test's own, a Note column, a blank
            // line, a repeated id 7 and a short last row ending in a bare line feed.
            string text = "\uFEFFValue\tNote\tTelephoneID\tType\r\n"
                + "1|2\tx\t7\tCoin\r\n"
                + "\r\n"
                + "5|6\ty\t7\tDiamond\r\n"
                + "3|4\t\t8\n";
            try
            {
                TDTelephoneConfigTable.Parse(Encoding.UTF8.GetBytes(text));
                // Two rows: the blank line is skipped and the second id 7 is dropped.
                Assert.Equal(2, TDTelephoneConfigTable.count);
                TDTelephoneConfig seven = TDTelephoneConfigTable.GetData(7);
                // The first row for id 7 wins over the later one.
                Assert.Equal("1|2", seven.value);
                Assert.Equal("Coin", seven.type);
                // No header column fills description, so it stays null.
                Assert.Null(seven.description);
                TDTelephoneConfig eight = TDTelephoneConfigTable.GetData(8);
                Assert.Equal("3|4", eight.value);
                // The last row stops before the Type column, so type is null rather than empty.
                Assert.Null(eight.type);
                // Id 1 is gone because Parse replaced the whole table rather than merging into it.
                Assert.Null(TDTelephoneConfigTable.GetData(1));
                // dataList keeps the rows in file order.
                Assert.Equal(new[] { 7, 8 }, TDTelephoneConfigTable.dataList.ConvertAll(d => d.telephoneID));
            }
            finally
            {
                // The real table is parsed back in finally, so later tests see it whatever happens
                // above.
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Config", "TelephoneConfig.txt");
                TDTelephoneConfigTable.Parse(File.ReadAllBytes(file));
            }
            Assert.NotNull(TDTelephoneConfigTable.GetData(1));
        }

        #endregion
    }

    public enum ProbeID
    {
        /// <summary>
        /// Used as the probe panel's id, while Ping is the event key sent through EventSystem to
        /// the probe.
        /// </summary>
        Panel = 900001,
        Ping = 900002,
    }

    /// <summary>
    /// An empty component that gives CallWithDelay an object to run on and be destroyed with.
    /// </summary>
    public class FrameworkProbeBehaviour : MonoBehaviour
    {
    }

    /// <summary>
    /// Records what UIMgr and AbstractAnimPanel call on it; closes itself when hidden, as the
    /// game's popups do.
    /// </summary>
    public class FrameworkProbePanel : AbstractAnimPanel
    {
        /// <summary>
        /// Each hook appends a tag here in call order; the tests read the list even after the panel
        /// is destroyed.
        /// </summary>
        public readonly List<string> calls = new List<string>();

        protected override void OnUIInit()
        {
            calls.Add("init");
            // Registered through the panel, so the handler goes away when the panel closes.
            RegisterEvent(ProbeID.Ping, (key, param) => calls.Add("ping"));
        }

        protected override void OnPanelOpen(params object[] args)
        {
            calls.Add("open:" + string.Join(",", args));
            // Opens the mask on every open, so it sits one sorting order below the probe and
            // closes with it.
            OpenDependPanel(EngineUI.MaskPanel);
        }

        protected override void OnPanelShowComplete()
        {
            calls.Add("shown");
        }

        protected override void OnPanelHideBegin()
        {
            calls.Add("hide");
        }

        protected override void OnPanelHideComplete()
        {
            calls.Add("hidden");
            // Closes the panel at the end of its hide, so a hide always records hide, hidden and
            // close in that order.
            CloseSelfPanel();
        }

        protected override void OnClose()
        {
            calls.Add("close");
        }
    }
}
