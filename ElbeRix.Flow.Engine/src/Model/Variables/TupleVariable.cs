namespace ElbeRix.Flow.Engine.Model.Variables
{
    /// <summary>
    /// A variable that bundles several values under one name (as a loop's current item and position
    /// would); views that list plain variables leave these out.
    /// </summary>
    public abstract class TupleVariable : WorkflowVariable
    {
        protected TupleVariable(string name) : base(name)
        {
        }
    }
}
