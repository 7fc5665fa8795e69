using System;
using System.Threading;
using velrara.datacapture;

namespace velrara.datacapture.example
{
	/// <summary>
	/// Presses the trigger of a Laser once for each label line on standard input and prints what it reads.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			AutoResetEvent scanEnded = new AutoResetEvent(false);
			Laser laser = new Laser();
			laser.ScanTimeout = 1000;
			laser.GoodReadEvent += delegate(ScannerEngine engine)
			{
				Console.WriteLine("{0} {1} {2}", engine.BarcodeTypeAsText, engine.BarcodeTypeAsAIMIdentifier, engine.BarcodeDataAsText);
				scanEnded.Set();
			};
			laser.EngineTimeoutEvent += delegate(ScannerEngine engine)
			{
				Console.WriteLine("timeout: no label decoded");
				scanEnded.Set();
			};
			while (Console.In.Peek() >= 0)
			{
				laser.PressTrigger();
				scanEnded.WaitOne();
			}
			laser.DeInit();
		}
	}
}
