namespace Licensing
{
    /// <summary>
    /// A layout of a document's pages in its 3D scene: Arrange places the page objects, moving them
    /// there step by step when animated, and LayoutComplete tells that they are in place.
    /// </summary>
    interface IAnimation
    {
        void Arrange(DiagramSynchronizer synchronizer, bool animate = false);

        event Bravoro.LayoutManagers.LayoutCompleteDelegate LayoutComplete;
    }

    /// <summary>
    /// The layouts by their stored index: stack, tape and plane.
    /// </summary>
    enum MakerKind
    {
        Animator,
        Arranger,
        Panel
    }
}
