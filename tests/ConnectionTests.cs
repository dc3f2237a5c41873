/*
 * Drives a ZKInBioConnector against panels that the Panel helper serves at loopback addresses,
 * with one address per test so that no test sees another's state. The tests check connecting and
 * disconnecting, the commands UnlockDoor sends, restarting, the error events of operations the
 * panel does not offer, and settings written while not connected.
 */
using System;
using System.Collections.Generic;
using DeviceConnections;
using Xunit;

namespace ZKInBioConnector.Tests
{
    public class ConnectionTests
    {
        [Fact]
        public void ConnectsToAnAddressDisconnectsOnceAndRefusesWhatIsNoAddress()
        {
            ZKInBioConnector connector = Panel.Create("127.0.1.1");

            Assert.True(connector.ConnectEthernet());
            Assert.True(connector.CheckConnection());
            Assert.True(connector.CheckConnect());
            Assert.True(connector.Disconnect());
            // A second Disconnect answers false, and after it both connection checks answer false.
            Assert.False(connector.Disconnect());
            Assert.False(connector.CheckConnection());
            Assert.False(connector.CheckConnect());
            // The last character is the letter l, so the text is no address and connecting fails.
            Assert.False(Panel.Create("127.0.1.l").ConnectEthernet());
        }

        [Fact]
        public void UnlockDoorOpensAndReconnectsWhenTheFirstTryFails()
        {
            ZKInBioConnector connector = Panel.Connected("127.0.1.2");
            // Panel.Told returns the commands sent while the action runs. A delay of 70 goes out
            // as 60, while 255 and 5 go out unchanged, and the door number is the value after the
            // first 1.
            Assert.Equal(new[] { "ControlDevice 1 1 1 60 0", "ControlDevice 1 2 1 255 0", "ControlDevice 1 3 1 5 0" }, Panel.Told("127.0.1.2", () =>
            {
                Assert.True(connector.UnlockDoor(70, 1));
                Assert.True(connector.UnlockDoor(255, 2));
                Assert.True(connector.UnlockDoor("7", 5, 3, false));
            }));

            // A connector that was never connected still opens the door and connects on the way,
            // so the Disconnect that follows answers true.
            ZKInBioConnector notConnected = Panel.Create("127.0.1.2");
            Assert.True(notConnected.UnlockDoor(5, 1));
            Assert.True(notConnected.Disconnect());
        }

        [Fact]
        public void RestartsAConnectedPanelOnly()
        {
            ZKInBioConnector connector = Panel.Connected("127.0.1.3");

            Assert.True(connector.Restart());
            connector.Disconnect();
            Assert.False(connector.Restart());
        }

        [Fact]
        public void OperationsThePanelDoesNotOfferRaiseTheirErrorWithTheDevice()
        {
            ZKInBioConnector connector = Panel.Connected("127.0.1.4");
            List<DeviceConnErrorEventArgs> errors = new List<DeviceConnErrorEventArgs>();
            connector.ErrorConnectingDevice += (sender, e) => errors.Add(e);

            Assert.False(connector.ConnectCOM());
            Assert.False(connector.ReadCard());
            Assert.Equal("", connector.ReadTag());
            Assert.False(connector.WriteTag("1"));
            Assert.False(connector.InitSDK());
            Assert.Equal(String.Empty, connector.ReadFingerPrint());

            // The errors come in the order of the calls: the first five calls raise
            // ErrorGettinData and ReadFingerPrint raises ErrorProcessArguments.
            Assert.Equal(new[] { "ErrorGettinData", "ErrorGettinData", "ErrorGettinData", "ErrorGettinData", "ErrorGettinData", "ErrorProcessArguments" }, errors.ConvertAll(e => e.Error));
            Assert.All(errors, e => Assert.Equal(new[] { "7", "Lobby panel", "127.0.1.4" }, new[] { e.IdDevice, e.Name, e.Ip }));
        }

        [Fact]
        public void SettingsWrittenToAPanelNotConnectedAnswerFalse()
        {
            ZKInBioConnector connector = Panel.Create("127.0.1.5");

            // Unlike UnlockDoor, these writes answer false on a connector that was never
            // connected.
            Assert.False(connector.SetDeviceTime(0));
            Assert.False(connector.setInbioMultiCard("1", "1", "2", "", "", "", ""));
        }
    }
}
