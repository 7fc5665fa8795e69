using System;
using System.Collections.Generic;
using System.Text;
using velrara.pdc;

namespace velrara.datacapture
{
	/// <summary>
	/// The one manager of the application: it owns the device's scanner and imager, which every decoder
	/// shares, holds each decoder's settings and keeps the last result read.
	/// </summary>
	public class InputManager
	{
		/// <summary>
		/// The scan timeout, in milliseconds, of a decoder whose ScanTimeout was never set.
		/// </summary>
		public const int DefaultScanTimeout = 5000;

		/// <summary>
		/// What the manager holds for each registered decoder.
		/// </summary>
		private class DecoderSettings
		{
			public bool Enabled = true;
			public int ScanTimeout = DefaultScanTimeout;
		}

		private static readonly InputManager instance = new InputManager();
		private readonly Dictionary<ScannerEngine, DecoderSettings> decoders = new Dictionary<ScannerEngine, DecoderSettings>();
		private readonly DLScanner scanner = new DLScanner();
		private readonly DLIMAGER imager;
		private ScannerEngine scanOwner;

		private InputManager()
		{
			scanner.scannerNotifyEvent += new DLScannerEventHandler(scanner_notify);
			imager = new DLIMAGER(scanner);
		}

		/// <summary>
		/// Returns the one manager of the application.
		/// </summary>
		public static InputManager Instance()
		{
			return instance;
		}

		/// <summary>
		/// Returns the device's scanner.
		/// </summary>
		public DLScanner FE_GetDLScanner()
		{
			return scanner;
		}

		/// <summary>
		/// Returns the device's imager, built on its scanner.
		/// </summary>
		public DLIMAGER FE_GetDLIMAGER()
		{
			return imager;
		}

		/// <summary>
		/// Registers a decoder, enabled and with the default scan timeout.
		/// </summary>
		public void FE_AddDecoder(ScannerEngine decoder)
		{
			decoders[decoder] = new DecoderSettings();
		}

		/// <summary>
		/// Stops a scan that the decoder started, then forgets the decoder.
		/// </summary>
		public void FE_RemoveDecoder(ScannerEngine decoder)
		{
			FE_StopSingleScan(decoder);
			decoders.Remove(decoder);
		}

		/// <summary>
		/// Enables or disables a registered decoder.
		/// </summary>
		public void FE_EnableScanner(ScannerEngine decoder, bool enable)
		{
			decoders[decoder].Enabled = enable;
		}

		/// <summary>
		/// Sets the scan timeout of a registered decoder, in milliseconds.
		/// </summary>
		public void FE_SetScanTimeout(ScannerEngine decoder, int timeout)
		{
			if (timeout < 0)
				throw new ArgumentOutOfRangeException("timeout", timeout, "The scan timeout cannot be negative.");
			decoders[decoder].ScanTimeout = timeout;
		}

		/// <summary>
		/// Starts one scan with the decoder's timeout, when the decoder is enabled and no scan is active.
		/// </summary>
		public void FE_StartSingleScan(ScannerEngine decoder)
		{
			DecoderSettings settings = decoders[decoder];
			if (!settings.Enabled || scanner.IsActive)
				return;
			scanOwner = decoder;
			scanner.startScan(settings.ScanTimeout);
		}

		/// <summary>
		/// Stops the active scan when the decoder started it.
		/// </summary>
		public void FE_StopSingleScan(ScannerEngine decoder)
		{
			if (scanOwner == decoder)
				scanner.stopScan();
		}

		/// <summary>
		/// The data last read, as ASCII text.
		/// </summary>
		public String DataAsString
		{
			get { return DataAsByteArray == null ? "" : Encoding.ASCII.GetString(DataAsByteArray); }
		}

		/// <summary>
		/// The data last read, as bytes; null before any read.
		/// </summary>
		public byte[] DataAsByteArray { get; private set; }

		/// <summary>
		/// The symbology last read.
		/// </summary>
		public BARCODE_Identifier TypeAsBARCODE_Identifier { get; private set; }

		/// <summary>
		/// The AIM identifier of the symbology last read.
		/// </summary>
		public String TypeAsAIMCodeIdentifier { get; private set; } = "";

		/// <summary>
		/// The name of the symbology last read.
		/// </summary>
		public String TypeAsString { get; private set; } = "UNDEFINED";

		/// <summary>
		/// Keeps the result of a good read and hands every notification to the decoder that started the scan.
		/// </summary>
		private void scanner_notify(DLScannerEvent scannerEvent, DLScanner scanner)
		{
			if (scannerEvent == DLScannerEvent.GOOD_READ)
			{
				DataAsByteArray = scanner.Data;
				TypeAsBARCODE_Identifier = scanner.Identifier;
				TypeAsAIMCodeIdentifier = scanner.AIMIdentifier;
				TypeAsString = scanner.IdentifierName;
			}
			if (scanOwner != null)
				scanOwner.scanner_notify(scannerEvent, scanner);
		}
	}
}
