/*
 * Reserves a legend column on the right of the client area and can draw a border around it. Layout
 * sets the column width to the measured width of a fixed sample string in the control's font, and
 * its height to the whole client height. Draw paints only the optional border.
 */
using System.Windows.Forms;
using System.Drawing;

namespace XYChart
{
    class Lgnd : IChartDiv
    {
        internal bool visible;
        internal bool borderVisible;

        internal RectangleF rect;

        private int _margin;
        private Control _ctrl;

        internal Lgnd(Control component, int margin)
        {
            _ctrl = component;
            visible = true;
            borderVisible = false;
            _margin = margin;
        }

        public RectangleF Layout(Graphics g, RectangleF clientRect)
        {
            if (!visible)
            {
                return clientRect;
            }
            else
            {
                // The sample string's width stands for a typical legend entry width in the current
                // font.
                SizeF ssize = g.MeasureString("ABCDKMWXYZ", _ctrl.Font);
                SizeF ageneric = new SizeF(ssize.Width, clientRect.Height);
                return XYChartBlock.LayoutRect(LayoutOpts.R2L, clientRect, ageneric, _margin, ref rect);
            }
        }

        public void Draw(Graphics g)
        {
            if (visible)
            {
                if (borderVisible)
                {
                    Pen pen = new Pen(new SolidBrush(_ctrl.ForeColor));
                    g.DrawRectangle(pen, new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height));
                }
            }
        }
    }
}
