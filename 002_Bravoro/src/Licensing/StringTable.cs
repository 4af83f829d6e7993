namespace Licensing
{
    /// <summary>
    /// Stand-in for the product's hidden string table, whose data is not part of the source: every
    /// id gives the engine's stable token for that id, whichever method reads it. Nothing is decoded.
    /// </summary>
    public static class StringTable
    {
        public static string Get(int id)
        {
            return Geometry.StringTable.ReadString(id);
        }

        public static string GetString(int id)
        {
            return Geometry.StringTable.ReadString(id);
        }

        public static string GetString2(int id)
        {
            return Geometry.StringTable.ReadString(id);
        }
    }
}
