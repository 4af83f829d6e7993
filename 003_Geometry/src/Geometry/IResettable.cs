/*
 * Internal contract with one parameterless Reset method and nothing else.
 */
namespace Geometry
{
    interface IResettable
    {
        void Reset();
    }
}
