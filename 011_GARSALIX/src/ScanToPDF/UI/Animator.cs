using System;
using System.Windows.Forms;

namespace ScanToPDF.UI
{
    /// <summary>
    /// Easing curves as pure 0..1 -> 0..1 functions.
    /// </summary>
    internal static class Ease
    {
        /// <summary>Decelerating: fast departure, gentle settle. The default "settle" feel.</summary>
        public static float Out(float t)
        {
            // Worked example: t = 0.5 gives u = 0.5 and 1 - 0.125 = 0.875, so most of the motion
            // happens early.
            float u = 1f - t;
            return 1f - u * u * u;
        }

        /// <summary>Accelerating.</summary>
        public static float In(float t)
        {
            return t * t * t;
        }

        /// <summary>S-curve for symmetric toggles (fades).</summary>
        public static float InOut(float t)
        {
            // The two halves meet at 0.5 when t = 0.5. t = 0.25 gives 0.0625 and t = 0.75 gives
            // 0.9375.
            return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3.0) / 2f;
        }
    }

    /// <summary>
    /// A single animated scalar: a value that moves toward a target along an easing
    /// curve, driven by one shared 15 ms timer.
    ///
    /// Usage: call AnimateTo(target, ms) on hover/select/expand; read Value in Draw.
    /// </summary>
    internal sealed class AnimValue
    {
        // -- One process-wide timer. Each value invalidates its own owner only.
        private static readonly System.Collections.Generic.List<AnimValue> Active =
            new System.Collections.Generic.List<AnimValue>();
        private static Timer _timer;
        private static bool? _reduced;

        private readonly Control _owner;
        private float _from;
        private float _to;
        private float _value;
        private int _duration;
        private DateTime _start;
        private Func<float, float> _ease;

        /// <summary>Invoked on any frame where this value changed, after Invalidate.</summary>
        public Action Tick;

        public AnimValue(Control owner, float initial)
        {
            _owner = owner;
            _value = _to = _from = initial;
        }

        public float Value { get { return _value; } }
        public float Target { get { return _to; } }
        public bool IsRunning { get { return Active.Contains(this); } }

        /// <summary>Jump without animating.</summary>
        public void Snap(float v)
        {
            _value = _to = _from = v;
            Active.Remove(this);
        }

        public void AnimateTo(float target, int durationMs, Func<float, float> ease)
        {
            // Asking for the same target while running keeps the original start time, so repeated
            // hover events do not restart the curve.
            if (Math.Abs(target - _to) < 0.0001f && IsRunning) return;
            // Already at the target: stop any running animation without firing Tick.
            if (Math.Abs(target - _value) < 0.0001f)
            {
                Snap(target);
                Invalidate();
                return;
            }

            // Jump at once but still fire Tick once, so listeners see the change even without
            // animation.
            if (ReducedMotion || durationMs <= 0)
            {
                Snap(target);
                Invalidate();
                if (Tick != null) Tick();
                return;
            }

            // Starting from the current value rather than the old _from lets a retarget mid-flight
            // continue without a visible jump.
            _from = _value;
            _to = target;
            _duration = durationMs;
            _ease = ease ?? Ease.Out;
            _start = DateTime.UtcNow;
            if (!Active.Contains(this)) Active.Add(this);
            EnsureTimer();
        }

        public void AnimateTo(float target, int durationMs) { AnimateTo(target, durationMs, Ease.Out); }

        private static bool ReducedMotion
        {
            get
            {
                // Read once and cached until RefreshMotionSetting clears it.
                if (_reduced == null) _reduced = Theme.ReducedMotion;
                return _reduced.Value;
            }
        }

        /// <summary>Forces the reduced-motion setting to be read again.</summary>
        public static void RefreshMotionSetting() { _reduced = null; }

        private void Invalidate()
        {
            // Without a handle there is nothing to repaint; Value still updates and is read on the
            // next paint.
            if (_owner == null || _owner.IsDisposed || !_owner.IsHandleCreated) return;
            _owner.Invalidate(); // Invalidate, not Refresh: let WM_PAINT batch.
        }

        private static void EnsureTimer()
        {
            if (_timer == null)
            {
                _timer = new Timer { Interval = 15 };
                _timer.Tick += OnTick;
            }
            if (!_timer.Enabled) _timer.Start();
        }

        private static void OnTick(object sender, EventArgs e)
        {
            DateTime now = DateTime.UtcNow;
            // Iterating backwards means removing entry i, or letting Tick remove its own value,
            // never skips an entry.
            for (int i = Active.Count - 1; i >= 0; i--)
            {
                AnimValue a = Active[i];
                // Example: 75 ms into a 150 ms animation gives t = 0.5.
                float t = (float)((now - a._start).TotalMilliseconds / a._duration);
                if (t >= 1f)
                {
                    a._value = a._to;
                    Active.RemoveAt(i);
                }
                else
                {
                    // Clamping keeps the easing input from going below zero.
                    a._value = a._from + (a._to - a._from) * a._ease(Math.Max(0f, t));
                }

                if (a._owner != null && a._owner.IsDisposed)
                {
                    Active.Remove(a);
                    continue;
                }
                a.Invalidate();
                if (a.Tick != null) a.Tick();
            }
            // EnsureTimer restarts the timer on the next AnimateTo.
            if (Active.Count == 0) _timer.Stop();
        }
    }

}
