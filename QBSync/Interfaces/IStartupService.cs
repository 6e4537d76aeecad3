/*
 * Declares enabling and disabling startup, with state flags; Disable returns a bool.
 */
namespace QBSync.Interfaces;

public interface IStartupService
{
    bool IsEnabled { get; }

    bool IsMachineWide { get; }

    void Enable();

    bool Disable();
}
