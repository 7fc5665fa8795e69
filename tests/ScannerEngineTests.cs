/*
 * Drives the decoders through the shared InputManager singleton, feeding each label by replacing
 * standard input, which DLScanner.startScan reads one line per scan. A decodable line ends the
 * scan with GOOD_READ before startScan returns, so most tests assert right after pressing the
 * trigger; an undecodable or missing line leaves the scan active until a background timeout thread
 * ends it. The scanner's disabled symbologies and the imager's AutoCapture live on the shared
 * device objects, so each test that changes them sets them back before it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using velrara.pdc;
using Xunit;

namespace velrara.datacapture.tests
{
	/// <summary>
	/// The decoders' jobs, fed labels on standard input as the device stand-in reads them. One class,
	/// so that the tests, which share the InputManager and standard input, run one at a time.
	/// </summary>
	public class ScannerEngineTests
	{
		/// <summary>
		/// Replaces standard input; lines no scan consumed remain for the next read of the same
		/// reader.
		/// </summary>
		private static void Labels(String labels)
		{
			Console.SetIn(new StringReader(labels));
		}

		[Fact]
		public void PressTriggerReadsEachLabelInTurn()
		{
			Laser laser = new Laser();
			int goodReads = 0, starts = 0;
			laser.GoodReadEvent += delegate { goodReads++; };
			laser.EngineStartedEvent += delegate { starts++; };
			Labels("AIM_EAN13 4006381333931\nAIM_QRCODE Caf\u00e9 1\n");
			laser.PressTrigger();
			laser.PressTrigger();
			laser.DeInit();
			Assert.Equal(2, goodReads);
			Assert.Equal(2, starts);
			// The bytes keep the non-ASCII character, but InputManager.DataAsString decodes them
			// as ASCII, which turns it into a question mark.
			Assert.Equal("Caf? 1", laser.BarcodeDataAsText);
			Assert.Equal(new byte[] { 0x43, 0x61, 0x66, 0xE9, 0x20, 0x31 }, laser.BarcodeDataAsByteArray);
			Assert.Equal(BARCODE_Identifier.AIM_QRCODE, laser.BarcodeTypeAsIdentifier);
			Assert.Equal("]Q1", laser.BarcodeTypeAsAIMIdentifier);
			Assert.Equal("QRCODE", laser.BarcodeTypeAsText);
		}

		[Fact]
		public void UndecodableLabelTimesOutAfterScanTimeout()
		{
			Laser laser = new Laser();
			ManualResetEvent timedOut = new ManualResetEvent(false);
			laser.EngineTimeoutEvent += delegate { timedOut.Set(); };
			laser.ScanTimeout = 100;
			Assert.Throws<ArgumentOutOfRangeException>(() => laser.ScanTimeout = -1);
			// The line has no space, so it splits into one part and cannot decode; the scan stays
			// active for the 100 ms timeout.
			Labels("nonsense\n");
			laser.PressTrigger();
			Assert.True(laser.DLScanner.IsActive);
			Assert.True(timedOut.WaitOne(5000));
			Assert.False(laser.DLScanner.IsActive);
			laser.DeInit();
		}

		[Fact]
		public void ReleaseTriggerStopsOnlyAnActiveScan()
		{
			Laser laser = new Laser(), other = new Laser();
			int stops = 0;
			laser.EngineStoppedEvent += delegate { stops++; };
			// An empty reader makes ReadLine return null, so the scan waits on a timeout that
			// ReleaseTrigger ends first.
			Labels("");
			laser.PressTrigger();
			// other never started the scan, so FE_StopSingleScan's owner check leaves it running.
			other.ReleaseTrigger();
			Assert.True(laser.DLScanner.IsActive);
			laser.ReleaseTrigger();
			// The scan has already ended, so DLScanner.end returns without raising a second
			// STOPPED.
			laser.ReleaseTrigger();
			laser.DeInit();
			other.DeInit();
			Assert.Equal(1, stops);
			Assert.False(laser.DLScanner.IsActive);
		}

		[Fact]
		public void DisabledScannerReadsNoLabel()
		{
			Laser laser = new Laser();
			int starts = 0;
			laser.EngineStartedEvent += delegate { starts++; };
			Labels("AIM_CODE128 first\n");
			// A disabled decoder returns before startScan, so no line is read and the label stays
			// for the next press.
			laser.ScannerEnabled = false;
			laser.PressTrigger();
			Assert.Equal(0, starts);
			laser.ScannerEnabled = true;
			laser.PressTrigger();
			laser.DeInit();
			Assert.Equal(1, starts);
			Assert.Equal("first", laser.BarcodeDataAsText);
		}

		[Fact]
		public void DeInitStopsTheScanAndLeavesTheDecoderInert()
		{
			Laser laser = new Laser();
			int starts = 0, stops = 0;
			laser.EngineStartedEvent += delegate { starts++; };
			laser.EngineStoppedEvent += delegate { stops++; };
			Labels("");
			laser.PressTrigger();
			laser.DeInit();
			laser.DeInit();
			Labels("AIM_CODE128 after\n");
			// The decoder was removed from the manager's dictionary, so the lookup in
			// FE_StartSingleScan throws before any line is read.
			Assert.Throws<KeyNotFoundException>(() => laser.PressTrigger());
			Assert.Equal(1, starts);
			Assert.Equal(1, stops);
			Assert.Equal("AIM_CODE128 after", Console.In.ReadLine());
		}

		[Fact]
		public void DecoderNotifyReceivesTheRawNotifications()
		{
			Laser laser = new Laser();
			List<DLScannerEvent> events = new List<DLScannerEvent>();
			laser.DecoderNotify += delegate(DLScannerEvent scannerEvent, DLScanner scanner)
			{
				Assert.Same(laser.DLScanner, scanner);
				events.Add(scannerEvent);
			};
			Labels("AIM_CODE39 ABC-123\n");
			laser.PressTrigger();
			laser.DeInit();
			Assert.Equal(new[] { DLScannerEvent.STARTED, DLScannerEvent.GOOD_READ }, events.ToArray());
		}

		[Fact]
		public void DesignTimeConfigurationDisablesAndEnablesASymbology()
		{
			Laser laser = new Laser();
			ManualResetEvent timedOut = new ManualResetEvent(false);
			laser.EngineTimeoutEvent += delegate { timedOut.Set(); };
			laser.ScanTimeout = 100;
			// Parse calls enableSymbology(AIM_EAN13, false) on the shared scanner; later
			// AIM_EAN13=1 restores it for the other tests.
			laser.Configuration = "AIM_EAN13=0";
			laser.ApplyDesignTimeConfiguration = true;
			Labels("AIM_EAN13 4006381333931\nAIM_CODE128 still\nAIM_EAN13 4006381333931\n");
			laser.PressTrigger();
			Assert.True(timedOut.WaitOne(5000));
			laser.PressTrigger();
			Assert.Equal("still", laser.BarcodeDataAsText);
			// The blank lines around the setting are skipped by Parse.
			laser.Configuration = "\nAIM_EAN13=1\n";
			laser.ApplyDesignTimeConfiguration = true;
			laser.PressTrigger();
			laser.DeInit();
			Assert.Equal(BARCODE_Identifier.AIM_EAN13, laser.BarcodeTypeAsIdentifier);
		}

		[Fact]
		public void DesignTimeConfigurationIsSkippedOrRefused()
		{
			Laser laser = new Laser();
			laser.ApplyDesignTimeConfiguration = true;
			Labels("");
			laser.PressTrigger();
			// The test expects this setting to be ignored while a scan is active, so CODE39 stays
			// enabled.
			laser.Configuration = "AIM_CODE39=0";
			laser.ApplyDesignTimeConfiguration = true;
			laser.ReleaseTrigger();
			Labels("AIM_CODE39 kept\n");
			laser.PressTrigger();
			Assert.Equal("kept", laser.BarcodeDataAsText);
			laser.Configuration = "Speed=1";
			// Speed is neither AutoCapture nor a BARCODE_Identifier name, so Parse throws.
			Assert.Throws<ArgumentException>(() => laser.ApplyDesignTimeConfiguration = true);
			laser.DeInit();
		}

		[Fact]
		public void EnableAllSymbologiesSwitchesEveryLabel()
		{
			GenericScanner scanner = new GenericScanner();
			ManualResetEvent timedOut = new ManualResetEvent(false);
			scanner.EngineTimeoutEvent += delegate { timedOut.Set(); };
			scanner.ScanTimeout = 100;
			// Every symbology is added to the disabled set; passing true clears the set again, so
			// later tests can read.
			scanner.EnableAllSymbologies(false);
			Labels("AIM_CODE128 none\nAIM_CODE128 again\n");
			scanner.PressTrigger();
			Assert.True(timedOut.WaitOne(5000));
			scanner.EnableAllSymbologies(true);
			scanner.PressTrigger();
			scanner.DeInit();
			Assert.Equal("again", scanner.BarcodeDataAsText);
		}

		[Fact]
		public void ImagerShowsTheCapturedReadOnItsControl()
		{
			Imager imager = new Imager();
			List<DLScannerEvent> events = new List<DLScannerEvent>();
			imager.DecoderNotify += delegate(DLScannerEvent scannerEvent, DLScanner scanner) { events.Add(scannerEvent); };
			PictureBox first = new PictureBox(), second = new PictureBox();
			// The test expects switching controls to clear the first control's image, as
			// DLIMAGER.setControl does.
			imager.Control = first;
			imager.Configuration = "AutoCapture=1";
			imager.ApplyDesignTimeConfiguration = true;
			Labels("AIM_QRCODE picture\nAIM_QRCODE none\n");
			imager.PressTrigger();
			Assert.NotNull(first.BackgroundImage);
			// The imager's snapshot event reaches DecoderNotify through Imager, which re-raises it
			// as SNAPSHOT_TAKEN.
			Assert.Contains(DLScannerEvent.SNAPSHOT_TAKEN, events);
			imager.Control = second;
			Assert.Null(first.BackgroundImage);
			// Turning AutoCapture off on the shared imager means the second read draws nothing and
			// later tests start without capture.
			imager.Configuration = "AutoCapture=0";
			imager.ApplyDesignTimeConfiguration = true;
			imager.PressTrigger();
			imager.DeInit();
			Assert.Null(second.BackgroundImage);
		}
	}
}
