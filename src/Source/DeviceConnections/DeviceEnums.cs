namespace DeviceConnections
{
    /// <summary>
    /// The kinds of device a connection drives
    /// </summary>
    public enum DevicesType
    {
        INBIO
    }

    /// <summary>
    /// The kinds of time-track device a connection drives
    /// </summary>
    public enum TimeTrackDevicesType
    {
        INBIO
    }

    /// <summary>
    /// The last error a connection met; its name is reported to the host with ErrorConnectingDevice
    /// </summary>
    public enum LastError
    {
        DisconnectingDevice,
        ErrorClearingData,
        ErrorConnectingDevice,
        ErrorContactingDevice,
        ErrorCreatingDataFile,
        ErrorDeletingData,
        ErrorDeletingUser,
        ErrorDenyDevice,
        ErrorDisconnecting,
        ErrorEn2Data,
        ErrorEnablingDevice,
        ErrorGettinData,
        ErrorProcessArguments,
        ErrorReadingInformation,
        ErrorReadingProductCode,
        ErrorReleasingDoor,
        ErrorRestarting,
        ErrorSetingBuffer,
        ErrorSetingConfigurations,
        ErrorSettingAccessPeriod,
        ErrorWritingCard,
        ErrorWritingDevice,
        FindingInformation,
        InvalidData,
        InvalidLicense,
        InvalidParam,
        InvalidTemplate,
        LockingDevice,
        OpenCommPort,
        ReadingData,
        WriteCardMifareToFill,
        WriteMifareFull
    }
}
