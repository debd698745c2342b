/*
 * Draws one red vertical line from -1 to 1 on a ZedGraph pane to mark a time, and keeps that time
 * in Position so ReDraw can recreate it. Each draw removes the previous line first. Both removal
 * and drawing invalidate only a WIDTH-pixel strip at the line's screen position rather than the
 * whole control.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Drawing2D;

using ZedGraph;

using DataStore;

namespace AudioViewer {
   /// <summary>
   /// Manage a time line
   /// </summary>
   internal class TimeLine : IDisposable {

      ZedGraphControl zedgraph;
      GraphPane myPane;

      // Graphical objects that should be removed when deleting
      LineItem timeLine;

      const int WIDTH = 4;

      public double Position {
         get; set;
      }

      public TimeLine(ZedGraphControl zg) {
         zedgraph = zg;
         myPane = zedgraph.GraphPane;
      }

      public void DrawTimeLine(double time, bool update = true) {
         Position = time;
         // Converted to a pixel X with the current scale, which sets the left edge of the strip to
         // repaint.
         double scaledPos = myPane.XAxis.Scale.Transform(time);
         RemoveTimeLine();
         timeLine = new LineItem(String.Empty, new[] { time, time }, new[] { -1.0, 1.0 }, Color.Red, SymbolType.None);
         timeLine.Line.Style = DashStyle.Solid;
         timeLine.Line.Width = 0.5f;
         timeLine.Line.IsVisible = true;
         // ZedGraph draws CurveList from last to first, so index 0 puts the line over the data
         // curves.
         myPane.CurveList.Insert(0, timeLine);

         RectangleF chartRect = myPane.Chart.Rect;
         Rectangle invalidationRect = new Rectangle { X = (int)scaledPos, Width = WIDTH, Y = (int)chartRect.Y, Height = (int)chartRect.Height };

         zedgraph.Invalidate(invalidationRect);
         // With update=false the strip is only marked invalid and is painted on a later paint
         // pass.
         if(update) {
            zedgraph.Update();
         }
      }

      public void ReDraw(bool update = true) {
         DrawTimeLine(Position, update);
      }

      /// <summary>
      /// Remove the time line
      /// </summary>
      public void RemoveTimeLine() {
         if(timeLine != null) {
            // Taken from the line's own X, so the old strip is repainted even when Position has
            // since changed.
            double scaledPos = myPane.XAxis.Scale.Transform(timeLine[0].X);
            myPane.CurveList.Remove(timeLine);
            timeLine.Dispose();
            RectangleF chartRect = myPane.Chart.Rect;
            Rectangle invalidationRect = new Rectangle {
               X = (int)scaledPos,
               Width = WIDTH,
               Y = (int)chartRect.Y,
               Height = (int)chartRect.Height
            };
            zedgraph.Invalidate(invalidationRect);
         }
      }

      /// <summary>
      /// Only releases the line object; RemoveTimeLine is what detaches it from the pane.
      /// </summary>
      public void Dispose() {
         if(timeLine != null) {
            timeLine.Dispose();
         }
      }
   }
}
