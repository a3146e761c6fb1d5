/*
 * Parses a published pipe-separated snapshot of server state into a LiveData: the server clock,
 * online count, bosses, sieges, the Olympiad window and a schedule. Parse records the local UTC
 * time at read, so Now() can advance the server clock without asking again. Every derived value
 * builds on Now() plus OffsetMin. AdenMinutes maps real time to an in-game day, which IsNight and
 * SecondsToSwitch use. Events merges the Olympiad, future epic bosses and future sieges into one
 * sorted list, and the static helpers format values for display through L.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SELLEZO {
    // Dados ao vivo pra aba "Informações do Servidor": lê o texto publicado ("campo|v1|v2...")
    // e converte pra hora local pra exibir.

    internal class LiveData {
        public long ServerMs, LocalAtRead;      // snapshot: relógio = ServerMs + (UtcMs()-LocalAtRead)
        public int OffsetMin;                   // fuso pra converter na exibição
        public bool DbError;                    // servidor respondeu com linha de erro
        public string Tz = "";
        public int Online = -1;
        public int OlyHour = -1, OlyMin;        // hora do próximo Olympiad
        public long OlyPeriodMs, OlyEnd;        // duração da janela e quando termina
        public readonly List<Boss> Bosses = new List<Boss>();
        public readonly List<Siege> Sieges = new List<Siege>();   // "siege|<castelo>|<date ms>"
        public readonly List<string[]> Schedule = new List<string[]>();

        public static long UtcMs() {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }
        public static LiveData Parse(string txt) {
            // LocalAtRead is taken before parsing, so the drift Now() adds is counted from the
            // moment the text was read.
            LiveData d = new LiveData { LocalAtRead = UtcMs() };
            foreach (string raw in txt.Split('\n')) {
                string line = raw.TrimEnd('\r');
                string[] f = line.Split('|');
                // Each line gets its own try, so a short line (index error) or a bad number only
                // loses that line; fields already assigned on it before the failure are kept.
                try {
                    switch (f[0]) {
                        case "time": d.ServerMs = long.Parse(f[1]); d.OffsetMin = int.Parse(f[2]); d.Tz = f.Length > 3 ? f[3] : ""; break;
                        case "online": d.Online = int.Parse(f[1]); break;
                        case "boss": d.Bosses.Add(new Boss {
                            Kind = f[1][0], Id = int.Parse(f[2]), Name = f[3], Respawn = long.Parse(f[4])
                        }); break;
                        case "siege": d.Sieges.Add(new Siege { Castle = f[1], Date = long.Parse(f[2]) }); break;
                        case "oly": d.OlyHour = int.Parse(f[1]); d.OlyMin = int.Parse(f[2]);
                            d.OlyPeriodMs = long.Parse(f[3]); d.OlyEnd = long.Parse(f[4]); break;
                        case "sched": d.Schedule.Add(new[] { f[1], f[2], f[3] }); break;
                        case "error": d.DbError = true; break;
                    }
                } catch { /* linha inesperada: ignora, resto vale */ }
            }
            // Without a "time" line, or with a server time of 0, the result is null rather than a
            // snapshot with no clock.
            return d.ServerMs == 0 ? null : d;
        }

        // relógio do servidor a partir do snapshot, sem perguntar de novo
        public long Now() { return ServerMs + (UtcMs() - LocalAtRead); }
        /// <summary>
        /// Shifts UTC ms by the offset before building the date, so the returned DateTime already
        /// holds local wall time.
        /// </summary>
        public DateTime Local(long utcMs) { return new DateTime(1970, 1, 1).AddMilliseconds(utcMs + OffsetMin * 60000L); }
        public int AdenMinutes() {
            long o = Now() + OffsetMin * 60000L;
            // The double modulo keeps the time of day in 0..86399999 even when the shifted value
            // is negative.
            long tod = ((o % 86400000) + 86400000) % 86400000;
            // One in-game day lasts 4 real hours (144000 units of 100 ms), and one in-game minute
            // lasts 10 real seconds; e.g. 2 real hours = 7,200,000 ms → 72000 → minute 720, i.e.
            // 12:00.
            return (int)((tod / 100 % 144000) / 100);
        }
        /// <summary>
        /// Night is in-game hours 0 through 5.
        /// </summary>
        public bool IsNight() { return AdenMinutes() / 60 < 6; }
        // falta pro switch de turno: (minutos-até-o-alvo)*10 - (segundos-reais-decorridos-no-minuto-atual).
        // Alvo pelo turno de AGORA: de noite → 06:00, de dia → 00:00.
        public int SecondsToSwitch() {
            int m = AdenMinutes();
            // E.g. m=300 (night) → 60 minutes to 06:00; m=1000 (day) → 440 minutes to midnight.
            int toTarget = m < 360 ? 360 - m : 1440 - m;
            long o = Now() + OffsetMin * 60000L;
            // Milliseconds into the current 10-second block, i.e. into the current in-game minute;
            // e.g. toTarget 60 with 4,500 ms elapsed gives 600-4=596 s.
            int intoMin = (int)(((o % 10000) + 10000) % 10000);
            return Math.Max(0, toTarget * 10 - intoMin / 1000);
        }

        public List<LiveEvent> Events() {
            long now = Now();
            List<LiveEvent> list = new List<LiveEvent>();
            // se a janela de hoje já terminou, monta-se a de amanhã
            if (OlyHour >= 0 && OlyPeriodMs > 0) {
                DateTime l = Local(now), olyLocal = new DateTime(l.Year, l.Month, l.Day, OlyHour, OlyMin, 0);
                // Adds the local-time gap to now, so olyStart stays in UTC ms like the other
                // timestamps.
                long olyStart = now + (long)(olyLocal - l).TotalMilliseconds;
                if (olyStart + OlyPeriodMs <= now) olyStart += 86400000;
                bool live = olyStart <= now;
                list.Add(new LiveEvent { Title = L.T("ev_oly"), Start = olyStart, End = olyStart + OlyPeriodMs, Live = live });
            }
            // Only bosses of kind 'G' whose respawn is still ahead become events.
            foreach (Boss b in Bosses)
                if (b.Kind == 'G' && b.Respawn > now)
                    list.Add(new LiveEvent { Title = L.F("ev_epic", b.Name), Start = b.Respawn });
            foreach (Siege sg in Sieges)                     // só marco futuro
                if (sg.Date > now)
                    list.Add(new LiveEvent { Title = L.F("ev_siege", sg.Castle), Start = sg.Date });
            // Live entries sort first and the rest by ascending start; only the Olympiad entry can
            // be live.
            list.Sort((a, b) => a.Live != b.Live ? (a.Live ? -1 : 1) : a.Start.CompareTo(b.Start));
            return list;
        }

        /// <summary>
        /// Negative input counts as zero; e.g. 90,061,000 ms → 1 day 01:01:01 through "days", while
        /// anything under a day prints as HH:mm:ss.
        /// </summary>
        public static string Countdown(long ms) {
            if (ms < 0) ms = 0;
            long s = ms / 1000, dd = s / 86400;
            s %= 86400;
            long h = s / 3600, mi = s % 3600 / 60, se = s % 60;
            return dd > 0 ? L.F("days", dd, h, mi, se)
                : string.Format("{0:00}:{1:00}:{2:00}", h, mi, se);
        }
        public string When(long utcMs) {        // dia da semana se for nesta semana, senão dia/mês
            DateTime l = Local(utcMs), now = Local(Now());
            string t = l.ToString("HH:mm", CultureInfo.InvariantCulture);
            // A weekday is shown only for dates fewer than 6.5 days ahead and no more than a
            // minute past; otherwise dd/MM.
            return (l.Date - now.Date).TotalDays < 6.5 && l >= now.AddMinutes(-1)
                ? L.Day(l.DayOfWeek) + " " + t : l.ToString("dd/MM", CultureInfo.InvariantCulture) + " " + t;
        }
        /// <summary>
        /// E.g. 3725 s → hours 1, minutes 2; anything under 60 s gets one fixed text.
        /// </summary>
        public static string Duration(int seconds) {
            if (seconds < 60) return L.T("lt_min");
            if (seconds < 3600) return L.F("min", seconds / 60);
            return L.F("hm", seconds / 3600, seconds % 3600 / 60);
        }
    }
}
