using System;
using System.Collections.Generic;
using ValviVan.GaltaRa.Types;
using SlimDX;
using System.Runtime.InteropServices;
using System.Drawing;
using SlimDX.Direct3D9;

namespace Geometry
{
    /// <summary>
    /// Абстрактный класс сетки из треугольников для вывода.
    /// </summary>
    public abstract class TriangleMesh: IDisposable
    {
        #region Private

        /// <summary>
        /// Индексы вершин для отрисовки
        /// </summary>
        List<UInt16> _indices = new List<UInt16>();

        /// <summary>
        /// Вершины (позиция, нормаль)
        /// для передачи устройству Direct3D
        /// </summary>
        List<MeshVertex> m_data = new List<MeshVertex>();

        GraphicsDevice _device;

        #endregion Private

        /// <summary>
        /// The vertices and indices, for objects built from a mesh.
        /// </summary>
        internal IList<MeshVertex> Vertices
        {
            get { return m_data; }
        }

        internal IList<UInt16> Indices
        {
            get { return _indices; }
        }

        #region Protected

        protected TriangleMesh()
        {
        }

        /// <summary>
        /// Возвращает кол-во вершин в объекте
        /// </summary>
        protected int VertexCount
        {
            get { return m_data.Count; }
        }

        /// <summary>
        /// Добавляет вершину с нормалью в коллекцию вершин
        /// </summary>
        protected void AddVertex(Vector3 position, Vector3 normal)
        {
            // Z of the normal is negated before storing; callers pass normals in their own
            // convention and get them flipped here.
            normal.Z = -normal.Z;
            m_data.Add(new MeshVertex(position, normal));
        }

        protected void AddIndex(int index)
        {
            // Indices are stored as 16 bits for Format.Index16, so values above 65535 are
            // rejected. Negative values are not checked and wrap on the cast.
            if (index > UInt16.MaxValue)
                throw new ArgumentOutOfRangeException("index");
 
            _indices.Add((UInt16)index); // index integer -> UInt16... 
        }

        /// <summary>
        /// The device saved here is the one the Draw overload with matrices uses; that overload
        /// must not be called before this.
        /// </summary>
        protected void SetContext(GraphicsDevice device)
        {
            _device = device;
        }

        #endregion Protected

        #region Virtual

        public virtual void Dispose()
        {

        }

        #endregion

        #region Public

        /// <summary>
        /// Вывод фигуры на экран
        /// </summary>
        /// <param name="device">Устройство вывода</param>
        public void Draw(GraphicsDevice device)
        {
            // Primitive count is the index count divided by 3; a remainder of 1 or 2 indices is
            // left out.
            device.DrawUserPrimitives<MeshVertex>(
                PrimitiveType.TriangleList,
                0,
                m_data.Count,
                _indices.Count / 3,
                _indices.ToArray(),
                Format.Index16,
                m_data.ToArray(),
                Marshal.SizeOf(typeof(VertexPcnt)));
        }


        /// <summary>
        /// Вывод фигуры на экран
        /// </summary>
        /// <param name="world">Мировое преобразование</param>
        /// <param name="view">Обзор</param>
        /// <param name="projection">Проекция</param>
        /// <param name="color">Цвет</param>
        public void Draw(Matrix world, Matrix view, Matrix projection, Color color)
        {
            _device.WorldTransform = world;
            _device.ViewTransform = view;
            _device.ProjectionTransform = projection;
            _device.DiffuseColor = (Color4)color;
            _device.DiffuseAlpha = color.A / 255.0f;

            _device.LightingEnabled = false;
            
            // Blending is turned on only for partly transparent colours, for example A = 128 gives
            // alpha 0.5.
            _device.AlphaBlending = color.A < 255;  //требуется ли смешение?
            Draw(_device);
            
            // Lighting is forced back on afterwards instead of restoring its earlier state;
            // AlphaBlending is left as set.
            _device.LightingEnabled = true;
        }

        #endregion Public

    } // class TriangleMesh

} // namespace Geometry
