/*
 * A serializable link between two elements, recorded by their ids and their pages' ids, along with
 * a color and its own id.
 */
using System;
using System.Xml.Serialization;

namespace ValviVan.Collections
{
    [Serializable]
    public sealed class Connection
    {
        /// <summary>
        /// Names Geometry.ColorRecord as the element type XmlSerializer uses for Color.
        /// </summary>
        [XmlElement(Type = typeof(Geometry.ColorRecord))]
        public System.Drawing.Color Color { get; set; }

        public string StartPageId { get; set; }
        public string EndPageId { get; set; }
        public string StartId { get; set; }
        public string EndId { get; set; }

        public string Id { get; set; }
    }
}
