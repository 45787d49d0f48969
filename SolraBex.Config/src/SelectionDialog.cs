/*
 * A generic modal dialog that lists items of T in a BTreeView for the user to choose from.
 * ShowSelection builds the dialog, stores the items, caption and selectors, shows it modally and
 * returns the tree's confirmed flag. The tree is filled on Loaded, so items and caption must be
 * set before ShowDialog. Failures reported by the tree appear in an error dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

internal sealed class SelectionDialog<T> : Views.CustomDialog where T: class
{
    /// <summary>
    /// Held until Load hands it to the tree; it stays null if SetItems is not called.
    /// </summary>
    IList<T> m_enum;
    readonly BTreeView<T> m_listDialogTreeView;
    string m_strCaption = string.Empty;
    public SelectionDialog()
    {
        //
        // layout
        //
        var rootPanel = ControlFactory.Create(true, (Thickness?)null, (Brush)null);
        Content = rootPanel;

        //
        // order is important because later child added at bottom
        // btCancel
        // 
        var btCancel = ControlFactory.Create("Cancel", 75, 24, new Thickness(10), (Thickness?)null, HorizontalAlignment.Center, VerticalAlignment.Center, (RoutedEventHandler)null);
        // IsCancel lets Escape activate this button, and clicking it closes the modal window with
        // DialogResult false.
        btCancel.IsCancel = true;
        DockPanel.SetDock(btCancel, Dock.Bottom);
        rootPanel.Children.Add(btCancel);

        m_listDialogTreeView = new BTreeView<T>();
        // Registered in the constructor, before Load runs, so a failure the tree reports while
        // loading already has a handler.
        m_listDialogTreeView.AddFailureHandler(OnFailure);

        //
        // btListDialogLoad
        //
        var btListDialogLoad = ControlFactory.Create(m_listDialogTreeView, ResourceLookup.GetString(-1159784109), ResourceLookup.GetString(-1159784137), (Thickness?)null, new Thickness(10, 10, 10, 0), new CornerRadius(2), (Thickness?)null);
        DockPanel.SetDock(btListDialogLoad, Dock.Top);
        rootPanel.Children.Add(btListDialogLoad);

        // Data is pushed to the tree on Loaded rather than here, because ShowSelection sets the
        // items, caption and selectors after construction.
        Loaded += Load;
    }

    // The items
    public IList<T> GetItems()
    {
        return m_enum;
    }

    private void SetItems(IList<T> items)
    {
        m_enum = items;
    }

    // The Caption
    public string GetTitle()
    {
        return m_strCaption;
    }

    private void SetTitle(string caption)
    {
        m_strCaption = caption;
    }

    protected override void OnInitialized(EventArgs e)
    {
        base.OnInitialized(e);

        // The minimum size equals the initial 400 by 380, so the grip can enlarge the window but
        // cannot shrink it below that.
        Width = 400;
        Height = 380;
        MinWidth = Width;
        MinHeight = Height;
        ResizeMode = ResizeMode.CanResizeWithGrip;
        // Manual sizing keeps the fixed size rather than fitting the window to its content.
        SizeToContent = SizeToContent.Manual;

        Background = (Brush)FindResource(ResourceLookup.GetString(-1159789616));
    }

    void Load(object sender, RoutedEventArgs e)
    {
        // The title and the data go to the tree first, and ConstructTree runs last.
        m_listDialogTreeView.SetTitle(GetTitle());
        m_listDialogTreeView.LoadData(GetItems());
        m_listDialogTreeView.ConstructTree();
    }

    // The search text
    public string GetSearchText()
    {
        // The dialog keeps no copy of its own: the search text, the selectors and the confirmed
        // flag are held by the tree view.
        return m_listDialogTreeView.GetSearchText();
    }

    public void SetSearchText(string searchText)
    {
        m_listDialogTreeView.SetSearchText(searchText);
    }

    // The image selector
    public Func<T, ImageSource> GetImageSelector()
    {
        return m_listDialogTreeView.GetImageSelector();
    }

    public void SetImageSelector(Func<T, ImageSource> imageSelector)
    {
        m_listDialogTreeView.SetImageSelector(imageSelector);
    }

    // The display text selector
    public Func<T, string> GetDisplayTextSelector()
    {
        return m_listDialogTreeView.GetDisplayTextSelector();
    }

    public void SetDisplayTextSelector(Func<T, string> displayTextSelector)
    {
        m_listDialogTreeView.SetDisplayTextSelector(displayTextSelector);
    }

    // Was the selection confirmed?
    public bool GetConfirmed()
    {
        return m_listDialogTreeView.GetConfirmed();
    }

    // Called when the tree reports a failure
    void OnFailure(object sender, FailureEventArgs e)
    {
        // Shows the message and exception carried by the failure arguments in the standard error
        // dialog.
        Views.CustomDialog.ShowError(e.GetMessage(), e.GetException());
    }

    // Shows the dialog
    public static bool ShowSelection(IList<T> items, string caption, string searchText, string title, Func<T, ImageSource> imageSelector, Func<T, string> displayTextSelector, Window owner)
    {
        var dlg = new SelectionDialog<T>();
        dlg.SetItems(items);
        dlg.SetTitle(caption);
        dlg.SetImageSelector(imageSelector);
        dlg.SetDisplayTextSelector(displayTextSelector);
        dlg.Owner = owner;
        // A null or empty search text or title is skipped, leaving the tree's search text or the
        // window's title unchanged.
        if (!string.IsNullOrEmpty(searchText))
        {
            dlg.SetSearchText(searchText);
        }

        if (!string.IsNullOrEmpty(title))
        {
            dlg.Title = title;
        }

        dlg.ShowDialog();
        // The bool? from ShowDialog is discarded; the result comes from the tree's confirmed flag
        // instead.
        return dlg.GetConfirmed();
    }
}
