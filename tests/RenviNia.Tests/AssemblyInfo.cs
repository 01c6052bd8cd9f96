using Xunit;

// Global and VM_InfoSetting are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
