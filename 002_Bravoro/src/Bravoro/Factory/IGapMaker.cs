/*
 * Extends IMaker with queries that read an opening's height, base elevation, Vector3 cross-section
 * profile and its Gap on a given wall from Visio shapes.
 */
using System.Collections.Generic;
using ValviVan.GaltaRa.Geometric;
using SlimDX;
using Visio = Microsoft.Office.Interop.Visio;

namespace Bravoro.Factory
{
    public interface IGapMaker : IMaker
    {
        /// <summary>
        /// Height of the given opening shape, as a float.
        /// </summary>
        float GetHeight(Visio.Shape shape);

        /// <summary>
        /// 获取指定开口在指定墙体上的精确斜率
        /// </summary>
        Gap GetGap(Visio.Shape shape, Visio.Shape wall);


        /// <summary>
        /// 获取开口的精确截面形状
        /// </summary>
        List<Vector3> GetProfile(Visio.Shape shape);


        /// <summary>
        /// 获取Area的标高
        /// </summary>
        float GetBaseElevation(Visio.Shape shape);



    }
}
