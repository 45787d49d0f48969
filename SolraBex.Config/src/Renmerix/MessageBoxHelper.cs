namespace Renmerix;

using Renmerix.CSContracts.Util;
using System;
using System.Windows;

/// <summary>
/// Helper class for showing various dialogs in renmerix
/// </summary>
internal static class MessageBoxHelper 
{
	/// <summary>
	/// Gets or sets a value indicating whether is message box shown.
	/// </summary>
	/// <value>
	/// <c>true</c> if is message box shown; otherwise, <c>false</c>.
	/// </value>
	public static bool IsMessageBoxShown
	{ get; set; } = false;

	/// <summary>
	/// Informations the message box.
	/// </summary>
	/// <param name="message">The message.</param>
	public static void InformationMessageBox(string message)
	{
		// Casting null to Window selects the Window overload, which is the one that raises the
		// shown and closed events.
		InformationMessageBox(message, null as Window);
	}
	/// <summary>
	/// Informations the message box.
	/// </summary>
	/// <param name="message">The message.</param>
	/// <param name="ownerObject">The owner object.</param>
	public static void InformationMessageBox(string message,
		DependencyObject ownerObject = null)
	{
		// Window.GetWindow finds the window that hosts the element, so any control inside a window
		// can stand in as the owner. A null element leaves the box without an owner.
		Window owner = null;
		if (ownerObject != null)
		{
			owner = Window.GetWindow(ownerObject);
		}
		InformationMessageBox(message, owner);
	}

	/// <summary>
	/// Informations the message box.
	/// </summary>
	/// <param name="message">The message.</param>
	/// <param name="owner">The owner.</param>
	public static void InformationMessageBox(string message, Window owner = null)
	{
		// The shown event fires before the flag is set, so a handler still reads false. The flag
		// is cleared before the closed event fires, so a closed handler also reads false.
		OnMessageBoxShown();
		// The box is modal and this call blocks until it closes, so the flag stays true only while
		// the user is looking at it.
		IsMessageBoxShown = true;
		MessageBoxUtil.InformationMessageBox(message, null, owner);
		IsMessageBoxShown = false;
		OnMessageBoxClosed();
	}

	/// <summary>
	/// Errors the message box.
	/// </summary>
	/// <param name="message">The message.</param>
	public static void ErrorMessageBox(string message)
	{ 
		// Casting null to Window selects the Window overload, which is the one that raises the
		// shown and closed events.
		ErrorMessageBox(message, null as Window);
	}
	/// <summary>
	/// Errors the message box.
	/// </summary>
	/// <param name="message">The message.</param>
	/// <param name="ownerObject">The owner object.</param>
	public static void ErrorMessageBox(string message,
		DependencyObject ownerObject = null)
	{
		// This resolves the owner element to its window and hands off to the Window overload,
		// which does the event work.
		Window owner = null;
		if (ownerObject != null)
		{
			owner = Window.GetWindow(ownerObject);
		}
		ErrorMessageBox(message, owner);
	}
	
	/// <summary>
	/// Errors the message box.
	/// </summary>
	/// <param name="message">The message.</param>
	/// <param name="owner">The owner.</param>
	public static void ErrorMessageBox(string message, Window owner = null)
	{
		// The shown event fires before the flag is set, and the flag is cleared before the closed
		// event fires.
		OnMessageBoxShown();
		IsMessageBoxShown = true;
		MessageBoxUtil.ErrorMessageBox(message, null, owner);
		IsMessageBoxShown = false;
		OnMessageBoxClosed();
	} 

	/// <summary>
	/// Yeses the no message box.
	/// </summary>
	/// <param name="message">The message.</param>
	/// <param name="ownerObject">The owner object.</param>
	/// <returns>`true` if user clicked Yes, otherwise `false`.</returns>
	public static bool YesNoMessageBox(string message, DependencyObject ownerObject)
	{
		// This resolves the owner element to its window, then the Window overload shows the box
		// and raises the events.
		Window owner = null;
		if (ownerObject != null)
		{
			owner = Window.GetWindow(ownerObject);
		}
		return YesNoMessageBox(message, owner);
	}

	/// <summary>
	/// Yeses the no message box.
	/// </summary>
	/// <param name="message">The message.</param>
	/// <param name="owner">The owner.</param>
	/// <returns>`true` if user clicked Yes, otherwise `false`.</returns>
	public static bool YesNoMessageBox(string message, Window owner = null)
	{
		// The result is read while the flag is true, and it is returned only after the closed
		// event has fired.
		OnMessageBoxShown();
		IsMessageBoxShown = true;
		var result = MessageBoxUtil.YesNoMessageBox(message, null, owner);
		IsMessageBoxShown = false;
		OnMessageBoxClosed();
		return result;
	}

	/// <summary>
	/// Yeses the no cancel message box.
	/// </summary>
	/// <param name="message">The message.</param>
	/// <param name="owner">The owner.</param>
	/// <returns>`true` if user clicked Yes, `false` if user clicked No, and
	/// `null` if user clicked Cancel.</returns>
	public static bool? YesNoCancelMessageBox(string message, Window owner = null)
	{
		// The result is null when the user picks Cancel, so callers must test for all three
		// states.
		OnMessageBoxShown();
		IsMessageBoxShown = true;
		var result = MessageBoxUtil.YesNoCancelMessageBox(message, null, owner);
		IsMessageBoxShown = false;
		OnMessageBoxClosed();
		return result;
	}

	/// <summary>
	/// Yeses the no cancel message box.
	/// </summary>
	/// <param name="message">The message.</param>
	/// <param name="ownerObject">The owner object.</param>
	/// <returns>
	/// `true` if user clicked Yes, `false` if user clicked No, and `null`
	/// if user clicked Cancel.
	/// </returns>
	public static bool? YesNoCancelMessageBox(string message, DependencyObject ownerObject)
	{
		// This resolves the owner element to its window before calling the Window overload.
		Window owner = null;
		if (ownerObject != null)
		{
			owner = Window.GetWindow(ownerObject);
		}
		// The Window overload sets and clears the flag and raises the shown and closed events.
		return YesNoCancelMessageBox(message, owner);
	}

	/// <summary>
	/// Exceptions the message box.
	/// </summary>
	/// <param name="ex">The ex.</param>
	public static void ExceptionMessageBox(Exception ex)
	{
		// An empty prepend adds no prefix. With a null owner, the Window overload is chosen
		// because Window is the more specific type.
		ExceptionMessageBox(ex, string.Empty, null);
	}
	/// <summary>
	/// Exceptions the message box.
	/// </summary>
	/// <param name="ex">The ex.</param>
	/// <param name="ownerObject">The owner object.</param>
	public static void ExceptionMessageBox(Exception ex,
		DependencyObject ownerObject = null)
	{
		ExceptionMessageBox(ex, string.Empty, ownerObject);
	}

	/// <summary>
	/// Exceptions the message box.
	/// </summary>
	/// <param name="ex">The ex.</param>
	/// <param name="owner">The owner.</param>
	public static void ExceptionMessageBox(Exception ex, Window owner = null)
	{
		ExceptionMessageBox(ex, string.Empty, owner);
	}

	/// <summary>
	/// Exceptions the message box.
	/// </summary>
	/// <param name="ex">The ex.</param>
	/// <param name="prepend">The prepend.</param>
	public static void ExceptionMessageBox(Exception ex, string prepend)
	{
		// Casting null to Window stops the call from being ambiguous between the DependencyObject
		// and Window overloads.
		ExceptionMessageBox(ex, prepend, null as Window);
	}

	/// <summary>
	/// Exceptions the message box.
	/// </summary>
	/// <param name="ex">The ex.</param>
	/// <param name="prepend">The prepend.</param>
	/// <param name="ownerObject">The owner object.</param>
	public static void ExceptionMessageBox(Exception ex, string prepend,
		DependencyObject ownerObject = null)
	{
		Window owner = null;
		if (ownerObject != null)
		{
			owner = Window.GetWindow(ownerObject);
		}
		ExceptionMessageBox(ex, prepend, owner);
	}

	/// <summary>
	/// Exceptions the message box.
	/// </summary>
	/// <param name="ex">The ex.</param>
	/// <param name="prepend">The prepend.</param>
	/// <param name="owner">The owner.</param>
	public static void ExceptionMessageBox(Exception ex, string prepend, Window owner = null)
	{
		// This raises its own shown and closed pair around the ErrorMessageBox call, which raises
		// a second pair inside it. Listeners therefore see two of each, and the flag turns false
		// at the inner close, before the outer closed event.
		OnMessageBoxShown();
		IsMessageBoxShown = true;
		// The message shown comes from the flattened exception, not from the wrapper that was
		// caught.
		ex = HelperUtil.FlattenException(ex);
		var msg = ex.Message;
		// A prepend that is null, empty or only whitespace is ignored. Otherwise it is joined
		// directly to the message with no separator, for example "Save failed: " + "Disk full".
		if (!string.IsNullOrWhiteSpace(prepend))
		{
			msg = prepend + msg;
		}
		MessageBoxHelper.ErrorMessageBox(msg, owner);
		IsMessageBoxShown = false;
		OnMessageBoxClosed();
	}

	/// <summary>
	/// Occurs when [message box shown].
	/// </summary>
	public static event EventHandler MessageBoxShown;
	/// <summary>
	/// Occurs when [message box closed].
	/// </summary>
	public static event EventHandler MessageBoxClosed;

	/// <summary>
	/// Fires the <see cref="MessageBoxShown" /> event.
	/// </summary>
	private static void OnMessageBoxShown()
	{
		// The sender is null because these are static events with no instance behind them.
		if (MessageBoxShown != null)
		{
			MessageBoxShown(null, System.EventArgs.Empty);
		}
	}
	/// <summary>
	/// Fires the <see cref="MessageBoxClosed" /> event.
	/// </summary>
	private static void OnMessageBoxClosed()
	{
		if (MessageBoxClosed != null)
		{
			MessageBoxClosed(null, System.EventArgs.Empty);
		}
	}
}
