namespace Renmerix.Reorder;
using CSContracts.Util;
using Renmerix.Util;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

/// <summary>
/// A lightweight Renmerix-styled list for reordering a list underneath.
/// </summary>
/// <typeparam name="T">The type of objects to reorder.</typeparam>
internal class ReorderDialog<T> : Dialog where T : class
{
	/// <summary>
	/// Gets the items source.
	/// </summary>
	/// <value>
	/// The items source.
	/// </value>
	public IList<T> ItemsSource
	{ get; private set; }

	/// <summary>
	/// Gets the name of the text property.
	/// </summary>
	/// <value>
	/// The name of the text property.
	/// </value>
	public string TextPropertyName
	{ get; private set; } = string.Empty;

	/// <summary>
	/// Initializes a new instance of the <see cref="ReorderDialog{T}" /> class.
	/// </summary>
	public ReorderDialog()
	{
		// The Close button is docked before the list, so the list fills the space left above it.
		var layout = ControlFactories.CreateDockPanel();
		Content = layout;

		var btnClose = ControlFactories.CreateButton("Close", 75, 24, new Thickness(10));
		// IsCancel lets Escape close the dialog. No DialogResult is used; the caller reads
		// HasChanges instead.
		btnClose.IsCancel = true;
		DockPanel.SetDock(btnClose, Dock.Bottom);
		layout.Children.Add(btnClose);

		_ctlItems = new ReorderItemsControl<T>();
		// Errors from list operations are routed to the dialog's HandleException together with the
		// name of the operation.
		_ctlItems.OperationException += new OperationExceptionEventHandler(ctlItems_OperationException);
		var brdrItems = ControlFactories.CreateBorder(_ctlItems,
			"NormalBackgroundBrush",
			"NormalBorderBrush",
			null,
			new Thickness(10, 10, 10, 0),
			new CornerRadius(2));
		DockPanel.SetDock(brdrItems, Dock.Top);
		layout.Children.Add(brdrItems);
		// The list is filled on Loaded, not in the constructor, because ShowDialog sets
		// ItemsSource and TextPropertyName with an object initializer, after the constructor has
		// run.
		Loaded += window_Loaded;
	} private ReorderItemsControl<T> _ctlItems;

	/// <summary>
	/// Called when [initialized].
	/// </summary>
	/// <param name="e">The <see cref="System.EventArgs" /> instance
	/// containing the event data.</param>
	protected override void OnInitialized(EventArgs e)
	{
		base.OnInitialized(e);
		this.Width = 400;
		this.Height = 380;
		// The minimum size equals the starting size, so the window can grow but never shrink below
		// 400 by 380.
		this.MinWidth = this.Width;
		this.MinHeight = this.Height;
		this.ResizeMode = ResizeMode.CanResizeWithGrip;
		this.SizeToContent = SizeToContent.Manual;
		this.Background = (Brush)this.FindResource("DialogBackgroundBrush");
	}

	/// <summary>
	/// Handles the Loaded event of the window control.
	/// </summary>
	private void window_Loaded(object sender, RoutedEventArgs e)
	{
		WpfUtil.RemoveWindowMaximizeButton(this);
		WpfUtil.RemoveWindowMinimizeButton(this);
		// TextPropertyName must be set before ItemsSource so that Refresh builds every row with
		// the right text.
		_ctlItems.TextPropertyName = TextPropertyName;
		_ctlItems.ItemsSource = ItemsSource;
		_ctlItems.Refresh();
	}

	/// <summary>
	/// Gets / Sets the text to use of "Untitled".
	/// </summary>
	public string UntitledText
	{
		get
		{
			// UntitledText, GetImageCallback and GetImageToolTipCallback forward to the inner
			// control, which is created in the constructor. That is why they can be set in the
			// object initializer before the dialog loads.
			return _ctlItems.UntitledText;
		}
		set
		{
			_ctlItems.UntitledText = value;
		}
	}

	/// <summary>
	/// Gets / Sets the function to call to get the ImageSource of
	/// each item.
	/// </summary>
	public Func<T, ImageSource> GetImageCallback
	{
		get
		{
			return _ctlItems.GetImageCallback;
		}
		set
		{
			_ctlItems.GetImageCallback = value;
		}
	}

	/// <summary>
	/// Gets / Sets the function to call to get the ToolTip for each image
	/// of each item.
	/// </summary>
	public Func<T, string> GetImageToolTipCallback
	{
		get
		{
			return _ctlItems.GetImageToolTipCallback;
		}
		set
		{
			_ctlItems.GetImageToolTipCallback = value;
		}
	}

	/// <summary>
	/// Gets a boolean indicating if there are changes.
	/// </summary>
	public bool HasChanges
	{
		get
		{
			return _ctlItems.HasChanges;
		}
	}

	/// <summary>
	/// Handles the OperationException event of the ctlItems control.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="OperationExceptionEventArgs"/>
	/// instance containing the event data.</param>
	void ctlItems_OperationException(object sender, OperationExceptionEventArgs e)
	{
		HandleException(e.Exception, e.Operation);
	}

	/// <summary>
	/// Shows the dialog and returns true if the list has changed.
	/// </summary>
	/// <param name="itemsSource">The items being displayed.</param>
	/// <param name="textPropertyName">The properyname of <typeparamref name="T">T</typeparamref> that
	/// will be displayed for each item.</param>
	/// <param name="untitledText">The text to use instead of "Untitled".</param>
	/// <param name="title">The title of the window.</param>
	/// <param name="getImageCallback">A delegate used to return each item's
	/// image. This can return `null` to have no image for the item.</param>
	/// <param name="getImageToolTipCallback">A delegate used to return each item's
	/// image's tooltip.</param>
	/// <param name="owner">An optinoal owner for this window or `null` to
	/// center it on the screen.</param>
	public static bool ShowDialog(
		IList<T> itemsSource,
		string textPropertyName = "Name",
		string untitledText = null,
		string title = null,
		Func<T, ImageSource> getImageCallback = null,
		Func<T, string> getImageToolTipCallback = null,
		Window owner = null)
	{
		var dialog = new ReorderDialog<T>
		{
			ItemsSource = itemsSource,
			TextPropertyName = textPropertyName,
			GetImageCallback = getImageCallback,
			GetImageToolTipCallback = getImageToolTipCallback,
			Owner = owner
		};
		// A null or empty value keeps the control's own default text instead of overwriting it.
		if (!string.IsNullOrEmpty(untitledText))
		{
			dialog.UntitledText = untitledText;
		}
		if (!string.IsNullOrEmpty(title))
		{
			dialog.Title = title;
		}
		// This blocks until the dialog closes. The caller's list is rearranged in place through
		// ItemsSource, and the return value only reports whether anything moved.
		dialog.ShowDialog();
		return dialog.HasChanges;
	}
}
