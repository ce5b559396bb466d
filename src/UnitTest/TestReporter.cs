using System;

namespace UnitTest
{
	/// <summary>
	/// Runs a test and hands its outcome to the hooks a reporter overrides.
	/// </summary>
	public abstract class TestReporter
	{
		public string Result { get; private set; }

		public bool run(Action test)
		{
			try
			{
				test();
				Result = "Passed";
			}
			catch (Exception error)
			{
				Result = "Failed: " + error.Message;
				log_failure(error);
			}

			log_summary();
			return Result == "Passed";
		}

		protected abstract void log_summary();
		protected abstract void log_failure(Exception error);
	}
}
