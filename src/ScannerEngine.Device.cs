using System;
using velrara.pdc;

namespace velrara.datacapture
{
	public abstract partial class ScannerEngine
	{
		/// <summary>
		/// Raised with every raw notification of the device that reaches this decoder.
		/// </summary>
		public event DLScannerEventHandler DecoderNotify;

		/// <summary>
		/// The STF text stored by Configuration, applied by ApplyDesignTimeConfiguration.
		/// </summary>
		private String STFParsedData;

		/// <summary>
		/// The scanner object held by the input manager.
		/// </summary>
		private DLScanner DLScanner
		{
			get { return InputManager.Instance().FE_GetDLScanner(); }
		}

		/// <summary>
		/// The imager object held by the input manager.
		/// </summary>
		private DLIMAGER DLIMAGER
		{
			get { return InputManager.Instance().FE_GetDLIMAGER(); }
		}
	}

	public partial class Imager
	{
		/// <summary>
		/// Passes the imager's snapshot on to the engine's notifications.
		/// </summary>
		private void DLIMAGER_snapshotTakenEvent(DLIMAGER imager)
		{
			scanner_notify(DLScannerEvent.SNAPSHOT_TAKEN, InputManager.Instance().FE_GetDLScanner());
		}
	}
}
