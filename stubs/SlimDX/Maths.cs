// Stand-in for SlimDX maths: a small working replacement. Direct3D conventions: row vectors (v * M),
// the left operand of M1 * M2 is applied first, right-handed LookAt/Perspective/Ortho as in D3DX.
// Public mutable fields only, so code can fill them one by one and XmlSerializer writes them.
using System;

namespace SlimDX {
    [Serializable]
    public struct Vector2 : IEquatable<Vector2> {
        public float X, Y;

        public Vector2(float x, float y) { X = x; Y = y; }

        public static Vector2 Zero => new Vector2();

        public static float Distance(Vector2 a, Vector2 b) {
            float dx = a.X - b.X, dy = a.Y - b.Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        public static bool operator ==(Vector2 a, Vector2 b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public bool Equals(Vector2 other) => this == other;
        public override bool Equals(object obj) => obj is Vector2 v && this == v;
        public override int GetHashCode() => X.GetHashCode() * 397 ^ Y.GetHashCode();
    }

    [Serializable]
    public struct Vector3 : IEquatable<Vector3> {
        public float X, Y, Z;

        public Vector3(float value) { X = Y = Z = value; }
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

        public static Vector3 Zero => new Vector3();
        public static Vector3 UnitX => new Vector3(1f, 0f, 0f);
        public static Vector3 UnitY => new Vector3(0f, 1f, 0f);
        public static Vector3 UnitZ => new Vector3(0f, 0f, 1f);

        public float LengthSquared() => X * X + Y * Y + Z * Z;
        public float Length() => (float)Math.Sqrt(LengthSquared());

        public void Normalize() {
            float length = Length();
            if (length == 0f) { return; }
            X /= length; Y /= length; Z /= length;
        }

        public static Vector3 Normalize(Vector3 v) { v.Normalize(); return v; }
        public static float Dot(Vector3 a, Vector3 b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        public static void Cross(ref Vector3 a, ref Vector3 b, out Vector3 result) { result = Cross(a, b); }
        public static void Subtract(ref Vector3 a, ref Vector3 b, out Vector3 result) { result = a - b; }
        public static float DistanceSquared(Vector3 a, Vector3 b) => (a - b).LengthSquared();
        public static float Distance(Vector3 a, Vector3 b) => (a - b).Length();
        public static Vector3 Lerp(Vector3 start, Vector3 end, float amount) => start + (end - start) * amount;
        public static Vector3 Minimize(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
        public static Vector3 Maximize(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));

        /// <summary>(x, y, z, 1) * M, divided by the resulting w.</summary>
        public static Vector3 TransformCoordinate(Vector3 v, Matrix m) {
            float w = v.X * m.M14 + v.Y * m.M24 + v.Z * m.M34 + m.M44;
            return new Vector3((v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31 + m.M41) / w,
                               (v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32 + m.M42) / w,
                               (v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33 + m.M43) / w);
        }

        /// <summary>(x, y, z, 0) * M: rotation and scale only, no translation.</summary>
        public static Vector3 TransformNormal(Vector3 v, Matrix m) =>
            new Vector3(v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31,
                        v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32,
                        v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3 operator -(Vector3 v) => new Vector3(-v.X, -v.Y, -v.Z);
        public static Vector3 operator *(Vector3 v, float s) => new Vector3(v.X * s, v.Y * s, v.Z * s);
        public static Vector3 operator /(Vector3 v, float s) => new Vector3(v.X / s, v.Y / s, v.Z / s);
        public static bool operator ==(Vector3 a, Vector3 b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public bool Equals(Vector3 other) => this == other;
        public override bool Equals(object obj) => obj is Vector3 v && this == v;
        public override int GetHashCode() => (X.GetHashCode() * 397 ^ Y.GetHashCode()) * 397 ^ Z.GetHashCode();
    }

    [Serializable]
    public struct Vector4 {
        /// <summary>
        /// Only the four fields; SlimDX's Vector4 also has constructors and operations, none of
        /// which exist here.
        /// </summary>
        public float X, Y, Z, W;
    }

    [Serializable]
    public struct Quaternion {
        public float X, Y, Z, W;

        public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
        public Quaternion(Vector3 xyz, float w) { X = xyz.X; Y = xyz.Y; Z = xyz.Z; W = w; }

        public static Quaternion Identity => new Quaternion(0f, 0f, 0f, 1f);

        public void Normalize() {
            float length = (float)Math.Sqrt(X * X + Y * Y + Z * Z + W * W);
            if (length == 0f) { return; }
            X /= length; Y /= length; Z /= length; W /= length;
        }

        /// <summary>Rotation <paramref name="a"/> followed by rotation <paramref name="b"/> (D3DX order).</summary>
        public static Quaternion operator *(Quaternion a, Quaternion b) {
            var av = new Vector3(a.X, a.Y, a.Z);
            var bv = new Vector3(b.X, b.Y, b.Z);
            Vector3 v = bv * a.W + av * b.W + Vector3.Cross(bv, av);
            return new Quaternion(v, a.W * b.W - Vector3.Dot(av, bv));
        }

        /// <summary>The rotation of a pure rotation matrix (inverse of <see cref="Matrix.RotationQuaternion"/>).</summary>
        public static Quaternion RotationMatrix(Matrix m) {
            float trace = m.M11 + m.M22 + m.M33;
            if (trace > 0f) {
                float s = (float)Math.Sqrt(trace + 1f) * 2f;
                return new Quaternion((m.M23 - m.M32) / s, (m.M31 - m.M13) / s, (m.M12 - m.M21) / s, s / 4f);
            }
            if (m.M11 >= m.M22 && m.M11 >= m.M33) {
                float s = (float)Math.Sqrt(1f + m.M11 - m.M22 - m.M33) * 2f;
                return new Quaternion(s / 4f, (m.M12 + m.M21) / s, (m.M13 + m.M31) / s, (m.M23 - m.M32) / s);
            }
            if (m.M22 >= m.M33) {
                float s = (float)Math.Sqrt(1f + m.M22 - m.M11 - m.M33) * 2f;
                return new Quaternion((m.M12 + m.M21) / s, s / 4f, (m.M23 + m.M32) / s, (m.M31 - m.M13) / s);
            }
            float t = (float)Math.Sqrt(1f + m.M33 - m.M11 - m.M22) * 2f;
            return new Quaternion((m.M13 + m.M31) / t, (m.M23 + m.M32) / t, t / 4f, (m.M12 - m.M21) / t);
        }
    }

    [Serializable]
    public struct Matrix {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public static Matrix Identity => new Matrix { M11 = 1f, M22 = 1f, M33 = 1f, M44 = 1f };

        public static Matrix operator *(Matrix a, Matrix b) {
            float[] x = a.ToArray(), y = b.ToArray(), r = new float[16];
            for (int i = 0; i < 4; i++) {
                for (int j = 0; j < 4; j++) {
                    r[i * 4 + j] = x[i * 4] * y[j] + x[i * 4 + 1] * y[4 + j] + x[i * 4 + 2] * y[8 + j] + x[i * 4 + 3] * y[12 + j];
                }
            }
            return FromArray(r);
        }

        public static Matrix Translation(float x, float y, float z) {
            Matrix m = Identity;
            m.M41 = x; m.M42 = y; m.M43 = z;
            return m;
        }
        public static Matrix Translation(Vector3 v) => Translation(v.X, v.Y, v.Z);

        public static Matrix Scaling(float x, float y, float z) => new Matrix { M11 = x, M22 = y, M33 = z, M44 = 1f };
        public static Matrix Scaling(Vector3 v) => Scaling(v.X, v.Y, v.Z);

        public static Matrix RotationX(float angle) {
            float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
            return new Matrix { M11 = 1f, M22 = c, M23 = s, M32 = -s, M33 = c, M44 = 1f };
        }
        public static Matrix RotationY(float angle) {
            float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
            return new Matrix { M11 = c, M13 = -s, M22 = 1f, M31 = s, M33 = c, M44 = 1f };
        }
        public static Matrix RotationZ(float angle) {
            float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
            return new Matrix { M11 = c, M12 = s, M21 = -s, M22 = c, M33 = 1f, M44 = 1f };
        }

        public static Matrix RotationAxis(Vector3 axis, float angle) {
            axis.Normalize();
            float s = (float)Math.Sin(angle / 2f);
            return RotationQuaternion(new Quaternion(axis * s, (float)Math.Cos(angle / 2f)));
        }

        public static Matrix RotationQuaternion(Quaternion q) {
            float xx = q.X * q.X, yy = q.Y * q.Y, zz = q.Z * q.Z;
            float xy = q.X * q.Y, xz = q.X * q.Z, yz = q.Y * q.Z, xw = q.X * q.W, yw = q.Y * q.W, zw = q.Z * q.W;
            return new Matrix {
                M11 = 1f - 2f * (yy + zz), M12 = 2f * (xy + zw), M13 = 2f * (xz - yw),
                M21 = 2f * (xy - zw), M22 = 1f - 2f * (xx + zz), M23 = 2f * (yz + xw),
                M31 = 2f * (xz + yw), M32 = 2f * (yz - xw), M33 = 1f - 2f * (xx + yy),
                M44 = 1f
            };
        }

        public static Matrix LookAtRH(Vector3 eye, Vector3 target, Vector3 up) {
            Vector3 z = Vector3.Normalize(eye - target);
            Vector3 x = Vector3.Normalize(Vector3.Cross(up, z));
            Vector3 y = Vector3.Cross(z, x);
            return new Matrix {
                M11 = x.X, M12 = y.X, M13 = z.X,
                M21 = x.Y, M22 = y.Y, M23 = z.Y,
                M31 = x.Z, M32 = y.Z, M33 = z.Z,
                M41 = -Vector3.Dot(x, eye), M42 = -Vector3.Dot(y, eye), M43 = -Vector3.Dot(z, eye), M44 = 1f
            };
        }

        public static Matrix PerspectiveFovRH(float fovY, float aspect, float znear, float zfar) {
            float yScale = (float)(1.0 / Math.Tan(fovY / 2.0));
            return new Matrix {
                M11 = yScale / aspect, M22 = yScale,
                M33 = zfar / (znear - zfar), M34 = -1f,
                M43 = znear * zfar / (znear - zfar)
            };
        }

        public static Matrix OrthoRH(float width, float height, float znear, float zfar) =>
            new Matrix { M11 = 2f / width, M22 = 2f / height, M33 = 1f / (znear - zfar), M43 = znear / (znear - zfar), M44 = 1f };

        public static Matrix Transpose(Matrix m) {
            float[] a = m.ToArray(), r = new float[16];
            for (int i = 0; i < 16; i++) { r[i] = a[(i % 4) * 4 + i / 4]; }
            return FromArray(r);
        }

        /// <summary>General 4x4 inverse by cofactors (a singular matrix gives non-finite values).</summary>
        public static Matrix Invert(Matrix m) {
            float[] a = m.ToArray(), r = new float[16];
            for (int i = 0; i < 4; i++) {
                for (int j = 0; j < 4; j++) {
                    // The cofactor of a[j][i] goes to r[i][j] (adjugate = transposed cofactors).
                    r[i * 4 + j] = ((i + j) % 2 == 0 ? 1f : -1f) * Minor(a, j, i);
                }
            }
            float det = a[0] * r[0] + a[1] * r[4] + a[2] * r[8] + a[3] * r[12];
            for (int k = 0; k < 16; k++) { r[k] /= det; }
            return FromArray(r);
        }

        private static float Minor(float[] a, int row, int column) {
            var m = new float[9];
            int n = 0;
            for (int i = 0; i < 4; i++) {
                if (i == row) { continue; }
                for (int j = 0; j < 4; j++) {
                    if (j != column) { m[n++] = a[i * 4 + j]; }
                }
            }
            return m[0] * (m[4] * m[8] - m[5] * m[7]) - m[1] * (m[3] * m[8] - m[5] * m[6]) + m[2] * (m[3] * m[7] - m[4] * m[6]);
        }

        private float[] ToArray() => new[] { M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44 };

        private static Matrix FromArray(float[] r) => new Matrix {
            M11 = r[0], M12 = r[1], M13 = r[2], M14 = r[3], M21 = r[4], M22 = r[5], M23 = r[6], M24 = r[7],
            M31 = r[8], M32 = r[9], M33 = r[10], M34 = r[11], M41 = r[12], M42 = r[13], M43 = r[14], M44 = r[15]
        };
    }

    [Serializable]
    public struct BoundingBox {
        public Vector3 Minimum, Maximum;

        public BoundingBox(Vector3 minimum, Vector3 maximum) { Minimum = minimum; Maximum = maximum; }

        public static BoundingBox Merge(BoundingBox a, BoundingBox b) =>
            new BoundingBox(Vector3.Minimize(a.Minimum, b.Minimum), Vector3.Maximize(a.Maximum, b.Maximum));

        /// <summary>The smallest box holding the points; no points give an inverted (empty) box.</summary>
        public static BoundingBox FromPoints(Vector3[] points) {
            var box = new BoundingBox(new Vector3(float.MaxValue), new Vector3(float.MinValue));
            foreach (Vector3 p in points) {
                box.Minimum = Vector3.Minimize(box.Minimum, p);
                box.Maximum = Vector3.Maximize(box.Maximum, p);
            }
            return box;
        }

        /// <summary>The eight corners, each taking X, Y and Z from either the minimum or the maximum.</summary>
        public Vector3[] GetCorners() {
            var corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
                corners[i] = new Vector3((i & 1) == 0 ? Minimum.X : Maximum.X, (i & 2) == 0 ? Minimum.Y : Maximum.Y, (i & 4) == 0 ? Minimum.Z : Maximum.Z);
            return corners;
        }
    }

    [Serializable]
    public struct BoundingSphere {
        /// <summary>
        /// Fields only; SlimDX's BoundingSphere also has a constructor and intersection methods.
        /// </summary>
        public Vector3 Center;
        public float Radius;
    }

    [Serializable]
    public struct Plane {
        public Vector3 Normal;
        public float D;

        /// <summary>The plane through three points: normal = normalised (p2 - p1) x (p3 - p1), D = -normal . p1.</summary>
        public Plane(Vector3 point1, Vector3 point2, Vector3 point3) {
            Normal = Vector3.Normalize(Vector3.Cross(point2 - point1, point3 - point1));
            D = -Vector3.Dot(Normal, point1);
        }
    }

    [Serializable]
    public struct Ray {
        public Vector3 Position, Direction;

        public Ray(Vector3 position, Vector3 direction) { Position = position; Direction = direction; }
    }

    /// <summary>A colour of four floats, 0..1 each.</summary>
    [Serializable]
    public struct Color4 : IEquatable<Color4> {
        public float Red, Green, Blue, Alpha;

        public Color4(float red, float green, float blue) : this(1f, red, green, blue) { }
        public Color4(float alpha, float red, float green, float blue) { Alpha = alpha; Red = red; Green = green; Blue = blue; }
        public Color4(Vector3 rgb) : this(1f, rgb.X, rgb.Y, rgb.Z) { }
        public Color4(System.Drawing.Color color) : this(color.A / 255f, color.R / 255f, color.G / 255f, color.B / 255f) { }

        public static explicit operator Color4(System.Drawing.Color color) => new Color4(color);

        /// <summary>Scales all four components, alpha included.</summary>
        public static Color4 operator *(Color4 c, float s) => new Color4(c.Alpha * s, c.Red * s, c.Green * s, c.Blue * s);
        public static bool operator ==(Color4 a, Color4 b) => a.Alpha == b.Alpha && a.Red == b.Red && a.Green == b.Green && a.Blue == b.Blue;
        public static bool operator !=(Color4 a, Color4 b) => !(a == b);
        public bool Equals(Color4 other) => this == other;
        public override bool Equals(object obj) => obj is Color4 c && this == c;
        public override int GetHashCode() => ((Alpha.GetHashCode() * 397 ^ Red.GetHashCode()) * 397 ^ Green.GetHashCode()) * 397 ^ Blue.GetHashCode();
    }
}
