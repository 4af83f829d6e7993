// Stand-in for SlimDX.Direct3D9.Mesh: a triangle mesh kept in memory (positions only, 12 bytes a
// vertex) that draws nothing. FromFile/ToXFile read and write a minimal DirectX .x text file: the
// first Mesh block (vertices, polygon faces made into triangle fans) and its material list.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SlimDX.Direct3D9 {
    public sealed class Mesh : ComObject {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        private readonly byte[] _vertices;
        private readonly int[] _indices;     // three vertex indices per triangle
        private readonly int[] _attributes;  // material index per triangle
        private readonly ExtendedMaterial[] _materials;

        private Mesh(float[] positions, int[] indices, int[] attributes, ExtendedMaterial[] materials) {
            _vertices = new byte[positions.Length * sizeof(float)];
            Buffer.BlockCopy(positions, 0, _vertices, 0, _vertices.Length);
            _indices = indices;
            _attributes = attributes;
            _materials = materials;
        }

        /// <summary>
        /// BytesPerVertex is fixed at 12 (a position only) in this stub; in SlimDX the stride
        /// follows the mesh's vertex format.
        /// </summary>
        public int BytesPerVertex => 12;
        public int VertexCount => _vertices.Length / BytesPerVertex;

        public ExtendedMaterial[] GetMaterials() => (ExtendedMaterial[])_materials.Clone();
        /// <summary>
        /// The lock flags are ignored here, while SlimDX passes them to Direct3D.
        /// </summary>
        public DataStream LockVertexBuffer(LockFlags flags) => new DataStream(_vertices, 0, _vertices.Length);
        public Result UnlockVertexBuffer() => new Result();
        /// <summary>
        /// Draws nothing in this stub, unlike SlimDX, which draws the subset's triangles on the
        /// device.
        /// </summary>
        public Result DrawSubset(int subset) => new Result();

        private Vector3 Position(int vertex) =>
            new Vector3(BitConverter.ToSingle(_vertices, vertex * 12), BitConverter.ToSingle(_vertices, vertex * 12 + 4), BitConverter.ToSingle(_vertices, vertex * 12 + 8));

        /// <summary>
        /// The nearest triangle hit by the ray, either winding; the distance is in lengths of the
        /// ray's direction.
        /// </summary>
        public bool Intersects(Ray ray, out float distance) {
            distance = float.MaxValue;
            for (int t = 0; t + 2 < _indices.Length; t += 3) {
                Vector3 v0 = Position(_indices[t]);
                Vector3 edge1 = Position(_indices[t + 1]) - v0, edge2 = Position(_indices[t + 2]) - v0;
                Vector3 p = Vector3.Cross(ray.Direction, edge2);
                float det = Vector3.Dot(edge1, p);
                if (Math.Abs(det) < 1e-12f) { continue; }
                Vector3 s = ray.Position - v0;
                float u = Vector3.Dot(s, p) / det;
                if (u < 0f || u > 1f) { continue; }
                Vector3 q = Vector3.Cross(s, edge1);
                float v = Vector3.Dot(ray.Direction, q) / det;
                if (v < 0f || u + v > 1f) { continue; }
                float hit = Vector3.Dot(edge2, q) / det;
                if (hit >= 0f && hit < distance) { distance = hit; }
            }
            if (distance == float.MaxValue) { distance = 0f; return false; }
            return true;
        }

        /// <summary>Reads the first Mesh of a text .x file (binary and compressed files are refused).</summary>
        public static Mesh FromFile(Device device, string fileName, MeshFlags flags) {
            // Only text files are read, and the device and flags are ignored; SlimDX loads text,
            // binary and compressed .x files into the given device.
            string text = File.ReadAllText(fileName);
            if (!text.StartsWith("xof ") || text.Length < 12 || text.Substring(8, 3) != "txt") {
                throw new InvalidDataException("Only text .x files can be read: " + fileName);
            }
            var reader = new XReader(text.Substring(16));
            var named = new Dictionary<string, Material>();
            while (!reader.End) {
                string token = reader.Next();
                if (token == "template") { reader.Open(); reader.Skip(); }
                else if (token == "Material") {
                    string name = reader.Open();
                    Material material = reader.ReadMaterial();
                    if (name != null) { named[name] = material; }
                }
                else if (token == "Mesh") { reader.Open(); return reader.ReadMesh(named); }
            }
            throw new InvalidDataException("No Mesh in " + fileName);
        }

        /// <summary>Writes the mesh as a text .x file that <see cref="FromFile"/> reads back.</summary>
        public static Result ToXFile(Mesh mesh, string fileName, XFileFormat format) {
            // The format argument is ignored and text is always written, whereas SlimDX writes the
            // format asked for.
            var text = new StringBuilder("xof 0303txt 0032\r\n\r\nMesh {\r\n");
            int vertexCount = mesh.VertexCount, faceCount = mesh._indices.Length / 3;
            text.Append(' ').Append(vertexCount).Append(";\r\n");
            for (int i = 0; i < vertexCount; i++) {
                Vector3 p = mesh.Position(i);
                text.Append(' ').Append(Number(p.X)).Append(';').Append(Number(p.Y)).Append(';').Append(Number(p.Z)).Append(i + 1 < vertexCount ? ";,\r\n" : ";;\r\n");
            }
            text.Append(' ').Append(faceCount).Append(";\r\n");
            for (int f = 0; f < faceCount; f++) {
                text.Append(" 3;").Append(mesh._indices[f * 3]).Append(',').Append(mesh._indices[f * 3 + 1]).Append(',')
                    .Append(mesh._indices[f * 3 + 2]).Append(f + 1 < faceCount ? ";,\r\n" : ";;\r\n");
            }
            text.Append("\r\n MeshMaterialList {\r\n  ").Append(mesh._materials.Length).Append(";\r\n  ").Append(faceCount).Append(";\r\n  ");
            for (int f = 0; f < faceCount; f++) { text.Append(mesh._attributes[f]).Append(f + 1 < faceCount ? "," : ""); }
            text.Append(";;\r\n");
            foreach (ExtendedMaterial extended in mesh._materials) {
                Material m = extended.MaterialD3D;
                text.Append("  Material {\r\n   ").Append(Colour(m.Diffuse, true)).Append(";\r\n   ").Append(Number(m.Power)).Append(";\r\n   ")
                    .Append(Colour(m.Specular, false)).Append(";\r\n   ").Append(Colour(m.Emissive, false)).Append(";\r\n  }\r\n");
            }
            text.Append(" }\r\n}\r\n");
            File.WriteAllText(fileName, text.ToString());
            return new Result();
        }

        private static string Number(float value) => value.ToString("R", Invariant);

        private static string Colour(Color4 c, bool alpha) =>
            Number(c.Red) + ";" + Number(c.Green) + ";" + Number(c.Blue) + ";" + (alpha ? Number(c.Alpha) + ";" : "");

        /// <summary>Tokens of a text .x file: words, numbers, quoted strings and braces; ';' and ',' only separate.</summary>
        private sealed class XReader {
            private readonly List<string> _tokens = new List<string>();
            private int _next;

            internal XReader(string text) {
                for (int i = 0; i < text.Length;) {
                    char c = text[i];
                    if (char.IsWhiteSpace(c) || c == ';' || c == ',') { i++; }
                    else if (c == '#' || (c == '/' && i + 1 < text.Length && text[i + 1] == '/')) {
                        while (i < text.Length && text[i] != '\n') { i++; }
                    }
                    else if (c == '{' || c == '}') { _tokens.Add(c.ToString()); i++; }
                    else if (c == '"') {
                        int end = text.IndexOf('"', i + 1);
                        end = end < 0 ? text.Length - 1 : end;
                        _tokens.Add(text.Substring(i, end - i + 1));
                        i = end + 1;
                    }
                    else {
                        int start = i;
                        while (i < text.Length && !char.IsWhiteSpace(text[i]) && ";,{}\"#".IndexOf(text[i]) < 0) { i++; }
                        _tokens.Add(text.Substring(start, i - start));
                    }
                }
            }

            internal bool End => _next >= _tokens.Count;

            internal string Next() {
                if (End) { throw new InvalidDataException("The .x file ends too early."); }
                return _tokens[_next++];
            }

            private int Int() => int.Parse(Next(), Invariant);
            private float Float() => float.Parse(Next(), NumberStyles.Float, Invariant);

            /// <summary>Moves past the next '{'; returns the object's name before it, if any.</summary>
            internal string Open() {
                string name = null;
                for (string token = Next(); token != "{"; token = Next()) { name = token; }
                return name;
            }

            /// <summary>Moves past the '}' that closes the block just opened.</summary>
            internal void Skip() {
                for (int depth = 1; depth > 0;) {
                    string token = Next();
                    depth += token == "{" ? 1 : token == "}" ? -1 : 0;
                }
            }

            /// <summary>A Material's body: face colour (RGBA), power, specular and emissive (RGB).</summary>
            internal Material ReadMaterial() {
                var m = new Material { Diffuse = ReadColour(true), Power = Float(), Specular = ReadColour(false), Emissive = ReadColour(false) };
                Skip();
                return m;
            }

            private Color4 ReadColour(bool alpha) {
                float r = Float(), g = Float(), b = Float();
                return new Color4(alpha ? Float() : 1f, r, g, b);
            }

            internal Mesh ReadMesh(Dictionary<string, Material> named) {
                var positions = new float[Int() * 3];
                for (int i = 0; i < positions.Length; i++) { positions[i] = Float(); }
                var indices = new List<int>();
                var faceOfTriangle = new List<int>();
                int faceCount = Int();
                for (int f = 0; f < faceCount; f++) {
                    var face = new int[Int()];
                    for (int k = 0; k < face.Length; k++) { face[k] = Int(); }
                    for (int k = 1; k + 1 < face.Length; k++) {
                        indices.AddRange(new[] { face[0], face[k], face[k + 1] });
                        faceOfTriangle.Add(f);
                    }
                }
                var faceMaterials = new int[0];
                var materials = new List<ExtendedMaterial>();
                for (string token = Next(); token != "}"; token = Next()) {
                    if (token != "MeshMaterialList") {
                        if (token != "{") { Open(); }
                        Skip();
                        continue;
                    }
                    Open();
                    Int();
                    faceMaterials = new int[Int()];
                    for (int i = 0; i < faceMaterials.Length; i++) { faceMaterials[i] = Int(); }
                    for (string item = Next(); item != "}"; item = Next()) {
                        Material material;
                        if (item == "{") {
                            named.TryGetValue(Next(), out material);
                            Next();
                        }
                        else {
                            if (item != "Material") { throw new InvalidDataException("Unexpected '" + item + "' in a material list."); }
                            Open();
                            material = ReadMaterial();
                        }
                        materials.Add(new ExtendedMaterial { MaterialD3D = material });
                    }
                }
                if (materials.Count == 0) {
                    materials.Add(new ExtendedMaterial { MaterialD3D = new Material { Diffuse = new Color4(1f, 1f, 1f), Specular = new Color4(0f, 0f, 0f), Emissive = new Color4(0f, 0f, 0f) } });
                }
                // A list shorter than the faces repeats its last entry, as some exporters write one entry for all.
                var attributes = faceOfTriangle.ConvertAll(f => faceMaterials.Length == 0 ? 0 : faceMaterials[Math.Min(f, faceMaterials.Length - 1)]).ToArray();
                return new Mesh(positions, indices.ToArray(), attributes, materials.ToArray());
            }
        }
    }
}
