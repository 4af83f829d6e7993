/*
 * Three link styles, Straight, Elbow and Curved, with default values 0 to 2.
 */
using System.Windows.Forms;

namespace Geometry
{
    public enum LinkStyle
    {
        Straight,
        Elbow,
        Curved
    }
}
