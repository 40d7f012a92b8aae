using System;
using System.Linq;

namespace SDRSharp.SatelliteTracker
{
	/// <summary>
	/// Pairs a satellite with the tracker's connected state at one moment.
	/// </summary>
	internal sealed class TrackerEventArgs : EventArgs
	{
		/// <summary>
		/// Satellite object recived from the satellite tracking software when it is in a trackable state.
		/// </summary>
		private Satellite _satellite;

		/// <summary>
		/// Flag to indicate if the satellite tracker client is connected.
		/// </summary>
		private bool _isConnected;

		/// <summary>
		/// Gets the satellite that was in a trackable state received by the satellite tracking client. 
		/// </summary>
		internal Satellite Satellite
		{
			get
			{
				// May be null when no satellite was in a trackable state.
				return (_satellite);
			}
			set
			{
				_satellite = value;
			}
		}

		/// <summary>
		/// Gets a boolean value indicating whether tracking client is connected to the satellite tracking
		/// software.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				return (_isConnected);
			}
			set
			{
				_isConnected = value;
			}
		}

		/// <summary>
		/// A new instanse of TrackerEventArgs
		/// </summary>
		/// <param name="satellite">Current Satellite</param>
		/// <param name="isConnected">Flag to indicate the connected state of the satellite tracker</param>
		public TrackerEventArgs(Satellite satellite, bool isConnected) :
			base()
		{
			// Both values are stored as given, with no check on the satellite being null or on it
			// agreeing with the connected flag.
			_satellite = satellite;
			_isConnected = isConnected;
		}
	}
}
