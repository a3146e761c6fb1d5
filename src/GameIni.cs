/*
 * Reads and rewrites the [Video] section of Option.ini in the given directory, and lists
 * resolutions that fit the primary screen. Read folds the StartupFullScreen and
 * UseBorderlessWindow flags into one mode number: 0 when neither is True, 1 for full screen, 2 for
 * borderless. Write turns that number back into the two flags and sets the viewport keys. Write
 * reads the existing file first, so the file must already exist.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace SELLEZO
{
    /// <summary>
    /// Option.ini — настройки видео игры: режим окна и разрешение (секция [Video]).
    /// </summary>
    static class GameIni
    {
        static string FileOf(string sys) { return Path.Combine(sys, "Option.ini"); }

        public static bool Read(string sys, out int mode, out int w, out int h)
        {
            // These defaults are what callers get when the file is missing or a key is absent.
            mode = 0; w = 1280; h = 720;
            try
            {
                string p = FileOf(sys);
                if (!File.Exists(p)) return false;
                bool inVideo = false, fs = false, bw = false;
                foreach (string raw in File.ReadAllLines(p, Encoding.Default))
                {
                    string line = raw.Trim();
                    if (line.StartsWith("["))
                    {
                        // Any header switches the state, so keys are read only inside [Video]
                        // sections, and a repeated [Video] section is read as well.
                        inVideo = line.Equals("[Video]", StringComparison.OrdinalIgnoreCase);
                        continue;
                    }
                    if (!inVideo) continue;
                    int eq = line.IndexOf('=');
                    // Skips lines without '=' and lines whose key would be empty.
                    if (eq <= 0) continue;
                    string key = line.Substring(0, eq).Trim();
                    string val = line.Substring(eq + 1).Trim();
                    if (key.Equals("StartupFullScreen", StringComparison.OrdinalIgnoreCase)) fs = val.Equals("True", StringComparison.OrdinalIgnoreCase);
                    else if (key.Equals("UseBorderlessWindow", StringComparison.OrdinalIgnoreCase)) bw = val.Equals("True", StringComparison.OrdinalIgnoreCase);
                    else if (key.Equals("GamePlayViewportX", StringComparison.OrdinalIgnoreCase)) int.TryParse(val, out w);
                    else if (key.Equals("GamePlayViewportY", StringComparison.OrdinalIgnoreCase)) int.TryParse(val, out h);
                }
                // Borderless wins: when both flags are True, mode is 2.
                mode = bw ? 2 : (fs ? 1 : 0);
                return true;
            }
            catch { return false; }
        }

        public static void Write(string sys, int mode, int w, int h)
        {
            string p = FileOf(sys);
            // Unlike Read, this has no try block, so a missing file throws to the caller.
            List<string> lines = new List<string>(File.ReadAllLines(p, Encoding.Default));

            Dictionary<string, string> vals = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "StartupFullScreen",   mode == 1 ? "True" : "False" },
                { "UseBorderlessWindow", mode == 2 ? "True" : "False" },
                { "GamePlayViewportX",   w.ToString() },
                { "GamePlayViewportY",   h.ToString() }
            };

            // Only the first [Video] header is edited.
            int start = lines.FindIndex(l => l.Trim().Equals("[Video]", StringComparison.OrdinalIgnoreCase));
            if (start < 0) { lines.Add("[Video]"); start = lines.Count - 1; }
            // Finds the end of the section, which is the next header or the end of the file.
            int end = start + 1;
            while (end < lines.Count && !lines[end].TrimStart().StartsWith("[")) end++;

            // существующие ключи — меняем значение, положение не трогаем
            for (int i = start + 1; i < end; i++)
            {
                int eq = lines[i].IndexOf('=');
                if (eq <= 0) continue;
                string key = lines[i].Substring(0, eq).Trim();
                if (vals.ContainsKey(key))
                {
                    // The line is rebuilt without its original spacing. Removing the key means a
                    // later duplicate line keeps its old value.
                    lines[i] = key + "=" + vals[key];
                    vals.Remove(key);
                }
            }
            // отсутствующие ключи — допишем в секцию [Video]
            foreach (var kv in vals) lines.Insert(start + 1, kv.Key + "=" + kv.Value);

            // через временный файл, обычным FileShare
            string tmp = p + ".tmp";
            File.WriteAllLines(tmp, lines.ToArray(), Encoding.Default);
            // The original file is replaced only after the full text has been written to the
            // temporary file.
            File.Copy(tmp, p, true);
            File.Delete(tmp);
        }

        /// <summary>Стандартные разрешения <= разрешения экрана + текущее игровое.</summary>
        public static List<Size> Sizes(int cw, int ch)
        {
            Rectangle scr = Screen.PrimaryScreen.Bounds;
            List<Size> l = new List<Size>();
            Size[] std = {
                new Size(1024,768), new Size(1280,720), new Size(1280,800), new Size(1280,1024),
                new Size(1366,768), new Size(1440,900), new Size(1600,900), new Size(1680,1050),
                new Size(1920,1080), new Size(2560,1440)
            };
            // For example, on a 1920x1080 screen every entry except 2560x1440 is kept.
            foreach (Size s in std)
                if (s.Width <= scr.Width && s.Height <= scr.Height) l.Add(s);
            // The current size goes first only when it is positive and not already listed. For
            // example, 2560x1440 on a 1080p screen is added, while 1280x720 is not.
            if (!l.Exists(s => s.Width == cw && s.Height == ch) && cw > 0 && ch > 0) l.Insert(0, new Size(cw, ch));
            return l;
        }
    }
}
