/*
 * Drives a QuickBooks test screen through a manager object it creates itself: it connects, sends
 * request XML and shows the response. Connect loads the settings and opens a session using
 * AppName, the effective company file and the read-only flag. Its success sets IsConnected, which
 * enables Disconnect and ProcessRequest and refreshes the company file and version shown. Errors
 * from every command are logged and passed to the shared error interaction.
 */
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using QBSync.Interfaces;
using QBSync.Modules.Quickbooks;
using QBSync.Resources;
using QuickbooksLib;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;

namespace QBSync.Modules.Tester;

public class TesterViewModel : ReactiveObject, IEnableLogger
{
    string _AppName = "QBSync";

    public string AppName
    {
        get => _AppName;
        set => this.RaiseAndSetIfChanged(ref _AppName, value);
    }

    bool _IsReadonly;

    public bool IsReadonly
    {
        get => _IsReadonly;
        set => this.RaiseAndSetIfChanged(ref _IsReadonly, value);
    }

    bool _IsConnected;

    public bool IsConnected
    {
        get => _IsConnected;
        set => this.RaiseAndSetIfChanged(ref _IsConnected, value);
    }

    string? _RequestXml;

    public string? RequestXml
    {
        get => _RequestXml;
        set => this.RaiseAndSetIfChanged(ref _RequestXml, value);
    }

    public ReactiveCommand<Unit, Unit> Connect { get; }

    public ReactiveCommand<Unit, Unit> Disconnect { get; }

    public ReactiveCommand<Unit, string> ProcessRequest { get; }


    readonly ObservableAsPropertyHelper<string?> _CurrentCompanyFile;
    public string? CurrentCompanyFile => _CurrentCompanyFile.Value;

    readonly ObservableAsPropertyHelper<string?> _LatestVersion;

    public string? LatestVersion => _LatestVersion.Value;

    readonly ObservableAsPropertyHelper<string?> _ResponseXml;
    public string? ResponseXml => _ResponseXml.Value;

    readonly IQuickbooksManager _quickbooksManager;

    readonly IQuickbooksSettingsProvider _quickbooksSettings;

    public TesterViewModel(IQuickbooksSettingsProvider quickbooksSettings)
    {
        _quickbooksSettings = quickbooksSettings;
        _quickbooksManager = new QuickbooksLib.QuickbooksManager();
        // Recomputed whenever IsConnected or AppName changes, so one predicate can read both
        // current values; for example, not connected with AppName "QBSync" gives true, while a
        // blank name gives false.
        var canConnect = Observable.Merge(
                this.WhenAnyValue(i => i.IsConnected).Select(_ => Unit.Default),
                this.WhenAnyValue(i => i.AppName).Select(_ => Unit.Default))
            .Select(_ => !IsConnected && !string.IsNullOrWhiteSpace(AppName));
        Connect = ReactiveCommand.CreateFromTask(ConnectImpl, canConnect);
        // IsConnected turns true only after ConnectImpl completes without throwing, so a failed
        // connect leaves it false.
        Connect.Subscribe(_ => IsConnected = true);
        Connect.ThrownExceptions.Subscribe(HandleError);
        var canDisconnect = this.WhenAnyValue(i => i.IsConnected);
        Disconnect = ReactiveCommand.Create(DisconnectImpl, canDisconnect);
        Disconnect.Subscribe(_ => IsConnected = false);
        Disconnect.ThrownExceptions.Subscribe(HandleError);
        var canProcess = Observable.Merge(
                this.WhenAnyValue(i => i.IsConnected).Select(_ => Unit.Default),
                this.WhenAnyValue(i => i.RequestXml).Select(_ => Unit.Default))
            .Select(_ => IsConnected && !string.IsNullOrWhiteSpace(RequestXml));
        ProcessRequest = ReactiveCommand.Create<string>(ProcessRequestImpl, canProcess);
        ProcessRequest.ThrownExceptions.Subscribe(HandleError);
        // The company file and version are read again from the manager each time IsConnected
        // changes, so they follow the session being opened or closed.
        _CurrentCompanyFile = this.WhenAnyValue(i => i.IsConnected)
            .Select(_ => _quickbooksManager.CurrentCompanyFile)
            .ToProperty(this, i => i.CurrentCompanyFile);

        _LatestVersion = this.WhenAnyValue(i => i.IsConnected)
            .Select(_ => _quickbooksManager.LatestSupportedVersion)
            .ToProperty(this, i => i.LatestVersion);
        // ResponseXml keeps the last successful response; a request that throws goes to
        // HandleError and leaves it unchanged.
        _ResponseXml = ProcessRequest.ToProperty(this, i => i.ResponseXml);
    }

    private void HandleError(Exception ex)
    {
        this.Log().Error(ex);
        // The interaction's result is ignored; subscribing is what sends the message to its
        // handler.
        Interactions.Error.Handle(ex.Message).Subscribe();
    }

    private async Task ConnectImpl()
    {
        // Settings are loaded on every connect, so edits to them take effect at the next connect.
        var settings = await _quickbooksSettings.Load();
        _quickbooksManager.Connect(AppName, settings.EffectiveCompanyFile, IsReadonly);
    }

    private void DisconnectImpl()
    {
        _quickbooksManager.Disconnect();
    }

    private string ProcessRequestImpl()
    {
        return _quickbooksManager.HandleRequest(RequestXml);
    }

    /// <summary>
    /// The screen can close only after disconnecting.
    /// </summary>
    public bool CanClose => !IsConnected;
}
