using System.Drawing;
using System.Globalization;
using System.Xml.Serialization;

namespace Geometry
{
    /// <summary>
    /// XML form of a colour: one ARGB attribute in hex, left out for the empty colour, so that
    /// NoColor reads back as NoColor.
    /// </summary>
    public sealed class ColorRecord
    {
        [XmlAttribute]
        public string Argb { get; set; }

        public static implicit operator Color(ColorRecord record)
        {
            if (record == null || string.IsNullOrEmpty(record.Argb))
                return Color.Empty;
            return Color.FromArgb(int.Parse(record.Argb, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
        }

        public static implicit operator ColorRecord(Color color)
        {
            return new ColorRecord { Argb = color.IsEmpty ? null : color.ToArgb().ToString("X8", CultureInfo.InvariantCulture) };
        }
    }
}
