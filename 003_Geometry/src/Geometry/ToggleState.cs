/*
 * Internal two-state enum: Off is 0 and On is 1.
 */
namespace Geometry
{
    enum ToggleState
    {
        Off,
        On
    }
}
