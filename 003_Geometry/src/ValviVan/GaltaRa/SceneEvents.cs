namespace ValviVan.GaltaRa
{
    /// <summary>
    /// Events of a scene's object list.
    /// </summary>
    public static class SceneEvents
    {
        public delegate void SceneObjectsChangedHandler(SceneObject obj);
    }
}
