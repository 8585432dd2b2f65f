using System;
using System.Runtime.InteropServices;
using CoreAudioApi.Interfaces;

namespace CoreAudioApi
{
    /// <summary>
    /// Enumerates the audio endpoint devices.
    /// </summary>
    public class MMDeviceEnumerator
    {
        private readonly IMMDeviceEnumerator enumerator = (IMMDeviceEnumerator)new MMDeviceEnumeratorComObject();

        public MMDeviceCollection EnumerateAudioEndPoints(EDataFlow dataFlow, EDeviceState stateMask)
        {
            enumerator.EnumAudioEndpoints(dataFlow, stateMask, out IMMDeviceCollection devices);
            return new MMDeviceCollection(devices);
        }
    }

    /// <summary>
    /// A set of audio endpoint devices.
    /// </summary>
    public class MMDeviceCollection
    {
        private readonly IMMDeviceCollection devices;

        internal MMDeviceCollection(IMMDeviceCollection devices)
        {
            this.devices = devices;
        }

        public int Count
        {
            get
            {
                devices.GetCount(out uint count);
                return (int)count;
            }
        }

        public MMDevice this[int index]
        {
            get
            {
                devices.Item((uint)index, out IMMDevice device);
                return new MMDevice(device);
            }
        }
    }

    /// <summary>
    /// An audio endpoint device.
    /// </summary>
    public class MMDevice
    {
        private const uint CLSCTX_ALL = 23;
        private static Guid IID_IAudioEndpointVolume = typeof(IAudioEndpointVolume).GUID;

        private readonly IMMDevice device;
        private PropertyStore properties;
        private AudioEndpointVolume audioEndpointVolume;

        internal MMDevice(IMMDevice device)
        {
            this.device = device;
        }

        /// <summary>
        /// The device's properties, opened for reading.
        /// </summary>
        public PropertyStore Properties
        {
            get
            {
                if (properties == null)
                {
                    device.OpenPropertyStore(EStgmAccess.STGM_READ, out IPropertyStore store);
                    properties = new PropertyStore(store);
                }

                return properties;
            }
        }

        public AudioEndpointVolume AudioEndpointVolume
        {
            get
            {
                if (audioEndpointVolume == null)
                {
                    device.Activate(ref IID_IAudioEndpointVolume, CLSCTX_ALL, IntPtr.Zero, out object volume);
                    audioEndpointVolume = new AudioEndpointVolume((IAudioEndpointVolume)volume);
                }

                return audioEndpointVolume;
            }
        }
    }

    /// <summary>
    /// The volume controls of an audio endpoint device.
    /// </summary>
    public class AudioEndpointVolume
    {
        private readonly IAudioEndpointVolume volume;

        internal AudioEndpointVolume(IAudioEndpointVolume volume)
        {
            this.volume = volume;
        }

        public bool Mute
        {
            get
            {
                volume.GetMute(out bool mute);
                return mute;
            }
        }
    }

    /// <summary>
    /// What a volume change notification carries.
    /// </summary>
    public class AudioVolumeNotificationData
    {
        public AudioVolumeNotificationData(Guid eventContext, bool muted, float masterVolume, float[] channelVolume)
        {
            EventContext = eventContext;
            Muted = muted;
            MasterVolume = masterVolume;
            Channels = channelVolume.Length;
            ChannelVolume = channelVolume;
        }

        public Guid EventContext { get; }

        public bool Muted { get; }

        public float MasterVolume { get; }

        public int Channels { get; }

        public float[] ChannelVolume { get; }
    }

    /// <summary>
    /// The properties of a device.
    /// </summary>
    public class PropertyStore
    {
        private readonly IPropertyStore store;

        internal PropertyStore(IPropertyStore store)
        {
            this.store = store;
        }

        public int Count
        {
            get
            {
                store.GetCount(out uint count);
                return (int)count;
            }
        }

        /// <summary>
        /// The value of the property at that index.
        /// </summary>
        public PropVariant GetValue(int index)
        {
            store.GetAt((uint)index, out PropertyKey key);
            store.GetValue(ref key, out PROPVARIANT value);
            try
            {
                return new PropVariant(ToManaged(value));
            }
            finally
            {
                NativeMethods.PropVariantClear(ref value);
            }
        }

        private static object ToManaged(PROPVARIANT value)
        {
            switch ((VarEnum)value.vt)
            {
                case VarEnum.VT_LPWSTR:
                    return Marshal.PtrToStringUni(value.pointerValue) ?? string.Empty;
                case VarEnum.VT_I1:
                    return (sbyte)value.longValue;
                case VarEnum.VT_UI1:
                    return (byte)value.longValue;
                case VarEnum.VT_I2:
                    return (short)value.longValue;
                case VarEnum.VT_UI2:
                    return (ushort)value.longValue;
                case VarEnum.VT_I4:
                case VarEnum.VT_INT:
                    return (int)value.longValue;
                case VarEnum.VT_UI4:
                case VarEnum.VT_UINT:
                    return (uint)value.longValue;
                case VarEnum.VT_I8:
                    return value.longValue;
                case VarEnum.VT_UI8:
                    return (ulong)value.longValue;
                case VarEnum.VT_BOOL:
                    return (short)value.longValue != 0;
                case VarEnum.VT_CLSID:
                    return (Guid)Marshal.PtrToStructure(value.pointerValue, typeof(Guid));
                case VarEnum.VT_BLOB:
                    byte[] blob = new byte[value.blobValue.cbSize];
                    Marshal.Copy(value.blobValue.pBlobData, blob, 0, blob.Length);
                    return blob;
                default:
                    return (VarEnum)value.vt;
            }
        }
    }

    /// <summary>
    /// A property's value, copied out of its native PROPVARIANT.
    /// </summary>
    public class PropVariant
    {
        internal PropVariant(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }
}
