// The tests share one running application and database: TaskLogs.TaskLogID must stay in step
// with JobDetails.JobDetailID, so entries are made one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
