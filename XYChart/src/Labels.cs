/*
 * Computes, measures and paints the tick labels of one axis (X or Y, chosen by xy) for a bound
 * AxesArea. SetLabels asks AxesArea.NewAxesLabels to rebuild the area's label items, then caches
 * the formatted major values in labels. Layout sizes its strip from the widest cached string, so
 * SetLabels must run first; with no labels the requested size is zero. Draw formats directly from
 * the area items, placing each major label at its position.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace XYChart
{
    class Labels : IChartDiv
    {
        internal bool visible;
        internal bool borderVisible;

        internal AxesType xy;
        internal LayoutOpts tlbr;

        internal RectangleF rect;

        private int _margin;
        private Control _ctrl;

        /// <summary>
        /// Formatted major labels kept only for measuring in Layout.
        /// </summary>
        internal List<string> labels;

        private AxesArea _area;

        internal Labels(Control component, int margin, XYChartBlock bloc)
        {
            _ctrl = component;

            visible = true;
            borderVisible = false;

            _margin = margin;

            labels = new List<string>();
        }

        internal void BindAxesArea(AxesArea area)
        {
            _area = area;
        }

        public void SetLabels(RectangleF clientRect, bool resize, int xmv1, int ymv1, int xmv2, int ymv2)
        {
            if (!visible) return;

            // The X movement is negated before it is stored, while Y is stored as given. The Y
            // range is the client height minus a margin on each side, while the X range uses the
            // full width; NewAxesLabels returns the new start and reports major alignment.
            if (xy == AxesType.X)
            {
                if (_area.id == AxesAreaType.Area1) _area.xmvmnt = -xmv1; else _area.xmvmnt = -xmv2;
                _area.xstart = AxesArea.NewAxesLabels(_area.xitems, _area.xstart, _area.xstart2, _area.xspan,
                                (int)clientRect.Width, _area.xmvmnt, _area.xminor, _area.xmajor,
                                _area.xLabelReset, resize, out _area.xmajorAlign);
                SetMajorLabels(_area.xitems);
            }
            else
            {
                if (_area.id == AxesAreaType.Area1) _area.ymvmnt = ymv1; else _area.ymvmnt = ymv2;
                _area.ystart = AxesArea.NewAxesLabels(_area.yitems, _area.ystart, double.NaN, _area.yspan,
                                (int)(clientRect.Height - _margin * 2), _area.ymvmnt,
                                _area.yminor, _area.ymajor, _area.yLabelReset, resize, out _area.ymajorAlign);
                SetMajorLabels(_area.yitems);
            }
        }
        private void SetMajorLabels(List<AxesLabel> items)
        {
            labels.Clear();
            foreach (AxesLabel n in items)
            {
                if (n.ltype == AxesLabelType.Major)
                    labels.Add(StrFmt.AxesLabel(n.value));
            }
        }

        public RectangleF Layout(Graphics g, RectangleF clientRect)
        {
            if (!visible)
            {
                return clientRect;
            }
            else
            {
                SizeF s;
                SizeF s2 = new SizeF(0, 0);
                foreach (string x in labels)
                {
                    s = g.MeasureString(x, _ctrl.Font);
                    if (s.Width > s2.Width) { s2 = s; }
                }

                SizeF s3;
                // Width of the strip for X comes from the client; only the height comes from the
                // widest label's measured size. For Y, the widest label sets the width.
                if (xy == AxesType.X) { s3 = new SizeF(clientRect.Width, s2.Height); }
                else { s3 = new SizeF(s2.Width, clientRect.Height); }

                return XYChartBlock.LayoutRect(tlbr, clientRect, s3, _margin, ref rect);
            }
        }

        public void Draw(Graphics g)
        {
            if (visible)
            {
                Pen pen = new Pen(new SolidBrush(_ctrl.ForeColor));

                if (borderVisible) g.DrawRectangle(pen, new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height));

                if (xy == AxesType.X) DrawX(g, rect, pen, _ctrl.Font);
                else DrawY(g, rect, pen, _ctrl.Font);
            }
        }

        private void DrawX(Graphics g, RectangleF rect, Pen pen, Font font)
        {
            string st = "";
            RectangleF r;
            int labelCount = 0;
            SizeF sz;

            foreach (AxesLabel n in _area.xitems)
            {
                if (n.ltype == AxesLabelType.Major)
                {
                    st = StrFmt.AxesLabel(n.value);
                    sz = g.MeasureString(st, font);
                    // Centres the label on its tick, then clamps it inside the strip; e.g. rect.X
                    // 40, position 0, width 20 gives r.X 30, which is moved to 40.
                    r = new RectangleF(rect.X + n.position - sz.Width / 2, rect.Y + (rect.Height - sz.Height) / 2, sz.Width, sz.Height);
                    if (r.X < rect.X) { r.X = rect.X; }
                    else if (r.X + r.Width > rect.X + rect.Width) { r.X = rect.X + rect.Width - sz.Width; }
                    g.DrawString(st, font, pen.Brush, r);
                    labelCount++;
                }
            }
        }

        private void DrawY(Graphics g, RectangleF rect, Pen pen, Font font)
        {
            string st = "";
            RectangleF r;
            SizeF sz;

            foreach (AxesLabel n in _area.yitems)
            {
                if (n.ltype == AxesLabelType.Major)
                {
                    // The control must be an XYChart for this cast to succeed; its
                    // yOffsetOfMarkers shifts only the displayed value, not the label's position.
                    st = StrFmt.AxesLabel((n.value + ((XYChart)_ctrl).yOffsetOfMarkers));
                    sz = g.MeasureString(st, font);
                    // Right-aligned against the strip edge and vertically centred on a position
                    // measured up from the bottom, then clamped inside the strip.
                    r = new RectangleF(rect.X + rect.Width - sz.Width, rect.Y + rect.Height - n.position - sz.Height / 2, sz.Width, sz.Height);
                    if (r.Y < rect.Y) { r.Y = rect.Y; }
                    else if (r.Y + r.Height > rect.Y + rect.Height) { r.Y = rect.Y + rect.Height - sz.Height; }
                    g.DrawString(st, font, pen.Brush, r);
                }
            }
        }
    }
}
