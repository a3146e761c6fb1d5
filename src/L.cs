/*
 * Holds every piece of window text in an English and a Greek form and returns the one picked by
 * the shared Lang index. T looks a key up in the table. F passes that text through string.Format.
 * Day builds a numbered key and goes through T. All three read Lang at call time, so a change to
 * Lang shows on the next lookup without rebuilding anything. Upper stands apart from the table: it
 * turns any string into capitals with combining marks stripped, working on a decomposed copy and
 * recomposing at the end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Text;

/// Everything written on the window in two languages.
namespace SELLEZO
{
    /// <summary>
    /// Static only, with no instance state: every caller shares the one table and the one Lang
    /// value, so switching Lang switches the language for all later lookups at once.
    /// </summary>
    internal static class L
    {
        /// 0 = English, 1 = Ελληνικά.
        public static int Lang = 0;

        /// <summary>
        /// Maps a key to a two-element array, where index 0 is English and index 1 is Greek, read
        /// as v[Lang] by T. A new key needs both entries, since a shorter array makes T throw when
        /// Lang points past its end. The collection initializer calls Add for each pair, so a
        /// repeated key throws during type initialization and leaves every member of L unusable.
        /// Placeholders such as {0} or {1:00} must fit the argument count F is given for that key,
        /// in both languages.
        /// </summary>
        static readonly Dictionary<string, string[]> S = new Dictionary<string, string[]> {
            { "check", new[] { "CHECK FILES", "ΕΛΕΓΧΟΣ ΑΡΧΕΙΩΝ" } },
            { "play", new[] { "PLAY", "ΠΑΙΞΕ" } },
            { "wait", new[] { "PLEASE WAIT", "ΠΕΡΙΜΕΝΕ" } },
            { "checking", new[] { "CHECKING {0}%", "ΕΛΕΓΧΟΣ {0}%" } },
            { "downloading", new[] { "DOWNLOADING {0}%", "ΛΗΨΗ {0}%" } },
            { "paused_btn", new[] { "PAUSED {0}%", "ΠΑΥΣΗ {0}%" } },
            { "settings", new[] { "SETTINGS", "ΡΥΘΜΙΣΕΙΣ" } },
            { "fullcheck", new[] { "FULL CHECK", "ΕΠΙΣΚΕΥΗ" } },
            { "pause", new[] { "PAUSE", "ΠΑΥΣΗ" } },
            { "resume", new[] { "RESUME", "ΣΥΝΕΧΕΙΑ" } },
            { "tab_news", new[] { "NEWS", "ΝΕΑ" } },
            { "tab_live", new[] { "LIVE", "LIVE" } },
            { "tab_raids", new[] { "BOSSES", "BOSSES" } },
            { "tab_patch", new[] { "PATCH", "ΑΛΛΑΓΕΣ" } },
            { "srv_online", new[] { "SERVER ONLINE", "SERVER ONLINE" } },
            { "srv_offline", new[] { "SERVER OFFLINE", "SERVER OFFLINE" } },
            { "srv_checking", new[] { "CONNECTING", "ΣΥΝΔΕΣΗ" } },
            { "players", new[] { "{0} ONLINE", "{0} ONLINE" } },
            { "aden", new[] { "ADEN {0}", "ADEN {0}" } },
            { "tip_status_on", new[] { "Login and game server are reachable.", "Ο login και ο game server απαντούν." } },
            { "tip_status_off", new[] { "The server does not answer right now.", "Ο server δεν απαντά αυτή τη στιγμή." } },
            { "tip_players", new[] { "Players in game right now.", "Παίκτες μέσα στο παιχνίδι τώρα." } },
            { "tip_time_day", new[] { "Day in Aden. Night falls in {0}.\nServer time {1}", "Μέρα στο Aden. Νυχτώνει σε {0}.\nΏρα server {1}" } },
            { "tip_time_night", new[] { "Night in Aden. Day breaks in {0}.\nServer time {1}", "Νύχτα στο Aden. Ξημερώνει σε {0}.\nΏρα server {1}" } },
            { "tip_website", new[] { "Website", "Ιστοσελίδα" } },
            { "tip_discord", new[] { "Discord community", "Κοινότητα Discord" } },
            { "tip_vote", new[] { "Vote for SELLEZO Memories", "Ψήφισε το SELLEZO Memories" } },
            { "soon", new[] { " - coming soon", " - έρχεται σύντομα" } },
            { "tip_settings", new[] { "Folder, language, display mode, download speed", "Φάκελος, γλώσσα, οθόνη, ταχύτητα λήψης" } },
            { "tip_fullcheck", new[] { "Re-read every game file (repair)", "Ξαναδιάβασε όλα τα αρχεία (επισκευή)" } },
            { "tip_pause", new[] { "Pause the download", "Παύση της λήψης" } },
            { "tip_resume", new[] { "Continue the download", "Συνέχεια της λήψης" } },
            { "min", new[] { "{0} min", "{0} λεπτά" } },
            { "lt_min", new[] { "<1 min", "<1 λεπτό" } },
            { "hm", new[] { "{0} h {1} min", "{0} ώ {1} λεπτά" } },
            { "days", new[] { "{0}d {1:00}:{2:00}:{3:00}", "{0}μ {1:00}:{2:00}:{3:00}" } },
            { "next_event", new[] { "NEXT EVENT", "ΕΠΟΜΕΝΟ EVENT" } },
            { "live_now", new[] { "LIVE NOW", "ΤΩΡΑ LIVE" } },
            { "ends_in", new[] { "ends in {0}", "τελειώνει σε {0}" } },
            { "ev_siege", new[] { "{0} Castle Siege", "Πολιορκία {0}" } },
            { "ev_oly", new[] { "Olympiad Matches", "Αγώνες Ολυμπιάδας" } },
            { "ev_epic", new[] { "{0} returns", "Επιστροφή {0}" } },
            /* --- status line --- */
            { "st_launcher", new[] { "Checking for a launcher update...", "Έλεγχος για νέο launcher..." } },
            { "st_launcher_upd", new[] { "Updating the launcher to v{0}...", "Ενημέρωση του launcher σε v{0}..." } },
            { "st_idle_present", new[] { "Press \"CHECK FILES\" to check the game files.", "Πάτησε \"ΕΛΕΓΧΟΣ ΑΡΧΕΙΩΝ\" για έλεγχο των αρχείων." } },
            { "st_idle_folder", new[] { "Press \"CHECK FILES\" to download the game.", "Πάτησε \"ΕΛΕΓΧΟΣ ΑΡΧΕΙΩΝ\" για λήψη του παιχνιδιού." } },
            { "st_idle_new", new[] { "Press \"CHECK FILES\" and choose where to install the game.", "Πάτησε \"ΕΛΕΓΧΟΣ ΑΡΧΕΙΩΝ\" και διάλεξε πού θα μπει το παιχνίδι." } },
            { "st_connect", new[] { "Connecting to the server...", "Σύνδεση με τον server..." } },
            { "st_checkfiles", new[] { "Checking files...", "Έλεγχος αρχείων..." } },
            { "st_checkfiles_n", new[] { "Checking files... ({0}/{1})", "Έλεγχος αρχείων... ({0}/{1})" } },
            { "st_uptodate", new[] { "The game is up to date. Have fun!", "Το παιχνίδι είναι ενημερωμένο. Καλή διασκέδαση!" } },
            { "st_nospace", new[] { "Not enough disk space (needed: {0}).", "Δεν υπάρχει αρκετός χώρος (χρειάζονται {0})." } },
            { "st_download", new[] { "Downloading... ({0}/{1})", "Λήψη... ({0}/{1})" } },
            { "st_unpack", new[] { "Unpacking", "Αποσυμπίεση" } },
            { "st_final", new[] { "Final check...", "Τελικός έλεγχος..." } },
            { "st_av", new[] { "The antivirus blocked game files.", "Το antivirus μπλόκαρε αρχεία του παιχνιδιού." } },
            { "st_failed", new[] { "{0} file(s) failed. Press \"CHECK FILES\" again.", "{0} αρχείο(α) απέτυχαν. Πάτησε ξανά \"ΕΛΕΓΧΟΣ ΑΡΧΕΙΩΝ\"." } },
            { "st_done", new[] { "Update complete. Have fun!", "Η ενημέρωση ολοκληρώθηκε. Καλή διασκέδαση!" } },
            { "st_error", new[] { "Error: {0}", "Σφάλμα: {0}" } },
            { "st_paused", new[] { "Paused. Press \"RESUME\" to continue.", "Σε παύση. Πάτησε \"ΣΥΝΕΧΕΙΑ\" για να συνεχίσει." } },
            { "total", new[] { "Total progress", "Συνολική πρόοδος" } },
            { "folder", new[] { "Folder: {0}", "Φάκελος: {0}" } },
            { "footer", new[] { "Classic x45  ·  Launcher v{0}", "Classic x45  ·  Launcher v{0}" } },
            { "loading", new[] { "Loading...", "Φόρτωση..." } },
            { "noconn", new[] { "The server could not be reached.", "Δεν ήταν δυνατή η σύνδεση με τον server." } },
            { "nopatch", new[] { "No patch notes yet.", "Δεν υπάρχουν ακόμα σημειώσεις." } },
            { "lv_server", new[] { "SERVER", "SERVER" } },
            { "lv_time", new[] { "Server time", "Ώρα server" } },
            { "lv_aden", new[] { "Aden time", "Ώρα στο Aden" } },
            { "lv_day", new[] { "Day", "Μέρα" } },
            { "lv_night", new[] { "Night", "Νύχτα" } },
            { "lv_online", new[] { "Players online", "Παίκτες online" } },
            { "lv_oly", new[] { "OLYMPIAD", "ΟΛΥΜΠΙΑΔΑ" } },
            { "lv_matches", new[] { "Matches", "Αγώνες" } },
            { "lv_daily", new[] { "Daily {0} - {1}", "Καθημερινά {0} - {1}" } },
            { "lv_live_until", new[] { "LIVE until {0}", "LIVE έως {0}" } },
            { "lv_period", new[] { "Period ends", "Τέλος περιόδου" } },
            { "lv_sieges", new[] { "CASTLE SIEGES", "ΠΟΛΙΟΡΚΙΕΣ ΚΑΣΤΡΩΝ" } },
            { "lv_tba", new[] { "To be announced", "Θα ανακοινωθεί" } },
            { "lv_sched", new[] { "EPIC SCHEDULE", "ΠΡΟΓΡΑΜΜΑ EPIC" } },
            { "lv_off", new[] { "OFF", "OFF" } },
            { "rb_epic", new[] { "EPIC BOSSES", "EPIC BOSSES" } },
            { "rb_raid", new[] { "RAID BOSSES", "RAID BOSSES" } },
            { "rb_noble", new[] { "NOBLESS & SUBCLASS", "NOBLESS & SUBCLASS" } },
            { "alive", new[] { "Alive", "Ζωντανός" } },
            { "ok", new[] { "OK", "OK" } },
            { "cancel", new[] { "CANCEL", "ΑΚΥΡΟ" } },
            { "yes", new[] { "YES", "ΝΑΙ" } },
            { "no", new[] { "NO", "ΟΧΙ" } },
            { "install", new[] { "INSTALL", "ΕΓΚΑΤΑΣΤΑΣΗ" } },
            { "browse", new[] { "BROWSE", "ΕΠΙΛΟΓΗ" } },
            { "select", new[] { "SELECT", "ΕΠΙΛΟΓΗ" } },
            { "close", new[] { "CLOSE", "ΚΛΕΙΣΙΜΟ" } },
            { "dlg_install", new[] { "Install SELLEZO Memories", "Εγκατάσταση SELLEZO Memories" } },
            { "dlg_install_1", new[] { "Choose where to install the game.", "Διάλεξε πού θα εγκατασταθεί το παιχνίδι." } },
            { "dlg_install_2", new[] { "A folder named \"{0}\" is created there for all game files.", "Εκεί δημιουργείται ένας φάκελος \"{0}\" για όλα τα αρχεία." } },
            { "dlg_install_to", new[] { "Install to:  {0}", "Εγκατάσταση σε:  {0}" } },
            { "dlg_free", new[] { "Free space on this drive: {0}  (the game needs {1})", "Ελεύθερος χώρος στον δίσκο: {0}  (το παιχνίδι θέλει {1})" } },
            { "dlg_nofolder", new[] { "Cannot create the folder:\n{0}\n\n{1}\n\nPlease choose another place.", "Δεν μπορεί να δημιουργηθεί ο φάκελος:\n{0}\n\n{1}\n\nΔιάλεξε άλλο σημείο." } },
            { "dlg_pick", new[] { "Choose a folder", "Διάλεξε φάκελο" } },
            { "dlg_settings", new[] { "Settings", "Ρυθμίσεις" } },
            { "set_folder", new[] { "Game folder", "Φάκελος παιχνιδιού" } },
            { "set_lang", new[] { "Language", "Γλώσσα" } },
            { "set_mode", new[] { "Display mode", "Λειτουργία οθόνης" } },
            { "set_size", new[] { "Window size", "Μέγεθος παραθύρου" } },
            { "set_speed", new[] { "Download speed", "Ταχύτητα λήψης" } },
            { "set_sound", new[] { "Button sounds", "Ήχοι κουμπιών" } },
            { "set_tray", new[] { "Minimize to the tray while downloading", "Ελαχιστοποίηση στο tray κατά τη λήψη" } },
            { "set_unlimited", new[] { "Unlimited", "Χωρίς όριο" } },
            { "set_nogame", new[] { "(install the game first)", "(εγκατέστησε πρώτα το παιχνίδι)" } },
            { "mode_window", new[] { "Window", "Παράθυρο" } },
            { "mode_full", new[] { "Full screen", "Πλήρης οθόνη" } },
            { "mode_borderless", new[] { "Borderless window", "Παράθυρο χωρίς πλαίσιο" } },
            { "set_repair", new[] { "REPAIR", "ΕΠΙΣΚΕΥΗ" } },
            { "set_syscheck", new[] { "PC CHECK", "ΕΛΕΓΧΟΣ PC" } },
            { "set_defender", new[] { "ANTIVIRUS", "ANTIVIRUS" } },
            { "set_log", new[] { "SHOW LOG", "LOG" } },
            { "set_hidelog", new[] { "HIDE LOG", "ΚΡΥΨΕ LOG" } },
            { "set_tools", new[] { "Tools", "Εργαλεία" } },
            { "close_busy", new[] { "The update is not finished. Close anyway?\n(it continues where it stopped next time)", "Η ενημέρωση δεν τελείωσε. Να κλείσει;\n(την επόμενη φορά συνεχίζει από εκεί που σταμάτησε)" } },
            { "st_l2running", new[] { "The game is running. The check starts when you close it.", "Το παιχνίδι είναι ανοιχτό. Ο έλεγχος ξεκινά μόλις το κλείσεις." } },
            { "close_l2", new[] { "Close the game (L2.exe) first and try again.", "Κλείσε πρώτα το παιχνίδι (L2.exe) και ξαναδοκίμασε." } },
            { "nowrite", new[] { "Cannot write to the folder:\n{0}\n\n{1}\n\nChoose another folder in Settings.", "Δεν γίνεται εγγραφή στον φάκελο:\n{0}\n\n{1}\n\nΔιάλεξε άλλον φάκελο στις Ρυθμίσεις." } },
            { "nol2", new[] { "system\\L2.exe was not found. Press \"CHECK FILES\" first.", "Δεν βρέθηκε το system\\L2.exe. Πάτησε πρώτα \"ΕΛΕΓΧΟΣ ΑΡΧΕΙΩΝ\"." } },
            { "av_title", new[] { "Antivirus", "Antivirus" } },
            { "av_blocked", new[] { "Windows Defender (or another antivirus) blocked game files:\n\n{0}\n\nThis is a known false alarm for Lineage 2 client files; the game cannot start without them.\n\nAdd an exclusion ONLY for the game folder?\n{1}\n\nWindows asks for confirmation, then the files are downloaded again.", "Το Windows Defender (ή άλλο antivirus) μπλόκαρε αρχεία:\n\n{0}\n\nΕίναι γνωστός ψευδής συναγερμός για αρχεία του Lineage 2· χωρίς αυτά το παιχνίδι δεν ξεκινά.\n\nΝα προστεθεί εξαίρεση ΜΟΝΟ για τον φάκελο του παιχνιδιού;\n{1}\n\nΤα Windows θα ζητήσουν επιβεβαίωση και μετά τα αρχεία κατεβαίνουν ξανά." } },
            { "av_manual", new[] { "Add a Windows Defender exclusion for the game folder?\n\n{0}\n\nUse this only if your antivirus deletes game files. Windows asks for confirmation.", "Να προστεθεί εξαίρεση στο Windows Defender για τον φάκελο;\n\n{0}\n\nΧρειάζεται μόνο αν το antivirus σβήνει αρχεία. Τα Windows θα ζητήσουν επιβεβαίωση." } },
            { "av_fail", new[] { "Could not add the exclusion (another antivirus, or Defender is managed by an organization).\n\nAdd this folder to your antivirus exclusions manually:\n{0}\n\nand then press \"CHECK FILES\".", "Η εξαίρεση δεν προστέθηκε (άλλο antivirus ή Defender διαχειριζόμενο από οργανισμό).\n\nΠρόσθεσε χειροκίνητα τον φάκελο στις εξαιρέσεις:\n{0}\n\nκαι μετά πάτησε \"ΕΛΕΓΧΟΣ ΑΡΧΕΙΩΝ\"." } },
            { "sys_title", new[] { "System check", "Έλεγχος υπολογιστή" } },
            { "sys_ok", new[] { "Everything the game needs is installed on this PC.", "Όλα όσα χρειάζεται το παιχνίδι υπάρχουν σε αυτόν τον υπολογιστή." } },
            { "sys_missing", new[] { "These Windows components are missing, the game may not start:\n\n{0}\n\nInstall them from Microsoft (free), then press PLAY again.", "Λείπουν αυτά τα στοιχεία των Windows και το παιχνίδι ίσως δεν ξεκινήσει:\n\n{0}\n\nΕγκατέστησέ τα από τη Microsoft (δωρεάν) και πάτα ξανά ΠΑΙΞΕ." } },
            { "sys_dx", new[] { "GET DIRECTX", "DIRECTX" } },
            { "sys_vc", new[] { "GET VISUAL C++", "VISUAL C++" } },
            { "sys_anyway", new[] { "PLAY ANYWAY", "ΠΑΙΞΕ ΟΜΩΣ" } },
            { "sys_nogame", new[] { "Install the game first.", "Εγκατέστησε πρώτα το παιχνίδι." } },
            { "tray_bg", new[] { "Downloading in the background. Click here to open the launcher.", "Η λήψη συνεχίζει στο παρασκήνιο. Κάνε κλικ για να ανοίξει ο launcher." } },
            { "tray_done", new[] { "Ready to play!", "Έτοιμο για παιχνίδι!" } },
            { "tray_fail", new[] { "The update stopped. Open the launcher to see why.", "Η ενημέρωση σταμάτησε. Άνοιξε τον launcher για να δεις γιατί." } },
            { "day0", new[] { "Sun", "Κυρ" } }, { "day1", new[] { "Mon", "Δευ" } }, { "day2", new[] { "Tue", "Τρι" } },
            { "day3", new[] { "Wed", "Τετ" } }, { "day4", new[] { "Thu", "Πεμ" } }, { "day5", new[] { "Fri", "Παρ" } },
            { "day6", new[] { "Sat", "Σαβ" } },
            { "Monday", new[] { "Monday", "Δευτέρα" } }, { "Tuesday", new[] { "Tuesday", "Τρίτη" } },
            { "Wednesday", new[] { "Wednesday", "Τετάρτη" } }, { "Thursday", new[] { "Thursday", "Πέμπτη" } },
            { "Friday", new[] { "Friday", "Παρασκευή" } }, { "Saturday", new[] { "Saturday", "Σάββατο" } },
            { "Sunday", new[] { "Sunday", "Κυριακή" } }
        };

        /// <summary>Upper-case with Greek stress dropped ("ΕΛΕΓΧΟΣ", not "ΈΛΕΓΧΟΣ");
        /// ς becomes Σ.</summary>
        public static string Upper(string s)
        {
            // Null and empty strings come back unchanged, so callers may pass either without a
            // check.
            if (string.IsNullOrEmpty(s)) { return s; }
            // The capacity is only a starting size; decomposition can make the string longer, and
            // the builder grows as needed.
            var b = new StringBuilder(s.Length);
            // FormD splits each precomposed accented letter into its base letter followed by
            // combining marks. For example, ί becomes ι plus a combining acute accent, which lets
            // the loop drop the accent and keep the letter.
            string dec = s.Normalize(NormalizationForm.FormD);
            // Walks the decomposed copy rather than s, so every mark produced by the split is seen
            // as its own char.
            for (int i = 0; i < dec.Length; i++)
            {
                char c = dec[i];
                // Every non-spacing mark is removed, not only Greek tonos. A dialytika on ϊ and
                // accents on Latin letters go too, so "café" yields "CAFE".
                if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark) { continue; }
                // Final sigma is mapped by hand to capital sigma. Every other char goes through
                // culture-independent upper-casing, so the result does not depend on the user's
                // locale. Traced: "Ρυθμίσεις" decomposes, loses the accent on ί, has each letter
                // raised and its final ς turned into Σ, giving "ΡΥΘΜΙΣΕΙΣ", the same text the
                // table holds in Greek for "settings".
                b.Append(c == 'ς' ? 'Σ' : char.ToUpperInvariant(c));
            }
            // Returns the text in composed form; since the loop already dropped the marks, the
            // letters stay unaccented and only the normalization form changes.
            return b.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// Looks a key up and returns its text for the current Lang. An unknown key is returned as
        /// it stands, so a misspelled key shows the raw key on the window instead of throwing; for
        /// example, T("plya") gives "plya".
        /// </summary>
        public static string T(string k)
        {
            string[] v;
            // TryGetValue avoids the KeyNotFoundException that the dictionary indexer would throw
            // for a missing key, which is what makes the fallback to k possible.
            if (!S.TryGetValue(k, out v)) { return k; }
            // Lang is used directly as an array index. A value of 0 gives the English entry and 1
            // the Greek one. Any other value throws IndexOutOfRangeException on every lookup of a
            // known key, while unknown keys still come back unchanged.
            return v[Lang];
        }

        /// <summary>T() with {0}, {1} filled in.</summary>
        public static string F(string k, params object[] a)
        {
            // string.Format fills the placeholders using the current culture's formatting. F("hm",
            // 2, 5) gives "2 h 5 min", and a format such as {1:00} pads to two digits, so
            // F("days", 1, 3, 4, 5) gives "1d 03:04:05". Fewer arguments than the highest
            // placeholder needs throws FormatException. An unknown key formats the key text
            // itself, so braces in a key would be read as placeholders.
            return string.Format(T(k), a);
        }

        /// <summary>
        /// Gives the short day name for a DayOfWeek in the current language, with the same key
        /// fallback as T.
        /// </summary>
        public static string Day(DayOfWeek d)
        {
            // DayOfWeek numbers Sunday as 0 through Saturday as 6, which lines up with the keys
            // day0 to day6. DayOfWeek.Wednesday is 3, so the key is "day3" and the result is "Wed"
            // or "Τετ". The full names stored under keys such as "Monday" are not reached from
            // here; they need T with the day's name.
            return T("day" + (int)d);
        }
    }
}
