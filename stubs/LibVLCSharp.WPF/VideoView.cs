// Stand-in for LibVLCSharp.WPF's VideoView, a renderer that this machine's package registry does not
// serve. It lets the WPF project build off Windows: it holds the media player it is given and draws
// no video. On Windows the build takes the real LibVLCSharp.WPF package instead.
using System.Windows.Controls;

namespace LibVLCSharp.WPF
{
    public class VideoView : ContentControl
    {
        public LibVLCSharp.Shared.MediaPlayer MediaPlayer { get; set; }
    }
}
