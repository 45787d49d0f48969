using Renmerix.CSContracts;
using Renmerix.CSContracts.Actions;
using Renmerix.CSContracts.Localization;
using Renmerix.CSContracts.Util;
using Renmerix.FSContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Renmerix.Util
{
    /// <summary>
    /// Utility methods for the Desktop UI that are used in different situations.
    /// </summary>
    internal static class DesktopValidationUtil
    {
        /// <summary>
        /// Validates that the text in the specified text box is not null or empty.  This also displays an error message to the user if
        /// the text box is empty or only contains white space.
        /// </summary>
        /// <param name="name">The name of the associated resource.</param>
        /// <param name="allowWhiteSpace">True to allow white space, false to not.  Default is false.</param>
        /// <param name="beforeMessageCallback">An optional callback method that gets run right before the error message is shown
        /// upon a validation failure.</param>
        /// <param name="plural">True if the name is plural, false if it's singular (default).</param>
        /// <returns>True if validation succeeded, false otherwise.</returns>
        public static bool ValidateRequiredTextBox(TextBox textBox, string name, bool allowWhiteSpace = false,
            Action beforeMessageCallback = null, bool plural = false)
        {
            // With allowWhiteSpace false the text is trimmed first, so "   " fails. With it true,
            // only null or "" fails, and "   " passes.
            if (string.IsNullOrEmpty(allowWhiteSpace ? textBox.Text : textBox.Text.Trim()))
            {
                // The callback runs before the focus call and the message. Anything it changes is
                // already in place when the box gets focus.
                if (beforeMessageCallback != null)
                {
                    beforeMessageCallback();
                }

                textBox.Focus();
                // plural only changes the verb. name is shown as passed.
                string isOrAre = plural ? "are" : "is";
                MessageBoxHelper.ErrorMessageBox($"{name} {isOrAre} not specified.", textBox);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validates that at least one checkbox is checked in the specified checkbox array.  This also displays an error message to the user if
        /// no checkbox is checked.
        /// </summary>
        /// <param name="optionName">The name of the option to show to the user, like "option", "statistic", or "field".</param>
        /// <param name="checkBoxes">The checkboxes.</param>
        /// <returns>True if validation succeeded, false otherwise.</returns>
        public static bool ValidateAtLeastOneChecked(string optionName, Action beforeMessageCallback, params CheckBox[] checkBoxes)
        {
            // A null array throws rather than showing a message. An empty array still fails
            // validation: nothing is checked, nothing gets focus, and the message is shown.
            if (checkBoxes == null)
            {
                throw new ArgumentNullException(nameof(checkBoxes));
            }

            // IsChecked is nullable, so an indeterminate (null) check box counts as unchecked.
            if (checkBoxes.Any(cb => cb.IsChecked.GetValueOrDefault()))
            {
                return true;
            }

            if (beforeMessageCallback != null)
            {
                beforeMessageCallback();
            }

            checkBoxes.FirstOrDefault()?.Focus();
            // No owner control is passed for this message, unlike the other checks.
            MessageBoxHelper.ErrorMessageBox($"At least one {optionName} should be selected.");
            return false;
        }

        /// <summary>
        /// Validates that a combobox has a selected item.  This also displays an error message to the user if
        /// there is no selected item.
        /// </summary>
        /// <param name="name">The name of the associated resource.</param>
        /// <param name="beforeMessageCallback">An optional callback method that gets run right before the error message is shown
        /// upon a validation failure.</param>
        /// <returns>True if validation succeeded, false otherwise.</returns>
        public static bool ValidateRequiredComboBox(ComboBox comboBox, string name, Action beforeMessageCallback = null)
        {
            // An editable combo box with typed, non-blank text passes even when nothing is
            // selected from the list. Non-editable ones fall through to the selection checks.
            if (comboBox.IsEditable && !string.IsNullOrWhiteSpace(comboBox.Text))
            {
                return true;
            }

            // Each of three states fails: no selected index, a null SelectedValue, or a
            // SelectedValue whose string form is "". This also covers items whose
            // SelectedValuePath yields nothing.
            if (comboBox.SelectedIndex == -1 || comboBox.SelectedValue == null || comboBox.SelectedValue.ToString() == string.Empty)
            {
                if (beforeMessageCallback != null)
                {
                    beforeMessageCallback();
                }

                comboBox.Focus();
                // Here the phrase goes through Localizer. The other messages in this class are
                // built in English as written.
                MessageBoxHelper.ErrorMessageBox($"{name} {Localizer.Localize("is not specified")}.", comboBox);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validates that the password in the specified password box is not null or empty.  This also displays an error message to the user if
        /// the password box is empty.
        /// </summary>
        /// <param name="name">The name of the associated resource.</param>
        /// <param name="beforeMessageCallback">An optional callback method that gets run right before the error message is shown
        /// upon a validation failure.</param>
        /// <returns>True if validation succeeded, false otherwise.</returns>
        public static bool ValidateRequiredPasswordBox(PasswordBox pwdBox, string name, Action beforeMessageCallback = null)
        {
            // Only an empty password fails. A password of spaces is accepted, because no trimming
            // is done here.
            if (string.IsNullOrEmpty(pwdBox.Password))
            {
                if (beforeMessageCallback != null)
                {
                    beforeMessageCallback();
                }

                pwdBox.Focus();
                MessageBoxHelper.ErrorMessageBox($"{name} is not specified.", pwdBox);
                return false;
            }
            return true;
        }

        public static bool ValidateColumnNameTextBox(TextBox textBox, string name)
        {
            if (!ValidationUtil.IsValidColumnName(textBox.Text))
            {
                textBox.Focus();
                MessageBoxHelper.ErrorMessageBox($"{name} cannot contain square brackets or non-printable characters.", textBox);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates that the action does not have a cyclical dependency on the specified table.  This also displays an error message to the user if
        /// has a cyclical dependency.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="table">The table to check.</param>
        /// <param name="controlToFocus">The control to focus upon a validation failure.</param>
        /// <param name="tableName">The name of the table in the error message.</param>
        /// <returns>True if validation succeeded, false otherwise.</returns>
        public static bool ValidateCyclicalDependency(ActionBase action, Table table, Control controlToFocus, string tableName = "table")
        {
            // Checks the table that owns the action against the given table.
            return ValidateCyclicalDependency(action.Table, table, controlToFocus, tableName);
        }

        /// <summary>
        /// Validates that the table does not have a cyclical dependency on the another table.  This also displays an error message to the user if
        /// has a cyclical dependency.
        /// </summary>
        /// <param name="tbl">The table.</param>
        /// <param name="tblCheck">The other table to check.</param>
        /// <param name="controlToFocus">The control to focus upon a validation failure.</param>
        /// <param name="tableName">The name of the other table in the error message.</param>
        /// <returns>True if validation succeeded, false otherwise.</returns>
        public static bool ValidateCyclicalDependency(Table tbl, Table tblCheck, Control controlToFocus, string tableName = "table")
        {
            // These overloads take no callback. The focus target is optional, and the message is
            // still shown when it is null.
            if (tbl.IsTableCyclicallyDependent(tblCheck))
            {
                controlToFocus?.Focus();
                MessageBoxHelper.ErrorMessageBox(
                    $"There is a cyclical dependency between the table containing this action and {tableName}. Please select another table.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates that the column has a unique name for the dataset (or rather that the column does not conflict
        /// with any other column in the dataset).  This also displays an error message to the user if
        /// has a conflict.
        /// </summary>
        /// <param name="textBox">The textbox containing the column name</param>
        /// <param name="mds">The meta-dataset.</param>
        /// <param name="datasetName">The name of the dataset.</param>
        /// <returns>True if validation succeeded, false otherwise.</returns>
        public static bool ValidateUniqueColumnName(TextBox textBox, MetaDataset mds, string columnName, string datasetName)
        {
            // Only calculated meta-datasets are checked for clashes. Any other meta-dataset always
            // passes.
            if (MetaDataset.IsCalculated(mds))
            {
                // The check uses the columnName argument, not textBox.Text. The text box is only
                // used for focus and as the message owner.
                if (ContractsUtil.ColumnExists(columnName, mds.Dataset))
                {
                    textBox.Focus();
                    MessageBoxHelper.ErrorMessageBox($"The {columnName} column already exists in the {datasetName} dataset.", textBox);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Validates that all the names are unique.
        /// </summary>
        /// <param name="names">The names to check.</param>
        /// <param name="getControlToFocusCallback">A method to get the control to focus by a value name.</param>
        /// <returns>True if validation succeeded, false otherwise.</returns>
        public static bool ValidateDuplicateNames(IEnumerable<string> names, Func<string, Control> getControlToFocusCallback,
            string namesText = "names", string nameText = "name", Action beforeMessageCallback = null)
        {
            // dups is read several times below (Any, First, Count, FormatStrings), so it has to be
            // a materialised collection.
            var dups = names.GetDuplicateStrings(false);
            if (dups.Any())
            {
                if (beforeMessageCallback != null)
                {
                    beforeMessageCallback();
                }

                Control controlToFocus = null;
                if (getControlToFocusCallback != null)
                {
                    // Only the control for the first duplicate gets focus. The message still lists
                    // every duplicate.
                    controlToFocus = getControlToFocusCallback(dups.First());
                    // A null control returned by the callback is skipped, and the message then
                    // gets no owner.
                    controlToFocus?.InvokeInstanceMethod("Focus", null);
                }
                // The verb and plural follow the duplicate count. With nameText "name", one
                // duplicate "Id" gives "The following name is not unique:" and two give "The
                // following names are not unique:". The list goes on the next line, joined with ",
                // ".
                MessageBoxHelper.ErrorMessageBox($"All {namesText} must be unique. The following {nameText}{(dups.Count == 1 ? " is" : "s are")} not unique:" +
                    $"\r\n{dups.FormatStrings(", ")}.", controlToFocus);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates that a project is saved, and warns the user otherwise (if there's no project or we have a relative file path).
        /// </summary>
        /// <param name="proj">The project.</param>
        /// <param name="path">The path.</param>
        /// <param name="controlToFocus">The control to focus.</param>
        /// <returns>True if valid, false otherwise.</returns>
        public static bool ValidateRelativePath(Project proj, string path, Control controlToFocus = null)
        {
            // A rooted path always passes. A relative path fails only while the project has no
            // file path (null or ""). For example, "data\in.csv" in an unsaved project fails, and
            // "C:\data\in.csv" passes. proj must not be null.
            if (!System.IO.Path.IsPathRooted(path) && string.IsNullOrEmpty(proj.FilePath))
            {
                controlToFocus?.Focus();
                MessageBoxHelper.ErrorMessageBox("You're using a relative path in an unsaved project. Please save the project first, or use an absolute path.",
                    controlToFocus);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates that the decimal and thousand separators are not the same.
        /// </summary>
        /// <param name="decimalSeparator">The decimal separator.</param>
        /// <param name="thousandSeparator">The thousand separator.</param>
        /// <param name="controlToFocus">The control to focus.</param>
        /// <returns>True if valid, false otherwise.</returns>
        public static bool ValidateDecimalAndThousandSeparators(DecimalSeparator decimalSeparator, ThousandSeparator thousandSeparator, 
            Control controlToFocus = null)
        {
            // The message names only the decimal separator, because on this path the two
            // separators are equal.
            if (ContractsUtil.AreDecimalAndThousandSeparatorsEqual(decimalSeparator, thousandSeparator))
            {
                controlToFocus?.Focus();
                MessageBoxHelper.ErrorMessageBox($"Both decimal and thousand separators can't be set to the same value " +
                    $"({EnumUtil.GetEnumDescription(decimalSeparator)}).", controlToFocus);
                return false;
            }

            return true;
        }
    }
}
