// The engine stand-in keeps one world (objects, time, input) in static state: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
