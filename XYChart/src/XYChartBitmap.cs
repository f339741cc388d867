/*
 * Keeps an off-screen bitmap of a grid of chart blocks, each placed on one or more cells, and
 * repaints those blocks into it while turning mouse gestures into layout, zoom, scroll and marker
 * changes. The parent control must call Resize before any redraw, because Resize creates the
 * bitmap and its Graphics and computes the cell size. Mouse handlers only record intent: swap
 * flags, zoom corners, span-bar operations and marker drag points. Draw then uses up those
 * requests while it paints a block. Redraw, RedrawIfMouseOps and Redraws choose which blocks to
 * repaint through the shared _oldBlocs list, and CopyImage copies the result to the screen.
 * DrawToImage renders the same blocks into an outside image through DrawWith, restores each
 * block's state, and then repaints the bitmap.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace XYChart
{
  /// <summary>
  /// Owned by a single XYChart control, whose font, colors, client size and last mouse points it
  /// reads on every draw.
  /// </summary>
  internal class XYChartBitmap
  {
    #region fields :

    /// <summary>
    /// Upper limits that LayoutBlocks clamps the computed grid size to.
    /// </summary>
    internal const int MAXCOLCOUNT = 10;
    internal const int MAXROWCOUNT = 10;

    /// <summary>
    /// Set from the constructor argument with an `as` cast, so the control passed in must be an
    /// XYChart; otherwise the first font access in the constructor throws a NullReferenceException.
    /// </summary>
    XYChart _parent;
    /// <summary>
    /// The off-screen image and the Graphics drawn into it. Both are disposed and recreated by
    /// Resize and stay null until then.
    /// </summary>
    System.Drawing.Image _bitmap;
    System.Drawing.Graphics _graph;

    /// <summary>
    /// The empty cell under the right-button cursor, as found by the last DrawEmptys; an all-empty
    /// value means there is none. Swap moves a single flagged block into it.
    /// </summary>
    EmptyBlock _empty;
    /// <summary>
    /// _blocs holds every block, and its index is the block index stored in markers and peak
    /// points. _oldBlocs is the list of blocks still waiting to be repainted; Redraws empties it.
    /// </summary>
    List<XYChartBlock> _blocs, _oldBlocs;
    /// <summary>
    /// The block whose marker was last hit by BeginMarkerMove.
    /// </summary>
    internal XYChartBlock ActiveMarkerBlock;

    /// <summary>
    /// Grid size in cells. ResetBlockBase divides the client size by these values, so both must be
    /// at least 1.
    /// </summary>
    internal int colCount, rowCount;
    /// <summary>
    /// When false, CanZoomin always reports false, so no zoom rectangle is drawn or applied.
    /// </summary>
    internal bool ZoominEnable;

    /// <summary>
    /// _zoom0 asks the next matching Draw to restore the areas; _zoomin is set by TryZoomin. Draw
    /// reads both.
    /// </summary>
    bool _zoom0, _zoomin;
    /// <summary>
    /// Zoom rectangle corners, kept ordered top-left and bottom-right by SetZoomArea. ResetZoom
    /// sets both to (-1,-1).
    /// </summary>
    Point _zoominStart, _zoominStop;
    /// <summary>
    /// True after a press that changed the active marker, until the marker is actually dragged.
    /// EndMarkerMove reports it so that a click can be told apart from a drag.
    /// </summary>
    bool _namInMove;

    internal Color memosColor;
    internal Font memosFont;
    internal bool memosVisible;
    List<string> _memos;

    /// <summary>
    /// Peak points of the latest trace of each channel, tagged with their block index. Each Draw
    /// replaces only its own block's entries, so the list always holds the peaks of every block
    /// drawn so far.
    /// </summary>
    List<BlocChnlPoint> _maxPoints;
    /// <summary>
    /// Set by Resize so that the next Redraws forces a full Layout of every block; Redraws clears
    /// it afterwards.
    /// </summary>
    bool _resize;
    /// <summary>
    /// Cell width and height in pixels, and the offsets that center the whole grid; ResetBlockBase
    /// computes all of them.
    /// </summary>
    int _wk, _hk, _xstart, _ystart;
    /// <summary>
    /// Mouse movement deltas that Draw applies as axis offsets while axis labels are dragged, and
    /// as legend scroll while the legend is dragged.
    /// </summary>
    internal int xmvment, ymvment;

    internal Font mrkIdFont, mrkTxtFont;
    internal Color mrkLn, mrkBk;
    #endregion

    #region functions :

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    internal List<XYChartBlock> Blocs { get { return _blocs; } }

    /// <summary>
    /// The out parameters hide the fields of the same names, so the result goes only to the caller
    /// and this.colCount and this.rowCount stay unchanged. The grid starts from the current field
    /// sizes and only grows to reach the last cell of each visible block. ResetBlockBase still
    /// works from the fields.
    /// </summary>
    internal void LayoutBlocks(out int colCount, out int rowCount)
    {
      colCount = this.colCount; rowCount = this.rowCount;
      int mc, mr;
      foreach (XYChartBlock bloc in _blocs)
      {
        if (!bloc.visible) continue;
        // Last occupied column, with cells counted from 1: a block at col 2 with colSpan 3 reaches
        // column 4.
        mc = bloc.col + bloc.colSpan - 1;
        mr = bloc.row + bloc.rowSpan - 1;
        if (mc > colCount) colCount = mc;
        if (mr > rowCount) rowCount = mr;
      }
      // The result is clamped even when a block reaches past the limit.
      if (colCount > XYChartBitmap.MAXCOLCOUNT) colCount = XYChartBitmap.MAXCOLCOUNT;
      if (rowCount > XYChartBitmap.MAXROWCOUNT) rowCount = XYChartBitmap.MAXROWCOUNT;
      ResetBlockBase();
    }
    /// <summary>
    /// Collects, in list order, up to two visible blocks flagged by SetSwaps. With two, their cells
    /// and spans are exchanged. With one, it moves into the empty cell under the cursor as a 1x1
    /// block. With none, or with one and no empty cell, nothing changes.
    /// </summary>
    internal void Swap()
    {
      List<XYChartBlock> tbs = new List<XYChartBlock>();
      foreach (XYChartBlock bloc in _blocs)
      {
        if (!bloc.visible) continue;
        // Checked before adding, so the loop ends at the first visible block after two flagged
        // ones have been found; any further flagged blocks are ignored.
        if (tbs.Count >= 2) break;
        if (bloc.willBeSwapped) tbs.Add(bloc);
      }
      int col0, row0, cols0, rows0;
      if (tbs.Count == 2)
      {
        col0 = tbs[0].col;
        row0 = tbs[0].row;
        cols0 = tbs[0].colSpan;
        rows0 = tbs[0].rowSpan;
        // CellToCell0 is called before the placement changes, so the col0/row0/span0 values that
        // Draw uses to erase a block's old area are refreshed first.
        tbs[0].CellToCell0();
        tbs[1].CellToCell0();
        tbs[0].col = tbs[1].col;
        tbs[0].row = tbs[1].row;
        tbs[0].colSpan = tbs[1].colSpan;
        tbs[0].rowSpan = tbs[1].rowSpan;
        tbs[1].col = col0;
        tbs[1].row = row0;
        tbs[1].colSpan = cols0;
        tbs[1].rowSpan = rows0;
      }
      else if (tbs.Count == 1)
      {
        // An empty rectangle means DrawEmptys found no empty cell under the right-button cursor.
        if (_empty.locSize != Rectangle.Empty)
        {
          tbs[0].CellToCell0();
          tbs[0].col = _empty.colRow.X;
          tbs[0].row = _empty.colRow.Y;
          tbs[0].colSpan = 1;
          tbs[0].rowSpan = 1;
        }
      }
    }
    /// <summary>
    /// Clears the flag on every block, visible or not.
    /// </summary>
    internal void ResetSwaps()
    {
      foreach (XYChartBlock bloc in _blocs) bloc.willBeSwapped = false;
    }
    /// <summary>
    /// Flags are only ever added here: dragging across several blocks flags each one until
    /// ResetSwaps, and Swap uses the first two in list order.
    /// </summary>
    internal void SetSwaps(Point cursorLocation)
    {
      foreach (XYChartBlock bloc in _blocs)
        bloc.willBeSwapped = bloc.willBeSwapped || bloc.Contains("client", cursorLocation);
    }
    /// <summary>
    /// resize chartblock with the part of its scale bar under the mouse's right button.
    /// </summary>
    /// <param name="rmLocation">
    /// mouse's current location
    /// </param>
    internal void Scale(Point rmLocation)
    {
      // Only the first visible block whose scale bar contains the point is handled, because the
      // loop breaks after it. The bar shows "[--]  [-]  [+]  [++]", and each quarter of its width
      // selects one action.
      foreach (XYChartBlock bloc in _blocs)
      {
        if (!bloc.visible) continue;
        if (!bloc.grid.scaleBar.Contains(rmLocation)) continue;
        float x0, x1, x2, d;
        // The width is a float, so these are float divisions. For a width of 160: x0=40, x1=80,
        // x2=120. A click 100 px into the bar falls in the third quarter.
        x0 = bloc.grid.scaleBar.Width / 4;
        x1 = bloc.grid.scaleBar.Width / 2;
        x2 = bloc.grid.scaleBar.Width * 3 / 4;
        d = rmLocation.X - bloc.grid.scaleBar.X;
        // First quarter: shrink the block back to a single cell.
        if (d < x0)
        {
          bloc.colSpan = 1;
          bloc.rowSpan = 1;
        }
        else if (d < x1)
        {
          // Second quarter: shrink each span by one cell, but not below 1.
          bloc.colSpan = bloc.colSpan > 1 ? bloc.colSpan - 1 : bloc.colSpan;
          bloc.rowSpan = bloc.rowSpan > 1 ? bloc.rowSpan - 1 : bloc.rowSpan;
        }
        else
        {
          // Third and fourth quarters grow the block. ScaleCells lists the bottom-right corners
          // the block could stretch to without overlapping another visible block.
          List<Point> emptyCells;
          ScaleCells(bloc, colCount, rowCount, out emptyCells);
          if (emptyCells.Count > 0)
          {
            int bestCol, bestRow;
            bestCol = -1; bestRow = -1;
            // Third quarter: grow by one step. The code first tries one cell right and down, then
            // one cell right only, then one cell down only. For a 1x1 block at (1,1) it tries
            // (2,2), then (2,1), then (1,2).
            if (d < x2)
            {
              foreach (Point cell in emptyCells)
              {
                if (cell.X == bloc.col + bloc.colSpan && cell.Y == bloc.row + bloc.rowSpan)
                {
                  bestCol = cell.X;
                  bestRow = cell.Y;
                  break;
                }
              }
              if (bestCol < 0 || bestRow < 0)
              {
                foreach (Point cell in emptyCells)
                {
                  if (cell.X == bloc.col + bloc.colSpan && cell.Y == bloc.row + bloc.rowSpan - 1)
                  {
                    bestCol = cell.X;
                    bestRow = cell.Y;
                    break;
                  }
                }
              }
              if (bestCol < 0 || bestRow < 0)
              {
                foreach (Point cell in emptyCells)
                {
                  if (cell.X == bloc.col + bloc.colSpan - 1 && cell.Y == bloc.row + bloc.rowSpan)
                  {
                    bestCol = cell.X;
                    bestRow = cell.Y;
                    break;
                  }
                }
              }
            }
            else
            {
              // Fourth quarter: choose the corner that gives the largest area. Ties keep the
              // earlier corner in ScaleCells' column-by-column order. From (1,1), corner (2,3)
              // gives 2*3=6.
              int maxSpan = 0, span;
              foreach (Point cell in emptyCells)
              {
                span = (cell.X - bloc.col + 1) * (cell.Y - bloc.row + 1);
                if (span > maxSpan) 
                {
                  maxSpan = span;
                  bestCol = cell.X;
                  bestRow = cell.Y;
                }
              }
            }
            // Cells are numbered from 1, so a value of -1 means no corner was chosen.
            if (bestCol > 0 && bestRow > 0)
            {
              // The top-left cell stays where it is; only the spans change, so the block ends at
              // the chosen corner.
              bloc.CellToCell0();
              bloc.colSpan = bestCol-bloc.col+1;
              bloc.rowSpan = bestRow-bloc.row+1;
            }
          }
        }
        break;
      }
    }
    /// <summary>
    /// Scans possible bottom-right corners. It starts at the block's current corner and moves right
    /// by column, and down by row within each column. Each candidate rectangle from the block's
    /// top-left cell to (x,y) is tested against every other visible block's cells. A row scan stops
    /// at its first overlap, and the column scan stops when even the first row of a column
    /// overlaps. Example: a 1x1 block at (1,1) with a neighbour at (2,1) and rowCount 2 yields
    /// (1,1) and (1,2), and stops at column 2.
    /// </summary>
    private void ScaleCells(XYChartBlock bloc, int colCount, int rowCount, out List<Point> emptyCells)
    {
      int col = bloc.col + bloc.colSpan - 1; // col+1-1
      int row = bloc.row + bloc.rowSpan - 1; // row+1-1
      Rectangle chsp = new Rectangle(0, 0, 1, 1);
      Rectangle crsp = new Rectangle(bloc.col, bloc.row, bloc.colSpan, bloc.rowSpan);
      emptyCells = new List<Point>();
      for (int x = col; x <= colCount; x++)
      {
        bool hasChs = false;
        crsp.Width = x - bloc.col + 1;
        int y;
        for (y = row; y <= rowCount; y++)
        {
          crsp.Height = y - bloc.row + 1;
          foreach (XYChartBlock b in _blocs)
          {
            // The block being scaled is recognized because it shares the same top-left cell.
            if (!b.visible || (b.col == bloc.col && b.row == bloc.row)) continue;
            chsp.X = b.col;
            chsp.Y = b.row;
            chsp.Width = b.colSpan;
            chsp.Height = b.rowSpan;
            // The test uses cell units, and Rectangle.IntersectsWith does not count rectangles
            // that only touch as overlapping. So (1,1,1,1) and (2,1,1,1) do not overlap.
            hasChs = chsp.IntersectsWith(crsp);
            if (hasChs) break;
          }
          if (hasChs) break;
          emptyCells.Add(new Point(x, y));
        }
        // An overlap in the first row of a column means no wider rectangle can fit, so the scan
        // stops.
        if (hasChs && y == row) break;
      }
    }
    /// <summary>
    /// Starts from every cell of the grid, numbered from 1, and removes each cell covered by any
    /// block in the list. Visibility is not checked, so hidden blocks still occupy their cells.
    /// Removing a cell that lies outside the grid does nothing.
    /// </summary>
    private void SearchEmptyCells(List<Point> emptyCells, List<XYChartBlock> xyblocks)
    {
      emptyCells.Clear();
      for (int c = 1; c <= colCount; c++)
      {
        for (int r = 1; r <= rowCount; r++)
        {
          emptyCells.Add(new Point(c, r));
        }
      }
      for (int i = 0; i < xyblocks.Count; i++)
      {
        for (int c = xyblocks[i].col; c < xyblocks[i].col + xyblocks[i].colSpan; c++)
        {
          for (int r = xyblocks[i].row; r < xyblocks[i].row + xyblocks[i].rowSpan; r++)
          {
            emptyCells.Remove(new Point(c, r));
          }
        }
      }
    }
    /// <summary>
    /// Puts into _oldBlocs each visible block whose placement differs from its saved
    /// col0/row0/span0 values, ready for RedrawIfMouseOps, which adds to that list without clearing
    /// it.
    /// </summary>
    internal void SwapScale2Olds()
    {
      _oldBlocs.Clear();
      foreach (XYChartBlock bloc in _blocs)
      {
        if (!bloc.visible) continue;
        if (!bloc.CellEqCell0()) _oldBlocs.Add(bloc);
      }
      // Exactly two moved blocks means a swap. Each one's old area is now the other's new area, so
      // Draw erasing an old area could wipe out the block already drawn there. Resetting the saved
      // values stops that erase.
      if (_oldBlocs.Count == 2)
      {
        foreach (XYChartBlock bloc in _oldBlocs)
        {
          bloc.CellToCell0();
        }
      }
    }
    /// <summary>
    /// Needs a selection of at least 100 square pixels: 10x10 passes, while 20x4 (80) does not.
    /// After ResetZoom both corners are (-1,-1), so the area is 0 and the check fails.
    /// </summary>
    private bool CanZoomin()
    {
      if (ZoominEnable)
        return ((_zoominStop.X - _zoominStart.X) * (_zoominStop.Y - _zoominStart.Y)) >= 100;
      else
        return false;
    }
    /// <summary>
    /// The stored result is applied by the next Draw of the block whose grid contains both corners.
    /// </summary>
    internal bool TryZoomin()
    {
      _zoomin = CanZoomin();
      return _zoomin;
    }
    internal void ResetZoom()
    {
      _zoom0 = false;
      _zoomin = false;
      _zoominStart = new Point(-1, -1);
      _zoominStop = new Point(-1, -1);
    }
    /// <summary>
    /// The next Draw of a block whose grid holds both the left-button press point and the current
    /// point restores that block's areas, provided autoscroll is off.
    /// </summary>
    internal void SetZoom0() { _zoom0 = true; }
    /// <summary>
    /// Orders the corners so the start is top-left, whatever the drag direction. Example: (50,80)
    /// to (10,20) gives start (10,20) and stop (50,80).
    /// </summary>
    internal void SetZoomArea(Point pStart, Point pStop)
    {
      if (pStart.X < pStop.X) _zoominStart.X = pStart.X; else _zoominStart.X = pStop.X;
      if (pStart.Y < pStop.Y) _zoominStart.Y = pStart.Y; else _zoominStart.Y = pStop.Y;
      
      if (pStop.X > pStart.X) _zoominStop.X = pStop.X; else _zoominStop.X = pStart.X;
      if (pStop.Y > pStart.Y) _zoominStop.Y = pStop.Y; else _zoominStop.Y = pStart.Y;
    }
    internal bool TryMark(Point location, int distance, out PointF data, out int blocIdx, out int chnlIdx, out int dataIdx)
    {
      // Outputs start at -1 and the data at float.MinValue, so callers can see when no point was
      // marked.
      blocIdx = -1; chnlIdx = -1; dataIdx = -1;
      data = new PointF(float.MinValue, float.MinValue);
      bool mark = false;
      XYChartBlock bloc;
      // Searches the first visible block whose grid contains the point, and only that block's
      // current channel CH.
      for (int ci = 0; ci < _blocs.Count; ci++)
      {
        bloc = _blocs[ci];
        if (!bloc.visible) continue;
        if (!bloc.Contains("grid", location)) continue;
        int sIdx, eIdx;
        PointF[] pts;
        sIdx = -1; eIdx = -1; pts = null;
        if (bloc.CH != null)
        {
          // World2Page converts only the points in the visible range. sIdx and eIdx are that
          // range's indexes into CH.Points, and pts[0] matches CH.Points[sIdx].
          pts = bloc.World2Page(bloc.chnlAreas[bloc.CH.GetHashCode()], bloc.CH.Points, out sIdx, out eIdx);
        }
        // A block with no current channel, or with fewer than two visible points, is skipped and
        // the search moves on to the next block.
        if (sIdx < 0 || eIdx < 0 || eIdx <= sIdx) continue;
        int pti = -1;
        float d;
        d = float.MaxValue;
        for (int i = 0; i < pts.Length; i++)
        {
          // The nearest point is chosen by horizontal distance alone.
          float a = pts[i].X > location.X ? pts[i].X - location.X : location.X - pts[i].X;
          if (a < d)
          {
            d = a;
            pti = i;
          }
        }
        // Accepted only if the nearest point also lies within the distance vertically; a miss
        // still ends the search, because of the break below.
        if (d <= distance && Math.Abs(pts[pti].Y - location.Y) <= distance)
        {
          mark = true;
          blocIdx = ci;
          chnlIdx = bloc.chnls.IndexOf(bloc.CH);
          // Turns the index in pts back into an index in the channel's points: with sIdx 120 and
          // pti 5, dataIdx is 125.
          dataIdx = sIdx + pti;
          data = bloc.CH.Points[dataIdx];
        }
        break;
      }
      return mark;
    }
    internal void BeginMarkerMove(Point location)
    {
      // Handles the first visible block whose grid or marker-label strip contains the point. A
      // non-empty LocationMove marks the marker being dragged.
      _namInMove = false;
      foreach (XYChartBlock bloc in _blocs)
      {
        if (!bloc.visible) continue;
        if (bloc.Contains("grid", location) || bloc.Contains("mrktxt", location))
        {
          // Markers are cleared in order until the first hit. Markers after the hit keep their old
          // LocationMove until EndMarkerMove clears them all.
          foreach (Marker marker in bloc.markers.MarkList)
          {
            marker.LocationMove = PointF.Empty;
            if (marker.Rect.Contains(location) || marker.TxtRect.Contains(location))
            {
              marker.LocationMove = location;
              bloc.markers.ActiveMarker = marker;
              // Records whether this press selected a different marker; a later drag in
              // TryMouseMoveMarker clears this again.
              _namInMove = bloc.markers.IsActiveMarkerChanged;
              ActiveMarkerBlock = bloc;
              break;
            }
          }
          break;
        }
      }
    }
    /// <summary>
    /// Moves the first marker that BeginMarkerMove marked for dragging, within the first visible
    /// block whose grid contains the point. It sets IsMovedByMouse so that the next Draw snaps the
    /// marker to the nearest data point. A marker pressed at exactly (0,0) cannot be told from an
    /// unmarked one, because PointF.Empty is (0,0).
    /// </summary>
    internal bool TryMouseMoveMarker(Point location)
    {
      bool scale = false;
      foreach (XYChartBlock bloc in _blocs)
      {
        if (!bloc.visible) continue;
        if (bloc.Contains("grid", location))
        {
          foreach (Marker marker in bloc.markers.MarkList)
          {
            if (marker.LocationMove != PointF.Empty)
            {
              marker.LocationMove = location;
              marker.IsMovedByMouse = true;
              scale = true;
              break;
            }
          }
          break;
        }
      }
      // Once a drag has happened, EndMarkerMove will report false.
      _namInMove = _namInMove && !scale;
      return scale;
    }
    /// <summary>
    /// Returns true only when the press changed the active marker and no drag followed. It clears
    /// the drag state of every marker in every block, hidden or not.
    /// </summary>
    internal bool EndMarkerMove()
    {
      bool willColse = _namInMove;
      _namInMove = false;
      foreach (XYChartBlock bloc in _blocs)
      {
        foreach (Marker marker in bloc.markers.MarkList)
        {
          marker.LocationMove = PointF.Empty;
          marker.IsMovedByMouse = false;
        }
      }
      return willColse;
    }
    /// <summary>
    /// Toggles autoscroll for the first axis-label strip under the point, and enables the span bar
    /// only while autoscroll is off. Returns 1 if autoscroll is now on, -1 if it is now off, and 0
    /// if no strip was hit. The second axis is checked only when axes2Enable is set.
    /// </summary>
    internal int TryXAutoScroll(Point location)
    {
      int x = 0;
      foreach (XYChartBlock bloc in _blocs)
      {
        if (!bloc.visible) continue;
        if (bloc.Contains("xlbls1", location))
        {
          bloc.x1AutoScroll = !bloc.x1AutoScroll;
          bloc.x1BarEnable = !bloc.x1AutoScroll;
          x = bloc.x1AutoScroll ? 1 : -1;
          break;
        }
        else if (bloc.axes2Enable && bloc.Contains("xlbls2", location))
        {
          bloc.x2AutoScroll = !bloc.x2AutoScroll;
          bloc.x2BarEnable = !bloc.x2AutoScroll;
          x = bloc.x2AutoScroll ? 1 : -1;
          break;
        }
      }
      return x;
    }
    internal bool TryXSpanBar(Point cursorLocation)
    {
      bool found = false;
      foreach (XYChartBlock bloc in _blocs)
      {
        if (!bloc.visible) continue;
        bool isX1;
        RectangleF spanBarRect;
        XBarOps barOps;
        isX1 = false;
        spanBarRect = RectangleF.Empty;
        barOps = XBarOps.None;
        // Draw sets a hidden bar's rectangle to Empty, and an empty rectangle contains no point.
        if (bloc.x1BarEnable && bloc.grid.x1spanBar.Contains(cursorLocation))
        {
          isX1 = true;
          spanBarRect = bloc.grid.x1spanBar;
        }
        else if (bloc.axes2Enable && bloc.x2BarEnable && bloc.grid.x2spanBar.Contains(cursorLocation))
        {
          spanBarRect = bloc.grid.x2spanBar;
        }
        // The bar reads " |<- <<  >>  ->|". Its quarters map to Begin, Prev, Next and End, and the
        // result is stored on the block for the next Draw to use. With a width of 120 and a click
        // 50 px in: x0=30 and x1=60, so the result is Prev.
        if (spanBarRect != RectangleF.Empty)
        {
          float x0, x1, x2, d;
          x0 = spanBarRect.Width / 4;
          x1 = spanBarRect.Width / 2;
          x2 = spanBarRect.Width * 3 / 4;
          d = cursorLocation.X - spanBarRect.X;
          if (d < x0) barOps = XBarOps.Begin;
          else if (d < x1) barOps = XBarOps.Prev;
          else if (d < x2) barOps = XBarOps.Next;
          else barOps = XBarOps.End;
          if (isX1) bloc.x1BarOps = barOps; else bloc.x2BarOps = barOps;
          found = true;
          break;
        }
      }
      return found;
    }
    internal bool XSpanBarContains(Point location)
    {
      bool found = false;
      foreach (XYChartBlock bloc in _blocs)
      {
        if (!bloc.visible) continue;
        // Works even when a bar is disabled, because Draw keeps a hidden bar's rectangle Empty.
        found = (bloc.grid.x1spanBar.Contains(location) || (bloc.axes2Enable && bloc.grid.x2spanBar.Contains(location)));
        if (found) break;
      }
      return found;
    }
    internal bool LegendContains(Point location)
    {
      bool found = false;
      foreach (XYChartBlock bloc in _blocs)
      {
        if (!bloc.visible) continue;
        found = bloc.Contains("lgnd", location);
        if (found) break;
      }
      return found;
    }
    internal bool GridContains(Point location)
    {
      bool found = false;
      foreach (XYChartBlock bloc in _blocs)
      {
        if (!bloc.visible) continue;
        // Tests grid.rect directly, not through Contains with a region name.
        found = bloc.grid.rect.Contains(location);
        if (found) break;
      }
      return found;
    }
    /// <summary>
    /// getblock with a index.
    /// </summary>
    /// <param name="index">
    /// chartblocks' indext.
    /// </param>
    /// <returns>
    /// if found return a chartblock. otherwise null.
    /// </returns>
    internal XYChartBlock GetChartBlock(int index)
    {
      if (index >= 0 && index < _blocs.Count) return _blocs[index];
      else return null;
    }
    /// <summary>
    /// getblock with a cursorlocation.
    /// </summary>
    /// <param name="loc">
    /// cursor's location
    /// </param>
    /// <param name="idx">
    /// chartblocks' indext
    /// </param>
    /// <returns>
    /// if found return a chartblock. otherwise null
    /// </returns>
    private XYChartBlock FindChartBlock(Point loc, out int idx)
    {
      // Hit-tests each block's full rectangle, which Draw assigns, and returns the first visible
      // match in list order.
      idx = -1;
      XYChartBlock bloc = null;
      int i = 0;
      for (; i < _blocs.Count; i++)
      {
        if (!_blocs[i].visible) continue;
        if (_blocs[i].rect.Contains(loc))
        {
          bloc = _blocs[i];
          idx = i;
          break;
        }
      }
      return bloc;
    }

    /// <summary>
    /// Channel i draws with entry i+1. Entry 0 is used for older history traces and history
    /// numbers. Entry Count-2 highlights the active legend row, a clicked history and the selected
    /// number. Entry Count-1 is used for the span bar, the scale bar, the drag outline and the zoom
    /// rectangle.
    /// </summary>
    private List<Color> chnlColors = new List<Color>() 
        {
            Color.SlateGray,//0
            Color.Crimson, //1
            Color.Gold, //2
            Color.YellowGreen, //3
            Color.DodgerBlue, //4
            Color.DeepPink,
            Color.MediumPurple,
            Color.PaleTurquoise,
            Color.DeepSkyBlue,
            Color.OrangeRed,
            Color.Khaki,
            Color.SpringGreen,
            Color.CornflowerBlue,
            Color.Tomato,
            Color.SandyBrown,
            Color.LawnGreen,
            Color.Violet,
            Color.SteelBlue,
            Color.Blue
        };
    /// <summary>
    /// Maps channel indexes 0 to 9 to entries 1 to 10. Any other index returns an empty string.
    /// </summary>
    internal string GetChnlColorName(int chIdx)
    {
      int idx = chIdx + 1;
      if (idx >= 1 && idx <= 10)
      {
        return chnlColors[idx].Name;
      }
      return "";
    }
    /// <summary>
    /// Same index range as GetChnlColorName; indexes outside it are ignored without an error.
    /// </summary>
    internal void SetChnlColor(int chIdx, Color chColor)
    {
      int idx = chIdx + 1;
      if (idx >= 1 && idx <= 10)
      {
        chnlColors[idx] = chColor;
      }
    }
    /// <summary>
    /// Indexed the same way as chnlColors: channel i uses entry i+1, so by default only channel 1
    /// is dashed.
    /// </summary>
    private List<DashStyle> chnlDashStyles = new List<DashStyle>()
    {
      DashStyle.Solid,
      DashStyle.Solid,
      DashStyle.Dash,
      DashStyle.Solid,
      DashStyle.Solid,
      DashStyle.Solid,
      DashStyle.Solid,
      DashStyle.Solid,
      DashStyle.Solid,
      DashStyle.Solid,
      DashStyle.Solid,
      DashStyle.Solid,
      DashStyle.Solid
    };
    /// <summary>
    /// Accepts channel indexes 0 to 9 only; other indexes are ignored.
    /// </summary>
    internal void SetChnlDashStyle(int chIdx, DashStyle val)
    {
      int idx = chIdx + 1;
      if (0 < idx && idx <= 10)
      {
        chnlDashStyles[idx] = val;
      }
    }
    #endregion

    #region construction / destruction :

    /// <summary>
    /// Does not create the bitmap. Resize must run before Redraw or Redraws, because those draw
    /// into _graph.
    /// </summary>
    internal XYChartBitmap(Control ctrl)
    {
      // A 1x1 starting grid keeps ResetBlockBase from dividing by zero.
      colCount = 1;
      rowCount = 1;

      _parent = ctrl as XYChart;

      _blocs = new List<XYChartBlock>();
      _oldBlocs = new List<XYChartBlock>();
      _maxPoints = new List<BlocChnlPoint>();

      ActiveMarkerBlock = null;
      _empty = new EmptyBlock(Point.Empty, Rectangle.Empty);
      // Marker fonts are one unit smaller than the parent font.
      mrkIdFont = new Font(_parent.Font.FontFamily, _parent.Font.Size - 1);
      mrkTxtFont = new Font(_parent.Font.FontFamily, _parent.Font.Size - 1);
      prefixOfMrkId = "m";
      mrkLn = Color.FromArgb(52, 144, 222);
      mrkBk = Color.FromArgb(52, 144, 222);
      // The large font is used for the PASS/FAIL label; the value font labels the limit line.
      limitLabelFont = new Font(_parent.Font.FontFamily, 42);
      limitValueFont = new Font(_parent.Font, FontStyle.Regular);

      memosVisible = false;
      memosColor = Color.Blue;
      memosFont = new Font(_parent.Font, FontStyle.Regular);
      _memos = new List<string>();
    }
    /// <summary>
    /// The live memo list that drawMemos prints.
    /// </summary>
    internal List<string> memos
    {
      get { return _memos; }
    }
    /// <summary>
    /// Stacks the memo lines upward from the bottom-left of the rectangle. Each line steps up by
    /// the height of a fixed sample string plus 4 px, so the first memo is the lowest. Example:
    /// bottom 300 and line height 15 put the first memo at 281 and the next at 262. Null or empty
    /// memos are skipped and take no slot.
    /// </summary>
    private void drawMemos(Graphics g, RectangleF recf)
    {
      float left = recf.X;
      float top = recf.Y + recf.Height;
      string s1 = "demo";
      SizeF size;
      size = g.MeasureString(s1, memosFont);

      SolidBrush brs;
      brs = new SolidBrush(memosColor);

      int space;
      space = 4;

      foreach (string memo in memos)
      {
        if (string.IsNullOrEmpty(memo)) continue;

        top -= size.Height + space;
        SizeF memoSize = g.MeasureString(memo, memosFont);

        g.DrawString(memo, memosFont, brs, new PointF(left, top));
      }
    }
    internal bool PassFailVisible
    {
      get { return passFailVisible; }
      set { passFailVisible = value; }
    }
    #endregion
    #region methods :

    /// <summary>
    /// Cell sizes are whole pixels, and the spare pixels are split to center the grid. Example:
    /// width 1001 with 3 columns gives _wk 333, 2 spare pixels and _xstart 1.
    /// </summary>
    private void ResetBlockBase()
    {
      _wk = _parent.ClientRectangle.Width / colCount;
      _hk = _parent.ClientRectangle.Height / rowCount;
      _xstart = (_parent.ClientRectangle.Width - _wk * colCount) / 2;
      _ystart = (_parent.ClientRectangle.Height - _hk * rowCount) / 2;
    }

    /// <summary>
    /// Replaces the bitmap at the new client size, marks a full relayout, and repaints every block.
    /// Bitmap rejects zero sizes, so the client area must be at least 1x1.
    /// </summary>
    internal void Resize()
    {
      if (_bitmap != null) { _bitmap.Dispose(); _bitmap = null; }
      if (_graph != null) { _graph.Dispose(); _graph = null; }

      _bitmap = new Bitmap(_parent.ClientSize.Width, _parent.ClientSize.Height);
      _graph = Graphics.FromImage(_bitmap);
      _resize = true;

      ResetBlockBase();
      Redraw();
    }

    /// <summary>
    /// Adds the blocks under the left-button press point, the right-button press point and, during
    /// a right drag, the current right-button point to the pending list. The Contains checks stop a
    /// block from being drawn twice. It then repaints only those blocks, with autoscroll off.
    /// </summary>
    internal void RedrawIfMouseOps()
    {
      int idx;
      XYChartBlock bloc1 = FindChartBlock(_parent.lmMove0, out idx);
      XYChartBlock bloc2 = FindChartBlock(_parent.rmMove0, out idx);
      XYChartBlock bloc3 = null;
      if (_parent.rmMoving)
      {
        bloc3 = FindChartBlock(_parent.rmMove, out idx);
      }
      if (bloc1 != null && !_oldBlocs.Contains(bloc1)) _oldBlocs.Add(bloc1);
      if (bloc2 != null && !_oldBlocs.Contains(bloc2)) _oldBlocs.Add(bloc2);
      if (bloc3 != null && !_oldBlocs.Contains(bloc3)) _oldBlocs.Add(bloc3);
      Redraws(_oldBlocs, false);
    }

    /// <summary>
    /// Repaints every visible block with autoscroll on. With no blocks at all, it only fills the
    /// background.
    /// </summary>
    internal void Redraw()
    {
      _oldBlocs.Clear();
      foreach (XYChartBlock bloc in _blocs)
      {
        if (bloc.visible) _oldBlocs.Add(bloc);
      }
      if (_blocs.Count > 0) Redraws(_oldBlocs, true);
      else _graph.FillRectangle(new SolidBrush(_parent.BackColor), _parent.ClientRectangle);
    }

    /// <summary>
    /// ClearBorders runs first so that outlines drawn at old positions are erased before blocks
    /// repaint. DrawEmptys runs last, and it also records the empty cell used by Swap. The passed
    /// list is emptied afterwards, which clears _oldBlocs when that list is passed in.
    /// </summary>
    internal void Redraws(List<XYChartBlock> oldBlocs, bool xascrol)
    {
      ClearBorders();
      foreach (XYChartBlock bloc in oldBlocs)
      {
        if (bloc.visible) Draw(bloc, _blocs.IndexOf(bloc), xascrol, _resize);
      }
      DrawEmptys(_graph);
      oldBlocs.Clear();
      _resize = false;
    }
    /// <summary>
    /// draw chart block
    /// </summary>
    /// <param name="bloc">
    /// chartblock value
    /// </param>
    /// <param name="blocIdx">
    /// chartblock's index
    /// </param>
    /// <param name="xascrol">
    /// x asescrol boolean
    /// </param>
    /// <param name="resize">
    /// resize statement
    /// </param>
    private void Draw(XYChartBlock bloc, int blocIdx, bool xascrol, bool resize)
    {
      int x, y;
      Rectangle rect = Rectangle.Empty;
      SolidBrush brs = new SolidBrush(_parent.BackColor);

      // The block moved or changed size since its last draw, so its old area is filled with
      // background first. Example: _xstart 1, _wk 333 and col0 3 put the old area at x = 1 + 666 =
      // 667.
      bool cellChanged = !bloc.CellEqCell0();
      if (cellChanged)
      {
        x = _xstart; if (bloc.col0 > 1) x += _wk * (bloc.col0 - 1);
        y = _ystart; if (bloc.row0 > 1) y += _hk * (bloc.row0 - 1);
        rect.X = x; rect.Y = y;
        rect.Width = bloc.colSpan0 * _wk; rect.Height = bloc.rowSpan0 * _hk;
        _graph.FillRectangle(brs, rect);
      }

      x = _xstart; if (bloc.col > 1) x += _wk * (bloc.col - 1);
      y = _ystart; if (bloc.row > 1) y += _hk * (bloc.row - 1);
      rect.X = x; rect.Y = y;
      rect.Width = bloc.colSpan * _wk; rect.Height = bloc.rowSpan * _hk;
      // Saves the new placement so that the next draw sees no change.
      bloc.CellToCell0();
      bloc.rect = rect;
      _graph.FillRectangle(brs, rect);

      int x1_xstart_xoffset, y1_ystart_yoffset; // these are negative if scrollable
      int x2_xstart_xoffset, y2_ystart_yoffset;
      x1_xstart_xoffset = 0;
      y1_ystart_yoffset = 0;
      x2_xstart_xoffset = 0;
      y2_ystart_yoffset = 0;

      Point mp = _parent.lmMove;
      Point mp0 = _parent.lmMove0;
      // NaN means there is no scroll target for this draw; only the branches below set a real
      // value.
      bloc.area1.xstart2 = double.NaN;
      bloc.area2.xstart2 = double.NaN;
      // The channel MaxDPoints returns for each area. The last X of its DPoints is taken as the
      // end of the data, and null turns off autoscroll and span-bar paging for that area.
      XYChartChnl maxDPointsChnl1 = bloc.MaxDPoints(AxesAreaType.Area1);
      XYChartChnl maxDPointsChnl2 = bloc.MaxDPoints(AxesAreaType.Area2);
      bool hasDPointsChnl1 = maxDPointsChnl1 != null;
      bool hasDPointsChnl2 = maxDPointsChnl2 != null;
      // Autoscroll applies only when the caller asks for it: Redraw and DrawToImage's repaint do,
      // and mouse-driven partial repaints do not.
      bool caseOneScroll_XOnly = xascrol && hasDPointsChnl1;
      bool caseTwoScroll_XOnly = xascrol && hasDPointsChnl2;
      bool caseOneOrTwoScroll_XOnly = caseOneScroll_XOnly || caseTwoScroll_XOnly;

      #region autoscrolling /spanbar/ zoomin,out : affecting on area1

      // If the data ends before the window, jump back to xstart0. If it ends past the window,
      // choose a new start that leaves the end 0.875% of a span before the right edge. Example:
      // xspan 100 and end 250 give xstart2 = 150.875. With xstart 100 and label width 500, the
      // pixel offset is -(50.875*500/100) = -254.
      if (bloc.x1AutoScroll && caseOneScroll_XOnly)
      {
        double chnlXEnd = maxDPointsChnl1.DPoints[maxDPointsChnl1.DPoints.Count - 1].X;
        if (chnlXEnd < bloc.area1.xstart)
        {
          bloc.area1.xstart2 = bloc.area1.xstart0;
          x1_xstart_xoffset = -(int)((bloc.area1.xstart2 - bloc.area1.xstart) * bloc.XLbls1Width / bloc.area1.xspan);
        }
        else if (chnlXEnd > (bloc.area1.xstart + bloc.area1.xspan))
        {
          bloc.area1.xstart2 = chnlXEnd + bloc.area1.xspan * -0.99125;
          x1_xstart_xoffset = -(int)((bloc.area1.xstart2 - bloc.area1.xstart) * bloc.XLbls1Width / bloc.area1.xspan);
        }
      }
      // Same rule for the second axis, used only when axes2Enable is set.
      if (bloc.x2AutoScroll && bloc.axes2Enable && caseTwoScroll_XOnly)
      {
        double chnlXEnd = maxDPointsChnl2.DPoints[maxDPointsChnl2.DPoints.Count - 1].X;
        if (chnlXEnd < bloc.area2.xstart)
        {
          bloc.area2.xstart2 = bloc.area2.xstart0;
          x2_xstart_xoffset = -(int)((bloc.area2.xstart2 - bloc.area2.xstart) * bloc.XLbls2Width / bloc.area2.xspan);
        }
        else if (chnlXEnd > (bloc.area2.xstart + bloc.area2.xspan))
        {
          bloc.area2.xstart2 = chnlXEnd + bloc.area2.xspan * -0.99125;
          x2_xstart_xoffset = -(int)((bloc.area2.xstart2 - bloc.area2.xstart) * bloc.XLbls2Width / bloc.area2.xspan);
        }
      }
      // At most one of the following mouse actions applies per draw, checked in this order. Each
      // needs both the left-button press point and the current point inside the same region.
      if (bloc.Contains("ylbls1", mp0) && bloc.Contains("ylbls1", mp))
      {
        y1_ystart_yoffset = ymvment;
      }
      else if (bloc.axes2Enable && bloc.Contains("ylbls2", mp0) && bloc.Contains("ylbls2", mp))
      {
        y2_ystart_yoffset = ymvment;
      }
      else if (!bloc.x1AutoScroll && bloc.Contains("xlbls1", mp0) && bloc.Contains("xlbls1", mp))
      {
        x1_xstart_xoffset = xmvment;
        if (bloc.x1BarEnable) bloc.x1BarRise = DateTime.Now;
      }
      else if (!bloc.x2AutoScroll && bloc.axes2Enable && bloc.Contains("xlbls2", mp0) && bloc.Contains("xlbls2", mp))
      {
        x2_xstart_xoffset = xmvment;
        if (bloc.x2BarEnable) bloc.x2BarRise = DateTime.Now;
      }
      else if (!bloc.x1AutoScroll && !bloc.x2AutoScroll && _zoom0 && bloc.Contains("grid", mp0) && bloc.Contains("grid", mp))
      {
        bloc.area1.Restore();
        if (bloc.axes2Enable) bloc.area2.Restore();
      }
      else if (!bloc.x1AutoScroll && !bloc.x2AutoScroll && _zoomin && bloc.Contains("grid", _zoominStart) && bloc.Contains("grid", _zoominStop))
      {
        // Zooms the current channel's area if there is one, otherwise area1.
        AxesArea area = null;
        if (bloc.CH == null)
          area = bloc.area1;
        else
          area = bloc.chnlAreas[bloc.CH.GetHashCode()];
        if (CanZoomin())
        {
          // Page y grows downward, so the new ystart is measured from the grid's bottom edge.
          // Example: grid X 50, width 400, xstart 0, xspan 1000 and a selection from x 150 to 250
          // give xstart 250 and xspan 250. Grid Y 20, height 300, ystart -100, yspan 100 and a
          // selection from y 80 to 230 give ystart -70 and yspan 50.
          area.xstart = area.xstart + area.xspan * (_zoominStart.X - bloc.grid.rect.X) / bloc.grid.rect.Width;
          area.xspan = area.xspan * (_zoominStop.X - _zoominStart.X) / bloc.grid.rect.Width;
          area.ystart = area.ystart + area.yspan * (bloc.grid.rect.Y + bloc.grid.rect.Height - _zoominStop.Y) / bloc.grid.rect.Height;
          area.yspan = area.yspan * (_zoominStop.Y - _zoominStart.Y) / bloc.grid.rect.Height;
          area.EableResetLabels();
        }
        // The zoom request is used only once, even when the selection was too small to apply.
        ResetZoom();
      }
      else if (!bloc.x1AutoScroll && bloc.x1BarOps != XBarOps.None)
      {
        XBarOps barOps = bloc.x1BarOps;
        bloc.x1BarOps = XBarOps.None;
        if (hasDPointsChnl1)
        {
          double chnlXEnd = maxDPointsChnl1.DPoints[maxDPointsChnl1.DPoints.Count - 1].X;
          bloc.x1BarRise = DateTime.Now;
          switch (barOps)
          {
            case XBarOps.Begin:
              bloc.area1.xstart2 = bloc.area1.xstart0;
              x1_xstart_xoffset = -(int)((bloc.area1.xstart2 - bloc.area1.xstart) * bloc.XLbls1Width / bloc.area1.xspan);
              break;
            case XBarOps.End:
              int factor = (int)(chnlXEnd / bloc.area1.xspan);
              bloc.area1.xstart2 = bloc.area1.xspan * factor;
              x1_xstart_xoffset = -(int)((bloc.area1.xstart2 - bloc.area1.xstart) * bloc.XLbls1Width / bloc.area1.xspan);
              break;
            case XBarOps.Prev:
              bloc.area1.xstart2 = bloc.area1.xstart - bloc.area1.xspan;
              if (bloc.area1.xstart2 < bloc.area1.xstart0) bloc.area1.xstart2 = bloc.area1.xstart0;
              x1_xstart_xoffset = -(int)((bloc.area1.xstart2 - bloc.area1.xstart) * bloc.XLbls1Width / bloc.area1.xspan);
              break;
            case XBarOps.Next:
              if ((bloc.area1.xstart + bloc.area1.xspan) < chnlXEnd)
              {
                bloc.area1.xstart2 = bloc.area1.xstart + bloc.area1.xspan;
                x1_xstart_xoffset = -(int)(bloc.XLbls1Width);
              }
              break;
          }
        }
      }
      else if (!bloc.x2AutoScroll && bloc.axes2Enable && bloc.x2BarOps != XBarOps.None)
      {
        XBarOps barOps = bloc.x2BarOps;
        bloc.x2BarOps = XBarOps.None;
        if (hasDPointsChnl2)
        {
          double chnlXEnd = maxDPointsChnl2.DPoints[maxDPointsChnl2.DPoints.Count - 1].X;
          bloc.x2BarRise = DateTime.Now;
          switch (barOps)
          {
            case XBarOps.Begin:
              bloc.area2.xstart2 = bloc.area2.xstart0;
              x2_xstart_xoffset = -(int)((bloc.area2.xstart2 - bloc.area2.xstart) * bloc.XLbls2Width / bloc.area2.xspan);
              break;
            case XBarOps.End:
              int factor = (int)(chnlXEnd / bloc.area2.xspan);
              bloc.area2.xstart2 = bloc.area2.xspan * factor;
              x2_xstart_xoffset = -(int)((bloc.area2.xstart2 - bloc.area2.xstart) * bloc.XLbls2Width / bloc.area2.xspan);
              break;
            case XBarOps.Prev:
              bloc.area2.xstart2 = bloc.area2.xstart - bloc.area2.xspan;
              if (bloc.area2.xstart2 < bloc.area2.xstart0) bloc.area2.xstart2 = bloc.area2.xstart0;
              x2_xstart_xoffset = -(int)((bloc.area2.xstart2 - bloc.area2.xstart) * bloc.XLbls2Width / bloc.area2.xspan);
              break;
            case XBarOps.Next:
              if ((bloc.area2.xstart + bloc.area2.xspan) < chnlXEnd)
              {
                bloc.area2.xstart2 = bloc.area2.xstart + bloc.area2.xspan;
                x2_xstart_xoffset = -(int)(bloc.XLbls2Width);
              }
              break;
          }
        }
      }

      #endregion

      // A full relayout happens after a resize, after a move, while the block is flagged for a
      // swap, or when the markers ask for one. The offsets shift the axes by the amounts computed
      // above.
      bloc.Layout(_graph, resize || (cellChanged || bloc.willBeSwapped) || bloc.markers.relayout, x1_xstart_xoffset, y1_ystart_yoffset, x2_xstart_xoffset, y2_ystart_yoffset);
      bloc.Draw(_graph);

      #region draw legents rect
      // The top two-thirds of the legend lists the channels. The bottom third shows the history
      // numbers of the active channel.
      if (bloc.lgnd.visible && bloc.chnls.Count > 0)
      {
        SolidBrush brsfr = new SolidBrush(_parent.ForeColor);
        SolidBrush brsbk = new SolidBrush(chnlColors[chnlColors.Count - 2]);
        int txtHeight = (int)_graph.MeasureString("CH-1", _parent.Font).Height;

        RectangleF rectf = new RectangleF(bloc.lgnd.rect.X, bloc.lgnd.rect.Y, bloc.lgnd.rect.Width, (bloc.lgnd.rect.Height) * 2 / 3);

        // A vertical drag of more than 5 px inside the channel list scrolls the list by ymvment.
        bool lgndDn = rectf.Contains(mp0) && rectf.Contains(mp);
        if (lgndDn && Math.Abs(mp.Y - mp0.Y) > 5) bloc.lgndYmv += ymvment;
        _graph.SetClip(rectf);
        for (int i = 0; i < bloc.chnls.Count; i++)
        {
          if (bloc.chnls[i].Points.Count <= 0) continue;
          // Rows are txtHeight+6 apart, starting 6 px below the legend top. Channels with no
          // points still keep their slot. Example: top 100, txtHeight 14 and i=2 give y = 146.
          int y2 = (int)(bloc.lgndYmv + bloc.lgnd.rect.Top + 6 + (6 + txtHeight) * i);
          Rectangle txtRect = new Rectangle((int)rectf.X + 16, y2, (int)rectf.Width - 17, txtHeight);
          // A click, not a left drag, makes the clicked row's channel active and every other
          // channel inactive.
          if (!_parent.lmMoving && lgndDn) bloc.chnls[i].Active = txtRect.Contains(mp);
          Rectangle cbxRect = new Rectangle(new Point(txtRect.Location.X - 12, txtRect.Location.Y + txtHeight / 2 - 5), new Size(10, 10));
          // An active channel is always visible. Clicking a checkbox toggles visibility, but a
          // channel that is the only one stays visible.
          if (bloc.chnls[i].Active) bloc.chnls[i].Visible = true;
          else
          {
            if (cbxRect.Contains(mp)) bloc.chnls[i].Visible = !bloc.chnls[i].Visible || bloc.chnls.Count == 1;
          }
          _graph.FillRectangle(new SolidBrush(chnlColors[i + 1]), cbxRect);
          if (!bloc.chnls[i].Visible) _graph.FillRectangle(brs, new Rectangle(cbxRect.X + 3, cbxRect.Y + 3, 4, 4));
          if (bloc.chnls[i].Active)
          {
            _graph.FillRectangle(brsbk, txtRect);
            // The callback runs on every draw in which the current point lies inside the active
            // row.
            if (txtRect.Contains(mp) && _parent.ChnlActivatedHandler != null) _parent.ChnlActivatedHandler(bloc.chnls[i].ChnlName);
          }
          string ss = bloc.chnls[i].ChnlName;
          // Unnamed channels are shown as CH-1, CH-2 and so on, counted from 1.
          if (string.IsNullOrEmpty(ss)) ss = "CH-" + (i + 1);
          _graph.DrawString(ss, _parent.Font, brsfr, txtRect.Location);
        }
        _graph.ResetClip();

        // A press and current point inside the history area are saved on the block, so the
        // selection lasts through later draws while the mouse is elsewhere.
        RectangleF rectf2 = new RectangleF(rectf.X, rectf.Y + rectf.Height + 1, rectf.Width, (bloc.lgnd.rect.Height) - rectf.Height - 1);
        if (rectf2.Contains(mp0) && rectf2.Contains(mp))
        {
          bloc.hisLMove0 = mp0;
          bloc.hisLMove = mp;
        }
        // Numbers are placed 5 per row, each in a cell two average digit widths wide. For example,
        // j=7 goes to column 2 of row 1.
        SizeF ds = _graph.MeasureString("0123456789", _parent.Font);
        Size size = new Size((int)(ds.Width / 10), (int)ds.Height);
        bool lgndVecDw = false;
        _graph.SetClip(rectf2);
        for (int i = 0; i < bloc.chnls.Count; i++)
        {
          XYChartChnl chnl = bloc.chnls[i];
          int[] hisIndexs = chnl.HisIndexs;
          // Only the first channel that is both visible and active shows its history numbers.
          if (chnl.Visible && chnl.Active)
          {
            for (int j = 0; j < hisIndexs.Length; j++)
            {
              if (hisIndexs[j] == hisIndexs[hisIndexs.Length - 1]) brsfr.Color = chnlColors[i + 1];
              else brsfr.Color = chnlColors[0];//Color.SlateGray;
              Rectangle numberRect = new Rectangle((int)rectf2.X + 2 + j % 5 * size.Width * 2, (int)rectf2.Y + size.Height * (j / 5), size.Width * 2, size.Height);
              // A clicked number takes priority and becomes hisIdx. Without a click, the latest
              // history entry is highlighted and selected.
              if (!lgndVecDw && numberRect.Contains(bloc.hisLMove0) && numberRect.Contains(bloc.hisLMove))
              {
                lgndVecDw = true;
                bloc.hisIdx = j;
                _graph.FillRectangle(brsbk, numberRect);
              }
              if (!lgndVecDw && hisIndexs[j] == hisIndexs[hisIndexs.Length - 1])
              {
                bloc.hisIdx = j;
                _graph.FillRectangle(brsbk, numberRect);
              }
              _graph.DrawString(hisIndexs[j].ToString(), _parent.Font, brsfr, new PointF(rectf2.X + 2 + j % 5 * size.Width * 2, rectf2.Y + size.Height * (j / 5)));
            }
            break;
          }
        }
        _graph.ResetClip();
      }
      #endregion

      #region draw markers

      _graph.SetClip(bloc.grid.rect);
      Pen pen = new Pen(new SolidBrush(_parent.ForeColor));
      Pen tPen = new Pen(mrkLn);
      // Labels are rebuilt on each draw. Markers whose point is not drawn in this pass end up with
      // no text and no label rectangle.
      foreach (Marker marker in bloc.markers.MarkList)
      {
        marker.Text = "";
        marker.TxtRect = Rectangle.Empty;
      }
      _maxPoints.RemoveAll(p => p.BlocIdx == blocIdx);
      // Starts as passed. The result fails if the peak of any visible channel's latest trace
      // reaches the limit. Example: limit -30 with peaks -45 and -28 gives FAIL.
      bloc.IsLimitPassed = true;
      for (int i = 0; i < bloc.chnls.Count; i++)
      {
        XYChartChnl chnl = bloc.chnls[i];
        int[] hisIndexs = chnl.HisIndexs;
        if (!chnl.Visible) continue;
        for (int j = 0; j < hisIndexs.Length; j++)
        {
          int ms, me;
          ms = -1; me = -1;
          List<PointF> dataPoints = chnl.HisPoints(hisIndexs[j]);
          // Only the visible index range ms..me is converted. Traces with fewer than two visible
          // points are skipped.
          PointF[] pds = bloc.World2Page(bloc.chnlAreas[chnl.GetHashCode()], dataPoints, out ms, out me);
          if (ms < 0 || me <= ms) continue;
          bool last = hisIndexs[j] == hisIndexs[hisIndexs.Length - 1];
          // A trace counts as clicked when its history matches the one chosen in the legend; the
          // index is range-checked first.
          bool clicked = bloc.hisIdx >= 0 && bloc.hisIdx < hisIndexs.Length ? hisIndexs[j] == hisIndexs[bloc.hisIdx] : false;
          if (last)
          {
            // Limits the peak search to the visible range. The stored peak is shifted by
            // yOffsetOfMarkers for display.
            chnl.SetAreaIdx(ms, me);
            PointF maxPoint = chnl.getYMaxPointOfArea();
            bloc.IsLimitPassed = bloc.IsLimitPassed && (maxPoint.Y < bloc.limitValue);
            _maxPoints.Add(new BlocChnlPoint(blocIdx, i, new PointF(maxPoint.X, (float)(maxPoint.Y + _parent.yOffsetOfMarkers)), chnl.ChnlName));
          }
          if (last) pen.Color = chnlColors[i + 1];
          else if (clicked) pen.Color = chnlColors[chnlColors.Count - 2];
          else pen.Color = chnlColors[0];//Color.SlateGray;
          pen.DashStyle = chnlDashStyles[i + 1];
          // Older traces are drawn only while their channel is active. The latest trace is 2 px
          // wide, and an active channel's latest trace also gets a square at every point.
          if (last || chnl.Active)
          {
            pen.Width = last ? 2 : 1;
            _graph.DrawLines(pen, pds);
            if (chnl.Active && last)
            {
              for (int k = 0; k < pds.Length; k++) DrawPointGraph(_graph, PointGraph.SolidSquare, pen.Brush, pds[k]);
            }
          }
          foreach (Marker marker in bloc.markers.MarkList)
          {
            // Markers sit only on the latest trace of their own block and channel, and only when
            // their data index is within the visible range.
            if (marker.BlocIdx != blocIdx || marker.ChnlIdx != i || !last) continue;
            if (marker.DataIdx >= ms && marker.DataIdx <= me)
            {
              // A dragged marker snaps to the point nearest in x. Adding ms turns the index in pds
              // back into an index in dataPoints: ms 40 and nearest k 3 give 43.
              if (marker.IsMovedByMouse)
              {
                float d, m;
                m = float.MaxValue;
                for (int k = 0; k < pds.Length; k++)
                {
                  d = pds[k].X > marker.LocationMove.X ? pds[k].X - marker.LocationMove.X : marker.LocationMove.X - pds[k].X;
                  if (d < m)
                  {
                    m = d;
                    marker.DataIdx = k;
                  }
                }
                marker.DataIdx += ms;
                marker.Value = dataPoints[marker.DataIdx];
              }
              else if (marker.DataIdx != -1)
              {
                marker.Value = dataPoints[marker.DataIdx];
              }
              // Marker ids are counted from 0 in the data and shown from 1. The y value is shifted
              // by yOffsetOfMarkers.
              marker.Text = string.Format("M{0}({1},{2})", marker.Id + 1, StrFmt.AxesLabel(marker.Value.X), StrFmt.AxesLabel(marker.Value.Y + _parent.yOffsetOfMarkers));
              PointF pp = bloc.World2Page(bloc.chnlAreas[chnl.GetHashCode()], marker.Value);
              // Keeps the marker line at least 1 px inside the grid's left and right edges.
              if (pp.X - bloc.grid.rect.X < 1) pp.X = bloc.grid.rect.X + 1;
              else if (bloc.grid.rect.X + bloc.grid.rect.Width - pp.X < 1) pp.X = bloc.grid.rect.X + bloc.grid.rect.Width - 1;
              tPen.Width = 2;
              _graph.DrawLine(tPen, new PointF(pp.X - 8, pp.Y), new PointF(pp.X + 8, pp.Y));
              tPen.Width = 1;
              _graph.DrawLine(tPen, new PointF(pp.X, bloc.grid.rect.Y), new PointF(pp.X, bloc.grid.rect.Y + bloc.grid.rect.Height));
              string mrkId = string.Format("{0}{1}", prefixOfMrkId, marker.Id + 1);
              SizeF ss = _graph.MeasureString(mrkId, mrkIdFont);
              // The id box sits at the bottom of the grid, centered on the marker line and pushed
              // back inside the grid. BeginMarkerMove hit-tests this stored rectangle.
              marker.Rect = new RectangleF(new PointF(pp.X - ss.Width / 2, bloc.grid.rect.Y + bloc.grid.rect.Height - ss.Height - 1), ss);
              if (marker.Rect.Location.X < bloc.grid.rect.X) marker.Rect.Location = new PointF(bloc.grid.rect.X + 1, marker.Rect.Location.Y);
              else if ((marker.Rect.Location.X + marker.Rect.Width) > (bloc.grid.rect.X + bloc.grid.rect.Width)) marker.Rect.Location = new PointF(bloc.grid.rect.X + bloc.grid.rect.Width - marker.Rect.Width - 1, marker.Rect.Location.Y);
              if (marker == bloc.markers.ActiveMarker)
              {
                _graph.FillRectangle(new SolidBrush(mrkBk), marker.Rect);
              }
              else
              {
                _graph.FillRectangle(brs, marker.Rect);
              }

              _graph.DrawString(mrkId, mrkIdFont, new SolidBrush(_parent.ForeColor), marker.Rect.Location);
            }
          }
        }
      }

      // Only the y of the limit in area1 matters; the middle x is a placeholder. The line stops
      // bloc.margin short of the right edge, and its value, shifted and shown with one decimal,
      // sits just above the right end: 12.34 shows as "12.3".
      PointF limitPoint = bloc.World2Page(bloc.area1, new PointF((float)(bloc.area1.xstart + bloc.area1.xspan / 2), (float)bloc.limitValue));
      PointF limitxS = new PointF(bloc.grid.rect.X, limitPoint.Y);
      PointF limitxE = new PointF(bloc.grid.rect.X + bloc.grid.rect.Width - bloc.margin, limitPoint.Y);
      _graph.DrawLine(new Pen(Color.Green, 1), limitxS, limitxE);
      string szLimit = string.Format("{0:f1}", (bloc.limitValue + _parent.yOffsetOfMarkers));
      SizeF limitDs = _graph.MeasureString(szLimit, limitValueFont);
      _graph.DrawString(szLimit, limitValueFont, new SolidBrush(Color.Lime), new PointF(limitxE.X - limitDs.Width - 2, limitxE.Y - limitDs.Height - 2));
      // PASS or FAIL is right-aligned at the top of the grid.
      if (passFailVisible)
      {
        string pf = "FAIL"; Color cr = Color.Red; PointF pointPF = bloc.grid.rect.Location;
        if (bloc.IsLimitPassed)
        {
          pf = "PASS"; cr = Color.Lime;
        }
        pointPF.X = bloc.grid.rect.X + bloc.grid.rect.Width - _graph.MeasureString(pf, limitLabelFont).Width;
        _graph.DrawString(pf, limitLabelFont, new SolidBrush(cr), pointPF);
      }
      if (memosVisible)
      {
        drawMemos(_graph, bloc.grid.rect);
      }

      // The zoom rectangle preview appears only when autoscroll is off and the selection is both
      // big enough and inside this block's grid.
      if (!bloc.x1AutoScroll && (!bloc.x2AutoScroll && !caseOneOrTwoScroll_XOnly))
      {
        if (CanZoomin())
        {
          if (bloc.Contains("grid", _zoominStart) && bloc.Contains("grid", _zoominStop))
          {
            _graph.DrawRectangle(new Pen(new SolidBrush(chnlColors[chnlColors.Count - 1])), new Rectangle(_zoominStart.X, _zoominStart.Y, _zoominStop.X - _zoominStart.X, _zoominStop.Y - _zoominStart.Y));
          }
        }
      }

      // The span bar shows for x1BarKeep after x1BarRise, which is reset by label drags and bar
      // clicks. Its rectangle is stored for TryXSpanBar and set to Empty while hidden. The
      // first-axis bar sits at the grid's bottom edge and the second-axis bar at its top.
      if (bloc.x1BarEnable && hasDPointsChnl1 != false && DateTime.Now - bloc.x1BarRise < bloc.x1BarKeep)
      {
        string dd = " |<- <<  >>  ->|";
        SizeF ss = _graph.MeasureString(dd, _parent.Font);
        PointF pp = new PointF(bloc.grid.rect.X + (bloc.grid.rect.Width - ss.Width) / 2, bloc.grid.rect.Y + bloc.grid.rect.Height - ss.Height);
        RectangleF recf = new RectangleF(pp, ss);
        bloc.grid.x1spanBar = recf;
        _graph.FillRectangle(brs, recf);
        _graph.DrawString(dd, _parent.Font, new SolidBrush(chnlColors[chnlColors.Count - 1]), recf);
      }
      else
      {
        bloc.grid.x1spanBar = RectangleF.Empty;
      }
      if (bloc.axes2Enable && bloc.x2BarEnable && hasDPointsChnl2 != false && DateTime.Now - bloc.x2BarRise < bloc.x2BarKeep)
      {
        string dd = " |<- <<  >>  ->|";
        SizeF ss = _graph.MeasureString(dd, _parent.Font);
        PointF pp = new PointF(bloc.grid.rect.X + (bloc.grid.rect.Width - ss.Width) / 2, bloc.grid.rect.Y);
        RectangleF recf = new RectangleF(pp, ss);
        bloc.grid.x2spanBar = recf;
        _graph.FillRectangle(brs, recf);
        _graph.DrawString(dd, _parent.Font, new SolidBrush(chnlColors[chnlColors.Count - 1]), recf);
      }
      else
      {
        bloc.grid.x2spanBar = RectangleF.Empty;
      }
      _graph.ResetClip();

      _graph.SetClip(bloc.mrkLbls.rect);
      // Sorts copies of each marker's id and text, so the originals keep their order.
      List<Marker> markerList = new List<Marker>();
      foreach (Marker marker in bloc.markers.MarkList)
      {
        Marker cmd = new Marker();
        marker.CopyIdTextTo(cmd);
        markerList.Add(cmd);
      }
      markerList.Sort(bloc.markers.Comparer);
      // If the padded label widths add up to more than the grid width, labels start at the top of
      // the strip. Otherwise they are placed one row lower. Example: grid 300 with labels 128 and
      // 138 wide totals 266, which fits in one lower row.
      bool enableFor2Rows = false;
      double xsum = 0;
      foreach (Marker marker in markerList)
      {
        if (string.IsNullOrEmpty(marker.Text)) continue;
        xsum += _graph.MeasureString(marker.Text, mrkTxtFont).Width + 8;
        if (xsum > bloc.grid.rect.Width)
        {
          enableFor2Rows = true;
          break;
        }
      }
      float xpos = bloc.grid.rect.X, xpos2 = 0;
      foreach (Marker marker in markerList)
      {
        if (string.IsNullOrEmpty(marker.Text)) continue;
        SizeF markerSize = _graph.MeasureString(marker.Text, mrkTxtFont);
        SizeF rectSize = new SizeF(markerSize.Width, markerSize.Height);
        rectSize.Width += 8;
        // Wraps to a new row when the next label would pass the grid's right edge.
        if (xpos + rectSize.Width > bloc.grid.rect.X + bloc.grid.rect.Width)
        {
          xpos = bloc.grid.rect.X;
          xpos2 += rectSize.Height;
        }
        PointF textLocation = new PointF(xpos, bloc.mrkLbls.rect.Y + (enableFor2Rows ? 0 : rectSize.Height) + xpos2);

        marker.TxtRect = new RectangleF(textLocation, rectSize);
        // Copies the label rectangle back to the matching original marker, so BeginMarkerMove can
        // hit-test labels.
        Marker t = bloc.markers.MarkList.Find(obj => bloc.markers.Comparer(obj, marker) == 0);
        t.TxtRect = marker.TxtRect;

        if (bloc.markers.Comparer(marker, bloc.markers.ActiveMarker) == 0)
        {
          _graph.FillRectangle(new SolidBrush(mrkBk), textLocation.X, textLocation.Y, rectSize.Width, rectSize.Height);
        }
        _graph.DrawString(marker.Text, mrkTxtFont, new SolidBrush(_parent.ForeColor), textLocation);
        xpos += rectSize.Width;
      }
      _graph.ResetClip();

      // The callback receives every block's peaks. This block's entries are then drawn at the
      // grid's top-left, placed in steps of 22.5% of the grid width and one text line. Example:
      // LayoutOffset (2,1) with a width of 400 puts the text at X+180 and Y+10+ly.
      if (_parent.MaxesFiller != null)
      {
        float layoutXOffset = 0.225f;
        float lx = bloc.grid.rect.Width * layoutXOffset;
        float ly = _graph.MeasureString("Port1:max -75.6dBm, 1730MHz", _parent.Font).Height;
        _parent.MaxesFiller(_maxPoints);
        PointF lp = bloc.grid.rect.Location;
        Font f = new Font(_parent.Font.FontFamily, _parent.Font.Size - 3);
        foreach (BlocChnlPoint peak in _maxPoints)
        {
          if (peak.BlocIdx != blocIdx) continue;
          _graph.DrawString(peak.Text, f, new SolidBrush(chnlColors[peak.ChnlIdx + 1]), new PointF(lp.X + peak.LayoutOffset.X * lx, lp.Y + 10 + peak.LayoutOffset.Y * ly));
        }
      }

      #endregion

      #region draw move mouse /scale line and part

      // True when the current right-button point lies inside this block's new area.
      bool contj = rect.Contains(_parent.rmMove);
      // The scale bar is reset on every draw, so Scale hits it only while it is shown.
      bloc.grid.scaleBar = new RectangleF(0, 0, 1, 1);
      // During a right drag, blocks under the cursor or flagged for a swap get a dashed outline.
      // The scale bar appears only when the press point and the current point are both in this
      // block.
      if (_parent.rmMoving && (contj == true || bloc.willBeSwapped == true))
      {
        Pen pen1 = new Pen(new SolidBrush(chnlColors[chnlColors.Count - 1]));
        pen1.DashStyle = DashStyle.Dash;
        if (contj && rect.Contains(_parent.rmMove0))
        {
          string dd = "[--]  [-]  [+]  [++]";
          SizeF ss = _graph.MeasureString(dd, _parent.Font);
          PointF pp = new PointF(bloc.grid.rect.X + (bloc.grid.rect.Width - ss.Width) / 2, bloc.grid.rect.Y + (bloc.grid.rect.Height - ss.Height) / 2);
          RectangleF recf = new RectangleF(pp, ss);
          bloc.grid.scaleBar = recf;
          _graph.FillRectangle(brs, recf);
          _graph.DrawString(dd, _parent.Font, new SolidBrush(chnlColors[chnlColors.Count - 1]), recf);
        }
        // Shrinking by 1 keeps the outline inside the block's area.
        rect.Width -= 1; rect.Height -= 1;
        _graph.DrawRectangle(pen1, rect);
      }
      #endregion
      // The block's DPoints are cleared once drawn, so on the next draw MaxDPoints only sees
      // points added after this one.
      bloc.ClearDPoints();

    }


    /// <summary>
    /// draw empty bloc.
    /// </summary>
    private void DrawEmptys(Graphics _graph)
    {
      // Clears every empty cell's outline with the background color. The cell under a right drag
      // gets a dashed blue outline and becomes the new _empty, which is reset first so a stale
      // cell is never kept.
      int x, y;
      Rectangle rect = Rectangle.Empty;

      _empty = new EmptyBlock(Point.Empty, Rectangle.Empty);
      List<Point> emptyCells = new List<Point>();
      SearchEmptyCells(emptyCells, _blocs);
      Pen pen = new Pen(_parent.BackColor);
      foreach (Point cell in emptyCells)
      {
        x = _xstart; if (cell.X > 1) x += _wk * (cell.X - 1);
        y = _ystart; if (cell.Y > 1) y += _hk * (cell.Y - 1);
        rect.X = x; rect.Y = y;
        // Subtracting 1 makes DrawRectangle's outline fit inside the cell.
        rect.Width = _wk - 1; rect.Height = _hk - 1;
        pen.Color = _parent.BackColor;
        pen.DashStyle = DashStyle.Solid;
        _graph.DrawRectangle(pen, rect);
        if (_parent.rmMoving && rect.Contains(_parent.rmMove))
        {
          _empty = new EmptyBlock(cell, rect);
          pen.Color = Color.Blue;
          pen.DashStyle = DashStyle.Dash;
          _graph.DrawRectangle(pen, rect);
        }
      }
    }

    /// <summary>
    /// Erases outlines at each visible block's saved position (col0/row0/span0), where Draw's
    /// dashed drag outline may have been drawn.
    /// </summary>
    private void ClearBorders()
    {
      int x, y;
      Rectangle rect = Rectangle.Empty;
      Pen pen = new Pen(_parent.BackColor);

      foreach (XYChartBlock bloc in _blocs)
      {
        if (!bloc.visible) continue;
        x = _xstart; if (bloc.col0 > 1) x += _wk * (bloc.col0 - 1);
        y = _ystart; if (bloc.row0 > 1) y += _hk * (bloc.row0 - 1);
        rect.X = x; rect.Y = y;
        rect.Width = bloc.colSpan0 * _wk - 1; rect.Height = bloc.rowSpan0 * _hk - 1;
        _graph.DrawRectangle(pen, rect);
      }
    }

    /// <summary>
    /// Fills a small square from 2 px left and above the point to 3 px right and below it. Any
    /// shape other than SolidSquare draws nothing.
    /// </summary>
    private void DrawPointGraph(Graphics g, PointGraph pg, Brush b, PointF p)
    {
      PointGraph f = pg;
      if (f != PointGraph.SolidSquare) return;
      PointF[] points = new PointF[5]; byte[] types = new byte[] { 1, 1, 1, 1, 1 };
      points[0] = new PointF(p.X - 2, p.Y - 2);
      points[1] = new PointF(p.X + 3, p.Y - 2);
      points[2] = new PointF(p.X + 3, p.Y + 3);
      points[3] = new PointF(p.X - 2, p.Y + 3);
      points[4] = new PointF(p.X - 2, p.Y - 2);
      g.FillPath(b, new GraphicsPath(points, types));
    }

    /// <summary>
    /// Copies the res region of the bitmap into des, in pixels.
    /// </summary>
    internal void CopyImage(Graphics g, Rectangle des, Rectangle res)
    {
      g.DrawImage(_bitmap, des, res, GraphicsUnit.Pixel);
    }

    /// <summary>
    /// Renders each visible block into an outside image, on a grid sized from the image and the
    /// given counts, with 10 px padding and no autoscroll. DrawWith runs the block's Layout, which
    /// changes its areas, rectangle and axis labels. So the area state and label lists are saved
    /// first, the areas are restored to their base range for the export, and everything is put back
    /// afterwards.
    /// </summary>
    internal void DrawToImage(Image img, Color backColor, Color ch1Color, Color ch2Color, DashStyle ch2ds, bool titleVisible, bool lgndVisible, int colCount, int rowCount)
    {
      Graphics g = Graphics.FromImage(img);
      // The image has its own grid, computed the same way as in ResetBlockBase. These counts hide
      // the fields and must be at least 1.
      int iwk = img.Width / colCount;
      int ihk = img.Height / rowCount;
      int xstart = (img.Width - iwk * colCount) / 2;
      int ystart = (img.Height - ihk * rowCount) / 2;
      XYChartBlock bloc;
      for (int i = 0; i < _blocs.Count; i++)
      {
        bloc = _blocs[i];
        if (!bloc.visible) continue;
        int axw_s, axh_s, axw_e, axh_e;
        double bx1_s, by1_s, y1_s, x1_s; double bx1_e, by1_e, y1_e, x1_e;
        List<AxesLabel> x1items_s = new List<AxesLabel>();
        List<AxesLabel> y1items_s = new List<AxesLabel>();
        List<AxesLabel> x2items_s = new List<AxesLabel>();
        List<AxesLabel> y2items_s = new List<AxesLabel>();
        RectangleF cloneBlcRect = bloc.rect;
        bloc.PopArea(bloc.area1, out bx1_s, out by1_s, out y1_s, out x1_s, out axw_s, out axh_s);
        bloc.PopArea(bloc.area2, out bx1_e, out by1_e, out y1_e, out x1_e, out axw_e, out axh_e);
        AxesLabel axisLabel;
        // Label copies are cloned so that Layout's changes during the export cannot reach the
        // saved lists.
        foreach (AxesLabel al in bloc.area1.xitems) { axisLabel = al; x1items_s.Add(axisLabel.Clone()); }
        foreach (AxesLabel al in bloc.area1.yitems) { axisLabel = al; y1items_s.Add(axisLabel.Clone()); }
        foreach (AxesLabel al in bloc.area2.xitems) { axisLabel = al; x2items_s.Add(axisLabel.Clone()); }
        foreach (AxesLabel al in bloc.area2.yitems) { axisLabel = al; y2items_s.Add(axisLabel.Clone()); }
        bloc.area1.Restore(); bloc.area2.Restore();
        // bool formats as "True" or "False" in this string.
        bloc.SetVisible(string.Format("title:{0}, lgnd:{1}", titleVisible, lgndVisible));
        DrawWith(g, bloc, i,
            false, true, lgndVisible, iwk, ihk, xstart, ystart, 10,
            backColor, ch1Color, ch2Color, ch2ds);
        // Areas are pushed back in the reverse order they were popped.
        bloc.PushArea(bloc.area2, bx1_e, by1_e, y1_e, x1_e, axw_e, axh_e);
        bloc.PushArea(bloc.area1, bx1_s, by1_s, y1_s, x1_s, axw_s, axh_s);
        bloc.rect = cloneBlcRect;
        bloc.area1.xitems.Clear(); bloc.area1.yitems.Clear();
        bloc.area2.xitems.Clear(); bloc.area2.yitems.Clear();
        foreach (AxesLabel al in x1items_s) { axisLabel = al; bloc.area1.xitems.Add(axisLabel.Clone()); }
        foreach (AxesLabel al in y1items_s) { axisLabel = al; bloc.area1.yitems.Add(axisLabel.Clone()); }
        foreach (AxesLabel al in x2items_s) { axisLabel = al; bloc.area2.xitems.Add(axisLabel.Clone()); }
        foreach (AxesLabel al in y2items_s) { axisLabel = al; bloc.area2.yitems.Add(axisLabel.Clone()); }
        // After the export, title and legend are both turned on, whatever they were before.
        bloc.SetVisible("title:true, lgnd:true");
      }
      // Repaints the on-screen bitmap with a full layout. This also gives back the label
      // rectangles that DrawWith set to Empty.
      ClearBorders();
      for (int i = 0; i < _blocs.Count; i++)
      {
        if (_blocs[i].visible) Draw(_blocs[i], i, true, true);
      }
      DrawEmptys(_graph);
      _parent.Invalidate();
    }
    /// <summary>
    /// An export version of Draw. It erases nothing, applies no scroll or zoom offsets, shows no
    /// span bar, scale bar or zoom preview, and keeps DPoints. It lets ch1Color, ch2Color and ch2ds
    /// override the first two channels. The legend still reads the last mouse points and can change
    /// a channel's Active and Visible flags and the block's hisIdx, just as Draw does.
    /// </summary>
    private void DrawWith(Graphics g, XYChartBlock bloc, int blocIdx, bool xascrol, bool resize, bool lgndVisible,
        int wk, int hk, int xstart, int ystart, int padding, Color backColor, Color ch1Color,
        Color ch2Color, DashStyle ch2ds)
    {
      int x, y;
      Rectangle rect = Rectangle.Empty;
      SolidBrush brs = new SolidBrush(backColor);

      x = xstart; if (bloc.col > 1) x += wk * (bloc.col - 1);
      y = ystart; if (bloc.row > 1) y += hk * (bloc.row - 1);
      rect.X = x; rect.Y = y;
      rect.Width = bloc.colSpan * wk; rect.Height = bloc.rowSpan * hk;
      g.FillRectangle(brs, rect);
      // Insets the block by the padding on every side. A 400x300 cell with padding 10 becomes
      // 380x280 at +10,+10.
      rect.X += padding; rect.Y += padding;
      rect.Width -= padding * 2; rect.Height -= padding * 2;
      bloc.rect = rect;

      int x1_xstart_xoffset, y1_ystart_yoffset;
      int x2_xstart_xoffset, y2_ystart_yoffset;
      x1_xstart_xoffset = 0;
      y1_ystart_yoffset = 0;
      x2_xstart_xoffset = 0;
      y2_ystart_yoffset = 0;

      Point mp = _parent.lmMove;
      Point mp0 = _parent.lmMove0;
      bloc.area1.xstart2 = double.NaN;
      bloc.area2.xstart2 = double.NaN;
      XYChartChnl maxDPointsChnl1 = bloc.MaxDPoints(AxesAreaType.Area1);
      XYChartChnl maxDPointsChnl2 = bloc.MaxDPoints(AxesAreaType.Area2);
      bool hasDPointsChnl1 = maxDPointsChnl1 != null;
      bool hasDPointsChnl2 = maxDPointsChnl2 != null;
      bool caseOneScroll_XOnly = xascrol && hasDPointsChnl1;
      bool caseTwoScroll_XOnly = xascrol && hasDPointsChnl2;
      bool caseOneOrTwoScroll_XOnly = caseOneScroll_XOnly || caseTwoScroll_XOnly;

      // All offsets are zero, so the export uses the block's areas as they stand after DrawToImage
      // restored them.
      bloc.Layout(g, resize, x1_xstart_xoffset, y1_ystart_yoffset, x2_xstart_xoffset, y2_ystart_yoffset);
      bloc.Draw(g);

      #region draw legents rect
      if (lgndVisible && bloc.chnls.Count > 0)
      {
        SolidBrush brsfr = new SolidBrush(_parent.ForeColor);
        SolidBrush brsbk = new SolidBrush(chnlColors[chnlColors.Count - 2]);
        int txtHeight = (int)g.MeasureString("CH-1", _parent.Font).Height;

        RectangleF rectf = new RectangleF(bloc.lgnd.rect.X, bloc.lgnd.rect.Y, bloc.lgnd.rect.Width, (bloc.lgnd.rect.Height) * 2 / 3);

        bool lgndDn = rectf.Contains(mp0) && rectf.Contains(mp);
        if (lgndDn && Math.Abs(mp.Y - mp0.Y) > 5) bloc.lgndYmv += ymvment;
        g.SetClip(rectf);
        for (int i = 0; i < bloc.chnls.Count; i++)
        {
          if (bloc.chnls[i].Points.Count <= 0) continue;
          int y2 = (int)(bloc.lgndYmv + bloc.lgnd.rect.Top + 6 + (6 + txtHeight) * i);
          Rectangle txtRect = new Rectangle((int)rectf.X + 16, y2, (int)rectf.Width - 17, txtHeight);
          if (!_parent.lmMoving && lgndDn) bloc.chnls[i].Active = txtRect.Contains(mp);
          Rectangle cbxRect = new Rectangle(new Point(txtRect.Location.X - 12, txtRect.Location.Y + txtHeight / 2 - 5), new Size(10, 10));
          if (bloc.chnls[i].Active) bloc.chnls[i].Visible = true;
          else
          {
            if (cbxRect.Contains(mp)) bloc.chnls[i].Visible = !bloc.chnls[i].Visible || bloc.chnls.Count == 1;
          }
          // The first two channels use the colors passed in; the rest fall back to
          // chnlColors[i+1].
          Color color = Color.White;
          if (i == 0) color = ch1Color;
          else if (i == 1) color = ch2Color;
          else color = chnlColors[i + 1];
          g.FillRectangle(new SolidBrush(color), cbxRect);
          if (!bloc.chnls[i].Visible) g.FillRectangle(brs, new Rectangle(cbxRect.X + 3, cbxRect.Y + 3, 4, 4));
          if (bloc.chnls[i].Active) g.FillRectangle(brsbk, txtRect);
          string ss = bloc.chnls[i].ChnlName;
          if (string.IsNullOrEmpty(ss)) ss = "CH-" + (i + 1);
          g.DrawString(ss, _parent.Font, brsfr, txtRect.Location);
        }
        g.ResetClip();

        RectangleF rectf2 = new RectangleF(rectf.X, rectf.Y + rectf.Height + 1, rectf.Width, (bloc.lgnd.rect.Height) - rectf.Height - 1);
        if (rectf2.Contains(mp0) && rectf2.Contains(mp))
        {
          bloc.hisLMove0 = mp0;
          bloc.hisLMove = mp;
        }
        SizeF ds = g.MeasureString("0123456789", _parent.Font);
        Size size = new Size((int)(ds.Width / 10), (int)ds.Height);
        bool lgndVecDw = false;
        g.SetClip(rectf2);
        for (int i = 0; i < bloc.chnls.Count; i++)
        {
          XYChartChnl chnl = bloc.chnls[i];
          int[] hisIndexs = chnl.HisIndexs;
          if (chnl.Visible && chnl.Active)
          {
            for (int j = 0; j < hisIndexs.Length; j++)
            {
              if (hisIndexs[j] == hisIndexs[hisIndexs.Length - 1]) brsfr.Color = chnlColors[i + 1];
              else brsfr.Color = chnlColors[0];
              Rectangle numberRect = new Rectangle((int)rectf2.X + 2 + j % 5 * size.Width * 2, (int)rectf2.Y + size.Height * (j / 5), size.Width * 2, size.Height);
              if (!lgndVecDw && numberRect.Contains(bloc.hisLMove0) && numberRect.Contains(bloc.hisLMove))
              {
                lgndVecDw = true;
                bloc.hisIdx = j;
                g.FillRectangle(brsbk, numberRect);
              }
              if (!lgndVecDw && hisIndexs[j] == hisIndexs[hisIndexs.Length - 1])
              {
                bloc.hisIdx = j;
                g.FillRectangle(brsbk, numberRect);
              }
              g.DrawString(hisIndexs[j].ToString(), _parent.Font, brsfr, new PointF(rectf2.X + 2 + j % 5 * size.Width * 2, rectf2.Y + size.Height * (j / 5)));
            }
            break;
          }
        }
        g.ResetClip();
      }
      #endregion

      #region draw markers

      g.SetClip(bloc.grid.rect);
      Pen pen = new Pen(new SolidBrush(_parent.ForeColor));
      Pen tPen = new Pen(mrkLn);
      foreach (Marker marker in bloc.markers.MarkList)
      {
        marker.Text = "";
        marker.TxtRect = Rectangle.Empty;
      }
      _maxPoints.RemoveAll(p => p.BlocIdx == blocIdx);
      bloc.IsLimitPassed = true;
      for (int i = 0; i < bloc.chnls.Count; i++)
      {
        XYChartChnl chnl = bloc.chnls[i];
        int[] hisIndexs = chnl.HisIndexs;
        if (!chnl.Visible) continue;
        for (int j = 0; j < hisIndexs.Length; j++)
        {
          int ms, me;
          ms = -1; me = -1;
          List<PointF> dataPoints = chnl.HisPoints(hisIndexs[j]);
          PointF[] pds = bloc.World2Page(bloc.chnlAreas[chnl.GetHashCode()], dataPoints, out ms, out me);
          if (ms < 0 || me <= ms) continue;
          bool last = hisIndexs[j] == hisIndexs[hisIndexs.Length - 1];
          bool clicked = bloc.hisIdx >= 0 && bloc.hisIdx < hisIndexs.Length ? hisIndexs[j] == hisIndexs[bloc.hisIdx] : false;
          if (last)
          {
            chnl.SetAreaIdx(ms, me);
            PointF maxPoint = chnl.getYMaxPointOfArea();
            bloc.IsLimitPassed = bloc.IsLimitPassed && (maxPoint.Y < bloc.limitValue);
            _maxPoints.Add(new BlocChnlPoint(blocIdx, i, new PointF(maxPoint.X, (float)(maxPoint.Y + _parent.yOffsetOfMarkers)), chnl.ChnlName));
          }
          // Every trace is solid except the latest trace of channel 1, which uses ch2ds.
          // chnlDashStyles is not used here.
          pen.DashStyle = DashStyle.Solid;
          if (last)
          {
            if (i == 0) pen.Color = ch1Color;
            else if (i == 1)
            {
              pen.Color = ch2Color;
              pen.DashStyle = ch2ds;
            }
            else pen.Color = chnlColors[i + 1];
          }
          else if (clicked) pen.Color = chnlColors[chnlColors.Count - 2];
          else pen.Color = chnlColors[0];
          if (last || chnl.Active)
          {
            pen.Width = last ? 2 : 1;
            g.DrawLines(pen, pds);
            if (chnl.Active && last)
            {
              for (int k = 0; k < pds.Length; k++) DrawPointGraph(g, PointGraph.SolidSquare, pen.Brush, pds[k]);
            }
          }
          foreach (Marker marker in bloc.markers.MarkList)
          {
            if (marker.BlocIdx != blocIdx || marker.ChnlIdx != i || !last) continue;
            if (marker.DataIdx >= ms && marker.DataIdx <= me)
            {
              if (marker.IsMovedByMouse)
              {
                float d, m;
                m = float.MaxValue;
                for (int k = 0; k < pds.Length; k++)
                {
                  d = pds[k].X > marker.LocationMove.X ? pds[k].X - marker.LocationMove.X : marker.LocationMove.X - pds[k].X;
                  if (d < m)
                  {
                    m = d;
                    marker.DataIdx = k;
                  }
                }
                marker.DataIdx += ms;
                marker.Value = dataPoints[marker.DataIdx];
              }
              else if (marker.DataIdx != -1)
              {
                marker.Value = dataPoints[marker.DataIdx];
              }
              marker.Text = string.Format("M{0}({1},{2})", marker.Id + 1, StrFmt.AxesLabel(marker.Value.X), StrFmt.AxesLabel(marker.Value.Y + _parent.yOffsetOfMarkers));
              PointF pp = bloc.World2Page(bloc.chnlAreas[chnl.GetHashCode()], marker.Value);
              if (pp.X - bloc.grid.rect.X < 1) pp.X = bloc.grid.rect.X + 1;
              else if (bloc.grid.rect.X + bloc.grid.rect.Width - pp.X < 1) pp.X = bloc.grid.rect.X + bloc.grid.rect.Width - 1;
              tPen.Width = 2;
              g.DrawLine(tPen, new PointF(pp.X - 8, pp.Y), new PointF(pp.X + 8, pp.Y));
              tPen.Width = 1;
              g.DrawLine(tPen, new PointF(pp.X, bloc.grid.rect.Y), new PointF(pp.X, bloc.grid.rect.Y + bloc.grid.rect.Height));
              string mrkId = string.Format("{0}{1}", prefixOfMrkId, marker.Id + 1);
              SizeF ss = g.MeasureString(mrkId, mrkIdFont);
              marker.Rect = new RectangleF(new PointF(pp.X - ss.Width / 2, bloc.grid.rect.Y + bloc.grid.rect.Height - ss.Height - 1), ss);
              if (marker.Rect.Location.X < bloc.grid.rect.X) marker.Rect.Location = new PointF(bloc.grid.rect.X + 1, marker.Rect.Location.Y);
              else if ((marker.Rect.Location.X + marker.Rect.Width) > (bloc.grid.rect.X + bloc.grid.rect.Width)) marker.Rect.Location = new PointF(bloc.grid.rect.X + bloc.grid.rect.Width - marker.Rect.Width - 1, marker.Rect.Location.Y);
              // The active marker is highlighted in the export only when mrkBkCpy2ClpBd is set.
              if (mrkBkCpy2ClpBd && (marker == bloc.markers.ActiveMarker))
                g.FillRectangle(new SolidBrush(mrkBk), marker.Rect);
              else
                g.FillRectangle(brs, marker.Rect);
              g.DrawString(mrkId, mrkIdFont, new SolidBrush(_parent.ForeColor), marker.Rect.Location);
            }
          }
        }
      }

      // Unlike Draw, this does not copy TxtRect back, so the original markers keep an Empty
      // TxtRect until the repaint in DrawToImage.
      g.SetClip(bloc.mrkLbls.rect);
      List<Marker> markerList = new List<Marker>();
      foreach (Marker marker in bloc.markers.MarkList)
      {
        Marker cmd = new Marker();
        marker.CopyIdTextTo(cmd);
        markerList.Add(cmd);
      }
      markerList.Sort(bloc.markers.Comparer);
      bool enableFor2Rows = false;
      double xsum = 0;
      foreach (Marker marker in markerList)
      {
        if (string.IsNullOrEmpty(marker.Text)) continue;
        xsum += g.MeasureString(marker.Text, mrkTxtFont).Width + 8;
        if (xsum > bloc.grid.rect.Width)
        {
          enableFor2Rows = true;
          break;
        }
      }
      float xpos = bloc.grid.rect.X, xpos2 = 0;
      foreach (Marker marker in markerList)
      {
        if (string.IsNullOrEmpty(marker.Text)) continue;
        SizeF markerSize = g.MeasureString(marker.Text, mrkTxtFont);
        SizeF rectSize = new SizeF(markerSize.Width, markerSize.Height);
        rectSize.Width += 8;
        if (xpos + rectSize.Width > bloc.grid.rect.X + bloc.grid.rect.Width)
        {
          xpos = bloc.grid.rect.X;
          xpos2 += rectSize.Height;
        }
        PointF textLocation = new PointF(xpos, bloc.mrkLbls.rect.Y + (enableFor2Rows ? 0 : rectSize.Height) + xpos2);
        // Label highlighting follows the same mrkBkCpy2ClpBd rule as the id boxes.
        if (mrkBkCpy2ClpBd && (bloc.markers.Comparer(marker, bloc.markers.ActiveMarker) == 0))
        {
          g.FillRectangle(new SolidBrush(mrkBk), textLocation.X, textLocation.Y, rectSize.Width, rectSize.Height);
        }
        g.DrawString(marker.Text, mrkTxtFont, new SolidBrush(_parent.ForeColor), textLocation);
        xpos += rectSize.Width;
      }
      g.ResetClip();

      // Peaks are drawn before the limit line here, while Draw draws them after it. The callback
      // again receives every block's peaks.
      if (_parent.MaxesFiller != null)
      {
        float layoutXOffset = 0.225f;
        float lx = bloc.grid.rect.Width * layoutXOffset;
        float ly = g.MeasureString("Port1:max -75.6dBm, 1730MHz", _parent.Font).Height;
        _parent.MaxesFiller(_maxPoints);
        PointF lp = bloc.grid.rect.Location;
        Font f = new Font(_parent.Font.FontFamily, _parent.Font.Size - 3);
        foreach (BlocChnlPoint peak in _maxPoints)
        {
          if (peak.BlocIdx != blocIdx) continue;
          g.DrawString(peak.Text, f, new SolidBrush(chnlColors[peak.ChnlIdx + 1]), new PointF(lp.X + peak.LayoutOffset.X * lx, lp.Y + 10 + peak.LayoutOffset.Y * ly));
        }
      }

      PointF limitPoint = bloc.World2Page(bloc.area1, new PointF((float)(bloc.area1.xstart + bloc.area1.xspan / 2), (float)bloc.limitValue));
      PointF limitxS = new PointF(bloc.grid.rect.X, limitPoint.Y);
      PointF limitxE = new PointF(bloc.grid.rect.X + bloc.grid.rect.Width - bloc.margin, limitPoint.Y);
      g.DrawLine(new Pen(Color.Green, 1), limitxS, limitxE);
      string szLimit = string.Format("{0:f1}", (bloc.limitValue + _parent.yOffsetOfMarkers));
      SizeF limitDs = g.MeasureString(szLimit, limitValueFont);
      g.DrawString(szLimit, limitValueFont, new SolidBrush(Color.Lime), new PointF(limitxE.X - limitDs.Width - 2, limitxE.Y - limitDs.Height - 2));
      if (passFailVisible)
      {
        string pf = "FAIL"; Color cr = Color.Red; PointF pointPF = bloc.grid.rect.Location;
        if (bloc.IsLimitPassed)
        {
          pf = "PASS"; cr = Color.Lime;
        }
        pointPF.X = bloc.grid.rect.X + bloc.grid.rect.Width - g.MeasureString(pf, limitLabelFont).Width;
        g.DrawString(pf, limitLabelFont, new SolidBrush(cr), pointPF);
      }

      if (memosVisible)
      {
        drawMemos(g, bloc.grid.rect);
      }
      #endregion

      g.ResetClip();
    }
    #endregion

    #region struct :

    /// <summary>
    /// An empty cell's position, as a column and row counted from 1, and its rectangle in pixels.
    /// An all-zero value means no cell.
    /// </summary>
    private struct EmptyBlock
    {
      internal Point colRow;
      internal Rectangle locSize;
      internal EmptyBlock(Point colRow, Rectangle locSize)
      {
        this.colRow = colRow;
        this.locSize = locSize;
      }
    }

    #endregion

    /// <summary>
    /// Text placed before the 1-based marker id in each marker's box; the constructor sets it to
    /// "m".
    /// </summary>
    internal string prefixOfMrkId;
    /// <summary>
    /// Read only by DrawWith, where it decides whether the active marker is highlighted.
    /// </summary>
    internal bool mrkBkCpy2ClpBd;

    internal Font limitLabelFont, limitValueFont;

    /// <summary>
    /// Read by both Draw and DrawWith to decide whether to draw the PASS/FAIL label.
    /// </summary>
    private bool passFailVisible;
  }
}
