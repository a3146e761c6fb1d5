using System;
using System.Collections.Generic;

namespace SELLEZO {
    // auditoria de DLL do System: lista as importações do L2.exe (tabela de import: diz o NOME
    // exigido), confronta com o que está de fato na pasta de sistema do Windows e separa o que falta
    internal static class SysCheck {
        public class Result {
            public List<string> Missing = new List<string>();
            public bool DirectX, VcRedist;
        }
        private static bool InSxS(string winDir, string dll) {
            // VC80/VC90: importa pelo NOME (msvc80.dll) mas a carga só acha em WinSxS (assembly side-by-side)
            string prefix = dll.EndsWith("80.dll") ? "x86_microsoft.vc80." : dll.EndsWith("90.dll") ? "x86_microsoft.vc90." : null;
            if (prefix == null) return false;
            try {
                foreach (string d in System.IO.Directory.GetDirectories(System.IO.Path.Combine(winDir, "WinSxS"), prefix + "*"))
                    if (System.IO.File.Exists(System.IO.Path.Combine(d, dll))) return true;
            } catch { }
            return false;
        }
        // arquivos da pasta; a pasta de sistema do Windows é só referência pra "existe?"
        public static Result Run(string systemDir) {
            Result r = new Result();
            // Case-insensitive, since import names and file names can differ in case.
            HashSet<string> local = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string f in System.IO.Directory.GetFiles(systemDir)) local.Add(System.IO.Path.GetFileName(f));
            // Falls back to the native system folder when SystemX86 comes back empty.
            string sys32 = Environment.GetFolderPath(Environment.SpecialFolder.SystemX86); if (string.IsNullOrEmpty(sys32)) sys32 = Environment.GetFolderPath(Environment.SpecialFolder.System);
            string winDir = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            SortedSet<string> missing = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            // L2.exe is pre-marked, so an import naming it or a circular import is never walked
            // twice.
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "L2.exe" };
            Queue<string> work = new Queue<string>(); work.Enqueue("L2.exe");
            while (work.Count > 0) {
                foreach (string imp in Imports(System.IO.Path.Combine(systemDir, work.Dequeue()))) {
                    if (!seen.Add(imp)) continue;
                    string l = imp.ToLowerInvariant();
                    // API set names are not files on disk, so they are skipped before any file
                    // check.
                    if (l.StartsWith("api-ms-") || l.StartsWith("ext-ms-")) continue;   // catálogo da API: resolve no próprio Windows
                    // Checked before System32, so a local copy is walked for its own imports even
                    // if Windows also has it.
                    if (local.Contains(imp)) { work.Enqueue(imp); continue; }            // DLL nossa: importações dela também
                    if (System.IO.File.Exists(System.IO.Path.Combine(sys32, imp))) continue;
                    if (InSxS(winDir, l)) continue;                                      // VC80/VC90: só acha em WinSxS
                    // Stored lower-case so the StartsWith checks below match.
                    missing.Add(l);
                }
            }
            foreach (string m in missing) {
                r.Missing.Add(m);
                if (m.StartsWith("d3dx") || m.StartsWith("xinput") || m.StartsWith("x3daudio") || m.StartsWith("xaudio") || m.StartsWith("d3dcompiler")) r.DirectX = true;
                if (m.StartsWith("msvc") || m.StartsWith("vcruntime") || m.StartsWith("mfc") || m.StartsWith("vcomp") || m.StartsWith("concrt")) r.VcRedist = true;
            }
            return r;
        }
        // nomes das DLLs importadas (tabela de import PE). [] se ilegível
        public static List<string> Imports(string path) {
            List<string> res = new List<string>();
            try {
                byte[] b = System.IO.File.ReadAllBytes(path);
                if (b.Length < 64 || b[0] != 0x4D || b[1] != 0x5A) return res;          // "MZ"
                int pe = BitConverter.ToInt32(b, 60);
                // The 4-byte value at offset 60 is where the PE header starts. It must leave room
                // for the 24-byte file header.
                if (pe <= 0 || pe + 24 > b.Length || BitConverter.ToUInt32(b, pe) != 0x00004550u) return res; // "PE\0\0"
                int sections = BitConverter.ToUInt16(b, pe + 6), opt = BitConverter.ToUInt16(b, pe + 20);
                int optHdr = pe + 24; ushort magic = BitConverter.ToUInt16(b, optHdr);
                // 0x20B is PE32+, whose optional header is 16 bytes longer before the data
                // directories.
                int dirOff = optHdr + (magic == 0x20B ? 112 : 96);                       // início das data directories
                uint impRva = BitConverter.ToUInt32(b, dirOff + 8);                      // Import Directory: 2ª entrada
                if (impRva == 0) return res;
                // The section table starts right after the optional header, whose size is read
                // from the file header.
                int secTab = optHdr + opt;
                Func<uint, int> off = rva => {                                           // RVA → offset no arquivo pela tabela de seções
                    for (int i = 0; i < sections; i++) {
                        int s = secTab + i * 40;
                        uint vsize = BitConverter.ToUInt32(b, s + 8), vaddr = BitConverter.ToUInt32(b, s + 12);
                        uint rsize = BitConverter.ToUInt32(b, s + 16), rptr = BitConverter.ToUInt32(b, s + 20);
                        // Uses the larger of the virtual and raw sizes, so RVAs in either range
                        // still map.
                        if (rva >= vaddr && rva < vaddr + Math.Max(vsize, rsize)) return (int)(rva - vaddr + rptr);
                    }
                    return -1;
                };
                int count = 0;
                // Each descriptor is 20 bytes. At most 512 are read, and an unmapped RVA (-1) ends
                // the loop.
                for (int p = off(impRva); p > 0 && p + 20 <= b.Length && count < 512; count++, p += 20) {
                    uint name = BitConverter.ToUInt32(b, p + 12);                        // IMAGE_IMPORT_DESCRIPTOR.Name
                    if (name == 0) break;                                                // terminador
                    int n = off(name);
                    if (n < 0) continue;
                    // Names stop at NUL, end of file, or 260 bytes.
                    int e = n; while (e < b.Length && b[e] != 0 && e - n < 260) e++;
                    res.Add(System.Text.Encoding.ASCII.GetString(b, n, e - n));
                }
            } catch { }
            return res;
        }
    }
}
