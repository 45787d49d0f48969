/*
 * Error-specific list that fills itself from an action's errors and wraps each one in an
 * ErrorControl.
 */
using Renmerix.CSContracts;
using Renmerix.CSContracts.Actions;
using Renmerix.CSContracts.Errors;
using System;
using System.Windows.Controls;

namespace Renmerix.Errors
{
    internal class ErrorsControl : RuntimeEventsControl
    {
        public void Refresh(ActionBase action)
        {
            Error[] errors = action.GetErrors();

            base.Refresh(errors);
        }

        /// <summary>
        /// The base class wires the four navigation events in Refresh. Each card's Details request
        /// is re-raised here as ShowErrorsDialogRequest, so the list's host can open the errors
        /// dialog.
        /// </summary>
        protected override RuntimeEventControl CreateRuntimeEventControl(RuntimeEvent runtimeEvent,
            RuntimeEventControlMode mode,
            Project proj,
            string tempPath)
        {
            ErrorControl ctrl = new ErrorControl(runtimeEvent as Error, mode, proj, tempPath);
            ctrl.ShowErrorsDialogRequest += (s, e) =>
            {
                OnShowErrorsDialogRequest(e);
            };
            return ctrl;
        }

        #region Event handling

        public event ObjectEventHandler<Tuple<Error, Project>> ShowErrorsDialogRequest;

        protected virtual void OnShowErrorsDialogRequest(ObjectEventArgs<Tuple<Error, Project>> e)
        {
            ShowErrorsDialogRequest?.Invoke(this, e);
        }

        #endregion
    }
}
