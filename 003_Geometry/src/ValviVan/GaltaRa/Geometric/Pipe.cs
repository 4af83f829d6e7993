/*
 * Sweeps a circle of a given radius along a point path by giving Loft a circular profile built
 * from that radius.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using Geometry;

namespace ValviVan.GaltaRa.Geometric
{
    [Serializable]
    public sealed class Pipe : Loft
    {
        public Pipe()
        {
        }

        /// <summary>
        /// The base receives an empty profile, which is replaced here once _radius is set.
        /// </summary>
        public Pipe(string name, List<Vector3> points, float radius, System.Drawing.Color color)
            : base(name, points, new List<Vector3>(), color)
        {
            _radius = radius;
            BuildProfile();
        }

        [System.Xml.Serialization.XmlAttribute]
        public float Radius
        {
            get { return _radius; }
            set
            {
                _radius = value;
                // The profile is rebuilt before the change notification, so any rebuild that
                // follows sees the new radius.
                BuildProfile();
                OnPropertyChanged(true);
            }
        }

        private void BuildProfile()
        {
            _profile = new List<Vector3>();

            // Steps from 0 to 360 degrees inclusive in 6-degree steps, giving 61 points in the XY
            // plane; the first and last both lie at (radius, 0, 0).
            for (int i = 0; i <= 360; i += 6)
            {
                _profile.Add(new Vector3((float) Math.Cos(BoundingSphereHelper.ToRadian(i))*_radius,
                                         (float) Math.Sin(BoundingSphereHelper.ToRadian(i))*_radius, 0));
            }
        }
    }
}
