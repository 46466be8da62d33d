/*
 * Tests the identification services against a simulated ATV31 that answers register reads.
 * CheckReference fills identification attributes and refuses drives whose type, compatibility
 * group or firmware differ. CheckPhysicalTopology returns two flags and sets the communication
 * modes from the project and drive groups. UpdateFromPhysical copies the read identification into
 * the current topology. Each case builds its host from the Atv31 lines plus case lines appended by
 * Host. Some cases run a service twice on one host after changing its registers, so the second run
 * starts from what the first one wrote.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The Modbus reference, topology and identification services.</summary>
    public class IdentificationTests
    {
        /// <summary>
        /// Attribute-path prefixes for the current and temporary ATV31 branches, the temporary
        /// ATV312 identification, and the communication mode parameters that CheckPhysicalTopology
        /// writes.
        /// </summary>
        private const string Current31 = "MDL#Topology|CFG#System_Current|CFG#DriveAtv31_Current|";
        private const string Temp31 = "MDL#Topology|CFG#System_Temp|CFG#DriveAtv31_Temp|PRM#DriveAtv31_Identification|ATB#DriveAtv31_";
        private const string Temp312 = "MDL#Topology|CFG#System_Temp|CFG#DriveAtv312_Temp|PRM#DriveAtv312_Identification|ATB#DriveAtv312_";
        private const string Mode = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#";
        private const string Atv31Loaded = Current31 + "ATB#DeviceModuleToLoad = DriveAtv31.v1";

        /// <summary>An ATV31 whose serial words, board versions, topology words and VGP/TSP match the models.</summary>
        private static readonly string[] Atv31 = {
            "drive.identification = Vendor, ATV31H018M2, 1754", "drive.register.3401 = 3", "drive.register.3050 = 1", "drive.register.3051 = 1",
            "drive.register.1673 = 0x0001", "drive.register.1674 = 0x2345", "drive.register.1675 = 0x6789", "drive.register.1676 = 0xABCD",
            "drive.register.1668 = 0x1111", "drive.register.1669 = 0x2222", "drive.register.1670 = 0x3333", "drive.register.1671 = 0x4444",
            "drive.register.3403 = 0x1754", "drive.register.3423 = 0x1753", "drive.register.3311 = 0", "drive.register.3312 = 0",
            "drive.register.3011 = 0", "drive.register.3012 = 0", "drive.register.3301 = 0", "drive.register.3010 = 1" };

        /// <summary>
        /// Case lines come after the base lines, and the tests rely on a case line such as
        /// "drive.register.3401 = 4" replacing the base value 3 for that key.
        /// </summary>
        private static TestHost Host(params string[] lines) { return new TestHost(Atv31.Concat(lines).ToArray()); }

        [Fact]
        public void CheckReferenceFillsTheIdentificationOfAMatchingDrive()
        {
            TestHost host = Host(Atv31Loaded);
            Assert.Equal("{True}", TestHost.Format(host.Run("CheckReference")));
            // Identification attributes of the current ATV31 branch, which CheckReference fills.
            const string Id = Current31 + "PRM#DriveAtv31_Identification|ATB#DriveAtv31_";
            Assert.Equal("Vendor", host.Attribute(Id + "Vendor Name"));
            // The expected product serial uses the words in 1673 to 1676; the second card serial
            // is expected from 1668 to 1671 in the same layout.
            Assert.Equal("XX X5 67 89A BCD", host.Attribute(Id + "Product Serial Number"));
            Assert.Equal("V1.7IE54", host.Attribute(Id + "Internal Card 1 Info.Version"));
            Assert.Equal("V1.7IE53", host.Attribute(Id + "Internal Card 2 Info.Version"));
            Assert.Equal("XX X2 33 334 444", host.Attribute(Id + "Internal Card 2 Info.SerialNumber"));

            host = Host(Atv31Loaded);
            // With one serial word unreadable, the product serial number falls back to a single
            // space and the check still passes.
            host.Drive.Registers.Remove(1675);
            Assert.Equal("{True}", TestHost.Format(host.Run("CheckReference")));
            Assert.Equal(" ", host.Attribute(Id + "Product Serial Number"));

            // Over CANopen the vendor name stays empty, while the card version is still read.
            host = Host(Atv31Loaded, "drive.protocol = CANopen");
            Assert.Equal("{True}", TestHost.Format(host.Run("CheckReference")));
            Assert.Equal("", host.Attribute(Id + "Vendor Name"));
            Assert.Equal("V1.7IE53", host.Attribute(Id + "Internal Card 2 Info.Version"));
        }

        [Fact]
        public void CheckReferenceRefusesAnotherTypeOrGroupOrFirmware()
        {
            // Changing only the 3401 word gives the TSP mismatch message. Also changing the 3050
            // word turns it into the combined VGP and TSP message, and each case records exactly
            // one error.
            TestHost host = Host(Atv31Loaded, "drive.register.3401 = 4");
            Assert.Equal("{False}", TestHost.Format(host.Run("CheckReference")));
            Assert.Equal(new[] { "Error: The drive does not match the project's drive type (TSP)." }, host.Kernel.ServicesManager.Errors);

            host = Host(Atv31Loaded, "drive.register.3401 = 4", "drive.register.3050 = 2");
            Assert.Equal("{False}", TestHost.Format(host.Run("CheckReference")));
            Assert.Equal(new[] { "Error: The drive's compatibility group (VGP) and type (TSP) do not match the project." }, host.Kernel.ServicesManager.Errors);

            // An ATV312 project at VGP 2 with firmware V5.1IE50, connecting to a drive whose 3050
            // word is also 2, reaches the firmware compatibility prompt.
            string[] firmware = { "host.device = DriveAtv312", "drive.register.3050 = 2", "MDL#DeviceParameters|CFG#RAM|PRM#VGP|ATB#Value = 2",
                "MDL#Topology|CFG#System_New|CFG#DriveAtv312_New|PRM#DriveAtv312_Identification|ATB#DriveAtv312_Version = V5.1IE50",
                "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentUC = UC.ConnectToDevice" };
            host = Host(firmware);
            // The answer is queued before Run. "no" refuses with only the [Firmware Compatibility]
            // output and no recorded error, while "yes" accepts.
            host.Answer("no");
            Assert.Equal("{False}", TestHost.Format(host.Run("CheckReference")));
            Assert.Contains("[Firmware Compatibility]", host.Output);
            Assert.Empty(host.Kernel.ServicesManager.Errors);
            host = Host(firmware);
            host.Answer("yes");
            Assert.Equal("{True}", TestHost.Format(host.Run("CheckReference")));

            // With the drive offline, CheckReference fails with the connection error.
            host = Host("drive.online = false");
            Assert.Equal("{False}", TestHost.Format(host.Run("CheckReference")));
            Assert.Equal(new[] { "Error: Connection to the drive failed." }, host.Kernel.ServicesManager.Errors);
        }

        [Fact]
        public void CheckTopologyComparesTheDriveWordsAndTheArea()
        {
            TestHost host = Host(Atv31Loaded);
            // The two returned flags are checked separately: a different 3311 or 3010 word clears
            // only the first flag and records the topology error.
            Assert.Equal("{True, True}", TestHost.Format(host.Run("CheckPhysicalTopology")));

            host = Host(Atv31Loaded, "drive.register.3311 = 5");
            Assert.Equal("{False, True}", TestHost.Format(host.Run("CheckPhysicalTopology")));
            Assert.Equal(new[] { "Error: The connected drive does not match the project's topology." }, host.Kernel.ServicesManager.Errors);

            host = Host(Atv31Loaded, "drive.register.3010 = 3");
            Assert.Equal("{False, True}", TestHost.Format(host.Run("CheckPhysicalTopology")));

            // Without a drive device the project's supported groups are checked against the drive's.
            host = Host("host.device = none", "drive.register.3401 = 0x0083", "drive.register.3050 = 3");
            // A drive whose 3050 word is 3, with no drive device, is reported as above the project
            // (DRIVE_SUP), and the second flag is False.
            Assert.Equal("{True, False}", TestHost.Format(host.Run("CheckPhysicalTopology")));
            Assert.Equal("DRIVE_SUP", host.Attribute(Mode + "DowngradedMode|ATB#value"));
            // The same host runs again with 3050 unreadable; both flags are then False, and the
            // temp ATV312 VGP reads 1.
            host.Drive.Registers.Remove(3050);
            Assert.Equal("{False, False}", TestHost.Format(host.Run("CheckPhysicalTopology")));
            Assert.Equal("1", host.Attribute(Temp312 + "VGP"));

            host = Host("drive.online = false");
            // Offline, both flags are False and the connection error is recorded.
            Assert.Equal("{False, False}", TestHost.Format(host.Run("CheckPhysicalTopology")));
            Assert.Equal(new[] { "Error: Connection to the drive failed." }, host.Kernel.ServicesManager.Errors);
        }

        /// <summary>
        /// Row columns are project VGP, drive minimum (3051), drive VGP (3050) and project VFD. In
        /// these rows, a project group below the drive minimum gives DOWNLOAD_ONLY. Otherwise a
        /// project above the drive gives DRIVE_LESS, a drive above the project gives DRIVE_SUP, and
        /// equal groups give NONE, NUTRAL and no downgraded communication. VFD 5 changes the
        /// compatibility mode to DEVICE_INCONSISTENT.
        /// </summary>
        [Theory]
        [InlineData("1", "2", "3", "1", "DOWNLOAD_ONLY", "DRIVE_INCONSISTENT", "True")]
        [InlineData("3", "1", "2", "1", "DRIVE_LESS", "DRIVE_LESS", "True")]
        [InlineData("3", "1", "2", "5", "DRIVE_LESS", "DEVICE_INCONSISTENT", "True")]
        [InlineData("2", "1", "3", "1", "DRIVE_SUP", "DRIVE_SUP", "True")]
        [InlineData("2", "1", "2", "1", "NONE", "NUTRAL", "False")]
        public void CheckTopologySetsTheModesFromTheGroups(string projectVgp, string driveMinimum, string driveVgp, string projectVfd, string downgradedMode, string compatibilityMode, string downgradedCom)
        {
            TestHost host = Host("host.device = DriveAtv312", "drive.register.3601 = 0", "drive.register.64031 = 0", Temp312 + "VGP = " + projectVgp,
                "drive.register.3051 = " + driveMinimum, "drive.register.3050 = " + driveVgp, "MDL#DeviceParameters|CFG#RAM|PRM#VFD|ATB#Value = " + projectVfd);
            // Both flags are expected True in every row; only the three mode attributes differ.
            Assert.Equal("{True, True}", TestHost.Format(host.Run("CheckPhysicalTopology")));
            Assert.Equal(downgradedMode, host.Attribute(Mode + "DowngradedMode|ATB#value"));
            Assert.Equal(compatibilityMode, host.Attribute(Mode + "CompatibilityMode|ATB#value"));
            Assert.Equal(downgradedCom, host.Attribute(Mode + "DowngradedCom|ATB#value"));
        }

        [Fact]
        public void UpdateFromPhysicalAppliesTheReadIdentification()
        {
            // Worked values: 0x000F in 3601 is expected as O1CT "15", 4 in 64031 as GPRX "0004",
            // and identification 5154 as V5.1IE54.
            TestHost host = Host("drive.register.3401 = 0x0083", "drive.identification = Vendor, ATV31H018M2, 5154", "drive.register.3601 = 0x000F", "drive.register.64031 = 4",
                Current31 + "PRM#DriveAtv31_Identification|ATB#DriveAtv31_Reference = ATV31H018M2");
            Assert.Equal("{True}", TestHost.Format(host.Run("UpdateFromPhysical")));
            const string Current312 = "MDL#Topology|CFG#System_Current|CFG#DriveAtv312_Current|PRM#DriveAtv312_Identification|ATB#DriveAtv312_";
            // With the 3401 word at 0x0083, the ATV312 current branch is filled and the ATV31
            // current reference is cleared.
            Assert.Equal("ATV312H018M2", host.Attribute(Current312 + "Reference"));
            Assert.Equal("ATV312H018M2", host.Attribute(Current312 + "Reference_51IE54"));
            Assert.Equal("V5.1IE54", host.Attribute(Current312 + "Version"));
            Assert.Equal("15", host.Attribute(Current312 + "O1CT"));
            Assert.Equal("0004", host.Attribute(Current312 + "GPRX"));
            Assert.Equal("XX X2 33 334 444", host.Attribute(Current312 + "Internal Card 2 Info.SerialNumber"));
            Assert.Equal("", host.Attribute(Current31 + "PRM#DriveAtv31_Identification|ATB#DriveAtv31_Reference"));
            // Setting the word back to 3 on the same host makes the next run write the ATV31
            // reference again.
            host.Drive.Registers[3401] = 3;
            Assert.Equal("{True}", TestHost.Format(host.Run("UpdateFromPhysical")));
            Assert.Equal("ATV31H018M2", host.Attribute(Current31 + "PRM#DriveAtv31_Identification|ATB#DriveAtv31_Reference"));

            host = Host(Current31 + "PRM#DriveAtv31_Identification|ATB#DriveAtv31_Reference = ATV31H037M2");
            // Without the 3403 word the status read fails. The current reference keeps
            // ATV31H037M2, while the temp branch already holds the read reference.
            host.Drive.Registers.Remove(3403);
            Assert.Equal("{False}", TestHost.Format(host.Run("UpdateFromPhysical")));
            Assert.Equal(new[] { "UNEXPECTED: Reading the drive status failed." }, host.Kernel.ServicesManager.Errors);
            Assert.Equal("ATV31H037M2", host.Attribute(Current31 + "PRM#DriveAtv31_Identification|ATB#DriveAtv31_Reference"));
            Assert.Equal("ATV31H018M2", host.Attribute(Temp31 + "Reference"));
        }

        [Fact]
        public void UpdateFromPhysicalInDowngradedModeWritesOnlyTheFirmware()
        {
            // In downgraded communication only the firmware compatibility value is written,
            // matching the 0x1754 word. The current reference and version keep their values.
            TestHost host = Host(Mode + "DowngradedCom|ATB#value = true", Current31 + "PRM#DriveAtv31_Identification|ATB#DriveAtv31_Reference = ATV31H037M2");
            Assert.Equal("{True}", TestHost.Format(host.Run("UpdateFromPhysical")));
            Assert.Equal("V1.7IE54", host.Attribute("MDL#Environment|CFG#FirmwareCompat|PRM#Firm_Compat_Firmware|ATB#value"));
            Assert.Equal("ATV31H037M2", host.Attribute(Current31 + "PRM#DriveAtv31_Identification|ATB#DriveAtv31_Reference"));
            Assert.Equal("V1.7IEXX", host.Attribute(Current31 + "PRM#DriveAtv31_Identification|ATB#DriveAtv31_Version"));
        }
    }
}
