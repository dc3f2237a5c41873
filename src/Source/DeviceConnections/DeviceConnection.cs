using System;
using System.Collections;
using System.Data;

namespace DeviceConnections
{
    /// <summary>
    /// Base of a device connector: keeps the device's settings and last error, carries the events that the
    /// connector raises to its host, and declares the operations that each connector implements.
    /// </summary>
    public abstract class DeviceConnection
    {
        //-----------------------------
        // FIELDS
        //-----------------------------
        protected String _idDevice;
        protected String _name;
        protected String _ip;
        protected String _communicationPassword;
        protected Int32 _inbioEventTrigger;
        protected Boolean _connected;
        protected LastError _lastError;
        protected String _lastErrorString;
        protected DevicesType _deviceType;
        protected TimeTrackDevicesType _timeTrackDeviceType;

        //-----------------------------
        // EVENTS
        //-----------------------------
        // Fields, not events: the connectors raise them themselves. Subscribe with +=.

        /// <summary>
        /// Raised when an operation on the device fails or is not offered by it
        /// </summary>
        public DeviceConnErrorEventHandler ErrorConnectingDevice = delegate { };

        /// <summary>
        /// Raised when a user verifies (swipes a card) on the device
        /// </summary>
        public DeviceConnVerifyEventHandler UserVerify = delegate { };

        /// <summary>
        /// Raised when the device reports the event type given as inbioEventTrigger
        /// </summary>
        public InbioEventTriggerEventHandler InbioEventTriggerReceived = delegate { };

        //-----------------------------
        // CONSTRUCTOR
        //-----------------------------
        /// <summary>
        /// Keeps the settings of a device
        /// </summary>
        protected DeviceConnection(String idDevice, String name, String location, Int32 password, String ip, Int32 port, Boolean enable, Int32 machineNumber, String communicationPassword, Boolean timeDevice, Boolean accessDevice, Boolean deleteMovimentsAfterImport, Int32 inbioEventTrigger)
        {
            _idDevice = idDevice;
            _name = name;
            _ip = ip;
            _communicationPassword = communicationPassword;
            _inbioEventTrigger = inbioEventTrigger;
        }

        //-----------------------------
        // PROPERTIES
        //-----------------------------
        /// <summary>Address of the device</summary>
        public String Ip
        {
            get { return _ip; }
        }

        /// <summary>Password of the device's communication</summary>
        public String CommunicationPassword
        {
            get { return _communicationPassword; }
        }

        //-----------------------------
        // METHODS
        //-----------------------------
        /// <summary>
        /// Writes one line to the console with the time, the device's name and the message
        /// </summary>
        protected void LogMessage(String message)
        {
            Console.WriteLine("{0:yyyy-MM-dd HH:mm:ss} {1}: {2}", DateTime.Now, _name, message);
        }

        /// <summary>
        /// Writes one line to the console with the time, the device's name, the message and the exception's message
        /// </summary>
        protected void LogMessage(String message, Exception ex)
        {
            LogMessage(message + " " + ex.Message);
        }

        /// <summary>
        /// The name of the last error
        /// </summary>
        protected String GetStringFromLastError()
        {
            return _lastError.ToString();
        }

        /// <summary>
        /// An empty table of users, one row a user
        /// </summary>
        protected DataTable GenerateUserInformationTable()
        {
            DataTable table = new DataTable("Users");
            table.Columns.Add("EnrollNumber", typeof(String));
            table.Columns.Add("Name", typeof(String));
            table.Columns.Add("Password", typeof(String));
            table.Columns.Add("TimeZone", typeof(Int32));
            table.Columns.Add("HasAccess", typeof(Boolean));
            table.Columns.Add("CardNumber", typeof(String));
            table.Columns.Add("Fingerprints", typeof(DataTable));
            table.Columns.Add("Enabled", typeof(Boolean));
            table.Columns.Add("Privilege", typeof(Int32));
            table.Columns.Add("Faces", typeof(DataTable));
            table.Columns.Add("Palms", typeof(DataTable));
            return table;
        }

        /// <summary>
        /// An empty table of a user's fingerprint templates
        /// </summary>
        protected DataTable GenerateFingerTable()
        {
            DataTable table = new DataTable("Fingerprints");
            table.Columns.Add("FingerIndex", typeof(Int32));
            table.Columns.Add("Template", typeof(String));
            table.Columns.Add("Size", typeof(String));
            table.Columns.Add("TemplateBytes", typeof(Byte[]));
            return table;
        }

        /// <summary>
        /// An empty table of access log records
        /// </summary>
        protected DataTable GenerateGeneralLogTable()
        {
            DataTable table = new DataTable("GeneralLog");
            table.Columns.Add("EnrollNumber", typeof(String));
            table.Columns.Add("VerifyMode", typeof(Int32));
            table.Columns.Add("InOutMode", typeof(Int32));
            table.Columns.Add("WorkCode", typeof(Int32));
            table.Columns.Add("Date", typeof(DateTime));
            table.Columns.Add("CardNumber", typeof(String));
            table.Columns.Add("RfidCustomID", typeof(Int32));
            table.Columns.Add("EventType", typeof(Int32));
            return table;
        }

        /// <summary>
        /// An empty table of fingerprint templates as strings
        /// </summary>
        protected DataTable GenerateFingerStrTable()
        {
            DataTable table = new DataTable("FingerStr");
            table.Columns.Add("TempFlag", typeof(String));
            table.Columns.Add("TempValue", typeof(String));
            table.Columns.Add("MachineNumber", typeof(String));
            return table;
        }

        //-----------------------------
        // CONNECTION
        //-----------------------------
        /// <summary>Connects with the device via Ethernet</summary>
        public abstract bool ConnectEthernet();
        /// <summary>Connects with the device via RS232 serial port</summary>
        public abstract Boolean ConnectCOM();
        /// <summary>Disconnects the device</summary>
        public abstract Boolean Disconnect();
        /// <summary>Checks if the device has responded in the last read action</summary>
        public abstract bool CheckConnection();
        /// <summary>Initializes the device's SDK</summary>
        public abstract bool InitSDK();
        /// <summary>Enables or disables the device</summary>
        public abstract Boolean EnableDevice(Boolean enable);
        /// <summary>Restarts the device</summary>
        public abstract bool Restart();
        /// <summary>Restarts a device by its id</summary>
        public abstract bool Restart(string idDevice);
        /// <summary>Cancels all current operations on the device</summary>
        public abstract bool CancelOperation();
        /// <summary>Asks the device to refresh its data</summary>
        public abstract bool RefreshData();
        /// <summary>Starts reading the device's real-time events</summary>
        public abstract bool StartRealTimeReads();
        /// <summary>Stops reading the device's real-time events</summary>
        public abstract bool StopRealTimeReads();

        //-----------------------------
        // DOORS AND DEVICE
        //-----------------------------
        /// <summary>Opens a door for a certain time</summary>
        public abstract bool UnlockDoor(int delay, int doorNumber);
        /// <summary>Opens a door of a device</summary>
        public abstract bool UnlockDoor(string idDevice, int delay, int doorNumber, bool manualClosing);
        /// <summary>Switches the activation of relays</summary>
        public abstract bool SwitchRelay(string idDevices, int doorNumber, bool activate);
        /// <summary>Reads a door sensor's name</summary>
        public abstract string getDoorName();
        /// <summary>Sets the device's time on a given time zone</summary>
        public abstract bool SetDeviceTime(int timeZoneGMT);
        /// <summary>Reads an item of the device's information</summary>
        public abstract Int32 GetDeviceInfo(Int32 dwInfo);
        /// <summary>Reads an item of the device's status</summary>
        public abstract int GetDeviceStatus(int dwInfo);
        /// <summary>Reads the firmware version</summary>
        public abstract string FirmwareVersion();
        /// <summary>Reads the product code</summary>
        public abstract string ProductCode();
        /// <summary>Reads the system information</summary>
        public abstract string ReadSystemInfo();
        /// <summary>Reads the configuration</summary>
        public abstract string ReadConfig();
        /// <summary>Writes the network configuration</summary>
        public abstract bool SetConfigurations(bool dhcp, bool useServer, bool syncTime, string ipAddress, string gateway, string subnetMask, string serverIP, string port);
        /// <summary>Writes the InBio door configuration</summary>
        public abstract bool SetInBioConfigurations(string door1Name, string door2Name, string door3Name, string door4Name, int door1LockDuration, int door2LockDuration, int door3LockDuration, int door4LockDuration, int door1PunchTime, int door2PunchTime, int door3PunchTime, int door4PunchTime, string door1Sensor, string door2Sensor, string door3Sensor, string door4Sensor, int door1StatusDelay, int door2StatusDelay, int door3StatusDelay, int door4StatusDelay, bool door1Lock, bool door2Lock, bool door3Lock, bool door4Lock);
        /// <summary>Writes InBio parameters</summary>
        public abstract bool setInbioParameters(string value);
        /// <summary>Writes InBio linkage events</summary>
        public abstract bool setInbioEvents(string value);
        /// <summary>Deletes InBio linkage events</summary>
        public abstract bool deleteInbioEvents(string value);
        /// <summary>Writes an InBio multi-card opening</summary>
        public abstract bool setInbioMultiCard(string index, string doorId, string group1, string group2, string group3, string group4, string group5);
        /// <summary>Deletes an InBio multi-card opening</summary>
        public abstract bool deleteInbioMultiCard(string index, string group);
        /// <summary>Beeps</summary>
        public abstract bool Beep(Int32 delayMS);
        /// <summary>Plays a sound</summary>
        public abstract bool PlaySound(Int32 index);
        /// <summary>Clears the LCD</summary>
        public abstract bool ClearLCD();
        /// <summary>Writes to the LCD</summary>
        public abstract bool WriteToLCD(Int32 row, Int32 col, String text);

        //-----------------------------
        // USERS
        //-----------------------------
        /// <summary>Creates or alters a user</summary>
        public abstract Boolean SetUserInfo(Int32 dwEnrollNumber, String name, String password, Int32 privilege, Boolean enabled, String RFIDCardnumber);
        /// <summary>Creates or alters a user, with access and group</summary>
        public abstract Boolean SetUserInfo(Int32 dwEnrollNumber, String name, String password, Int32 privilege, Boolean enabled, String RFIDCardnumber, Boolean hasAccess, String group);
        /// <summary>Creates or alters a user with all their data</summary>
        public abstract Boolean SetCompleteUserInfo(Int32 enrollNumber, String name, Int32 password, Boolean enabled, Int32 privilege, UInt32 RFIDCardnumber, Int32 numberOfFingers, Byte[] templates, Int32 rfidCustomID, byte[] faceTemplates);
        /// <summary>Creates or alters a user with all their data and schedule group</summary>
        public abstract Boolean SetCompleteUserInfo(Int32 enrollNumber, String name, Int32 password, Boolean enabled, Int32 privilege, UInt32 RFIDCardnumber, Int32 numberOfFingers, Byte[] templates, Int32 rfidCustomID, int scheduleGroup, byte[] faceTemplates);
        /// <summary>Reads a user</summary>
        public abstract DataTable GetUserInfo(int dwEnrollNumber);
        /// <summary>Reads all the users</summary>
        public abstract DataTable GetAllUserInfo();
        /// <summary>Reads all the users, with or without their templates</summary>
        public abstract DataTable GetAllUserInfo(bool getFingerPrints, bool getFaces, bool getPalm);
        /// <summary>Reads the users authorized for a door, all of them for door 0</summary>
        public abstract DataTable GetAllUserInfoInbioDoors(bool getFingerPrints, int doorsInBio);
        /// <summary>Deletes a user's data</summary>
        public abstract Boolean DeleteEnrollData(Int32 dwEnrollnumber, Int32 dwBackupNumber);
        /// <summary>Enables or disables a user</summary>
        public abstract bool EnableUser(int enrollNumber, bool enable);
        /// <summary>Sets a user's group</summary>
        public abstract bool SetUserGroup(int enrollNumber, string idGroup, int userGroup);
        /// <summary>Authorizes a user on a door in a time zone</summary>
        public abstract bool SetUserAuthorize(string idEmployee, string idTimeZone, int AuthorizeDoorId);
        /// <summary>Sets a user's time zones</summary>
        public abstract bool SetUserTZ(int enrollNumber, ArrayList timeZoneIds);
        /// <summary>Sets a group's time zones</summary>
        public abstract bool SetGroupTZ(int groupId, ArrayList timeZoneIds);
        /// <summary>Sets a card number</summary>
        public abstract void SetCardNumber(Int32 index, UInt32 cardNumber);
        /// <summary>Deletes all administrators</summary>
        public abstract Boolean ClearAdministrators();
        /// <summary>Removes an id from the connector's table</summary>
        public abstract bool RemoveIDFromHashTable(string key);

        //-----------------------------
        // ENROLL DATA
        //-----------------------------
        /// <summary>Starts enrolling a user on the device</summary>
        public abstract bool StartEnroll(Int32 userId, Int32 fingerID);
        /// <summary>Starts enrolling a user on the device and returns the template</summary>
        public abstract byte[] StartEnrollWithReturn(int userId, int fingerID);
        /// <summary>Starts the identify mode</summary>
        public abstract bool StartIdentifyMode();
        /// <summary>Creates or alters a user's fingerprint template</summary>
        public abstract Boolean SetEnrollData(Int32 dwEnrollNumber, Int32 dwBackupNumber, Int32 dwMachinePrivilege, String dwEnrollData, Int32 dwPassword);
        /// <summary>Creates or alters a user's fingerprint template, with its bytes</summary>
        public abstract Boolean SetEnrollData(Int32 dwEnrollNumber, Int32 dwBackupNumber, Int32 dwMachinePrivilege, String dwEnrollData, Int32 dwPassword, Byte[] templateBytes);
        /// <summary>Creates or alters a user's fingerprint template of a given version</summary>
        public abstract bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, string dwEnrollData, int dwPassword, byte[] templateBytes, int versionFingerPrint);
        /// <summary>Reads a user's fingerprint template</summary>
        public abstract DataTable GetEnrollDataStr(int dwEnrollNumber, int dwEMachineNumber, int dwBackupNumber);
        /// <summary>Sets a user's face template</summary>
        public abstract bool SetFace(int machineNumber, int dwEnrollNumber, int faceIndex, string strFaceData, int length);
        /// <summary>Sets a user's palm template</summary>
        public abstract bool SetPalm(int machineNumber, int dwEnrollNumber, int index, string template);
        /// <summary>Reads a fingerprint from the reader</summary>
        public abstract string ReadFingerPrint();
        /// <summary>Reads a fingerprint from a ZK USB reader</summary>
        public abstract DataTable ReadFingerPrintZKUSBv10();
        /// <summary>Checks whether a card is read</summary>
        public abstract bool ReadCard();
        /// <summary>Reads a card and returns its number</summary>
        public abstract string ReadCardWithReturn();
        /// <summary>Reads a tag</summary>
        public abstract string ReadTag();
        /// <summary>Writes a tag</summary>
        public abstract bool WriteTag(String tagNumber);

        //-----------------------------
        // TIME ZONES
        //-----------------------------
        /// <summary>Writes a time zone from its 30 times</summary>
        public abstract bool SetTimeZone(string idTimeZone, int Sun1, int Sun2, int Sun3, int Mon1, int Mon2, int Mon3, int Tue1, int Tue2, int Tue3, int Wed1, int Wed2, int Wed3, int Thu1, int Thu2, int Thu3, int Fri1, int Fri2, int Fri3, int Sat1, int Sat2, int Sat3, int Hol1Time1, int Hol1Time2, int Hol1Time3, int Hol2Time1, int Hol2Time2, int Hol2Time3, int Hol3Time1, int Hol3Time2, int Hol3Time3);
        /// <summary>Writes a time zone from a weekly table of DayScheduleBlock</summary>
        public abstract bool SetTZInfo(int timeZoneNumber, Hashtable weekTimeZone);
        /// <summary>Assigns access times to the device</summary>
        public abstract bool SetAccessPeriodOfTime(DateTime startTime1, DateTime stopTime1, DateTime startTime2, DateTime stopTime2, DateTime startTime3, DateTime stopTime3);

        //-----------------------------
        // LOG AND DATA
        //-----------------------------
        /// <summary>Reads the access log</summary>
        public abstract DataTable GetGeneralLogData(Boolean byPeriod, DateTime startDate, DateTime endDate);
        /// <summary>Reads the new records</summary>
        public abstract DataTable GetNewRecords();
        /// <summary>Clears the access log</summary>
        public abstract Boolean ClearLog(Boolean byPeriod, DateTime startDate, DateTime endDate);
        /// <summary>Clears all the data on the device</summary>
        public abstract Boolean ClearAllData();
        /// <summary>Releases the records on the device's buffer</summary>
        public abstract bool ReleaseMovimentsOnBuffer();
    }
}
