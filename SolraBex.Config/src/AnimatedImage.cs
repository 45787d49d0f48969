/*
 * Defines an Image subclass that keeps a list of frame sources, a current frame with its index,
 * and a dispatcher timer from a factory whose tick handler is OnTimerTick.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

// Animation
internal sealed partial class AnimatedImage : Image
{
    ImageSource m_currentFrame;
    int m_frame;

    // Timer
    private readonly System.Windows.Threading.DispatcherTimer m_timer;
    List<ImageSource> m_imageList = new();

    public AnimatedImage()
    {
        m_timer = Renmerix.Util.ControlFactories.CreateDispatcherTimer(100, false, new EventHandler(OnTimerTick));
    }

    protected override void OnInitialized(EventArgs e)
    {
        base.OnInitialized(e);
    }
}
