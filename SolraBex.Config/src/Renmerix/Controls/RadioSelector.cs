/*
 * Shows a set of options as radio buttons in a horizontal wrap panel and keeps a bindable, two-way
 * SelectedIndex in step with which button is checked. Options come from a ';'-separated string, a
 * string array or an enum's descriptions, and each text is localized and shown in a TextBlock that
 * the option getters read back. When the user checks a button, rb_Checked stores the new index and
 * raises SelectionChanged with the option text. Setting the index from code, a binding or the
 * Loaded handler goes through SetSelectedIndex, which checks that button and unchecks the rest.
 * Separators share the panel, but RadioButtons skips them, so indexes count radio buttons only.
 */
using Renmerix.CSContracts;
using Renmerix.CSContracts.Localization;
using Renmerix.CSContracts.Util;
using Renmerix.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Renmerix.Controls
{
    internal class RadioSelector : UserControl
    {
        /// <summary>
        /// Defaults to 0 and binds two-way, so a bound source receives the index stored by
        /// rb_Checked or OnLostFocus; the change callback checks the matching button.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register(
            "SelectedIndex",
            typeof(int),
            typeof(RadioSelector),
            new FrameworkPropertyMetadata(
                0,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedIndexChanged));

        private readonly WrapPanel _panel = new WrapPanel { Orientation = Orientation.Horizontal };
        /// <summary>
        /// Applied to each button as it is added; separators keep their own fixed margin.
        /// </summary>
        private Thickness _radioButtonMargin = new Thickness(5);

        public RadioSelector()
        {
            Content = _panel;
            // An index set before the buttons existed, e.g. by a binding applied before Options,
            // is applied to the buttons once the control loads.
            Loaded += (sender, e) => SetSelectedIndex(SelectedIndex);
        }

        public void AddRadioButton(string text)
        {
            // The TextBlock holds the localized text, and that is the form the option getters
            // return and FindOption compares.
            RadioButton rb = ControlFactories.CreateRadioButtonWithTextBlock(
                Localizer.Localize(text),
                _radioButtonMargin,
                HorizontalAlignment.Left,
                VerticalAlignment.Center,
                rb_Checked);
            _panel.Children.Add(rb);
        }

        public void AddRadioButton(RadioButton rb)
        {
            rb.Margin = _radioButtonMargin;
            rb.Checked += rb_Checked;
            _panel.Children.Add(rb);
        }

        /// <summary>
        /// A separator takes a place in the panel but not in RadioButtons, so it doesn't shift
        /// option indexes; e.g. A, separator, B gives B index 1.
        /// </summary>
        public void AddSeparator()
        {
            _panel.Children.Add(new Separator { Margin = new Thickness(5) });
        }

        public void Clear()
        {
            // RadioButtons is a fresh list, so removing from the panel inside the loop is allowed;
            // separators stay and SelectedIndex keeps its value.
            foreach (RadioButton rb in RadioButtons)
            {
                rb.Checked -= rb_Checked;
                _panel.Children.Remove(rb);
            }
        }

        /// <summary>
        /// Reads the index from the checked state rather than from the sender; when it equals the
        /// stored index, as after SetSelectedIndex checks a button that the property already names,
        /// nothing is raised.
        /// </summary>
        private void rb_Checked(object sender, EventArgs e)
        {
            int selectedIndex = GetSelectedIndex();
            if (SelectedIndex == selectedIndex)
            {
                return;
            }

            // The setter runs SetSelectedIndex, but the property already equals the new index by
            // then, so no event comes from it and SelectionChanged is raised only once, below.
            SelectedIndex = selectedIndex;
            TextBlock tb = (TextBlock)((RadioButton)sender).Content;
            OnSelectionChanged(tb.Text);
        }

        public string Options
        {
            // Returns the displayed, localized texts, which can differ from the string last
            // assigned.
            get => string.Join(";", OptionsArray);
            set
            {
                if (WpfUtil.IsDesignMode())
                {
                    return;
                }

                // Replaces every child, separators included; SelectedIndex keeps its value while
                // the new buttons start unchecked.
                _panel.Children.Clear();
                if (!string.IsNullOrEmpty(value))
                {
                    // E.g. "Low;High" gives Low at index 0 and High at index 1.
                    foreach (string text in value.Split(';'))
                    {
                        AddRadioButton(text);
                    }
                }
            }
        }

        public string[] OptionsArray
        {
            get => RadioButtons.Select(obj => ((TextBlock)obj.Content).Text).ToArray();

            set
            {
                if (WpfUtil.IsDesignMode())
                {
                    return;
                }

                _panel.Children.Clear();
                if (!CollectionUtil.IsListNullOrEmpty(value))
                {
                    foreach (string text in value)
                    {
                        AddRadioButton(text);
                    }
                }
            }
        }

        public string GetOption(int index)
        {
            // Any index outside the buttons yields an empty string, e.g. -1 when nothing is
            // selected, which GetSelectedOptionAsEnum treats as no selection.
            if (NumberUtil.IsBetween(index, 0, RadioButtons.Count - 1))
            {
                return ((TextBlock)RadioButtons[index].Content).Text;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the selected option as string.
        /// </summary>
        public string GetSelectedOption() => GetOption(SelectedIndex);

        /// <summary>
        /// Gets the selected option as a specified Enum.
        /// </summary>
        /// <returns>The selected option of the specified Enum type.</returns>
        public T GetSelectedOptionAsEnum<T>() where T : Enum
        {
            string selectedOption = GetSelectedOption();
            if (string.IsNullOrEmpty(selectedOption))
            {
                throw new SystemFailureException(
                    "RadioSelector doesn't have a selected option");
            }

            // Maps the displayed text back to a case through its description.
            object? selectedValue = EnumUtil.GetEnumFromDescription(selectedOption, typeof(T));
            if (selectedValue == null)
            {
                throw new SystemFailureException(
                    "The " + typeof(T).FullName + " enum doesn't have a case with the description " + selectedOption + ".");
            }

            return (T)selectedValue;
        }

        /// <summary>
        /// Changes only the shown text; the index and the checked state stay. The List indexer
        /// throws for an index outside the buttons.
        /// </summary>
        public void SetOption(int index, string text)
        {
            ((TextBlock)RadioButtons[index].Content).Text = text;
        }

        public int FindOption(string text)
        {
            // Exact, case-sensitive match on the displayed texts; with duplicates the first one
            // wins, and -1 means not found.
            return Array.IndexOf(OptionsArray, text);
        }

        public bool RenameOption(string text, string newText)
        {
            int num = FindOption(text);
            if (num >= 0)
            {
                SetOption(num, newText);
                return true;
            }

            return false;
        }

        public List<RadioButton> RadioButtons => _panel.Children.OfType<RadioButton>().ToList();

        public Orientation Orientation
        {
            get => _panel.Orientation;
            set => _panel.Orientation = value;
        }

        public new void Focus()
        {
            // An index above the last button is not reset by SetSelectedIndex, so it falls back
            // to the first button like no selection.
            if (SelectedIndex > -1 && SelectedIndex < RadioButtons.Count)
            {
                RadioButtons[SelectedIndex].Focus();
            }
            else if (RadioButtons.Any())
            {
                RadioButtons[0].Focus();
            }
        }

        /// <summary>
        /// Initializes the control with an Enum.
        /// </summary>
        /// <typeparam name="T">The Enum type to initialize the control with.</typeparam>
        /// <param name="excludeValues">An array of Enum cases to exclude.</param>
        public void InitWithEnum<T>(T[] excludeValues = null)
        {
            if (!typeof(T).IsEnum)
            {
                throw new Exception("An enum type is required.");
            }

            // Exclusion compares descriptions, so excluding a case also drops any other case that
            // has the same description.
            List<string> excludeOptions = new List<string>();
            if (!CollectionUtil.IsListNullOrEmpty(excludeValues))
            {
                foreach (T excludeValue in excludeValues)
                {
                    excludeOptions.Add(LocalizedEnumUtil.GetEnumDescription(excludeValue));
                }
            }

            List<string> options = new List<string>();
            foreach (string option in LocalizedEnumUtil.GetEnumDescriptions<T>())
            {
                if (!excludeOptions.Contains(option))
                {
                    options.Add(option);
                }
            }

            OptionsArray = options.ToArray();
        }

        /// <summary>
        /// Initializes the control with an Enum and a selected value.
        /// </summary>
        /// <typeparam name="T">The Enum type to initialize the control with.</typeparam>
        /// <param name="selectedValue">The value to be initially selected.</param>
        public void InitWithEnum<T>(T selectedValue)
        {
            OptionsArray = LocalizedEnumUtil.GetEnumDescriptions<T>();
            // The case's numeric value is used as the index, so the right button is checked only
            // when values match positions in the description list; e.g. with cases valued 0, 1 and
            // 2, the case valued 2 checks the third button.
            SelectedIndex = Convert.ToInt32(selectedValue);
            SetSelectedIndex(SelectedIndex);
        }

        public Thickness RadioButtonMargin
        {
            get => _radioButtonMargin;
            set
            {
                _radioButtonMargin = value;
                RadioButtons.ForEach(rb => rb.Margin = _radioButtonMargin);
            }
        }

        public object? SelectedTag
        {
            get
            {
                // Null both when no button is checked and when the checked button has no Tag.
                RadioButton rb = RadioButtons.SingleOrDefault(obj => obj.IsChecked.GetValueOrDefault());
                if (rb != null)
                {
                    return rb.Tag;
                }

                return null;
            }
            set
            {
                // Tags are compared by value, so a boxed value type matches a different box
                // holding the same value.
                RadioButton rb = RadioButtons.SingleOrDefault(obj => Equals(obj.Tag, value));
                // Checking the match raises Checked, so rb_Checked stores its index and raises
                // SelectionChanged; with no match, index -1 unchecks every button.
                if (rb is not null)
                {
                    RadioButtons.Except(new[] { rb })
                        .ToList()
                        .ForEach((rb1) => rb1.IsChecked = false);
                    rb.IsChecked = true;
                }
                else
                {
                    SelectedIndex = -1;
                }
            }
        }

        /// <summary>
        /// Reached for changes made through SetValue, such as a binding update.
        /// </summary>
        private static void OnSelectedIndexChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((RadioSelector)obj).SetSelectedIndex((int)args.NewValue);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set
            {
                // The change callback fires only when the value differs, so the direct call also
                // reapplies an unchanged index, e.g. after the options were replaced.
                SetValue(SelectedIndexProperty, value);
                SetSelectedIndex(value);
            }
        }

        public void SetSelectedIndex(int value)
        {
            if (WpfUtil.IsDesignMode())
            {
                return;
            }

            // Compared before any button changes. When this is called through the property, the
            // property already holds value, so no event is raised here.
            bool notify = SelectedIndex != value;
            // A negative index unchecks every button, while an index past the last button, e.g. 3
            // with three buttons, changes nothing.
            if (value < 0)
            {
                RadioButtons.ForEach(
                    (rb) => { rb.IsChecked = false; });
            }
            else if (RadioButtons.Count >= value + 1)
            {
                RadioButton rb = RadioButtons[value];
                if (rb != null)
                {
                    // Leaves exactly one checked button for the SingleOrDefault lookups in
                    // GetSelectedIndex and SelectedTag.
                    RadioButtons.Except(new[] { rb })
                        .ToList()
                        .ForEach((rb1) => { rb1.IsChecked = false; });

                    rb.IsChecked = true;
                }
            }

            if (notify)
            {
                OnSelectionChanged(new StringEventArgs(GetOption(value)));
            }
        }

        public int GetSelectedIndex()
        {
            RadioButton? rb = RadioButtons.SingleOrDefault(obj => obj.IsChecked.GetValueOrDefault());
            if (rb == null)
            {
                return -1;
            }

            return RadioButtons.IndexOf(rb);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            // Writes the checked state back to the property, so a two-way binding receives it when
            // focus leaves.
            SelectedIndex = GetSelectedIndex();

            base.OnLostFocus(e);
        }

        public event StringEventHandler SelectionChanged;

        protected virtual void OnSelectionChanged(StringEventArgs e)
        {
            SelectionChanged?.Invoke(this, e);
        }

        protected virtual void OnSelectionChanged(string value)
        {
            SelectionChanged?.Invoke(this, new StringEventArgs(value));
        }
    }
}
