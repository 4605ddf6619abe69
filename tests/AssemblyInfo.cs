using Xunit;

// GlobalRules, SerialConnection, the static hooks of MatchServiceBase and the per-thread
// dispatcher are shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
