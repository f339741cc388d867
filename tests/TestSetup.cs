using Xunit;

// Mono's Windows Forms (one X11 connection) is not safe for controls created on several threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
