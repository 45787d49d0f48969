using System;
using System.Windows.Input;

/// <summary>
/// Implements a command that encapsulates <see cref="Action{T}"/> and <see cref="Func{T,TResult}"/> delegates,
/// enabling them to be bound to UI events in WPF via the <see cref="ICommand"/> interface.
/// </summary>
/// <remarks>Use this class to expose command logic from a view model for binding to buttons, menu items, or
/// other command-enabled controls with minimal boilerplate. The command supports optional execution predicates and
/// notifies any attached controls of availability changes via the <see cref="CanExecuteChanged"/> event.</remarks>
public sealed class RelayCommand : ICommand
{
    /// <summary>
    /// Represents a command (association of execution logic) that can be bound to UI elements in WPF via the ICommand interface.
    /// </summary>
    /// <remarks>Use the RelayCommand to expose execute and can-execute logic to the command routing
    /// system in MVVM applications. All subscribers to the CanExecuteChanged event will be notified when the execution
    /// availability changes.</remarks>
    /// <param name="canExecute">The function that determines whether the command can execute in its current state. The parameter is the command
    /// parameter.</param>
    /// <param name="execute">The action to execute when the command is invoked. The parameter is the command parameter.</param>
    public RelayCommand(Func<object, bool> canExecute, Action<object> execute)
    {
        // Both delegates are stored as given and invoked without a null check, so each must be
        // non-null for CanExecute and Execute to work.
        _canExecute = canExecute;
        _execute = execute;
    }

    /// <summary>
    /// The predicate receives the raw command parameter, which may be null when a control binds no
    /// parameter.
    /// </summary>
    private readonly Func<object, bool> _canExecute;
    private readonly Action<object> _execute;

    /// <summary>
    /// A shared default instance of the command.
    /// </summary>
    private static readonly RelayCommand DefaultCommand = new(_ => true, _ => { });

    /// <summary>
    /// A shared command that can never execute, for choices that have nothing to run.
    /// </summary>
    public static readonly RelayCommand Disabled = new(_ => false, _ => { });

    /// <summary>
    /// Determines whether the command can execute with the specified parameter.
    /// </summary>
    /// <param name="parameter">An optional data object used by the command's logic to determine whether it can run.</param>
    /// <returns>true if the command can execute with the given parameter; otherwise, false.</returns>
    public bool CanExecute(object? parameter) => _canExecute(parameter);

    /// <summary>
    /// Executes the command with an optional parameter provided by the caller.
    /// </summary>
    /// <param name="parameter">An optional data object that is used by the command. When invoked from a UI control, this value is typically
    /// the command parameter specified in the binding.</param>
    public void Execute(object? parameter) => _execute(parameter);

    /// <summary>
    /// Occurs when changes affect whether the command should execute.
    /// </summary>
    public event EventHandler CanExecuteChanged
    {
        // Handlers are forwarded to CommandManager.RequerySuggested, so availability is re-queried
        // whenever WPF suggests a requery, with no per-instance raise method.
        add => CommandManager.RequerySuggested += value;
        // Unsubscribing must pass the same delegate instance that was added, or the handler stays
        // attached to the static event.
        remove => CommandManager.RequerySuggested -= value;
    }
}
