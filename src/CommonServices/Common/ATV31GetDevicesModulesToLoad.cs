/*
 * Registers the candidate device modules for the DriveAtv31 and DriveAtv312 drives and for the
 * Atv312OB option block, and sets default standard-mode flags before the base class runs.
 * RegisterTopologyData adds TopologyModule entries to the inherited topologyModulesList in a fixed
 * order. Each entry pairs a module name and the DeviceModuleToLoad attribute path with a
 * TopologyConfiguration, built by one of the private methods below from TopologyParameter objects.
 * Each parameter pairs a formatted attribute path with the values that entry lists: drive
 * reference, firmware version and IsStandardMode flag for drives, or the block name for the option
 * block. BeforeExecute reads the inherited systemDevice, fills an empty IsStandardMode attribute
 * from the application's SwitchMode state, and then returns the base result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DD.SysDev.Architecture;
using DD.SysDev.System;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;


namespace CommonServices.Common
{
	/// <summary>
	/// Gets the devices modules to load.
	/// </summary>
	class ATV31GetDevicesModulesToLoad : GetDevicesModulesToLoad
	{
		#region Constants

		/// <summary>
		/// Path template with {0} in two places, the device name. String.Format with DRIVE_ATV31
		/// gives "...|CFG#DriveAtv31_Temp|PRM#DriveAtv31_Identification|".
		/// </summary>
		private const string PATH_TMP_IDENTIFICATION = "MDL#Topology|CFG#System_Temp|CFG#{0}_Temp|PRM#{0}_Identification|";

		/// <summary>
		/// Same form as PATH_TMP_IDENTIFICATION, but {0} is nested one level deeper, under the
		/// DriveAtv312_Temp configuration.
		/// </summary>
		private const string PATH_TMP_OB_IDENTIFICATION = "MDL#Topology|CFG#System_Temp|CFG#DriveAtv312_Temp|CFG#{0}_Temp|PRM#{0}_Identification|";

		/// <summary>
		/// Reference attribute template used by every drive configuration except DriveAtv312_v54
		/// and DriveAtv312_v2. With DRIVE_ATV312 it gives
		/// "...|PRM#DriveAtv312_Identification|ATB#DriveAtv312_Reference".
		/// </summary>
		private const string REFERENCE_SELECTED_ITEM_PATH = "MDL#Topology|CFG#System_Temp|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_Reference";
		
		/// <summary>
		/// Used only by DriveAtv312_v2. With DRIVE_ATV312 it resolves to the attribute
		/// "ATB#DriveAtv312_Reference_52IE55" instead of the plain reference attribute.
		/// </summary>
		private const string REFERENCE_SELECTED_ITEM_PATH_52IE55 = "MDL#Topology|CFG#System_Temp|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_Reference_52IE55";
		
		/// <summary>
		/// With DRIVE_ATV312 it gives "...ATB#DriveAtv312_Reference_51IE54". It is used only by
		/// DriveAtv312_v54.
		/// </summary>
		private const string REFERENCE_SELECTED_ITEM_PATH_51IE54 = "MDL#Topology|CFG#System_Temp|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_Reference_51IE54";

		/// <summary>
		/// Firmware version attribute template, shared by all drive configurations. With
		/// DRIVE_ATV31 it ends in "ATB#DriveAtv31_Version".
		/// </summary>
		private const string FIRMWARE_VERSION_SELECTED_ITEM_PATH = "MDL#Topology|CFG#System_Temp|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_Version";

		/// <summary>
		/// Standard-mode flag attribute template. With DRIVE_ATV31 or DRIVE_ATV312 it resolves to
		/// the same paths that BeforeExecute reads in full, so the values written there are the
		/// ones the configurations list.
		/// </summary>
		private const string STANDARD_SELECTED_ITEM_PATH = "MDL#Topology|CFG#System_Temp|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_IsStandardMode";

		/// <summary>
		/// Name attribute template for the option block, nested under DriveAtv312_Temp. With
		/// DRIVE_ATV312OB it gives
		/// "...|CFG#Atv312OB_Temp|PRM#Atv312OB_Identification|ATB#Atv312OB_Name".
		/// </summary>
		private const string NAME_SELECTED_ITEM_PATH = "MDL#Topology|CFG#System_Temp|CFG#DriveAtv312_Temp|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_Name";

		/// <summary>
		/// Device name substituted for {0} in the ATV312 drive configurations.
		/// </summary>
		private const string DRIVE_ATV312 = "DriveAtv312";

		/// <summary>
		/// Device name substituted for {0} in the ATV31 drive configurations.
		/// </summary>
		private const string DRIVE_ATV31 = "DriveAtv31";
		
		/// <summary>
		/// Option block name, substituted only into NAME_SELECTED_ITEM_PATH.
		/// </summary>
		private const string DRIVE_ATV312OB = "Atv312OB";
		
		/// <summary>
		/// DeviceModuleToLoad attribute shared by all six DriveAtv312 entries. This is also why
		/// those entries can only be told apart by their configurations.
		/// </summary>
		private const string DriveAtv312_Path = "MDL#Topology|CFG#System_Temp|CFG#DriveAtv312_Temp|ATB#DeviceModuleToLoad";
		
		/// <summary>
		/// DeviceModuleToLoad attribute shared by all four DriveAtv31 entries.
		/// </summary>
		private const string DriveAtv31_Path = "MDL#Topology|CFG#System_Temp|CFG#DriveAtv31_Temp|ATB#DeviceModuleToLoad";
		
		/// <summary>
		/// DeviceModuleToLoad attribute for the four option-block entries. It sits under
		/// DriveAtv312_Temp|Atv312OB_Temp.
		/// </summary>
		private const string DriveAtv312OB_Path = "MDL#Topology|CFG#System_Temp|CFG#DriveAtv312_Temp|CFG#Atv312OB_Temp|ATB#DeviceModuleToLoad";
		
		/// <summary>
		/// Value of an IsStandardMode attribute in standard mode. BeforeExecute writes it, and the
		/// *_Standard configurations list it.
		/// </summary>
		private const string STANDARD_MODE = "YES";

		/// <summary>
		/// Value of an IsStandardMode attribute in expert mode. BeforeExecute writes it when
		/// SwitchMode is "EXPERT_ONLY", and the non-standard configurations list it.
		/// </summary>
		private const string EXPERT_MODE = "NO";

		#endregion
		
		#region Constructor
		
		/// <summary>
		/// Initializes a new instance of the CommonServices.Common.ATV31GetDevicesModulesToLoad class.
		/// </summary>
		/// <param name="serviceOwner">Brick owner.</param>
		// Constructeur de la classe ATV31GetDevicesModulesToLoad.
		public	ATV31GetDevicesModulesToLoad(IDeviceBrick serviceOwner)
			:
		base(serviceOwner)
		{
		}
		#endregion
		
		#region Private methods
		/// <summary>
		/// Registers the topology data.
		/// </summary>
		// Enregistrement des topologies.
		protected override void RegisterTopologyData()
		{
			// Attention, la topologie la plus spécifique doit être en tête de liste pour être prioritaire.
			
			//ATV31
			this.topologyModulesList.Add(
                new TopologyModule(
					"DriveAtv31.v1",
					DriveAtv31_Path,
					new TopologyConfiguration( DriveAtv31_v1())));
			// DriveAtv31.v1 was added just above, before this v0 entry. Following the priority
			// comment, any new DriveAtv31 entry must be inserted by its specificity and not simply
			// appended.
			this.topologyModulesList.Add(
                new TopologyModule(
					"DriveAtv31.v0",
					DriveAtv31_Path,
					new TopologyConfiguration( DriveAtv31_v0())));
			// Lists the same references and firmwares as DriveAtv31.v0 and differs only in the
			// standard flag "YES".
			this.topologyModulesList.Add(
                new TopologyModule(
					"DriveAtv31.Standard",
					DriveAtv31_Path,
					new TopologyConfiguration( DriveAtv31_Standard())));
			// Lists the same firmwares as DriveAtv31.v1 with the flag "YES". The four ATV31
			// entries cover two firmware groups crossed with two modes.
			this.topologyModulesList.Add(
                new TopologyModule(
					"DriveAtv31.V1.Standard",
					DriveAtv31_Path,
					new TopologyConfiguration( DriveAtv31_V1_Standard())));

			//ATV312
			this.topologyModulesList.Add(
                new TopologyModule(
					"DriveAtv312.v1",
					DriveAtv312_Path,
					new TopologyConfiguration( DriveAtv312_v1())));
			// Lists the 51IE54 reference attribute and the V5.1IE54/56/57 firmwares in expert
			// mode.
			this.topologyModulesList.Add(
                new TopologyModule(
					"DriveAtv312.v54",
					DriveAtv312_Path,
					new TopologyConfiguration( DriveAtv312_v54())));
			// Standard-mode counterpart of DriveAtv312.v1, with the same references and firmwares.
			this.topologyModulesList.Add(
                new TopologyModule(
					"DriveAtv312.Standard",
					DriveAtv312_Path,
					new TopologyConfiguration( DriveAtv312_Standard())));
			// Standard-mode counterpart of the v54 firmware group. Unlike DriveAtv312.v54, it
			// reads the plain reference attribute.
			this.topologyModulesList.Add(
                new TopologyModule(
					"DriveAtv312.V54.Standard",
					DriveAtv312_Path,
					new TopologyConfiguration( DriveAtv312_V54_Standard())));
			// Standard-mode entry for the V5.2IE55 firmware, limited to the S6 references.
			this.topologyModulesList.Add(
                new TopologyModule(
					"DriveAtv312.V2.Standard",
					DriveAtv312_Path,
					new TopologyConfiguration( DriveAtv312_V2_Standard())));							
			// Expert-mode entry for V5.2IE55. It reads the 52IE55 reference attribute, not the
			// plain one.
			this.topologyModulesList.Add(
                new TopologyModule(
					"DriveAtv312.v2",
					DriveAtv312_Path,
					new TopologyConfiguration( DriveAtv312_v2())));
			
			//OB
			this.topologyModulesList.Add(
                new TopologyModule(
					"CAN.v1",
					DriveAtv312OB_Path,
					new TopologyConfiguration( DriveCAN_v1())));	
			// Option-block entries share DriveAtv312OB_Path and differ only in the single name
			// value their configuration lists.
			this.topologyModulesList.Add(
                new TopologyModule(
					"DeviceNet.v1",
					DriveAtv312OB_Path,
					new TopologyConfiguration( DriveDNet_v1())));
			// Entry whose configuration lists "None" as the option block name.
			this.topologyModulesList.Add(
                new TopologyModule(
					"None.v1",
					DriveAtv312OB_Path,
					new TopologyConfiguration( DriveNone_v1())));	
			// Last entry registered. Its configuration lists "PROFIBUS_DP".
			this.topologyModulesList.Add(
                new TopologyModule(
					"PROFIBUS_DP.v1",
					DriveAtv312OB_Path,
					new TopologyConfiguration( DriveProfibus_v1())));	
			// Runs the default-filling of the IsStandardMode attributes as soon as the list is
			// built, and ignores the returned bool. The entries above are already in place at this
			// point.
			BeforeExecute();
		}

		/// <summary>
		/// Gets called just before beeing executed.
		/// </summary>
		/// <returns>
		/// <c>true</c> if validated, <c>false</c> otherwise.
		/// </returns>
		public override bool BeforeExecute()
		{
			// Valorisation de la topo
			// level grid
			if (this.systemDevice != null)
			{
				// Is level ATV312 or ATV31 in expert
				// Recuperation sur l'appli du level
				IAttribute aStatesAttribute = this.systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#SwitchMode");
				// Absolute path to the ATV31 flag; it is the same path STANDARD_SELECTED_ITEM_PATH
				// gives with DRIVE_ATV31. If this attribute is null, the ATV31 block below is
				// skipped.
				IAttribute driveATV31StandardParameter = this.systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#DriveAtv31_Temp|PRM#DriveAtv31_Identification|ATB#DriveAtv31_IsStandardMode");
                // Absolute path to the ATV312 flag, matching STANDARD_SELECTED_ITEM_PATH with
                // DRIVE_ATV312. It is handled independently of the ATV31 flag.
                IAttribute driveATV312StandardParameter = this.systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#DriveAtv312_Temp|PRM#DriveAtv312_Identification|ATB#DriveAtv312_IsStandardMode");
				// Both the SwitchMode attribute and the flag attribute must exist. Otherwise the
				// flag is left untouched and execution still reaches the base call.
				if(aStatesAttribute != null && driveATV31StandardParameter != null)
				{
					// Only an empty value is filled, so a flag already set to "YES" or "NO" is
					// never overwritten by the application state.
					if(driveATV31StandardParameter.AsString()==string.Empty)
					{
						// Read inside the branch, so SwitchMode is only consulted when a default
						// is actually needed.
						string	strres = aStatesAttribute.AsString();
						// Exact, case-sensitive comparison. "EXPERT_ONLY" selects expert mode, and
						// any other value, including an empty one, falls to the standard branch.
						if (strres == "EXPERT_ONLY")
                        {
							// Writes "NO", which the DriveAtv31.v0 and DriveAtv31.v1
							// configurations list for this attribute.
							driveATV31StandardParameter.ChangeFrom(this, EXPERT_MODE);
                        }
						else
						{
							// Writes "YES", the value listed by the DriveAtv31 Standard
							// configurations. For example, SwitchMode "BOTH" would set "YES".
							driveATV31StandardParameter.ChangeFrom(this, STANDARD_MODE);
						}
					}
				}
				// Same defaulting as the ATV31 block, applied to the ATV312 flag from the same
				// SwitchMode value.
				if(aStatesAttribute != null && driveATV312StandardParameter != null)
				{
					// An already set ATV312 flag is kept as is.
					if(driveATV312StandardParameter.AsString()==string.Empty)
					{
						string	strres = aStatesAttribute.AsString();
						// Same rule as for ATV31: only the exact string "EXPERT_ONLY" gives expert
						// mode.
						if (strres == "EXPERT_ONLY")
                        {
							driveATV312StandardParameter.ChangeFrom(this, EXPERT_MODE);
                        }
						else
						{
							driveATV312StandardParameter.ChangeFrom(this, STANDARD_MODE);
						}
					}
				}
			}

			// The base validation runs whether or not systemDevice was null, and its result
			// becomes this method's result.
			return base.BeforeExecute();
		}
		#region Configurations
        /// <summary>
        /// Configuration of the DriveAtv31.v0 entry: ATV31 references, firmwares V1.1IEXX and
        /// V1.2IEXX, and the flag "NO".
        /// </summary>
        private IEnumerable DriveAtv31_v0()
        {
            // Reference list repeated unchanged in the three other ATV31 configurations. A new
            // reference has to be added to all four to be accepted in every firmware and mode
            // combination.
            List<string> references = new List<string>
            {
				"ATV31H018M2",
                "ATV31H037M2",
                "ATV31H055M2",
                "ATV31H075M2",
                "ATV31HU11M2",
                "ATV31HU15M2",
                "ATV31HU22M2",
				"ATV31H018M3X",
                "ATV31H037M3X",
                "ATV31H055M3X",
                "ATV31H075M3X",
                "ATV31HU11M3X",
                "ATV31HU15M3X",
                "ATV31HU22M3X",
				"ATV31HU30M3X",
				"ATV31HU40M3X",
				"ATV31HU55M3X",
				"ATV31HU75M3X",
				"ATV31HD11M3X",
				"ATV31HD15M3X",
				"ATV31H037N4",
				"ATV31H055N4",
				"ATV31H075N4",
				"ATV31HU11N4",
				"ATV31HU15N4",
				"ATV31HU22N4",
				"ATV31HU30N4",
				"ATV31HU40N4",
				"ATV31HU55N4",
				"ATV31HU75N4",
				"ATV31HD11N4",
				"ATV31HD15N4",
                "ATV31H075S6X",
                "ATV31HU15S6X",
                "ATV31HU22S6X",
                "ATV31HU40S6X",
                "ATV31HU55S6X",
                "ATV31HU75S6X",
                "ATV31HD11S6X",
                "ATV31HD15S6X",
				"ATV31C018M2",
				"ATV31C037M2",
				"ATV31C055M2",
				"ATV31C075M2",
				"ATV31CU11M2",
				"ATV31CU15M2",
				"ATV31CU22M2",
				"ATV31C037N4",
				"ATV31C055N4",
				"ATV31C075N4",
				"ATV31CU11N4",
				"ATV31CU15N4",
				"ATV31CU22N4",
				"ATV31CU30N4",
				"ATV31CU40N4",
				"ATV31CU55N4",
				"ATV31CU75N4",
				"ATV31CD11N4",
				"ATV31CD15N4",
				"ATV31K018M2",
				"ATV31K037M2",
				"ATV31K055M2",
				"ATV31K075M2",
				"ATV31KU11M2",
				"ATV31KU15M2",
				"ATV31KU22M2",
				"ATV31K037N4",
				"ATV31K055N4",
				"ATV31K075N4",
				"ATV31KU11N4",
				"ATV31KU15N4",
				"ATV31KU22N4",
				"ATV31KU30N4",
				"ATV31KU40N4",
				"ATV31KU55N4",
				"ATV31KU75N4",
				"ATV31KD11N4",
				"ATV31KD15N4",
				"ATV31H018M2A",
				"ATV31H037M2A",
				"ATV31H055M2A",
				"ATV31H075M2A",
				"ATV31HU11M2A",
				"ATV31HU15M2A",
				"ATV31HU22M2A",
				"ATV31H018M3XA",
				"ATV31H037M3XA",
				"ATV31H055M3XA",
				"ATV31H075M3XA",
				"ATV31HU11M3XA",
				"ATV31HU15M3XA",
				"ATV31HU22M3XA",
				"ATV31HU30M3XA",
				"ATV31HU40M3XA",
				"ATV31HU55M3XA",
				"ATV31HU75M3XA",
				"ATV31HD11M3XA",
				"ATV31HD15M3XA",
				"ATV31H037N4A",
				"ATV31H055N4A",
				"ATV31H075N4A",
				"ATV31HU11N4A",
				"ATV31HU15N4A",
				"ATV31HU22N4A",
				"ATV31HU30N4A",
				"ATV31HU40N4A",
				"ATV31HU55N4A",
				"ATV31HU75N4A",
				"ATV31HD11N4A",
				"ATV31HD15N4A"
			};
			// Firmware values listed for this entry. DriveAtv31_Standard lists the same two.
			List<string> firmwares = new List<string>
            {
                "V1.1IEXX",
                "V1.2IEXX"
            };

            // A single expert-mode value, so this entry pairs with an IsStandardMode of "NO".
            List<string> standard = new List<string>
            {
                EXPERT_MODE
            };

            // Parameters are added in the same order in every drive configuration: reference,
            // firmware, standard mode.
            List<TopologyParameter> list = new List<TopologyParameter>();
			// Resolves to the plain "ATB#DriveAtv31_Reference" attribute under
			// DriveAtv31_Identification.
			string referenceItemPath = String.Format(REFERENCE_SELECTED_ITEM_PATH, DRIVE_ATV31);
			string firmwareVersionItemPath = String.Format(FIRMWARE_VERSION_SELECTED_ITEM_PATH, DRIVE_ATV31);
			string standardModeItemPath = String.Format(STANDARD_SELECTED_ITEM_PATH, DRIVE_ATV31);
			// Each TopologyParameter pairs one resolved attribute path with the values this entry
			// lists for it.
			list.Add(new TopologyParameter(referenceItemPath, references));
            list.Add(new TopologyParameter(firmwareVersionItemPath, firmwares));
            list.Add(new TopologyParameter(standardModeItemPath, standard));
            // Returned as a non-generic IEnumerable, which is the type passed to
            // TopologyConfiguration in RegisterTopologyData.
            return list;
        }
        /// <summary>
        /// Configuration of DriveAtv31.V1.Standard: the same ATV31 references, firmwares V1.7IEXX
        /// and V3.7IEXX, and the flag "YES".
        /// </summary>
        private IEnumerable DriveAtv31_V1_Standard()
        {
            List<string> references = new List<string>
            {
				"ATV31H018M2",
                "ATV31H037M2",
                "ATV31H055M2",
                "ATV31H075M2",
                "ATV31HU11M2",
                "ATV31HU15M2",
                "ATV31HU22M2",
				"ATV31H018M3X",
                "ATV31H037M3X",
                "ATV31H055M3X",
                "ATV31H075M3X",
                "ATV31HU11M3X",
                "ATV31HU15M3X",
                "ATV31HU22M3X",
				"ATV31HU30M3X",
				"ATV31HU40M3X",
				"ATV31HU55M3X",
				"ATV31HU75M3X",
				"ATV31HD11M3X",
				"ATV31HD15M3X",
				"ATV31H037N4",
				"ATV31H055N4",
				"ATV31H075N4",
				"ATV31HU11N4",
				"ATV31HU15N4",
				"ATV31HU22N4",
				"ATV31HU30N4",
				"ATV31HU40N4",
				"ATV31HU55N4",
				"ATV31HU75N4",
				"ATV31HD11N4",
				"ATV31HD15N4",
                "ATV31H075S6X",
                "ATV31HU15S6X",
                "ATV31HU22S6X",
                "ATV31HU40S6X",
                "ATV31HU55S6X",
                "ATV31HU75S6X",
                "ATV31HD11S6X",
                "ATV31HD15S6X",
				"ATV31C018M2",
				"ATV31C037M2",
				"ATV31C055M2",
				"ATV31C075M2",
				"ATV31CU11M2",
				"ATV31CU15M2",
				"ATV31CU22M2",
				"ATV31C037N4",
				"ATV31C055N4",
				"ATV31C075N4",
				"ATV31CU11N4",
				"ATV31CU15N4",
				"ATV31CU22N4",
				"ATV31CU30N4",
				"ATV31CU40N4",
				"ATV31CU55N4",
				"ATV31CU75N4",
				"ATV31CD11N4",
				"ATV31CD15N4",
				"ATV31K018M2",
				"ATV31K037M2",
				"ATV31K055M2",
				"ATV31K075M2",
				"ATV31KU11M2",
				"ATV31KU15M2",
				"ATV31KU22M2",
				"ATV31K037N4",
				"ATV31K055N4",
				"ATV31K075N4",
				"ATV31KU11N4",
				"ATV31KU15N4",
				"ATV31KU22N4",
				"ATV31KU30N4",
				"ATV31KU40N4",
				"ATV31KU55N4",
				"ATV31KU75N4",
				"ATV31KD11N4",
				"ATV31KD15N4",
				"ATV31H018M2A",
				"ATV31H037M2A",
				"ATV31H055M2A",
				"ATV31H075M2A",
				"ATV31HU11M2A",
				"ATV31HU15M2A",
				"ATV31HU22M2A",
				"ATV31H018M3XA",
				"ATV31H037M3XA",
				"ATV31H055M3XA",
				"ATV31H075M3XA",
				"ATV31HU11M3XA",
				"ATV31HU15M3XA",
				"ATV31HU22M3XA",
				"ATV31HU30M3XA",
				"ATV31HU40M3XA",
				"ATV31HU55M3XA",
				"ATV31HU75M3XA",
				"ATV31HD11M3XA",
				"ATV31HD15M3XA",
				"ATV31H037N4A",
				"ATV31H055N4A",
				"ATV31H075N4A",
				"ATV31HU11N4A",
				"ATV31HU15N4A",
				"ATV31HU22N4A",
				"ATV31HU30N4A",
				"ATV31HU40N4A",
				"ATV31HU55N4A",
				"ATV31HU75N4A",
				"ATV31HD11N4A",
				"ATV31HD15N4A"
			};
			// Same firmware group as DriveAtv31_v1. The two configurations differ only in the
			// standard list.
			List<string> firmwares = new List<string>
            {
                "V1.7IEXX",
                "V3.7IEXX"
            };

            // Standard-mode value, matching what BeforeExecute writes when SwitchMode is not
            // "EXPERT_ONLY".
            List<string> standard = new List<string>
            {
                STANDARD_MODE
            };

            // Built like DriveAtv31_v0, with the same three attribute paths for DRIVE_ATV31.
            List<TopologyParameter> list = new List<TopologyParameter>();
			string referenceItemPath = String.Format(REFERENCE_SELECTED_ITEM_PATH, DRIVE_ATV31);
			string firmwareVersionItemPath = String.Format(FIRMWARE_VERSION_SELECTED_ITEM_PATH, DRIVE_ATV31);
			string standardModeItemPath = String.Format(STANDARD_SELECTED_ITEM_PATH, DRIVE_ATV31);
			list.Add(new TopologyParameter(referenceItemPath, references));
            list.Add(new TopologyParameter(firmwareVersionItemPath, firmwares));
            list.Add(new TopologyParameter(standardModeItemPath, standard));
            return list;
        }
        /// <summary>
        /// Configuration of DriveAtv31.Standard: the same ATV31 references, firmwares V1.1IEXX and
        /// V1.2IEXX, and the flag "YES".
        /// </summary>
        private IEnumerable DriveAtv31_Standard()
        {
            List<string> references = new List<string>
            {
				"ATV31H018M2",
                "ATV31H037M2",
                "ATV31H055M2",
                "ATV31H075M2",
                "ATV31HU11M2",
                "ATV31HU15M2",
                "ATV31HU22M2",
				"ATV31H018M3X",
                "ATV31H037M3X",
                "ATV31H055M3X",
                "ATV31H075M3X",
                "ATV31HU11M3X",
                "ATV31HU15M3X",
                "ATV31HU22M3X",
				"ATV31HU30M3X",
				"ATV31HU40M3X",
				"ATV31HU55M3X",
				"ATV31HU75M3X",
				"ATV31HD11M3X",
				"ATV31HD15M3X",
				"ATV31H037N4",
				"ATV31H055N4",
				"ATV31H075N4",
				"ATV31HU11N4",
				"ATV31HU15N4",
				"ATV31HU22N4",
				"ATV31HU30N4",
				"ATV31HU40N4",
				"ATV31HU55N4",
				"ATV31HU75N4",
				"ATV31HD11N4",
				"ATV31HD15N4",
                "ATV31H075S6X",
                "ATV31HU15S6X",
                "ATV31HU22S6X",
                "ATV31HU40S6X",
                "ATV31HU55S6X",
                "ATV31HU75S6X",
                "ATV31HD11S6X",
                "ATV31HD15S6X",
				"ATV31C018M2",
				"ATV31C037M2",
				"ATV31C055M2",
				"ATV31C075M2",
				"ATV31CU11M2",
				"ATV31CU15M2",
				"ATV31CU22M2",
				"ATV31C037N4",
				"ATV31C055N4",
				"ATV31C075N4",
				"ATV31CU11N4",
				"ATV31CU15N4",
				"ATV31CU22N4",
				"ATV31CU30N4",
				"ATV31CU40N4",
				"ATV31CU55N4",
				"ATV31CU75N4",
				"ATV31CD11N4",
				"ATV31CD15N4",
				"ATV31K018M2",
				"ATV31K037M2",
				"ATV31K055M2",
				"ATV31K075M2",
				"ATV31KU11M2",
				"ATV31KU15M2",
				"ATV31KU22M2",
				"ATV31K037N4",
				"ATV31K055N4",
				"ATV31K075N4",
				"ATV31KU11N4",
				"ATV31KU15N4",
				"ATV31KU22N4",
				"ATV31KU30N4",
				"ATV31KU40N4",
				"ATV31KU55N4",
				"ATV31KU75N4",
				"ATV31KD11N4",
				"ATV31KD15N4",
				"ATV31H018M2A",
				"ATV31H037M2A",
				"ATV31H055M2A",
				"ATV31H075M2A",
				"ATV31HU11M2A",
				"ATV31HU15M2A",
				"ATV31HU22M2A",
				"ATV31H018M3XA",
				"ATV31H037M3XA",
				"ATV31H055M3XA",
				"ATV31H075M3XA",
				"ATV31HU11M3XA",
				"ATV31HU15M3XA",
				"ATV31HU22M3XA",
				"ATV31HU30M3XA",
				"ATV31HU40M3XA",
				"ATV31HU55M3XA",
				"ATV31HU75M3XA",
				"ATV31HD11M3XA",
				"ATV31HD15M3XA",
				"ATV31H037N4A",
				"ATV31H055N4A",
				"ATV31H075N4A",
				"ATV31HU11N4A",
				"ATV31HU15N4A",
				"ATV31HU22N4A",
				"ATV31HU30N4A",
				"ATV31HU40N4A",
				"ATV31HU55N4A",
				"ATV31HU75N4A",
				"ATV31HD11N4A",
				"ATV31HD15N4A"
			};
			// Same firmware pair as DriveAtv31_v0.
			List<string> firmwares = new List<string>
            {
                "V1.1IEXX",
                "V1.2IEXX"
            };

            // This single value is what separates this entry from DriveAtv31.v0.
            List<string> standard = new List<string>
            {
                STANDARD_MODE
            };

            List<TopologyParameter> list = new List<TopologyParameter>();
			string referenceItemPath = String.Format(REFERENCE_SELECTED_ITEM_PATH, DRIVE_ATV31);
			string firmwareVersionItemPath = String.Format(FIRMWARE_VERSION_SELECTED_ITEM_PATH, DRIVE_ATV31);
			string standardModeItemPath = String.Format(STANDARD_SELECTED_ITEM_PATH, DRIVE_ATV31);
			list.Add(new TopologyParameter(referenceItemPath, references));
            list.Add(new TopologyParameter(firmwareVersionItemPath, firmwares));
            list.Add(new TopologyParameter(standardModeItemPath, standard));
            return list;
        }
        /// <summary>
        /// Configuration of DriveAtv31.v1, registered first in the list: the same ATV31 references,
        /// firmwares V1.7IEXX and V3.7IEXX, and the flag "NO".
        /// </summary>
        private IEnumerable DriveAtv31_v1()
        {
            List<string> references = new List<string>
            {
				"ATV31H018M2",
                "ATV31H037M2",
                "ATV31H055M2",
                "ATV31H075M2",
                "ATV31HU11M2",
                "ATV31HU15M2",
                "ATV31HU22M2",
				"ATV31H018M3X",
                "ATV31H037M3X",
                "ATV31H055M3X",
                "ATV31H075M3X",
                "ATV31HU11M3X",
                "ATV31HU15M3X",
                "ATV31HU22M3X",
				"ATV31HU30M3X",
				"ATV31HU40M3X",
				"ATV31HU55M3X",
				"ATV31HU75M3X",
				"ATV31HD11M3X",
				"ATV31HD15M3X",
				"ATV31H037N4",
				"ATV31H055N4",
				"ATV31H075N4",
				"ATV31HU11N4",
				"ATV31HU15N4",
				"ATV31HU22N4",
				"ATV31HU30N4",
				"ATV31HU40N4",
				"ATV31HU55N4",
				"ATV31HU75N4",
				"ATV31HD11N4",
				"ATV31HD15N4",
                "ATV31H075S6X",
                "ATV31HU15S6X",
                "ATV31HU22S6X",
                "ATV31HU40S6X",
                "ATV31HU55S6X",
                "ATV31HU75S6X",
                "ATV31HD11S6X",
                "ATV31HD15S6X",
				"ATV31C018M2",
				"ATV31C037M2",
				"ATV31C055M2",
				"ATV31C075M2",
				"ATV31CU11M2",
				"ATV31CU15M2",
				"ATV31CU22M2",
				"ATV31C037N4",
				"ATV31C055N4",
				"ATV31C075N4",
				"ATV31CU11N4",
				"ATV31CU15N4",
				"ATV31CU22N4",
				"ATV31CU30N4",
				"ATV31CU40N4",
				"ATV31CU55N4",
				"ATV31CU75N4",
				"ATV31CD11N4",
				"ATV31CD15N4",
				"ATV31K018M2",
				"ATV31K037M2",
				"ATV31K055M2",
				"ATV31K075M2",
				"ATV31KU11M2",
				"ATV31KU15M2",
				"ATV31KU22M2",
				"ATV31K037N4",
				"ATV31K055N4",
				"ATV31K075N4",
				"ATV31KU11N4",
				"ATV31KU15N4",
				"ATV31KU22N4",
				"ATV31KU30N4",
				"ATV31KU40N4",
				"ATV31KU55N4",
				"ATV31KU75N4",
				"ATV31KD11N4",
				"ATV31KD15N4",
				"ATV31H018M2A",
				"ATV31H037M2A",
				"ATV31H055M2A",
				"ATV31H075M2A",
				"ATV31HU11M2A",
				"ATV31HU15M2A",
				"ATV31HU22M2A",
				"ATV31H018M3XA",
				"ATV31H037M3XA",
				"ATV31H055M3XA",
				"ATV31H075M3XA",
				"ATV31HU11M3XA",
				"ATV31HU15M3XA",
				"ATV31HU22M3XA",
				"ATV31HU30M3XA",
				"ATV31HU40M3XA",
				"ATV31HU55M3XA",
				"ATV31HU75M3XA",
				"ATV31HD11M3XA",
				"ATV31HD15M3XA",
				"ATV31H037N4A",
				"ATV31H055N4A",
				"ATV31H075N4A",
				"ATV31HU11N4A",
				"ATV31HU15N4A",
				"ATV31HU22N4A",
				"ATV31HU30N4A",
				"ATV31HU40N4A",
				"ATV31HU55N4A",
				"ATV31HU75N4A",
				"ATV31HD11N4A",
				"ATV31HD15N4A"
			};
			// Same firmware group as DriveAtv31_V1_Standard.
			List<string> firmwares = new List<string>
            {
                "V1.7IEXX",
                "V3.7IEXX"
            };

            // Expert-mode value; it pairs this entry with an IsStandardMode of "NO".
            List<string> standard = new List<string>
            {
                EXPERT_MODE
            };

            List<TopologyParameter> list = new List<TopologyParameter>();
			string referenceItemPath = String.Format(REFERENCE_SELECTED_ITEM_PATH, DRIVE_ATV31);
			string firmwareVersionItemPath = String.Format(FIRMWARE_VERSION_SELECTED_ITEM_PATH, DRIVE_ATV31);
			string standardModeItemPath = String.Format(STANDARD_SELECTED_ITEM_PATH, DRIVE_ATV31);
			list.Add(new TopologyParameter(referenceItemPath, references));
            list.Add(new TopologyParameter(firmwareVersionItemPath, firmwares));
            list.Add(new TopologyParameter(standardModeItemPath, standard));
            return list;
        }

		/// <summary>
		/// Configuration of DriveAtv312.v1: ATV312 M2, M2319, M3, N4, N4319 and S6 references,
		/// firmwares V5.1IE50, V5.1IE52 and V5.1IE53, and the flag "NO".
		/// </summary>
		private IEnumerable DriveAtv312_v1()
        {
            // DriveAtv312_Standard lists the same references. The v54 lists drop the S6 group, and
            // the v2 lists keep only the S6 group.
            List<string> references = new List<string>
            {
                "ATV312H018M2",
                "ATV312H037M2",
                "ATV312H055M2",
                "ATV312H075M2",
                "ATV312HU11M2",
                "ATV312HU15M2",
                "ATV312HU22M2",
                "ATV312H018M2319",
                "ATV312H037M2319",
                "ATV312H055M2319",
                "ATV312H075M2319",
                "ATV312HU11M2319",
                "ATV312HU15M2319",
                "ATV312HU22M2319",
                "ATV312H018M3",
                "ATV312H037M3",
                "ATV312H055M3",
                "ATV312H075M3",
                "ATV312HU11M3",
                "ATV312HU15M3",
                "ATV312HU22M3",
                "ATV312HU30M3",
                "ATV312HU40M3",
                "ATV312HU55M3",
                "ATV312HU75M3",
                "ATV312HD11M3",
                "ATV312HD15M3",
                "ATV312H037N4",
                "ATV312H055N4",
                "ATV312H075N4",
                "ATV312HU11N4",
                "ATV312HU15N4",
                "ATV312HU22N4",
                "ATV312HU30N4",
                "ATV312HU40N4",
                "ATV312HU55N4",
                "ATV312HU75N4",
                "ATV312HD11N4",
                "ATV312HD15N4",
                "ATV312H037N4319",
                "ATV312H055N4319",
                "ATV312H075N4319",
                "ATV312HU11N4319",
                "ATV312HU15N4319",
                "ATV312HU22N4319",
                "ATV312HU30N4319",
                "ATV312HU40N4319",
                "ATV312HU55N4319",
                "ATV312HU75N4319",
                "ATV312HD11N4319",
                "ATV312HD15N4319",
                "ATV312H075S6",
                "ATV312HU15S6",
                "ATV312HU22S6",
                "ATV312HU40S6",
                "ATV312HU55S6",
                "ATV312HU75S6",
                "ATV312HD11S6",
                "ATV312HD15S6"
            };
            // Firmware group shared with DriveAtv312_Standard.
            List<string> firmwares = new List<string>
            {
                "V5.1IE50",
                "V5.1IE52",
                "V5.1IE53"
            };

            // Expert-mode value; DriveAtv312_Standard lists "YES" instead.
            List<string> standard = new List<string>
            {
                EXPERT_MODE
            };

            List<TopologyParameter> list = new List<TopologyParameter>();
			// With DRIVE_ATV312 this is
			// "...|PRM#DriveAtv312_Identification|ATB#DriveAtv312_Reference".
			string referenceItemPath = String.Format(REFERENCE_SELECTED_ITEM_PATH, DRIVE_ATV312);
			string firmwareVersionItemPath = String.Format(FIRMWARE_VERSION_SELECTED_ITEM_PATH, DRIVE_ATV312);
			string standardModeItemPath = String.Format(STANDARD_SELECTED_ITEM_PATH, DRIVE_ATV312);
			list.Add(new TopologyParameter(referenceItemPath, references));
            list.Add(new TopologyParameter(firmwareVersionItemPath, firmwares));
            list.Add(new TopologyParameter(standardModeItemPath, standard));
            return list;
        }

		/// <summary>
		/// Configuration of DriveAtv312.v54: ATV312 references without the S6 group, firmwares
		/// V5.1IE54, V5.1IE56 and V5.1IE57, and the flag "NO".
		/// </summary>
		private IEnumerable DriveAtv312_v54()
        {
            // Same as the DriveAtv312_v1 references minus the S6 group. DriveAtv312_V54_Standard
            // repeats this list.
            List<string> references = new List<string>
            {
                "ATV312H018M2",
                "ATV312H037M2",
                "ATV312H055M2",
                "ATV312H075M2",
                "ATV312HU11M2",
                "ATV312HU15M2",
                "ATV312HU22M2",
                "ATV312H018M2319",
                "ATV312H037M2319",
                "ATV312H055M2319",
                "ATV312H075M2319",
                "ATV312HU11M2319",
                "ATV312HU15M2319",
                "ATV312HU22M2319",
                "ATV312H018M3",
                "ATV312H037M3",
                "ATV312H055M3",
                "ATV312H075M3",
                "ATV312HU11M3",
                "ATV312HU15M3",
                "ATV312HU22M3",
                "ATV312HU30M3",
                "ATV312HU40M3",
                "ATV312HU55M3",
                "ATV312HU75M3",
                "ATV312HD11M3",
                "ATV312HD15M3",
                "ATV312H037N4",
                "ATV312H055N4",
                "ATV312H075N4",
                "ATV312HU11N4",
                "ATV312HU15N4",
                "ATV312HU22N4",
                "ATV312HU30N4",
                "ATV312HU40N4",
                "ATV312HU55N4",
                "ATV312HU75N4",
                "ATV312HD11N4",
                "ATV312HD15N4",
                "ATV312H037N4319",
                "ATV312H055N4319",
                "ATV312H075N4319",
                "ATV312HU11N4319",
                "ATV312HU15N4319",
                "ATV312HU22N4319",
                "ATV312HU30N4319",
                "ATV312HU40N4319",
                "ATV312HU55N4319",
                "ATV312HU75N4319",
                "ATV312HD11N4319",
                "ATV312HD15N4319"
            };
            // Firmware group shared with DriveAtv312_V54_Standard.
            List<string> firmwares = new List<string>
            {
                "V5.1IE54",
                "V5.1IE56",
                "V5.1IE57"
            };

            List<string> standard = new List<string>
            {
                EXPERT_MODE
            };

            List<TopologyParameter> list = new List<TopologyParameter>();
			// The only configuration that reads the 51IE54 reference attribute; its firmware and
			// mode paths are the common ones.
			string referenceItemPath = String.Format(REFERENCE_SELECTED_ITEM_PATH_51IE54, DRIVE_ATV312);
			string firmwareVersionItemPath = String.Format(FIRMWARE_VERSION_SELECTED_ITEM_PATH, DRIVE_ATV312);
			string standardModeItemPath = String.Format(STANDARD_SELECTED_ITEM_PATH, DRIVE_ATV312);
			list.Add(new TopologyParameter(referenceItemPath, references));
            list.Add(new TopologyParameter(firmwareVersionItemPath, firmwares));
            list.Add(new TopologyParameter(standardModeItemPath, standard));
            return list;
        }
		/// <summary>
		/// Configuration of DriveAtv312.v2: S6 references only, firmware V5.2IE55 alone, and the
		/// flag "NO".
		/// </summary>
		private IEnumerable DriveAtv312_v2()
        {
			// The same S6 references that end the v1 and Standard lists, and the only ones listed
			// here.
			List<string> references = new List<string>
            {
				"ATV312H075S6",
                "ATV312HU15S6",
                "ATV312HU22S6",
                "ATV312HU40S6",
                "ATV312HU55S6",
                "ATV312HU75S6",
                "ATV312HD11S6",
                "ATV312HD15S6"
			};

			// The single firmware value listed by both V5.2 entries.
			List<string> firmwares = new List<string>
            {
                "V5.2IE55"
            };

            List<string> standard = new List<string>
            {
                EXPERT_MODE
            };

            List<TopologyParameter> list = new List<TopologyParameter>();
			// Resolves to "ATB#DriveAtv312_Reference_52IE55", while DriveAtv312_V2_Standard uses
			// the plain reference attribute.
			string referenceItemPath = String.Format(REFERENCE_SELECTED_ITEM_PATH_52IE55, DRIVE_ATV312);
			string firmwareVersionItemPath = String.Format(FIRMWARE_VERSION_SELECTED_ITEM_PATH, DRIVE_ATV312);
			list.Add(new TopologyParameter(referenceItemPath, references));
            list.Add(new TopologyParameter(firmwareVersionItemPath, firmwares));
			// Formatted after the first two parameters are added, but the final order is still
			// reference, firmware, standard mode, as in the other configurations.
			string standardModeItemPath = String.Format(STANDARD_SELECTED_ITEM_PATH, DRIVE_ATV312);
            list.Add(new TopologyParameter(standardModeItemPath, standard));
            return list;
        }

		/// <summary>
		/// Configuration of DriveAtv312.Standard: the DriveAtv312_v1 references and firmwares with
		/// the flag "YES".
		/// </summary>
		private IEnumerable DriveAtv312_Standard()
        {
            List<string> references = new List<string>
            {
                "ATV312H018M2",
                "ATV312H037M2",
                "ATV312H055M2",
                "ATV312H075M2",
                "ATV312HU11M2",
                "ATV312HU15M2",
                "ATV312HU22M2",
                "ATV312H018M2319",
                "ATV312H037M2319",
                "ATV312H055M2319",
                "ATV312H075M2319",
                "ATV312HU11M2319",
                "ATV312HU15M2319",
                "ATV312HU22M2319",
                "ATV312H018M3",
                "ATV312H037M3",
                "ATV312H055M3",
                "ATV312H075M3",
                "ATV312HU11M3",
                "ATV312HU15M3",
                "ATV312HU22M3",
                "ATV312HU30M3",
                "ATV312HU40M3",
                "ATV312HU55M3",
                "ATV312HU75M3",
                "ATV312HD11M3",
                "ATV312HD15M3",
                "ATV312H037N4",
                "ATV312H055N4",
                "ATV312H075N4",
                "ATV312HU11N4",
                "ATV312HU15N4",
                "ATV312HU22N4",
                "ATV312HU30N4",
                "ATV312HU40N4",
                "ATV312HU55N4",
                "ATV312HU75N4",
                "ATV312HD11N4",
                "ATV312HD15N4",
                "ATV312H037N4319",
                "ATV312H055N4319",
                "ATV312H075N4319",
                "ATV312HU11N4319",
                "ATV312HU15N4319",
                "ATV312HU22N4319",
                "ATV312HU30N4319",
                "ATV312HU40N4319",
                "ATV312HU55N4319",
                "ATV312HU75N4319",
                "ATV312HD11N4319",
                "ATV312HD15N4319",
                "ATV312H075S6",
                "ATV312HU15S6",
                "ATV312HU22S6",
                "ATV312HU40S6",
                "ATV312HU55S6",
                "ATV312HU75S6",
                "ATV312HD11S6",
                "ATV312HD15S6"
            };
            // Same firmware group as DriveAtv312_v1.
            List<string> firmwares = new List<string>
            {
                "V5.1IE50",
                "V5.1IE52",
                "V5.1IE53"
            };

            // Standard-mode value; it is the only difference from DriveAtv312_v1.
            List<string> standard = new List<string>
            {
                STANDARD_MODE
            };

            List<TopologyParameter> list = new List<TopologyParameter>();
			string referenceItemPath = String.Format(REFERENCE_SELECTED_ITEM_PATH, DRIVE_ATV312);
			string firmwareVersionItemPath = String.Format(FIRMWARE_VERSION_SELECTED_ITEM_PATH, DRIVE_ATV312);
			string standardModeItemPath = String.Format(STANDARD_SELECTED_ITEM_PATH, DRIVE_ATV312);
			list.Add(new TopologyParameter(referenceItemPath, references));
            list.Add(new TopologyParameter(firmwareVersionItemPath, firmwares));
            list.Add(new TopologyParameter(standardModeItemPath, standard));
            return list;
        }
        /// <summary>
        /// Configuration of DriveAtv312.V54.Standard: the v54 references and firmwares with the
        /// flag "YES".
        /// </summary>
        private IEnumerable DriveAtv312_V54_Standard()
        {
            // Same list as DriveAtv312_v54, without the S6 group.
            List<string> references = new List<string>
            {
                "ATV312H018M2",
                "ATV312H037M2",
                "ATV312H055M2",
                "ATV312H075M2",
                "ATV312HU11M2",
                "ATV312HU15M2",
                "ATV312HU22M2",
                "ATV312H018M2319",
                "ATV312H037M2319",
                "ATV312H055M2319",
                "ATV312H075M2319",
                "ATV312HU11M2319",
                "ATV312HU15M2319",
                "ATV312HU22M2319",
                "ATV312H018M3",
                "ATV312H037M3",
                "ATV312H055M3",
                "ATV312H075M3",
                "ATV312HU11M3",
                "ATV312HU15M3",
                "ATV312HU22M3",
                "ATV312HU30M3",
                "ATV312HU40M3",
                "ATV312HU55M3",
                "ATV312HU75M3",
                "ATV312HD11M3",
                "ATV312HD15M3",
                "ATV312H037N4",
                "ATV312H055N4",
                "ATV312H075N4",
                "ATV312HU11N4",
                "ATV312HU15N4",
                "ATV312HU22N4",
                "ATV312HU30N4",
                "ATV312HU40N4",
                "ATV312HU55N4",
                "ATV312HU75N4",
                "ATV312HD11N4",
                "ATV312HD15N4",
                "ATV312H037N4319",
                "ATV312H055N4319",
                "ATV312H075N4319",
                "ATV312HU11N4319",
                "ATV312HU15N4319",
                "ATV312HU22N4319",
                "ATV312HU30N4319",
                "ATV312HU40N4319",
                "ATV312HU55N4319",
                "ATV312HU75N4319",
                "ATV312HD11N4319",
                "ATV312HD15N4319"
            };
            // Same firmware group as DriveAtv312_v54.
            List<string> firmwares = new List<string>
            {
                "V5.1IE54",
                "V5.1IE56",
                "V5.1IE57"
            };

            List<string> standard = new List<string>
            {
                STANDARD_MODE
            };

            List<TopologyParameter> list = new List<TopologyParameter>();
			// The plain reference attribute, where DriveAtv312_v54 uses the 51IE54 one.
			string referenceItemPath = String.Format(REFERENCE_SELECTED_ITEM_PATH, DRIVE_ATV312);
			string firmwareVersionItemPath = String.Format(FIRMWARE_VERSION_SELECTED_ITEM_PATH, DRIVE_ATV312);
			string standardModeItemPath = String.Format(STANDARD_SELECTED_ITEM_PATH, DRIVE_ATV312);
			list.Add(new TopologyParameter(referenceItemPath, references));
            list.Add(new TopologyParameter(firmwareVersionItemPath, firmwares));
            list.Add(new TopologyParameter(standardModeItemPath, standard));
            return list;
        }
		/// <summary>
		/// Configuration of DriveAtv312.V2.Standard: S6 references, firmware V5.2IE55, and the flag
		/// "YES".
		/// </summary>
		private IEnumerable DriveAtv312_V2_Standard()
        {
			// Same S6 list as DriveAtv312_v2.
			List<string> references = new List<string>
            {
				"ATV312H075S6",
                "ATV312HU15S6",
                "ATV312HU22S6",
                "ATV312HU40S6",
                "ATV312HU55S6",
                "ATV312HU75S6",
                "ATV312HD11S6",
                "ATV312HD15S6"
			};

			// Same single firmware as DriveAtv312_v2.
			List<string> firmwares = new List<string>
            {
                "V5.2IE55"
            };

            List<string> standard = new List<string>
            {
                STANDARD_MODE
            };

            List<TopologyParameter> list = new List<TopologyParameter>();
			// The plain reference attribute, unlike DriveAtv312_v2, which uses the 52IE55
			// attribute.
			string referenceItemPath = String.Format(REFERENCE_SELECTED_ITEM_PATH, DRIVE_ATV312);
			string firmwareVersionItemPath = String.Format(FIRMWARE_VERSION_SELECTED_ITEM_PATH, DRIVE_ATV312);
			string standardModeItemPath = String.Format(STANDARD_SELECTED_ITEM_PATH, DRIVE_ATV312);
			list.Add(new TopologyParameter(referenceItemPath, references));
            list.Add(new TopologyParameter(firmwareVersionItemPath, firmwares));
            list.Add(new TopologyParameter(standardModeItemPath, standard));
            return list;
        }
        #endregion Configurations
		#region Reference services
				/// <summary>
				/// Configuration of the CAN.v1 option-block entry. It carries only a name
				/// parameter, with no reference, firmware or mode.
				/// </summary>
				private IEnumerable DriveCAN_v1()
        {
            // Single value listed for the block name attribute of this entry.
            List<string> optionnalblock = new List<string>
            {
                "CANopen"
            };
			// Holds one parameter, so this configuration depends only on the block name.
			List<TopologyParameter> list = new List<TopologyParameter>();
			// With DRIVE_ATV312OB this becomes
			// "...|CFG#DriveAtv312_Temp|CFG#Atv312OB_Temp|PRM#Atv312OB_Identification|ATB#Atv312OB_Name".
			// The same attribute is used by all four option-block configurations.
			string itempath = String.Format(NAME_SELECTED_ITEM_PATH, DRIVE_ATV312OB);
			list.Add(new TopologyParameter(itempath, optionnalblock));
            return list;
        }
		/// <summary>
		/// Configuration of DeviceNet.v1. It lists "DeviceNet" for the same name attribute.
		/// </summary>
		private IEnumerable DriveDNet_v1()
        {
            List<string> optionnalblock = new List<string>
            {
                "DeviceNet"
            };
			List<TopologyParameter> list = new List<TopologyParameter>();
			string itempath = String.Format(NAME_SELECTED_ITEM_PATH, DRIVE_ATV312OB);
			list.Add(new TopologyParameter(itempath, optionnalblock));
            return list;
        }	
		/// <summary>
		/// Configuration of None.v1. It lists the literal "None" for the name attribute.
		/// </summary>
		private IEnumerable DriveNone_v1()
        {
            List<string> optionnalblock = new List<string>
            {
                "None"
            };
			List<TopologyParameter> list = new List<TopologyParameter>();
			string itempath = String.Format(NAME_SELECTED_ITEM_PATH, DRIVE_ATV312OB);
			list.Add(new TopologyParameter(itempath, optionnalblock));
            return list;
        }		
				/// <summary>
				/// Configuration of PROFIBUS_DP.v1, built the same way as the other three
				/// option-block configurations.
				/// </summary>
				private IEnumerable DriveProfibus_v1()
        {
            List<string> optionnalblock = new List<string>
            {
                "PROFIBUS_DP"
            };
			List<TopologyParameter> list = new List<TopologyParameter>();
			// Same name attribute as the other option-block configurations; only the listed value
			// differs.
			string itempath = String.Format(NAME_SELECTED_ITEM_PATH, DRIVE_ATV312OB);
			list.Add(new TopologyParameter(itempath, optionnalblock));
            return list;
        }		
		#endregion Reference services
        #endregion
        #region Members
		#endregion
		#region Accessors
		#endregion
	}
}
