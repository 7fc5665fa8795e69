using System;
using velrara.pdc;

namespace velrara.datacapture
{
	/// <summary>
	/// Applies the STF text of a decoder's design-time Configuration to the device's scanner and imager.
	/// </summary>
	public class DataCaptureConfigurationParser
	{
		private readonly DLScanner scanner;
		private readonly DLIMAGER imager;

		public DataCaptureConfigurationParser(DLScanner scanner, DLIMAGER imager)
		{
			this.scanner = scanner;
			this.imager = imager;
		}

		/// <summary>
		/// Applies the settings of the STF text, one "Name=Value" a line: AutoCapture, or a
		/// BARCODE_Identifier name, set to 1 or 0. Blank lines are skipped; an unknown name throws.
		/// </summary>
		public void Parse(String stf)
		{
			foreach (String line in stf.Split('\n'))
			{
				if (line.Trim().Length == 0)
					continue;
				String[] setting = line.Split('=');
				String name = setting[0].Trim();
				bool enable = int.Parse(setting[1]) != 0;
				if (name == "AutoCapture")
					imager.AutoCapture = enable;
				else if (Enum.IsDefined(typeof(BARCODE_Identifier), name))
					scanner.enableSymbology((BARCODE_Identifier)Enum.Parse(typeof(BARCODE_Identifier), name), enable);
				else
					throw new ArgumentException("Unknown setting: " + name);
			}
		}
	}
}
