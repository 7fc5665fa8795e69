using System;
using System.ComponentModel;
using System.Windows.Forms;
using velrara.pdc;

namespace velrara.datacapture
{
	#region ScannerEngine class
    /// <summary>
    /// This class represents the general behavior of a Velrara Mobility hardware decoding engine.
    /// It is an abstract class; the actual behavior of subclasses is particularized in all cases which are not
    /// implemented by the current class.
    /// </summary>
    [Microsoft.CompactFramework.Design.DesktopCompatible(true)]
    public abstract partial class ScannerEngine : System.ComponentModel.Component
    {
        #region Public members
        #region Public methods
		/// <summary>
		/// Starts the scanning of the object for a time specified in the ScanTimeout property.
		/// </summary>
		public void PressTrigger()
		{
			// An exception from the InputManager reaches the caller, so a failed start is not
			// mistaken for a scan that is running.
			InputManager.Instance().FE_StartSingleScan(this);
		}
		/// <summary>
		/// Stops the current scan if there is an active scan on this decoder.
		/// </summary>
        public void ReleaseTrigger()
        {
			try 			
			{
				// Exceptions are swallowed here as well, so calling this with no active scan has
				// no visible effect.
				InputManager.Instance().FE_StopSingleScan(this);
			}
			catch (Exception)  {}
		}
		/// <summary>
		/// Stops the current scan if there is an active scan on this decoder and releases the resources associated to this DataCapture object.
		/// </summary>
		public void DeInit() {
			try 
			{
				// The decoder is removed from the InputManager; exceptions are ignored, so this
				// can be called more than once without throwing.
				InputManager.Instance().FE_RemoveDecoder(this);
			} 
			catch(Exception) {}
		}
		#endregion
		#endregion

		#region Protected and internal methods
		/// <summary>
		/// This method has to be invoked in the constructor of the actual decoder, after all initialization 
		/// has been completed.
		/// </summary>
		protected void init()
		{
			// The hardware object is prepared before the decoder is registered with the
			// InputManager, so the manager never sees an engine whose scanner object is not yet
			// set up; subclasses must call init() last in their constructors.
			this.initScannerObject();
			InputManager.Instance().FE_AddDecoder( this );
		}

		#region Virtual methods
		/// <summary>
		/// This virtual method is overridden in the actual decoders to serve the purpose of allocation and
		/// initialization of the hardware object.
		/// </summary>
		protected abstract void initScannerObject();

		#region UI-related methods
		/// <summary>
		/// Returns the array of IDs for the features that should be hidden in the UI for the current decoder type.
		/// </summary>
		protected abstract int[] getHiddenItems();
		/// <summary>
		/// Returns the type of the decoder.
		/// </summary>
		protected abstract String getScannerType();
		#endregion
		#endregion
		#endregion
		#region Event presecence properties
		/// <summary>
		/// This is an event on which one can apply "+=" to provide a method to be invoked whenever
		/// a decoder type has successfully decoded the object it points to.
		/// </summary>
		public event LaserEventHandler GoodReadEvent;
		/// <summary>
		/// This is an event on which one can apply "+=" to provide a method to be invoked in case the 
		/// actual decoder is started.
		/// </summary>
		public event LaserEventHandler EngineStartedEvent;
		/// <summary>
		/// This is an event on which one can apply "+=" to provide a method to be invoked in case the 
		/// actual decoder is stopped.
		/// </summary>
		public event LaserEventHandler EngineStoppedEvent;
		/// <summary>
		/// This is an event on which one can apply "+=" to provide a method to be invoked in case when a timeout
		/// expires while the decoder started.
		/// </summary>
		public event LaserEventHandler EngineTimeoutEvent;
		#endregion
		public delegate void LaserEventHandler(ScannerEngine engine);

		#region Public properties
		#region Design time properties
		#region Properties applicable to the essence of the engine.
		/// <summary>
		/// Returns the version of this component.
		/// </summary>
		[CategoryAttribute("Velrara"), DescriptionAttribute("Indicates the version of this component.")]
		public String About
		{
			get { return "Velrara device Mobility DataCapture Engine version " + "1.1";}
		}
		/// <summary>
		/// This property has the obvious purpose, of enabling to enable or disable specifically given scanners,
		/// whenever there are more than one on the device and the caller wishes to avoid the decoding on one.
		/// </summary>
		[CategoryAttribute("Velrara"), DescriptionAttribute("Indicates if the datacapture engine is activated.")]
		public bool ScannerEnabled
		{
			// This property is write-only; the enabled state is held by the InputManager and
			// cannot be read back through this component.
			set	{
			InputManager.Instance().FE_EnableScanner(this, value);}
		}

		/// <summary>
		/// This property indicates the time the decoder ends a trigger, if, say, it does not decode.
		/// </summary>
        [DescriptionAttribute("Indicates the reading timeout, expressed in milliseconds." + 
			"If the timeout expires, a ScannerTimeoutEvent event is raised.")]
		[CategoryAttribute("Velrara")]
        public int ScanTimeout
        {
            // The value is passed through unchanged, in milliseconds, with no range check at this
            // level; any validation is left to the InputManager.
            set 
			{
				InputManager.Instance().FE_SetScanTimeout(this, value);
			}
        }

		/// <summary>
		/// Applies the configuration given at design time.
		/// </summary>
		[CategoryAttribute("Velrara")]
		public bool ApplyDesignTimeConfiguration
		{
			// The value assigned is ignored; any assignment acts only as a trigger to apply the
			// stored Configuration text. Nothing is applied while the scanner is active, and
			// nothing happens if Configuration was never set.
			set
			{
				//Do not modify pdc if module is actived
				if (this.DLScanner.IsActive)
					return;

				if (STFParsedData != null)
				{
					DataCaptureConfigurationParser parser = new DataCaptureConfigurationParser(this.DLScanner, this.DLIMAGER);
					parser.Parse(STFParsedData);
				}
			}
		}

		/// <summary>
		/// This property indicates the STF properties of the scanner/imager object.
		/// </summary>
		[EditorAttribute("CScannerPropertyEditor, DatacaptureEditor2008, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"),
		BrowsableAttribute(true)]
		public String Configuration
		{
			set
			{
				// The text is only stored here and is parsed later, when
				// ApplyDesignTimeConfiguration is assigned, so the order in which the designer
				// sets the two properties does not matter.
				this.STFParsedData = value;
			}
		}
		#endregion
		#region Readable properties set by the typed as read from the decoder.
		// Note that these properties are not meant for use at design time, hence the browseable property
		/// <summary>
		/// This property returns the data bunch which was read from the decoder.
		/// </summary>
		[BrowsableAttribute(false)]
		public string BarcodeDataAsText
        {
			// The decoded data is held by the shared InputManager, not by this engine, so every
			// engine instance reports the same last result. On failure an empty string is
			// returned.
			get { try { return InputManager.Instance().DataAsString;}
			catch (Exception) { return ""; }
			}
        }
		/// <summary>
		/// This property has the same purpose than the preceding, to be able to read the decoded data, but
		/// applies when bits masked with an AND with value 0x80 are actually out of the ASCII tables frame.
		/// </summary>
		[BrowsableAttribute(false)]
		public byte[] BarcodeDataAsByteArray
		{
			get 
			{
				try
				{
					return InputManager.Instance().DataAsByteArray;	 
				}
				catch (Exception)
				{
					// A caller must handle null, which is returned when the data could not be
					// read.
					return null;
				}
			}
		}
		/// <summary>
		/// This property has the same purpose than the two preceding ones, allowing to read the barcode type as
		/// object type BARCODE_Identifier that PDC provides.
		/// </summary>
		[BrowsableAttribute(false)]
		public BARCODE_Identifier BarcodeTypeAsIdentifier
        {
			get 
			{
				try
				{
					return InputManager.Instance().TypeAsBARCODE_Identifier;	 
				}
				catch (Exception)
				{
					// AIM_UNDEFINED is returned when the barcode type could not be read.
					return BARCODE_Identifier.AIM_UNDEFINED;
				}
			}
        }
		/// <summary>
		/// This property has the same purpose than the three preceding ones, allowing to read the barcode type as
		/// object type String AIM identifier  that PDC provides.
		/// </summary>
		[BrowsableAttribute(false)]
		public String BarcodeTypeAsAIMIdentifier
        {
			get 
			{
				try
				{
					return InputManager.Instance().TypeAsAIMCodeIdentifier;	 
				}
				catch (Exception)
				{
					// An empty string is returned when the AIM identifier could not be read.
					return "";
				}
			}
        }
		/// <summary>
		/// This property has the same purpose than the 4 preceding ones, allowing to read the barcode type as
		/// text corresponding to the barcode name, as read by PDC. 
		/// </summary>
		[BrowsableAttribute(false)]
		public string BarcodeTypeAsText
        {
			get 
			{
				try
				{
					return InputManager.Instance().TypeAsString;	 
				}
				catch (Exception)
				{
					// The text "UNDEFINED" is returned when the barcode type could not be read,
					// unlike the other text properties, which return an empty string.
					return "UNDEFINED";
				}
			}
        }
		#endregion
		#region Semi-private members.
		/// <summary>
		/// The method for receiving and treating all the events related to a decoder type.
		/// </summary>
        public void scanner_notify(DLScannerEvent scannerEvent, DLScanner scanner) {
				//Fire the raw event to any handlers registered
				if (DecoderNotify != null)
					DecoderNotify(scannerEvent, scanner);	
				//Then the event that fits the notification
				LaserEventHandler handler = null;
				switch (scannerEvent)
				{
					case DLScannerEvent.GOOD_READ: handler = GoodReadEvent; break;
					case DLScannerEvent.STARTED: handler = EngineStartedEvent; break;
					case DLScannerEvent.STOPPED: handler = EngineStoppedEvent; break;
					case DLScannerEvent.TIMEOUT: handler = EngineTimeoutEvent; break;
				}
				if (handler != null)
					handler(this);
        }
		#endregion
		#endregion
		#endregion
	}
	#endregion
	#region Laser subclass.
    /// <summary>
    /// This is a subclass of ScannerEngine that represents a Laser object.
    /// </summary>
    public class Laser : ScannerEngine
    {
	#region Constructors and Initialization
	/// <summary>
	/// The one and only constructor of this class.
	/// </summary>
        public Laser()
        {
            init();
        }
	#endregion
	#region Public properties
		/// <summary>
		/// Returns the DLScanner object held by the input manager.
		/// </summary>
		[BrowsableAttribute(false)]
		public DLScanner DLScanner
		{
			// Every Laser instance returns the scanner object owned by the InputManager, so
			// settings made through it are shared.
			get {return InputManager.Instance().FE_GetDLScanner();}
		}
	#endregion
	#region Inherited members without contribution
	/// <summary>
	/// This inherited method is an instantiation for type Laser of the virtual one defined in superclass.
	/// </summary>
	protected override void initScannerObject()
		{
		}
		/// <summary>
		/// No features are hidden in the UI for this decoder type.
		/// </summary>
		protected override int[] getHiddenItems()
		{
			return new int[0];
		}
		/// <summary>
		/// Returns the type of the decoder.
		/// </summary>
		protected override String getScannerType()
		{
			return "Laser";
		}
		#endregion
    }
	#endregion
	#region GenericScanner
    /// <summary>
    /// This is a subclass of ScannerEngine that represents a Laser object
    /// with support for autodiscriminant mode.
    /// </summary>
    public class GenericScanner : ScannerEngine
    {
        public GenericScanner()
        {
			init();
        }
		[BrowsableAttribute(false)]
		public DLScanner DLScanner
        {
			get {return InputManager.Instance().FE_GetDLScanner();}
		}
		/// <summary>
		/// Enables all symbologies on the scanner and populates the symbology IDs.
		/// </summary>
		protected override void initScannerObject()
		{
			// A failure to enable the symbologies is written to the console and does not stop
			// construction, so the symbology IDs are still populated afterwards.
			try { DLScanner.enableAllSymbologies(true); }
			catch(Exception e) {
				Console.WriteLine(e.Message); 
			}	
			PopulateSymbologyIds();
        }
		/// <summary>
		/// No features are hidden in the UI for this decoder type.
		/// </summary>
		protected override int[] getHiddenItems()
		{
			return new int[0];
		}
		/// <summary>
		/// Returns the type of the decoder.
		/// </summary>
		protected override String getScannerType()
		{
			return "GenericScanner";
		}
		/// <summary>
		/// Does the similar work as the same named method in sister class DecoderInputManager.
		/// </summary>
		protected void PopulateSymbologyIds()
		{
		}


		/// <summary>
		/// The API implies all types will be enabled. DLScanner will automatically know to disable other 
		/// types in case the physical device does not support them.
		/// </summary>
		/// <param name="enable">Activated or not in order to say.</param>
		public void EnableAllSymbologies(bool enable)
		{
			DLScanner.enableAllSymbologies(enable);
		}
	}
	#endregion
	#region Linear_CCD class
    /// <summary>
    /// This is a subclass of ScannerEngine that represents a Linear CCD barcode object.
    /// </summary>
    public class LinearCCD : ScannerEngine
    {

	#region Constructors and Initialization
	/// <summary>
	/// The one and only constructor for this class.
	/// </summary>
		public LinearCCD()
        {
            init();			
        }
	#endregion

	#region Inherited members without contribution
	/// <summary>
	/// This inherited method is an instantiation for type LinearCCD of the virtual one defined in superclass.
	/// </summary>
		protected override void initScannerObject()
		{
		}
		/// <summary>
		/// No features are hidden in the UI for this decoder type.
		/// </summary>
		protected override int[] getHiddenItems()
		{
			return new int[0];
		}
		/// <summary>
		/// Returns the type of the decoder.
		/// </summary>
		protected override String getScannerType()
		{
			return "LinearCCD";
		}
	#endregion

	#region Public properties
		/// <summary>
		/// Returns the DLScanner object held by the input manager.
		/// </summary>
		[BrowsableAttribute(false)]
		public DLScanner DLScanner
		{
			get {return InputManager.Instance().FE_GetDLScanner();}
		}
	#endregion

    }	
	#endregion

#region Imager class
    /// <summary>
    /// This is a subclass of ScannerEngine that represents an Imager barcode object.
    /// </summary>
    public partial class Imager : ScannerEngine
    {
		public Imager()
		{
			init();
		}

		[CategoryAttribute("Velrara"), DescriptionAttribute("The component on which the captured image is displayed when AutoCapture is enabled.")]
		public Control Control
		{
			// Changing the control will refresh the pdc handle.  All previous images will be lost. 
			set { DLIMAGER.setControl(value); }
		}

		[BrowsableAttribute(false)]
		public DLIMAGER DLIMAGER
        {
			get {return InputManager.Instance().FE_GetDLIMAGER();}
        }

		protected override void initScannerObject()
		{
			// The handler is attached only after the InputManager has supplied the imager object;
			// it is never detached.
			DLIMAGER.snapshotTakenEvent += new DLIMAGER.SnapshotTakenEvent(this.DLIMAGER_snapshotTakenEvent);
		}
		/// <summary>
		/// No features are hidden in the UI for this decoder type.
		/// </summary>
		protected override int[] getHiddenItems()
		{
			return new int[0];
		}
		/// <summary>
		/// Returns the type of the decoder.
		/// </summary>
		protected override String getScannerType()
		{
			return "Imager";
		}
    }
	#endregion
}
