/*
 * Defines a parameterless, void callback type for signalling that layout completed.
 */
namespace Bravoro.LayoutManagers
{
    public delegate void LayoutCompleteDelegate();
}
