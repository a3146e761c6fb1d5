/*
 * Tests the Option.ini reader and writer, the screen size list, the PE import reader and
 * dependency check, and the Entry helpers, each against real files in a fresh temporary folder.
 * xUnit builds a new FileTests for every test, so each test gets its own folder from the field
 * initializer, and Dispose deletes that folder with everything in it. Ini writes Option.ini there
 * and Pe writes a minimal PE32 image, so GameIni and SysCheck read actual files.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using Xunit;

namespace SELLEZO.Tests
{
    public class FileTests : IDisposable
    {
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sellezo-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() { Directory.Delete(dir, true); }

        string Ini(params string[] lines)
        {
            File.WriteAllLines(Path.Combine(dir, "Option.ini"), lines);
            return Path.Combine(dir, "Option.ini");
        }

        [Fact]
        public void GameIniReadsTheVideoSection()
        {
            int mode, w, h;
            // With no Option.ini yet, Read returns false and still sets the defaults: mode 0 at
            // 1280x720.
            Assert.False(GameIni.Read(dir, out mode, out w, out h));
            Assert.Equal(new[] { 0, 1280, 720 }, new[] { mode, w, h });
            // Only keys under [Video] count, so the [Sound] width is ignored. Spaces around the
            // equals sign and the order of keys don't matter, and StartupFullScreen=True reads as
            // mode 1.
            Ini("[Video]", "GamePlayViewportX=1600", "StartupFullScreen=True", "GamePlayViewportY = 900", "[Sound]", "GamePlayViewportX=800");
            Assert.True(GameIni.Read(dir, out mode, out w, out h));
            Assert.Equal(new[] { 1, 1600, 900 }, new[] { mode, w, h });
        }

        [Fact]
        public void GameIniWriteChangesKeysInPlaceAndAddsTheMissing()
        {
            string p = Ini("[Engine]", "Gamma=1", "[Video]", "StartupFullScreen = True", "Brightness=5", "[Sound]", "Volume=3");
            // Mode 2 becomes UseBorderlessWindow=True with StartupFullScreen=False. The existing
            // key is rewritten in place without its spaces, the missing keys go right after the
            // [Video] header, and lines of other sections are kept as they were.
            GameIni.Write(dir, 2, 1920, 1080);
            Assert.Equal(new[] { "[Engine]", "Gamma=1", "[Video]", "GamePlayViewportY=1080", "GamePlayViewportX=1920", "UseBorderlessWindow=True",
                "StartupFullScreen=False", "Brightness=5", "[Sound]", "Volume=3" }, File.ReadAllLines(p));
            int mode, w, h;
            Assert.True(GameIni.Read(dir, out mode, out w, out h));
            Assert.Equal(new[] { 2, 1920, 1080 }, new[] { mode, w, h });

            // With no [Video] section at all, Write appends one after the existing lines, so the
            // header lands at index 2.
            Ini("[Engine]", "Gamma=1");
            GameIni.Write(dir, 0, 1024, 768);
            Assert.Equal("[Video]", File.ReadAllLines(p)[2]);
            Assert.True(GameIni.Read(dir, out mode, out w, out h));
            Assert.Equal(new[] { 0, 1024, 768 }, new[] { mode, w, h });
        }

        [Fact]
        public void SizesPutTheCurrentOddSizeFirst()
        {
            // An odd size not in the list leads it, a standard size appears only once, and a zero
            // width adds no entry.
            Assert.Equal(new Size(1000, 700), GameIni.Sizes(1000, 700)[0]);
            Assert.Single(GameIni.Sizes(1024, 768), s => s == new Size(1024, 768));
            Assert.DoesNotContain(GameIni.Sizes(0, 700), s => s.Width == 0);
        }

        // A PE32 file with one section that holds the import directory and the names it imports.
        static void Pe(string path, params string[] imports)
        {
            // Bytes left unset stay zero. That zero ends each name string and forms the all-zero
            // descriptor that ends the import list, and all names must fit within 0x400 bytes.
            byte[] b = new byte[0x400];
            Action<int, int> i32 = (o, v) => BitConverter.GetBytes(v).CopyTo(b, o);
            // This is the MZ signature, and offset 60 holds 0x40, where the PE header starts.
            b[0] = 0x4D; b[1] = 0x5A; i32(60, 0x40);
            i32(0x40, 0x4550); b[0x46] = 1; b[0x54] = 0xE0;                 // "PE", 1 section, optional header 224 bytes
            // The data directory begins 96 bytes into the PE32 optional header, and the import
            // entry is its second, 8 bytes in.
            b[0x58] = 0x0B; b[0x59] = 0x01; i32(0x58 + 96 + 8, 0x1000);       // PE32; import directory at RVA 0x1000
            int sec = 0x58 + 0xE0;
            // The section header follows the optional header at 0x138. It describes 0x200 bytes at
            // RVA 0x1000 stored at file offset 0x200, so subtracting 0xE00 turns an RVA into a
            // file offset.
            i32(sec + 8, 0x200); i32(sec + 12, 0x1000); i32(sec + 16, 0x200); i32(sec + 20, 0x200);
            // Names start after one 20-byte descriptor per import plus the terminating one. With
            // two imports that is file offset 0x23C, RVA 0x103C.
            int name = 0x200 + 20 * (imports.Length + 1);
            for (int i = 0; i < imports.Length; i++)
            {
                // Offset 12 of each descriptor holds the RVA of its DLL name.
                i32(0x200 + 20 * i + 12, 0x1000 + name - 0x200);
                Encoding.ASCII.GetBytes(imports[i]).CopyTo(b, name);
                // This moves past the name and its zero byte.
                name += imports[i].Length + 1;
            }
            File.WriteAllBytes(path, b);
        }

        [Fact]
        public void ImportsOfAPeFile()
        {
            // A managed assembly imports mscoree.dll, so this checks Imports on a PE file the test
            // did not build.
            Assert.Contains("mscoree.dll", SysCheck.Imports(typeof(FileTests).Assembly.Location), StringComparer.OrdinalIgnoreCase);
            Pe(Path.Combine(dir, "a.dll"), "KERNEL32.dll", "d3d9.dll");
            Assert.Equal(new[] { "KERNEL32.dll", "d3d9.dll" }, SysCheck.Imports(Path.Combine(dir, "a.dll")));
            // A non-PE file and a missing file both give an empty list, not an exception.
            File.WriteAllText(Path.Combine(dir, "b.dll"), "not a PE file at all, but long enough to be read as one............");
            Assert.Empty(SysCheck.Imports(Path.Combine(dir, "b.dll")));
            Assert.Empty(SysCheck.Imports(Path.Combine(dir, "none.dll")));
        }

        [Fact]
        public void RunWalksLocalDllsAndListsTheMissingOnes()
        {
            Pe(Path.Combine(dir, "L2.exe"), "Engine.dll", "L2.exe");
            Pe(Path.Combine(dir, "Engine.dll"), "D3DX9_43.dll", "VCRUNTIME140.dll", "api-ms-win-crt-runtime-l1-1-0.dll", "Engine.dll");
            // In the result, Engine.dll (present in the folder) and the self-imports are absent,
            // the api-ms-win-crt name is not listed, and the missing names come back lower-cased.
            SysCheck.Result r = SysCheck.Run(dir);
            Assert.Equal(new[] { "d3dx9_43.dll", "vcruntime140.dll" }, r.Missing);
            Assert.True(r.DirectX);
            Assert.True(r.VcRedist);

            // Rewriting Engine.dll replaces its imports, so the second run lists only
            // xinput1_3.dll and VcRedist turns false.
            Pe(Path.Combine(dir, "Engine.dll"), "xinput1_3.dll");
            r = SysCheck.Run(dir);
            Assert.Equal(new[] { "xinput1_3.dll" }, r.Missing);
            Assert.False(r.VcRedist);
        }

        [Fact]
        public void EntryHotAndDl()
        {
            // Hot is true for a patched entry or for a path that starts with system\ in any case.
            // A forward slash, or system deeper in the path, doesn't count.
            Assert.True(new Entry { Rel = @"maps\a.unr", Patched = true }.Hot);
            Assert.True(new Entry { Rel = @"SYSTEM\L2.exe" }.Hot);
            Assert.False(new Entry { Rel = "system/L2.exe" }.Hot);
            Assert.False(new Entry { Rel = @"maps\system\a.unr" }.Hot);
            // Dl is GzSize when it is positive, otherwise Size.
            Assert.Equal(10, new Entry { Size = 10, GzSize = 0 }.Dl);
            Assert.Equal(10, new Entry { Size = 10, GzSize = -1 }.Dl);
            Assert.Equal(4, new Entry { Size = 10, GzSize = 4 }.Dl);
        }
    }
}
