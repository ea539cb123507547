// Stand-in for LibVLCSharp.WPF's VideoView, which NuGet does not serve. A renderer is not rebuilt:
// it holds the MediaPlayer that MainPage binds and its content, and shows no video.
using System.Windows;
using System.Windows.Controls;
using LibVLCSharp.Shared;

namespace LibVLCSharp.WPF
{
    public class VideoView : ContentControl
    {
        public static readonly DependencyProperty MediaPlayerProperty =
            DependencyProperty.Register(nameof(MediaPlayer), typeof(MediaPlayer), typeof(VideoView));

        public MediaPlayer MediaPlayer
        {
            get => (MediaPlayer)GetValue(MediaPlayerProperty);
            set => SetValue(MediaPlayerProperty, value);
        }
    }
}
