using System;

namespace Geometry
{
    /// <summary>
    /// Класс для того чтобы можно было сортировать массив объектов
    /// в соответствии с положением объекта на сцене
    /// </summary>
    sealed class DepthEntry : IComparable<DepthEntry>
    {
        #region Public fields

        public float Depth;

        public ValviVan.GaltaRa.SceneObject Target;

        #endregion Public fields

        #region	Public Methods and Constructors

        public DepthEntry(float z, ValviVan.GaltaRa.SceneObject obj)
        {
            Depth = z;
            Target = obj;
        }

        #endregion
        #region	Base Class Override

        /// <summary>
        /// Sorts by Depth ascending. A null other throws, because other.Depth is read with no
        /// check.
        /// </summary>
        public int CompareTo(DepthEntry other)
        {
            return Depth.CompareTo(other.Depth);
        }

        #endregion
    } // class DepthEntry

} // namespace Geometry
