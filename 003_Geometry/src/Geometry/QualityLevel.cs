/*
 * Three ordered quality levels, where Low is zero and so is the default.
 */
namespace Geometry
{
    public enum QualityLevel
    {
        Low,
        Medium,
        High
    }
}
