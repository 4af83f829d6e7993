namespace Licensing
{
    static class MakerFactory
    {
        static public IAnimation Create(MakerKind kind)
        {
            switch (kind)
            {
                case MakerKind.Animator: return new LayoutAnimator(RegistrySettings.LineWidth);
                case MakerKind.Arranger: return new LayoutArranger(RegistrySettings.LineWidth);
                case MakerKind.Panel: return new PanelMaker(RegistrySettings.LineWidth);
                // Unknown kinds give null rather than throwing, so callers must check the result.
                default: return null;
            }
        }

        static public IAnimation CreateDefault()
        {
            // The stored MaxRecentFiles value is cast to a MakerKind; any value outside the three
            // cases returns null.
            return Create((MakerKind)RegistrySettings.MaxRecentFiles);
        }
    }
}
