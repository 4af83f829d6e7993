/*
 * Builds a swept surface by carrying a 2D profile polygon along a smoothed guide path. Rebuild
 * smooths the stored control points into a curve, and BuildDisplay places a transformed copy of
 * the profile at each guide corner. It then turns each profile vertex's track into its own curve,
 * and AddSideFaces stitches neighbouring curves into quads. The three steps must run in that
 * order, because each one reads the lists the previous one filled. Pipe reuses all of this and
 * only supplies a circular profile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SlimDX;
using Geometry;

namespace ValviVan.GaltaRa.Geometric
{
    [Serializable]
    public class Loft:GeometricObject
    {
        private const bool DebugMode = false;
        protected bool _createInnerSide;
        protected SmoothCurve _guide;
        protected List<Vector3> _points;
        protected List<Vector3> _profile;
        protected float _radius;
        /// <summary>
        /// One curve per profile vertex, holding that vertex's successive positions along the
        /// guide; BuildDisplay fills it and AddSideFaces reads it.
        /// </summary>
        protected List<SmoothCurve> _curves = new List<SmoothCurve>();
        protected List<SmoothCurve> _pcurves = new List<SmoothCurve>();
        /// <summary>
        /// Placed profile copies in guide order: one at the start, two per interior guide point
        /// (before and after the turn) and one at the end, so n smooth points give 2n-2 copies.
        /// </summary>
        protected List<List<Vector3>> _profiles = new List<List<Vector3>>();
        /// <summary>
        /// Stays 0 unless the smoothness constructor is used, and is passed to the SmoothCurve
        /// built in Rebuild.
        /// </summary>
        private float _smoothness;

        public Loft()
        {
        }

        public Loft(string name, List<Vector3> points, List<Vector3> profile, Color color)
            : base(name)
        {
            _points = points;
            _color = color;
            _profile = profile;
            // Any alpha below 255 marks the object as transparent.
            _isTransparent = _color.A < 255;
        }

        public Loft(string name, List<Vector3> points, List<Vector3> profile, Color color, float smoothness)
            : this(name, points, profile, color)
        {
            _smoothness = smoothness;
        }

        public Loft(string name, SmoothCurve points, List<Vector3> profile, Color color)
            : base(name)
        {
            _guide = points;
            _color = color;
            _profile = profile;
        }

        [System.Xml.Serialization.XmlAttribute]
        public bool CreateInnerSide
        {
            get { return _createInnerSide; }
            set
            {
                _createInnerSide = value;
                OnPropertyChanged(true);
            }
        }

        /// <summary>
        /// Exposes the raw control points rather than the smoothed curve, so serialization keeps
        /// only the input and Rebuild regenerates the curve.
        /// </summary>
        [System.Xml.Serialization.XmlArray]
        public List<Vector3> Guide
        {
            get { return _points; }
            set { _points = value; }
        }

        [System.Xml.Serialization.XmlArray]
        public List<Vector3> Profile
        {
            get { return _profile; }
            set { _profile = value; }
        }

        /// <summary>
        /// The order matters: the smoothed points must exist before BuildDisplay, and the curves
        /// before AddSideFaces, which feeds the vertices and indices that RebuildBuffers then
        /// uploads.
        /// </summary>
        public override void Rebuild(GraphicsDevice device)
        {
            base.Rebuild(device);
            _guide = new SmoothCurve(String.Empty, _points, Color.Cyan, _smoothness);
            _guide.GenerateSmoothPoints();
            BuildDisplay();
            AddSideFaces();
            RebuildBuffers(device);
        }

        public override void Render(GraphicsDevice device, RenderOptions options)
        {
            // Base rendering is wrapped between ExportState and ImportState on the same device and
            // options.
            ExportState(device, options);
            base.Render(device, options);
            ImportState(device, options);
        }

        /// <summary>
        /// Sets _radius to half the largest distance between any two profile points, checking all
        /// pairs; for a circle of radius r this is diameter 2r halved to r. The search starts from
        /// the current _radius, so a larger existing value survives.
        /// </summary>
        protected void ComputeRadius()
        {
            for (int i = 0; i < _profile.Count; i++)
            {
                for (int j = i + 1; j < _profile.Count; j++)
                {
                    float distance = Vector3.Distance(_profile[i], _profile[j]);

                    if (distance <= _radius)
                        continue;

                    _radius = distance;
                }
            }

            _radius /= 2f;
        }

        /// <summary>
        /// Walks the smoothed guide, moving and rotating the profile segment by segment, then
        /// intersects matching vertices of consecutive copies to get each curve's corner points.
        /// </summary>
        private void BuildDisplay()
        {
            // At least two smoothed points are needed to form the first segment direction.
            if (_guide.SmoothPoints.Count < 2)
                throw new ArgumentException("Missing reference points.");

            _curves.Clear();
            _profiles.Clear();

            for (int i = 0; i < _profile.Count; i++)
            {
                // Each curve starts empty and gets points only through AddCurvesPoint and the
                // intersection loop below.
                _curves.Add(new SmoothCurve(String.Empty, new List<Vector3>(), _color, 1f));
            }

            Vector3 lastVectorB;
            Vector3 b;
            Vector3 c;
            List<Vector3> newProfile;
            // Carries the offset the previous corner's second copy already advanced, so the next
            // translation subtracts it and does not overshoot.
            float gapProfile = 0f;
            Vector3 vectorA = _guide.SmoothPoints[0];
            Vector3 vectorB = _guide.SmoothPoints[1];
            Vector3 vectorAB = vectorB - vectorA;
            lastVectorB = vectorAB;
            b = vectorA;
            c = vectorB;

            // First copy: the profile oriented along the first segment and placed at the first
            // guide point.
            newProfile = TransformProfile(_profile, vectorAB, vectorA);
            _profiles.Add(newProfile);

            for (int i = 1; i < _guide.SmoothPoints.Count - 1; i++)
            {
                vectorA = _guide.SmoothPoints[i];
                vectorB = _guide.SmoothPoints[i + 1];
                vectorAB = vectorB - vectorA;

                // The turn axis is perpendicular to the incoming and outgoing segments; collinear
                // segments give a zero cross product and are treated as no turn.
                Vector3 cross = Vector3.Cross(lastVectorB, vectorAB);
                cross.Normalize();
                float angle;

                if (cross != Vector3.Zero)
                    angle = BoundingSphereHelper.GetAngle(lastVectorB, vectorAB, cross);
                else angle = 0;

                float absAngle = Math.Abs(angle);
                
                // Tiny separation between the two copies at a corner; it drops to 0 when the
                // outgoing segment is shorter than it.
                float profileGapSize = float.Epsilon;

                if (profileGapSize > vectorAB.Length())
                {
                    profileGapSize = 0;
                }
                
                Vector3 normFirstPift = Vector3.Normalize(lastVectorB);
                // Moves the copy along the incoming segment to its end, minus both gaps, so it
                // lands at the corner before the turn.
                Vector3 firstGap = normFirstPift * (lastVectorB.Length() - gapProfile - profileGapSize);

                newProfile = TransformProfileIn(newProfile, firstGap);
                _profiles.Add(newProfile);

                // Rotates the copy around c, which here is the current corner point guide[i], by
                // the turn angle.
                newProfile = TransformProfile(newProfile, c, cross, absAngle);

                Vector3 normSecondPift = Vector3.Normalize(vectorAB);
                // Pushes the turned copy slightly along the outgoing segment, so the two copies at
                // a corner differ and each pair defines a line.
                Vector3 secondGap = normSecondPift * profileGapSize * 2;

                newProfile = TransformProfileIn(newProfile, secondGap);
                _profiles.Add(newProfile);

                lastVectorB = vectorAB;
                b = vectorA;
                c = vectorB;
                gapProfile = profileGapSize;
            }

            vectorA = _guide.SmoothPoints[_guide.SmoothPoints.Count - 2];
            vectorB = _guide.SmoothPoints[_guide.SmoothPoints.Count - 1];
            vectorAB = vectorB - vectorA;
            Vector3 normLastPift = Vector3.Normalize(vectorAB);
            // c - b is the last segment vector; subtracting the gap already applied puts the final
            // copy on the last guide point.
            Vector3 lastGap = c - b - normLastPift*gapProfile;

            newProfile = TransformProfileIn(newProfile, lastGap);
            _profiles.Add(newProfile);

            AddCurvesPoint(_profiles[0]);

            // Copies are read in steps of two: lines from copy i to i+1 and from i+2 to i+3 meet
            // near a corner. With 4 smoothed points there are 6 copies, so i = 0 and 2 give the
            // two interior corners.
            for (int i = 0; i < _profiles.Count - 3; i += 2)
            {
                List<Vector3> face1 = _profiles[i];
                List<Vector3> face2 = _profiles[i + 1];
                List<Vector3> face3 = _profiles[i + 2];
                List<Vector3> face4 = _profiles[i + 3];

                for (int j = 0; j < face1.Count; j++)
                {
                    Vector3 vA = face1[j];
                    Vector3 vB = face2[j];
                    Vector3 vC = face3[j];
                    Vector3 vD = face4[j];
                    // A corner point is added only when the helper returns one, so a curve can end
                    // up with fewer points than the others.
                    Vector3? intersection = BoundingSphereHelper.ClosestPointBetweenLines(vA, vB, vC, vD);

                    if (intersection != null)
                        _curves[j].Points.Add(intersection.Value);
                
                }
            }

            // Every curve ends at the last copy, matching the first copy added before the loop.
            AddCurvesPoint(_profiles[_profiles.Count - 1]);
        }

        /// <summary>
        /// Returns a new list with every point shifted by translate; the input list is left as is.
        /// </summary>
        private List<Vector3> TransformProfileIn(List<Vector3> profile, Vector3 translate)
        {
            return (from point in profile
                    select Vector3.TransformCoordinate(point, Matrix.Translation(translate))).ToList();
        }

        private List<Vector3> TransformProfile(List<Vector3> profile, Vector3 matrixInteseccion, Vector3 matrixAxis,
                                               float matrixAngle)
        {
            // With SlimDX's row-vector order this moves the pivot to the origin, rotates, then
            // moves it back, so the rotation is about matrixInteseccion.
            Matrix transform = Matrix.Translation(-matrixInteseccion)*Matrix.RotationAxis(matrixAxis, matrixAngle)*Matrix.Translation(matrixInteseccion);

            return (from point in profile
                    select Vector3.TransformCoordinate(point, transform)).ToList();
        }

        /// <summary>
        /// Orients the profile along vector at vectorTranslate through ToLookAt, using vM as a
        /// helper perpendicular to the direction.
        /// </summary>
        private List<Vector3> TransformProfile(List<Vector3> profile, Vector3 vector, Vector3 vectorTranslate)
        {
            Vector3 matrixAxis = Vector3.Normalize(vector);

            Vector3 vM = Vector3.Zero;

            // The sign of X picks +Z or -Z so that vM's direction stays consistent for segments
            // pointing either way along X.
            if (vector.X > 0)
            {
                vM = Vector3.Cross(vector, Vector3.UnitZ);
            }
            else
            {
                vM = Vector3.Cross(vector, -Vector3.UnitZ);
            }

            // A segment parallel to Z crosses Z to zero, so X is used instead; for (0,0,5) this
            // gives (0,5,0).
            if (vM == Vector3.Zero)
            {
                if (vector.Z > 0)
                {
                    vM = Vector3.Cross(vector, Vector3.UnitX);
                }
                else
                {
                    vM = Vector3.Cross(vector, -Vector3.UnitX);
                }
            }
            
            return (from point in profile
                    select Vector3.TransformCoordinate(point, BoundingSphereHelper.ToLookAt(vectorTranslate, matrixAxis, vM))).ToList();
        }

        /// <summary>
        /// Appends the i-th profile point to the i-th curve, which assumes the profile has at least
        /// as many points as there are curves.
        /// </summary>
        private void AddCurvesPoint(List<Vector3> profile)
        {
            for (int i = 0; i < _curves.Count; i++)
            {
                _curves[i].Points.Add(profile[i]);
            }
        }

        /// <summary>
        /// Joins each curve with its neighbour, wrapping the first curve to the last, into one quad
        /// per point step; each quad is two triangles over four new vertices.
        /// </summary>
        protected virtual void AddSideFaces()
        {
            if (_curves.Count < 2)
                throw new ArgumentException("Missing cubic spline.");

            for (int i = 0; i < _curves.Count; i++)
            {
                List<Vector3> sideA = i != 0 ? _curves[i - 1].Points : _curves[_curves.Count - 1].Points;
                List<Vector3> sideB = i == 0 ? _curves[0].Points : _curves[i].Points;

                // Points of sideA and sideB are matched by index, so sideB needs at least as many
                // points as sideA.
                for (int j = 1; j < sideA.Count; j++)
                {
                    // The face normal comes from the step across to the other curve crossed with
                    // the step along the curve.
                    Vector3 normal = Vector3.Cross(sideA[j] - sideB[j], sideA[j] - sideA[j - 1]);
                    normal.Normalize();

                    // The inner face uses the reversed vertex order and the opposite normal to the
                    // outer face. Indices are taken from CurrentVertex before the four vertices
                    // are added.
                    if (CreateInnerSide)
                    {
                        AddVertexIndex(CurrentVertex);
                        AddVertexIndex(CurrentVertex + 1);
                        AddVertexIndex(CurrentVertex + 2);
                        AddVertexIndex(CurrentVertex);
                        AddVertexIndex(CurrentVertex + 2);
                        AddVertexIndex(CurrentVertex + 3);
                        AddVertex(sideA[j], normal);
                        AddVertex(sideA[j - 1], normal);
                        AddVertex(sideB[j - 1], normal);
                        AddVertex(sideB[j], normal);
                    }

                    AddVertexIndex(CurrentVertex);
                    AddVertexIndex(CurrentVertex + 1);
                    AddVertexIndex(CurrentVertex + 2);
                    AddVertexIndex(CurrentVertex);
                    AddVertexIndex(CurrentVertex + 2);
                    AddVertexIndex(CurrentVertex + 3);
                    AddVertex(sideB[j], -normal);
                    AddVertex(sideB[j - 1], -normal);
                    AddVertex(sideA[j - 1], -normal);
                    AddVertex(sideA[j], -normal);
                }
            }

            // Called after all faces are added, so subclasses can work on the finished geometry.
            OnGeometryBuilt();
        }

        protected virtual void OnGeometryBuilt()
        {
        }
    }
}
