// Stand-in for the Contour ShuttleXpress / ShuttlePRO v2 device class (a USB jog-shuttle
// controller reached through its maker's driver), which can't be had. Registering a device type
// in a slot succeeds and no event comes from hardware; the static Press/Turn/Move/Zone methods
// raise, in every instance that has that slot registered, the event the device would raise.
// SHUTTLE_STANDIN_NODRIVER=1 makes registering fail as it does where the driver is not
// installed. Its members take the plug-in's DeviceType, DeviceNo, ErrorCode and direction enums
// (InternalStructures.cs) and event-args, so it is compiled into the plug-in.
using System;
using System.Collections.Generic;
using SDRSharp.ShuttlePlugin;

public class ContourShuttle
{
    private static readonly List<ContourShuttle> Registered = new List<ContourShuttle>();

    private readonly Dictionary<DeviceNo, DeviceType> _slots = new Dictionary<DeviceNo, DeviceType>();

    public event EventHandler<ShuttleButtonClickEventArgs> ButtonClick;

    public event EventHandler<JogEventArgs> JogMove;

    public event EventHandler<ShuttleMoveEventArgs> ShuttleMove;

    public event EventHandler<ShuttleZoneEventArgs> ShuttleZoneChanged;

    /// <summary>
    /// Asks for this device type's events in the slot; returns an ErrorCode value.
    /// </summary>
    public int RegisterCallBackGlobal(DeviceType device, DeviceNo deviceNumber)
    {
        if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SHUTTLE_STANDIN_NODRIVER")))
        {
            return (int)ErrorCode.SHUTTLESDK_ERRDRVNOTFOUND;
        }
        if (device == DeviceType.NONE)
        {
            return (int)ErrorCode.SHUTTLESDK_ERRPARAM;
        }
        lock (Registered)
        {
            if (_slots.ContainsKey(deviceNumber))
            {
                return (int)ErrorCode.SHUTTLESDK_ERRALREADYREGISTERED;
            }
            _slots[deviceNumber] = device;
            if (!Registered.Contains(this))
            {
                Registered.Add(this);
            }
        }
        return (int)ErrorCode.SHUTTLESDK_OK;
    }

    public int UnregisterCallBack(DeviceType device, DeviceNo deviceNumber)
    {
        lock (Registered)
        {
            if (!_slots.TryGetValue(deviceNumber, out var registered) || registered != device)
            {
                return (int)ErrorCode.SHUTTLESDK_ERRREGNOTFOUND;
            }
            _slots.Remove(deviceNumber);
            if (_slots.Count == 0)
            {
                Registered.Remove(this);
            }
        }
        return (int)ErrorCode.SHUTTLESDK_OK;
    }

    /// <summary>
    /// The device in the slot reports a button press.
    /// </summary>
    public static void Press(DeviceNo deviceNumber, int buttonNumber)
    {
        foreach (var (shuttle, device) in Listeners(deviceNumber))
        {
            shuttle.ButtonClick?.Invoke(shuttle, new ShuttleButtonClickEventArgs(buttonNumber, device, deviceNumber));
        }
    }

    /// <summary>
    /// The device in the slot reports one click of its jog wheel.
    /// </summary>
    public static void Turn(DeviceNo deviceNumber, JogDirection direction)
    {
        foreach (var (shuttle, device) in Listeners(deviceNumber))
        {
            shuttle.JogMove?.Invoke(shuttle, new JogEventArgs(direction, device, deviceNumber));
        }
    }

    /// <summary>
    /// The device in the slot reports its shuttle ring off centre to one side, or back at centre.
    /// </summary>
    public static void Move(DeviceNo deviceNumber, ShuttleDirection direction)
    {
        foreach (var (shuttle, device) in Listeners(deviceNumber))
        {
            shuttle.ShuttleMove?.Invoke(shuttle, new ShuttleMoveEventArgs(direction, device, deviceNumber));
        }
    }

    /// <summary>
    /// The device in the slot reports the zone its shuttle ring is in (0 at rest, 1 to 8).
    /// </summary>
    public static void Zone(DeviceNo deviceNumber, int zone)
    {
        foreach (var (shuttle, device) in Listeners(deviceNumber))
        {
            shuttle.ShuttleZoneChanged?.Invoke(shuttle, new ShuttleZoneEventArgs(zone, device, deviceNumber));
        }
    }

    private static List<(ContourShuttle, DeviceType)> Listeners(DeviceNo deviceNumber)
    {
        var result = new List<(ContourShuttle, DeviceType)>();
        lock (Registered)
        {
            foreach (var shuttle in Registered)
            {
                if (shuttle._slots.TryGetValue(deviceNumber, out var device))
                {
                    result.Add((shuttle, device));
                }
            }
        }
        return result;
    }
}
