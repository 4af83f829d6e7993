/*
 * Groups ropes and nodes into one surface and derives a shared water level from the fixed ropes.
 * Callers fill the lists with AddNode and AddRope, then call UpdateWaterLevels. It sorts the ropes
 * by planar length and sets each fixed rope's Width from its highest Z plus a length-scaled power
 * term. It then lifts later crossing fixed ropes above earlier ones and builds each fixed rope's
 * arc curve. Update empties both lists, so the surface must be refilled before the next pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValviVan.Net.NetObjects;

namespace Geometry
{
    /// <summary>
    /// group of ropes sharing a common water level
    /// </summary>
    public sealed class WaterSurface : NetBase 
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="nm"></param>
        public WaterSurface(string nm = "") : base(nm)
        {
            _type = NetBase.NodeType.Group;
        }
        
        float _startRate;
        /// <summary>
        /// largest planar length of the fixed ropes
        /// </summary>
        float _maxLength;
        protected float waterLevel;
        protected float peakLevel;
        /// <summary>
        /// smallest planar length of the fixed ropes
        /// </summary>
        float _minLength;
        /// <summary>
        /// _startRate and _endRate are only read as their larger value, which is the planar length
        /// at which the power term reaches full strength.
        /// </summary>
        float _endRate;
        List<Rope> _ropes = new List<Rope>();
        /// <summary>
        /// Baseline for the water level; UpdateWaterLevels may add 0.2 to it, and that increase is
        /// stored here, so it carries into later calls.
        /// </summary>
        protected float spacing = 2f;
        List<NetNode> _nodes = new List<NetNode>();

        public float EndRate { set { _endRate = value; } }
        public float StartRate { set { _startRate = value; } }

        /// <summary>
        /// setting the water level also sets the peak level
        /// </summary>
        public float WaterLevel
        {
            get
            {
                return waterLevel;
            }
            set
            {
                // Only this setter writes peakLevel, so PeakLevel keeps the last value assigned
                // here even after UpdateWaterLevels changes waterLevel.
                waterLevel = peakLevel = value;
            }

        }

        public float PeakLevel
        {
            get
            {
                return peakLevel;
            }
        }

        public float Spacing
        {
            get
            {
                return spacing;
            }
            set
            {
                spacing = value;
            }
        }

        /// <summary>
        /// Returns the live list, so entries added through it skip the null check in AddNode.
        /// </summary>
        public List<NetNode> Nodes
        {
            get
            {
                return _nodes;
            }
        }

        public List<Rope> Ropes
        {
            get
            {
                return _ropes;
            }
        }

        /// <summary>
        /// adds a node to the surface
        /// </summary>
        /// <param name="node"></param>
        public void AddNode(NetNode node)
        {
            if (node == null)
                return;

            _nodes.Add(node);
        }

        /// <summary>
        /// adds a rope to the surface
        /// </summary>
        /// <param name="rope"></param>
        public void AddRope(Rope rope)
        {
            if (rope == null)
                return;

            _ropes.Add(rope);
        }
        public override void Update()
        {
            _nodes.Clear();
            _ropes.Clear();
        }

        /// <summary>
        /// checks if the rope is connected to any node of the surface
        /// </summary>
        /// <param name="rope"></param>
        /// <returns></returns>
        public bool AnyNodeMatches(Rope rope)
        {           
            // Linear scan that returns false when no nodes are present; rope must not be null.
            foreach (var n in _nodes)
            {
                if (rope.IsConnectedTo(n))
                    return true;
            }
            return false;
        }


        /// <summary>
        /// checks if the node belongs to the surface
        /// </summary>
        public bool ContainsNode(NetNode node)
        {            
            foreach (var n in _nodes)
            {
                // Matching uses the node's own Equals, so a type that overrides equality decides
                // what counts as contained.
                if (n.Equals(node))
                    return true;
            }
            return false;
        }
                

        /// <summary>
        /// call this function after you finished
        /// adding your nodes and ropes
        /// </summary>
        public void UpdateWaterLevels(GraphicsDevice device, float dt, float powerV)
        {
            // With no fixed ropes, float.MinValue serves as the sentinel and no widths or curves
            // are touched.
            var fixedCount = _ropes.Count(d => d.Kind == Rope.ConnectionKind.Fixed);

            if (fixedCount == 0)
            {
                waterLevel = float.MinValue;
                return;
            }

            // find length limits of the fixed ropes
            _minLength = float.MaxValue;
            _maxLength = float.MinValue;

            foreach (var rope in _ropes)
            {
                if (rope.Kind != Rope.ConnectionKind.Fixed)
                    continue;

                var length = rope.PlanarLength;
                _minLength = Math.Min(_minLength, length);
                _maxLength = Math.Max(_maxLength, length);
            }

            waterLevel = spacing;

            // Ascending sort by planar length, so in the crossing pass index j > i means rope j is
            // at least as long as rope i. List.Sort is not stable, so equal lengths may change
            // places. The sort also reorders the list that Ropes exposes.
            _ropes.Sort(delegate (Rope a, Rope b)
            {
                if (a == b)
                    return 0;

                if (a.PlanarLength > b.PlanarLength)
                    return 1;

                if (a.PlanarLength < b.PlanarLength)
                    return -1;

                return 0;
            });

            var distortionLimit = 0.3f;


            // Holds the largest absolute Z difference between the two endpoints of any fixed rope.
            var maxDeltaDistance = float.MinValue;

            foreach (var rope in _ropes)
            {
                if (rope.Kind != Rope.ConnectionKind.Fixed)
                    continue;

                var p0 = rope.NodeA.Place;
                var p1 = rope.NodeB.Place;

                var dz = p0.Z - p1.Z;
                dz = Math.Abs(dz);
                maxDeltaDistance = Math.Max(maxDeltaDistance, dz);
            }

            // When every fixed rope is almost level, the baseline rises, for example from spacing
            // 2 to 2.2 for both waterLevel and spacing.
            if (maxDeltaDistance < 0.05f)
                waterLevel = spacing = waterLevel + 0.2f;

            foreach (var rope in _ropes)
            {
                if (rope.Kind == Rope.ConnectionKind.Fixed)
                    rope.Width = spacing;
            }

            foreach (var rope in _ropes)
            {
                if (rope.Kind != Rope.ConnectionKind.Fixed)
                    continue;

                rope.UpdateLengths();
                rope.Width = rope.GetMaxZ();

                var length = rope.PlanarLength;

                // Planar length is clamped to [0, max rate] and divided by it; length 5 with max
                // rate 10 gives 0.5, so powerV 2 adds 1 to Width.
                var ratio = GetRatio(length, Math.Max(_endRate, _startRate));

                rope.Width += ratio * powerV;

                // waterLevel only grows from the baseline, ending at the highest rope Width seen.
                if (rope.Width > waterLevel)
                    waterLevel = rope.Width;

            }
            // Adds a 0.2 margin above the highest width before the crossing pass, which may raise
            // the level further without that margin.
            waterLevel += 0.2f;


            // raise ropes that cross a shorter rope above it
            for (var i = 0; i < _ropes.Count; i++)
            {
                if (_ropes[i].Kind != Rope.ConnectionKind.Fixed)
                    continue;

                for (var j = i + 1; j < _ropes.Count; j++)
                {
                    if (_ropes[j].Kind == Rope.ConnectionKind.Fixed)
                    {
                        // For each crossing pair, the later rope is raised to the earlier rope's
                        // width plus 0.3 when it is lower, e.g. 1.0 and 1.1 become 1.0 and 1.3.
                        // Because i advances in order, a lifted rope can in turn lift longer ropes
                        // after it.
                        var crosses = _ropes[i].Intersects(_ropes[j]);


                        if (crosses)
                        {
                            var liftedWidth = _ropes[i].Width + distortionLimit;
                            if (liftedWidth > _ropes[j].Width)
                            {
                                _ropes[j].Width = liftedWidth;
                                if (liftedWidth > waterLevel)
                                    waterLevel = liftedWidth;
                            }
                        }


                    }
                }


            }

            foreach (var rope in _ropes)
            {
                if (rope.Kind != Rope.ConnectionKind.Fixed)
                    continue;
                // Curves are built only here because the crossing pass may still change the widths
                // of later ropes.
                rope.BuildCurve(rope.Width, dt, Rope.RopeShape.Arc, device);
            }
        }
        /// <summary>
        /// Maps v, clamped into [minimal, max], onto 0..1 and returns 0 for an empty range; v 7
        /// with range 5..10 gives 0.4.
        /// </summary>
        protected float GetRatio(float v, float max, float minimal)
        {
            if (max == minimal)
                return 0;

            if (v < minimal)
                v = minimal;
            if (v > max)
                v = max;
            var a = v - minimal;
            var o = a / (max - minimal);
            return o;
        }

        /// <summary>
        /// Returns v, clamped into [0, max], divided by max, or 0 when max is not positive.
        /// </summary>
        protected float GetRatio(float v, float max)
        {
            if (max <= 0)
                return 0;

            if (v < 0)
                v = 0;
            if (v > max)
                v = max;

            var b = v / max;
            return b;
        }

        /// <summary>
        /// Uses the same normalization as the three-argument GetRatio, then scales it into
        /// [targetMinimal, targetMax]; v 7 with range 5..10 and target 0..20 gives 8. An empty
        /// source range yields targetMinimal.
        /// </summary>
        protected float LerpByRatio(float v, float max, float minimal, float targetMax, float targetMinimal)
        {
            if (max == minimal)
                return targetMinimal;

            if (v < minimal)
                v = minimal;
            if (v > max)
                v = max;
            var a = v - minimal;
            var b = a / (max - minimal);
            var c = (targetMax - targetMinimal) * b;
            return c + targetMinimal;
        }
    }
}
