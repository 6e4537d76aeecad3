/*
 * Declares a Quartz scheduler wrapper that also listens to scheduler events and exposes jobs as a
 * change-set stream keyed by JobKey.
 */
using DynamicData;
using Quartz;

namespace QBSync.Services;

public interface ISchedulerService : ISchedulerListener
{
    bool IsRunning { get; }

    IObservable<IChangeSet<JobKey, string>> Jobs();

    Task<IScheduler> GetScheduler();
    Task InitializeAsync();
    Task StartAsync();
    Task StopAsync();
}
