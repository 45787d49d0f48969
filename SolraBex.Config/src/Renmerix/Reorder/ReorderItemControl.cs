namespace Renmerix.Reorder;
using CSContracts.Util;
using Renmerix.Util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

/// <summary>
/// A control to show the list item with the reorder buttons
/// </summary>
internal class ReorderItemControl : Border
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ReorderItemControl"/> class.
	/// </summary>
	public ReorderItemControl()
	{
		// AllowDrop is set on the border and on every child, so a drop is accepted wherever the
		// pointer lands on the row.
		AllowDrop = true;
		Background = (Brush)this.FindResource("NormalBackgroundBrush");
		BorderThickness = new Thickness(1);
		CornerRadius = new CornerRadius(2);
		BorderBrush = (Brush)this.FindResource("NormalBorderBrush");
		_grid = new Grid { AllowDrop = true };
		// The columns are the image (auto width), the text (fills the remaining space) and the
		// reorder buttons (fixed at 58).
		_grid.AddGridColumns(GridLength.Auto,
			new GridLength(1, GridUnitType.Star),
			new GridLength(58));
		this.Child = _grid;

		_image = ControlFactories.CreateImage(null,
			16, 16,
			new Thickness(5, 5, 0, 5),
			HorizontalAlignment.Left, VerticalAlignment.Center);
		_image.AllowDrop = true;
		_image.AddToGrid(_grid, 0, 0, 1, 1);

		_tbText = ControlFactories.CreateTextBlock(string.Empty,
			new Thickness(5),
			HorizontalAlignment.Stretch);
		_tbText.AllowDrop = true;
		_tbText.AddToGrid(_grid, 1, 0, 1, 1);

		_reorderZone = new ReorderZone
		{
			Orientation = Orientation.Horizontal,
			Margin = new Thickness(5)
		};
		_reorderZone.PreviewMouseDown += new MouseButtonEventHandler(reorderZone_PreviewMouseDown);
		_reorderZone.PreviewGotKeyboardFocus += reorderZone_PreviewGotKeyboardFocus;
		_reorderZone.MoveUpRequest += reorderZone_MoveUpRequest;
		_reorderZone.MoveDownRequest += reorderZone_MoveDownRequest;
		_reorderZone.DragRequest += reorderZone_DragRequest;
		_reorderZone.AddToGrid(_grid, 2, 0, 1, 1);
		// The image starts empty, and the Image setter then hides it so its column collapses to
		// zero width.
		Image = null;
	}

	/// <summary>
	/// Handles the PreviewGotKeyboardFocus event of the reorderZone control.
	/// </summary>
	/// <param name="sender">The <see cref="object"/> instance containing the event data.</param>
	/// <param name="e">The <see cref="KeyboardFocusChangedEventArgs"/> instance containing the event data.</param>
	private void reorderZone_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
	{
		// Moving keyboard focus onto the reorder buttons also selects the row, so tabbing keeps
		// the selection in step.
		IsSelected = true;
	}

	/// <summary>
	/// Handles the PreviewMouseDown event of the reorderZone control.
	/// </summary>
	/// <param name="sender">The <see cref="object"/> instance containing the event data.</param>
	/// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
	void reorderZone_PreviewMouseDown(object sender, MouseButtonEventArgs e)
	{
		// This is a Preview handler, so the row is selected even when a button inside the zone
		// handles the mouse-down itself.
		IsSelected = true;
	}

	/// <summary>
	/// Handles the MoveUpRequest event of the reorderZone control.
	/// </summary>
	/// <param name="sender">The <see cref="object"/> instance containing the event data.</param>
	/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
	void reorderZone_MoveUpRequest(object sender, EventArgs e)
	{
		OnMoveUpRequest(e);
	}

	/// <summary>
	/// Handles the MoveDownRequest event of the reorderZone control.
	/// </summary>
	/// <param name="sender">The <see cref="object"/> instance containing the event data.</param>
	/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
	void reorderZone_MoveDownRequest(object sender, EventArgs e)
	{
		OnMoveDownRequest(e);
	}

	/// <summary>
	/// Handles the DragRequest event of the reorderZone control.
	/// </summary>
	/// <param name="sender">The <see cref="object"/> instance containing the event data.</param>
	/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
	void reorderZone_DragRequest(object sender, EventArgs e)
	{
		OnDragRequest(e);
	}

	/// <summary>
	/// Gets or sets the image.
	/// </summary>
	/// <value>
	/// The image.
	/// </value>
	public ImageSource Image
	{
		get
		{
			return _image.Source;
		}
		set
		{
			_image.Source = value;
			// The image is visible only while it has a source, so rows without an icon do not keep
			// an empty gap.
			WpfUtil.SetVisibility(_image.Source != null, _image);
		}
	} readonly Image _image;

	/// <summary>
	/// Gets or sets the image tool tip.
	/// </summary>
	/// <value>
	/// The image tool tip.
	/// </value>
	public object ImageToolTip
	{
		get
		{
			return _image.ToolTip;
		}
		set
		{
			_image.ToolTip = value;
		}
	}

	/// <summary>
	/// Gets or sets the text.
	/// </summary>
	/// <value>
	/// The text.
	/// </value>
	public string Text
	{
		get
		{
			return _tbText.Text;
		}
		set
		{
			_tbText.Text = value;
		}
	} readonly TextBlock _tbText;

	/// <summary>
	/// Gets or sets the foreground.
	/// </summary>
	/// <value>
	/// The foreground.
	/// </value>
	public Brush Foreground
	{
		get
		{
			return _tbText.Foreground;
		}
		set
		{
			_tbText.Foreground = value;
		}
	}

	/// <summary>
	/// Gets or sets the style of the font.
	/// </summary>
	/// <value>
	/// The style of the font.
	/// </value>
	public FontStyle FontStyle
	{
		get
		{
			return _tbText.FontStyle;
		}
		set
		{
			_tbText.FontStyle = value;
		}
	}

	/// <summary>
	/// Sets the visibility of buttons.
	/// </summary>
	/// <param name="canMoveDown">if set to <c>true</c> [can move down].</param>
	/// <param name="canMoveUp">if set to <c>true</c> [can move up].</param>
	public void SetVisibilityOfControls(bool canMoveDown, bool canMoveUp)
	{
		_reorderZone.SetVisibilityOfControls(canMoveDown, canMoveUp);
	}

	/// <summary>
	/// Focuses the up.
	/// </summary>
	public void FocusUp()
	{
		_reorderZone.FocusUp();
	}
	/// <summary>
	/// Focuses the down.
	/// </summary>
	public void FocusDown()
	{
		_reorderZone.FocusDown();
	}

	/// <summary>
	/// Gets or sets a value indicating whether this control is selected in
	/// the list.
	/// </summary>
	public bool IsSelected
	{
		get
		{
			return _isSelected;
		}
		set
		{
			// Assigning the same value does nothing. Without this check, each repeat would focus
			// the up button and raise Selected again.
			if (_isSelected == value)
			{
				return;
			}
			_isSelected = value;
			_grid.Background = (_isSelected ?
				(Brush)this.FindResource("SelectedBackgroundBrush") :
				(Brush)this.FindResource("NormalBackgroundBrush"));
			if (_isSelected)
			{
				// Selecting a row moves keyboard focus to its up button, and this happens before
				// Selected is raised.
				FocusUp();
				OnSelected(EventArgs.Empty);
			}
		}
	} bool _isSelected;

	#region OnMouse*
	/// <summary>
	/// Called inside this class when [mouse down].
	/// </summary>
	/// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
	protected override void OnMouseDown(MouseButtonEventArgs e)
	{
		base.OnMouseDown(e);
		// The row is selected on any mouse button, but only a left press records a start point for
		// dragging.
		IsSelected = true;
		if (e.LeftButton == MouseButtonState.Pressed)
		{
			_ptStartMove = e.GetPosition(this);
		}
		// The event is marked handled so the mouse-down does not bubble up to the parent list.
		e.Handled = true;
	}

	/// <summary>
	/// Called when [mouse up].
	/// </summary>
	/// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
	protected override void OnMouseUp(MouseButtonEventArgs e)
	{
		// Releasing the button clears the start point, so a later move without a new press never
		// starts a drag.
		_ptStartMove = null;
		base.OnMouseUp(e);
	}

	/// <summary>
	/// Called when [mouse move].
	/// </summary>
	/// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
	protected override void OnMouseMove(MouseEventArgs e)
	{
		if (e.LeftButton == MouseButtonState.Pressed &&
			_ptStartMove != null)
		{
			// I think by default, windows checks to see if there is a X% change in the
			// cursor position since the last MouseDown event. But it doesn't seem very accurate
			// so I will just be aggressive here.
			if (ControlsUtil.IsBigMouseMove(e.GetPosition(this), _ptStartMove.Value))
			{
				// The start point is cleared before the event is raised, so one press produces at
				// most one BigMouseMove.
				_ptStartMove = null;
				OnBigMouseMove(e);
			}
		}
	}
	/// <summary>
	/// Occurs when [big mouse move].
	/// </summary>
	public event MouseEventHandler BigMouseMove;

	/// <summary>
	/// Called when [big mouse move].
	/// </summary>
	/// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
	protected virtual void OnBigMouseMove(MouseEventArgs e)
	{
		if (BigMouseMove != null)
		{
			BigMouseMove(this, e);
		}
	}
	#endregion OnMouse*

	#region Events & Event Handlers
	/// <summary>
	/// Occurs when [selected].
	/// </summary>
	public event EventHandler Selected;
	/// <summary>
	/// Occurs when [move up request].
	/// </summary>
	public event EventHandler MoveUpRequest;
	/// <summary>
	/// Occurs when [move down request].
	/// </summary>
	public event EventHandler MoveDownRequest;
	/// <summary>
	/// Occurs when [drag request].
	/// </summary>
	public event EventHandler DragRequest;

	/// <summary>
	/// Called when [selected].
	/// </summary>
	/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
	protected virtual void OnSelected(EventArgs e)
	{
		if (Selected != null)
		{
			Selected(this, e);
		}
	}

	/// <summary>
	/// Called when [move up request].
	/// </summary>
	/// <param name="e">The <see cref="EventArgs"/>> instance containing the event data.</param>
	protected virtual void OnMoveUpRequest(EventArgs e)
	{
		if (MoveUpRequest != null)
		{
			MoveUpRequest(this, e);
		}
	}

	/// <summary>
	/// Called when [move down request].
	/// </summary>
	/// <param name="e">The <see cref="EventArgs"/>> instance containing the event data.</param>
	protected virtual void OnMoveDownRequest(EventArgs e)
	{
		if (MoveDownRequest != null)
		{
			MoveDownRequest(this, e);
		}
	}

	/// <summary>
	/// Called when [drag request].
	/// </summary>
	/// <param name="e">The <see cref="EventArgs"/>> instance containing the event data.</param>
	protected virtual void OnDragRequest(EventArgs e)
	{
		if (DragRequest != null)
		{
			DragRequest(this, e);
		}
	}
	#endregion

	readonly ReorderZone _reorderZone;
	readonly Grid _grid;

	/// <summary>
	/// This is null unless the left button was pressed on this row and no drag has started since
	/// that press.
	/// </summary>
	Point? _ptStartMove;
}
