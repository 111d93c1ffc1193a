// Stand-in for Workflow Foundation's System.Activities, which no registry here serves: only the
// base type of a workflow activity, so the workflows and their mapping build and load.
namespace System.Activities
{
    public abstract class Activity
    {
    }
}
