namespace Geometry
{
    /// <summary>
    /// Stand-in for the product's hidden string table, whose data is not part of the source:
    /// every id gives a stable token made from the id alone, so code that writes and reads
    /// through the same id agrees. Nothing is decoded.
    /// </summary>
    public static class StringTable
    {
        public static string ReadString(int id)
        {
            return "s" + id;
        }
    }
}
