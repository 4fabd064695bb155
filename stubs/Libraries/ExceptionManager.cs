// Stand-in for the Exception Management Application Block (Microsoft.ApplicationBlocks.ExceptionManagement):
// only ExceptionManager.Publish, which writes the exception to standard error.
using System;

namespace Microsoft.ApplicationBlocks.ExceptionManagement
{
	public sealed class ExceptionManager
	{
		private ExceptionManager()
		{
		}

		public static void Publish(Exception exception)
		{
			Console.Error.WriteLine(exception);
		}
	}
}
