/*
 * Tests the parameter manager conversions, the synchronisation and upload services, and the
 * multi-loader firmware dialog, each run through TestHost. Value tests call
 * ParametersManagerServices by function name through Convert, then read attributes back to see
 * whether a write happened. Upload tests check the UploadDownloadRunning flag during the run,
 * through the host output, and after it, including when the device upload throws. Dialog tests set
 * Functions.DialogBoxShown so a callback can read the offered firmware and click a button on the
 * shown box.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    /// <summary>Value conversions, synchronisation loops, upload, multi-loader dialog.</summary>
    public class SystemServicesTests
    {
        /// <summary>
        /// Fixed paths for the ACC value, the BEN attribute prefix, the line that loads the ATV31
        /// module, the communication-lost flag and the upload running flag.
        /// </summary>
        private const string Acc = "MDL#DeviceParameters|CFG#RAM|PRM#ACC|ATB#Value";
        private const string Ben = "MDL#DeviceParameters|CFG#RAM|PRM#BEN|ATB#";
        private const string Atv31Module = "MDL#Topology|CFG#System_Temp|CFG#DriveAtv31_Temp|ATB#DeviceModuleToLoad = DriveAtv31.v1";
        private const string CommunicationLost = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#DeviceConnexionId|PRM#CommunicationLost|ATB#value";
        private const string Running = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#UploadDownloadRunning|ATB#value";

        /// <summary>
        /// The first argument names the function and the rest are its inputs; the formatted result
        /// is returned as text.
        /// </summary>
        private static string Convert(TestHost host, params string[] arguments) { return TestHost.Format(host.Run("ParametersManagerServices", arguments)); }

        [Fact]
        public void DisplayedValuesGainTheUnitAndBenIsScaled()
        {
            // With the ATV31 module loaded, ACC 30 shows as "30 s", and BEN's DisplayedValue 235
            // shows as "23.5 Hz", gaining one decimal place.
            TestHost host = new TestHost(Atv31Module, Ben + "DisplayedValue = 235");
            Assert.Equal("{30 s}", Convert(host, "GetDisplayModeValueOfAttribute", Acc));
            Assert.Equal("{No}", Convert(host, "GetDisplayModeValueOfAttribute", Ben + "Value"));
            Assert.Equal("{23.5 Hz}", Convert(host, "GetDisplayModeValueOfAttribute", Ben + "DisplayedValue"));
            Assert.Equal("{45}", Convert(host, "GetRawValueFromDisplayModeValue", Acc, "45 s"));
            Assert.Equal("{45 s}", Convert(host, "GetDisplayModeValueFromRawValue", Acc, "45"));

            // Without the module, no unit is added.
            host = new TestHost();
            Assert.Equal("{30}", Convert(host, "GetDisplayModeValueOfAttribute", Acc));
        }

        [Fact]
        public void EditingKeepsTheValueInsideItsRange()
        {
            TestHost host = new TestHost(Atv31Module);
            // ACC steps by 1 inside its range. At 9999 and at 9999.5 the value comes back
            // unchanged, as do 0 when decremented and the BEN choice "No".
            Assert.Equal("{31}", Convert(host, "GetEditModeIncrementedValue", Acc, "30"));
            Assert.Equal("{9999}", Convert(host, "GetEditModeIncrementedValue", Acc, "9999"));
            Assert.Equal("{9999.5}", Convert(host, "GetEditModeIncrementedValue", Acc, "9999.5"));
            Assert.Equal("{0}", Convert(host, "GetEditModeDecrementedValue", Acc, "0"));
            Assert.Equal("{No}", Convert(host, "GetEditModeDecrementedValue", Ben + "Value", "No"));
            Assert.Equal("{True}", Convert(host, "IsValueInRangeOfAttribute", Acc, "50"));
            // Text that is not a number is out of range; writing it fails and leaves ACC at 30.
            Assert.Equal("{False}", Convert(host, "IsValueInRangeOfAttribute", Acc, "fast"));
            Assert.Equal("{False}", Convert(host, "WriteEditModeValueToAttribute", Acc, "fast"));
            Assert.Equal("30", host.Attribute(Acc));
            Assert.Equal("{True}", Convert(host, "WriteEditModeValueToAttribute", Acc, "45"));
            Assert.Equal("45", host.Attribute(Acc));

            // A MaxValue line of 99.9 leaves the increment result at 31.
            host = new TestHost(Atv31Module, "MDL#DeviceParameters|CFG#RAM|PRM#ACC|ATB#MaxValue = 99.9");
            Assert.Equal("{31}", Convert(host, "GetEditModeIncrementedValue", Acc, "30"));
        }

        [Theory]
        [InlineData("ParametersSynchro")]
        [InlineData("StatesSynchro")]
        public void SynchroLoopsDisconnectOnceWhenTheDriveStopsAnswering(string serviceId)
        {
            TestHost host = new TestHost();
            // A responding drive answers the service with True, False, and no life check is made.
            Assert.Equal("{True}", TestHost.Format(host.Run(serviceId)));
            Assert.Contains("drive: " + serviceId + " -> True, False", host.Output);
            Assert.DoesNotContain("LifeCommunication", host.Output);

            // When the drive stops answering, the life check runs, CommunicationLost becomes True
            // and exactly one Disconnect line is printed.
            host = new TestHost("drive.online = false");
            Assert.Equal("{True}", TestHost.Format(host.Run(serviceId)));
            Assert.Contains("drive: LifeCommunication -> True", host.Output);
            Assert.Equal("True", host.Attribute(CommunicationLost));
            Assert.Single(host.Output.Split('\n'), l => l.StartsWith("function Disconnect"));

            // With the loss already flagged no device is visited.
            host = new TestHost(CommunicationLost + " = true");
            Assert.Equal("{True}", TestHost.Format(host.Run(serviceId)));
            Assert.DoesNotContain("drive:", host.Output);
        }

        [Fact]
        public void UploadRunsTheDriveUploadUnderTheRunningFlag()
        {
            TestHost host = new TestHost();
            Assert.Equal("{True}", TestHost.Format(host.Run("UploadSystem")));
            // The running flag is expected as True in the output during the upload and as False
            // once UploadSystem returns.
            Assert.Contains(Running + " = True", host.Output);
            Assert.Contains("drive: UploadDevice -> True", host.Output);
            Assert.Equal("False", host.Attribute(Running));
            // SettingPanelStatus is expected to start with the current hour followed by a colon.
            Assert.Equal(DateTime.Now.Hour + ":", host.Attribute("MDL#Environment|CFG#Operate|PRM#SettingPanelStatus|ATB#value").Substring(0, DateTime.Now.Hour.ToString().Length + 1));

            host = new TestHost();
            // An upload that throws still leaves the flag False, and the exception reaches the
            // caller.
            host.DriveDevice.DeviceServices["UploadDevice"] = arguments => { throw new TimeoutException(); };
            Assert.Throws<TimeoutException>(() => host.Run("UploadSystem"));
            Assert.Equal("False", host.Attribute(Running));

            // With the flag already set, UploadSystem returns True without calling the device
            // upload.
            host = new TestHost(Running + " = true");
            Assert.Equal("{True}", TestHost.Format(host.Run("UploadSystem")));
            Assert.DoesNotContain("UploadDevice", host.Output);

            host = new TestHost("drive.online = false");
            Assert.Equal("{False}", TestHost.Format(host.Run("UploadSystem")));
        }

        [Fact]
        public void UploadIsRefusedOverCanOpenOrWithoutDrive()
        {
            // Over CANopen, an ATV31 is blocked with one error, and an ATV312 is refused only when
            // its ARE value is YES.
            TestHost host = new TestHost("drive.protocol = CANopen");
            Assert.Equal("{False}", TestHost.Format(host.Run("UploadSystem")));
            Assert.Equal(new[] { "Blocking: Upload over CANopen is not available for the ATV31." }, host.Kernel.ServicesManager.Errors);

            host = new TestHost("drive.protocol = CANopen", "host.device = DriveAtv312", "MDL#DeviceParameters|CFG#RAM|PRM#ARE|ATB#Value = YES");
            Assert.Equal("{False}", TestHost.Format(host.Run("UploadSystem")));
            host = new TestHost("drive.protocol = CANopen", "host.device = DriveAtv312");
            Assert.Equal("{True}", TestHost.Format(host.Run("UploadSystem")));

            // Without a drive device, the refusal is recorded as information rather than as an
            // error.
            host = new TestHost("host.device = none");
            Assert.Equal("{False}", TestHost.Format(host.Run("UploadSystem")));
            Assert.Equal(new[] { "Information: Connection to the drive failed." }, host.Kernel.ServicesManager.Errors);
        }

        [Fact]
        public void MultiLoaderOffersTheFirmwareOfTheDriveFamily()
        {
            TestHost host = new TestHost();
            string[] offered = null;
            // The callback receives the shown box. Picking V5.2IE55 and CANopen and then OK is
            // expected to return Ok with both choices.
            host.Functions.DialogBoxShown = box =>
            {
                ComboBox firmware = (ComboBox)box.Controls["comboBox1"];
                offered = firmware.Items.Cast<string>().ToArray();
                firmware.SelectedItem = "V5.2IE55";
                ((ComboBox)box.Controls["cmbBoxOpCard"]).SelectedItem = "CANopen";
                TestHost.Button(box, "btnOk").PerformClick();
            };
            // The argument "true" offers the four-entry list ending in V5.2IE55, and "false"
            // offers the six V5.1 entries.
            Assert.Equal("{{Ok, V5.2IE55, CANopen}}", TestHost.Format(host.Run("dialog", "SelectFirmWareForMultiLoader", "true")));
            Assert.Equal(new[] { "V5.1IE50", "V5.1IE52", "V5.1IE53", "V5.2IE55" }, offered);

            // The same host is reused with a new callback; Cancel returns only Cancel.
            host.Functions.DialogBoxShown = box =>
            {
                offered = ((ComboBox)box.Controls["comboBox1"]).Items.Cast<string>().ToArray();
                TestHost.Button(box, "btnCancel").PerformClick();
            };
            Assert.Equal("{{Cancel}}", TestHost.Format(host.Run("dialog", "SelectFirmWareForMultiLoader", "false")));
            Assert.Equal(new[] { "V5.1IE50", "V5.1IE52", "V5.1IE53", "V5.1IE54", "V5.1IE56", "V5.1IE57" }, offered);
        }
    }
}
