/*
 * Animates small sphere markers along the rope links of a net and draws them, one per probe in a
 * shared list. Start clears the list, stores timing and appearance settings, seeds probes
 * according to the draw style and starts a 40 ms timer that, while running, asks the listener to
 * forward the particle. Each Render call advances the probes by the wall-clock time since the
 * previous update. In the default style, probes run to the end of a link, are dropped and mark
 * nodes sharing the reached id as generators, which emit fresh probes each period. Dashed probes
 * loop on leaf links, and dotted ones stay put.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using SlimDX;
using ValviVan.Net.NetObjects;
using ValviVan.GaltaRa.Geometric;

namespace Geometry
{
    public sealed class PulseRenderer
    {
        /// <summary>
        /// Start sets this to whether seeding produced any probe, and Reset clears it. The timer
        /// tick only forwards to the listener while it is true.
        /// </summary>
        bool mRunning = false;

        public Sphere Marker = null;
        protected List<NetBase> NetObjects = null;
        protected SceneObjectList Receiver = null;

        LightningScene.DrawStyle mMode;

        Color mCentorColor = Color.Blue;

        /// <summary>
        /// Emission period: in the default style, generators emit again once more than this many
        /// milliseconds have passed since the last emission.
        /// </summary>
        double mTotalTimeMsec = 500;

        /// <summary>
        /// Only links whose Wave is from 0 up to, but not including, this value get probes, both
        /// when seeding and when passing pulses on. With 1, only wave 0 qualifies.
        /// </summary>
        int mBackTrackCount = 1;

        /// <summary>
        /// Serves both as the marker scale in Render and, times ten, as the step between probes
        /// spread along a link.
        /// </summary>
        float mParticleSize = 0.1f;

        /// <summary>
        /// Travel speed in link-length units per second; times 0.001 and the elapsed milliseconds,
        /// it gives the distance moved per update.
        /// </summary>
        double mSpeedMsecSec = 5;

        protected List<DistanceProbe> Particles = new List<DistanceProbe>();

        /// <summary>
        /// Start resets both stamps together, so the first update measures from the start of the
        /// run.
        /// </summary>
        DateTime mLastUpdate = DateTime.Now;
        DateTime mBackTrackTime = DateTime.Now;

        /// <summary>
        /// This is a Windows Forms timer, so Tick runs on the UI thread. It stays disabled until
        /// Start, and Reset does not stop it.
        /// </summary>
        System.Windows.Forms.Timer mTimer = new System.Windows.Forms.Timer()
        {
            Interval = 40,
            Enabled = false
        };

        public PulseRenderer()
        {
            mTimer.Tick += new EventHandler(mTimer_Tick);
        }

        public Sphere MarkerSphere
        {
            set { Marker = value; }
        }

        public List<NetBase> NetObjectList
        {
            set { NetObjects = value; }
        }

        public SceneObjectList Listener
        {
            set { Receiver = value; }
        }

        public float Spacing
        {
            get { return mParticleSize; }
            set { mParticleSize = value; }
        }

        public void Reset()
        {
            mRunning = false;
            Particles.Clear();
        }

        /// <summary>
        /// Ticks after Reset, or after a run that seeded nothing, do nothing because mRunning is
        /// false.
        /// </summary>
        void mTimer_Tick(object sender, EventArgs e)
        {
            if (Receiver == null)
                return;

            if (mRunning)
            {
                Receiver.ForwardParticle();
            }
        }

        public void Render(GraphicsDevice device, RenderOptions options)
        {
            // Zigzag draws nothing. An empty list returns here too, except in the default style,
            // whose generators refill it once pulses have all run off their links.
            if ((Particles.Count == 0 && mMode != default(LightningScene.DrawStyle)) || mMode == LightningScene.DrawStyle.Zigzag)
                return;

            if (mMode == default(LightningScene.DrawStyle))
            {
                ForwardNetObject();
            }
            if (mMode == LightningScene.DrawStyle.Dashed)
            {
                MoveLoopingParticles();
            }

            Vector3 position = Vector3.Zero;
            // The scale is applied first, then the translation per pulse below and the saved world
            // transform last, so the marker size and position are in model units.
            Matrix scaling = Matrix.Scaling(new Vector3(mParticleSize));
            Matrix world = device.WorldTransform;

            // Probes with no hit point are skipped. Each of the others draws the marker sphere,
            // scaled and moved to the hit, so Marker must be set before rendering.
            foreach (DistanceProbe particle in Particles)
            {
                if (!particle.TryGetHit(ref position))
                    continue;

                device.DiffuseColor = new Color4(mCentorColor);
                device.LightingEnabled = true;
                device.WorldTransform = scaling * Matrix.Translation(position) * world;
                Marker.Draw(device, options);
            }

            // Restores the saved transform so drawing after this call is not shifted by the last
            // pulse's translation.
            device.WorldTransform = world;
        }

        /// <summary>
        /// Reset runs first, so probes from an earlier run never mix with the new ones. Dotted and
        /// dashed share the same seeding and differ only in that Render moves dashed probes. Zigzag
        /// seeds nothing and leaves mRunning false.
        /// </summary>
        public void Start(double totalTimeMsec, double speedMsecSec, LightningScene.DrawStyle mode, int backTrackCount, Color color, float size)
        {
            Reset();
            mParticleSize = size;

            mCentorColor = color;
            mBackTrackCount = backTrackCount;

            mBackTrackTime = DateTime.Now;
            mLastUpdate = mBackTrackTime;

            mTotalTimeMsec = totalTimeMsec;
            mSpeedMsecSec = speedMsecSec;

            mMode = mode;

            if (mMode == default(LightningScene.DrawStyle))
            {
                mRunning = EmitFromGenerators();
            }
            if (mMode == LightningScene.DrawStyle.Dashed || mMode == LightningScene.DrawStyle.Dotted)
            {
                mRunning = SpreadParticlesOnLinks();
            }
            mTimer.Start();
        }

        private bool SpreadParticlesOnLinks()
        {
            if (NetObjects == null)
            {
                return false;
            }

            bool bResult = false;
            // Step in curve-length units between probes. With size 0.1 the step is 1, so a link of
            // length 3.5 gets probes at 0, 1, 2 and 3, stored as fractions 0, about 0.29, 0.57 and
            // 0.86.
            float count = mParticleSize * 10;
            foreach (NetBase net in NetObjects)
            {
                // Only leaf objects are taken as links and cast to Rope.
                if (net.NetType != NetBase.NodeType.Leaf)
                {
                    continue;
                }

                Rope link = net as Rope;
                if (link.Wave < 0 || link.Wave >= mBackTrackCount)
                {
                    continue;
                }

                float length = link.CurveLength;

                for (float km = 0; km <= length; km += count)
                {
                    DistanceProbe segmentSet = new DistanceProbe();
                    segmentSet.Source = link;
                    segmentSet.Distance = km / length;
                    Particles.Add(segmentSet);
                    bResult = true;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Advances dashed probes, each by the same distance. A probe passing the end restarts at
        /// fraction 0 rather than keeping the overshoot: on a link of length 10 with speed 5 and 40
        /// ms elapsed, fraction 0.99 gives 9.9 + 0.2 = 10.1, so it goes back to 0. Render ignores
        /// the returned flag.
        /// </summary>
        private bool MoveLoopingParticles()
        {
            DateTime now = DateTime.Now;
            TimeSpan interval = now - mLastUpdate;
            mLastUpdate = now;

            if (Particles.Count > 0)
            {
                float fact = (float)(mSpeedMsecSec * 0.001 * interval.TotalMilliseconds);

                foreach (DistanceProbe ss in Particles)
                {
                    ss.Threshold = 1f;

                    Rope link = ss.Source;
                    float pos = ss.Distance;
                    float length = link.CurveLength;
                    float position = length * pos + fact;
                    if (position >= length)
                    {
                        ss.Distance = 0;
                        continue;
                    }
                    else
                    {
                        ss.Distance = position / length;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Advances default-style probes like the looping ones, but a probe reaching its link end
        /// is removed and passes the pulse on to its destination node through TriggerNextNodes.
        /// Finished probes are collected first and removed after the loop, since the list cannot
        /// change while it is enumerated. Emission is checked even when the list is empty, which is
        /// how a finished wave starts again.
        /// </summary>
        private bool ForwardNetObject()
        {
            if (mMode == LightningScene.DrawStyle.Dotted || mMode == LightningScene.DrawStyle.Zigzag)
                return false;

            bool bResult = false;
            List<DistanceProbe> removeList = new List<DistanceProbe>();
            DateTime now = DateTime.Now;
            TimeSpan interval = now - mLastUpdate;
            TimeSpan sinceLastEmission = now - mBackTrackTime;

            mLastUpdate = now;

            if (Particles.Count > 0)
            {
                float fact = (float)(mSpeedMsecSec * 0.001 * interval.TotalMilliseconds);

                foreach (DistanceProbe ss in Particles)
                {
                    ss.Threshold = 1f;

                    Rope link = ss.Source;
                    float pos = ss.Distance;
                    float length = link.CurveLength;
                    // A link of length 10 at fraction 0.5, with speed 5 and 40 ms elapsed, moves
                    // to 5 + 0.2 = 5.2, which is fraction 0.52. At fraction 0.99 it reaches 10.1
                    // and the probe ends.
                    float position = length * pos + fact;
                    if (position >= length)
                    {
                        removeList.Add(ss);
                        TriggerNextNodes(ss.Node, ss.Source);
                    }
                    else
                    {
                        ss.Distance = position / length;
                    }
                }

                foreach (DistanceProbe ss in removeList)
                {
                    Particles.Remove(ss);
                }
                bResult = true;
            }

            // With a 500 ms period, the first re-emission happens on the first render more than
            // 500 ms after Start. The period then counts from that render.
            if (sinceLastEmission.TotalMilliseconds > mTotalTimeMsec)
            {
                mBackTrackTime = now;
                EmitFromGenerators();
            }
            return bResult;
        }

        /// <summary>
        /// Looks up links attached to the reached node's id and stops at the first one that is not
        /// the link just travelled and lies within the wave range. For that link, every other node
        /// instance sharing the id is marked as a generator, so it emits in the next emission
        /// period. The node itself is never marked, and if no link qualifies nothing changes.
        /// </summary>
        private bool TriggerNextNodes(NetNode node, Rope source)
        {
            Rope[] links = WaveTraversal.FindLinksByNodeId(NetObjects, node.NetId);
            foreach (Rope link in links)
            {
                if (ReferenceEquals(link, source))
                    continue;
                if (link.Wave < 0 || link.Wave >= mBackTrackCount)
                    continue;

                NetNode[] nodes = WaveTraversal.FindNodesById(NetObjects, node.NetId);
                if (nodes == null)
                    return false;

                foreach (NetNode next in nodes)
                {
                    if (!next.TickGenerator && !ReferenceEquals(next, node))
                    {
                        next.TickGenerator = true;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts a probe at fraction 0 on every in-range link of every generator node. The visited
        /// list keeps a link shared by two generators from getting two probes in one call. This
        /// method does not clear the generator flag, so generators emit again each period. Returns
        /// whether any probe was added.
        /// </summary>
        private bool EmitFromGenerators()
        {
            if (NetObjects == null)
                return false;

            List<Rope> visited = new List<Rope>();
            bool bResult = false;
            foreach (NetBase net in NetObjects)
            {
                if (!net.TickGenerator)
                    continue;

                NetNode node = net as NetNode;
                if (node == null)
                    continue;

                Rope[] links = WaveTraversal.FindLinksByNodeId(NetObjects, node.NetId);
                if (links == null)
                    continue;

                foreach (Rope link in links)
                {
                    if (!visited.Contains(link) && link.Wave >= 0 && link.Wave < mBackTrackCount)
                    {
                        DistanceProbe segmentSet = new DistanceProbe();
                        segmentSet.Source = link;
                        // Node is the far end of the link, which TriggerNextNodes uses once the
                        // probe arrives there.
                        segmentSet.Node = link.GetOppositeNode(node);
                        segmentSet.Distance = 0f;
                        Particles.Add(segmentSet);
                        bResult = true;
                        visited.Add(link);
                    }
                }
            }
            return bResult;
        }
    }
}
