// Stands in for Dispose() on ZedGraph curves and graph objects: TimeLine and GraphSelection call
// it, but ZedGraph 5.2.1 (the package used) has none. They hold no unmanaged resources; a disposed
// object is hidden, so a pane that still holds it draws nothing of it.
namespace ZedGraph
{
    internal static class ZedGraphDispose
    {
        public static void Dispose(this CurveItem curve)
        {
            curve.IsVisible = false;
        }

        public static void Dispose(this GraphObj obj)
        {
            obj.IsVisible = false;
        }
    }
}
