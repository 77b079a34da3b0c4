/*
 * Shows scroll bars and handles panning and zooming for a picture editor whose zoomed image is
 * larger than its client area. The owner forwards mouse and key events to the Owner_* methods: a
 * left-button drag pans, Ctrl+wheel changes ZoomPercent, the plain wheel scrolls, and the numeric
 * keypad keys call the owner's menu zoom commands. DisplayScrollBars decides whether each bar is
 * shown, creates both bars on first need, lays them out and sets their ranges. Any change to a
 * bar's value invalidates the owner so it repaints. The allowUpdate flag is set whenever a bar's
 * visibility is assigned; it marks a pending layout pass, which TryDisplayScrollBars consumes.
 */
namespace DevExpress.XtraEditors {
    using DevExpress.Utils;
    using DevExpress.XtraEditors.ViewInfo;
    using DevExpress.XtraEditors.Repository;
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    internal class PictureEditScrollers : IDisposable {
        private PictureEdit owner;
        private VScrollBar vScrollBar = null;
        private HScrollBar hScrollBar = null;
        /// <summary>
        /// allowMoving is true only between a left-button press and release; the AllowMoving
        /// property below also requires scroll bars to be allowed.
        /// </summary>
        private bool allowUpdate = false, allowMoving = false;
        private bool lockUpdateDefaultCursor = false;
        /// <summary>
        /// Mouse position and bar positions captured at left-button press; Owner_MouseMove measures
        /// every drag step from these, not from the previous move.
        /// </summary>
        private int MouseDownX = 0, MouseDownY = 0, HScrollPos = 0, VScrollPos = 0;
        private Cursor HandCursor = null, HandDragCursor = null, DefaultCursor = null;
        /// <summary>
        /// Last known bar values, kept across calls so UpdateZoomScrollBars can rescale them after
        /// a zoom change.
        /// </summary>
        int vx,vy;

        Image Image { get { return owner.Image; } }
        PictureEditViewInfo ViewInfo { get { return owner.ViewInfo; } }
        RepositoryItemPictureEdit Properties { get { return owner.Properties; } }
        internal bool IsScrollersCreated { get { return vScrollBar != null && hScrollBar != null; } }
        internal bool AllowUpdate { get { return allowUpdate; } set { allowUpdate = value; } }

        public PictureEditScrollers(PictureEdit edit) {
            owner = edit;
            // In design mode no cursors are loaded, so DefaultCursor and both hand cursors stay
            // null.
            if(owner.IsDesignMode)
                return;

            DefaultCursor = owner.Cursor;

            HandCursor = DevExpress.Utils.CursorsHelper.LoadFromResource("DevExpress.Utils.Cursors.CursorHand.cur", typeof(DevExpress.Utils.CursorsHelper).Assembly);
            HandDragCursor = DevExpress.Utils.CursorsHelper.LoadFromResource("DevExpress.Utils.Cursors.CursorHandDrag.cur", typeof(DevExpress.Utils.CursorsHelper).Assembly);
        }
        bool AllowMoving {
            get { return allowMoving && AllowScrollBar; }
            set {
                allowMoving = value;
                UpdateCursors();
            }
        }
        internal void UpdateDefaultCursor(Cursor cursor) {
            // UpdateCursors holds this lock while it assigns owner.Cursor, so any call made during
            // that assignment is ignored and a hand cursor is not stored as the default.
            if(lockUpdateDefaultCursor) return;
            DefaultCursor = cursor;
        }
        void UpdateCursors() {
            if(owner.IsDesignMode) return;
            lockUpdateDefaultCursor = true;
            try {
                // && binds tighter than ||, so the default cursor is restored when neither bar is
                // visible, or when mouse-drag scrolling is disabled.
                if(!VScrollVisible && !HScrollVisible || !Properties.AllowScrollViaMouseDrag) {
                    owner.Cursor = DefaultCursor;
                    return;
                }
                // Reads the raw field rather than AllowMoving, so the drag cursor shows while the
                // button is held.
                owner.Cursor = allowMoving ? HandDragCursor : HandCursor;
            } finally {
                lockUpdateDefaultCursor = false;
            }
        }
        internal void Owner_MouseUp(MouseEventArgs e) {
            if(e.Button == MouseButtons.Left) 
                AllowMoving = false;
        }
        internal void Owner_MouseMove(MouseEventArgs e) {
            if(!AllowMoving) return;

            // Moving the mouse right lowers the value, so the image follows the pointer: pressed
            // at X=100 with HScrollPos=50, a move to X=80 gives 50+20=70.
            this.SetScrollValue(HScrollPos + (MouseDownX - e.X), hScrollBar);
            this.SetScrollValue(VScrollPos + (MouseDownY - e.Y), vScrollBar);
        }

        internal void Owner_MouseDown(MouseEventArgs e) {
            if(e.Button != MouseButtons.Left || !Properties.AllowScrollViaMouseDrag) return;
            
            AllowMoving = true;
            MouseDownX = e.X;
            MouseDownY = e.Y;

            // These read -1 for a hidden bar; SetScrollValue then ignores that bar, so the stored
            // -1 is never applied.
            HScrollPos = HScrollBarPosition;
            VScrollPos = VScrollBarPosition;
        }
        /// <summary>
        /// One wheel notch changes zoom by a tenth of the current percentage, at least 1: 100%
        /// steps by 10, 5% steps by 1.
        /// </summary>
        int MouseWheelZoomIndex { get { return Math.Max(1, owner.Properties.ZoomPercent / 10); } }
        internal void Owner_MouseWheel(MouseEventArgs e) {
            // Requires exactly the Control modifier; Ctrl+Shift+wheel falls through to scrolling.
            if(Control.ModifierKeys == Keys.Control) {
                if(owner.Properties.AllowSubMenu) {
                    owner.Properties.ZoomPercent += Math.Sign(e.Delta) * MouseWheelZoomIndex;
                }
            } else {
                if(!IsScrollersCreated) return;
                // Wheel up (positive Delta) lowers the value. The vertical bar is tried first; the
                // horizontal bar scrolls only when the vertical one is hidden.
                if(this.SetScrollDelta(-Math.Sign(e.Delta) * vScrollBar.SmallChange, vScrollBar)) return;
                this.SetScrollDelta(-Math.Sign(e.Delta) * hScrollBar.SmallChange, hScrollBar);
            }
        }
        internal void Owner_KeyDown(KeyEventArgs e) {
            if(owner.Properties.AllowSubMenu && owner.Menu != null) {
                if(e.KeyCode == Keys.Divide) owner.Menu.FullSize();
                if(e.KeyCode == Keys.Multiply) owner.Menu.FitImage();
                if(e.KeyCode == Keys.Subtract) owner.Menu.ZoomOut();
                if(e.KeyCode == Keys.Add) owner.Menu.ZoomIn();
            }
        }
        internal void Owner_KeyUp(KeyEventArgs e) {
        }


        /// <summary>
        /// Returns true whenever the bar exists and is visible, even if the value ends up
        /// unchanged, which stops the caller trying the other bar.
        /// </summary>
        internal bool SetScrollDelta(int delta, ScrollBarBase scroll) {
            if(scroll == null || !scroll.Visible) return false;
            int val = scroll.Value + delta;
            // Maximum - LargeChange + 1 is the highest value a user can reach by scrolling, so
            // larger values are pulled back to it.
            if(val > scroll.Maximum - scroll.LargeChange) val = scroll.Maximum - scroll.LargeChange + 1;
            scroll.Value = val;
            return true;
        }

        internal void SetScrollValue(int value, ScrollBarBase scroll) {
            if(scroll == null || !scroll.Visible) return;
            // Clamps to [0, Maximum - LargeChange + 1]; with Maximum=401 and LargeChange=100 the
            // range is 0..302.
            if(value > scroll.Maximum - scroll.LargeChange) value = scroll.Maximum - scroll.LargeChange + 1;
            if(value < 0) value = 0;
            scroll.Value = value;
        }

        internal void UpdateScrollStyles() {
            if(vScrollBar != null) vScrollBar.LookAndFeel.Assign(owner.LookAndFeel);
            if(hScrollBar != null) hScrollBar.LookAndFeel.Assign(owner.LookAndFeel);
        }

        #region IDisposable Members

        public void Dispose() {
            if(HandCursor != null) HandCursor.Dispose();
            if(HandDragCursor != null) HandDragCursor.Dispose();
            if(vScrollBar != null) {
                vScrollBar.Dispose();
                vScrollBar = null;
            }
            if(hScrollBar != null) {
                hScrollBar.Dispose();
                hScrollBar = null;
            }
        }

        #endregion

        /// <summary>
        /// Keeps the point at the centre of the view fixed when zoom changes from zoom1 to zoom2.
        /// </summary>
        internal void UpdateZoomScrollBars(int zoom1, int zoom2) {
            if(!AllowScrollBar) return;
            if(this.HScrollVisible)
                vx = hScrollBar.Value;
            if(this.VScrollVisible)
                vy = vScrollBar.Value;
            // Bars are recomputed for the new image size before the old values are rescaled.
            this.DisplayScrollBars();
            if(this.HScrollVisible) {
                // Example: vx=100, client width 200, zoom 100 to 200: centre 100+100=200 becomes
                // 400, so the new value is 400-100=300. A bar hidden before the call uses the vx
                // or vy stored by an earlier call.
                hScrollBar.Value = (vx + ViewInfo.ClientRect.Width/2)*zoom2/zoom1 - ViewInfo.ClientRect.Width/2;
                vx = hScrollBar.Value;
            }
            if(this.VScrollVisible) {
                vScrollBar.Value = (vy + ViewInfo.ClientRect.Height/2)*zoom2/zoom1 - ViewInfo.ClientRect.Height /2;
                vy = vScrollBar.Value;
            }
        }
        public void TryDisplayScrollBars(bool force) {
            // Runs only when a layout pass is pending or forced; the pending flag is cleared only
            // if scroll bars are allowed.
            if(allowUpdate || force) {
                if(AllowScrollBar) {
                    DisplayScrollBars();
                    allowUpdate = false;
                }
            }
        }
        public void ForceDisplayScrollBars() {
            DisplayScrollBars();
            if(AllowScrollBar) {
                // Places each bar according to PictureAlignment; left/top go to 0, right/bottom to
                // the highest reachable value, centre to half of it.
                if(HScrollVisible || owner.InplaceType != XtraEditors.Repository.InplaceType.Standalone) {
                    if(HorzLeft)
                        hScrollBar.Value = 0;
                    if(HorzRight)
                        hScrollBar.Value = hScrollBar.Maximum-hScrollBar.LargeChange + 1;
                    if(HorzCenter)
                        hScrollBar.Value = (hScrollBar.Maximum - hScrollBar.LargeChange + 1) / 2;
                }
                if(VScrollVisible || owner.InplaceType != XtraEditors.Repository.InplaceType.Standalone) {
                    if(VertTop)
                        vScrollBar.Value = 0;
                    if(VertBottom)
                        vScrollBar.Value = vScrollBar.Maximum-vScrollBar.LargeChange + 1;
                    if(VertMiddle)
                        vScrollBar.Value = (vScrollBar.Maximum - vScrollBar.LargeChange + 1) / 2;
                }
            }
            owner.LayoutChanged();
        }
        /// <summary>
        /// Every ContentAlignment value matches one horizontal group and one vertical group.
        /// </summary>
        bool HorzLeft { get { return Properties.PictureAlignment == ContentAlignment.BottomLeft || Properties.PictureAlignment == ContentAlignment.MiddleLeft || Properties.PictureAlignment == ContentAlignment.TopLeft; } }
        bool HorzCenter { get { return Properties.PictureAlignment == ContentAlignment.BottomCenter || Properties.PictureAlignment == ContentAlignment.MiddleCenter || Properties.PictureAlignment == ContentAlignment.TopCenter; } }
        bool HorzRight { get { return Properties.PictureAlignment == ContentAlignment.BottomRight || Properties.PictureAlignment == ContentAlignment.MiddleRight || Properties.PictureAlignment == ContentAlignment.TopRight; } }
        bool VertTop { get { return Properties.PictureAlignment == ContentAlignment.TopCenter || Properties.PictureAlignment == ContentAlignment.TopLeft || Properties.PictureAlignment == ContentAlignment.TopRight; } }
        bool VertMiddle { get { return Properties.PictureAlignment == ContentAlignment.MiddleCenter || Properties.PictureAlignment == ContentAlignment.MiddleLeft || Properties.PictureAlignment == ContentAlignment.MiddleRight; } }
        bool VertBottom { get { return Properties.PictureAlignment == ContentAlignment.BottomCenter || Properties.PictureAlignment == ContentAlignment.BottomLeft || Properties.PictureAlignment == ContentAlignment.BottomRight; } }
        void CreateScrollBars() {
            // vScrollBar is assigned before ForceDisplayScrollBars runs, so its nested
            // DisplayScrollBars sees a non-null bar and does not create the bars again.
            vScrollBar = new VScrollBar();
            vScrollBar.Parent = owner as Control;
            hScrollBar = new HScrollBar();
            hScrollBar.Parent = owner as Control;

            vScrollBar.ValueChanged += new EventHandler(OnScrollBarValueChanged);
            hScrollBar.ValueChanged += new EventHandler(OnScrollBarValueChanged);

            ForceDisplayScrollBars();
            // The child bars keep the default cursor, so the hand cursors apply only over the
            // image.
            vScrollBar.Cursor = DefaultCursor;
            hScrollBar.Cursor = DefaultCursor;
        }
        private void OnScrollBarValueChanged(object sender, EventArgs e) {
            owner.Invalidate();
        }
        /// <summary>
        /// Each bar is updated only when its overflow value is non-negative; otherwise its old
        /// range stays.
        /// </summary>
        void SetScrollBarValues() {
            vScrollBar.Minimum = 0;
            hScrollBar.Minimum = 0;
            int value = HorzVisibleValue;
            if(value >= 0) {
                hScrollBar.BeginUpdate();
                try {
                    // Maximum starts at the hidden overflow. LargeChange is a tenth and
                    // SmallChange a hundredth of the zoomed image size, and Maximum is then raised
                    // by LargeChange+1. The reachable top is therefore overflow+2, e.g. overflow
                    // 300, image 1000: LargeChange=100, Maximum=401, top 302.
                    hScrollBar.Maximum = value;
                    hScrollBar.LargeChange = ImageWidth / 10;
                    hScrollBar.SmallChange = ImageWidth / 100;
                    hScrollBar.Maximum += hScrollBar.LargeChange + 1;
                } finally {
                    hScrollBar.EndUpdate();
                }
            }
            value = VertVisibleValue;
            if(value >= 0) {
                vScrollBar.BeginUpdate();
                try {
                    vScrollBar.Maximum = value;
                    vScrollBar.LargeChange = ImageHeight / 10;
                    vScrollBar.SmallChange = ImageHeight / 100;
                    vScrollBar.Maximum += vScrollBar.LargeChange + 1;
                } finally {
                    vScrollBar.EndUpdate();
                }
            }
        }
        int HorzVisibleValue { get {
                // Zoomed width that does not fit: client width minus the space the vertical bar
                // takes and the horizontal padding. Zero or more means a horizontal bar is shown.
                return ImageWidth - ViewInfo.ClientRect.Width + VScrollWidht + Properties.Padding.Horizontal;
        } }
        int VertVisibleValue { get { 
                return ImageHeight - ViewInfo.ClientRect.Height + HScrollHeight + Properties.Padding.Vertical; 
        } }

        /// <summary>
        /// Assigning visibility always flags a pending layout pass, even when the value does not
        /// change.
        /// </summary>
        internal bool VScrollVisible { get { return vScrollBar != null && vScrollBar.Visible; } set { if(vScrollBar != null) { vScrollBar.Visible = value; allowUpdate = true; } } }
        internal bool HScrollVisible { get { return hScrollBar != null && hScrollBar.Visible; } set { if(hScrollBar != null) { hScrollBar.Visible = value; allowUpdate = true; } } }

        internal HScrollBar HScrollBar { get { return hScrollBar; } }
        internal VScrollBar VScrollBar { get { return vScrollBar; } }
        int VScrollHeight { get {
                return ViewInfo.ClientRect.Height - (HScrollVisible ? SystemInformation.HorizontalScrollBarHeight : 0);
            }
        }
        int HScrollWidth { get 
            {
                return ViewInfo.ClientRect.Width - (VScrollVisible ? SystemInformation.VerticalScrollBarWidth : 0);
            }
        }
        /// <summary>
        /// Zero when the bar is absent or hidden, so the overflow sums add bar space only for shown
        /// bars.
        /// </summary>
        int VScrollWidht { get {
                if(vScrollBar == null || !VScrollVisible) return 0;
                return vScrollBar.Width; } }
        int HScrollHeight { get {
                if(hScrollBar == null || !HScrollVisible) return 0;
                return hScrollBar.Height; }}

        int ImageWidth { get { return (int)(Image.Width * Properties.ZoomFactor); } }
        int ImageHeight { get { return (int)(Image.Height * Properties.ZoomFactor); } }
        bool AllowScrollBar { get {
                // Bars are allowed only for a non-null image in Clip size mode with ShowScrollBars
                // on, a non-empty client rectangle and ViewInfo.UseMetafiles true.
                if(Image == null || Properties.SizeMode != PictureSizeMode.Clip || !Properties.ShowScrollBars) return false;
                if(ViewInfo.ClientRect.IsEmpty) return false;
                return ViewInfo.UseMetafiles;
            } }

        void DisplayScrollBars() {
            if(AllowScrollBar) {
                if(vScrollBar == null)
                    CreateScrollBars();
                // The horizontal test runs before the vertical bar's visibility is settled. If the
                // vertical bar then appears, its width lowers the space, so the horizontal test is
                // repeated.
                HScrollVisible = HorzVisibleValue >= 0;
                VScrollVisible = VertVisibleValue >= 0;
                if(VScrollVisible && !HScrollVisible)
                    HScrollVisible = HorzVisibleValue >= 0;
                // The vertical bar sits on the right edge of the client rectangle and the
                // horizontal bar on the bottom. Each is shortened by the other's system size when
                // both show, leaving the corner given by ScrollSquareRectangle.
                if(VScrollVisible)
                    vScrollBar.Bounds = new Rectangle(ViewInfo.ClientRect.X + ViewInfo.ClientRect.Width - System.Windows.Forms.SystemInformation.VerticalScrollBarWidth, ViewInfo.ClientRect.Y,
                        System.Windows.Forms.SystemInformation.VerticalScrollBarWidth, VScrollHeight);
                if(HScrollVisible)
                    hScrollBar.Bounds = new Rectangle(ViewInfo.ClientRect.X, ViewInfo.ClientRect.Y + ViewInfo.ClientRect.Height - System.Windows.Forms.SystemInformation.HorizontalScrollBarHeight,
                        HScrollWidth, System.Windows.Forms.SystemInformation.HorizontalScrollBarHeight);
                SetScrollBarValues();
            } else if(vScrollBar != null) {
                VScrollVisible = HScrollVisible = false;
            }
            // allowUpdate is set by the visibility assignments above, so whenever bars exist this
            // pass requests an owner layout.
            if(allowUpdate)
                owner.LayoutChanged();
            UpdateCursors();
        }

        /// <summary>
        /// -1 signals a hidden or absent bar rather than a position.
        /// </summary>
        public int HScrollBarPosition { get { return HScrollVisible ? hScrollBar.Value : -1; } }
        public int VScrollBarPosition { get { return VScrollVisible ? vScrollBar.Value : -1; } }
        /// <summary>
        /// Shrinks the rectangle by the size of each visible bar so a focus frame is drawn inside
        /// the bars.
        /// </summary>
        public Rectangle GetFocusRectRectangle(Rectangle rect) {
            rect.Width -= VScrollWidht;
            rect.Height -= HScrollHeight;
            return rect;
        }
        /// <summary>
        /// The square where both bars meet at the bottom-right corner; empty unless both bars are
        /// visible.
        /// </summary>
        internal Rectangle ScrollSquareRectangle { get {
                if(VScrollVisible && HScrollVisible) {
                    Rectangle bounds = ViewInfo.ClientRect;
                    return new Rectangle(bounds.X + ViewInfo.ClientRect.Width - System.Windows.Forms.SystemInformation.VerticalScrollBarWidth, ViewInfo.ClientRect.Y + ViewInfo.ClientRect.Height - System.Windows.Forms.SystemInformation.HorizontalScrollBarHeight,
                            System.Windows.Forms.SystemInformation.VerticalScrollBarWidth, System.Windows.Forms.SystemInformation.HorizontalScrollBarHeight);
                }
                return Rectangle.Empty;
            } }
    }
}
