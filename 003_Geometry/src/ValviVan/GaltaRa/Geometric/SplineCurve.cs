using System.Collections.Generic;

namespace ValviVan.GaltaRa.Geometric
{
    /// <summary>
    /// How a spline's end tangents are chosen.
    /// </summary>
    public enum ConnectionState
    {
        Natural
    }

    /// <summary>
    /// A key of a one-dimensional spline: a value at a time, with the slopes into and out of it.
    /// </summary>
    public struct SplineKey
    {
        public SplineKey(float time, float value) : this()
        {
            Time = time;
            Value = value;
        }

        public float Time { get; set; }
        public float Value { get; set; }
        public float TangentIn { get; set; }
        public float TangentOut { get; set; }
    }

    /// <summary>
    /// A one-dimensional cubic Hermite spline through keys ordered by time.
    /// </summary>
    public sealed class SplineCurve
    {
        private readonly List<SplineKey> _controls = new List<SplineKey>();

        public IList<SplineKey> Controls
        {
            get { return _controls; }
        }

        public ConnectionState TangentStart { get; set; }
        public ConnectionState TangentEnd { get; set; }

        /// <summary>
        /// The value at time t; before the first key and after the last the end values hold.
        /// </summary>
        public float Evaluate(float t)
        {
            if (_controls.Count == 0)
                return 0f;
            if (t <= _controls[0].Time)
                return _controls[0].Value;
            for (int i = 1; i < _controls.Count; i++)
            {
                SplineKey k0 = _controls[i - 1], k1 = _controls[i];
                if (t > k1.Time)
                    continue;
                float span = k1.Time - k0.Time;
                if (span <= 0f)
                    return k1.Value;
                float s = (t - k0.Time) / span, s2 = s * s, s3 = s2 * s;
                return (2 * s3 - 3 * s2 + 1) * k0.Value + (s3 - 2 * s2 + s) * k0.TangentOut
                     + (-2 * s3 + 3 * s2) * k1.Value + (s3 - s2) * k1.TangentIn;
            }
            return _controls[_controls.Count - 1].Value;
        }
    }
}
