/*
 * Holds the list of selectable sync operations and helpers that store per-job settings in Quartz
 * job data. Both settings are kept as strings under two keys: the operation list as a JSON array
 * of OperationOption, and the last run time as an invariant-culture date string. The Set methods
 * write these keys while a job or trigger is being built, or into an existing job's map.
 * GetOperations and GetLastRunOn read them back and treat a missing or empty value as no data
 * rather than failing.
 */
using QBSync.Operations;

using System.Globalization;

using Newtonsoft.Json;

using Quartz;
using Quartz.Impl;

namespace QBSync.Helpers;

public static class OperationHelper
{
	#region Constants

	/** Properties **/

	private static string OperationsKey => "Operations";
	/// <summary>
	/// Every reader and writer here shares these two keys, so renaming one strands values already
	/// saved with existing jobs under the old name.
	/// </summary>
	private static string LastRunOnKey => "LastRunOn";

	#endregion Constants

	/// <summary>
	/// Yields 33 options in a fixed order and builds new objects on each enumeration, so a caller
	/// that edits an option does not change what the next caller gets.
	/// </summary>
	public static IEnumerable<OperationOption> OperationOptions()
	{
		yield return new OperationOption { Name = "Account Cleanup", OperationType = typeof(AccountCleanupOperation) };
		yield return new OperationOption { Name = "Account Sync", OperationType = typeof(AccountSyncOperation) };
		yield return new OperationOption { Name = "Customer Create", OperationType = typeof(CustomerCreateOperation) };
		yield return new OperationOption { Name = "Customer Update", OperationType = typeof(CustomerUpdateOperation) };
		yield return new OperationOption { Name = "Customer Delete", OperationType = typeof(CustomerDeleteOperation) };
		yield return new OperationOption { Name = "Customer Cleanup", OperationType = typeof(CustomerCleanupOperation) };
		yield return new OperationOption { Name = "Customer Sync", OperationType = typeof(CustomerSyncOperation) };
		yield return new OperationOption { Name = "Customer Send to QuickBooks", OperationType = typeof(CustomerOutboundOperation) };
		yield return new OperationOption { Name = "Vendor Create", OperationType = typeof(VendorCreateOperation) };
		yield return new OperationOption { Name = "Vendor Update", OperationType = typeof(VendorUpdateOperation) };
		yield return new OperationOption { Name = "Vendor Delete", OperationType = typeof(VendorDeleteOperation) };
		yield return new OperationOption { Name = "Vendor Cleanup", OperationType = typeof(VendorCleanupOperation) };
		yield return new OperationOption { Name = "Vendor Sync", OperationType = typeof(VendorSyncOperation) };
		yield return new OperationOption { Name = "Bill Cleanup", OperationType = typeof(BillCleanupOperation) };
		yield return new OperationOption { Name = "Bill Sync", OperationType = typeof(BillSyncOperation) };
		yield return new OperationOption { Name = "Check Cleanup", OperationType = typeof(CheckCleanupOperation) };
		yield return new OperationOption { Name = "Check Sync", OperationType = typeof(CheckSyncOperation) };
		yield return new OperationOption { Name = "Credit Card Charge Cleanup", OperationType = typeof(CreditCardChargeCleanupOperation) };
		yield return new OperationOption { Name = "Credit Card Charge Sync", OperationType = typeof(CreditCardChargeSyncOperation) };
		yield return new OperationOption { Name = "Credit Card Credit Cleanup", OperationType = typeof(CreditCardCreditCleanupOperation) };
		yield return new OperationOption { Name = "Credit Card Credit Sync", OperationType = typeof(CreditCardCreditSyncOperation) };
		yield return new OperationOption { Name = "Credit Memo Cleanup", OperationType = typeof(CreditMemoCleanupOperation) };
		yield return new OperationOption { Name = "Credit Memo Sync", OperationType = typeof(CreditMemoSyncOperation) };
		yield return new OperationOption { Name = "Deposit Cleanup", OperationType = typeof(DepositCleanupOperation) };
		yield return new OperationOption { Name = "Deposit Sync", OperationType = typeof(DepositSyncOperation) };
		yield return new OperationOption { Name = "Invoice Cleanup", OperationType = typeof(InvoiceCleanupOperation) };
		yield return new OperationOption { Name = "Invoice Sync", OperationType = typeof(InvoiceSyncOperation) };
		yield return new OperationOption { Name = "Journal Entry Cleanup", OperationType = typeof(JournalEntryCleanupOperation) };
		yield return new OperationOption { Name = "Journal Entry Sync", OperationType = typeof(JournalEntrySyncOperation) };
		yield return new OperationOption { Name = "Receive Payment Cleanup", OperationType = typeof(ReceivePaymentCleanupOperation) };
		yield return new OperationOption { Name = "Receive Payment Sync", OperationType = typeof(ReceivePaymentSyncOperation) };
		yield return new OperationOption { Name = "Vendor Credit Cleanup", OperationType = typeof(VendorCreditCleanupOperation) };
		yield return new OperationOption { Name = "Vendor Credit Sync", OperationType = typeof(VendorCreditSyncOperation) };
	}

    public static DateTime? GetLastRunOn(this JobDataMap dataMap)
    {
        // TryGetDateTimeValueFromString parses the stored string. A missing key and text that does
        // not parse both give null, so a job that never ran looks the same as one with unreadable
        // data.
        return !dataMap.TryGetDateTimeValueFromString(LastRunOnKey, out var lastRun) ? null : lastRun;
    }

    public static void SetLastRunOn(this JobDataMap dataMap, DateTime? lastRun)
    {
        // The invariant culture keeps the stored text the same whatever culture the machine uses.
        // Its general format keeps only whole seconds, so 14:05:07.900 is stored as 14:05:07.
        // Passing null stores a null value under the key.
        dataMap.Put(LastRunOnKey, lastRun?.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Stores the same text as the JobDataMap overload, but while the job is being defined, and
    /// returns the builder so calls can be chained.
    /// </summary>
    public static JobBuilder SetLastRunOn(this JobBuilder builder, DateTime? lastRun)
    {
        builder.UsingJobData(LastRunOnKey, lastRun?.ToString(CultureInfo.InvariantCulture));
        return builder;
    }

    /// <summary>
    /// Puts the value in the trigger's own data rather than the job's, and it takes a non-null
    /// time, so this overload cannot clear the value.
    /// </summary>
    public static TriggerBuilder SetLastRunOn(this TriggerBuilder builder, DateTime lastRun)
    {
        builder.UsingJobData(LastRunOnKey, lastRun.ToString(CultureInfo.InvariantCulture));
        return builder;
    }

    public static IEnumerable<OperationOption> GetOperations(this JobDataMap dataMap)
    {
        var operations = dataMap.GetString(OperationsKey);
        // Null or empty text means no operations were saved, and the method yields an empty
        // sequence rather than null.
        if (string.IsNullOrEmpty(operations)) return Enumerable.Empty<OperationOption>();
        var options = JsonConvert.DeserializeObject<List<OperationOption>>(operations);

        // The JSON text null deserializes to null and also becomes an empty sequence. Malformed
        // JSON is not caught here and throws from the deserializer.
        return options ?? Enumerable.Empty<OperationOption>();
    }

    /// <summary>
    /// Serializes the whole sequence into one string, so it replaces any earlier list instead of
    /// merging with it.
    /// </summary>
    public static JobBuilder SetOperations(this JobBuilder builder, IEnumerable<OperationOption> options)
    {
        var optionsAsJson = JsonConvert.SerializeObject(options);
        builder.UsingJobData(OperationsKey, optionsAsJson);
        return builder;
    }

    /// <summary>
    /// Writes into the map of a job that already exists. It uses the same key and JSON form, so
    /// GetOperations reads what either overload writes.
    /// </summary>
    public static void SetOperations(this IJobDetail job, IEnumerable<OperationOption> options)
    {
        var optionsAsJson = JsonConvert.SerializeObject(options);
        job.JobDataMap.Put(OperationsKey, optionsAsJson);
    }
}
