/*
 * Holds a shape catalog entry that XML serialization writes out with an optional 3D model
 * reference and placement parameters; fields marked XmlIgnore exist only at run time. Equality and
 * hashing rest on Id alone. GetCustomCopy returns a copy flagged custom, with its own model and
 * parameter objects.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using SlimDX;

namespace Bravoro.Factory
{
    [Serializable]
    public sealed class ShapeInfo
    {
        #region Fields

        public string Id;
        public string Id3D;
        public string Class;
        public SizeF MasterSize;
        [XmlIgnore] public string DisplayName;
        public bool IsCustom;
        //статус
        public bool PutOnTable;
        public bool HangOnWall;
        public bool LinksToCenter;

        [XmlElement] public ModelInfo Model;
        [XmlElement] public ModelParameters ModelParams;
        [XmlIgnore] public Image Image;
        [XmlIgnore] public SizeF ShapeSize;
        [XmlIgnore] public float Factor;
        [XmlIgnore] public bool IsRemoved;

        #endregion

        #region Properties

        [XmlIgnore]
        public bool HasModel
        {
            get { return Model != null; }
        }

        #endregion

        #region ToString/Equals/GetHashCode etc.

        public override string ToString()
        {
            return DisplayName;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact runtime type, so an object of another type never equals this one,
            // even with the same Id.
            if (obj.GetType() != typeof(ShapeInfo)) return false;
            return Equals((ShapeInfo)obj);
        }

        public bool Equals(ShapeInfo other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Only Id decides; two entries with null Id are equal, since static object.Equals
            // treats two nulls as equal.
            return Equals(other.Id, Id);
        }

        public override int GetHashCode()
        {
            // A null Id hashes to 0, consistent with null Ids comparing equal.
            return Id == null ? 0 : Id.GetHashCode();
        }

        #endregion

        public ShapeInfo GetCustomCopy()
        {
            var copy = (ShapeInfo)MemberwiseClone();
            copy.IsCustom = true;
            // MemberwiseClone leaves Model and ModelParams shared with the source, so each is
            // replaced by its own clone; Image and other references stay shared.
            copy.ModelParams = ModelParams?.Clone() as ModelParameters;
            copy.Model = Model?.Clone() as ModelInfo;
            return copy;
        }
    }

    [Serializable]
    public sealed class ModelInfo : ICloneable
    {
        public string FileName;
        public string DisplayName;
        public bool IsCustom;

        public override string ToString()
        {
            return FileName;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    [Serializable]
    public sealed class ModelParameters : ICloneable
    {
        public object Clone()
        {
            return MemberwiseClone();
        }

        public Vector3 Location;
        public Vector3 Angle;
        public float Height;
        public bool FlipXY;
        public bool ScaleHeight;
        /// <summary>
        /// Defaults to 1 on every axis, so a new instance leaves the model unscaled.
        /// </summary>
        public Vector3 Scale = new Vector3(1);
    }
}
