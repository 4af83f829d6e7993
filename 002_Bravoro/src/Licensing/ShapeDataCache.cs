/*
 * Keeps a string-keyed table in memory and persists it through LicenseStore. Serialize writes it
 * as alternating key and value strings with RecordWriter, and SplitKeys parses that text back into
 * the same pairs for Deserialize. Load reads the stored data once. Flush, Refresh and Commit all
 * just call SaveToStore.
 */
namespace Licensing
{
    using System;
    using System.Text;
    using System.Collections;

    internal sealed class ShapeDataCache
    {
        internal LicenseStore store;
        internal System.Collections.Hashtable pages = new System.Collections.Hashtable();
        private bool loaded = false;

        public ShapeDataCache(LicenseStore store)
        {
            this.store = store;
        }

        private void EnsureLoaded()
        {
            if (loaded)
            {
                return;
            }

            this.LoadFromStore();
            this.loaded = true;
        }

        public void Flush()
        {
            // The return value of SaveToStore is ignored here and in Refresh and Commit.
            bool write = this.SaveToStore();
        }

        internal bool SaveToStore()
        {
            byte[] data = this.Serialize();
            if (data == null)
            {
                // An empty table is stored as a zero-length array, which LoadFromStore treats as
                // nothing to load.
                data = new byte[0];
            }

            if (data != null)
            {
                store.WriteStateToRegistry(data);
            }

            return false;
        }

        internal void LoadFromStore()
        {
            // This method marks the cache loaded and reads again whenever it is called directly.
            // Only EnsureLoaded skips repeat reads.
            this.loaded = true;
            byte[] data = store.ReadStateFromRegistry();
            if (data != null && data.Length > 0)
            {
                Deserialize(data);
            }
        }

        internal void Refresh()
        {
            bool write = this.SaveToStore();
        }

        internal void Load()
        {
            this.EnsureLoaded();
        }

        internal void Commit()
        {
            bool write = this.SaveToStore();
        }

        private byte[] Serialize()
        {
            RecordWriter writer = new RecordWriter();
            string key;
            object value;
            // Hashtable enumeration order is unspecified, so the stored order of pairs may vary.
            // Each key is immediately followed by its value.
            System.Collections.IEnumerator enumerator = this.pages.Keys.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    key = (string)enumerator.Current;
                    writer.WriteString(key.ToString());
                    value = this.pages[key];
                    writer.WriteString(
                        value == null ? null : value.ToString());
                }
            }
            finally
            {
                System.IDisposable disposable = enumerator as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            return writer.ToBytes();
        }

        private void Deserialize(byte[] data)
        {
            // The existing contents are discarded, and tokens are read as key, value, key, value,
            // and so on.
            this.pages.Clear();
            if (data != null)
            {
                string text =
                    System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
                System.Collections.ArrayList items = SplitKeys(text);
                int i = 0;
                while (i < items.Count)
                {
                    pages[items[i]] = items[i + 1];
                    i = i + 2;
                }
            }
        }

        internal static System.Collections.ArrayList SplitKeys(string text)
        {
            System.Collections.ArrayList result = new System.Collections.ArrayList();
            if (text == null || text.Length == 0)
            {
                return result;
            }

            int position = 0;
            int tokenStart = position;

            while (position < text.Length)
            {
                // A separator preceded by '~' is escaped. The scan moves past it but keeps
                // tokenStart, so the escaped separator stays inside the token until it is
                // unescaped.
                int separatorIndex = text.IndexOf('`', position);
                if (separatorIndex == -1)
                {
                    // Text after the last separator becomes a final token. Text that ends with a
                    // separator ends the loop without adding one.
                    string tail = text.Substring(
                        position, text.Length - position);
                    tail = ByteHelper.Unescape(tail);
                    result.Add(tail);
                    break;
                }
                else
                {
                    if (separatorIndex > 0 && text[separatorIndex - 1] == '~')
                    {
                        position = separatorIndex + 1;
                        continue;
                    }

                    // An empty token between two separators is read back as null, matching
                    // WriteString's encoding of null.
                    if (separatorIndex == tokenStart)
                    {
                        result.Add(null);
                    }
                    else
                    {
                        string token = text.Substring(
                            tokenStart, separatorIndex - tokenStart);
                        token = ByteHelper.Unescape(token);
                        // The marker becomes an empty string, and the substitute becomes the
                        // literal marker, undoing WriteString's encoding.
                        if (token == StringTable.GetString2(25350))
                        {
                            token = string.Empty;
                        }
                        else if (token == StringTable.GetString2(25353))
                        {
                            token = StringTable.GetString2(25350);
                        }

                        result.Add(token);
                    }
                }

                position = separatorIndex + 1;
                tokenStart = position;
            }

            return result;
        }
    }
}
