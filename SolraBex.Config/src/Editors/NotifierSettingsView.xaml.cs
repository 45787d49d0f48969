using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SolraBex.Config.Viewmodel.Notifiers;

namespace Editors
{
    /// <summary>
    /// Interaction logic for NotifierSettingsView.xaml
    /// </summary>
    public sealed partial class NotifierSettingsView : UserControl
    {
        /// <summary>
        /// View for choosing and editing the notifier settings; its layout is defined in XAML, the
        /// code below only puts inserted webhook tokens into the template box.
        /// </summary>
        public NotifierSettingsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// TextBox.SelectedText cannot be bound, so the template box follows the view model's
        /// TemplateSelectedText through its PropertyChanged event. The box's Tag keeps the view
        /// model and the handler, so the weak subscription lives as long as the box and can be
        /// removed on unload.
        /// </summary>
        private void TemplateBox_Loaded(object sender, RoutedEventArgs e)
        {
            var box = (TextBox)sender;
            if (box.DataContext is WebhookNotifierVm vm && box.Tag == null)
            {
                EventHandler<PropertyChangedEventArgs> handler = (s, _) => InsertSelectedText(box, vm);
                PropertyChangedEventManager.AddHandler(vm, handler, nameof(WebhookNotifierVm.TemplateSelectedText));
                box.Tag = Tuple.Create(vm, handler);
            }
        }

        private void TemplateBox_Unloaded(object sender, RoutedEventArgs e)
        {
            var box = (TextBox)sender;
            if (box.Tag is Tuple<WebhookNotifierVm, EventHandler<PropertyChangedEventArgs>> subscription)
            {
                PropertyChangedEventManager.RemoveHandler(subscription.Item1, subscription.Item2, nameof(WebhookNotifierVm.TemplateSelectedText));
                box.Tag = null;
            }
        }

        /// <summary>
        /// Replaces the selection (or inserts at the caret) with the token id, then clears the view
        /// model's value so the same token can be inserted again.
        /// </summary>
        private static void InsertSelectedText(TextBox box, WebhookNotifierVm vm)
        {
            if (string.IsNullOrEmpty(vm.TemplateSelectedText)) return;

            box.SelectedText = vm.TemplateSelectedText;
            box.CaretIndex = box.SelectionStart + box.SelectionLength;
            box.Focus();
            vm.TemplateSelectedText = null;
        }
    }
}
