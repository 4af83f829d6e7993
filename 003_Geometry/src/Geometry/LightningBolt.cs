using System;
using ValviVan.Net.NetObjects;

namespace Geometry
{
    /// <summary>
    /// A link of the net drawn as a bolt between two nodes; Rope is the one kind there is.
    /// </summary>
    [Serializable]
    public abstract class LightningBolt : NetBase
    {
        protected LightningBolt()
        {
        }

        protected LightningBolt(string id) : base(id)
        {
        }

        /// <summary>
        /// None draws the bolt unlit, in its flat colour.
        /// </summary>
        public enum BoltKind
        {
            None,
            TN_NONE
        }
    }
}
