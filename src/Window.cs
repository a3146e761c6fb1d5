/*
 * Plain data types: a file entry with sizes and flags, a clickable button whose text and action
 * come from delegates, and a tagged note.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SELLEZO {
    class Entry {
        public string Hash;
        public string Rel;
        public long Size;          // extracted size
        public long GzSize;        // bytes on the wire (0 if unknown → use Size)
        public bool CreateOnly;
        public bool Patched;
        /// <summary>
        /// The path test is a case-insensitive prefix match on Rel.
        /// </summary>
        public bool Hot => Patched || Rel.StartsWith(@"system\", StringComparison.OrdinalIgnoreCase);
        /// <summary>
        /// Falls back to Size when GzSize is zero or negative, so GzSize 0 and Size 500 give 500.
        /// </summary>
        public long Dl => GzSize > 0 ? GzSize : Size;
    }

    enum Kind { }

    class Btn { public string Id; public Rectangle R; public Kind Kind;
                public Func<string> Label; public Func<string> Tip; public Action Click;
                public bool Hover; public bool Enabled = true; public bool Visible = true; }
    class Note { public string Tag, Text; }
}
