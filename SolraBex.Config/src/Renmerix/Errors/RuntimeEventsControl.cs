/*
 * Hosts a scrollable, bordered vertical list of runtime event cards and relays their requests
 * upward. Refresh discards the old cards and asks the derived class to build one card per event
 * with the current Mode, Project and TempPath. It then subscribes to each card's four request
 * events and re-raises them as this control's own. AllToString joins the texts of the cards
 * currently shown.
 */
using Renmerix.Controls;
using Renmerix.CSContracts;
using Renmerix.CSContracts.Actions;
using Renmerix.CSContracts.Errors;
using Renmerix.CSContracts.InputState;
using Renmerix.CSContracts.Util;
using Renmerix.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Renmerix.Errors
{
    internal abstract class RuntimeEventsControl : UserControl
    {
        private readonly StackPanel _stackPanel = new StackPanel();
        private readonly Border _border;
        /// <summary>
        /// Read by Refresh, so Mode, Project and TempPath must be set before calling it; later
        /// changes do not reach cards already built.
        /// </summary>
        private RuntimeEventControlMode _mode;

        public RuntimeEventsControl()
        {
            ScrollViewerEx scvEvents = ControlFactories.CreateScrollViewerEx(
                _stackPanel,
                verticalScrollBarVisibility: ScrollBarVisibility.Auto);

            _border = ControlFactories.CreateBorder(scvEvents,
                "NormalBackgroundBrush",
                "LightBorderBrush");
            Content = _border;
        }

        public void Refresh(IEnumerable<RuntimeEvent> runtimeEvents)
        {
            _stackPanel.Children.Clear();

            // A null or empty sequence leaves the list cleared.
            if (runtimeEvents.IsEnumerableNullOrEmpty())
            {
                return;
            }

            foreach (RuntimeEvent runtimeEvent in runtimeEvents)
            {
                // Only the event that is the same reference as the first one gets a top margin of
                // 5. Every card has a bottom margin of 5, so cards end up 5 units apart.
                double topMargin = ReferenceEquals(runtimeEvent, runtimeEvents.First()) ? 5 : 0;

                RuntimeEventControl errorControl = CreateRuntimeEventControl(runtimeEvent, _mode, Project, TempPath);

                errorControl.Margin = new Thickness(5, topMargin, 5, 5);

                errorControl.NavigateToActionRequest += (s, e) =>
                {
                    OnNavigateToActionRequest(e);
                };
                errorControl.NavigateToModuleRequest += (s, e) =>
                {
                    OnNavigateToModuleRequest(e);
                };
                errorControl.OpenProjectInNewInstanceRequest += (s, e) =>
                {
                    OnOpenProjectInNewInstanceRequest(e);
                };
                errorControl.OpenModuleRequest += (s, e) =>
                {
                    OnOpenModuleRequest(e);
                };

                _stackPanel.Children.Add(errorControl);
            }
        }

        protected abstract RuntimeEventControl CreateRuntimeEventControl(RuntimeEvent runtimeEvent,
            RuntimeEventControlMode mode,
            Project proj,
            string tempPath);

        public void Clear()
        {
            _stackPanel.Children.Clear();
        }

        #region Properties

        public Project Project { get; set; }

        public string TempPath { get; set; } = string.Empty;

        public RuntimeEventControlMode Mode
        {
            get
            {
                return _mode;
            }
            set
            {
                _mode = value;

                // Only the errors dialog draws a 1-unit frame around the list; other modes show
                // none.
                _border.BorderThickness = new Thickness(_mode == RuntimeEventControlMode.ErrorsDialog ? 1 : 0);
            }
        }

        #endregion

        #region Copying

        /// <summary>
        /// Separates events with a line break and a blank line, with nothing after the last one.
        /// For cards A, B and C that gives A, blank line, B, blank line, C. Returns an empty string
        /// when no cards are shown.
        /// </summary>
        public string AllToString()
        {
            StringBuilder sb = new StringBuilder();

            List<RuntimeEventControl> ctrls = _stackPanel.Children.OfType<RuntimeEventControl>().ToList();
            for (int i = 0; i <= ctrls.Count - 1; i++)
            {
                sb.Append(ctrls[i].RuntimeEvent.ToString());

                if (i < ctrls.Count - 1)
                {
                    sb.AppendLine();
                    sb.AppendLine();
                }
            }

            return sb.ToString();
        }

        #endregion

        #region Events

        /// <summary>
        /// Each is re-raised from the matching event of any card created by Refresh, with the
        /// card's event args passed through unchanged.
        /// </summary>
        public event ObjectEventHandler<ActionBase> NavigateToActionRequest;
        public event ObjectEventHandler<Module> NavigateToModuleRequest;
        public event ObjectEventHandler<Tuple<string, string>> OpenProjectInNewInstanceRequest;
        public event ObjectEventHandler<Tuple<string, InputState>> OpenModuleRequest;

        #region overrides

        protected virtual void OnNavigateToActionRequest(ObjectEventArgs<ActionBase> e)
        {
            NavigateToActionRequest?.Invoke(this, e);
        }

        protected virtual void OnNavigateToModuleRequest(ObjectEventArgs<Module> e)
        {
            NavigateToModuleRequest?.Invoke(this, e);
        }

        protected virtual void OnOpenProjectInNewInstanceRequest(ObjectEventArgs<Tuple<string, string>> e)
        {
            OpenProjectInNewInstanceRequest?.Invoke(this, e);
        }

        protected virtual void OnOpenModuleRequest(ObjectEventArgs<Tuple<string, InputState>> e)
        {
            OpenModuleRequest?.Invoke(this, e);
        }

        #endregion

        #endregion
    }
}
