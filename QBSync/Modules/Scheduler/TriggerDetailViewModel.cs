/*
 * View model for one Quartz trigger, found by Name in the default group. Preview reads the live
 * trigger from the scheduler and passes it to a preview dialog. Delete asks for confirmation and
 * then unschedules the trigger. Errors from either command go to HandleError.
 */
using System.Reactive;
using System.Reactive.Linq;
using Quartz;
using QBSync.Core;

namespace QBSync.Modules.Scheduler
{
    public class TriggerDetailViewModel : BaseViewModel
    {
        private readonly ISchedulerFactory _schedulerFactory;
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTimeOffset? LastFireTime { get; set; }
        public DateTimeOffset? NextFireTime { get; set; }
        public ReactiveUI.ReactiveCommand<Unit, Unit> Preview { get; }
        public ReactiveUI.ReactiveCommand<Unit, Unit> Delete { get; }

        public TriggerDetailViewModel(ISchedulerFactory schedulerFactory)
        {
            _schedulerFactory = schedulerFactory;

            // Subscribing to ThrownExceptions keeps a failing command from escalating to
            // ReactiveUI's default exception handler.
            Preview = ReactiveUI.ReactiveCommand.CreateFromTask(PreviewImpl);
            Preview.Subscribe(_ => { });
            Preview.ThrownExceptions.Subscribe(HandleError);

            Delete = ReactiveUI.ReactiveCommand.CreateFromTask(DeleteImpl);
            Delete.Subscribe(_ => { });
            Delete.ThrownExceptions.Subscribe(HandleError);
        }

        private async Task DeleteImpl()
        {
            // Ask for confirmation and stop if response if not OK
            if (await Interactions.Confirm.Handle($"Delete '{Name}'?"))
            {
                // Get scheduler
                var scheduler = await _schedulerFactory.GetScheduler();
                // Unscheduling removes the trigger from the scheduler. A TriggerListViewModel
                // listening at that moment gets JobUnscheduled and drops this entry.
                await scheduler.UnscheduleJob(new TriggerKey(Name));
            }
        }

        private async Task PreviewImpl()
        {
            // Get trigger
            var scheduler = await _schedulerFactory.GetScheduler();
            // If the trigger was deleted after the list was loaded, GetTrigger returns null and
            // this becomes an error reported through HandleError.
            var trigger = await scheduler.GetTrigger(new TriggerKey(Name)) ?? throw new Exception($"Trigger '{Name}' not found.");
            await Dialogs.ShowPreviewDialog.Handle(trigger);
        }
    }
}
