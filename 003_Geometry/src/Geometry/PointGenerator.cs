using System;
using System.Collections.Generic;
using ValviVan.GaltaRa.Types;
using SlimDX;

namespace Geometry
{
    /// <summary>
    /// Класс содержит методы, которые создают наборы точек:
    /// случайные и расположенные в узлах сетки.
    /// </summary>
    public sealed class PointGenerator
    {
        /// <summary>
        /// Генератор случайных чисел
        /// </summary>
        static readonly Random R = new Random();


        /// <summary>
        /// Each coordinate is scale*(0.5 - r) with r in [0, 1), so it lies in (-scale/2, scale/2].
        /// A count of zero or less gives an empty list.
        /// </summary>
        public static List<IPoint> RandomPoints(
            int verticesCount,
            double scale)
        {
            List<IPoint> vert = new List<IPoint>();

            for (int i = 0; i < verticesCount; ++i)
                vert.Add(new IPoint(
                    scale *
                    (
                         0.5 -
                         R.NextDouble()
                    ), scale *
                    (
                         0.5 -
                         R.NextDouble()
                    )
                    )); //Random coordinates in the unit.

            
            return vert;
        }


        /// <summary>
        /// Создаёт точки в узлах квадратной сетки
        /// </summary>
        /// <param name="verticesCount">Число ячеек по каждой стороне</param>
        /// <param name="scale">Размер сетки</param>
        /// <returns>Список точек</returns>
        public static List<IPoint> GridPoints(
            int verticesCount,
            double scale)
        {
            double x = 0, y;
            
            // The grid has verticesCount+1 nodes per side, from scale/2 down to -scale/2. For
            // verticesCount = 2 and scale = 10 the coordinates are 5, 0 and -5, which gives 9
            // points. With verticesCount = 0 the step is infinite or NaN.
            double step = scale/(double)verticesCount;
            double first = 0.5 * scale;

            List<IPoint> vert = new List<IPoint>();
            for (int i=0; i<verticesCount+1;i++)
            {
                // Points are added row by row, with the first coordinate fixed for each row and
                // the second changing within it.
                x = first - i * step;
                for (int k = 0; k < verticesCount+1; k++)
                {
                    y = first - k * step;
                    vert.Add(new IPoint(
                        x,
                        y
                        ));
                }
            }

            return vert;
        }

    } // class PointGenerator

} // namespace Geometry
