/*
 * Keeps a list of detail view models for the triggers attached to one Quartz job, named by JobName
 * in the default group. On activation it registers itself as a scheduler listener and runs Load,
 * whose result replaces the Triggers collection in one batch. On deactivation it unregisters.
 * While registered, a JobUnscheduled event runs Remove with the trigger's name, which finds the
 * matching entry and drops it, so deleting from a detail view updates this list. Every other
 * listener callback does nothing.
 */
using System.Reactive;
using System.Reactive.Linq;
using DynamicData.Binding;
using Quartz;
using QBSync.Core;

namespace QBSync.Modules.Scheduler
{
    public class TriggerListViewModel : BaseViewModel, ISchedulerListener
    {
        private readonly ISchedulerFactory _schedulerFactory;

        public string JobName { get; }
        public ReactiveUI.ReactiveCommand<Unit, IEnumerable<TriggerDetailViewModel>> Load { get; }
        public ReactiveUI.ReactiveCommand<string, TriggerDetailViewModel> Remove { get; }
        /// <summary>
        /// Bound collection, changed only inside the Load and Remove subscriptions.
        /// </summary>
        public ObservableCollectionExtended<TriggerDetailViewModel> Triggers { get; } = new ObservableCollectionExtended<TriggerDetailViewModel>();

        public TriggerListViewModel(ISchedulerFactory schedulerFactory, string jobName)
        {
            _schedulerFactory = schedulerFactory;

            JobName = jobName;

            Load = ReactiveUI.ReactiveCommand.CreateFromTask(LoadImpl);
            Load.Subscribe(result =>
            {
                // SuspendNotifications batches the clear and the add, so observers see one reset
                // instead of one event per item. Disposing at the end of the lambda releases it.
                using var _ = Triggers.SuspendNotifications();
                Triggers.Clear();
                Triggers.AddRange(result);
            });
            Load.ThrownExceptions.Subscribe(HandleError);

            // Remove works in two steps: RemoveImpl only looks up the entry, and the subscription
            // changes the collection.
            Remove = ReactiveUI.ReactiveCommand.Create<string, TriggerDetailViewModel>(RemoveImpl);
            Remove.Subscribe(trigger =>
            {
                // Null means no entry has that name, for example a trigger of another job, since
                // the listener hears about every unscheduled trigger in the scheduler.
                if (trigger is null) return;
                using var _ = Triggers.SuspendNotifications();
                Triggers.Remove(trigger);
            });
        }

        /// <summary>
        /// Fire times are converted from UTC to local time and stay null when Quartz reports none,
        /// such as a trigger that has never fired.
        /// </summary>
        private async Task<IEnumerable<TriggerDetailViewModel>> LoadImpl()
        {
            var scheduler = await _schedulerFactory.GetScheduler();
            var infos = await scheduler.GetTriggersOfJob(new JobKey(JobName));
            // Each trigger becomes a new detail view model that shares the same factory. ToList
            // materialises the sequence, so the collection holds these exact instances and not a
            // lazy query that runs again on each enumeration.
            return infos.Select(i => new TriggerDetailViewModel(_schedulerFactory)
            {
                Name = i.Key.Name,
                Description = i.Description,
                LastFireTime = i.GetPreviousFireTimeUtc()?.ToLocalTime(),
                NextFireTime = i.GetNextFireTimeUtc()?.ToLocalTime()
            }).ToList();
        }

        private TriggerDetailViewModel RemoveImpl(string triggerName)
        {
            // Matches by name only and takes the first match. Returns null when nothing matches.
            return Triggers.FirstOrDefault(i => i.Name == triggerName);
        }

        protected override async Task HandleActivation(System.Reactive.Disposables.CompositeDisposable disposable)
        {
            var scheduler = await _schedulerFactory.GetScheduler();
            // The view listens only while active. Triggers removed while it is inactive drop out
            // through the fresh Load on the next activation.
            scheduler.ListenerManager.AddSchedulerListener(this);

            await Load.Execute();
        }

        protected override async Task HandleDeactivation()
        {
            var scheduler = await _schedulerFactory.GetScheduler();
            // Unregistering stops JobUnscheduled from changing this list after deactivation.
            scheduler.ListenerManager.RemoveSchedulerListener(this);
        }
        
        /// <summary>
        /// Only JobUnscheduled is acted on, so newly scheduled triggers appear only after the next
        /// Load.
        /// </summary>
        Task ISchedulerListener.JobScheduled(ITrigger trigger, CancellationToken cancellationToken = default) => Task.CompletedTask;
        async Task ISchedulerListener.JobUnscheduled(TriggerKey triggerKey, CancellationToken cancellationToken = default)
        {
            // The trigger's group is ignored; only its name is matched against the list.
            await Remove.Execute(triggerKey.Name);
        }
        
        Task ISchedulerListener.TriggerFinalized(ITrigger trigger, CancellationToken cancellationToken = default) => Task.CompletedTask;
        Task ISchedulerListener.TriggerPaused(TriggerKey triggerKey, CancellationToken cancellationToken = default) => Task.CompletedTask;
        Task ISchedulerListener.TriggersPaused(string triggerGroup, CancellationToken cancellationToken = default) => Task.CompletedTask;
        Task ISchedulerListener.TriggerResumed(TriggerKey triggerKey, CancellationToken cancellationToken = default) => Task.CompletedTask;
        Task ISchedulerListener.TriggersResumed(string triggerGroup, CancellationToken cancellationToken = default) => Task.CompletedTask;
        Task ISchedulerListener.JobAdded(IJobDetail jobDetail, CancellationToken cancellationToken = default) => Task.CompletedTask;
        Task ISchedulerListener.JobDeleted(JobKey jobKey, CancellationToken cancellationToken = default) => Task.CompletedTask;
        Task ISchedulerListener.JobPaused(JobKey jobKey, CancellationToken cancellationToken = default) => Task.CompletedTask;
        Task ISchedulerListener.JobInterrupted(JobKey jobKey, CancellationToken cancellationToken = default) => Task.CompletedTask;
        Task ISchedulerListener.JobsPaused(string jobGroup, CancellationToken cancellationToken = default) => Task.CompletedTask;
        Task ISchedulerListener.JobResumed(JobKey jobKey, CancellationToken cancellationToken = default) => Task.CompletedTask;
        Task ISchedulerListener.JobsResumed(string jobGroup, CancellationToken cancellationToken = default) => Task.CompletedTask;
        Task ISchedulerListener.SchedulerError(string msg, SchedulerException cause, CancellationToken cancellationToken = default) => Task.CompletedTask;
        Task ISchedulerListener.SchedulerInStandbyMode(CancellationToken cancellationToken = default) => Task.CompletedTask;
        Task ISchedulerListener.SchedulerStarted(CancellationToken cancellationToken = default) => Task.CompletedTask;
        Task ISchedulerListener.SchedulerStarting(CancellationToken cancellationToken = default) => Task.CompletedTask;
        Task ISchedulerListener.SchedulerShutdown(CancellationToken cancellationToken = default) => Task.CompletedTask;
        Task ISchedulerListener.SchedulerShuttingdown(CancellationToken cancellationToken = default) => Task.CompletedTask;
        Task ISchedulerListener.SchedulingDataCleared(CancellationToken cancellationToken = default) => Task.CompletedTask;
    }
}
