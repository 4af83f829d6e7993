namespace Licensing
{
    static class MakerFactory
    {
        static public IAnimation Create(MakerKind kind)
        {
            switch (kind)
            {
                case MakerKind.Animator: return new LayoutAnimator(RegistrySettings.LayoutSpacing);
                case MakerKind.Arranger: return new LayoutArranger(RegistrySettings.LayoutSpacing);
                case MakerKind.Panel: return new PanelMaker(RegistrySettings.LayoutSpacing);
                // Unknown kinds give null rather than throwing, so callers must check the result.
                default: return null;
            }
        }

        static public IAnimation CreateDefault()
        {
            // The stored LayoutKind value is cast to a MakerKind; any value outside the three
            // cases returns null.
            return Create((MakerKind)RegistrySettings.LayoutKind);
        }
    }
}
