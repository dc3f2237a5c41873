/*
 * Checks how a connected connector writes users, fingerprint templates and door authorizations,
 * and how its read methods return them. Results are compared with the connector's own DataTables,
 * where a user row nests its templates in a Fingerprints table. They are also compared with the
 * panel's raw user table, read back through Panel.Rows. Pins are compared as the sorted,
 * comma-joined list that Panel.Pins builds from EnrollNumber.
 */
using System;
using System.Data;
using Xunit;

namespace ZKInBioConnector.Tests
{
    public class UserTests
    {
        [Fact]
        public void WritesCardPinPasswordAndGroup()
        {
            ZKInBioConnector connector = Panel.Connected("127.0.2.1");

            Assert.True(connector.SetUserInfo(5, "", "123", 0, true, "1001"));
            Assert.True(connector.SetUserInfo(6, "", "", 0, true, "1002", true, "2"));
            Assert.True(connector.SetUserGroup(5, "3", 0));

            DataRow user = connector.GetUserInfo(5).Rows[0];
            Assert.Equal(new Object[] { "5", "1001", "123" }, new[] { user["EnrollNumber"], user["CardNumber"], user["Password"] });
            // Each row lists card, pin, password and group first. User 5's group 3 comes from
            // SetUserGroup, and user 6's group 2 comes from the trailing arguments of SetUserInfo.
            Assert.Equal(new[] { "1001,5,123,3,,,0", "1002,6,,2,,,0" }, Panel.Rows("127.0.2.1", "user", ""));
        }

        [Fact]
        public void ReadsUsersWithTheirFingerprintTemplates()
        {
            ZKInBioConnector connector = Panel.Connected("127.0.2.2");
            connector.SetUserInfo(5, "", "", 0, true, "1001");
            connector.SetUserInfo(6, "", "", 0, true, "1002");
            connector.SetEnrollData(5, 2, 0, "TPL5", 0);

            DataTable fingers = (DataTable)connector.GetUserInfo(5).Rows[0]["Fingerprints"];
            Assert.Equal(new Object[] { 2, "TPL5" }, new[] { fingers.Rows[0]["FingerIndex"], fingers.Rows[0]["Template"] });
            // An unknown pin yields an empty table rather than an error.
            Assert.Equal(0, connector.GetUserInfo(9).Rows.Count);

            DataTable users = connector.GetAllUserInfo();
            Assert.Equal("5,6", Panel.Pins(users));
            Assert.Equal(1, ((DataTable)users.Select("EnrollNumber = '5'")[0]["Fingerprints"]).Rows.Count);
            // With all three flags false, user 5 still carries a Fingerprints table, but it is
            // empty.
            Assert.Equal(0, ((DataTable)connector.GetAllUserInfo(false, false, false).Select("EnrollNumber = '5'")[0]["Fingerprints"]).Rows.Count);
        }

        [Fact]
        public void ListsTheUsersAuthorizedForADoorAndAllForDoorZero()
        {
            ZKInBioConnector connector = Panel.Connected("127.0.2.3");
            connector.SetUserInfo(5, "", "", 0, true, "1001");
            connector.SetUserInfo(6, "", "", 0, true, "1002");
            connector.SetUserInfo(7, "", "", 0, true, "1003");
            Assert.True(connector.SetUserAuthorize("5", "1", 1));
            Assert.True(connector.SetUserAuthorize("6", "1", 2));
            Assert.True(connector.SetUserAuthorize("7", "1", 1));

            // The door argument filters by authorization: door 1 gives pins 5 and 7, door 2 gives
            // 6, and door 0 returns every user.
            Assert.Equal("5,7", Panel.Pins(connector.GetAllUserInfoInbioDoors(true, 1)));
            Assert.Equal("6", Panel.Pins(connector.GetAllUserInfoInbioDoors(false, 2)));
            Assert.Equal("5,6,7", Panel.Pins(connector.GetAllUserInfoInbioDoors(false, 0)));
        }

        [Fact]
        public void DeleteEnrollDataTakesTheTemplatesAndAuthorizationsWithTheUser()
        {
            ZKInBioConnector connector = Panel.Connected("127.0.2.4");
            foreach (Int32 pin in new[] { 5, 6 })
            {
                connector.SetUserInfo(pin, "", "", 0, true, "100" + pin);
                connector.SetEnrollData(pin, 1, 0, "TPL" + pin, 0);
                connector.SetUserAuthorize(pin.ToString(), "1", 1);
            }

            // Deleting pin 5 must also drop its template and its door 1 authorization, leaving pin
            // 6's intact.
            Assert.True(connector.DeleteEnrollData(5, 0));

            Assert.Equal("6", Panel.Pins(connector.GetAllUserInfo()));
            Assert.Equal("6", Panel.Pins(connector.GetAllUserInfoInbioDoors(false, 1)));
            Assert.Equal(0, connector.GetEnrollDataStr(5, 1, 1).Rows.Count);
            Assert.Equal(1, connector.GetEnrollDataStr(6, 1, 1).Rows.Count);
            // A connector made by Create is never connected, and its address ends in a letter, so
            // the delete reports false.
            Assert.False(Panel.Create("127.0.2.l").DeleteEnrollData(6, 0));
        }

        [Fact]
        public void StoresAFingerprintTemplateAndReadsItBack()
        {
            ZKInBioConnector connector = Panel.Connected("127.0.2.5");

            Assert.True(connector.SetEnrollData(5, 3, 0, "T0VJeQ==", 0));
            // The overload that takes a byte array still stores the string given, so TempValue
            // reads back as the text written for both finger indexes.
            Assert.True(connector.SetEnrollData(5, 4, 0, "UXpq", 0, new Byte[] { 1, 2 }));

            Assert.Equal("T0VJeQ==", connector.GetEnrollDataStr(5, 1, 3).Rows[0]["TempValue"]);
            Assert.Equal("UXpq", connector.GetEnrollDataStr(5, 1, 4).Rows[0]["TempValue"]);
        }
    }
}
