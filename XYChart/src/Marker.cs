/*
 * Holds one chart marker: its Id, type, the bloc, channel and data indices it refers to (-1 until
 * set), its value and label text, and the locations and rectangles kept for drawing and mouse
 * moves.
 */
using System;
using System.Drawing;

namespace XYChart
{
    public class Marker
    {
        internal int Id;
        internal MarkerType Type;
        internal int BlocIdx = -1;
        internal int ChnlIdx = -1;
        internal int DataIdx = -1;
        internal PointF Value;
        internal string Text;
        internal PointGraph Graph = PointGraph.SolidSquare;
        internal PointF Location;
        internal PointF LocationMove;
        internal bool IsMovedByMouse;
        internal RectangleF Rect;
        internal RectangleF TxtRect;
        public int BlocId { get { return BlocIdx; } }
        public int ChnlId { get { return ChnlIdx; } }
        public int DataId { get { return DataIdx; } }

        /// <summary>
        /// Copies only Id and Text; a null target is ignored.
        /// </summary>
        internal void CopyIdTextTo(Marker mrk)
        {
            if(mrk != null)
            {
                mrk.Id = Id;
                mrk.Text = this.Text;
            }
        }
    }
}
