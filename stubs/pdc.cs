// Stand-in for velrara.pdc, the device's own scanner library, which cannot be had. There is no device:
// the label in front of the scanner is the next line of standard input, "SYMBOLOGY data"
// (e.g. "AIM_EAN13 4006381333931"), and the imager draws the read on a bitmap.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace velrara.pdc
{
	/// <summary>
	/// The symbologies the scanner tells apart.
	/// </summary>
	public enum BARCODE_Identifier
	{
		AIM_UNDEFINED,
		AIM_CODE39,
		AIM_CODE128,
		AIM_EAN13,
		AIM_QRCODE
	}

	/// <summary>
	/// The scanner's notifications.
	/// </summary>
	public enum DLScannerEvent
	{
		STARTED,
		GOOD_READ,
		TIMEOUT,
		STOPPED,
		SNAPSHOT_TAKEN
	}

	/// <summary>
	/// The shape of the scanner's notification event.
	/// </summary>
	public delegate void DLScannerEventHandler(DLScannerEvent scannerEvent, DLScanner scanner);

	/// <summary>
	/// The device's scanner: one scan at a time, reading the label from standard input.
	/// </summary>
	public class DLScanner
	{
		internal static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");
		private static readonly String[] aimIdentifiers = { "", "]A0", "]C0", "]E0", "]Q1" };
		private readonly HashSet<BARCODE_Identifier> disabled = new HashSet<BARCODE_Identifier>();
		private int scan;

		/// <summary>
		/// Raised on each of the scanner's notifications.
		/// </summary>
		public event DLScannerEventHandler scannerNotifyEvent;

		/// <summary>
		/// Whether a scan is running.
		/// </summary>
		public bool IsActive { get; private set; }

		/// <summary>
		/// The data of the last read, as bytes; null before any read.
		/// </summary>
		public byte[] Data { get; private set; }

		/// <summary>
		/// The symbology of the last read.
		/// </summary>
		public BARCODE_Identifier Identifier { get; private set; }

		/// <summary>
		/// The AIM identifier of the last read's symbology.
		/// </summary>
		public String AIMIdentifier
		{
			get { return aimIdentifiers[(int)Identifier]; }
		}

		/// <summary>
		/// The name of the last read's symbology, e.g. EAN13.
		/// </summary>
		public String IdentifierName
		{
			get { return Identifier.ToString().Substring("AIM_".Length); }
		}

		/// <summary>
		/// Enables or disables every symbology.
		/// </summary>
		public void enableAllSymbologies(bool enable)
		{
			disabled.Clear();
			if (!enable)
				disabled.UnionWith((BARCODE_Identifier[])Enum.GetValues(typeof(BARCODE_Identifier)));
		}

		/// <summary>
		/// Enables or disables one symbology.
		/// </summary>
		public void enableSymbology(BARCODE_Identifier identifier, bool enable)
		{
			if (enable)
				disabled.Remove(identifier);
			else
				disabled.Add(identifier);
		}

		/// <summary>
		/// Starts a scan: a decodable label ends it at once with GOOD_READ, else it ends with TIMEOUT
		/// after the given milliseconds.
		/// </summary>
		public void startScan(int timeout)
		{
			int current;
			lock (this)
			{
				IsActive = true;
				current = ++scan;
			}
			notify(DLScannerEvent.STARTED);
			String line = Console.In.ReadLine();
			String[] label = line == null ? new String[0] : line.Split(new char[] { ' ' }, 2);
			if (label.Length == 2 && Enum.IsDefined(typeof(BARCODE_Identifier), label[0])
				&& Enum.TryParse(label[0], out BARCODE_Identifier identifier) && !disabled.Contains(identifier))
			{
				Data = Latin1.GetBytes(label[1]);
				Identifier = identifier;
				end(DLScannerEvent.GOOD_READ, current);
				return;
			}
			new Thread(delegate()
			{
				Thread.Sleep(timeout);
				end(DLScannerEvent.TIMEOUT, current);
			}) { IsBackground = true }.Start();
		}

		/// <summary>
		/// Ends the running scan with STOPPED; does nothing when none runs.
		/// </summary>
		public void stopScan()
		{
			end(DLScannerEvent.STOPPED, scan);
		}

		private void end(DLScannerEvent scannerEvent, int of)
		{
			lock (this)
			{
				if (!IsActive || of != scan)
					return;
				IsActive = false;
			}
			notify(scannerEvent);
		}

		private void notify(DLScannerEvent scannerEvent)
		{
			DLScannerEventHandler handler = scannerNotifyEvent;
			if (handler != null)
				handler(scannerEvent, this);
		}
	}

	/// <summary>
	/// The device's imager, sharing the engine of its scanner: it shows each good read on a control.
	/// </summary>
	public class DLIMAGER
	{
		public delegate void SnapshotTakenEvent(DLIMAGER imager);

		/// <summary>
		/// Raised when a captured image has been shown on the control.
		/// </summary>
		public event SnapshotTakenEvent snapshotTakenEvent;

		private Control control;

		public DLIMAGER(DLScanner scanner)
		{
			scanner.scannerNotifyEvent += new DLScannerEventHandler(scanner_notify);
		}

		/// <summary>
		/// Whether each good read is captured on the control.
		/// </summary>
		public bool AutoCapture { get; set; }

		/// <summary>
		/// Sets the control on which captured images are shown, dropping the image of the one before.
		/// </summary>
		public void setControl(Control control)
		{
			if (this.control != null)
				this.control.BackgroundImage = null;
			this.control = control;
		}

		private void scanner_notify(DLScannerEvent scannerEvent, DLScanner scanner)
		{
			if (scannerEvent != DLScannerEvent.GOOD_READ || !AutoCapture || control == null)
				return;
			Bitmap image = new Bitmap(control.Width, control.Height);
			using (Graphics graphics = Graphics.FromImage(image))
			{
				graphics.Clear(Color.White);
				graphics.DrawString(scanner.IdentifierName + " " + DLScanner.Latin1.GetString(scanner.Data), control.Font, Brushes.Black, 0, 0);
			}
			control.BackgroundImage = image;
			SnapshotTakenEvent handler = snapshotTakenEvent;
			if (handler != null)
				handler(this);
		}
	}
}
