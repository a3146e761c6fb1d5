/*
 * Dark and gold themed Windows Forms pieces: owner-painted controls (a framed text field, a check
 * box, a button, a drop-down list), a borderless base dialog window with helpers that build those
 * controls, and a static dialog helper that offers message boxes and a folder picker, followed by
 * three small data classes. Colors and images come from Skin, and Sfx.Click plays on each accepted
 * mouse release. GoldForm.AddBox nests a TextBox inside a FieldFrame and links their focus, so the
 * frame's border can react to it. Dlg builds every dialog on GoldForm and blocks in ShowDialog,
 * then returns whatever the button delegates recorded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace SELLEZO
{
    // Campo estilo dark-fantasy: uma moldura fina dourada discreta em volta do texto
    internal class FieldFrame : Panel
    {
        /// <summary>
        /// Set by GoldForm.AddBox; while it is null, a click only raises the base event and the
        /// border stays in the unfocused GoldDark color.
        /// </summary>
        public TextBox Inner;               // campo de texto ao qual o clique é repassado (para focar)

        public FieldFrame()
        {
            BackColor = Skin.FieldBg;
            // UserPaint with AllPaintingInWmPaint lets OnPaint draw the whole background;
            // ResizeRedraw repaints on resize because the border sits on the client edge.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        protected override void OnClick(EventArgs e)
        {
            if (Inner != null) Inner.Focus();   // clicar em qualquer parte leva o cursor ao texto
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (SolidBrush bg = new SolidBrush(Skin.FieldBg))
                g.FillRectangle(bg, this.ClientRectangle);
            // Border precedence: a read-only inner box gets muted brown whatever its focus, then
            // focus gives Gold, otherwise GoldDark; focus changes only show because AddBox
            // invalidates the frame from the box's focus events.
            bool focused = Inner != null && Inner.Focused;
            using (Pen p = new Pen(Inner != null && Inner.ReadOnly ? Color.FromArgb(70, 60, 48) : (focused ? Skin.Gold : Skin.GoldDark)))
                g.DrawRectangle(p, 0, 0, this.Width - 1, this.Height - 1);
        }
    }

    // Caixa de marcar em estilo dark-fantasy (o CheckBox nativo não pinta a cor da marca)
    internal class GoldCheck : Control
    {
        /// <summary>
        /// Changed is raised only by a mouse toggle, never by the Checked setter.
        /// </summary>
        bool chk, hover; public event EventHandler Changed;

        /// <summary>
        /// Setting Checked from code repaints but raises no Changed, so callers can set the initial
        /// state without running their handlers.
        /// </summary>
        public bool Checked { get { return chk; } set { chk = value; Invalidate(); } }

        public GoldCheck(string text, Rectangle r, bool value)
        {
            Text = text; Bounds = r; chk = value;
            Cursor = Cursors.Hand; Font = new Font("Segoe UI", 9.5f);
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor |
                     ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent; ForeColor = Skin.Txt;
        }

        protected override void OnMouseEnter(EventArgs e) { hover = true; Invalidate(); }
        protected override void OnMouseLeave(EventArgs e) { hover = false; Invalidate(); }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A left release counts only while the pointer is still inside, so dragging off
            // cancels; the flip comes before Changed, so handlers read the new value.
            if (e.Button == MouseButtons.Left && ClientRectangle.Contains(e.Location))
            { chk = !chk; Sfx.Click(); Invalidate(); if (Changed != null) Changed(this, EventArgs.Empty); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            // The 16-pixel box hugs the left edge and is centered vertically: with Height 24, by =
            // (24 - 16) / 2 = 4.
            int box = 16, bx = 0, by = (Height - box) / 2;
            using (SolidBrush fb = new SolidBrush(Skin.FieldBg)) g.FillRectangle(fb, bx, by, box, box);
            // Drawing the outline at box - 1 keeps the 1-pixel pen on the filled square's last row
            // and column.
            using (Pen bpen = new Pen(hover ? Skin.Gold : Skin.GoldDark))
                g.DrawRectangle(bpen, bx, by, box - 1, box - 1);
            if (chk)
                using (Pen p = new Pen(Skin.GoldLight, 2f))
                    g.DrawLines(p, new PointF[] { new PointF(bx + 3.5f, by + 8.5f), new PointF(bx + 6.8f, by + 11.8f), new PointF(bx + 12.5f, by + 4.5f) });
            // Text starts 8 pixels after the box and gets the rest of the width, ending in an
            // ellipsis when too long; a control 200 wide leaves 176.
            TextRenderer.DrawText(g, Text, Font,
                new Rectangle(bx + box + 8, 0, Width - bx - box - 8, Height), ForeColor,
                TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
        }
    }

    // Botão dark/gold: face escura, moldura dourada que acende no hover, texto em capitais douradas
    internal class GoldButton : Control
    {
        bool hover;
        /// <summary>
        /// Passed to Skin.GoldCaps on every paint; SameSize may lower it below 9 so a group shares
        /// one size.
        /// </summary>
        public float CapsSize = 9f;          // tamanho das capitais; GoldForm.SameSize iguala o grupo

        public GoldButton(string text, Rectangle r)
        {
            Text = text; Bounds = r;
            Cursor = Cursors.Hand;
            // Click is raised by OnMouseUp alone, so the native click must not raise it as well.
            SetStyle(ControlStyles.StandardClick | ControlStyles.StandardDoubleClick, false);
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor |
                     ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
        }

        protected override void OnMouseEnter(EventArgs e) { hover = true; Invalidate(); }
        protected override void OnMouseLeave(EventArgs e) { hover = false; Invalidate(); }
        /// <summary>
        /// Repaints so the border switches to the muted disabled color at once.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e) { Invalidate(); base.OnEnabledChanged(e); }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Like GoldCheck, a release outside the button cancels the click.
            if (e.Button == MouseButtons.Left && ClientRectangle.Contains(e.Location)) { Sfx.Click(); OnClick(EventArgs.Empty); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            // r is one pixel smaller than the client area so the 1-pixel border's right and bottom
            // edges stay inside the control.
            Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
            using (LinearGradientBrush bg = new LinearGradientBrush(ClientRectangle, Color.FromArgb(44, 35, 24), Color.FromArgb(22, 17, 12), LinearGradientMode.Vertical))
                g.FillRectangle(bg, ClientRectangle);
            // Disabled wins over hover; an enabled button shows GoldLight while hovered and Gold
            // otherwise.
            using (Pen p = new Pen(!Enabled ? Color.FromArgb(70, 60, 48) : hover ? Skin.GoldLight : Skin.Gold))
                g.DrawRectangle(p, r);
            Skin.GoldCaps(g, Text, new RectangleF(0, 0, Width, Height), CapsSize, 1.2f, StringAlignment.Center, true);
        }
    }

    // ComboBox estilo dark/gold fantasy (estilo: nativo Flat; lista: desenhada; a seta ganha cor a três estados)
    internal class DarkCombo : ComboBox
    {
        bool hover;

        public DarkCombo(Rectangle r)
        {
            // DropDownList allows only existing items, and OwnerDrawFixed sends each row to
            // OnDrawItem at the fixed ItemHeight of 20.
            DropDownStyle = ComboBoxStyle.DropDownList;
            DrawMode = DrawMode.OwnerDrawFixed;
            FlatStyle = FlatStyle.Flat;
            ItemHeight = 20;
            Bounds = r;
            BackColor = Skin.FieldBg;
            ForeColor = Skin.Txt;
            Font = new Font("Segoe UI", 9.5f);
            Cursor = Cursors.Hand;
        }

        protected override void OnMouseEnter(EventArgs e) { hover = true; Invalidate(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { hover = false; Invalidate(); base.OnMouseLeave(e); }
        protected override void OnEnabledChanged(EventArgs e) { Invalidate(); base.OnEnabledChanged(e); }

        protected override void WndProc(ref Message m)
        {
            // The base handles the message first, so the overlay below lands on top of the native
            // drawing; every other message, or one before the handle exists, gets nothing extra.
            base.WndProc(ref m);
            if (m.Msg != 0xF || !IsHandleCreated) return;
            using (Graphics g = Graphics.FromHwnd(Handle))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                // The strip covers the rightmost 22 pixels inset 1 from top and bottom, painting
                // over the native arrow area while leaving the last column for the border.
                Rectangle br = new Rectangle(Width - 22, 1, 21, Height - 2);
                using (SolidBrush fb = new SolidBrush(Skin.FieldBg)) g.FillRectangle(fb, br);
                // Disabled wins; otherwise hover or an open list lights the arrow, else plain
                // Gold.
                Color arrow = !Enabled ? Color.FromArgb(110, 100, 86)
                            : (hover || DroppedDown) ? Skin.GoldLight : Skin.Gold;
                // The chevron is centered in the strip: with Width 200, br.X is 178 and ax is 178
                // + 10.5 = 188.5, spanning 8 pixels across and 4 down.
                float ax = br.X + br.Width / 2f, ay = Height / 2f;
                using (Pen p = new Pen(arrow, 1.6f))
                    g.DrawLines(p, new PointF[] { new PointF(ax - 4f, ay - 2f), new PointF(ax, ay + 2f), new PointF(ax + 4f, ay - 2f) });
                // Antialiasing is switched off so the 1-pixel rectangle lands on whole pixels.
                g.SmoothingMode = SmoothingMode.None;
                using (Pen p = new Pen(!Enabled ? Color.FromArgb(70, 60, 48) : (hover || Focused ? Skin.Gold : Skin.GoldDark)))
                    g.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
                // estilo Flat + desabilitado: o texto some; repinta o texto selecionado em cinza fosco
                if (!Enabled && SelectedIndex >= 0)
                {
                    // Clears only the area left of the arrow strip (Width - 24 from x = 1), then
                    // redraws the text inset 7 pixels and 30 narrower.
                    using (SolidBrush fb = new SolidBrush(Skin.FieldBg)) g.FillRectangle(fb, 1, 1, Width - 24, Height - 2);
                    TextRenderer.DrawText(g, Items[SelectedIndex].ToString(), Font,
                        new Rectangle(7, 0, Width - 30, Height), Color.FromArgb(120, 110, 96),
                        TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
                }
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // An index of -1 arrives when there is nothing to draw for a row, so no background or
            // text is painted.
            if (e.Index < 0) return;
            // Excluding ComboBoxEdit keeps the closed box's own text area unhighlighted; only rows
            // in the open list get the selected colors.
            bool sel = (e.State & DrawItemState.Selected) != 0 && (e.State & DrawItemState.ComboBoxEdit) == 0;
            using (SolidBrush b = new SolidBrush(sel ? Color.FromArgb(70, 54, 30) : Skin.FieldBg))
                e.Graphics.FillRectangle(b, e.Bounds);
            TextRenderer.DrawText(e.Graphics, Items[e.Index].ToString(), Font,
                new Rectangle(e.Bounds.X + 6, e.Bounds.Y, e.Bounds.Width - 8, e.Bounds.Height),
                sel ? Skin.GoldLight : Skin.Txt, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
        }
    }

    // Janela base dark/fantasy
    internal class GoldForm : Form
    {
        /// <summary>
        /// Read on every paint and upper-cased through L.Upper, so a later change shows after the
        /// next repaint.
        /// </summary>
        public string Title;
        /// <summary>
        /// Fixed at construction from w: a 26-pixel square whose right edge is 12 pixels from the
        /// right (w 440 gives x 402 to 428); resizing later does not move it.
        /// </summary>
        readonly Rectangle closeR;
        bool closeHover;
        public GoldForm(string title, int w, int h)
        {
            Title = title;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(w, h);
            BackColor = Skin.DlgBg; ForeColor = Skin.Txt;
            Font = new Font("Segoe UI", 9.5f);
            // KeyPreview lets the form see Escape before the focused child, so the KeyDown handler
            // below closes the window from any control.
            KeyPreview = true;
            DoubleBuffered = true;
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            closeR = new Rectangle(w - 38, 12, 26, 26);
            KeyDown += delegate(object s, KeyEventArgs e) { if (e.KeyCode == Keys.Escape) Close(); };
        }

        protected override CreateParams CreateParams
        {
            get { CreateParams p = base.CreateParams; p.ClassStyle |= 0x20000; return p; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle r = ClientRectangle;
            using (LinearGradientBrush bg = new LinearGradientBrush(r, Color.FromArgb(30, 24, 17), Color.FromArgb(14, 11, 8), LinearGradientMode.Vertical))
                g.FillRectangle(bg, r);
            Skin.Glass(g, r, 0);

            // The title box leaves 48 pixels each side, clear of the close icon 38 pixels from the
            // right; Skin.Fit starts at 12 and goes no lower than 8 against a width of r.Width -
            // 110.
            Skin.GoldCaps(g, L.Upper(Title), new RectangleF(48, 10, r.Width - 96, 30),
                Skin.Fit(L.Upper(Title), 12f, 2.5f, r.Width - 110, 8f), 2.5f, StringAlignment.Center, true);
            // A divider 46 pixels down separates the title from the content, with 40-pixel side
            // margins.
            Skin.Divider(g, 40, r.Width - 40, 46);

            // The image name follows the hover flag; when Skin.Res returns null the icon is simply
            // not drawn.
            Image ic = Skin.Res("icon_close_" + (closeHover ? "hover" : "normal") + ".png");
            if (ic != null) g.DrawImage(ic, closeR);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Only the close rectangle is repainted, and only when the hover state flips; the
            // cursor is reset on every move.
            bool over = closeR.Contains(e.Location);
            if (over != closeHover) { closeHover = over; Invalidate(closeR); }
            Cursor = over ? Cursors.Hand : Cursors.Default;
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (closeHover) { closeHover = false; Invalidate(closeR); }
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A left press in the top 50-pixel band, outside the close icon, releases mouse
            // capture and sends message 0xA1 to this window's own handle; the icon is excluded so
            // its press reaches OnMouseUp.
            if (e.Button == MouseButtons.Left && !closeR.Contains(e.Location) && e.Y < 50)
            { NativeMethods.ReleaseCapture(); NativeMethods.SendMessage(Handle, 0xA1, 0x2, 0); }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Like the buttons, the window closes only on a release over the icon, not on the
            // press.
            if (e.Button == MouseButtons.Left && closeR.Contains(e.Location)) { Sfx.Click(); Close(); }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// middle = true centers one line vertically; false pins text top-left for wrapped
        /// multi-line text, as Dlg.Show uses. UseMnemonic is off so an ampersand shows as typed.
        /// </summary>
        public Label AddLabel(string text, Rectangle r, Color color, bool middle = true)
        {
            Label l = new Label { Text = text, Bounds = r, ForeColor = color, BackColor = Color.Transparent,
                Font = new Font("Segoe UI", 9.5f), AutoEllipsis = true,
                TextAlign = middle ? ContentAlignment.MiddleLeft : ContentAlignment.TopLeft, UseMnemonic = false };
            Controls.Add(l);
            return l;
        }

        public TextBox AddBox(string text, Rectangle r)
        {
            FieldFrame frame = new FieldFrame { Bounds = r };
            TextBox tb = new TextBox { Text = text, BorderStyle = BorderStyle.None, BackColor = Skin.FieldBg,
                ForeColor = Skin.Txt, Font = new Font("Segoe UI", 9.5f) };
            // The box is centered in the frame with a 7-pixel left inset: a 30-high frame and a
            // PreferredHeight of 17 give y = (30 - 17) / 2 + 1 = 7.
            tb.Bounds = new Rectangle(7, (r.Height - tb.PreferredHeight) / 2 + 1, r.Width - 12, tb.PreferredHeight);
            frame.Controls.Add(tb);
            frame.Inner = tb;
            // These two handlers are what make the frame's border follow the box's focus.
            tb.GotFocus += delegate { frame.Invalidate(); };
            tb.LostFocus += delegate { frame.Invalidate(); };
            Controls.Add(frame);
            // Returns the inner TextBox, not the frame, so callers read and set Text directly.
            return tb;
        }

        public GoldButton AddButton(string text, Rectangle r, EventHandler click)
        {
            GoldButton b = new GoldButton(text, r);
            if (click != null) b.Click += click;
            Controls.Add(b);
            return b;
        }

        // janela aberta: barra escura do sistema e remove o foco do controle inicial (caixa de texto fica sem caret cintilando)
        protected override void OnShown(EventArgs e)
        {
            // Any failure of the native call is swallowed so the window still opens.
            try { int dark = 2; NativeMethods.DwmSetWindowAttribute(Handle, 33, ref dark, 4); } catch { }
            ActiveControl = null;
            // Only frames placed directly on the form are reached; their selection is cleared so
            // pre-filled text is not shown highlighted.
            foreach (Control c in Controls)
            {
                FieldFrame f = c as FieldFrame;
                if (f != null && f.Inner != null) { f.Inner.SelectionStart = 0; f.Inner.SelectionLength = 0; }
            }
            base.OnShown(e);
        }

        // Padroniza o tamanho (CapsSize) dos botões do grupo no nível do menor que couber em todos
        public static void SameSize(params GoldButton[] group)
        {
            float c = 9f;
            // Each button's text is fitted into its width minus 40, from 9 down to no lower than
            // 6.5, and the smallest wins: fits of 9, 8.2 and 7.5 give every button 7.5.
            foreach (GoldButton b in group) c = Math.Min(c, Skin.Fit(b.Text, 9f, 1.2f, b.Width - 40, 6.5f));
            foreach (GoldButton b in group) b.CapsSize = c;
        }
    }

    // Caixa de diálogo genérica (na janela do App)
    internal static class Dlg
    {
        /// <summary>
        /// Named delegate type for the lazy folder loader shared by BeforeExpand and the
        /// start-folder walk.
        /// </summary>
        delegate void NodeFill(TreeNode n);
        public static int Show(IWin32Window owner, string title, string text, params string[] buttons)
        {
            int w = 520;
            Font f = new Font("Segoe UI", 9.5f);
            Size tm = TextRenderer.MeasureText(text, f, new Size(w - 64, 2000), TextFormatFlags.WordBreak);
            // 64 pixels clear the title and divider, then the measured text, a 24 gap, a 34-high
            // button row and a 26 bottom margin: text 40 high gives 188.
            int h = 64 + tm.Height + 24 + 34 + 26;
            GoldForm d = new GoldForm(title, w, h);
            d.AddLabel(text, new Rectangle(32, 64, w - 64, tm.Height + 4), Skin.Txt, false);
            // Stays -1 when the dialog closes by Escape or the close icon instead of a button.
            int result = -1;
            int bw = 132, sp = 10;
            List<GoldButton> btns = new List<GoldButton>();
            // The button row is centered: two buttons give 2 * 132 + 10 = 274 and bx = (520 - 274)
            // / 2 = 123.
            int totW = buttons.Length * bw + (buttons.Length - 1) * sp, bx = (w - totW) / 2;
            for (int i = 0; i < buttons.Length; i++)
            {
                // idx copies i so each delegate keeps its own index; capturing the loop variable
                // would leave every button reporting buttons.Length.
                int idx = i;
                btns.Add(d.AddButton(buttons[i], new Rectangle(bx, h - 26 - 34, bw, 34), delegate { result = idx; d.Close(); }));
                bx += bw + sp;
            }
            GoldForm.SameSize(btns.ToArray());
            // The using disposes the window after the modal loop ends; result was already set by
            // the button delegate.
            using (d) d.ShowDialog(owner);
            return result;
        }

        public static void Info(IWin32Window owner, string text)
        {
            Show(owner, "SELLEZO Memories", text, L.T("ok"));
        }

        public static bool YesNo(IWin32Window owner, string title, string text)
        {
            // Only the first button yields true; the second, Escape or the close icon give false.
            return Show(owner, title, text, L.T("yes"), L.T("no")) == 0;
        }

        // Seleção de pasta em árvore: abre em onde o usuário já está; estilo dark/gold da interface
        public static string PickFolder(IWin32Window owner, string start)
        {
            GoldForm d = new GoldForm(L.T("dlg_pick"), 440, 500);
            TreeView tree = new TreeView
            {
                Bounds = new Rectangle(24, 62, 392, 330),
                BackColor = Skin.FieldBg, ForeColor = Skin.Txt, BorderStyle = BorderStyle.FixedSingle,
                HideSelection = false, Font = new Font("Segoe UI", 9.5f), ItemHeight = 22, LineColor = Skin.GoldDark
            };
            Label sel = d.AddLabel("", new Rectangle(24, 400, 392, 20), Skin.Dim, true);

            NodeFill fill = delegate(TreeNode n)
            {   // carrega as subpastas sob demanda e ordena sem diferenciar maiúsculas de minúsculas
                // Only a node whose single child is the untagged "..." placeholder is filled;
                // filled nodes return at once, and a folder with no visible subfolders ends up
                // childless, losing its "+".
                if (n.Nodes.Count != 1 || n.Nodes[0].Tag != null) return;
                n.Nodes.Clear();
                try
                {
                    // If listing fails, the outer catch leaves the node empty; subfolders that are
                    // hidden, system or have unreadable attributes are skipped one by one.
                    string[] ds = Directory.GetDirectories((string)n.Tag);
                    Array.Sort(ds, StringComparer.OrdinalIgnoreCase);
                    foreach (string t in ds)
                    {
                        try { if ((new DirectoryInfo(t).Attributes & (FileAttributes.Hidden | FileAttributes.System)) != 0) continue; }
                        catch { continue; }
                        TreeNode c = new TreeNode(Path.GetFileName(t)) { Tag = t };
                        c.Nodes.Add(new TreeNode("..."));   // marcador: mostra o "+" até a pasta ser aberta
                        n.Nodes.Add(c);
                    }
                }
                catch { }
            };
            tree.BeforeExpand += delegate(object s, TreeViewCancelEventArgs e) { fill(e.Node); };
            tree.AfterSelect += delegate(object s, TreeViewEventArgs e) { sel.Text = (string)e.Node.Tag; };

            Action<string, string> addRoot = delegate(string text, string path)
            {
                // Special folders that resolve to null or do not exist get no root.
                if (path == null || !Directory.Exists(path)) return;
                TreeNode rn = new TreeNode(text) { Tag = path };
                rn.Nodes.Add(new TreeNode("..."));
                tree.Nodes.Add(rn);
            };
            addRoot("Desktop", Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            addRoot("Documents", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            addRoot("Downloads", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads"));
            foreach (DriveInfo drv in DriveInfo.GetDrives())
            {
                // Only drives that are ready and are fixed or removable are listed; a drive that
                // throws while being checked is skipped.
                try { if (!drv.IsReady || (drv.DriveType != DriveType.Fixed && drv.DriveType != DriveType.Removable)) continue; }
                catch { continue; }
                string vl = "";
                try { vl = drv.VolumeLabel; } catch { }
                string rt = drv.Name.TrimEnd('\\');
                // The root text is the drive name without its trailing backslash, plus the volume
                // label in parentheses when there is one.
                addRoot(rt + (vl.Length > 0 ? "  (" + vl + ")" : ""), drv.RootDirectory.FullName);
            }

            // localiza a pasta inicial: raiz de prefixo mais longo, depois desce pasta a pasta (sem percorrer a árvore inteira)
            try
            {
                // A null start becomes an empty string, which GetFullPath rejects; the catch then
                // leaves nothing selected. A missing path is walked up through its parents until
                // one exists or the root's parent gives null.
                string full = Path.GetFullPath(start ?? "");
                while (full != null && !Directory.Exists(full)) full = Path.GetDirectoryName(full);
                if (full != null)
                {
                    TreeNode startRoot = null;
                    foreach (TreeNode rn in tree.Nodes)
                    {
                        // Appending a backslash stops C:\Data from matching C:\Database; the
                        // longest matching root wins, so a Desktop path picks the Desktop root
                        // over its drive.
                        string rp = ((string)rn.Tag).TrimEnd('\\') + "\\";
                        if ((full.TrimEnd('\\') + "\\").StartsWith(rp, StringComparison.OrdinalIgnoreCase))
                            if (startRoot == null || rp.Length > ((string)startRoot.Tag).Length) startRoot = rn;
                    }
                    TreeNode cur = startRoot;
                    // Each step loads and expands the current node, then moves to the child whose
                    // path prefixes the target; a skipped hidden folder leaves no match, ending
                    // the walk with nothing selected.
                    while (cur != null && !string.Equals(((string)cur.Tag).TrimEnd('\\'), full.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase))
                    {
                        fill(cur);
                        cur.Expand();
                        TreeNode nx = null;
                        foreach (TreeNode ch in cur.Nodes)
                        {
                            string cp = ((string)ch.Tag ?? "").TrimEnd('\\') + "\\";
                            if (ch.Tag != null && (full.TrimEnd('\\') + "\\").StartsWith(cp, StringComparison.OrdinalIgnoreCase)) { nx = ch; break; }
                        }
                        cur = nx;
                    }
                    if (cur != null) { tree.SelectedNode = cur; cur.EnsureVisible(); }
                }
            }
            catch { }

            string result = null;
            d.Controls.Add(tree);
            // Select does nothing until a folder is chosen; cancelling or closing returns null.
            d.AddButton(L.T("select"), new Rectangle(154, 440, 126, 34), delegate { if (tree.SelectedNode != null) { result = (string)tree.SelectedNode.Tag; d.Close(); } });
            d.AddButton(L.T("cancel"), new Rectangle(290, 440, 126, 34), delegate { d.Close(); });
            using (d) d.ShowDialog(owner);
            return result;
        }
    }

    /// <summary>
    /// Plain data holders: public fields only, with no validation or behavior.
    /// </summary>
    internal class Boss
    {
        public char Kind; public int Id; public string Name; public long Respawn;
    }

    internal class Siege { public string Castle; public long Date; }

    internal class LiveEvent { public string Title; public long Start, End; public bool Live; }
}
