/*
 * Connects to an access-control panel through the native plcommpro.dll functions and adapts it to
 * the DeviceConnection base class. One native handle, h, is opened by ConnectEthernet, released by
 * Disconnect and passed to every native call; reconnecting means calling Disconnect and then
 * ConnectEthernet, which opens a fresh handle. A System.Timers.Timer calls GetRTLog every ten
 * seconds and raises UserVerify and InbioEventTriggerReceived for each parsed record. Methods that
 * read or write device tables first stop that timer (when the InbioTimer setting is true) and
 * restart it afterwards. Table text comes back in byte buffers decoded into lines split on '\r'
 * with comma-separated fields, and rows are written as tab-separated Name=Value strings, with
 * failures recorded in _lastError and _lastErrorString and raised through ErrorConnectingDevice.
 */
using System;
using System.Runtime.InteropServices;
using System.Data;
using System.Collections;
using System.Text;
using DeviceConnections;
using System.Threading;
using System.Configuration;
using System.Timers;
using System.Windows.Forms;

namespace ZKInBioConnector
{
    /// <summary>
    /// Each instance owns one panel connection: the handle h and the polling timer belong to the
    /// instance, while the identity fields (_idDevice, _name, _ip), the _connected flag, logging
    /// and the raised events come from DeviceConnection, since this class does not declare them.
    /// </summary>
    public class ZKInBioConnector : DeviceConnection
    {
        /// <summary>
        /// Connect takes a comma-separated key=value parameter string and returns a handle, and
        /// IntPtr.Zero is treated everywhere in this class as no connection. This import gives an
        /// absolute system32 path, while the other imports give only the file name and rely on the
        /// normal DLL search.
        /// </summary>
        [DllImport(@"C:\WINDOWS\system32\plcommpro.dll")]
        public static extern IntPtr Connect(string Parameters);

        [DllImport("plcommpro.dll")]
        public static extern int PullLastError();

        /// <summary>
        /// GetRTLog writes into the memory that starts at the byte passed by ref, so callers pass
        /// buffer[0] of an array at least buffersize bytes long. A negative return is treated as
        /// failure by both the polling path and the connection checks.
        /// </summary>
        [DllImport("plcommpro.dll")]
        public static extern int GetRTLog(IntPtr h, ref byte buffer, int buffersize);

        [DllImport("plcommpro.dll")]
        public static extern void Disconnect(IntPtr h);

        /// <summary>
        /// Called from UnlockDoor with operation id 1 and from Restart with operation id 3; every
        /// caller treats a non-negative return as success.
        /// </summary>
        [DllImport("plcommpro.dll")]
        public static extern int ControlDevice(IntPtr h, int operationid, int param1, int param2, int param3, int param4, string options);

        /// <summary>
        /// DeleteDeviceData removes rows of the named table that match the data condition; callers
        /// pass "Pin=N", "*", an empty string or a condition supplied by their own caller.
        /// </summary>
        [DllImport("plcommpro.dll")]
        public static extern int DeleteDeviceData(IntPtr h, string tablename, string data, string options);

        /// <summary>
        /// SetDeviceParam receives comma-separated Name=Value pairs. Its only caller is
        /// setInbioParameters, which removes '\0' characters first.
        /// </summary>
        [DllImport("plcommpro.dll")]
        public static extern int SetDeviceParam(IntPtr h, string itemvalues);

        /// <summary>
        /// GetDeviceData writes table text into the buffer. The field list is tab-separated or "*",
        /// and the filter is a Name=Value condition. Callers decode the whole buffer with
        /// Encoding.Default, so unused trailing bytes come back as '\0' characters, and the line
        /// parsers skip those.
        /// </summary>
        [DllImport("plcommpro.dll")]
        public static extern int GetDeviceData(IntPtr h, ref byte buffer, int buffersize, string tablename, string filename, string filter, string options);

        /// <summary>
        /// SetDeviceData writes rows given as tab-separated Name=Value pairs. Every caller treats a
        /// negative result as failure, and several of them retry after a reconnect cycle.
        /// </summary>
        [DllImport("plcommpro.dll")]
        public static extern int SetDeviceData(IntPtr h, string tablename, string data, string options);

        /// <summary>
        /// Native connection handle shared by every call in the class; IntPtr.Zero means no open
        /// connection. ConnectEthernet opens a new handle only when this is zero, and Disconnect
        /// resets it to zero, which is how the retry loops get a fresh connection.
        /// </summary>
        private IntPtr h = IntPtr.Zero;

        //variaveis realtimeglog
        private System.Timers.Timer realTime = new System.Timers.Timer();

        //-----------------------------
        // CONSTRUCTOR
        //-----------------------------
        /// <summary>
        /// Creates a connection to an InBio access control panel
        /// </summary>
        public ZKInBioConnector(String idDevice, String name, String location, Int32 password, String ip, Int32 port, Boolean enable, Int32 machineNumber, String communicationPassword, Boolean timeDevice, Boolean accessDevice, Boolean deleteMovimentsAfterImport,int inbioEventTrigger) : base(idDevice, name, location, password, ip, port, enable, machineNumber, communicationPassword, timeDevice, accessDevice, deleteMovimentsAfterImport, inbioEventTrigger)
        {
            //variaveis realtimeglog
            realTime.Interval = 10000;
            // The timer fires every 10 000 ms and runs the handler on a thread-pool thread, not on
            // the thread that called the connector's methods.
            realTime.Elapsed += new ElapsedEventHandler(RealTime_Elapsed);
            // The timer starts disabled. StartRealTimeReads, which ConnectEthernet calls after a
            // successful connect, turns it on only when the InbioTimer setting is true.
            realTime.Enabled = false;

            // Marks this connection as the INBIO kind in both type fields held by the base class.
            _deviceType=DevicesType.INBIO;
            _timeTrackDeviceType=TimeTrackDevicesType.INBIO;
        }

        //-----------------------------
        // METHODS
        //-----------------------------
        private void RealTime_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Disabling first keeps another Elapsed call from starting while this read runs. The
            // timer is re-enabled after processRtLog returns, whatever the InbioTimer setting is
            // and even if StopRealTimeReads was called while the read ran. Re-enabling also starts
            // a new 10-second wait counted from the end of the read.
            realTime.Enabled = false;
            processRtLog();
            realTime.Enabled = true;
        }
        #region "Callbacks - SDK events"
        /// <summary>
        /// Event: Called when alarm triggered (supported by fingerprint standalone device, include visilight standalone device).
        /// <para>Note 1: To avoid impacting the communication and the use, we recommend that the developer handles this event and sends a text about this event to the database.</para> 
        /// <para>Note 2: Standalone triggers this event ignoring which is its active communication. If it's a Ethernet device and someone is using the serial communication, it will trigger the OnAlarm event.</para>
        /// <para>Note 3: When the alarm stops, this event triggers with 2 values, AlarmType:=-1 and SensorNo :=65535</para>
        /// </summary>
        public void CtrlBioComm_OnAlarm(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Event: Called when real time attendance record generated.
        /// </summary>
        public void CtrlBioComm_OnAttTransaction(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Event: Called when the communication link has been connected.
        /// </summary>
        public void CtrlBioComm_OnConnected(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Event: Called when delete user, fingerprint template, face template or palm template (supported by visible light & NIR series, K21 Pro, EngageK40, RS40 series).
        /// </summary>
        public void CtrlBioComm_OnDeleteTemplate(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Event: Called when the communication link has been disconnected.
        /// </summary>
        public void CtrlBioComm_OnDisConnected(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Event: Called when relay status is changed (supported by fingerprint standalone device, include visilight standalone device).
        /// </summary>
        public void CtrlBioComm_OnDoor(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Event: Called when Mifare card is read / magnetic card is swiped.
        /// </summary>
        public void CtrlBioComm_OnEMData(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Event: Called when there are two 125K cards with the same data at the same time (supported by fingerprint standalone device, include visilight standalone device).
        /// </summary>
        public void CtrlBioComm_OnEmptyCard(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Event: Called when merge event triggered (support by attendance series, clock series, ATT2000 and bio series).
        /// </summary>
        public void CtrlBioComm_OnEnrollFinger(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Event: Called when capture fingerprint image (supported by fingerprint-only device).
        /// </summary>
        public void CtrlBioComm_OnFinger(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Event: Called when fail to verify fingerprint multiple times or device is in alarm or ID and card dismatch (supported by fingerprint standalone device, include visilight standalone device).
        /// </summary>
        public void CtrlBioComm_OnFingerFeature(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Event: Called when the 125K card is read (supported by fingerprint standalone device, include visilight standalone device).
        /// </summary>
        public void CtrlBioComm_OnHIDNum(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Event: Called when keyboard press (supported by fingerprint standalone device, include visilight standalone device).
        /// <para>Note: Visilight standalone device includes F18, iface302, iface403, F19, iface304 and iface405.</para>
        /// </summary>
        public void CtrlBioComm_OnKeyPress(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Event: Called when device is in sleep mode, if pressing a key can wake it up, or in power-down mode, if press Power button force to shut down, it will trigger the event OnConnect.
        /// It can complete receiving the live log in this event, whether caused by wake from sleep mode or restart caused by shut down by pressing the power button, means that the device is connected again.
        /// </summary>
        public void CtrlBioComm_OnNewUser(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Event: Called when valid fingerprint verify success (supported by fingerprint standalone device, include visilight standalone device).
        /// </summary>
        public void CtrlBioComm_OnVerify(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Event: Called when WM card is read (supported by fingerprint standalone device, include visilight standalone device).
        /// </summary>
        public void CtrlBioComm_OnWriteCard(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Connect with the device via Ethernet
        /// </summary>
        /// <returns></returns>
        public override bool ConnectEthernet()
        {
            // Opens a handle only when none is held, so calling this while connected keeps the
            // existing handle and only restarts polling. A zero handle from Connect clears
            // _connected, stops polling and returns false without raising an error event. Only an
            // exception raises ErrorConnectingDevice.
            bool result = false;

            try
            {
                // The port in the string is fixed at 4370, and the timeout is 5000. Ip and
                // CommunicationPassword come from the base class.
                String parameters = "protocol=TCP,ipaddress=" + Ip + ",port=4370,timeout=5000,passwd=" + CommunicationPassword;

                // Because of this check, a reconnect needs Disconnect first. Every retry loop in
                // this class calls Disconnect before ConnectEthernet.
                if (IntPtr.Zero == h)
                    h = Connect(parameters);
               

                if (h == IntPtr.Zero)
                {
                    _connected = false;
                    result = false;

                    StopRealTimeReads();

                }
                else
                {
                    StartRealTimeReads();
                    _connected = true;
                    result = true;
                }

                return result;
            }
            catch (Exception)
            {
                // Any exception, including a failure to load or bind the native DLL, ends here. It
                // is recorded as ErrorProcessArguments and raised through ErrorConnectingDevice.
                _lastError = LastError.ErrorProcessArguments;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }
        /// <summary>
        /// read door sensor name from device
        /// </summary>
        /// <returns>door sensor name as a string</returns>
        public override string getDoorName()
        {
            // No door name is read from the panel; the result is always an empty string.
            return "";
        }
        /// <summary>
        /// Tick handler with the EventArgs signature of a Windows Forms timer. It calls
        /// processRtLog directly, without the disable and re-enable steps that RealTime_Elapsed
        /// performs around the same call.
        /// </summary>
        private void realTime_Tick(object sender, EventArgs e)
        {
            processRtLog();
        }

        /// <summary>
        /// Pulls one batch of real-time records with GetRTLog, decodes it, splits it into records
        /// on '\r' and each record into comma fields, and raises events for each record. Fields are
        /// read as 0 time, 1 user number, 3 card, 4 event type, 5 in/out state and 6 verify mode.
        /// Nothing happens while h is zero, and exceptions never leave the method.
        /// </summary>
        private void processRtLog()
        {
            
            try
            {
                int result = 0;
                // Each poll reads into a fixed 256 bytes. Unused bytes stay zero and decode to
                // '\0' characters at the end of the last record.
                int bufsize = 256;

                int enrollNumber = 0;
                int inOutState = 0;
                int verifyMode = 0;

                string result_response = "";
                string[] arrayResult = null;
                string[] row = null;

                byte[] buffer = new byte[bufsize];

                DateTime swipeDate = new DateTime();
                if (h != IntPtr.Zero)
                {
                    try
                    {
                        try
                        {
                            // The buffer is passed by ref to its first element so the native code
                            // writes straight into the managed array.
                            result = GetRTLog(h, ref buffer[0], bufsize);
                        }
                        catch (Exception ex)
                        {
                            // Setting -1 makes the parse below skip this batch after the exception
                            // details are logged.
                            result = -1;
                            LogMessage("GetRTLog - exception  ", ex);
                            LogMessage("GetRTLog - message  " + ex.Message);
                            LogMessage("GetRTLog - source  " + ex.Source);
                            LogMessage("GetRTLog - StackTrace  " + ex.StackTrace);
                        }
                        if (result >= 0)
                        {
                            // Encoding.Default depends on the runtime and the system settings (the
                            // ANSI code page on .NET Framework), and card or time text is decoded
                            // with it.
                            result_response = System.Text.Encoding.Default.GetString(buffer);
                            arrayResult = result_response.Split('\r');
                            foreach (string reg in arrayResult)
                            {
                                row = reg.Split(',');
                                // A record such as "t,0,…" is skipped because its user field is
                                // "0", and "t,5" is skipped because it has only two fields. A
                                // record with three to six fields passes this test but then throws
                                // on a missing index. The empty catch below swallows that
                                // exception, so the remaining records of the batch are not
                                // processed.
                                if (row.Length > 2 && row[1] != "0")
                                {
                                    // Convert.ToDateTime parses with the current culture. If the
                                    // panel's time text does not match the machine's date format,
                                    // the record throws and the rest of the batch is lost in the
                                    // same way.
                                    swipeDate = Convert.ToDateTime(row[0]);
                                    enrollNumber = Convert.ToInt32(row[1]);
                                    string cardNo = row[3];
                                    int eventType = Convert.ToInt32(row[4]);
                                    inOutState = Convert.ToInt32(row[5]);
                                    verifyMode = Convert.ToInt32(row[6]);
                                    // A negative _inbioEventTrigger turns this off. Otherwise a
                                    // record whose event type matches raises
                                    // InbioEventTriggerReceived, and the same record can still
                                    // raise UserVerify below.
                                    if (_inbioEventTrigger >=0 && eventType == _inbioEventTrigger)
                                    {
                                        LogMessage("Trigger event in all inbios in zone");
                                        InbioEventTriggerReceived(this, new InbioEventTriggerEventArgs(_idDevice, _name));
                                    }
                                    // The test above compares only the text, so a user field such
                                    // as "00" passes it and is stopped here after conversion.
                                    // Records with event type 255 are not reported as
                                    // verifications even when they carry a user number.
                                    if (enrollNumber != 0 && eventType != 255)
                                    {
                                        // The "-1" string and the -1 integer are fixed values for
                                        // two of the event-args fields; every other argument comes
                                        // from the parsed record.
                                        UserVerify(this, new DeviceConnVerifyEventArgs(_idDevice, _name, _ip, enrollNumber, verifyMode, swipeDate, inOutState, "-1", cardNo, -1, eventType));
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                // Only exceptions outside the inner try arrive here, and they are logged. Errors
                // while parsing inside that try are swallowed without logging.
                LogMessage("", ex);
            }
        }
        /// <summary>
        /// Checks if the device has responded in the last read action
        /// </summary>
        /// <returns></returns>
        public override bool CheckConnection()
        {
            // Tests the link with a GetRTLog call, and a non-negative result counts as a response.
            // Any pending real-time records returned by this call go into a local buffer and are
            // discarded, so they never reach UserVerify.
            bool result = false;

            int bufsize = 256;
            byte[] buffer = new byte[bufsize];

            if (GetRTLog(h, ref buffer[0], bufsize) >= 0)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Checks if the class is able to communicate with the device.
        /// </summary>
        /// <returns></returns>
        public Boolean CheckConnect()
        {
            // Makes the same GetRTLog call as CheckConnection and likewise drops any records it
            // pulls. It is a public method of its own, not an override.
            Boolean connected = false;

            int bufsize = 256;
            byte[] buffer = new byte[bufsize];

            if (GetRTLog(h, ref buffer[0], bufsize) >= 0)
            {
                connected = true;
            }
            return connected;
        }

        /// <summary>
        /// Connect with the device via RS232 serial port
        /// </summary>
        /// <returns></returns>
        public override Boolean ConnectCOM()
        {
            // There is no serial path for this panel. The throw goes straight to the catch, which
            // records ErrorGettinData, raises ErrorConnectingDevice and returns false on every
            // call.
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ErrorGettinData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Disconnect the device and stop event triggering
        /// </summary>
        /// <returns></returns>
        public override Boolean Disconnect()
        {
            // Closes the native handle and resets h to zero so the next ConnectEthernet opens a
            // fresh one, then stops polling and clears _connected. When no handle is held it
            // returns false and changes nothing; the reconnect loops do not check that result.
            try
            {
                if (IntPtr.Zero != h)
                {
                    // Because the argument is an IntPtr, this resolves to the native Disconnect
                    // import, not to this method.
                    Disconnect(h);
                    h = IntPtr.Zero;
                    StopRealTimeReads();
                    _connected = false;


                    return true;
                }
                else
                    return false;
            }
            catch (Exception)
            {
                _lastError = LastError.ErrorDisconnecting;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Enable or disable the device
        /// </summary>
        /// <param name="enable"></param>
        /// <returns></returns>
        public override Boolean EnableDevice(Boolean enable)
        {
            // Returns false for both values of enable. Nothing is sent to the panel, and no error
            // is raised.
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.LockingDevice;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Restarts the device
        /// </summary>
        /// <returns></returns>
        public override bool Restart()
        {
            // Sends ControlDevice with operation 3 and all parameters zero, and a non-negative
            // return means the panel accepted it. Polling is not stopped first, and a failed call
            // is not retried.
            try
            {
                if (ControlDevice(h, 3, 0, 0, 0, 0, "")>=0) 
                    return true;
                else
                    return false;
            }
            catch
            {
                _lastError = LastError.ErrorRestarting;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Deletes all administrators on device
        /// </summary>
        /// <returns></returns>
        public override Boolean ClearAdministrators()
        {
            // Returns false without contacting the panel; no administrator data is changed.
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.InvalidLicense;

                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Open the door for a certain time
        /// </summary>
        /// <param name="delay"></param>
        /// <param name="doorNumber"></param>
        /// <returns></returns>
        public override bool UnlockDoor(int delay,int doorNumber)
        {
            // Caps the open time at 60 unless it is 255, which passes through unchanged: 90
            // becomes 60, 30 stays 30 and 255 stays 255. If the first ControlDevice call fails,
            // the method waits 2 s, disconnects, waits 2 s, reconnects, waits 2 s and tries once
            // more. A first failure therefore blocks the caller for at least six seconds.
            // Disconnect stops polling, and a successful reconnect restarts it.
            try
            {
                if (delay > 60 && delay != 255)
                {
                    delay = 60;
                }

                LogMessage(String.Format("Will try to open door {0}, delay {1}, device {2}", doorNumber, delay, _name));

                if (ControlDevice(h, 1, doorNumber, 1, delay, 0, "")>=0)
                {
                    LogMessage(String.Format("Door {0} open with success",doorNumber));
                    return true;
                }
                else
                {
                    LogMessage("Door open failed first time, try again, " + _name);

                    //wait for 2 seconds
                    Thread.Sleep(2000);

                    //try again
                    Disconnect();

                    //wait for 2 seconds
                    Thread.Sleep(2000);

                    // The result of ConnectEthernet is not checked; the second ControlDevice call
                    // alone decides the outcome.
                    ConnectEthernet();

                    //wait for 2 seconds
                    Thread.Sleep(2000);

                    if (ControlDevice(h, 1, doorNumber, 1, delay, 0, "")>=0) 
                    {
                        LogMessage("Door open with success second try");
                        return true;
                    }
                    else
                    {
                        LogMessage("Door open failed second time");
                        return false;
                    }
                }
            }
            catch
            {
                _lastError = LastError.ErrorReleasingDoor;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Clears all log data on device
        /// </summary>
        /// <returns></returns>
        public override Boolean ClearLog(Boolean byPeriod, DateTime startDate, DateTime endDate)
        {
            // Ignores byPeriod and both dates and deletes every row of the transaction table with
            // the "*" condition. Polling is stopped before the delete and restarted on both the
            // normal path and the exception path.
            Boolean result = true;
            StopRealTimeReads();

            try
            {
                if (DeleteDeviceData(h, "transaction", "*", "")>=0)
                    result = true;
                else
                    result = false;
            }
            catch
            {
                // Start to passively receive real time event from the device
                StartRealTimeReads();
                _lastError = LastError.ErrorDeletingData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }


            StartRealTimeReads();

            return result;
        }

        /// <summary>
        /// Clears all the data on the device. 
        /// </summary>
        /// <para>Obs: Should be used only in the devices that can handle it, never in a four doors device.</para>
        /// <returns></returns>
        public override Boolean ClearAllData()
        {
            // Deletes the user, userauthorize, holiday, transaction and templatev10 tables in that
            // order, each with an empty condition, and adds up the five return codes. The result
            // is true when the sum is not negative: five zeros give true, while four zeros and one
            // -2 sum to -2 and give false. If a delete throws, StartRealTimeReads is skipped and
            // polling stays stopped.
            try
            {
                //stop realtime reads
                StopRealTimeReads();

                int retValue = 0;


                retValue += DeleteDeviceData(h, "user", "", "");
                retValue += DeleteDeviceData(h, "userauthorize", "", "");
                retValue += DeleteDeviceData(h, "holiday", "", "");
                retValue += DeleteDeviceData(h, "transaction", "", "");
                retValue += DeleteDeviceData(h, "templatev10", "", "");
                //start realtime reads
                StartRealTimeReads();

                if (retValue >= 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                _lastError = LastError.ErrorClearingData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Clears the data of one user on device
        /// </summary>
        /// <param name="dwEnrollnumber">Number of user</param>
        /// <param name="dwBackupNumber">0 to 11 - Fingerprint, 12 - password, 13 - RFID card and 20 - face/visible light (version DB 9.0.3.1+)</param>
        /// <returns></returns>
        public override Boolean DeleteEnrollData(Int32 dwEnrollnumber, Int32 dwBackupNumber)
        {
            // Removes the user from templatev10, userauthorize and user, in that order, each with
            // the condition "Pin=N". dwBackupNumber is not used, so every template of that user is
            // deleted. When a table's first delete fails, it gets exactly one more attempt after a
            // Disconnect and ConnectEthernet cycle. Because count is reset before each table, only
            // the user-table delete decides the result: true when it succeeded at once, false when
            // it needed the second attempt, whatever that attempt returned.
            try
            {
                StopRealTimeReads();

                string tabName = "templatev10";
                string data = "Pin=" + dwEnrollnumber;
                string options = "";
                int count = 0;
                
                //delete on table templatev10
                while (DeleteDeviceData(h, tabName, data,options) < 0 && count<1)
                {
                    count++;
                    // reconnect try
                    Disconnect();
                    ConnectEthernet();
                }
                count = 0;
                //delete on table userauthorize
                tabName = "userauthorize";
                while (DeleteDeviceData(h, tabName, data, options) < 0 && count<1)
                {
                    count++;
                    Disconnect();
                    ConnectEthernet();
                }

                //delete on table user
                count = 0;
                tabName = "user";
                while (DeleteDeviceData(h, tabName, data, options) < 0 && count<1)
                {
                    count++;
                    Disconnect();
                    ConnectEthernet();
                }

                StartRealTimeReads();

                if (count == 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                _lastError = LastError.ErrorDeletingUser;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Set device time on a given time zone (like devices configurations)
        /// </summary>
        /// <param name="timeZoneGMT"></param>
        /// <returns></returns>
        public override bool SetDeviceTime(int timeZoneGMT)
        {
            // For timeZoneGMT between -12 and 12, takes the local clock cut to whole seconds and
            // shifts it by timeZoneGMT minus the whole hours of the local standard offset; outside
            // that range it sends local time unchanged. Example: with a standard offset of +1 and
            // timeZoneGMT -3, the clock moves by -4 hours. BaseUtcOffset leaves out daylight
            // saving, and TimeSpan.Hours drops minutes, so a +5:30 zone counts as 5.
            try
            {
                DateTime currentLocalTime = DateTime.Now;

                if (timeZoneGMT <= 12 && timeZoneGMT >= -12)
                {
                    TimeZoneInfo localZone = TimeZoneInfo.Local;
                    TimeSpan baseUtcOffset = localZone.BaseUtcOffset;

                    // Rebuilding the value from its components drops the milliseconds.
                    DateTime serverGMtTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                    serverGMtTime = serverGMtTime.AddHours(timeZoneGMT - baseUtcOffset.Hours);
                    currentLocalTime = serverGMtTime;


                }
                else
                {
                    currentLocalTime = DateTime.Now;
                }

                // Encodes the time as a day count that uses 31-day months and 372-day years
                // counted from 2000, multiplied by 86400, plus the seconds of the day. Example:
                // year offset 1, month 1, day 1 at 00:00:10 gives (1*372 + 0*31 + 0)*86400 + 10 =
                // 32140810. GetGeneralLogData decodes times with the same scheme.
                int totseconds = ((((((currentLocalTime.Year-2000)*12*31)+((currentLocalTime.Month - 1)*31) + (currentLocalTime.Day-1))*86400)+currentLocalTime.Hour * 60 * 60 + currentLocalTime.Minute * 60 + currentLocalTime.Second));
                string paramvalue = "DateTime=" + totseconds;



                // Sent as the single pair DateTime=N through setInbioParameters, which stops and
                // restarts polling around the write.
                return setInbioParameters(paramvalue);
            }
            catch
            {
                _lastError = LastError.ErrorSetingConfigurations;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Cancel all current operations in device
        /// </summary>
        /// <returns></returns>
        public override bool CancelOperation()
        {
            // Returns false; nothing is sent to the panel.
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.WriteCardMifareToFill;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Start identifify mode on device. In identify mode we expect the device to verify only with biometric data (Like lectures by GTouch only)
        /// </summary>
        /// <returns></returns>
        public override bool StartIdentifyMode()
        {
            // Returns false without any panel call, so identify mode is never entered on this
            // device type.
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.OpenCommPort;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Start enrolling process of a certain user to the device
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="fingerID">0 to 11 - Fingerprint, 12 - password, 13 - RFID card and 20 - face/visible light (version DB 9.0.3.1+)</param>
        /// <returns></returns>
        public override bool StartEnroll(Int32 userId, Int32 fingerID)
        {
            // Returns false for any user and finger number; no enrolment is started on the panel.
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.ErrorCreatingDataFile;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Create or Alter a user's enroll data (fingerprint template).
        /// </summary>
        /// <param name="dwEnrollNumber"></param>
        /// <param name="dwBackupNumber">0 to 11 - Fingerprint, 12 - password, 13 - RFID card and 20 - face/visible light (version DB 9.0.3.1+)</param>
        /// <param name="dwMachinePrivilege"></param>
        /// <param name="dwEnrollData"></param>
        /// <param name="dwPassword"></param>
        /// <returns></returns>
        public override Boolean SetEnrollData(Int32 dwEnrollNumber, Int32 dwBackupNumber, Int32 dwMachinePrivilege, String dwEnrollData, Int32 dwPassword)
        {
            // Passes an empty template byte array. PerformSetEnrollData builds its request from
            // dwEnrollData alone, so this overload and the next one write the same data.
            return PerformSetEnrollData(dwEnrollNumber, dwBackupNumber, dwMachinePrivilege, dwEnrollData, dwPassword, new Byte[0]);
        }
        /// <summary>
        /// Create or Alter a user's enroll data (fingerprint template).
        /// </summary>
        /// <param name="dwEnrollNumber"></param>
        /// <param name="dwBackupNumber">0 to 11 - Fingerprint, 12 - password, 13 - RFID card and 20 - face/visible light (version DB 9.0.3.1+)</param>
        /// <param name="dwMachinePrivilege"></param>
        /// <param name="dwEnrollData"></param>
        /// <param name="dwPassword"></param>
        /// <param name="templateBytes">Template to set. Used only in inbio 5</param>
        /// <returns></returns>
        public override Boolean SetEnrollData(Int32 dwEnrollNumber, Int32 dwBackupNumber, Int32 dwMachinePrivilege, String dwEnrollData, Int32 dwPassword, Byte[] templateBytes)
        {
            // templateBytes is passed on, but the write uses only the template text in
            // dwEnrollData.
            return PerformSetEnrollData(dwEnrollNumber, dwBackupNumber, dwMachinePrivilege, dwEnrollData, dwPassword, templateBytes);
        }

        /// <summary>
        /// Returns false; no face data is written.
        /// </summary>
        public override bool SetFace(int machineNumber, int dwEnrollNumber, int faceIndex, string strFaceData, int length)
        {
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.ErrorGettinData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Create or Alter a user's information. Without privilege
        /// </summary>
        /// <param name="dwEnrollNumber"></param>
        /// <param name="name"></param>
        /// <param name="password"></param>
        /// <param name="privilege"></param>
        /// <param name="enabled"></param>
        /// <param name="RFIDCardnumber"></param>
        /// <returns></returns>
        public override Boolean SetUserInfo(Int32 dwEnrollNumber, String name, String password, Int32 privilege, Boolean enabled, String RFIDCardnumber)
        {
            // Fills hasAccess with true and the group with an empty string, so the user's Group
            // field is written empty.
            return PerformSetUserInfo(dwEnrollNumber, name, password, privilege, enabled, RFIDCardnumber, true, "");
        }

        /// <summary>
        /// hasAccess is passed on but never placed in the request; of these two extra values, only
        /// group reaches the panel.
        /// </summary>
        public override Boolean SetUserInfo(Int32 dwEnrollNumber, String name, String password, Int32 privilege, Boolean enabled, String RFIDCardnumber, Boolean hasAccess, String group)
        {
            return PerformSetUserInfo(dwEnrollNumber, name, password, privilege, enabled, RFIDCardnumber, hasAccess, group);
        }

        /// <summary>
        /// Reads one user by number and returns a user table with at most one row. The table is
        /// empty when the read fails or matches nothing, and null is returned on exception. For
        /// each usable user line, that user's templatev10 rows are read into one shared finger
        /// table. The row is added once, after the loop, with the values of the last line parsed.
        /// </summary>
        public override DataTable GetUserInfo(int dwEnrollNumber)
        {
            try
            {
                //stop realtime reads
                StopRealTimeReads();

                DataTable table = GenerateUserInformationTable();

                #region temporary variables
                String unameTemp = "";
                String password = "";
                Int32 tzid = -1;
                Boolean hasAccess = false;
                int bufsize = 8;

                try
                {
                    // GetDeviceDataBufferInbio is a size in megabytes. A missing setting converts
                    // to 0, and text that is not a number throws and falls back to 8. Any value
                    // below 1 also becomes 8, so "4" gives 4*1024*1024 = 4194304 bytes, while "0"
                    // or "-2" give 8 MB.
                    bufsize = Convert.ToInt32(System.Configuration.ConfigurationSettings.AppSettings["GetDeviceDataBufferInbio"]);
                }
                catch
                {
                    bufsize = 8;
                }
                #endregion
                if (bufsize < 1)
                {
                    bufsize = 8;
                }
                bufsize = bufsize * 1024 * 1024;
                byte[] buffer = new byte[bufsize];
                // The field list must keep this order because the parser below reads CardNo from
                // field 0, Pin from field 1, Password from field 2 and SuperAuthorize from field
                // 6.
                if (GetDeviceData(h, ref buffer[0], bufsize, "user", "CardNo\tPin\tPassword\tGroup\tStartTime\tEndTime\tSuperAuthorize", "Pin=" + dwEnrollNumber, "") >= 0)
                {
                    // Fill fingerprint table here....
                    DataTable fingerprintTable = GenerateFingerTable();

                    #region Get info and update structure
                    String[] arrayUsers = null;
                    String cardNumber = string.Empty;
                    string result_response = Encoding.Default.GetString(buffer);
                    arrayUsers = result_response.Split('\r');
                    foreach (string user in arrayUsers)
                    {
                        // The header line contains "CardNo" and is skipped. Any segment containing
                        // '\0' is skipped as well, which drops the zero-filled tail of the buffer
                        // together with any text that runs into it without a '\r' in between.
                        if (user.Contains("CardNo") || user.Contains("\0"))
                        {
                            continue;
                        }

                        string[] row = user.Split(',');

                        // Segments with fewer than seven fields, such as a lone line feed, are
                        // ignored.
                        if (row.Length < 7)
                        {
                            continue;
                        }
                        // Convert.ToInt32 accepts the leading line feed left after splitting on
                        // '\r', because integer parsing allows surrounding whitespace, and the
                        // card field is trimmed for the same reason. The Pin read here overwrites
                        // dwEnrollNumber, and the SuperAuthorize field goes into tzid.
                        dwEnrollNumber = Convert.ToInt32(row[1]);
                        tzid = Convert.ToInt32(row[6]);
                        password = row[2];
                        hasAccess = true;
                        cardNumber = row[0].Trim();
                        // A second buffer of the full configured size is allocated for every
                        // parsed user line.
                        byte[] templateBuffer = new byte[bufsize];
                        if (GetDeviceData(h, ref templateBuffer[0], bufsize, "templatev10", "*", "Pin=" + dwEnrollNumber, "") >= 0)
                        {
                            String templateResponse = Encoding.Default.GetString(templateBuffer);
                            String[] arrayFingers = templateResponse.Split('\r');
                            foreach (string finger in arrayFingers)
                            {
                                String[] rowF = finger.Split(',');

                                // Template lines need at least eight fields, and the header is the
                                // one whose first field contains "Size". Field 3 becomes the
                                // finger number, field 5 the template text and field 0 the size
                                // text, with an empty byte array in the last column.
                                if (rowF.Length <= 7 || rowF[0].Contains("Size"))
                                    continue;


                                fingerprintTable.Rows.Add(Convert.ToInt32(rowF[3]), rowF[5], rowF[0], new Byte[0]);


                            }
                        }
                    }
                    // hasAccess turns true only when a user line was parsed, so no match gives an
                    // empty table rather than a row of default values. The name column is always
                    // an empty string here.
                    if (hasAccess)
                        table.Rows.Add(dwEnrollNumber.ToString(), unameTemp, password, tzid, hasAccess, cardNumber, fingerprintTable, true, 0, new DataTable(), new DataTable());


                    #endregion
                }

                StartRealTimeReads();

                return table;
            }
            catch
            {
                StartRealTimeReads();

                _lastError = LastError.FindingInformation;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return null;
            }
        }

        /// <summary>
        /// Get all the users on device
        /// </summary>
        /// <returns></returns>
        public override DataTable GetAllUserInfo()
        {
            // Same as the three-argument overload with fingerprints included.
            return BuildAllUserInfoTable(true);
        }
        /// <summary>
        /// getFaces and getPalm are not used; only getFingerPrints decides whether templates are
        /// read.
        /// </summary>
        public override DataTable GetAllUserInfo(bool getFingerPrints, bool getFaces, bool getPalm)
        {
            return BuildAllUserInfoTable(getFingerPrints);
        }

        /// <summary>
        /// Get all the users on device (for inbio 4 doors)
        /// </summary>
        /// <param name="getFingerPrints">True when is to get the users fingerprints, false otherwise</param>
        /// <param name="doorsInBio">Indicate in how many doors this inbio has. 0/1/2/4</param>
        /// <returns></returns>
        public override DataTable GetAllUserInfoInbioDoors(bool getFingerPrints, int doorsInBio)
        {
            // With doorsInBio 0 this is BuildAllUserInfoTable. Otherwise doorsInBio is used as the
            // AuthorizeDoorId filter value: each matching userauthorize row leads to a read of
            // that user from the user table, plus a read of the user's templates when
            // getFingerPrints is true. A user named in several authorization rows is added only
            // once. On exception polling is restarted and null is returned.
            try
            {
                if (doorsInBio == 0)
                {
                    return BuildAllUserInfoTable(getFingerPrints);
                }
                else
                {
                    //stop realtime reads
                    StopRealTimeReads();

                    DataTable table = GenerateUserInformationTable();

                    #region temporary variables
                    Int32 dwEnrollNumber = -1;
                    String unameTemp = "";
                    String password = "";
                    Int32 tzid = -1;
                    int bufsize = 8;

                    try
                    {
                        bufsize = Convert.ToInt32(System.Configuration.ConfigurationSettings.AppSettings["GetDeviceDataBufferInbio"]);
                    }
                    catch
                    {
                        bufsize = 8;
                    }
                    if (bufsize < 1)
                    {
                        bufsize = 8;
                    }
                    bufsize = bufsize * 1024 * 1024;
                    byte[] buffer = new byte[bufsize];
                    byte[] userBuffer = new byte[bufsize];
                    #endregion
                    #region temporary variables
                    if (GetDeviceData(h, ref buffer[0], bufsize, "userauthorize", "*", "AuthorizeDoorId=" + doorsInBio, "") >= 0)
                    {
                        String cardNumber = string.Empty;

                        bool controlOpen = false;
                        string response = Encoding.Default.GetString(buffer);
                        string[] arrayAuthorizations = response.Split('\r');
                        foreach (String authorization in arrayAuthorizations)
                        {
                            String[] authorizationRow = authorization.Split(',');

                            // Authorization lines need at least three fields, and the header is
                            // the one whose first field contains "Pin".
                            if (authorizationRow.Length < 3 || authorizationRow[0].Contains("Pin"))
                                continue;

                            // The Pin is the text after the first '\n' of field 0, that is,
                            // without the line feed left after splitting on '\r'. If field 0 has
                            // no '\n', index [1] throws and the whole method returns null through
                            // the outer catch.
                            if (GetDeviceData(h, ref userBuffer[0], bufsize, "user", "CardNo\tPin\tPassword\tGroup\tStartTime\tEndTime\tSuperAuthorize", "Pin=" + authorizationRow[0].Split('\n')[1], "") >= 0)
                            {

                                string userResponse = Encoding.Default.GetString(userBuffer);
                                string[] arrayUsers = userResponse.Split('\r');
                                foreach (string userArray in arrayUsers)
                                {
                                    if (userArray.Contains("CardNo") || userArray.Contains("\0"))
                                    {
                                        continue;
                                    }

                                    string[] row = userArray.Split(',');

                                    if (row.Length < 7)
                                    {
                                        continue;
                                    }
                                    dwEnrollNumber = Convert.ToInt32(row[1]);
                                    tzid = Convert.ToInt32(row[6]);
                                    password = row[2];
                                    // controlOpen fills the same column that hasAccess fills in
                                    // the other user readers.
                                    controlOpen = true;
                                    cardNumber = row[0].Trim();

                                    #region getTemplates
                                    DataTable fingerprintDataTable = GenerateFingerTable();

                                    // Stop here if we don't want to retrieve the fingerprints, we typically do that if we want to compare
                                    // records on the fly sometimes.
                                    if (getFingerPrints)
                                    {
                                        byte[] templateBuffer = new byte[bufsize];
                                        if (GetDeviceData(h, ref templateBuffer[0], bufsize, "templatev10", "*", "Pin=" + dwEnrollNumber, "") >= 0)
                                        {
                                            String templateResponse = Encoding.Default.GetString(templateBuffer);
                                            String[] arrayFingers = templateResponse.Split('\r');
                                            foreach (string finger in arrayFingers)
                                            {
                                                string[] rowF = finger.Split(',');

                                                if (rowF.Length <= 7 || rowF[0].Contains("Size"))
                                                    continue;


                                                fingerprintDataTable.Rows.Add(Convert.ToInt32(rowF[3]), rowF[5], rowF[0], new Byte[0]);

                                            }
                                        }
                                    }
                                    #endregion
                                    Boolean hasUser = true;
                                    // Linear scan over the rows added so far, comparing the first
                                    // column with the Pin as a string, which is how rows are
                                    // stored. Example: Pin 7 in two authorization rows gives one
                                    // user row, because the second pass finds it here and skips
                                    // the add; its templates are still read a second time.
                                    for (int i = 0; i < table.Rows.Count; i++)
                                    {
                                        if (table.Rows[i][0].Equals(dwEnrollNumber.ToString()))
                                        {
                                            hasUser = false;
                                            break;
                                        }
                                    }
                                    if (hasUser)
                                        table.Rows.Add(dwEnrollNumber.ToString(), unameTemp, password, tzid, controlOpen, cardNumber, fingerprintDataTable, true, 0, new DataTable(), new DataTable());
                                }

                            }
                        }

                    }
                    #endregion

                    StartRealTimeReads();


                    return table;
                }
            }
            catch
            {
                StartRealTimeReads();

                _lastError = LastError.ErrorEnablingDevice;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return null;
            }
        }
        /// <summary>
        /// Build a table with all the users
        /// </summary>
        /// <returns></returns>
        private DataTable BuildAllUserInfoTable(bool getFingerPrints)
        {
            // Reads every row of the user table with an empty filter and adds one user row per
            // usable line, with templates when getFingerPrints is true. If the first read fails,
            // it disconnects, waits 2 s, reconnects, waits 2 s and retries once. If the retry also
            // fails, an empty table is returned. On exception polling is restarted and null is
            // returned.
            try
            {
                //stop realtime reads
                StopRealTimeReads();

                DataTable table = GenerateUserInformationTable();

                #region temporary variables
                Int32 dwEnrollNumber = -1;
                String unameTemp = "";
                String password = "";
                Int32 tzid = -1;
                Boolean hasAccess = false;
                int bufsize = 8;

                try
                {
                    bufsize = Convert.ToInt32(System.Configuration.ConfigurationSettings.AppSettings["GetDeviceDataBufferInbio"]);
                }
                catch
                {
                    bufsize = 8;
                }
                #endregion
                if (bufsize < 1)
                {
                    bufsize = 8;
                }
                bufsize = bufsize * 1024 * 1024;
                byte[] buffer = new byte[bufsize];
                int retValue = GetDeviceData(h, ref buffer[0], bufsize, "user", "CardNo\tPin\tPassword\tGroup\tStartTime\tEndTime\tSuperAuthorize", "", "");
                if (retValue < 0)
                {
                    // reconnect try
                    this.Disconnect();
                    //wait for 2 seconds
                    Thread.Sleep(2000);

                    ConnectEthernet();
                    //wait for 2 seconds
                    Thread.Sleep(2000);

                    retValue = GetDeviceData(h, ref buffer[0], bufsize, "user", "CardNo\tPin\tPassword\tGroup\tStartTime\tEndTime\tSuperAuthorize", "", "");
                }
                if(retValue >= 0)
                {
                    #region Get info and update structure
                    String[] arrayUsers = null;
                    String cardNumber = string.Empty;
                    string result_response = Encoding.Default.GetString(buffer);
                    arrayUsers = result_response.Split('\r');
                    foreach (string user in arrayUsers)
                    {
                        if (user.Contains("CardNo") || user.Contains("\0"))
                        {
                            continue;
                        }

                        string[] row = user.Split(',');

                        if (row.Length < 7)
                        {
                            continue;
                        }
                        // Values are assigned fresh for each line, so unlike GetUserInfo every
                        // parsed line adds its own row.
                        dwEnrollNumber = Convert.ToInt32(row[1]);
                        tzid = Convert.ToInt32(row[6]);
                        password = row[2];
                        hasAccess = true;
                        cardNumber = row[0].Trim();
                        // Fill fingerprint table here....
                        DataTable fingerprintTable = GenerateFingerTable();
                        // With getFingerPrints false each user still gets an empty finger table,
                        // and one GetDeviceData call per user is saved.
                        if (getFingerPrints)
                        {
                            byte[] templateBuffer = new byte[bufsize];
                            if (GetDeviceData(h, ref templateBuffer[0], bufsize, "templatev10", "*", "Pin=" + dwEnrollNumber, "") >= 0)
                            {
                                String templateResponse = Encoding.Default.GetString(templateBuffer);
                                String[] arrayFingers = templateResponse.Split('\r');
                                foreach (string finger in arrayFingers)
                                {
                                    String[] rowF = finger.Split(',');

                                    if (rowF.Length <= 7 || rowF[0].Contains("Size"))
                                        continue;


                                    fingerprintTable.Rows.Add(Convert.ToInt32(rowF[3]), rowF[5], rowF[0], new Byte[0]);


                                }
                            }
                        }
                        table.Rows.Add(dwEnrollNumber.ToString(), unameTemp, password, tzid, hasAccess, cardNumber, fingerprintTable, true, 0, new DataTable(), new DataTable());
                    }
                    #endregion
                }
                StartRealTimeReads();

                return table;
            }
            catch
            {
                StartRealTimeReads();

                _lastError = LastError.ErrorEnablingDevice;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return null;
            }
        }

        /// <summary>
        /// Returns -1 for any dwInfo; the panel is not queried.
        /// </summary>
        public override Int32 GetDeviceInfo(Int32 dwInfo)
        {
            try
            {
                return -1;
            }
            catch
            {
                _lastError = LastError.ErrorContactingDevice;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return -1;
            }
        }

        /// <summary>
        /// Returns an empty string; the firmware version is not read from the panel.
        /// </summary>
        public override string FirmwareVersion()
        {
            try
            {
                return String.Empty;
            }
            catch
            {
                _lastError = LastError.ErrorReadingInformation;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return string.Empty;
            }
        }


        /// <summary>
        /// Returns an empty string; no product code is read.
        /// </summary>
        public override string ProductCode()
        {
            try
            {
                return string.Empty;
            }
            catch
            {
                _lastError = LastError.ErrorReadingProductCode;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return string.Empty;
            }
        }


        /// <summary>
        /// Returns false for any delay; no beep is requested.
        /// </summary>
        public override bool Beep(Int32 delayMS)
        {
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.ErrorDenyDevice;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Returns false for any index; no sound is requested.
        /// </summary>
        public override bool PlaySound(Int32 index)
        {
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.ErrorConnectingDevice;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Returns false; nothing is sent to a display.
        /// </summary>
        public override bool ClearLCD()
        {
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.DisconnectingDevice;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Returns false; row, col and text are not used.
        /// </summary>
        public override bool WriteToLCD(Int32 row, Int32 col, String text)
        {
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.ErrorWritingCard;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Returns -1 for any dwInfo.
        /// </summary>
        public override int GetDeviceStatus(int dwInfo)
        {
            Int32 dwValue = -1;

            try
            {
                return dwValue;
            }
            catch
            {
                _lastError = LastError.InvalidParam;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return dwValue;
            }
        }

        /// <summary>
        /// Reads the whole transaction table, with fields "*" and no filter, and returns one log
        /// row per record with a non-zero user number; byPeriod, startDate and endDate are not
        /// applied. A failed first read gets one reconnect cycle with 2-second pauses and one
        /// retry, and if that also fails the table comes back empty. Fields are read as 1 user, 2
        /// verify mode, 3 card, 4 event type, 5 in/out state and 6 encoded time, an order that
        /// differs from the records processRtLog parses.
        /// </summary>
        public override DataTable GetGeneralLogData(Boolean byPeriod, DateTime startDate, DateTime endDate)
        {
            try
            {
                //stop realtime reads
                StopRealTimeReads();


                #region temporary variables
                Int32 dwYear = -1;
                Int32 dwMonth = -1;
                Int32 dwDay = -1;
                Int32 dwHour = -1;
                Int32 dwMinute = -1;
                Int32 dwSecond = -1;
                #endregion

                Int32 dwEnrollNumber = -1;
                DataTable dataTable = GenerateGeneralLogTable();
                int bufsize = 8;

                try
                {
                    bufsize = Convert.ToInt32(System.Configuration.ConfigurationSettings.AppSettings["GetDeviceDataBufferInbio"]);
                }
                catch
                {
                    bufsize = 8;
                }
                if (bufsize < 1)
                {
                    bufsize = 8;
                }

                bufsize = bufsize * 1024 * 1024;
                byte[] buffer = new byte[bufsize];
                int retValue = GetDeviceData(h, ref buffer[0], bufsize, "transaction", "*", "", "");
                if (retValue < 0)
                {
                    // reconnect try
                    Disconnect();
                    //wait for 2 seconds
                    Thread.Sleep(2000);

                    ConnectEthernet();
                    //wait for 2 seconds
                    Thread.Sleep(2000);

                    retValue = GetDeviceData(h, ref buffer[0], bufsize, "transaction", "*", "", "");
                }
                if (retValue >= 0)
                {
                    string result_response = Encoding.Default.GetString(buffer);
                    string[] arrayResult = result_response.Split('\r');
                    foreach (string reg in arrayResult)
                    {
                        string[] row = reg.Split(',');

                        // Records need at least seven fields, and the header is recognised by
                        // "Cardno" in field 0. A user field that is not a number throws on the
                        // next line, and the whole call then returns null.
                        if (row.Length <= 6 || row[0].Contains("Cardno")) continue;

                        if (Convert.ToInt32(row[1]) == 0) continue;

                        dwEnrollNumber = Convert.ToInt32(row[1]);
                        int verifyMode = Convert.ToInt32(row[2]);
                        string cardNo = row[3];
                        int eventType = Convert.ToInt32(row[4]);
                        int inOutState = Convert.ToInt32(row[5]);

                        // Reverses the SetDeviceTime encoding: seconds, minutes and hours come out
                        // by dividing by 60, 60 and 24, then the day within a 31-day month and the
                        // month within a 12-month year, each stored from zero. Example: 32140810
                        // gives 10 s, 0 min and 0 h, day index 0 (day 1), month index 0 (month 1),
                        // and a year offset of 1 from the 2000 base.
                        int temp = Convert.ToInt32(row[6]);
                        int baseDate = 2000;
                        dwSecond = temp % 60;
                        temp /= 60;
                        dwMinute = temp % 60;
                        temp /= 60;
                        dwHour = temp % 24;
                        temp /= 24;
                        dwDay = temp % 31 + 1;
                        temp /= 31;
                        dwMonth = temp % 12 + 1;
                        temp /= 12;

                        dwYear = temp + baseDate;

                        // The work code column is -1 for every record.
                        int dwWorkCode = -1;
                        DateTime swipeDate = DateTime.MinValue;

                        try
                        {
                            // The scheme allows dates that do not exist, such as day 31 in a
                            // 30-day month or day 30 of month 2. Those throw here and leave
                            // swipeDate at DateTime.MinValue, and the record is still added.
                            swipeDate = new DateTime(dwYear, dwMonth, dwDay, dwHour, dwMinute, dwSecond);
                        }
                        catch (Exception) { }

                        if (dwEnrollNumber != 0)
                            dataTable.Rows.Add(dwEnrollNumber.ToString(), verifyMode, inOutState, dwWorkCode, swipeDate, cardNo, -1, eventType);

                    }
                }

                StartRealTimeReads();

                return dataTable;
            }
            catch
            {
                // On this path polling is not restarted, and the caller gets null.
                _lastError = LastError.ReadingData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return null;
            }
        }

        /// <summary>
        /// Reads the templatev10 rows that match both Pin and FingerID, with the two conditions
        /// joined by a tab and an empty field list. It returns rows of flag, template and machine
        /// number, with only the template filled; dwEMachineNumber is not used. The GetDeviceData
        /// result is not checked: after a failure the buffer stays all zeros, its single segment
        /// has one field and is skipped, and an empty table comes back.
        /// </summary>
        public override DataTable GetEnrollDataStr(int dwEnrollNumber, int dwEMachineNumber, int dwBackupNumber)
        {
            try
            {
                //stop realtime reads
                StopRealTimeReads();
                int bufsize = 8;

                try
                {
                    bufsize = Convert.ToInt32(System.Configuration.ConfigurationSettings.AppSettings["GetDeviceDataBufferInbio"]);
                }
                catch
                {
                    bufsize = 8;
                }
                if (bufsize < 1)
                {
                    bufsize = 8;
                }
                bufsize = bufsize * 1024 * 1024;
                byte[] buffer = new byte[bufsize];
                string tabName = "templatev10";
                string filter = "Pin=" + dwEnrollNumber + "\tFingerID=" + dwBackupNumber;
                string options = "";
                string fieldNames = "";

                // Fill fingerprint table here....
                DataTable fingerprintTable = GenerateFingerStrTable();

                GetDeviceData(h, ref buffer[0], bufsize, tabName, fieldNames, filter, options);
                String result_response = Encoding.Default.GetString(buffer);
                String[] arrayFingers = result_response.Split('\r');
                foreach (string template in arrayFingers)
                {
                    String[] row = template.Split(',');

                    // Same row shape as the other template parsers: eight or more fields, the
                    // header marked by "Size", and the template text in field 5.
                    if (row.Length <= 7 || row[0].Contains("Size")) continue;

                    string TempFlag = "";

                    string TempValue = row[5];

                    string MachineNumber = "";

                    fingerprintTable.Rows.Add(TempFlag, TempValue, MachineNumber);
                }


                StartRealTimeReads();

                return fingerprintTable;
            }
            catch
            {
                _lastError = LastError.ErrorEn2Data;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return null;
            }
        }

        /// <summary>
        /// index and cardNumber are not used, and nothing is sent to the panel.
        /// </summary>
        public override void SetCardNumber(Int32 index, UInt32 cardNumber)
        {
            try
            {
            }
            catch
            {
                _lastError =LastError.InvalidData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
            }
        }

        /// <summary>
        /// Request device to refresh its database so the changes we made gets available to its users
        /// </summary>
        /// <returns></returns>
        public override bool RefreshData()
        {
            // Returns false with no panel call and no error recorded.
            try
            {
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false; nothing on the panel is released.
        /// </summary>
        public override bool ReleaseMovimentsOnBuffer()
        {
            try
            {
                return false;
            }
            catch (Exception)
            {
                _lastError = LastError.ErrorSetingBuffer;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Enables the timer only when the InbioTimer setting converts to true. A missing setting
        /// converts to false, and text that is not a boolean throws FormatException, which is
        /// logged. The method returns true in every case, so callers cannot tell whether polling
        /// started.
        /// </summary>
        public override bool StartRealTimeReads()
        {
            //set realtimegetlog
                try
                {
                    if (Convert.ToBoolean(ConfigurationManager.AppSettings["InbioTimer"]))
                    {
                        realTime.Enabled = true;
                    }
                }
                catch (Exception ex)
                {
                    LogMessage("", ex);
                }
            return true;
        }
        /// <summary>
        /// Mirrors StartRealTimeReads: it disables the timer only when InbioTimer is true and
        /// returns true in every case. An Elapsed handler that is already running is not waited for
        /// and goes on to finish its read.
        /// </summary>
        public override bool StopRealTimeReads()
        {
            //set realtimegetlog
            try
            {
                if (Convert.ToBoolean(ConfigurationManager.AppSettings["InbioTimer"]))
                {
                    realTime.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                LogMessage("", ex);
            }
            return true;
        }
        /// <summary>
        /// Returns false; no stored IDs are removed.
        /// </summary>
        public override bool RemoveIDFromHashTable(string key)
        {
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.ErrorGettinData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Returns true without sending enrollNumber or timeZoneIds to the panel.
        /// </summary>
        public override bool SetUserTZ(int enrollNumber, ArrayList timeZoneIds)
        {
            return true;
        }

        /// <summary>
        /// Returns false for both values of enable.
        /// </summary>
        public override bool EnableUser(int enrollNumber, bool enable)
        {
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.ErrorWritingDevice;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Updates only the Group field of the user row with Pin=enrollNumber; userGroup is not
        /// used. There is no retry, and polling is restarted on success, on failure and on
        /// exception.
        /// </summary>
        public override bool SetUserGroup(int enrollNumber, string idGroup, int userGroup)
        {
            try
            {
                string data;
                StopRealTimeReads();

                data = "Pin=" + enrollNumber + "\tGroup=" + idGroup;
                if (SetDeviceData(h, "user", data, "") >= 0)
                {
                    StartRealTimeReads();

                    return true;
                }
                else
                {
                    StartRealTimeReads();

                    return false;
                }
            }
            catch
            {
                _lastError = LastError.ErrorWritingDevice;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                StartRealTimeReads();

                return false;
            }
        }
        
        /// <summary>
        /// Returns false; no group time zones are written.
        /// </summary>
        public override bool SetGroupTZ(int groupId, ArrayList timeZoneIds)
        {
            try
            {
                return false;
            }
            catch
            {
                _lastError = LastError.ErrorWritingDevice;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Writes one timezone row: TimezoneId followed by the text DayScheduleBlock builds from
        /// weekTimeZone. Polling is stopped before the try, so an exception from that builder
        /// leaves this method with polling stopped, and the catch below does not restart it either.
        /// The write gets up to two reconnect-and-retry cycles.
        /// </summary>
        public override bool SetTZInfo(int timeZoneNumber, Hashtable weekTimeZone)
        {
            StopRealTimeReads();

            String output = String.Empty;

            DayScheduleBlock dsb = new DayScheduleBlock();

            output = dsb.GetTZStringZKInBio(weekTimeZone);

            StringBuilder buffer = new StringBuilder();
            
            buffer.Append("TimezoneId=" + timeZoneNumber + "\t");
            buffer.Append(output);

            try
            {
                int count = 0;
                // Example: a failed write followed by a success leaves count at 1, giving true.
                // Two failures followed by a success leave count at 2, giving false even though
                // the row was written.
                while (SetDeviceData(h, "timezone", buffer.ToString(), "") < 0 && count < 2)
                {
                    count++;
                    // reconnect try
                    Disconnect();
                    ConnectEthernet();
                }

                //start to passively receive real time event from the device
                StartRealTimeReads();

                if (count == 0 || count == 1)
                    return true;
                else
                    return false;
            }
            catch
            {
                _lastError = LastError.ErrorWritingDevice;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Sends the lock duration, punch interval and sensor type of doors 1 to 4 as one
        /// comma-separated string through setInbioParameters, which restarts polling afterwards.
        /// Door names, status delays and lock flags are not sent. Each sensor text is compared
        /// exactly, case-sensitively, with three values that map to 0, 1 and 2, and any other text
        /// maps to 0. A null sensor throws, and the method returns false.
        /// </summary>
        public override bool SetInBioConfigurations(string door1Name, string door2Name, string door3Name, string door4Name, int door1LockDuration, int door2LockDuration, int door3LockDuration, int door4LockDuration, int door1PunchTime, int door2PunchTime, int door3PunchTime, int door4PunchTime, string door1Sensor, string door2Sensor, string door3Sensor, string door4Sensor, int door1StatusDelay, int door2StatusDelay, int door3StatusDelay, int door4StatusDelay, bool door1Lock, bool door2Lock, bool door3Lock, bool door4Lock)
        {
            try
            {
                StopRealTimeReads();
                int door1s;
                int door2s;
                int door3s;
                int door4s;
                #region door1
                if (door1Sensor.Equals("Nenhum"))
                {
                    door1s = 0;
                }
                else if (door1Sensor.Equals("Abertura normal"))
                {
                    door1s = 1;
                }
                else if (door1Sensor.Equals("Fecho normal"))
                {
                    door1s = 2;
                }
                else
                    door1s = 0;
                #endregion
                #region door2
                if (door2Sensor.Equals("Nenhum"))
                {
                    door2s = 0;
                }
                else if (door2Sensor.Equals("Abertura normal"))
                {
                    door2s = 1;
                }
                else if (door2Sensor.Equals("Fecho normal"))
                {
                    door2s = 2;
                }
                else
                    door2s = 0;
                #endregion
                #region door3
                if (door3Sensor.Equals("Nenhum"))
                {
                    door3s = 0;
                }
                else if (door3Sensor.Equals("Abertura normal"))
                {
                    door3s = 1;
                }
                else if (door3Sensor.Equals("Fecho normal"))
                {
                    door3s = 2;
                }
                else
                    door3s = 0;
                #endregion
                #region door4
                if (door4Sensor.Equals("Nenhum"))
                {
                    door4s = 0;
                }
                else if (door4Sensor.Equals("Abertura normal"))
                {
                    door4s = 1;
                }
                else if (door4Sensor.Equals("Fecho normal"))
                {
                    door4s = 2;
                }
                else
                    door4s = 0;
                #endregion
                // Example: lock durations of 5 on every door, punch times of 0 and sensors mapped
                // to 1,0,0,0 give
                // "Door1Drivertime=5,…,Door1Intertime=0,…,Door1SensorType=1,Door2SensorType=0,…".
                String param = "Door1Drivertime=" +door1LockDuration +",Door2Drivertime=" + door2LockDuration+ ",Door3Drivertime=" +door3LockDuration
                     +",Door4Drivertime=" + door4LockDuration+ ",Door1Intertime=" + door1PunchTime+
                    ",Door2Intertime=" + door2PunchTime + ",Door3Intertime=" + door3PunchTime + ",Door4Intertime=" + door4PunchTime + ",Door1SensorType=" + door1s +
                    ",Door2SensorType=" + door2s + ",Door3SensorType=" + door3s + ",Door4SensorType=" + door4s;

                return setInbioParameters(param);
            }
            catch
            {
                _lastError = LastError.ErrorSetingConfigurations;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }
        /// <summary>
        /// Builds one timezone row with three time values for each weekday, Sunday first, then
        /// three for each of the three holiday types. Every pair is Name=Value followed by a tab,
        /// including a trailing tab after the last, and the values are passed through unchanged.
        /// Retry and result follow SetTZInfo: at most three writes, true only when the first or
        /// second succeeded. An exception is recorded as WriteMifareFull, and polling is restarted.
        /// </summary>
        public override bool SetTimeZone(string idTimeZone, int Sun1, int Sun2, int Sun3, int Mon1, int Mon2, int Mon3, int Tue1,
            int Tue2, int Tue3, int Wed1, int Wed2, int Wed3, int Thu1, int Thu2, int Thu3, int Fri1, int Fri2, int Fri3, int Sat1, int Sat2,
            int Sat3, int Hol1Time1, int Hol1Time2, int Hol1Time3, int Hol2Time1, int Hol2Time2, int Hol2Time3, int Hol3Time1,
            int Hol3Time2, int Hol3Time3)
        {

            StopRealTimeReads();

            StringBuilder buffer = new StringBuilder();

            buffer.Append("TimezoneId=" + idTimeZone + "\t");
            buffer.Append("SunTime1=" + Sun1 + "\t");
            buffer.Append("SunTime2=" + Sun2 + "\t");
            buffer.Append("SunTime3=" + Sun3 + "\t");
            buffer.Append("MonTime1=" + Mon1 + "\t");
            buffer.Append("MonTime2=" + Mon2 + "\t");
            buffer.Append("MonTime3=" + Mon3 + "\t");
            buffer.Append("TueTime1=" + Tue1 + "\t");
            buffer.Append("TueTime2=" + Tue2 + "\t");
            buffer.Append("TueTime3=" + Tue3 + "\t");
            buffer.Append("WedTime1=" + Wed1 + "\t");
            buffer.Append("WedTime2=" + Wed2 + "\t");
            buffer.Append("WedTime3=" + Wed3 + "\t");
            buffer.Append("ThuTime1=" + Thu1 + "\t");
            buffer.Append("ThuTime2=" + Thu2 + "\t");
            buffer.Append("ThuTime3=" + Thu3 + "\t");
            buffer.Append("FriTime1=" + Fri1 + "\t");
            buffer.Append("FriTime2=" + Fri2 + "\t");
            buffer.Append("FriTime3=" + Fri3 + "\t");
            buffer.Append("SatTime1=" + Sat1 + "\t");
            buffer.Append("SatTime2=" + Sat2 + "\t");
            buffer.Append("SatTime3=" + Sat3 + "\t");
            buffer.Append("Hol1Time1=" + Hol1Time1 + "\t");
            buffer.Append("Hol1Time2=" + Hol1Time2 + "\t");
            buffer.Append("Hol1Time3=" + Hol1Time3 + "\t");
            buffer.Append("Hol2Time1=" + Hol2Time1 + "\t");
            buffer.Append("Hol2Time2=" + Hol2Time2 + "\t");
            buffer.Append("Hol2Time3=" + Hol2Time3 + "\t");
            buffer.Append("Hol3Time1=" + Hol3Time1 + "\t");
            buffer.Append("Hol3Time2=" + Hol3Time2 + "\t");
            buffer.Append("Hol3Time3=" + Hol3Time3 + "\t");

            try
            {
                int count = 0;
                while (SetDeviceData(h, "timezone", buffer.ToString(), "") < 0 && count < 2)
                {
                    count++;
                    // reconnect try
                    Disconnect();
                    ConnectEthernet();
                }

                //start to passively receive real time event from the device
                StartRealTimeReads();

                if (count == 0 || count == 1)
                    return true;
                else
                    return false;
            }
            catch
            {
                _lastError = LastError.WriteMifareFull;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                // Start to passively receive real time event from the device
                StartRealTimeReads();
                return false;
            }
        }
        /// <summary>
        /// Writes a userauthorize row linking a Pin, a timezone and a door. Unlike the other
        /// tab-separated writes, it ends with "\r\n". Example: employee "12", timezone "1", door 3
        /// give "Pin=12\tAuthorizeTimezoneId=1\tAuthorizeDoorId=3\r\n". Retry and result follow
        /// SetTZInfo.
        /// </summary>
        public override bool SetUserAuthorize(string idEmployee, string idTimeZone,int AuthorizeDoorId)
        {
            StopRealTimeReads();

            StringBuilder buffer = new StringBuilder();
            buffer.Append("Pin=");
            buffer.Append(idEmployee);
            buffer.Append("\tAuthorizeTimezoneId=");
            buffer.Append(idTimeZone);
            buffer.Append("\tAuthorizeDoorId=");
            buffer.Append(AuthorizeDoorId);
            buffer.Append("\r\n");

            try
            {
                int count = 0;
                while (SetDeviceData(h, "userauthorize", buffer.ToString(), "") < 0 && count < 2)
                {
                    count++;
                    // reconnect try
                    Disconnect();
                    ConnectEthernet();
                }

                //start to passively receive real time event from the device
                StartRealTimeReads();

                if (count == 0 || count == 1)
                    return true;
                else
                    return false;
            }
            catch
            {
                _lastError = LastError.WriteMifareFull;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                // Start to passively receive real time event from the device
                StartRealTimeReads();
                return false;
            }
        }

        //-----------------------------
        // PRIVATE METHODS
        //-----------------------------
        private Boolean PerformSetEnrollData(Int32 dwEnrollNumber, Int32 dwBackupNumber, Int32 dwMachinePrivilege, String dwEnrollData, Int32 dwPassword, Byte[] templateBytes)
        {

            // Writes one templatev10 row with Pin, FingerID, Valid=1 and the template text;
            // privilege, password and templateBytes are not sent. A null dwEnrollData throws at
            // ToString and ends in the catch as InvalidTemplate. Example: user 7, finger 0 and
            // template T give "Pin=7\tFingerID=0\tValid=1\tTemplate=T". There are up to two
            // reconnect retries, with true when the first or second write succeeded.
            try
            {
                StopRealTimeReads();

                string data = "Pin=" + dwEnrollNumber.ToString() + "\tFingerID=" + dwBackupNumber.ToString() + "\tValid=1\tTemplate=" + dwEnrollData.ToString();
                int count = 0;
                
                while (SetDeviceData(h, "templatev10", data,"") < 0 && count<2)
                {
                    count++;
                    // reconnect try
                    Disconnect();
                    ConnectEthernet();
                }

                //start to passively receive real time event from the device
                StartRealTimeReads();

                if (count == 0 || count == 1)
                    return true;
                else
                    return false;
            }
            catch
            {
                _lastError = LastError.InvalidTemplate;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                // Start to passively receive real time event from the device
                StartRealTimeReads();
                return false;
            }

        }
        
        /// <summary>
        /// Writes one user row with CardNo, Pin, Password and Group, plus empty StartTime and
        /// EndTime; name, privilege, enabled and hasAccess are not sent. The logged copy replaces
        /// the password with ***, so these log calls never write it. Each retry waits 2 s,
        /// disconnects, waits 2 s, reconnects and waits 2 s. If a reconnect leaves _connected
        /// false, the method returns false at once with polling still stopped.
        /// </summary>
        private Boolean PerformSetUserInfo(Int32 dwEnrollNumber, String name, String password, Int32 privilege, Boolean enabled, String RFIDCardnumber,Boolean hasAccess,String group)
        {
            try
            {
                StopRealTimeReads();

                String buffer = "CardNo=" + RFIDCardnumber + "\tPin=" +dwEnrollNumber + "\tPassword=" + password +  "\tGroup=" + group + "\tStartTime=\tEndTime=";
                String logBuffer = "CardNo=" + RFIDCardnumber + "\tPin=" + dwEnrollNumber + "\tPassword=***\tGroup=" + group + "\tStartTime=\tEndTime=";
                base.LogMessage("data to send: " + logBuffer);
                int count = 0;
                int result = SetDeviceData(h, "user", buffer, "");
                base.LogMessage("result: " + result);
                while (result < 0 && count < 2)
                {
                    base.LogMessage("count: " + count);
                    count++;

                    //wait for 2 seconds
                    Thread.Sleep(2000);
                    this.Disconnect();

                    //wait for 2 seconds
                    Thread.Sleep(2000);
                    ConnectEthernet();
                    //wait for 2 seconds
                    Thread.Sleep(2000);
                    if (_connected)
                    {
                        result = SetDeviceData(h, "user", buffer, "");
                        base.LogMessage("result: " + result);
                    }

                    else
                    {
                        return false;
                    }
                }

                //start to passively receive real time event from the device
                StartRealTimeReads();

                // Example: a failed write and then a successful retry give count 1 and true. Two
                // failures and then a success give count 2 and false. Three failures end the loop
                // at count 2 and also give false, after at least twelve seconds of waiting.
                if (count == 0 || count == 1)
                    return true;
                else
                    return false;
            }
            catch
            {
                _lastError = LastError.WriteMifareFull;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Returns false; no connection is opened and h is not touched.
        /// </summary>
        private Boolean ConnectEthernetWithoutRelease()
        {
            bool result = false;

            try
            {
                return result;
            }
            catch (Exception)
            {
                _lastError = LastError.ErrorProcessArguments;
                _lastErrorString = GetStringFromLastError();
                
                return false;
            }
        }

        /// <summary>
        /// Method that switch the activation of relays in zktime7.0 db
        /// </summary>
        /// <param name="idDevices">ID's comma separated</param>
        /// <param name="doorNumber">-1 if its to apply in all doors, or the correct door. doors are 1,2,3 or 4</param>
        /// <param name="activate">True-activate(enable), false-deactivate(disable)</param>
        /// <returns>True if the values are applied, false if something went wrong</returns>
        public override bool SwitchRelay(string idDevices, int doorNumber, bool activate)
        {
            // Returns true for any device list, door and activate value without sending anything
            // to the panel.
            try
            {
                return true;
            }
            catch
            {
                _lastError = LastError.ErrorGettinData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }
        /// <summary>
        /// Initializes the SDK
        /// </summary>
        /// <returns></returns>
        public override bool InitSDK()
        {
            // Fails on every call through the throw and catch: ErrorGettinData is recorded,
            // ErrorConnectingDevice is raised and false is returned.
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ErrorGettinData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Assigns access times to this device. That way the users can enter just in specific times of the day
        /// </summary>
        /// <returns></returns>
        public override bool SetAccessPeriodOfTime(DateTime startTime1, DateTime stopTime1, DateTime startTime2, DateTime stopTime2, DateTime startTime3, DateTime stopTime3)
        {
            // Records ErrorSettingAccessPeriod and raises the error event on every call, then
            // returns true; none of the six times is written to the panel.
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ErrorSettingAccessPeriod;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return true;
            }
        }

        /// <summary>
        /// Returns true without writing any of the user, card or template data.
        /// </summary>
        public override Boolean SetCompleteUserInfo(Int32 enrollNumber, String name, Int32 password, Boolean enabled, Int32 privilege, UInt32 RFIDCardnumber, Int32 numberOfFingers, Byte[] templates, Int32 rfidCustomID, byte[] faceTemplates)
        {
            try
            {
                return true;
            }
            catch
            {
                _lastError = LastError.ErrorGettinData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return true;
            }
        }
        /// <summary>
        /// Same as the overload above; scheduleGroup is not used either.
        /// </summary>
        public override Boolean SetCompleteUserInfo(Int32 enrollNumber, String name, Int32 password, Boolean enabled, Int32 privilege, UInt32 RFIDCardnumber, Int32 numberOfFingers, Byte[] templates, Int32 rfidCustomID, int scheduleGroup, byte[] faceTemplates)
        {
            try
            {
                return true;
            }
            catch
            {
                _lastError = LastError.ErrorGettinData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return true;
            }
        }
        /// <summary>
        /// Get the new records on the buffer
        /// </summary>
        /// <returns></returns>
        public override DataTable GetNewRecords()
        {
            // Raises an ErrorGettinData error event on every call, then returns what
            // GetGeneralLogData returns, which is the full transaction table as that method reads
            // it. The false and DateTime.Now arguments have no effect there.
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ErrorGettinData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return GetGeneralLogData(false, DateTime.Now, DateTime.Now);
            }
        }

        /// <summary>
        /// Restart a specific device using their ID
        /// </summary>
        /// <param name="idDevice"></param>
        /// <returns></returns>
        public override bool Restart(string idDevice)
        {
            // Raises the error event and returns true on every call. idDevice is not used, and
            // unlike Restart() no restart command is sent.
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ErrorGettinData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return true;
            }
        }

        /// <summary>
        /// Opens the door
        /// </summary>
        /// <param name="idDevice"></param>
        /// <param name="delay"></param>
        /// <param name="doorNumber"></param>
        /// <param name="manualClosing"></param>
        /// <returns></returns>
        public override bool UnlockDoor(string idDevice, int delay, int doorNumber, bool manualClosing)
        {
            // Sends the unlock command once with the delay as given, without the 60 cap, the retry
            // or the logging of the other overload; idDevice and manualClosing are not used. An
            // exception raises the error event and still returns true.
            try
            {
                if (ControlDevice(h, 1, doorNumber, 1, delay, 0, "")>=0)
                     return true;
                else
                     return false;
            }
            catch
            {
                _lastError = LastError.ErrorGettinData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return true;
            }
        }

        /// <summary>
        /// Verifies if a card is read by the card reader (used to read a card id or take a picture of a card)
        /// </summary>
        /// <returns></returns>
        public override bool ReadCard()
        {
            // Records ErrorGettinData, raises the error event and returns false on every call; no
            // card is read.
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ErrorGettinData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }


        /// <summary>
        /// Records ErrorProcessArguments, raises the error event and returns an empty string on
        /// every call.
        /// </summary>
        public override string ReadFingerPrint()
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ErrorProcessArguments;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return string.Empty;
            }
        }

        /// <summary>
        /// Records ErrorProcessArguments and returns a new DataTable with no columns on every call.
        /// </summary>
        public override DataTable ReadFingerPrintZKUSBv10()
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ErrorProcessArguments;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return new DataTable();
            }
        }

        /// <summary>
        /// This overload, which takes versionFingerPrint, writes nothing: it records
        /// ErrorProcessArguments and returns false, unlike the two SetEnrollData overloads above,
        /// which call PerformSetEnrollData.
        /// </summary>
        public override bool SetEnrollData(int dwEnrollNumber, int dwBackupNumber, int dwMachinePrivilege, string dwEnrollData, int dwPassword, byte[] templateBytes, int versionFingerPrint)
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ErrorProcessArguments;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Removes every '\0' character, logs the value and sends it to SetDeviceParam as
        /// comma-separated Name=Value pairs. Polling is stopped for the call and restarted after
        /// it, but stays stopped if an exception occurs. There is no reconnect or retry.
        /// SetDeviceTime and SetInBioConfigurations both send their values through here.
        /// </summary>
        public override bool setInbioParameters(string value)
        {
            try
            {
                StopRealTimeReads();

                value = value.Replace("\0","");
                LogMessage("value:" + value);

                int rt = SetDeviceParam(h, value);

                StartRealTimeReads();

                if (rt >= 0)
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                _lastError = LastError.ErrorSetingConfigurations;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
            
        }
        //method to insert events
        public override bool setInbioEvents(string value)
        {
            // Writes the caller's row text to the inoutfun table after removing '\0' characters.
            // It makes a single attempt with no reconnect, and polling is restarted unless an
            // exception occurs.
            try
            {
                StopRealTimeReads();

                value = value.Replace("\0", "");
                
                int rt = SetDeviceData(h, "inoutfun", value, "");

                StartRealTimeReads();

                if (rt >= 0)
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                _lastError = LastError.ErrorSetingConfigurations;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }

        }
        /// <summary>
        /// Deletes the inoutfun rows that match the caller's condition text, after removing '\0'
        /// characters. It makes a single attempt with no reconnect.
        /// </summary>
        public override bool deleteInbioEvents(string value)
        {
            try
            {
                StopRealTimeReads();

                value = value.Replace("\0", "");

                int rt = DeleteDeviceData(h , "inoutfun",value,"");

                StartRealTimeReads();

                if (rt >= 0)
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                _lastError = LastError.ErrorSetingConfigurations;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }

        }

        /// <summary>
        /// Records ErrorGettinData, raises the error event and returns an empty string on every
        /// call.
        /// </summary>
        public override string ReadTag()
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ErrorGettinData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return "";
            }
        }

        /// <summary>
        /// Records ErrorGettinData and returns false on every call; tagNumber is not used.
        /// </summary>
        public override bool WriteTag(String tagNumber)
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ErrorGettinData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Records ErrorGettinData and returns null on every call, so callers get no template
        /// array.
        /// </summary>
        public override byte[] StartEnrollWithReturn(int userId, int fingerID)
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ErrorGettinData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return null;
            }
        }

        /// <summary>
        /// Records ErrorGettinData and returns an empty string on every call; no card is read.
        /// </summary>
        public override string ReadCardWithReturn()
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ErrorGettinData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return "";
            }
        }

        /// <summary>
        /// Records ErrorGettinData and returns an empty string on every call; no system information
        /// is read.
        /// </summary>
        public override string ReadSystemInfo()
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ErrorGettinData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return "";
            }
        }

        /// <summary>
        /// Records ErrorGettinData and returns an empty string on every call; no configuration is
        /// read.
        /// </summary>
        public override string ReadConfig()
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ErrorGettinData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return "";
            }
        }

        /// <summary>
        /// Records ErrorGettinData and raises the error event on every call, then returns true;
        /// none of the network settings are applied.
        /// </summary>
        public override bool SetConfigurations(bool dhcp, bool useServer, bool syncTime, string ipAddress, string gateway, string subnetMask, string serverIP, string port)
        {
            
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ErrorGettinData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return true;
            }
        }

        /// <summary>
        /// Writes a multimcard row for Index and DoorId with five group fields, each empty string
        /// replaced by "0". Example: groups "3","","","","" are sent as Group1=3, Group2=0 through
        /// Group5=0. A null group is not replaced, and String.Format writes it as empty text. The
        /// row ends with a tab.
        /// </summary>
        public override bool setInbioMultiCard(string index, string doorId, string group1, string group2, string group3, string group4, string group5)
        {
            try
            {
                StopRealTimeReads();
                if (group1 == "")
                {
                    group1 = "0";
                }
                if (group2 == "")
                {
                    group2 = "0";
                }
                if (group3 == "")
                {
                    group3 = "0";
                }
                if (group4 == "")
                {
                    group4 = "0";
                }
                if (group5 == "")
                {
                    group5 = "0";
                }
                string data = string.Format("Index={0}\tDoorId={1}\tGroup1={2}\tGroup2={3}\tGroup3={4}\tGroup4={5}\tGroup5={6}\t", index, doorId, group1, group2, group3, group4, group5);
                // This check runs after StopRealTimeReads, so returning here leaves polling
                // stopped.
                if (h == IntPtr.Zero)
                    return false;
                int retValue = SetDeviceData(h, "multimcard", data, "");
                StartRealTimeReads();
                if (retValue >= 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                _lastError = LastError.ErrorSetingConfigurations;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }
        }

        /// <summary>
        /// Builds one delete condition: Index=index by default, replaced by Group1=group when group
        /// is not empty, in which case index is not used. Example: ("4","") deletes by Index=4,
        /// while ("4","2") deletes by Group1=2. Only a non-negative result returns true; a failed
        /// delete, a zero handle and an exception all end at the final return false.
        /// </summary>
        public override bool deleteInbioMultiCard(string index, string group)
        {
            try
            {
                StopRealTimeReads();
                string filter = "Index=" + index;
                if (group != "")
                {
                     filter = "Group1=" + group;
                }
                if (h == IntPtr.Zero)
                    return false;
                int retValue = DeleteDeviceData(h, "multimcard", filter, "");
                StartRealTimeReads();
                if (retValue >= 0)
                    return true;
            }
            catch
            {
                _lastError = LastError.ErrorSetingConfigurations;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));
                
            }

            return false;
        }

        /// <summary>
        /// Records ErrorGettinData, raises the error event and returns false on every call; no palm
        /// template is written.
        /// </summary>
        public override bool SetPalm(int machineNumber, int dwEnrollNumber, int index, string template)
        {
            try
            {
                throw new System.Exception();
            }
            catch
            {
                _lastError = LastError.ErrorGettinData;
                _lastErrorString = GetStringFromLastError();
                ErrorConnectingDevice(this, new DeviceConnErrorEventArgs(_idDevice, _name, _ip, DateTime.Now, _lastErrorString));

                return false;
            }

        }
    }
}
