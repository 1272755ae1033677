using Xunit;

// The tests share WinForms, the program's singletons and the stub server's port.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
