/*
 * Multi-column combo box that shows raw values wrapped as MissableItem, using a single column
 * bound to "FullText". Both Initialize overloads wrap the values and pick an equality comparer,
 * then pass the items, the wrapped selection and the comparer to the base Initialize. The
 * selection is also mirrored as a string in the SelectedValue dependency property. A change in
 * that property sets the selected item, and a selection change or loss of focus writes the
 * property back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Renmerix.CSContracts;
using Renmerix.CSContracts.Util;
using Renmerix.Controls.ListViewControl;

namespace Renmerix.Controls
{
    /// <summary>
    /// A multicolumn combo box that supports items that may be missing, i.e. are unknown. A result set may contain more
    /// columns instances than are currently defined in all tables.
    /// </summary>
    internal class MissableComboBox : MultiColumnComboBox<MissableItem>
    {
        /// <summary>
        /// The callback only runs when the stored value actually changes, so the write-back from
        /// OnSelectionChanged after a callback-driven selection stops after one round.
        /// </summary>
        public static readonly DependencyProperty SelectedValueProperty =
            DependencyProperty.Register("SelectedValue",
                                        typeof(string),
                                        typeof(MissableComboBox),
                                        // binds two ways by default
                                        new FrameworkPropertyMetadata(null,
                                            FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                            SelectedValueChangedCallback
                                        ));

        /// <summary>
        /// When true, empty strings become items shown as EmptyDisplayValue, and an empty
        /// selectedValue is selected rather than ignored.
        /// </summary>
        public bool AllowEmptyValues { get; set; }
        public string EmptyDisplayValue { get; set; } = string.Empty;

        public MissableComboBox()
        {
            ShowColumnHeaders = false;
            DisplayValuePropertyName = "FullText";
            IsMissingPropertyName = "IsMissing";
            SetColumns(new List<ListViewColumn>
            {
                new ListViewColumn(string.Empty, "FullText")
            });
        }

        /// <summary>
        /// Only non-empty strings are kept unless AllowEmptyValues is set. With ignoreCase the
        /// comparer uses StringComparer.InvariantCultureIgnoreCase, so a selectedValue of "abc"
        /// matches an item "ABC".
        /// </summary>
        public void Initialize(IEnumerable<string> values, string selectedValue = null, bool ignoreCase = false)
        {
            List<MissableItem> items = new List<MissableItem>();
            if(values != null)
            {
                foreach(string value in values)
                {
                    if(AllowEmptyValues || !string.IsNullOrEmpty(value))
                    {
                        MissableItem item = new MissableItem(value);
                        if(string.IsNullOrEmpty(value))
                        {
                            // use a special empty value representation
                            item.DisplayValue = EmptyDisplayValue;
                        }

                        items.Add(item);
                    }
                }
            }

            MissableItemComparer comparer = ignoreCase ? new MissableItemComparer(StringComparer.InvariantCultureIgnoreCase)
                                                       : new MissableItemComparer();
            // Example: with AllowEmptyValues false, a selectedValue of "" falls to the else branch
            // and nothing is pre-selected; with it true, "" is wrapped and matched against the
            // empty item.
            if((AllowEmptyValues && selectedValue != null) || !string.IsNullOrEmpty(selectedValue))
            {
                Initialize(items, new MissableItem(selectedValue), comparer, 0);
            }
            else
            {
                Initialize(items, null, comparer, 0);
            }
        }

        /// <summary>
        /// Null values are dropped; a null comparer leaves MissableItemComparer to use each value's
        /// own Equals and GetHashCode.
        /// </summary>
        public void Initialize(IEnumerable values, object selectedValue = null, IEqualityComparer comparer = null)
        {
            List<MissableItem> items = new List<MissableItem>();
            if(values != null)
            {
                foreach(object value in values)
                {
                    if(value != null)
                    {
                        items.Add(new MissableItem(value));
                    }
                }
            }

            if(selectedValue != null)
            {
                Initialize(items, new MissableItem(selectedValue), new MissableItemComparer(comparer), 0);
            }
            else
            {
                Initialize(items, null, new MissableItemComparer(comparer), 0);
            }
        }

        /// <summary>
        /// Hides the base property so callers read and write raw values; the setter wraps a
        /// non-null value in a new MissableItem, which the comparer then matches by value.
        /// </summary>
        public new object SelectedItem
        {
            get => base.SelectedItem?.Value;

            set => base.SelectedItem = value != null ? new MissableItem(value) : null;
        }

        /// <summary>
        /// Gives access to the wrapper itself, as the base selection holds it.
        /// </summary>
        public MissableItem SelectedMissableItem => base.SelectedItem;

        public new void Clear() => Clear(false);

        /// <summary>
        /// Compares each value's ToString result with == (ordinal, case-sensitive), whatever
        /// comparer Initialize was given.
        /// </summary>
        public bool Contains(string value) => Items.Any(obj => obj.Value != null && obj.Value.ToString() == value);

        private static void SelectedValueChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((MissableComboBox)obj).SetSelectedValue(args.NewValue as string);
        }

        // sets or retrieves the selected string value
        public string SelectedValue
        {
            // Never returns null: an unset or null value reads as an empty string.
            get => GetValue(SelectedValueProperty) as string ?? string.Empty;

            set => SetValue(SelectedValueProperty, value);
        }

        /// <summary>
        /// Goes through SelectedItem, so the string is wrapped and matched by the comparer.
        /// </summary>
        public void SetSelectedValue(string value)
        {
            SelectedItem = value;
        }

        /// <summary>
        /// Returns null when nothing is selected or the selected value is not a string.
        /// </summary>
        public string GetSelectedValue() => SelectedItem as string;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // Pushes the new selection into the dependency property so two-way bindings see it.
            SelectedValue = GetSelectedValue();
            base.OnSelectionChanged(e);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            // Writes the current selection back again when focus leaves.
            SelectedValue = GetSelectedValue();
            base.OnLostFocus(e);
        }
    }

    /// <summary>
    /// Compares MissableItem wrappers by their wrapped values, optionally through a non-generic
    /// value comparer.
    /// </summary>
    internal class MissableItemComparer : IEqualityComparer<MissableItem>
    {
        /// <summary>
        /// Null when built with the parameterless constructor or with a null comparer; the value's
        /// own Equals and GetHashCode are used then.
        /// </summary>
        private readonly IEqualityComparer _valueComparer;

        public MissableItemComparer()
        {
        }

        public MissableItemComparer(IEqualityComparer valueComparer)
        {
            _valueComparer = valueComparer;
        }

        public bool Equals(MissableItem x, MissableItem y)
        {
            // A null on either side, including both, counts as unequal.
            if(x == null || y == null)
            {
                return false;
            }

            if(_valueComparer != null)
            {
                return _valueComparer.Equals(x.Value, y.Value);
            }

            // Without a value comparer, x's value must be non-null here, since Equals is called on
            // it.
            return x.Value.Equals(y.Value);
        }

        /// <summary>
        /// The hash comes from the value, through the value comparer when there is one, so equal
        /// items hash alike.
        /// </summary>
        public int GetHashCode(MissableItem obj) => _valueComparer?.GetHashCode(obj.Value) ?? obj.Value.GetHashCode();
    }
}
