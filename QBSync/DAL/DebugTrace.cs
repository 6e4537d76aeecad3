/*
 * Implements RepoDb's ITrace with every hook empty: the two synchronous callbacks do nothing and
 * the two async ones return an already completed task, so commands run with no tracing work added.
 */
using Newtonsoft.Json;

using NLog;

using RepoDb;
using RepoDb.Interfaces;

namespace QBSync.DAL;

public class DebugTrace : ITrace
{
	public void BeforeExecution(CancellableTraceLog log) { }

	public void AfterExecution<TResult>(ResultTraceLog<TResult> log) { }

	public Task BeforeExecutionAsync(CancellableTraceLog log,
		CancellationToken cancellationToken = new CancellationToken())
	{
		return Task.CompletedTask;
	}

	public Task AfterExecutionAsync<TResult>(ResultTraceLog<TResult> log, CancellationToken cancellationToken = new CancellationToken())
	{
		return Task.CompletedTask;
	}
}
