using System.Linq;

namespace SDRSharp.SatelliteTracker
{
	/// <summary>
	/// Represents a satellite in orbit around earth.
	/// </summary>
	class Satellite
	{
		#region private variables
		/// <summary>
		/// Satellite name
		/// </summary>
		private string _name;

		/// <summary>
		/// Satellite azimuth
		/// </summary>
		private float _azimuth;

		/// <summary>
		/// Satellite elevation
		/// </summary>
		private float _elevation;

		/// <summary>
		/// Satellite downlink Mode
		/// </summary>
		private string _mode;

		/// <summary>
		/// Satellite downlink Hz
		/// </summary>
		private float _downlinkhz;

		/// <summary>
		/// Satellite downlink corrected Hz
		/// </summary>
		private long _downlinkcorrectedhz;

		/// <summary>
		/// Raw data from interface
		/// </summary>
		private string _rawData;
		#endregion

		#region Public proprty accessors

		/// <summary>
		/// Get the satellite name
		/// </summary>
		public string Name
		{
			// Null until a parsed response is applied; the parser copies the text between the
			// quotes after SN, which may be empty.
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Get the satellite azimuth
		/// </summary>
		public float Azimuth
		{
			get { return _azimuth; }
			set { _azimuth = value; }
		}

		/// <summary>
		/// Get the satellite elevation
		/// </summary>
		public float Elevation
		{
			get { return _elevation; }
			set { _elevation = value; }
		}

		/// <summary>
		/// Get the satellite downlink mode
		/// </summary>
		public string Mode
		{
			get { return _mode; }
			set { _mode = value; }
		}

		/// <summary>
		/// Get the satellite downlink frequency before doppler is applied
		/// </summary>
		public float DownlinkHz
		{
			// Never assigned by the parser, so it stays 0 and only DownlinkCorrectedHz reaches the
			// display or the receiver.
			get { return _downlinkhz; }
			set { _downlinkhz = value; }
		}

		/// <summary>
		/// Get the satellite downlink frequency after doppler has been applied
		/// </summary>
		public long DownlinkCorrectedHz
		{
			// Whole hertz, compared directly against the receiver frequency on each timer tick.
			get { return _downlinkcorrectedhz; }
			set { _downlinkcorrectedhz = value; }
		}

		/// <summary>
		/// Get raw data last recived from tracker.
		/// </summary>
		public string RawData
		{
			// Holds the unparsed tracker text, or the conversion error message followed by that
			// text when a number failed to parse.
			get { return _rawData; }
			set { _rawData = value; }
		}

		#endregion
	}
}
