using System;
using System.IO;

namespace SELLEZO
{
    // PC CHECK como o launcher faz: escolhe a pasta do jogo e lista as DLLs do Windows que faltam ao L2.exe
    static class Example
    {
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "el") L.Lang = 1;
            string game = Dlg.PickFolder(null, Environment.CurrentDirectory);
            if (game == null) return;
            string sys = Path.Combine(game, "system");
            if (!File.Exists(Path.Combine(sys, "L2.exe"))) { Dlg.Info(null, L.T("sys_nogame")); return; }
            SysCheck.Result r = SysCheck.Run(sys);
            Dlg.Show(null, L.T("sys_title"), r.Missing.Count == 0 ? L.T("sys_ok") : L.F("sys_missing", string.Join("\n", r.Missing)), L.T("ok"));
        }
    }
}
