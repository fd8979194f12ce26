namespace ElbeRix.Flow.Designer.Util
{
    /// <summary>The property grid categories of the step configurations.</summary>
    public static class CategoryNames
    {
        public const string Appearance = "Appearance";
        public const string Behaviour = "Behaviour";
        public const string Configuration = "Configuration";
        public const string Reloading = "Reloading";
    }
}
