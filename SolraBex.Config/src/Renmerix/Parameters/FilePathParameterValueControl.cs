using Renmerix.Controls;
using Renmerix.CSContracts.Parameters;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Renmerix.Parameters
{
    /// <summary>
    /// UI representation of a file path parameter.
    /// </summary>
    internal class FilePathParameterValueControl : ParameterValueControlBase
    {
        private readonly FileTextBox _fileValue;

        /// <summary>
        /// Initializes a new instance of the FilePathParameterValueControl class.
        /// </summary>
        public FilePathParameterValueControl()
        {
            _fileValue = new FileTextBox
            {
                Height = 24,
                DialogTitle = Localize("Select file"),
                CheckFileExists = false
            };
            _fileValue.TextChanged += ftbValue_TextChanged;

            // The file box is the only content row under the title.
            Initialize(true, _fileValue);
        }

        private void ftbValue_TextChanged(object sender, EventArgs e)
        {
            // With no parameter assigned, edits only raise ValueChanged.
            if (Parameter != null)
            {
                Parameter.Value = Value;
            }

            OnValueChanged(e);
        }

        /// <summary>
        /// Gets or sets the parameter this control is representing.
        /// </summary>
        public override Renmerix.CSContracts.Parameters.ParameterBase Parameter
        {
            get
            {
                return base.Parameter;
            }
            set
            {
                base.Parameter = value;

                if (base.Parameter != null)
                {
                    // Assigning FileName raises TextChanged, which copies the same value back to
                    // the parameter and notifies listeners.
                    Value = base.Parameter.Value;
                }
            }
        }

        /// <summary>
        /// Sets the path to the project. Used for making relative
        /// paths absolute.
        /// </summary>
        public override string ProjectFilePath
        {
            set
            {
                // The file box needs this to resolve relative paths, so set it when the project is
                // known.
                _fileValue.ProjectFilePath = value;
            }
        }

        /// <summary>
        /// Gets or sets the value this control is representing.
        /// </summary>
        public override string Value
        {
            get
            {
                return _fileValue.FileName;
            }
            set
            {
                _fileValue.FileName = value;
            }
        }
    }
}
