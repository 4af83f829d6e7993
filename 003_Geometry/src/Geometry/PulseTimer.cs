/*
 * Moves a shared Level value back and forth between a low and a high bound on a Windows Forms
 * timer, and raises Pulsed after each tick. Start resets Level to the minimum and starts the
 * climb, and Stop halts the timer, leaves Level at the maximum and raises Stopped.
 */
using System;
using System.Windows.Forms;
using SlimDX;

namespace Geometry {
public static class PulseTimer {
    /// <summary>
    /// Timer.Interval is in milliseconds, so 40 ms gives 25 ticks per second.
    /// </summary>
    private const int TimerInterval = 40;
    private const float MinLevel = 25F;
    private const float MaxLevel = 255.0F;
    private const float LevelStep = 5.75F;
    static PulseTimer() {
        Level = MaxLevel;
        step = LevelStep;
        IsStopped = true;
        timer = new Timer();
        timer.Enabled = false;
        timer.Interval = TimerInterval;
        timer.Tick += new EventHandler(OnTick);
    }
    public static float Level;
    private static float step;
    private static Timer timer;
    public static bool IsStopped;
    private static void OnTick(object sender, EventArgs e) {
        Level += step;
        // Starting from 25, the 39th tick reaches 249.25, which reverses the step; 39 falling
        // ticks return Level to 25, where it turns back up, so a running Level stays within 25 to
        // 249.25.
        if (Level >= MaxLevel - LevelStep || Level <= MinLevel) {
            step = -step;
        }
        if (Pulsed != null) {
            // Handlers receive a null sender and null arguments, so they must read Level directly.
            Pulsed(null, null);
        }
    }
    public static event EventHandler Pulsed;
    public static event EventHandler Stopped;
    public static void Start() {
        Level = MinLevel;
        step = LevelStep;
        timer.Start();
        IsStopped = false;
    }
    public static void Stop() {
        IsStopped = true;
        Level = MinLevel;
        step = LevelStep;
        // After Stop, Level rests at MaxLevel, the same value it has before the first Start.
        Level = MaxLevel;
        timer.Stop();
        if (Stopped != null) {
            Stopped(null, null);
        }
    }
}
}
