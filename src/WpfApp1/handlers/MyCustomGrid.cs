using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApp1.handlers
{
    /// <summary>
    /// A window's head panel: a left-button press on the panel itself (not on a child) drags the window.
    /// </summary>
    public class MyCustomGrid : Grid
    {
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.OriginalSource == this)
                Window.GetWindow(this)?.DragMove();
        }
    }
}
