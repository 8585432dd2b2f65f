using System;
using CoreAudioApi;
using System.Timers;
using System.Runtime.InteropServices;

namespace CoreAudioApi
{
	#region Enums 


	/// <summary>
	/// Data-Flow direction for a device
	/// </summary> 
	public enum EDataFlow
	{
		/// <summary>
		/// Audio rendering stream. Audio data flows from the application to the audio endpoint device,
		/// which renders the stream.
		/// </summary>
		eRender,
		/// <summary>
		/// Audio capture stream. Audio data flows from the audio endpoint device that captures the
		/// stream, to the application.
		/// </summary>
		eCapture,
		/// <summary>
		/// Audio rendering or capture stream. Audio data can flow either from the application to the
		/// audio endpoint device, or from the audio endpoint device to the application.
		/// </summary>  
		eAll,
		/// <summary>
		/// The number of members of this enumeration
		/// </summary>
		EDataFlow_enum_count = 3
	}

	/// <summary>
	/// An enumeration that is used, in a few cases, to indicate a user-selected precedence when multiple
	/// devices are available.
	/// </summary>
	public enum ERole
	{
		/// <summary>
		/// Games, system notification sounds, and voice commands.
		/// </summary>
		eConsole,
		/// <summary>
		/// Music, movies, narration, and live music recording.
		/// </summary>
		eMultimedia,
		/// <summary>
		/// Voice communications (talking to another person).
		/// </summary>
		eCommunications,
		/// <summary>
		/// The number of members of this enumeration
		/// </summary>
		ERole_enum_count = 3
	}

	/// <summary>
	/// Device state
	/// </summary>
	[FlagsAttribute]
	public enum EDeviceState : uint
	{
		/// <summary>
		/// The audio endpoint device is active. That is, the audio adapter that connects to the endpoint device is
		/// present and enabled. In addition, if the endpoint device plugs into a jack on the adapter, then the
		/// endpoint device is plugged in.
		/// </summary>
		DEVICE_STATE_ACTIVE = 0x00000001,
		/// <summary>
		/// The audio endpoint device is not present because the audio adapter that connects to the endpoint device
		/// has been removed from the system, or the user has disabled the adapter device in Device Manager.
		/// </summary>
		DEVICE_STATE_NOTPRESENT = 0x00000004,
		/// <summary>
		/// The audio endpoint device is unplugged. The audio adapter that contains the jack for the endpoint device is
		/// present and enabled, but the endpoint device is not plugged into the jack.
		/// </summary>
		DEVICE_STATE_UNPLUGGED = 0x00000008,
		/// <summary>
		/// All device states, the platform's disabled state (0x2) among them.
		/// </summary>
		DEVICE_STATEMASK_ALL = 0x0000000F
	}

	/// <summary>
	/// Audiosession state
	/// </summary>
	public enum AudioSessionState
	{
		/// <summary>
		/// The audio session is inactive. It contains no
		/// streams that are currently running.
		/// </summary>
		AudioSessionStateInactive = 0,
		/// <summary>
		/// The audio session is active. At least one of the
		/// session's streams is running.
		/// </summary>
		AudioSessionStateActive = 1,
		/// <summary>
		/// The audio session has expired. The session's volume and mute settings will be restored
		/// the next time an audio stream is opened in this session.
		/// </summary>
		AudioSessionStateExpired = 2
	}

	/// <summary>
	/// Disconnection reason of a session
	/// </summary>
	public enum AudioSessionDisconnectReason
	{
		/// <summary>
		/// The user removed the audio endpoint device.
		/// </summary>
		DisconnectReasonDeviceRemoval = 0,
		/// <summary>
		/// The Windows audio service has stopped.
		/// </summary>
		DisconnectReasonServerShutdown = 1,
		/// <summary>
		/// The stream format changed for the device that the audio session is connected to.
		/// </summary>
		DisconnectReasonFormatChanged = 2,
		/// <summary>
		/// The user logged off the WTS session that the audio session was running in.
		/// </summary>
		DisconnectReasonSessionLogoff = 3,
		/// <summary>
		/// The WTS session that the audio session was running in was disconnected.
		/// </summary>
		DisconnectReasonSessionDisconnected = 4,
		/// <summary>
		/// The (shared-mode) audio session was disconnected to make the audio endpoint device available for an exclusive-mode connection.
		/// </summary>
		DisconnectReasonExclusiveModeOverride = 5,
	}

	/// <summary>
	/// Specifies which audio endpoint interface properties are supported by an endpoint device. 
	/// </summary>
	[FlagsAttribute]
	public enum EEndpointHardwareSupport
	{
		/// <summary>
		/// Is a volume control supported?
		/// </summary>
		Volume = 0x00000001,
		/// <summary>
		/// Is a mute control supported?
		/// </summary>
		Mute = 0x00000002,
		/// <summary>
		/// Is a peak meter supported?
		/// </summary>
		Meter = 0x00000004,
	}

	#endregion

	#region Structures

	/// <summary>
	/// The PROPERTYKEY structure specifies the unique identifier and property-specific data type for a property.
	/// </summary>
	public struct PropertyKey
	{
		/// <summary>
		/// Property identifier
		/// </summary>
		public Guid fmtid;
		/// <summary>
		/// A unique value that differentiates this property from other properties that have the same property set identifier (ID)
		/// </summary>
		public int pid;
	}

	#endregion

	#region Delegates

	/// <summary>
	///  Notification signature for volume changes and mute states
	/// </summary>
	/// <param name="data">A <see cref="AudioVolumeNotificationData"/> object.</param>
	public delegate void AudioEndpointVolumeNotificationDelegate(AudioVolumeNotificationData data);


	#endregion
}

namespace CoreAudioApi.Interfaces
{
	/// <summary>
	/// Storage access modes. The values follow the Windows STGM constants, which is why their
	/// numbers matter.
	/// </summary>
	internal enum EStgmAccess
	{
		/// <summary>
		/// Set to 0 explicitly. The next two get 1 and 2 by auto-increment, so inserting a member
		/// here would shift their values.
		/// </summary>
		STGM_READ = 0,
		/// <summary>
		/// Takes the value 1.
		/// </summary>
		STGM_WRITE,
		/// <summary>
		/// Takes the value 2 as a value of its own. It is not STGM_READ | STGM_WRITE, since 0 | 1
		/// gives 1.
		/// </summary>
		STGM_READWRITE
	}
}
