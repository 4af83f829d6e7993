namespace Licensing
{
    /// <summary>
    /// The add-in's licensed modules (keys of LicenseManager2.ModuleStates). ApplyLicense sets the
    /// first six from licence bits 1 to 6; the others are separate modules that no code enables.
    /// </summary>
    internal enum FeatureFlags
    {
        LicenseFeature = 1,
        ApplyAngles = 2,
        Synchronize = 3,
        ModuleFour = 4,
        ModuleFive = 5,
        ModuleSix = 6,
        ModelManager,
        TraceLinks,
        Generic,
        Visualization3D,
        NetworkFeature,
        LinavStructs,
        CabinetDepth,
        Print,
        SaveSceneFiles,
        ModifyDocumentAndShapes
    }
}
