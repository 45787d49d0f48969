using Renmerix.Controls;
using Renmerix.CSContracts.Parameters;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Renmerix.Parameters
{
    /// <summary>
    /// UI representation of a folder path parameter.
    /// </summary>
    internal class FolderPathParameterValueControl : ParameterValueControlBase
    {
        private FolderTextBox _fldrValue;

        /// <summary>
        /// Initializes a new instance of the FolderPathParameterValueControl class.
        /// </summary>
        public FolderPathParameterValueControl()
        {
            _fldrValue = new FolderTextBox
            {
                Height = 24
            };

            _fldrValue.TextChanged += fldrValue_TextChanged;

            // The folder box becomes the row under the title.
            Initialize(true, _fldrValue);
        }

        private void fldrValue_TextChanged(object sender, EventArgs e)
        {
            // Edits made before a parameter is assigned reach only ValueChanged listeners.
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
                    // Setting FolderPath raises TextChanged, so the parameter gets back its own
                    // value and ValueChanged fires.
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
                // Relative folder paths are resolved against this project path inside the folder
                // box.
                _fldrValue.ProjectFilePath = value;
            }
        }

        /// <summary>
        /// Gets or sets the value this control is representing.
        /// </summary>
        public override string Value
        {
            get
            {
                return _fldrValue.FolderPath;
            }
            set
            {
                _fldrValue.FolderPath = value;
            }
        }
    }
}
