/*
 * Hosts a row of radio buttons in a wrap panel and keeps an integer SelectedIndex in step with
 * which button is checked. Items come from caption text (ItemsText, SetItems, AddItem) or from
 * enum descriptions. Indices count only the radio buttons, so separators never shift them. Setting
 * SelectedIndex checks the matching button and unchecks the rest. A button check runs the other
 * way: it reads the checked button back into SelectedIndex and raises the string selection event
 * with its caption. Captions are read from each button's Content cast to TextBlock, so every
 * button must carry one.
 */
namespace Views;

using Renmerix.CSContracts;
using Renmerix.CSContracts.Localization;
using Renmerix.CSContracts.Util;
using Renmerix.Wpf.Common.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WpfUtil = Renmerix.CSContracts.Util.WpfUtil;

internal sealed class RadioButtonGroup : UserControl
{
    /// <summary>
    /// Defaults to 0 and binds two-way by default; the change callback pushes the new value onto
    /// the buttons, which is how a binding write moves the check mark.
    /// </summary>
    public static readonly DependencyProperty SelectedIndexProperty =
        DependencyProperty.Register(
            nameof(SelectedIndex),
            typeof(int),
            typeof(RadioButtonGroup),
            new FrameworkPropertyMetadata(
                0,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                new PropertyChangedCallback(SelectedIndexProperty_PropertyChanged)));

    /// <summary>
    /// Handlers added through AddSelectionChangedHandler receive the caption of the newly selected
    /// button.
    /// </summary>
    StringEventHandler selectionChanged;

    readonly WrapPanel panel = new WrapPanel() { Orientation = Orientation.Horizontal };
    /// <summary>
    /// Applied to each radio button as it is added; SetItemMargin replaces it and restyles existing
    /// buttons, while separators keep their own fixed margin.
    /// </summary>
    Thickness itemsMargin = new Thickness(5);
    public RadioButtonGroup()
    {
        Content =
        panel;

        // Selection is applied again on load because SelectedIndex may be set before the buttons
        // exist, and UpdateSelection leaves an out-of-range index unapplied.
        Loaded += Refresh;
    }

    public void AddItem(string caption)
    {
        // The caption is localized before display, so texts read back from the buttons are the
        // localized ones, not the strings passed in.
        RadioButton radioButton = ControlFactory.CreateRadioButton(
            Localizer.Localize(caption),
            margin: itemsMargin,
            vAlignmnet: VerticalAlignment.Center,
            clickhandler: RadioButton_Checked);

        panel.Children.Add(radioButton);
    }

    /// <summary>
    /// Unlike AddItem, the handler is hooked to Checked and the button's own content is kept;
    /// ClearButtons unhooks it again.
    /// </summary>
    public void AddButton(RadioButton radioButton)
    {
        radioButton.Margin = itemsMargin;
        radioButton.Checked += RadioButton_Checked;
        this.panel.Children.Add(radioButton);
    }

    public void AddSeparator()
    {
        Separator separator = new Separator() { Margin = new Thickness(5) };
        this.panel.Children.Add(separator);
    }

    public void ClearButtons()
    {
        // Only radio buttons are removed and unhooked; separators stay in the panel.
        foreach (RadioButton radioButton in GetButtons())
        {
            radioButton.Checked -= RadioButton_Checked;
            panel.Children.Remove(radioButton);
        }
    }

    void RadioButton_Checked(object s, EventArgs e)
    {
        // Reads the checked state back from the buttons; when it already matches SelectedIndex
        // nothing is raised, so a repeat click on the selected button is silent.
        int newSelectedIndex = FindSelectedIndex();
        if (SelectedIndex == newSelectedIndex)
        {
            return;
        }

        SelectedIndex = newSelectedIndex;

        // Throws InvalidCastException if the sender's Content is not a TextBlock.
        TextBlock radio = (TextBlock)((RadioButton)s).Content;
        RaiseSelectionChanged(radio.Text);
    }

    public string ItemsText
    {
        // Joins captions with semicolons, e.g. buttons A and B give "A;B".
        get => String.Join(";", GetItemTexts());
        set
        {
            if (WpfUtil.IsDesignMode())
            {
                return;
            }

            // Clearing removes separators too. Split keeps empty parts, so "A;;B" makes three
            // buttons, the middle one with an empty caption; null or empty leaves no buttons.
            panel.Children.Clear();
            if (!String.IsNullOrEmpty(value))
            {
                foreach (string item in value.Split(';'))
                {
                    AddItem(item);
                }
            }
        }
    }
    public string[] GetItemTexts() => GetButtons().Select(_ => ((TextBlock)_.Content).Text).ToArray();
    public void SetItems(string[] items)
    {
        if (WpfUtil.IsDesignMode())
        {
            return;
        }

        panel.Children.Clear();
        if (!CollectionUtil.IsListNullOrEmpty(items))
        {
            foreach (string item in items)
            {
                AddItem(item);
            }
        }
    }
    public string GetItemText(int index)
    {
        // An index outside the button range yields String.Empty rather than throwing, so
        // GetSelectedText returns empty when SelectedIndex is -1.
        if (NumberUtil.IsBetween(index, 0, GetButtons().Count - 1, true, true))
        {
            return ((TextBlock)GetButtons()[index].Content).Text;
        }
        return String.Empty;
    }

    public string GetSelectedText() => GetItemText(SelectedIndex);

    public T GetSelectedEnum<T>() where T : Enum
    {
        string selected = GetSelectedText();
        if (String.IsNullOrEmpty(selected))
        {
            // An empty caption, from no selection or an empty item, is an error rather than a
            // default member.
            throw new SystemFailureException("No item is selected.");
        }
        object result = EnumUtil.GetEnumFromDescription(selected, typeof(T));
        if (result != null)
        {
            return (T)result;
        }
        throw new SystemFailureException($"{typeof(T).FullName} has no member with Description `{selected}`.");
    }

    public void SelectEnum<T>(T item) where T : Enum
    {
        // A description not among the captions gives -1, which unchecks every button.
        int index = IndexOfText(EnumUtil.GetEnumDescription(item));
        SelectedIndex = index;
    }

    /// <summary>
    /// The index is not range-checked; an index past the last button makes the list indexer throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void SetItemText(int index, string itemText)
    {
        ((TextBlock)GetButtons()[index].Content).Text = itemText;
    }

    public int IndexOfText(string itemText)
    {
        // Returns the first matching position, so later duplicate captions are never found; -1
        // when absent.
        return (Array.IndexOf(GetItemTexts(), itemText));
    }

    public bool TrySetItemText(string oldText, string newText)
    {
        int index = IndexOfText(oldText);
        if (index >= 0)
        {
            SetItemText(index, newText);
            return true;
        }
        return false;
    }

    public List<RadioButton> GetButtons()
    {
        // Builds a new list on each call holding only RadioButton children in panel order; every
        // index in this class is a position in this list.
        return (panel
                .Children
                .OfType<RadioButton>()
                .ToList());
    }

    public Orientation ButtonOrientation
    {
        get => panel.Orientation;
        set => panel.Orientation = value;
    }

    public void FocusSelected()
    {
        // Falls back to the first button when SelectedIndex is out of range; with no buttons
        // nothing is focused.
        if (SelectedIndex > -1 && SelectedIndex < GetButtons().Count)
        {
            GetButtons()[SelectedIndex].Focus();
        }
        else if (GetButtons().Count > 0)
        {
            GetButtons()[0].Focus();
        }
    }

    public void SetEnumItemsExcluding<T>(T[] existing) where T : Enum
    {
        // Null or empty existing excludes nothing, so every description is offered.
        List<string> existingAsList = [];
        if (!CollectionUtil.IsListNullOrEmpty(existing))
        {
            foreach (T item in existing)
            {
                existingAsList.Add(LocalizedEnumUtil.GetEnumDescription(item));
            }
        }

        List<string> list = new List<string>();
        // Descriptions are compared as text, so after filtering a button's position no longer
        // equals its enum value.
        foreach (string desc in LocalizedEnumUtil.GetEnumDescriptions<T>())
        {
            if (!existingAsList.Contains(desc))
            {
                list.Add(desc);
            }
        }
        SetItems(list.ToArray());
    }

    public void LoadEnumExcluding<T>(T item, T[] existing) where T : Enum
    {
        SetEnumItemsExcluding<T>(existing);
        // Selection goes by text because filtering shifted positions.
        SelectEnum(item);
    }
    public void LoadEnum<T>(T item) where T : Enum
    {
        SetItems(LocalizedEnumUtil.GetEnumDescriptions<T>());
        // Uses the enum's numeric value as the position, which matches only when members are
        // numbered 0, 1, 2 in the order GetEnumDescriptions returns them; e.g. a member valued 2
        // checks the third button.
        SelectedIndex = Convert.ToInt32(item);
        UpdateSelection(SelectedIndex);
    }
    public Thickness GetItemMargin()
    {
        return itemsMargin;
    }

    public void SetItemMargin(Thickness itemMargin)
    {
        itemsMargin = itemMargin;
        GetButtons().ForEach(RadioButton_Styling);
    }

    public object GetSelectedTag()
    {
        // Yields null when nothing is checked; SingleOrDefault throws InvalidOperationException if
        // more than one button is checked.
        return GetButtons().SingleOrDefault(_ => _.IsChecked == true)?.Tag;
    }

    public void SelectByTag(object tag)
    {
        // Tags are compared with object.Equals, and two buttons with equal tags make
        // SingleOrDefault throw; an unknown tag clears the selection through SelectedIndex -1.
        RadioButton selected = GetButtons().SingleOrDefault(_ => Equals(_.Tag, tag));
        if (selected is not null)
        {
            GetButtons().Except(new List<RadioButton>() { selected }).ToList().ForEach(_ => _.IsChecked = false);
            selected.IsChecked = true;
        }
        else
        {
            SelectedIndex = -1;
        }
    }

    static void SelectedIndexProperty_PropertyChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
    {
        RadioButtonGroup control = (RadioButtonGroup)s;
        control.UpdateSelection((int)e.NewValue);
    }
    public int SelectedIndex
    {
        get => (int)GetValue(SelectedIndexProperty);
        set
        {
            SetValue(SelectedIndexProperty, value);
            // SetValue already runs the change callback, but WPF skips that callback when the
            // value is unchanged, so this call still reapplies the current index to the buttons.
            UpdateSelection(value);
        }
    }

    public void UpdateSelection(int selectedIndex)
    {
        if (WpfUtil.IsDesignMode())
        {
            return;
        }

        // Compares against the stored property, so it is true only when the argument differs from
        // SelectedIndex; calls from the setter or the change callback see the two equal.
        bool hasChanged = SelectedIndex != selectedIndex;

        // Negative means no selection; an index past the last button, e.g. 3 with three buttons,
        // changes no check marks.
        if (selectedIndex < 0)
        {
            GetButtons().ForEach(_ => _.IsChecked = false);
        }
        else if (GetButtons().Count >= selectedIndex + 1)
        {
            RadioButton newSelectedItem = GetButtons()[selectedIndex];
            if (newSelectedItem is not null)
            {
                GetButtons().Except(new List<RadioButton>() { newSelectedItem }).ToList().ForEach(_ => _.IsChecked = false);
                newSelectedItem.IsChecked = true;
            }
        }

        if (hasChanged)
        {
            OnSelectionChanged(new StringEventArgs(GetItemText(selectedIndex)));
        }
    }


    public int FindSelectedIndex()
    {
        // Returns -1 when none is checked; SingleOrDefault throws if several are checked.
        RadioButton selected = GetButtons().SingleOrDefault(_ => _.IsChecked == true);
        if (selected is null)
        {
            return -1;
        }
        return GetButtons().IndexOf(selected);
    }


    protected override void OnLostFocus(RoutedEventArgs e)
    {
        // Resyncs the property from the buttons on focus loss, catching any check that did not
        // pass through RadioButton_Checked.
        SelectedIndex = this.FindSelectedIndex();
        base.OnLostFocus(e);
    }

    public void AddSelectionChangedHandler(StringEventHandler handler)
    {
        selectionChanged += handler;
    }

    public void RemoveSelectionChangedHandler(StringEventHandler handler)
    {
        selectionChanged -= handler;
    }

    /// <summary>
    /// Both this and RaiseSelectionChanged invoke the same handlers; this one takes prebuilt args,
    /// the other builds them from a caption.
    /// </summary>
    protected void OnSelectionChanged(StringEventArgs e)
    {
        selectionChanged?.Invoke(this, e);
    }

    protected void RaiseSelectionChanged(string text)
    {
        selectionChanged?.Invoke(this, new StringEventArgs(text));
    }

    private void Refresh(object s, RoutedEventArgs e)
    {
        UpdateSelection(SelectedIndex);
    }

    private void RadioButton_Styling(RadioButton radioButton)
    {
        radioButton.Margin = itemsMargin;
    }
}
