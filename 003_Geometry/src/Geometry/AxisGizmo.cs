/*
 * Draws a three-axis marker made of a red, green and blue line running five units from the origin
 * along X, Y and Z. Each line ends in a two-stroke arrowhead, and a text label is projected next
 * to each arrowhead. Attach builds the vertex array, and UpdateStyle and GetBoundingBox both index
 * into that array, so Attach must run before either of them. UpdateStyle places its drawing
 * between SetStyle and Bind and switches lighting off only while it draws.
 */
using System.Drawing;
using ValviVan.GaltaRa;
using ValviVan.GaltaRa.Types;
using SlimDX;
using SlimDX.Direct3D9;
using ValviVan.GaltaRa.Forms.Frames;

namespace Geometry
{
    /******************************************************************************
     * THIS IS A PLAIN FRAME OBJECT
     ******************************************************************************/
    public sealed class AxisGizmo : SceneObject
    {
        #region private members...
        /*************************************************************
        /* Members
        /*************************************************************/
        private VertexPcnt[] vertices; // vertex data for the frame


        //Color
        private Color xAxisColor = Color.Red;
        /// <summary>
        /// The axis colours are read only when SetupVertices runs, so a colour takes effect in the
        /// geometry only when the vertices are rebuilt.
        /// </summary>
        private Color yAxisColor = Color.Green;
        private Color zAxisColor = Color.Blue;


        #endregion

        #region constructor(s)...
        /*************************************************************
         /* Constructors
         /*************************************************************/
        public AxisGizmo() : base()
        {
            // The id comes from string table entry 2824, not from a literal.
            _id = StringTable.ReadString(2824);
        }

        #endregion

        #region public methods...

        /// <summary>
        /// Does the actual drawing. With lighting off, the fixed-function pipeline uses the vertex
        /// colours directly, so each axis shows its own colour instead of a lit material colour.
        /// </summary>
        public override void UpdateStyle(GraphicsDevice device, RenderOptions control)
        {
            SetStyle(device, control);

            // Turn OFF lighting for rendering object
            device.LightingEnabled = false;

            // Draw the axes
            device.InternalDevice.DrawUserPrimitives<VertexPcnt>(PrimitiveType.LineList, 15, vertices);

            // Labels
            Vector3 screenPosition = GeometryUtils.Project(device.DeviceViewport, vertices[5].Position, device.ProjectionTransform, device.ViewTransform, device.WorldTransform);
            // Each label is anchored at the end of one arrowhead stroke (vertex 5, 11 or 17), for
            // example (4.8, -0.1, 0) on the red axis. Project maps that point to viewport
            // coordinates, and only X and Y are kept, with depth set to zero, so the text sits in
            // screen space beside the tip.
            device.DrawText(StringTable.ReadString(2815), new Vector3(screenPosition.X, screenPosition.Y, 0f), control.ClientSize, Color.White);
            screenPosition = GeometryUtils.Project(device.DeviceViewport, vertices[11].Position, device.ProjectionTransform, device.ViewTransform, device.WorldTransform);
            device.DrawText(StringTable.ReadString(2818), new Vector3(screenPosition.X, screenPosition.Y, 0f), control.ClientSize, Color.White);
            screenPosition = GeometryUtils.Project(device.DeviceViewport, vertices[17].Position, device.ProjectionTransform, device.ViewTransform, device.WorldTransform);
            device.DrawText(StringTable.ReadString(2821), new Vector3(screenPosition.X, screenPosition.Y, 0f), control.ClientSize, Color.White);

            // Turn ON lighting for rendering object
            device.LightingEnabled = true;

            // Bind runs after lighting has been restored, which closes the SetStyle/Bind pair
            // opened at the start of the method.
            Bind(device, control);
        }

        // return the bounding boundaries for the object
        public override BoundingBox GetBoundingBox(bool includeSatellites, bool recursive = true)
        {
            // A default box spans only the origin, so the origin is always inside the result.
            // Worked case without satellites: the three anchors (4.8,-0.1,0), (-0.1,4.8,0) and
            // (0,-0.1,4.8) give a box from (-0.1,-0.1,0) to (4.8,4.8,4.8), and merging with the
            // origin box leaves it unchanged.
            BoundingBox bounds = new BoundingBox();
            // Satellite bounds are merged first, and the anchors below are added on top of them.
            if (includeSatellites)
                bounds = BoundingBox.Merge(bounds, BoundingSphereHelper.GetBounds(_satellites, true));

            // Returns the merged boundaries of the satellites with this object
            return BoundingBox.Merge(bounds, BoundingBox.FromPoints(new Vector3[] { vertices[5].Position, vertices[11].Position, vertices[17].Position }));
        }

        /// <summary>
        /// The vertices are built after base.Attach, and each call to Attach replaces the array
        /// with a new one.
        /// </summary>
        public override void Attach(GraphicsDevice device)
        {
            base.Attach(device);
            SetupVertices();
        }


        // Setup vertices needed to draw the axes
        private void SetupVertices()
        {
            // Each consecutive pair of vertices forms one segment for the LineList draw.
            vertices = new VertexPcnt[30];

            //RED----------------------------------------------
            int red = xAxisColor.ToArgb();

            // The shaft runs from the origin to the tip at five units.
            vertices[0] = new VertexPcnt(new Vector3(0f, 0f, 0f), red);
            vertices[1] = new VertexPcnt(Vector3.UnitX * 5f, red);

            // Each arrowhead stroke runs from the tip back 0.2 along the axis and 0.1 to one side.
            // The X and Y arrowheads lie in the XY plane, and the Z arrowhead lies in the YZ
            // plane.
            vertices[2] = new VertexPcnt(new Vector3(5f, 0f, 0f), red);
            vertices[3] = new VertexPcnt(new Vector3(4.8f, 0.1f, 0f), red);

            vertices[4] = new VertexPcnt(new Vector3(5f, 0f, 0f), red);
            vertices[5] = new VertexPcnt(new Vector3(4.8f, -0.1f, 0f), red);


            //GREEN----------------------------------------------
            int green = yAxisColor.ToArgb();

            vertices[6] = new VertexPcnt(new Vector3(0f, 0f, 0f), green);
            vertices[7] = new VertexPcnt(Vector3.UnitY * 5f, green);

            vertices[8] = new VertexPcnt(new Vector3(0f, 5f, 0f), green);
            vertices[9] = new VertexPcnt(new Vector3(0.1f, 4.8f, 0f), green);

            vertices[10] = new VertexPcnt(new Vector3(0f, 5f, 0f), green);
            vertices[11] = new VertexPcnt(new Vector3(-0.1f, 4.8f, 0f), green);


            //BLUE----------------------------------------------
            int blue = zAxisColor.ToArgb();

            vertices[12] = new VertexPcnt(new Vector3(0f, 0f, 0f), blue);
            vertices[13] = new VertexPcnt(Vector3.UnitZ * 5f, blue);

            vertices[14] = new VertexPcnt(new Vector3(0f, 0f, 5f), blue);
            vertices[15] = new VertexPcnt(new Vector3(0f, 0.1f, 4.8f), blue);

            vertices[16] = new VertexPcnt(new Vector3(0f, 0f, 5f), blue);
            vertices[17] = new VertexPcnt(new Vector3(0f, -0.1f, 4.8f), blue);

        }

        #endregion
    }
}
