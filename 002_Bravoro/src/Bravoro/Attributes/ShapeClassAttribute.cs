using Bravoro.Factory;

namespace Bravoro.Attributes
{
    /// The class that defines a shape class attribute which constructors' class generators' should use
    /// to identify which class should use them.
    public sealed class ShapeClassAttribute : System.Attribute
    {
        /// <summary>
        /// Starts as ShapeClass.Undefined so a tag made with the parameterless constructor still
        /// carries a value, and the ShapeClass getter never returns null unless null is assigned
        /// through the setter.
        /// </summary>
        protected ShapeClass _shapeClass = ShapeClass.Undefined;

        /// Default constructor for the attribute. This constructor is defined
        /// to make it possible to create attributes without setting an initial
        /// value.
        public ShapeClassAttribute()
        {
        }

        /// Basic constructor for the attribute that defines the attribute.
        public ShapeClassAttribute(int shapeClass, int shapeType)
        {
            _shapeClass = new ShapeClass(shapeClass, shapeType);
        }

        /// Sub shape constructor for the attribute that defines the attribute.
        public ShapeClassAttribute(int shapeClass, int shapeType, int subShapeType)
        {
            // Third argument sets the sub-type; the two-argument constructor leaves it to
            // ShapeClass's own default.
            _shapeClass = new ShapeClass(shapeClass, shapeType, subShapeType);
        }

        /// An instance of class ShapeClass that indicates what kind of
        /// constructor's class that this attribute indicates.
        public ShapeClass ShapeClass
        {
            get
            {
                return _shapeClass;
            }

            // Settable so the parameterless constructor can be followed by a named property in the
            // attribute usage.
            set
            {
                _shapeClass = value;
            }
        }
    }
}
