/*
 * The four screen corners a widget such as the clock can take.
 */
namespace WpfApp1.models.Enums
{
    public enum WidgetPosition { TopLeft, TopRight, BottomLeft, BottomRight }
}
