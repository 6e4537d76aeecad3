using System.Reactive;
using System.Reactive.Linq;

using ReactiveUI;

namespace QBSync;

/// <summary>
/// Shared prompts raised by view models; a view registers handlers so the prompt can be shown
/// without the view model referencing any window.
/// </summary>
public static class Interactions
{
    public static Interaction<string, Unit> Info { get; } = new();
    public static Interaction<string, Unit> Error { get; } = new();
    public static Interaction<string, bool> Confirm { get; } = new();

    /// <summary>
    /// The returned disposable removes the handler, so views should dispose it when they close.
    /// </summary>
    public static IDisposable RegisterDialogHandler<TInput, TOutput>(
        this Interaction<TInput, TOutput> interaction,
        Action<InteractionContext<TInput, TOutput>> handler)
    {
        // Wrap the synchronous handler in a Unit-returning observable that runs
        // on the main thread scheduler.
        return interaction.RegisterHandler(context => Observable.Start(
            () => handler(context),
            RxApp.MainThreadScheduler));
    }
}
