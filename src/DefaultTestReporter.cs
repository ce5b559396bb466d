/*
 * Subclasses UnitTest.TestReporter, overriding its summary and failure hooks; for a failure whose
 * exact type is TestException, the failure hook reads its Description.
 */
using UnityEngine;
using System;

/// <summary>
/// Reports task results.
/// </summary>
public class DefaultTestReporter : UnitTest.TestReporter
{
	protected override void log_summary ()
	{
		if(this.Result != null)
		{
		}
	}
	
	protected override void log_failure (Exception error)
	{
        if (error != null)
        {
            string description = string.Empty;

            if (error.GetType() == typeof(UnitTest.TestException))
            {
                UnitTest.TestException test_exception = error as UnitTest.TestException;
                description = test_exception.Description;
            }
        }
	}
}
