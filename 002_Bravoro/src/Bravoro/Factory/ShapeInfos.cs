/*
 * Keeps a catalogue of shape descriptions keyed by id in two layers: base shapes read from an XML
 * file, and custom shapes read from a sibling custom.xml and held in a nested instance. Lookups
 * check the custom layer first, so a custom entry shadows a base entry with the same id.
 * ResolveShape maps a Visio shape to an entry by its master's unique id, then optionally by a 3D
 * id taken from cell text, then optionally by shape class. Serialization writes only entries whose
 * HasModel is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Licensing;
using Microsoft.Office.Interop.Visio;
using Path = System.IO.Path;
using DialogResult = System.Windows.Forms.DialogResult;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Bravoro.Factory
{
    [Serializable]
    public sealed class ShapeInfos : IXmlSerializable
    {
        /// <summary>
        /// Custom layer. It is null on a plain new instance and is set on every path of FromFile;
        /// Contains, GetAllShapes and the Find and Search methods dereference it, so they need an
        /// instance that came from FromFile.
        /// </summary>
        internal ShapeInfos _customShapes = null;
        /// <summary>
        /// Keyed by ShapeInfo.Id. Key order decides which entry wins when a search by 3D id or by
        /// class matches several entries.
        /// </summary>
        internal SortedDictionary<string, ShapeInfo> _shapes = new SortedDictionary<string, ShapeInfo>();

        public static ShapeInfos FromFile(string fileName)
        {
            ShapeInfos shapeInfos = new ShapeInfos();

            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(ShapeInfos));
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    shapeInfos = (ShapeInfos)xs.Deserialize(fs);
                }

                // custom.xml is looked up in the folder of the main file and read with the same
                // serializer, because it has the same root format.
                fileName = Path.GetDirectoryName(fileName) + "/custom.xml";
                if (File.Exists(fileName))
                {
                    using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        shapeInfos._customShapes = (ShapeInfos)xs.Deserialize(fs);
                    }
                }
                else
                {
                    shapeInfos._customShapes = new ShapeInfos();
                }
            }
            catch
            {
                // On any read failure the message is shown and the instance is still returned. If
                // the main file fails, it is an empty catalogue; if only custom.xml fails, the main
                // shapes stay loaded. Either way an unread custom set is empty.
                if (shapeInfos._customShapes == null)
                {
                    shapeInfos._customShapes = new ShapeInfos();
                }
                MessageBox.Show(UiResources.CorruptShapesXml,
                    UiResources.ApplicationName, MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }

            return shapeInfos;
        }

        /// <summary>
        /// Serializes the argument, not this instance, to fileName and then to custom.xml beside
        /// it. FileMode.Create overwrites both files. If the first write throws, custom.xml is not
        /// written and only the message is shown.
        /// </summary>
        public void Save(string fileName, ShapeInfos shapeInfos)
        {
            try
            {
                using (FileStream fs = new FileStream(fileName, FileMode.Create))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(ShapeInfos));
                    xs.Serialize(fs, shapeInfos);
                }


                // custom.xml is rewritten even when the custom layer is empty, which replaces any
                // earlier file with one that has no shapes.
                fileName = Path.GetDirectoryName(fileName) + "/custom.xml";
                using (FileStream fs = new FileStream(fileName, FileMode.Create))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(ShapeInfos));
                    xs.Serialize(fs, shapeInfos._customShapes);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,
                    UiResources.ApplicationName, MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
        }

        internal List<ShapeInfo> GetAllShapes()
        {
            // Custom entries come first, then base entries whose id has no custom entry. For
            // example, base {A, B} and custom {B'} give [B', A].
            List<ShapeInfo> ret = _customShapes._shapes.Values.ToList();
            ret.AddRange(_shapes.Where(_ => !_customShapes._shapes.ContainsKey(_.Key)).Select(_ => _.Value));

            return ret;
        }

        public bool Contains(string id)
        {
            if (!_shapes.ContainsKey(id))
            {
                if (!_customShapes._shapes.ContainsKey(id))
                {
                    return false;
                }
            }

            return true;
        }

        internal void AddShape(ShapeInfo shapeInfo)
        {
            if (_shapes.ContainsKey(shapeInfo.Id))
            {
                _shapes.Remove(shapeInfo.Id);
            }

            // Assigning through the indexer leaves one entry per id, so the shape added last wins.
            _shapes[shapeInfo.Id] = shapeInfo;
        }

        internal void AddCustomShape(ShapeInfo shapeInfo)
        {
            if (_customShapes._shapes.ContainsKey(shapeInfo.Id))
            {
                _customShapes._shapes.Remove(shapeInfo.Id);
            }

            // The flag is set on the passed object itself before it is stored, so the caller's
            // instance is changed too.
            shapeInfo.IsCustom = true;
            _customShapes._shapes[shapeInfo.Id] = shapeInfo;
        }

        internal void RemoveCustomShape(ShapeInfo shapeInfo)
        {
            if (_customShapes._shapes.ContainsKey(shapeInfo.Id))
            {
                _customShapes._shapes.Remove(shapeInfo.Id);
            }
        }

        /// <summary>
        /// Returns the custom entry if there is one, otherwise the base entry, otherwise null.
        /// </summary>
        internal ShapeInfo FindShapeById(string masterId)
        {
            ShapeInfo shapeInfo;

            _customShapes._shapes.TryGetValue(masterId, out shapeInfo);
            if (shapeInfo != null) // если не нашли в пользовательских шейпах, то ищем в дефолтных
            {
                return shapeInfo;
            }

            _shapes.TryGetValue(masterId, out shapeInfo);

            return shapeInfo;
        }

        /// <summary>
        /// Reads only the base layer, so the entry is returned even when a custom entry shadows it.
        /// </summary>
        internal ShapeInfo FindBaseShapeById(string id)
        {
            ShapeInfo shapeInfo;
            _shapes.TryGetValue(id, out shapeInfo);

            return shapeInfo;
        }

        /// <summary>
        /// Tries the strategies from most specific to least specific and stops at the first hit. A
        /// shape with no master gives null, and any exception raised while reading the shape is
        /// also turned into null.
        /// </summary>
        internal ShapeInfo ResolveShape(Shape visioShape, bool search3dId = false, bool useClassAttribute = false)
        {
            try
            {
                Master master = visioShape.Master;

                if (master == null)
                {
                    return null;
                }

                ShapeInfo shapeInfo = FindShapeById(master.UniqueID);
                if (shapeInfo != null)
                {
                    return shapeInfo;
                }

                if (search3dId)
                {
                    shapeInfo = SearchBy3DId(visioShape);
                    if (shapeInfo != null)
                    {
                        return shapeInfo;
                    }
                }

                if (useClassAttribute)
                {
                    shapeInfo = SearchByClass(visioShape);
                    if (shapeInfo != null)
                    {
                        return shapeInfo;
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public ShapeInfo SearchBy3DId(Shape shape)
        {
            // A null or empty id gives null, so the search never matches entries whose Id3D is
            // empty.
            var id = VisioExtensions.GetFormattedCellText(shape);
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }

            // Returns the first custom match in key order; only when there is none does the search
            // fall back to the base layer.
            foreach (var kvp in _customShapes._shapes.Where(_ => _.Value.Id3D == id))
            {
                return kvp.Value;
            }

            return _shapes
                .Where(_ => _.Value.Id3D == id)
                .Select(_ => _.Value)
                .FirstOrDefault();
        }

        public ShapeInfo SearchByClass(Shape shape)
        {
            var shapeClass = VisioExtensions.GetShapeClass(shape).ToString();

            if (string.IsNullOrEmpty(shapeClass))
            {
                return null;
            }

            // Like the 3D id search, a custom match takes priority over base matches.
            foreach (var kvp in _customShapes._shapes.Where(_ => _.Value.Class == shapeClass))
            {
                return kvp.Value;
            }

            return _shapes
                .Where(_ => _.Value.Class == shapeClass)
                .Select(_ => _.Value)
                .FirstOrDefault();
        }

        #region IXmlSerializable Members

        /// <summary>
        /// IXmlSerializable allows null here when no schema is supplied.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // IsEmptyElement is read before Read() moves past the start tag. An empty root has no
            // end tag, so ReadEndElement must not run for it.
            var wasEmpty = reader.IsEmptyElement;
            reader.Read();
            if (wasEmpty)
            {
                return;
            }

            // Any existing entries are replaced. Add throws when the file repeats an Id, and
            // FromFile's catch reports that as a corrupt file.
            _shapes.Clear();
            XmlSerializer xs = new XmlSerializer(typeof(ShapeInfo));
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                // Only ShapeInfo children are loaded; any other element is skipped with its
                // subtree, so the loop keeps moving forward.
                if (reader.LocalName == "ShapeInfo")
                {
                    var shapeInfo = (ShapeInfo)xs.Deserialize(reader);
                    _shapes.Add(shapeInfo.Id, shapeInfo);
                }
                else
                {
                    reader.Skip();
                }
            }

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer xs = new XmlSerializer(typeof(ShapeInfo));
            // Entries without HasModel are not written, so they are gone the next time the file is
            // loaded. The enclosing serializer writes the root element around these children.
            foreach (var kvp in _shapes.Where(_ => _.Value.HasModel))
            {
                xs.Serialize(writer, kvp.Value);
            }
        }

        #endregion
    }
}
