using System;

namespace DeviceConnections
{
    /// <summary>
    /// Handles an error that a connection reports
    /// </summary>
    public delegate void DeviceConnErrorEventHandler(object sender, DeviceConnErrorEventArgs e);

    /// <summary>
    /// Handles a user's verification (a card swipe) on a device
    /// </summary>
    public delegate void DeviceConnVerifyEventHandler(object sender, DeviceConnVerifyEventArgs e);

    /// <summary>
    /// Handles the event type that is set to trigger every InBio in the zone
    /// </summary>
    public delegate void InbioEventTriggerEventHandler(object sender, InbioEventTriggerEventArgs e);

    //-----------------------------
    // ERROR
    //-----------------------------
    /// <summary>
    /// An error on a device: which device, when, and the name of the error
    /// </summary>
    public class DeviceConnErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments of an error on a device
        /// </summary>
        public DeviceConnErrorEventArgs(String idDevice, String name, String ip, DateTime date, String error)
        {
            IdDevice = idDevice;
            Name = name;
            Ip = ip;
            Date = date;
            Error = error;
        }

        /// <summary>Id of the device</summary>
        public String IdDevice { get; }
        /// <summary>Name of the device</summary>
        public String Name { get; }
        /// <summary>Address of the device</summary>
        public String Ip { get; }
        /// <summary>When the error happened</summary>
        public DateTime Date { get; }
        /// <summary>Name of the error (a LastError)</summary>
        public String Error { get; }
    }

    //-----------------------------
    // VERIFY
    //-----------------------------
    /// <summary>
    /// A user's verification on a device, with the values the device reported
    /// </summary>
    public class DeviceConnVerifyEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments of a verification on a device
        /// </summary>
        public DeviceConnVerifyEventArgs(String idDevice, String name, String ip, Int32 enrollNumber, Int32 verifyMode, DateTime date, Int32 inOutMode, String workCode, String cardNumber, Int32 rfidCustomID, Int32 eventType)
        {
            IdDevice = idDevice;
            Name = name;
            Ip = ip;
            EnrollNumber = enrollNumber;
            VerifyMode = verifyMode;
            Date = date;
            InOutMode = inOutMode;
            WorkCode = workCode;
            CardNumber = cardNumber;
            RfidCustomID = rfidCustomID;
            EventType = eventType;
        }

        /// <summary>Id of the device</summary>
        public String IdDevice { get; }
        /// <summary>Name of the device</summary>
        public String Name { get; }
        /// <summary>Address of the device</summary>
        public String Ip { get; }
        /// <summary>Number (PIN) of the user</summary>
        public Int32 EnrollNumber { get; }
        /// <summary>How the user verified</summary>
        public Int32 VerifyMode { get; }
        /// <summary>When the user verified</summary>
        public DateTime Date { get; }
        /// <summary>In or out state</summary>
        public Int32 InOutMode { get; }
        /// <summary>Work code</summary>
        public String WorkCode { get; }
        /// <summary>Card number as the connector reports it</summary>
        public String CardNumber { get; }
        /// <summary>RFID custom id</summary>
        public Int32 RfidCustomID { get; }
        /// <summary>Event type reported by the device</summary>
        public Int32 EventType { get; }
    }

    //-----------------------------
    // INBIO TRIGGER
    //-----------------------------
    /// <summary>
    /// The trigger event type arrived on an InBio
    /// </summary>
    public class InbioEventTriggerEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments of a trigger event
        /// </summary>
        public InbioEventTriggerEventArgs(String idDevice, String name)
        {
            IdDevice = idDevice;
            Name = name;
        }

        /// <summary>Id of the device</summary>
        public String IdDevice { get; }
        /// <summary>Name of the device</summary>
        public String Name { get; }
    }
}
