/*
 * Tests the ATV31-to-ATV312 device conversion services through TestHost. SetTopology shows a
 * conversion dialog and writes the chosen reference and firmware into the temporary ATV312
 * identification. SystemConvert carries saved parameter values and monitoring over to the live
 * model. Dialog tests call OnDialog before host.Run, so a timer is already polling when the dialog
 * opens and can read the offered lists and click a button. Each result is checked through the
 * formatted return value, attribute reads, the host's output text and the errors recorded by the
 * services manager.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CommonServices.DeviceConversion;
using Xunit;

namespace Tests
{
    /// <summary>Device conversion of a saved ATV31 project to the ATV312.</summary>
    public class ConversionTests
    {
        /// <summary>
        /// Key prefixes that are completed by appending an attribute name. Saved31 carries the
        /// "saved " prefix used for seed lines, while Temp312 is read back through host.Attribute
        /// to see what the conversion wrote.
        /// </summary>
        private const string Saved31 = "saved MDL#Topology|CFG#System_Current|CFG#DriveAtv31_Current|PRM#DriveAtv31_Identification|ATB#DriveAtv31_";
        private const string Temp312 = "MDL#Topology|CFG#System_Temp|CFG#DriveAtv312_Temp|PRM#DriveAtv312_Identification|ATB#DriveAtv312_";
        private const string SavedRam = "saved MDL#DeviceParameters|CFG#RAM|PRM#";

        /// <summary>Once the conversion dialog is shown: the offered lists, then the click.</summary>
        private static void OnDialog(Action<ComboBox, ComboBox, SetConversionDialog> act)
        {
            // A System.Windows.Forms.Timer ticks on this thread's message loop, so the poll runs
            // while the dialog is open; every 100 ms it looks for an open SetConversionDialog.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                SetConversionDialog dialog = Application.OpenForms.OfType<SetConversionDialog>().FirstOrDefault();
                // Until the dialog exists the tick does nothing and the timer keeps running.
                if (dialog == null) return;
                // The timer stops before act is called, so act runs once per OnDialog call even if
                // the dialog stays open across later ticks.
                timer.Stop();
                act((ComboBox)dialog.Controls["cmbReference"], (ComboBox)dialog.Controls["cmbFirmware"], dialog);
            };
            timer.Start();
        }

        /// <summary>
        /// Seeds a saved ATV31 project with the given reference and the firmware V1.7IEXX.
        /// </summary>
        private static TestHost Saved(string reference) { return new TestHost(Saved31 + "Reference = " + reference, Saved31 + "Version = V1.7IEXX"); }

        /// <summary>
        /// Cast&lt;string&gt; throws if an entry is not a string, so this also requires the combo
        /// boxes to hold plain strings.
        /// </summary>
        private static string[] Items(ComboBox comboBox) { return comboBox.Items.Cast<string>().ToArray(); }

        [Fact]
        public void SetTopologyWritesTheChosenReferenceAndFirmware()
        {
            // The trailing A is expected to be dropped: ATV31H018M2A is offered only as
            // ATV312H018M2, with six V5.1 firmware entries.
            TestHost host = Saved("ATV31H018M2A");
            string[] references = null, firmware = null;
            OnDialog((reference, version, dialog) =>
            {
                references = Items(reference);
                firmware = Items(version);
                // Choosing V5.1IE56 is expected to fill Reference, Version and also
                // Reference_51IE54, and to set IsStandardMode to NO in both the ATV312 and ATV31
                // temp branches.
                version.SelectedItem = "V5.1IE56";
                TestHost.Button(dialog, "btnOk").PerformClick();
            });
            Assert.Equal("{True}", TestHost.Format(host.Run("DeviceConversion.SetTopology")));
            Assert.Equal(new[] { "ATV312H018M2" }, references);
            Assert.Equal(new[] { "V5.1IE50", "V5.1IE52", "V5.1IE53", "V5.1IE54", "V5.1IE56", "V5.1IE57" }, firmware);
            Assert.Equal("ATV312H018M2", host.Attribute(Temp312 + "Reference"));
            Assert.Equal("ATV312H018M2", host.Attribute(Temp312 + "Reference_51IE54"));
            Assert.Equal("V5.1IE56", host.Attribute(Temp312 + "Version"));
            Assert.Equal("NO", host.Attribute(Temp312 + "IsStandardMode"));
            Assert.Equal("NO", host.Attribute("MDL#Topology|CFG#System_Temp|CFG#DriveAtv31_Temp|PRM#DriveAtv31_Identification|ATB#DriveAtv31_IsStandardMode"));

            // An S6X reference maps to ATV312HU15S6 and gets a shorter list ending in V5.2IE55.
            // Picking that entry fills Reference_52IE55 and leaves Reference_51IE54 empty.
            host = Saved("ATV31HU15S6X");
            OnDialog((reference, version, dialog) =>
            {
                firmware = Items(version);
                version.SelectedItem = "V5.2IE55";
                TestHost.Button(dialog, "btnOk").PerformClick();
            });
            Assert.Equal("{True}", TestHost.Format(host.Run("DeviceConversion.SetTopology")));
            Assert.Equal(new[] { "V5.1IE50", "V5.1IE52", "V5.1IE53", "V5.2IE55" }, firmware);
            Assert.Equal("ATV312HU15S6", host.Attribute(Temp312 + "Reference_52IE55"));
            Assert.Equal("", host.Attribute(Temp312 + "Reference_51IE54"));

            // With no firmware to offer, OK writes nothing.
            host = new TestHost(Saved31 + "Reference = ATV31H018M2", Saved31 + "Version = V1.7IEXX",
                "MDL#Topology|CFG#System_Current|CFG#DriveAtv312_Current|PRM#DriveAtv312_Identification|ATB#DriveAtv312_Version|PPT#SupportedValues = empty");
            // SetTopology still returns True here; only the write is skipped.
            OnDialog((reference, version, dialog) => TestHost.Button(dialog, "btnOk").PerformClick());
            Assert.Equal("{True}", TestHost.Format(host.Run("DeviceConversion.SetTopology")));
            Assert.Equal("", host.Attribute(Temp312 + "Reference"));
        }

        [Fact]
        public void SetTopologyIsRefusedOnCancelOrAnUnsupportedReference()
        {
            TestHost host = Saved("ATV31H018M2");
            // Cancel makes SetTopology return False, and nothing is written.
            OnDialog((reference, version, dialog) => TestHost.Button(dialog, "btnCancel").PerformClick());
            Assert.Equal("{False}", TestHost.Format(host.Run("DeviceConversion.SetTopology")));
            Assert.Equal("", host.Attribute(Temp312 + "Reference"));

            // No OnDialog is set up here. For the Q9 reference the service is expected to refuse
            // before any dialog, logging the output message and exactly one error that names the
            // converted reference ATV312H018Q9.
            host = Saved("ATV31H018Q9");
            Assert.Equal("{False}", TestHost.Format(host.Run("DeviceConversion.SetTopology")));
            Assert.Contains("[Device Conversion] Reference not supported for Device Conversion", host.Output);
            Assert.Equal(new[] { "Error: ATV312H018Q9 is not supported for Device Conversion" }, host.Kernel.ServicesManager.Errors);

            // A source other than ATV31 only logs a message; the service still returns True.
            host = new TestHost("saved.source = ATV61");
            Assert.Equal("{True}", TestHost.Format(host.Run("DeviceConversion.SetTopology")));
            Assert.Contains("[Device Conversion] Source DTM should be ATV31", host.Output);
        }

        [Fact]
        public void SystemConvertCopiesTheSavedValuesAndMonitoring()
        {
            // Saved RAM values plus a monitoring group that names RFR and LCR; nothing is asserted
            // for XYZ.
            string[] saved = { SavedRam + "ACC|ATB#Value = 50", SavedRam + "ACC|ATB#OperateVisible = true", SavedRam + "TSP|ATB#Value = 9",
                SavedRam + "XYZ|ATB#Value = 1", SavedRam + "RFR|ATB#Value = 12", SavedRam + "LCR|ATB#Value = 7",
                "saved MDL#DeviceParameters|GRP#OperateMonitoringParameters = RFR, LCR" };
            // Adding the saved OperateVisited flag is expected to keep both monitoring parameters
            // and to copy the flag as True.
            TestHost host = new TestHost(saved.Concat(new[] { "saved MDL#Environment|CFG#Operate|PRM#OperateVisited|ATB#value = true" }).ToArray());
            Assert.Equal("{True}", TestHost.Format(host.Run("DeviceConversion.SystemConvert")));
            // ACC and its OperateVisible flag are copied unchanged, with the text "true" reading
            // back as "True". The saved TSP value 9 is expected to arrive as 3.
            Assert.Equal("50", host.Attribute("MDL#DeviceParameters|CFG#RAM|PRM#ACC|ATB#Value"));
            Assert.Equal("True", host.Attribute("MDL#DeviceParameters|CFG#RAM|PRM#ACC|ATB#OperateVisible"));
            Assert.Equal("3", host.Attribute("MDL#DeviceParameters|CFG#RAM|PRM#TSP|ATB#Value"));
            Assert.Equal("True", host.Attribute("MDL#Environment|CFG#Operate|PRM#OperateVisited|ATB#value"));
            Assert.Equal(new[] { "RFR", "LCR" }, host.DriveParameters.GetModel("DeviceParameters").GetGroup("OperateMonitoringParameters").GetParameters().Select(p => p.Id));

            // Without the saved OperateVisited line the flag reads False, and only RFR remains in
            // the monitoring group.
            host = new TestHost(saved);
            Assert.Equal("{True}", TestHost.Format(host.Run("DeviceConversion.SystemConvert")));
            Assert.Equal("False", host.Attribute("MDL#Environment|CFG#Operate|PRM#OperateVisited|ATB#value"));
            Assert.Equal(new[] { "RFR" }, host.DriveParameters.GetModel("DeviceParameters").GetGroup("OperateMonitoringParameters").GetParameters().Select(p => p.Id));
        }
    }
}
