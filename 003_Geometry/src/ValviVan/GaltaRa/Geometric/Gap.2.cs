using System;
using System.Collections.Generic;
using SlimDX;

namespace ValviVan.GaltaRa.Geometric
{
    /// <summary>
    /// Data for a gap in a stair: a box, an outline, an angle correction and an extension length.
    /// </summary>
    [Serializable]
    public sealed class Gap
    {
        public Box Box;
        public Vector3 CorrectionAngle;
        public float Extension;
        public List<Vector3> Profile;

        public Gap()
        {
        }

        /// <summary>
        /// Stores the given list itself, not a copy.
        /// </summary>
        public Gap(Box box, List<Vector3> profile)
        {
            Box = box;
            Profile = profile;
        }
    }
}
