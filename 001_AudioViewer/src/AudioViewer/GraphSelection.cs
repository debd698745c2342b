/*
 * Keeps at most one shaded box on a ZedGraph pane as an X-axis range selection. SetSelection
 * replaces any existing box and refreshes the control, while the edit methods move or resize the
 * box in place without refreshing. Each change raises OnSelectionChange, and replacing an existing
 * box raises it twice. GetSelection reports the box span, or the visible X range when no box
 * exists. MoveStartPos, ChangeStartPos and SetEndPos read the box directly, so a selection must
 * exist before they are called.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using ZedGraph;
using DataStore;

namespace AudioViewer {
   
   internal class GraphSelection {

      public delegate void SelectionChangeDelegate();
      public event SelectionChangeDelegate OnSelectionChange;

      ZedGraphControl zedgraph;
      GraphPane myPane;
      BoxObj boxSelection;
      
      public GraphSelection(ZedGraphControl zg) {
         zedgraph = zg;
         myPane = zedgraph.GraphPane;
      }

      public void SetSelection(double min, double max) {
         RemoveSelection();
         // Top at Y=1 with height 2 covers -1..1 vertically; min=2, max=5 gives X=2, width 3.
         boxSelection = new BoxObj(min, 1.0, max - min, 2.0, Color.FromArgb(150, Color.Black), Color.FromArgb(50, Color.OrangeRed)) {
            Border = { Style = DashStyle.Dot },
            IsClippedToChartRect = true
         };
         myPane.GraphObjList.Add(boxSelection);
         if(OnSelectionChange != null) {
            OnSelectionChange();
         }
         zedgraph.Refresh();
      }

      public void SelectAll(double endTime) {
         SetSelection(0, endTime);
      }

      public void SelectView() {
         SetSelection(myPane.XAxis.Scale.Min, myPane.XAxis.Scale.Max);
      }

      public void RemoveSelection() {
         if(boxSelection != null) {
            myPane.GraphObjList.Remove(boxSelection);
            boxSelection.Dispose();
            boxSelection = null;
            if(OnSelectionChange != null) {
               OnSelectionChange();
            }
         }
      }

      public bool IsSelection() {
         return boxSelection != null;
      }

      /// <summary>
      /// Only X changes, so the whole box shifts and its end moves with it.
      /// </summary>
      public void MoveStartPos(double x) {
         boxSelection.Location.X = x;
         if(OnSelectionChange != null) {
            OnSelectionChange();
         }
      }

      public void ChangeStartPos(double x) {
         // A start past the current end is ignored; otherwise the end stays fixed. With X=2 and
         // width 3 (end 5), x=1 gives X=1, width 4, and x=3 gives X=3, width 2.
         if(x > boxSelection.Location.X + boxSelection.Location.Width) {
            return;
         }
         if(x < boxSelection.Location.X) {
            double begAdd = boxSelection.Location.X - x;
            boxSelection.Location.X = x;
            boxSelection.Location.Width += begAdd;
         } else {
            double begMove = x - boxSelection.Location.X;
            boxSelection.Location.X = x;
            boxSelection.Location.Width -= begMove;
         }
         if(OnSelectionChange != null) {
            OnSelectionChange();
         }
      }

      public void SetEndPos(double x) {
         double newWidth = x - boxSelection.Location.X;
         // Accepted only when the end stays right of the start and strictly left of the visible
         // axis maximum; otherwise nothing changes and no event fires.
         if(newWidth > 0 && (newWidth + boxSelection.Location.X) < myPane.XAxis.Scale.Max) {
            boxSelection.Location.Width = newWidth;
            if(OnSelectionChange != null) {
               OnSelectionChange();
            }
         }
      }

      public MinMxPoint GetSelection() {
         if(boxSelection != null) {
            return new MinMxPoint {
               Min = boxSelection.Location.X,
               Max = boxSelection.Location.Width + boxSelection.Location.X
            };
         } else {
            // With no box, the visible X range serves as the selection.
            return new MinMxPoint {
               Min = myPane.XAxis.Scale.Min,
               Max = myPane.XAxis.Scale.Max
            };
         }
      }
   }
}
