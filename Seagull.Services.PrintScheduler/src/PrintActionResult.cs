namespace Seagull.Services.PrintScheduler
{
	/// <summary>
	/// Defines the results of a document print action
	/// </summary>
	public class PrintActionResult : PrintSchedulerResults
	{
		#region Constructors
		
		/// <summary>
		/// Adds no members, so it gives print actions their own result type for the generic base.
		/// </summary>
		public PrintActionResult()
		{

		}

		#endregion
	}
}
