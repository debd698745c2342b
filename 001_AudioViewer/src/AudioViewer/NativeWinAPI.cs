// Import the User32 functions.
using System;
using System.Runtime.InteropServices;

namespace AudioViewer {
   /// <summary>
   /// Helper class containing User32 API functions
   /// </summary>
   internal static class NativeWinAPI {
       /// <summary>
       /// Plain user32 imports without SetLastError, so errors are not captured.
       /// </summary>
       [DllImport("user32", EntryPoint = "GetWindowLong")]
       internal static extern int GetWindowLong(IntPtr hWnd, int nIndex);

       [DllImport("user32", EntryPoint = "SetWindowLong")]
      internal static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

      internal static readonly int GWL_EXSTYLE = (-20);
       /// <summary>
       /// GWL_EXSTYLE selects the extended window style, and WS_EX_COMPOSITED turns on
       /// double-buffered painting of child windows.
       /// </summary>
       internal static readonly int WS_EX_COMPOSITED = 0x02000000;
   }
}
