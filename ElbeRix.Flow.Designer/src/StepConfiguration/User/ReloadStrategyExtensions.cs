namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    public static class ReloadStrategyExtensions
    {
        /// <summary>The engine's merge strategy for a reload: keep the user's changes, or discard them.</summary>
        public static Engine.Model.UI.ReloadMergeStrategy ToEngineMergeStrategy(this ReloadStrategy strategy)
            => strategy == ReloadStrategy.KeepChanges ? Engine.Model.UI.ReloadMergeStrategy.KeepMyChanges : Engine.Model.UI.ReloadMergeStrategy.DiscardChanges;
    }
}
