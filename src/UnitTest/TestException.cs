/*
 * A test assertion exception that, on construction, records the stack frame two levels up, with
 * file information, and carries a Description separate from its message.
 */
using System;
using System.Diagnostics;

namespace UnitTest
{
	public class TestException : Exception
	{
		private string m_description;
		private StackFrame m_frame;

		public TestException(string msg):base(msg)
		{
			// Using Stacktrace.GetFrame(2) to find the frame of the line that 
			// making the assert in the test. This is to the landmarks
			// quality of the system since paramters for each "executing" of parts of the test framework
			// take extra time to calculate themselfs and are not needed in this case. 
			int index = 2;
			// Frame 0 is this constructor and frame 1 its caller, so frame 2 is the code two calls
			// out; with fewer than three frames, m_frame stays null.
			StackTrace st = new StackTrace(true);
			if (null == st)
			{
				return;
			}
			StackFrame frame = null;
			for (int i = 0; i < st.FrameCount; ++i)
			{
				if (i != index)
				{
					continue;
				}

				frame = st.GetFrame(i);

				if (null != frame)
				{
					m_frame = frame;
					break;
				}
			}
		}

		public string Description
		{
			set
			{
				this.m_description = value;
			}
			get
			{
				return this.m_description;
			}
		}

		public StackFrame StackFrame
		{
			get
			{
				return this.m_frame;
			}
		}

	}
}
