using System;

internal sealed partial class AnimatedImage
{
    /// <summary>
    /// Shows the next frame of the image list, starting over after the last one.
    /// </summary>
    private void OnTimerTick(object sender, EventArgs e)
    {
        if (m_imageList.Count == 0) return;

        m_frame = (m_frame + 1) % m_imageList.Count;
        m_currentFrame = m_imageList[m_frame];
        Source = m_currentFrame;
    }
}
