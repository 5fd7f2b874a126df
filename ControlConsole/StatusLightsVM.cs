using System.Windows.Media;
namespace ControlConsole
{
	/// <summary>
	/// This class contains the connection state shown by the status lights.
	/// </summary>
	public class StatusLightsVM
	{
		/// <summary>
		/// this is true if all the tests that are run to verify correct connection have been run.
		/// </summary>
		private bool isConnectionCompleted;
		private bool connectedToDSP;
		private SolidColorBrush linkedimage;
		private SolidColorBrush ewImage;

		#region members
		/// <summary>
		/// true if the sample rate is changing. 
		/// This makes the application ignore number of periods written and read.		
		/// </summary>
		public bool SampleRateChanging { get; set; }
		/// <summary>
		/// True if the I2C connection is established and all I2C handlers are connected.
		/// </summary>
		public bool I2CProcessRunning { get; set; }
		/// <summary>
		/// Applies for 1020c also
		/// </summary>
		public bool ConnectedTo1020B { get; set; }
		public bool PrevConnectedTo1020B { get; set; }
		public byte SlaveAddress { get; set; }
		public int ErrorRegister { get; set; }
		
		public int FailedConnectCount { get; set; }
		public bool FailedMsgGiven { get; set; }

		public string IP { get; set; }
		public int Port { get; set; }
		public bool ConnectedToTCP { get; set; }
		/// <summary>
		/// set to true if all tests have passed and the correct device is found
		/// </summary>
		public bool IsConnectionCompleted
		{
			get { return this.isConnectionCompleted; }
			set
			{
				// The field is set before the event fires, so handlers reading the property see
				// the new value. The event fires on every set, even when the value is unchanged.
				this.isConnectionCompleted = value;
				OnIsConnectionCompletedPropertyChange();
			}
		}
		/// <summary>
		/// True if this PurePath Console instance has connected to the MPC
		/// This must be true to transmit messages.
		/// </summary>
		public bool ConnectedToDSP
		{
			get { return this.connectedToDSP; }
			set
			{
				this.connectedToDSP = value;
				OnConnectedPropertyChange();
			}
		}
		/// <summary>
		/// A SolidColorBrush that is not frozen can only be used on the thread that created it, and
		/// handlers of this event must respect that.
		/// </summary>
		public SolidColorBrush Linkedimage
		{
			get { return this.linkedimage; }
			set
			{
				this.linkedimage = value;
				OnLinkedPropertyChange();
			}
		}
		public SolidColorBrush EWImage
		{
			get { return this.ewImage; }
			set
			{
				this.ewImage = value;
				OnEWImagePropertyChange();
			}
		}
		#endregion

		#region event handling
		/// <summary>
		/// Handlers get no arguments, so they must read the property back to learn the new state.
		/// </summary>
		public delegate void LinkedPropertyChangeHandler();
		public event LinkedPropertyChangeHandler LinkedPropertyChange;
		protected void OnLinkedPropertyChange()
		{
			// Copy to a local first, so that a handler removed on another thread between the check
			// and the call cannot leave a null to invoke.
			LinkedPropertyChangeHandler handlers = LinkedPropertyChange;
			if (handlers != null)
			{
				handlers();
			}
		}
		public delegate void EWImagePropertyChangeHandler();
		public event EWImagePropertyChangeHandler EWImagePropertyChange;
		protected void OnEWImagePropertyChange()
		{
			EWImagePropertyChangeHandler handlers = EWImagePropertyChange;
			if (handlers != null)
			{
				handlers();
			}
		}
		public delegate void ConnectedPropertyChangeHandler();
		public event ConnectedPropertyChangeHandler ConnectedPropertyChange;
		protected void OnConnectedPropertyChange()
		{
			ConnectedPropertyChangeHandler handlers = ConnectedPropertyChange;
			if (handlers != null)
			{
				handlers();
			}
		}
		public delegate void IsConnectionCompletedPropertyChangeHandler();
		public event IsConnectionCompletedPropertyChangeHandler IsConnectionCompletedPropertyChange;
		protected void OnIsConnectionCompletedPropertyChange()
		{
			IsConnectionCompletedPropertyChangeHandler handlers = IsConnectionCompletedPropertyChange;
			if (handlers != null)
			{
				handlers();
			}
		}
		#endregion
	}
}
