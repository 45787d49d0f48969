/*
 * Wraps a slider whose integer value is a RatingLevel, showing the level's description as the
 * slider hint and forwarding each value change to handlers registered through
 * AddValueChangedHandler.
 */
namespace Views;

using Renmerix.CSContracts.Util;
using System;
using System.Windows;
using System.Windows.Controls;

internal sealed partial class RatingView : UserControl
{
    EventHandler valueChanged;

    public RatingView()
    {
        InitializeComponent();
    }

    private void UserControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Dims the three images and the label to 30% opacity while disabled.
        ImageOne.Opacity = IsEnabled ? 1 : 0.3;
        ImageTwo.Opacity = IsEnabled ? 1 : 0.3;
        ImageThree.Opacity = IsEnabled ? 1 : 0.3;
        Label.Opacity = IsEnabled ? 1 : 0.3;
    }

    private void SelectedIndexControl_SelectedIndexChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        Slider.SetHint(EnumUtil.GetEnumDescription(GetRating()));
        OnValueChanged(e);
    }


    /// <summary>
    /// The slider's double is truncated before the cast, e.g. 2.7 gives level 2.
    /// </summary>
    public RatingLevel GetRating() { return (RatingLevel)(int)Slider.Value; }

    public void SetRating(RatingLevel x) { Slider.Value = (int)x; }

    public void AddValueChangedHandler(EventHandler handler)
    {
        valueChanged += handler;
    }

    public void RemoveValueChangedHandler(EventHandler handler)
    {
        valueChanged -= handler;
    }

    protected void OnValueChanged(EventArgs e)
    {
        valueChanged?.Invoke(this, e);
    }

}
