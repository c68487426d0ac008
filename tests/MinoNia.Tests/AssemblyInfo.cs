using Xunit;

// The app keeps its container, culture and preferences in static state, as a phone app does.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
