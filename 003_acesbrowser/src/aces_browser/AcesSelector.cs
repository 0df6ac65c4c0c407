/*
 * Keeps the user's choice of vehicle attributes, each an integer ID plus its display text, and
 * turns those choices into SQLite queries over a vehicle database opened in the constructor. Every
 * selector name is a key into parallel lookup dictionaries that give its physical table, alias, ID
 * column, display column and place in a join tree rooted at the BaseVehicle table.
 * QueryListOfOptions builds option lists by chaining CreateJoinString, whose LEFT JOINs are pruned
 * by IsJoinNeeded, and CreateWhereString, which adds one condition per non-zero selection, into a
 * SELECT DISTINCT. GetNextUserSelector and GetPreviousUserSelector step through a fixed order of
 * selectors and fill in any selector that has exactly one option. GetUserSelectionList and
 * LoadUserSelectionList save and restore all IDs as a comma-separated string in m_selectorList
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace aces_browser
{
	/// <summary>
	/// Holds the state every method shares: the database handle db and the two dictionaries
	/// m_selectionIDs and m_selectionStrings, keyed by the selector names declared below. The
	/// dictionaries that follow are fixed configuration read by the query builders. Selector names
	/// are the keys in all of them, so a new selector needs an entry in every dictionary that the
	/// methods it passes through index directly.
	/// </summary>
	public class AcesSelector : IDisposable
	{
		#region Selectors
		// Name lists
		public const string SELECTOR_YEAR = "Year";
		public const string SELECTOR_MAKE = "Make";
		public const string SELECTOR_MODEL = "Model";
		public const string SELECTOR_SUBMODEL = "Sub Model";
		public const string SELECTOR_BASE_VEHICLE = "Base Vehicle";
		public const string SELECTOR_BED_CONFIG = "Bed Config";
		public const string SELECTOR_BED_LENGTH = "Bed Length";
		public const string SELECTOR_BED_TYPE = "Bed Type";
		public const string SELECTOR_BODY_STYLE_CONFIG = "Body Style Config";
		public const string SELECTOR_BODY_NUM_DOORS = "Body Door Count";
		public const string SELECTOR_BODY_TYPE = "Body Type";
		public const string SELECTOR_BRAKE_CONFIG = "Brake Config";
		public const string SELECTOR_FRONT_BRAKE_TYPE = "Front Brake Type";
		public const string SELECTOR_REAR_BRAKE_TYPE = "Rear Brake Type";
		public const string SELECTOR_BRAKE_SYSTEM = "Brake System";
		public const string SELECTOR_BRAKE_ABS = "Brake ABS";
		public const string SELECTOR_DRIVE_TYPE = "Drive Type";
		public const string SELECTOR_ENGINE_BASE = "Engine Base";
		public const string SELECTOR_ENGINE_CONFIG = "Engine Config";
		public const string SELECTOR_ENGINE_DESIGNATION = "Engine Designation";
		public const string SELECTOR_ENGINE_VERSION = "Engine Version";
		public const string SELECTOR_ENGINE_VIN = "Engine VIN";
		public const string SELECTOR_ENGINE_LITER = "Engine Liters";
		public const string SELECTOR_ENGINE_CC = "Engine CC";
		public const string SELECTOR_ENGINE_CID = "Engine CID";
		public const string SELECTOR_ENGINE_CYLINDERS = "Engine Cylinders";
		public const string SELECTOR_ENGINE_BLOCK_TYPE = "Engine Block Type";
		public const string SELECTOR_ENGINE_BORE_IN = "Engine Bore Inches";
		public const string SELECTOR_ENGINE_BORE_METRIC = "Engine Bore Metric";
		public const string SELECTOR_ENGINE_STROKE_IN = "Engine Stroke Inches";
		public const string SELECTOR_ENGINE_STROKE_METRIC = "Engine Stroke Metric";
		public const string SELECTOR_FUEL_DELIVERY_CONFIG = "Fuel Delivery Config";
		public const string SELECTOR_FUEL_DELIVERY_TYPE = "Fuel Delivery Type";
		public const string SELECTOR_FUEL_DELIVERY_SUB_TYPE = "Fuel Delivery Sub Type";
		public const string SELECTOR_FUEL_SYSTEM_CONTROL_TYPE = "Fuel System Control Type";
		public const string SELECTOR_FUEL_SYSTEM_DESIGN = "Fuel System Design";
		public const string SELECTOR_ASPIRATION = "Aspiration";
		public const string SELECTOR_CYLINDER_HEAD_TYPE = "Cylinder Head Type";
		public const string SELECTOR_FUEL_TYPE = "Fuel Type";
		public const string SELECTOR_IGNITION_SYSTEM_TYPE = "Ignition System Type";
		public const string SELECTOR_ENGINE_MFR = "Engine Manufacturer";
		public const string SELECTOR_POWER_OUTPUT = "Power Output";
		public const string SELECTOR_VALVES = "Valves Per Engine";
		public const string SELECTOR_MFR_BODY_CODE = "Manufacturer Body Code";
		public const string SELECTOR_SPRING_TYPE_CONFIG = "Spring Type Config";
		public const string SELECTOR_FRONT_SPRING_TYPE = "Front Spring Type";
		public const string SELECTOR_REAR_SPRING_TYPE = "Rear Spring Type";
		public const string SELECTOR_STEERING_CONFIG = "Steering Config";
		public const string SELECTOR_STEERING_TYPE = "Steering Type";
		public const string SELECTOR_STEERING_SYSTEM = "Steering System";
		public const string SELECTOR_TRANSMISSION = "Transmission";
		public const string SELECTOR_TRANSMISSION_BASE = "Transmission Base";
		public const string SELECTOR_TRANSMISSION_MFR_CODE = "Transmission Mfr Code";
		public const string SELECTOR_ELEC_CONTROLLED = "Elec Controlled";
		public const string SELECTOR_TRANSMISSION_TYPE = "Transmission Type";
		public const string SELECTOR_TRANSMISSION_NUM_SPEEDS = "Transmission Num Speeds";
		public const string SELECTOR_TRANSMISSION_CONTROL_TYPE = "Transmission Control Type";
		public const string SELECTOR_TRANSMISSION_MFR = "Transmission Manufacturer";
		public const string SELECTOR_WHEELBASE = "Wheelbase";
		/// <summary>
		/// Vehicle and the Vehicle To selectors name link tables, not attributes a user picks. They
		/// appear in no header, they make up m_coreTables, and they are the columns CheckCoreTables
		/// reads back.
		/// </summary>
		public const string SELECTOR_VEHICLE = "Vehicle";
		public const string SELECTOR_VEHICLE_TO_BED_CONFIG = "Vehicle To Bed Config";
		public const string SELECTOR_VEHICLE_TO_BODY_STYLE_CONFIG = "Vehicle To Body Style Config";
		public const string SELECTOR_VEHICLE_TO_BRAKE_CONFIG = "Vehicle To Brake Config";
		public const string SELECTOR_VEHICLE_TO_DRIVE_TYPE = "Vehicle To Drive Type";
		public const string SELECTOR_VEHICLE_TO_ENGINE_CONFIG = "Vehicle To Engine Config";
		public const string SELECTOR_VEHICLE_TO_MFR_BODY_CODE = "Vehicle To Manufacturer Body Code";
		public const string SELECTOR_VEHICLE_TO_SPRING_TYPE_CONFIG = "Vehicle To Spring Type Config";
		public const string SELECTOR_VEHICLE_TO_STEERING_CONFIG = "Vehicle To Steering Config";
		public const string SELECTOR_VEHICLE_TO_TRANSMISSION = "Vehicle To Transmission";
		public const string SELECTOR_VEHICLE_TO_WHEELBASE = "Vehicle To Wheelbase";

		/// <summary>
		/// The order here is the format of GetUserSelectionList and LoadUserSelectionList: position
		/// i in the saved string is the ID of entry i. Inserting, removing or reordering entries
		/// therefore makes earlier saved strings load into the wrong selectors. The constructor
		/// also seeds both selection dictionaries from this list, so indexing a selector missing
		/// here throws.
		/// </summary>
		List<string> m_selectorList = new List<string>(){ SELECTOR_YEAR, SELECTOR_MAKE, SELECTOR_MODEL, SELECTOR_SUBMODEL, SELECTOR_BASE_VEHICLE, SELECTOR_BED_CONFIG, SELECTOR_BED_LENGTH,
			SELECTOR_BED_TYPE, SELECTOR_BODY_STYLE_CONFIG, SELECTOR_BODY_NUM_DOORS, SELECTOR_BODY_TYPE, SELECTOR_BRAKE_CONFIG, SELECTOR_FRONT_BRAKE_TYPE, SELECTOR_REAR_BRAKE_TYPE,
			SELECTOR_BRAKE_SYSTEM, SELECTOR_BRAKE_ABS, SELECTOR_DRIVE_TYPE, SELECTOR_ENGINE_BASE, SELECTOR_ENGINE_CONFIG, SELECTOR_ENGINE_DESIGNATION, SELECTOR_ENGINE_VERSION,
			SELECTOR_ENGINE_VIN, SELECTOR_ENGINE_LITER, SELECTOR_ENGINE_CC, SELECTOR_ENGINE_CID, SELECTOR_ENGINE_CYLINDERS, SELECTOR_ENGINE_BLOCK_TYPE, SELECTOR_ENGINE_BORE_IN,
			SELECTOR_ENGINE_BORE_METRIC, SELECTOR_ENGINE_STROKE_IN, SELECTOR_ENGINE_STROKE_METRIC, SELECTOR_FUEL_DELIVERY_CONFIG, SELECTOR_FUEL_DELIVERY_TYPE, SELECTOR_FUEL_DELIVERY_SUB_TYPE,
			SELECTOR_FUEL_SYSTEM_CONTROL_TYPE, SELECTOR_FUEL_SYSTEM_DESIGN, SELECTOR_ASPIRATION, SELECTOR_CYLINDER_HEAD_TYPE, SELECTOR_FUEL_TYPE, SELECTOR_IGNITION_SYSTEM_TYPE,
			SELECTOR_ENGINE_MFR, SELECTOR_POWER_OUTPUT, SELECTOR_VALVES, SELECTOR_MFR_BODY_CODE, SELECTOR_SPRING_TYPE_CONFIG, SELECTOR_FRONT_SPRING_TYPE, SELECTOR_REAR_SPRING_TYPE,
			SELECTOR_STEERING_CONFIG, SELECTOR_STEERING_TYPE, SELECTOR_STEERING_SYSTEM, SELECTOR_TRANSMISSION, SELECTOR_TRANSMISSION_BASE, SELECTOR_TRANSMISSION_MFR_CODE, SELECTOR_ELEC_CONTROLLED,
			SELECTOR_TRANSMISSION_TYPE, SELECTOR_TRANSMISSION_NUM_SPEEDS, SELECTOR_TRANSMISSION_CONTROL_TYPE, SELECTOR_TRANSMISSION_MFR, SELECTOR_WHEELBASE, SELECTOR_VEHICLE, SELECTOR_VEHICLE_TO_BED_CONFIG,
			SELECTOR_VEHICLE_TO_BODY_STYLE_CONFIG, SELECTOR_VEHICLE_TO_BRAKE_CONFIG, SELECTOR_VEHICLE_TO_DRIVE_TYPE, SELECTOR_VEHICLE_TO_ENGINE_CONFIG, SELECTOR_VEHICLE_TO_MFR_BODY_CODE,
			SELECTOR_VEHICLE_TO_SPRING_TYPE_CONFIG, SELECTOR_VEHICLE_TO_STEERING_CONFIG, SELECTOR_VEHICLE_TO_TRANSMISSION, SELECTOR_VEHICLE_TO_WHEELBASE };


		#endregion

		#region Selector Headers
		/// <summary>
		/// Header names group selectors for display. m_selectorsInHeader needs a key for each
		/// header, because the header methods index it directly and an unknown name throws
		/// KeyNotFoundException.
		/// </summary>
		public const string HEADER_GENERAL = "General";
		public const string HEADER_BED = "Bed";
		public const string HEADER_BODY = "Body";
		public const string HEADER_BRAKE = "Brake";
		public const string HEADER_DRIVE_TYPE = "Drive Type";
		public const string HEADER_ENGINE = "Engine";
		public const string HEADER_MFR_BODY_CODE = "Manufacturer Body Code";
		public const string HEADER_SPRING_TYPE = "Spring Type";
		public const string HEADER_STEERING = "Steering";
		public const string HEADER_TRANSMISSION = "Transmission";
		public const string HEADER_WHEELBASE = "Wheelbase";

		/// <summary>
		/// GetHeaders returns this array as is, so this is the order in which headers reach
		/// callers.
		/// </summary>
		string[] m_headerList = new string[]{ HEADER_GENERAL, HEADER_BED, HEADER_BODY, HEADER_BRAKE,
			HEADER_DRIVE_TYPE, HEADER_ENGINE, HEADER_MFR_BODY_CODE, HEADER_SPRING_TYPE, HEADER_STEERING,
			HEADER_TRANSMISSION, HEADER_WHEELBASE};
		/// <summary>
		/// Only attribute selectors appear here. Config and link selectors such as Brake Config or
		/// Vehicle To Engine Config are left out, so GetHeaderIsComplete and ClearHeader never look
		/// at them.
		/// </summary>
		Dictionary<string, string[]> m_selectorsInHeader = new Dictionary<string, string[]> {
			{ HEADER_GENERAL, new string[]{ SELECTOR_YEAR, SELECTOR_MAKE, SELECTOR_MODEL, SELECTOR_SUBMODEL }},
			{ HEADER_BED, new string[]{ SELECTOR_BED_TYPE, SELECTOR_BED_LENGTH }},
			{ HEADER_BODY, new string[]{ SELECTOR_BODY_NUM_DOORS, SELECTOR_BODY_TYPE }},
			{ HEADER_BRAKE, new string[]{ SELECTOR_FRONT_BRAKE_TYPE, SELECTOR_REAR_BRAKE_TYPE, SELECTOR_BRAKE_SYSTEM, SELECTOR_BRAKE_ABS }},
			{ HEADER_DRIVE_TYPE, new string[]{ SELECTOR_DRIVE_TYPE }},
			{ HEADER_ENGINE, new string[]{ SELECTOR_ENGINE_DESIGNATION, SELECTOR_ENGINE_VERSION, SELECTOR_ENGINE_VIN, SELECTOR_ENGINE_LITER,
				SELECTOR_ENGINE_CC, SELECTOR_ENGINE_CID, SELECTOR_ENGINE_CYLINDERS, SELECTOR_ENGINE_BLOCK_TYPE, SELECTOR_ENGINE_BORE_IN,
				SELECTOR_ENGINE_BORE_METRIC, SELECTOR_ENGINE_STROKE_IN, SELECTOR_ENGINE_STROKE_METRIC, SELECTOR_ASPIRATION,
				SELECTOR_FUEL_DELIVERY_TYPE, SELECTOR_FUEL_DELIVERY_SUB_TYPE, SELECTOR_FUEL_SYSTEM_CONTROL_TYPE, SELECTOR_FUEL_SYSTEM_DESIGN,
				SELECTOR_CYLINDER_HEAD_TYPE, SELECTOR_FUEL_TYPE, SELECTOR_IGNITION_SYSTEM_TYPE, SELECTOR_ENGINE_MFR, SELECTOR_POWER_OUTPUT, SELECTOR_VALVES }},
			{ HEADER_MFR_BODY_CODE, new string[]{ SELECTOR_MFR_BODY_CODE }},
			{ HEADER_SPRING_TYPE, new string[]{ SELECTOR_REAR_SPRING_TYPE, SELECTOR_FRONT_SPRING_TYPE }},
			{ HEADER_STEERING, new string[]{ SELECTOR_STEERING_SYSTEM, SELECTOR_STEERING_TYPE }},
			{ HEADER_TRANSMISSION, new string[]{ SELECTOR_TRANSMISSION_MFR_CODE, SELECTOR_TRANSMISSION_MFR, SELECTOR_ELEC_CONTROLLED,
				SELECTOR_TRANSMISSION_TYPE, SELECTOR_TRANSMISSION_NUM_SPEEDS, SELECTOR_TRANSMISSION_CONTROL_TYPE }},
			{ HEADER_WHEELBASE, new string[]{ SELECTOR_WHEELBASE }}
		};
			
		#endregion

		/// <summary>
		/// Maps each selector to its physical table. Several selectors share one table: Front and
		/// Rear Brake Type both use BrakeType, and Engine and Transmission Manufacturer both use
		/// Mfr, hence m_tableAliasList. The LEFT JOIN target and GetDatabaseValue use this physical
		/// name, while column references go through GetTableName.
		/// </summary>
		Dictionary<string, string> m_tableList = new Dictionary<string, string>{
			{ SELECTOR_YEAR, SELECTOR_YEAR }, { SELECTOR_MAKE, SELECTOR_MAKE }, { SELECTOR_MODEL, SELECTOR_MODEL }, { SELECTOR_SUBMODEL, "Submodel" },
			{ SELECTOR_BASE_VEHICLE, "BaseVehicle" }, { SELECTOR_BED_CONFIG, "BedConfig" }, { SELECTOR_BED_LENGTH, "BedLength" }, { SELECTOR_BED_TYPE, "BedType" },
			{ SELECTOR_BODY_STYLE_CONFIG, "BodyStyleConfig" }, { SELECTOR_BODY_NUM_DOORS, "BodyNumDoors" }, { SELECTOR_BODY_TYPE, "BodyType" },
			{ SELECTOR_BRAKE_CONFIG, "BrakeConfig" }, { SELECTOR_FRONT_BRAKE_TYPE, "BrakeType" }, { SELECTOR_REAR_BRAKE_TYPE, "BrakeType" }, { SELECTOR_BRAKE_SYSTEM, "BrakeSystem" },
			{ SELECTOR_BRAKE_ABS, "BrakeABS" }, { SELECTOR_DRIVE_TYPE, "DriveType" }, { SELECTOR_ENGINE_BASE, "EngineBase" }, { SELECTOR_ENGINE_CONFIG, "EngineConfig" },
			{ SELECTOR_ENGINE_DESIGNATION, "EngineDesignation" }, { SELECTOR_ENGINE_VERSION, "EngineVersion" }, { SELECTOR_ENGINE_VIN, "EngineVIN" }, { SELECTOR_ENGINE_LITER, "EngineLiter" },
			{ SELECTOR_ENGINE_CC, "EngineCC" }, { SELECTOR_ENGINE_CID, "EngineCID" }, { SELECTOR_ENGINE_CYLINDERS, "EngineCylinders" }, { SELECTOR_ENGINE_BLOCK_TYPE, "EngineBlockType" },
			{ SELECTOR_ENGINE_BORE_IN, "EngineBoreIn" }, { SELECTOR_ENGINE_BORE_METRIC, "EngineBoreMetric" }, { SELECTOR_ENGINE_STROKE_IN, "EngineStrokeIn" },
			{ SELECTOR_ENGINE_STROKE_METRIC, "EngineStrokeMetric" }, { SELECTOR_ASPIRATION, SELECTOR_ASPIRATION }, { SELECTOR_FUEL_DELIVERY_CONFIG, "FuelDeliveryConfig" },
			{ SELECTOR_FUEL_DELIVERY_TYPE, "FuelDeliveryType" }, { SELECTOR_FUEL_DELIVERY_SUB_TYPE, "FuelDeliverySubType" }, { SELECTOR_FUEL_SYSTEM_CONTROL_TYPE, "FuelSystemControlType" },
			{ SELECTOR_FUEL_SYSTEM_DESIGN, "FuelSystemDesign" }, { SELECTOR_CYLINDER_HEAD_TYPE, "CylinderHeadType" }, { SELECTOR_FUEL_TYPE, "FuelType" },
			{ SELECTOR_IGNITION_SYSTEM_TYPE, "IgnitionSystemType" }, { SELECTOR_ENGINE_MFR, "Mfr" }, { SELECTOR_TRANSMISSION_MFR, "Mfr" }, { SELECTOR_POWER_OUTPUT, "PowerOutput" },
			{ SELECTOR_VALVES, "Valves" }, { SELECTOR_MFR_BODY_CODE, "MfrBodyCode" }, { SELECTOR_SPRING_TYPE_CONFIG, "SpringTypeConfig" }, { SELECTOR_FRONT_SPRING_TYPE, "SpringType" },
			{ SELECTOR_REAR_SPRING_TYPE, "SpringType" }, { SELECTOR_STEERING_CONFIG, "SteeringConfig" }, { SELECTOR_STEERING_TYPE, "SteeringType" }, { SELECTOR_STEERING_SYSTEM, "SteeringSystem" },
			{ SELECTOR_TRANSMISSION, "Transmission" }, { SELECTOR_TRANSMISSION_BASE, "TransmissionBase" }, { SELECTOR_TRANSMISSION_MFR_CODE, "TransmissionMfrCode" },
			{ SELECTOR_ELEC_CONTROLLED, "ElecControlled" }, { SELECTOR_TRANSMISSION_TYPE, "TransmissionType" }, { SELECTOR_TRANSMISSION_NUM_SPEEDS, "TransmissionNumSpeeds" },
			{ SELECTOR_TRANSMISSION_CONTROL_TYPE, "TransmissionControlType" }, { SELECTOR_WHEELBASE, "Wheelbase" }, { SELECTOR_VEHICLE, SELECTOR_VEHICLE },
			{ SELECTOR_VEHICLE_TO_BED_CONFIG, "VehicleToBedConfig" }, { SELECTOR_VEHICLE_TO_BODY_STYLE_CONFIG, "VehicleToBodyStyleConfig" },
			{ SELECTOR_VEHICLE_TO_BRAKE_CONFIG, "VehicleToBrakeConfig" },
			{ SELECTOR_VEHICLE_TO_DRIVE_TYPE, "VehicleToDriveType" }, { SELECTOR_VEHICLE_TO_MFR_BODY_CODE, "VehicleToMfrBodyCode" },
			{ SELECTOR_VEHICLE_TO_ENGINE_CONFIG, "VehicleToEngineConfig" }, { SELECTOR_VEHICLE_TO_SPRING_TYPE_CONFIG, "VehicleToSpringTypeConfig" },
			{ SELECTOR_VEHICLE_TO_STEERING_CONFIG, "VehicleToSteeringConfig" }, { SELECTOR_VEHICLE_TO_TRANSMISSION, "VehicleToTransmission" },
			{ SELECTOR_VEHICLE_TO_WHEELBASE, "VehicleToWheelbase" }
		};
		/// <summary>
		/// Gives each selector that shares a physical table its own name, so that table can be LEFT
		/// JOINed twice. For example, BrakeType is joined AS FrontBrakeType and AS RearBrakeType,
		/// and each copy's columns can be qualified without ambiguity.
		/// </summary>
		Dictionary<string, string> m_tableAliasList = new Dictionary<string, string>{
			{ SELECTOR_ENGINE_MFR, "EngineMfr" }, { SELECTOR_TRANSMISSION_MFR, "TransmissionMfr" },
			{ SELECTOR_FRONT_SPRING_TYPE, "FrontSpringType" }, { SELECTOR_REAR_SPRING_TYPE, "RearSpringType" },
			{ SELECTOR_FRONT_BRAKE_TYPE, "FrontBrakeType" }, { SELECTOR_REAR_BRAKE_TYPE, "RearBrakeType" }
		};

		/// <summary>
		/// The ID column of each selector's own table. The same name serves as the linking column
		/// on the parent side unless m_parentColumnIdList overrides it. It is also the column in
		/// WHERE conditions and the name QueryConfigOptionsWithQuery maps back to a selector.
		/// </summary>
		Dictionary<string, string> m_columnIdList = new Dictionary<string, string>{ { SELECTOR_YEAR, "YearID" }, { SELECTOR_MAKE, "MakeID" }, { SELECTOR_MODEL, "ModelID" }, { SELECTOR_SUBMODEL, "SubmodelID" },
			{ SELECTOR_BASE_VEHICLE, "BaseVehicleID" }, { SELECTOR_BED_CONFIG, "BedConfigID" }, { SELECTOR_BED_LENGTH, "BedLengthID" }, { SELECTOR_BED_TYPE, "BedTypeID" },
			{ SELECTOR_BODY_STYLE_CONFIG, "BodyStyleConfigID" }, { SELECTOR_BODY_NUM_DOORS, "BodyNumDoorsID" }, { SELECTOR_BODY_TYPE, "BodyTypeID" },
			{ SELECTOR_BRAKE_CONFIG, "BrakeConfigID" }, { SELECTOR_FRONT_BRAKE_TYPE, "BrakeTypeID" }, { SELECTOR_REAR_BRAKE_TYPE, "BrakeTypeID" },
			{ SELECTOR_BRAKE_SYSTEM, "BrakeSystemID" }, { SELECTOR_BRAKE_ABS, "BrakeABSID" }, { SELECTOR_DRIVE_TYPE, "DriveTypeID" }, { SELECTOR_ENGINE_BASE, "EngineBaseID" },
			{ SELECTOR_ENGINE_CONFIG, "EngineConfigID" }, { SELECTOR_ENGINE_DESIGNATION, "EngineDesignationID" },
			{ SELECTOR_ENGINE_VERSION, "EngineVersionID" }, { SELECTOR_ENGINE_VIN, "EngineVINID" }, { SELECTOR_ENGINE_LITER, "EngineLiterID" },
			{ SELECTOR_ENGINE_CC, "EngineCCID" }, { SELECTOR_ENGINE_CID, "EngineCIDID" }, { SELECTOR_ENGINE_CYLINDERS, "EngineCylindersID" },
			{ SELECTOR_ENGINE_BLOCK_TYPE, "EngineBlockTypeID" }, { SELECTOR_ENGINE_BORE_IN, "EngineBoreInID" }, { SELECTOR_ENGINE_BORE_METRIC, "EngineBoreMetricID" },
			{ SELECTOR_ENGINE_STROKE_IN, "EngineStrokeInID" }, { SELECTOR_ENGINE_STROKE_METRIC, "EngineStrokeMetricID" }, { SELECTOR_ASPIRATION, "AspirationID" },
			{ SELECTOR_FUEL_DELIVERY_CONFIG, "FuelDeliveryConfigID" }, { SELECTOR_FUEL_DELIVERY_TYPE, "FuelDeliveryTypeID" },
			{ SELECTOR_FUEL_DELIVERY_SUB_TYPE, "FuelDeliverySubTypeID" }, { SELECTOR_FUEL_SYSTEM_CONTROL_TYPE, "FuelSystemControlTypeID" },
			{ SELECTOR_FUEL_SYSTEM_DESIGN, "FuelSystemDesignID" }, { SELECTOR_CYLINDER_HEAD_TYPE, "CylinderHeadTypeID" }, { SELECTOR_FUEL_TYPE, "FuelTypeID" },
			{ SELECTOR_IGNITION_SYSTEM_TYPE, "IgnitionSystemTypeID" }, { SELECTOR_ENGINE_MFR, "MfrID" }, { SELECTOR_TRANSMISSION_MFR, "MfrID" },
			{ SELECTOR_POWER_OUTPUT, "PowerOutputID" }, { SELECTOR_VALVES, "ValvesID" }, { SELECTOR_MFR_BODY_CODE, "MfrBodyCodeID" },
			{ SELECTOR_SPRING_TYPE_CONFIG, "SpringTypeConfigID" }, { SELECTOR_FRONT_SPRING_TYPE, "SpringTypeID" }, { SELECTOR_REAR_SPRING_TYPE, "SpringTypeID" },
			{ SELECTOR_STEERING_CONFIG, "SteeringConfigID" }, { SELECTOR_STEERING_TYPE, "SteeringTypeID" }, { SELECTOR_STEERING_SYSTEM, "SteeringSystemID" },
			{ SELECTOR_TRANSMISSION, "TransmissionID" }, { SELECTOR_TRANSMISSION_BASE, "TransmissionBaseID" }, { SELECTOR_TRANSMISSION_MFR_CODE, "TransmissionMfrCodeID" },
			{ SELECTOR_ELEC_CONTROLLED, "ElecControlledID" }, { SELECTOR_TRANSMISSION_TYPE, "TransmissionTypeID" }, { SELECTOR_TRANSMISSION_NUM_SPEEDS, "TransmissionNumSpeedsID" },
			{ SELECTOR_TRANSMISSION_CONTROL_TYPE, "TransmissionControlTypeID" }, { SELECTOR_WHEELBASE, "WheelbaseID" }, { SELECTOR_VEHICLE, "VehicleID" },
			{ SELECTOR_VEHICLE_TO_BED_CONFIG, "VehicleToBedConfigID" }, { SELECTOR_VEHICLE_TO_BODY_STYLE_CONFIG, "VehicleToBodyStyleConfigID" },
			{ SELECTOR_VEHICLE_TO_BRAKE_CONFIG, "VehicleToBrakeConfigID" },
			{ SELECTOR_VEHICLE_TO_DRIVE_TYPE, "VehicleToDriveTypeID" }, { SELECTOR_VEHICLE_TO_ENGINE_CONFIG, "VehicleToEngineConfigID" },
			{ SELECTOR_VEHICLE_TO_MFR_BODY_CODE, "VehicleToMfrBodyCodeID" }, { SELECTOR_VEHICLE_TO_SPRING_TYPE_CONFIG, "VehicleToSpringTypeConfigID" },
			{ SELECTOR_VEHICLE_TO_STEERING_CONFIG, "VehicleToSteeringConfigID" }, { SELECTOR_VEHICLE_TO_TRANSMISSION, "VehicleToTransmissionID" },
			{ SELECTOR_VEHICLE_TO_WHEELBASE, "VehicleToWheelbaseID" }
		};

		/// <summary>
		/// Foreign-key names in the parent table where they differ from the child's ID column.
		/// BrakeConfig holds FrontBrakeTypeID and RearBrakeTypeID, both matched against
		/// BrakeTypeID, and Transmission holds TransmissionElecControlledID, matched against
		/// ElecControlledID.
		/// </summary>
		Dictionary<string, string> m_parentColumnIdList = new Dictionary<string, string>{ { SELECTOR_ENGINE_MFR, "EngineMfrID" }, { SELECTOR_TRANSMISSION_MFR, "TransmissionMfrID" },
			{ SELECTOR_ELEC_CONTROLLED, "TransmissionElecControlledID" },
			{ SELECTOR_FRONT_BRAKE_TYPE, "FrontBrakeTypeID" }, { SELECTOR_REAR_BRAKE_TYPE, "RearBrakeTypeID" }, { SELECTOR_FRONT_SPRING_TYPE, "FrontSpringTypeID" }, { SELECTOR_REAR_SPRING_TYPE, "RearSpringTypeID" }
		};

		/// <summary>
		/// A second display column, read only for Power Output so that option text can show
		/// horsepower and kilowatts together.
		/// </summary>
		const string COLUMN_POWER_OUTPUT_KILLOWATT = "KilowattPower";

		/// <summary>
		/// The column shown to the user for each selector. Config and link tables have no name
		/// column, so their ID doubles as the value. Year's entry differs from its ID column only
		/// in letter case, which SQLite column names ignore.
		/// </summary>
		Dictionary<string, string> m_columnValueList = new Dictionary<string, string>{ { SELECTOR_YEAR, "YearId" }, { SELECTOR_MAKE, "MakeName" }, { SELECTOR_MODEL,"ModelName" }, { SELECTOR_SUBMODEL, "SubmodelName" },
			{ SELECTOR_BASE_VEHICLE, "BaseVehicleID" }, { SELECTOR_BED_CONFIG, "BedConfigID" }, { SELECTOR_BED_LENGTH, "BedLength" }, { SELECTOR_BED_TYPE, "BedTypeName" },
			{ SELECTOR_BODY_STYLE_CONFIG, "BodyStyleConfigID" }, { SELECTOR_BODY_NUM_DOORS, "BodyNumDoors" }, { SELECTOR_BODY_TYPE, "BodyTypeName" },
			{ SELECTOR_BRAKE_CONFIG, "BrakeConfigID" }, { SELECTOR_FRONT_BRAKE_TYPE, "BrakeTypeName" }, { SELECTOR_REAR_BRAKE_TYPE, "BrakeTypeName" },
			{ SELECTOR_BRAKE_SYSTEM, "BrakeSystemName" }, { SELECTOR_BRAKE_ABS, "BrakeABSName" }, { SELECTOR_DRIVE_TYPE, "DriveTypeName" }, { SELECTOR_ENGINE_BASE, "EngineBaseID" },
			{ SELECTOR_ENGINE_CONFIG, "EngineConfigID" }, { SELECTOR_ENGINE_DESIGNATION, "EngineDesignationName" },
			{ SELECTOR_ENGINE_VERSION, "EngineVersion" }, { SELECTOR_ENGINE_VIN, "EngineVINName" }, { SELECTOR_ENGINE_LITER, "EngineLiterName" },
			{ SELECTOR_ENGINE_CC, "EngineCCName" }, { SELECTOR_ENGINE_CID, "EngineCIDName" }, { SELECTOR_ENGINE_CYLINDERS, "EngineCylindersName" },
			{ SELECTOR_ENGINE_BLOCK_TYPE, "EngineBlockTypeName" }, { SELECTOR_ENGINE_BORE_IN, "EngineBoreInName" }, { SELECTOR_ENGINE_BORE_METRIC, "EngineBoreMetricName" },
			{ SELECTOR_ENGINE_STROKE_IN, "EngineStrokeInName" }, { SELECTOR_ENGINE_STROKE_METRIC, "EngineStrokeMetricName" }, { SELECTOR_ASPIRATION, "AspirationName" },
			{ SELECTOR_FUEL_DELIVERY_CONFIG, "FuelDeliveryConfigID" }, { SELECTOR_FUEL_DELIVERY_TYPE, "FuelDeliveryTypeName" },
			{ SELECTOR_FUEL_DELIVERY_SUB_TYPE, "FuelDeliverySubTypeName" }, { SELECTOR_FUEL_SYSTEM_CONTROL_TYPE, "FuelSystemControlTypeName" },
			{ SELECTOR_FUEL_SYSTEM_DESIGN, "FuelSystemDesignName" }, { SELECTOR_CYLINDER_HEAD_TYPE, "CylinderHeadTypeName" }, { SELECTOR_FUEL_TYPE, "FuelTypeName" },
			{ SELECTOR_IGNITION_SYSTEM_TYPE, "IgnitionSystemTypeName" }, { SELECTOR_ENGINE_MFR, "MfrName" }, { SELECTOR_TRANSMISSION_MFR, "MfrName" },
			{ SELECTOR_POWER_OUTPUT, "HorsePower" }, { SELECTOR_VALVES, "ValvesPerEngine" }, { SELECTOR_MFR_BODY_CODE, "MfrBodyCodeName" },
			{ SELECTOR_SPRING_TYPE_CONFIG, "SpringTypeConfigID" }, { SELECTOR_FRONT_SPRING_TYPE, "SpringTypeName" }, { SELECTOR_REAR_SPRING_TYPE, "SpringTypeName" },
			{ SELECTOR_STEERING_CONFIG, "SteeringConfigID" }, { SELECTOR_STEERING_TYPE, "SteeringTypeName" }, { SELECTOR_STEERING_SYSTEM, "SteeringSystemName" },
			{ SELECTOR_TRANSMISSION, "TransmissionID" }, { SELECTOR_TRANSMISSION_BASE, "TransmissionBaseID" }, { SELECTOR_TRANSMISSION_MFR_CODE, "TransmissionMfrCode" },
			{ SELECTOR_ELEC_CONTROLLED, "ElecControlled" }, { SELECTOR_TRANSMISSION_TYPE, "TransmissionTypeName" }, { SELECTOR_TRANSMISSION_NUM_SPEEDS, "TransmissionNumSpeeds" },
			{ SELECTOR_TRANSMISSION_CONTROL_TYPE, "TransmissionControlTypeName" }, { SELECTOR_WHEELBASE, "Wheelbase" }, { SELECTOR_VEHICLE, "VehicleID" },
			{ SELECTOR_VEHICLE_TO_BED_CONFIG, "VehicleToBedConfigID" }, { SELECTOR_VEHICLE_TO_BODY_STYLE_CONFIG, "VehicleToBodyStyleConfigID" },
			{ SELECTOR_VEHICLE_TO_BRAKE_CONFIG, "VehicleToBrakeConfigID" }, { SELECTOR_VEHICLE_TO_DRIVE_TYPE, "VehicleToDriveTypeID" },
			{ SELECTOR_VEHICLE_TO_ENGINE_CONFIG, "VehicleToEngineConfigID" }, { SELECTOR_VEHICLE_TO_MFR_BODY_CODE, "VehicleToMfrBodyCodeID" },
			{ SELECTOR_VEHICLE_TO_SPRING_TYPE_CONFIG, "VehicleToSpringTypeConfigID" }, { SELECTOR_VEHICLE_TO_STEERING_CONFIG, "VehicleToSteeringConfigID" },
			{ SELECTOR_VEHICLE_TO_TRANSMISSION, "VehicleToTransmissionID" }, { SELECTOR_VEHICLE_TO_WHEELBASE, "VehicleToWheelbaseID" }
		};

		/// <summary>
		/// One-level dependency chain Year, Make, Model, Sub Model, used by GetPrequisite.
		/// Selectors absent from this dictionary have no prerequisite.
		/// </summary>
		Dictionary<string, string> m_prerequisites = new Dictionary<string, string> {
			{ SELECTOR_MAKE, SELECTOR_YEAR }, { SELECTOR_MODEL, SELECTOR_MAKE }, { SELECTOR_SUBMODEL, SELECTOR_MODEL }
		};

		/// <summary>
		/// IsJoinNeeded always joins these tables, and CheckCoreTables selects their IDs. Vehicle
		/// and every link table are therefore present in any join walk that reaches Vehicle,
		/// whatever is selected.
		/// </summary>
		List<string> m_coreTables = new List<string>{ SELECTOR_VEHICLE, SELECTOR_VEHICLE_TO_BED_CONFIG,
			SELECTOR_VEHICLE_TO_BODY_STYLE_CONFIG, SELECTOR_VEHICLE_TO_BRAKE_CONFIG, SELECTOR_VEHICLE_TO_DRIVE_TYPE, SELECTOR_VEHICLE_TO_ENGINE_CONFIG,
			SELECTOR_VEHICLE_TO_MFR_BODY_CODE, SELECTOR_VEHICLE_TO_SPRING_TYPE_CONFIG, SELECTOR_VEHICLE_TO_STEERING_CONFIG, SELECTOR_VEHICLE_TO_TRANSMISSION,
			SELECTOR_VEHICLE_TO_WHEELBASE
		};

		/// <summary>
		/// For each joinable selector, TableSelector names the parent table it is LEFT JOINed to,
		/// and ColumnSelector names the selector whose ID column carries the link. Vehicle maps to
		/// (Base Vehicle, Base Vehicle), giving ON
		/// [Vehicle].[BaseVehicleID]=[BaseVehicle].[BaseVehicleID]. Each link table maps to
		/// (Vehicle, Vehicle) and joins on VehicleID. Base Vehicle is the only selector without an
		/// entry, because it is the FROM table.
		/// </summary>
		Dictionary<string, AcesSelector.TableColumn> m_joinDetailList = new Dictionary<string, AcesSelector.TableColumn>{
			{ SELECTOR_YEAR, new AcesSelector.TableColumn(SELECTOR_BASE_VEHICLE, SELECTOR_YEAR) },
			{ SELECTOR_MAKE, new AcesSelector.TableColumn(SELECTOR_BASE_VEHICLE, SELECTOR_MAKE) },
			{ SELECTOR_MODEL, new AcesSelector.TableColumn(SELECTOR_BASE_VEHICLE, SELECTOR_MODEL) },
			{ SELECTOR_SUBMODEL, new AcesSelector.TableColumn(SELECTOR_VEHICLE, SELECTOR_SUBMODEL) },

			{ SELECTOR_VEHICLE, new AcesSelector.TableColumn(SELECTOR_BASE_VEHICLE, SELECTOR_BASE_VEHICLE) },

			{ SELECTOR_VEHICLE_TO_BED_CONFIG, new AcesSelector.TableColumn(SELECTOR_VEHICLE, SELECTOR_VEHICLE) },
			{ SELECTOR_VEHICLE_TO_BODY_STYLE_CONFIG, new AcesSelector.TableColumn(SELECTOR_VEHICLE, SELECTOR_VEHICLE) },
			{ SELECTOR_VEHICLE_TO_BRAKE_CONFIG, new AcesSelector.TableColumn(SELECTOR_VEHICLE, SELECTOR_VEHICLE) },
			{ SELECTOR_VEHICLE_TO_DRIVE_TYPE, new AcesSelector.TableColumn(SELECTOR_VEHICLE, SELECTOR_VEHICLE) },
			{ SELECTOR_VEHICLE_TO_ENGINE_CONFIG, new AcesSelector.TableColumn(SELECTOR_VEHICLE, SELECTOR_VEHICLE) },
			{ SELECTOR_VEHICLE_TO_MFR_BODY_CODE, new AcesSelector.TableColumn(SELECTOR_VEHICLE, SELECTOR_VEHICLE) },
			{ SELECTOR_VEHICLE_TO_SPRING_TYPE_CONFIG, new AcesSelector.TableColumn(SELECTOR_VEHICLE, SELECTOR_VEHICLE) },
			{ SELECTOR_VEHICLE_TO_STEERING_CONFIG, new AcesSelector.TableColumn(SELECTOR_VEHICLE, SELECTOR_VEHICLE) },
			{ SELECTOR_VEHICLE_TO_TRANSMISSION, new AcesSelector.TableColumn(SELECTOR_VEHICLE, SELECTOR_VEHICLE) },
			{ SELECTOR_VEHICLE_TO_WHEELBASE, new AcesSelector.TableColumn(SELECTOR_VEHICLE, SELECTOR_VEHICLE) },

			{ SELECTOR_BED_CONFIG, new AcesSelector.TableColumn(SELECTOR_VEHICLE_TO_BED_CONFIG, SELECTOR_BED_CONFIG) },
			{ SELECTOR_BED_TYPE, new AcesSelector.TableColumn(SELECTOR_BED_CONFIG, SELECTOR_BED_TYPE) }, { SELECTOR_BED_LENGTH, new AcesSelector.TableColumn(SELECTOR_BED_CONFIG, SELECTOR_BED_LENGTH) },

			{ SELECTOR_BODY_STYLE_CONFIG, new AcesSelector.TableColumn(SELECTOR_VEHICLE_TO_BODY_STYLE_CONFIG, SELECTOR_BODY_STYLE_CONFIG) },
			{ SELECTOR_BODY_NUM_DOORS, new AcesSelector.TableColumn(SELECTOR_BODY_STYLE_CONFIG, SELECTOR_BODY_NUM_DOORS) },
			{ SELECTOR_BODY_TYPE, new AcesSelector.TableColumn(SELECTOR_BODY_STYLE_CONFIG, SELECTOR_BODY_TYPE) },

			{ SELECTOR_BRAKE_CONFIG, new AcesSelector.TableColumn(SELECTOR_VEHICLE_TO_BRAKE_CONFIG, SELECTOR_BRAKE_CONFIG) },
			{ SELECTOR_FRONT_BRAKE_TYPE, new AcesSelector.TableColumn(SELECTOR_BRAKE_CONFIG, SELECTOR_FRONT_BRAKE_TYPE) },
			{ SELECTOR_REAR_BRAKE_TYPE, new AcesSelector.TableColumn(SELECTOR_BRAKE_CONFIG, SELECTOR_REAR_BRAKE_TYPE) },
			{ SELECTOR_BRAKE_SYSTEM,new AcesSelector.TableColumn(SELECTOR_BRAKE_CONFIG, SELECTOR_BRAKE_SYSTEM) },
			{ SELECTOR_BRAKE_ABS, new AcesSelector.TableColumn(SELECTOR_BRAKE_CONFIG, SELECTOR_BRAKE_ABS) },

			{ SELECTOR_DRIVE_TYPE,new AcesSelector.TableColumn(SELECTOR_VEHICLE_TO_DRIVE_TYPE, SELECTOR_DRIVE_TYPE) },

			{ SELECTOR_ENGINE_CONFIG, new AcesSelector.TableColumn(SELECTOR_VEHICLE_TO_ENGINE_CONFIG, SELECTOR_ENGINE_CONFIG) }, { SELECTOR_ENGINE_BASE, new AcesSelector.TableColumn(SELECTOR_ENGINE_CONFIG, SELECTOR_ENGINE_BASE) },
			{ SELECTOR_ENGINE_DESIGNATION, new AcesSelector.TableColumn(SELECTOR_ENGINE_CONFIG, SELECTOR_ENGINE_DESIGNATION) },
			{ SELECTOR_ENGINE_VERSION, new AcesSelector.TableColumn(SELECTOR_ENGINE_CONFIG, SELECTOR_ENGINE_VERSION) }, { SELECTOR_ENGINE_VIN, new AcesSelector.TableColumn(SELECTOR_ENGINE_CONFIG, SELECTOR_ENGINE_VIN) },

			{ SELECTOR_ENGINE_LITER, new AcesSelector.TableColumn(SELECTOR_ENGINE_BASE, SELECTOR_ENGINE_LITER) }, { SELECTOR_ENGINE_CC, new AcesSelector.TableColumn(SELECTOR_ENGINE_BASE, SELECTOR_ENGINE_CC) },
			{ SELECTOR_ENGINE_CID, new AcesSelector.TableColumn(SELECTOR_ENGINE_BASE, SELECTOR_ENGINE_CID) }, { SELECTOR_ENGINE_CYLINDERS, new AcesSelector.TableColumn(SELECTOR_ENGINE_BASE, SELECTOR_ENGINE_CYLINDERS) },
			{ SELECTOR_ENGINE_BLOCK_TYPE, new AcesSelector.TableColumn(SELECTOR_ENGINE_BASE, SELECTOR_ENGINE_BLOCK_TYPE) },
			{ SELECTOR_ENGINE_BORE_IN, new AcesSelector.TableColumn(SELECTOR_ENGINE_BASE, SELECTOR_ENGINE_BORE_IN) }, { SELECTOR_ENGINE_BORE_METRIC, new AcesSelector.TableColumn(SELECTOR_ENGINE_BASE, SELECTOR_ENGINE_BORE_METRIC) },
			{ SELECTOR_ENGINE_STROKE_IN, new AcesSelector.TableColumn(SELECTOR_ENGINE_BASE, SELECTOR_ENGINE_STROKE_IN) },
			{ SELECTOR_ENGINE_STROKE_METRIC, new AcesSelector.TableColumn(SELECTOR_ENGINE_BASE, SELECTOR_ENGINE_STROKE_METRIC) },

			{ SELECTOR_ASPIRATION, new AcesSelector.TableColumn(SELECTOR_ENGINE_CONFIG, SELECTOR_ASPIRATION) },

			{ SELECTOR_FUEL_DELIVERY_CONFIG, new AcesSelector.TableColumn(SELECTOR_ENGINE_CONFIG, SELECTOR_FUEL_DELIVERY_CONFIG) },
			{ SELECTOR_FUEL_DELIVERY_TYPE, new AcesSelector.TableColumn(SELECTOR_FUEL_DELIVERY_CONFIG, SELECTOR_FUEL_DELIVERY_TYPE) },
			{ SELECTOR_FUEL_DELIVERY_SUB_TYPE, new AcesSelector.TableColumn(SELECTOR_FUEL_DELIVERY_CONFIG, SELECTOR_FUEL_DELIVERY_SUB_TYPE) },
			{ SELECTOR_FUEL_SYSTEM_CONTROL_TYPE, new AcesSelector.TableColumn(SELECTOR_FUEL_DELIVERY_CONFIG, SELECTOR_FUEL_SYSTEM_CONTROL_TYPE) },
			{ SELECTOR_FUEL_SYSTEM_DESIGN, new AcesSelector.TableColumn(SELECTOR_FUEL_DELIVERY_CONFIG, SELECTOR_FUEL_SYSTEM_DESIGN) },
			{ SELECTOR_CYLINDER_HEAD_TYPE, new AcesSelector.TableColumn(SELECTOR_ENGINE_CONFIG, SELECTOR_CYLINDER_HEAD_TYPE) }, { SELECTOR_FUEL_TYPE, new AcesSelector.TableColumn(SELECTOR_ENGINE_CONFIG,	SELECTOR_FUEL_TYPE) },
			{ SELECTOR_IGNITION_SYSTEM_TYPE, new AcesSelector.TableColumn(SELECTOR_ENGINE_CONFIG, SELECTOR_IGNITION_SYSTEM_TYPE) },
			{ SELECTOR_ENGINE_MFR, new AcesSelector.TableColumn(SELECTOR_ENGINE_CONFIG, SELECTOR_ENGINE_MFR) }, { SELECTOR_POWER_OUTPUT, new AcesSelector.TableColumn(SELECTOR_ENGINE_CONFIG, SELECTOR_POWER_OUTPUT) },
			{ SELECTOR_VALVES, new AcesSelector.TableColumn(SELECTOR_ENGINE_CONFIG, SELECTOR_VALVES) },

			{ SELECTOR_MFR_BODY_CODE, new AcesSelector.TableColumn(SELECTOR_VEHICLE_TO_MFR_BODY_CODE, SELECTOR_MFR_BODY_CODE) },

			{ SELECTOR_SPRING_TYPE_CONFIG, new AcesSelector.TableColumn(SELECTOR_VEHICLE_TO_SPRING_TYPE_CONFIG, SELECTOR_SPRING_TYPE_CONFIG) },
			{ SELECTOR_FRONT_SPRING_TYPE, new AcesSelector.TableColumn(SELECTOR_SPRING_TYPE_CONFIG, SELECTOR_FRONT_SPRING_TYPE) }, { SELECTOR_REAR_SPRING_TYPE, new AcesSelector.TableColumn(SELECTOR_SPRING_TYPE_CONFIG, SELECTOR_REAR_SPRING_TYPE) },

			{ SELECTOR_STEERING_CONFIG, new AcesSelector.TableColumn(SELECTOR_VEHICLE_TO_STEERING_CONFIG, SELECTOR_STEERING_CONFIG) },
			{ SELECTOR_STEERING_TYPE,	new AcesSelector.TableColumn(SELECTOR_STEERING_CONFIG, SELECTOR_STEERING_TYPE) },
			{ SELECTOR_STEERING_SYSTEM, new AcesSelector.TableColumn(SELECTOR_STEERING_CONFIG, SELECTOR_STEERING_SYSTEM) },

			{ SELECTOR_TRANSMISSION, new AcesSelector.TableColumn(SELECTOR_VEHICLE_TO_TRANSMISSION, SELECTOR_TRANSMISSION) },
			{ SELECTOR_TRANSMISSION_BASE, new AcesSelector.TableColumn(SELECTOR_TRANSMISSION, SELECTOR_TRANSMISSION_BASE) }, { SELECTOR_TRANSMISSION_MFR_CODE, new AcesSelector.TableColumn(SELECTOR_TRANSMISSION, SELECTOR_TRANSMISSION_MFR_CODE) },
			{ SELECTOR_ELEC_CONTROLLED, new AcesSelector.TableColumn(SELECTOR_TRANSMISSION, SELECTOR_ELEC_CONTROLLED) },
			{ SELECTOR_TRANSMISSION_TYPE, new AcesSelector.TableColumn(SELECTOR_TRANSMISSION_BASE, SELECTOR_TRANSMISSION_TYPE) },
			{ SELECTOR_TRANSMISSION_NUM_SPEEDS, new AcesSelector.TableColumn(SELECTOR_TRANSMISSION_BASE, SELECTOR_TRANSMISSION_NUM_SPEEDS) },
			{ SELECTOR_TRANSMISSION_CONTROL_TYPE, new AcesSelector.TableColumn(SELECTOR_TRANSMISSION_BASE, SELECTOR_TRANSMISSION_CONTROL_TYPE) },
			{ SELECTOR_TRANSMISSION_MFR, new AcesSelector.TableColumn(SELECTOR_TRANSMISSION, SELECTOR_TRANSMISSION_MFR) },

			{ SELECTOR_WHEELBASE, new AcesSelector.TableColumn(SELECTOR_VEHICLE_TO_WHEELBASE, SELECTOR_WHEELBASE) }
		};
		/// <summary>
		/// Join tree rooted at Base Vehicle, walked depth-first by CreateJoinString and
		/// IsJoinNeeded. Each child listed under a key needs a m_joinDetailList entry naming that
		/// key as its parent, or no ON clause is written for it. A selector missing from this tree
		/// is never joined by a walk from Base Vehicle.
		/// </summary>
		Dictionary<string, string[]> m_tableChildren = new Dictionary<string, string[]> {
			{ SELECTOR_BASE_VEHICLE, new string[] {
					SELECTOR_YEAR, SELECTOR_MAKE, SELECTOR_MODEL, SELECTOR_VEHICLE
				}},
			{ SELECTOR_VEHICLE, new string[] {
					SELECTOR_VEHICLE_TO_BED_CONFIG, SELECTOR_VEHICLE_TO_BODY_STYLE_CONFIG, SELECTOR_VEHICLE_TO_BRAKE_CONFIG,
					SELECTOR_VEHICLE_TO_DRIVE_TYPE, SELECTOR_VEHICLE_TO_ENGINE_CONFIG, SELECTOR_VEHICLE_TO_MFR_BODY_CODE,
					SELECTOR_VEHICLE_TO_SPRING_TYPE_CONFIG, SELECTOR_VEHICLE_TO_STEERING_CONFIG, SELECTOR_VEHICLE_TO_TRANSMISSION,
					SELECTOR_VEHICLE_TO_WHEELBASE, SELECTOR_SUBMODEL
				}},
			{ SELECTOR_VEHICLE_TO_BED_CONFIG, new string[] { SELECTOR_BED_CONFIG } },
			{ SELECTOR_VEHICLE_TO_BODY_STYLE_CONFIG, new string[] { SELECTOR_BODY_STYLE_CONFIG } },
			{ SELECTOR_VEHICLE_TO_BRAKE_CONFIG, new string[] { SELECTOR_BRAKE_CONFIG } },
			{ SELECTOR_VEHICLE_TO_DRIVE_TYPE, new string[] { SELECTOR_DRIVE_TYPE } },
			{ SELECTOR_VEHICLE_TO_ENGINE_CONFIG, new string[] { SELECTOR_ENGINE_CONFIG } },
			{ SELECTOR_VEHICLE_TO_MFR_BODY_CODE, new string[] { SELECTOR_MFR_BODY_CODE } },
			{ SELECTOR_VEHICLE_TO_SPRING_TYPE_CONFIG, new string[] { SELECTOR_SPRING_TYPE_CONFIG } },
			{ SELECTOR_VEHICLE_TO_STEERING_CONFIG, new string[] { SELECTOR_STEERING_CONFIG } },
			{ SELECTOR_VEHICLE_TO_TRANSMISSION, new string[] { SELECTOR_TRANSMISSION } },
			{ SELECTOR_VEHICLE_TO_WHEELBASE, new string[] { SELECTOR_WHEELBASE } },
			{ SELECTOR_BED_CONFIG, new string[] {
					SELECTOR_BED_TYPE, SELECTOR_BED_LENGTH
				}},
			{ SELECTOR_BODY_STYLE_CONFIG, new string[] {
					SELECTOR_BODY_NUM_DOORS, SELECTOR_BODY_TYPE
				}},
			{ SELECTOR_BRAKE_CONFIG, new string[] {
					SELECTOR_FRONT_BRAKE_TYPE, SELECTOR_REAR_BRAKE_TYPE, SELECTOR_BRAKE_SYSTEM, SELECTOR_BRAKE_ABS
				}},
			{ SELECTOR_ENGINE_CONFIG, new string[] {
					SELECTOR_ENGINE_DESIGNATION, SELECTOR_ENGINE_VERSION, SELECTOR_ENGINE_VIN, SELECTOR_ASPIRATION, SELECTOR_CYLINDER_HEAD_TYPE,
					SELECTOR_FUEL_TYPE, SELECTOR_IGNITION_SYSTEM_TYPE, SELECTOR_FUEL_DELIVERY_CONFIG, SELECTOR_ENGINE_MFR, SELECTOR_POWER_OUTPUT,
					SELECTOR_VALVES, SELECTOR_ENGINE_BASE
				}},
				{ SELECTOR_ENGINE_BASE, new string[] {
					SELECTOR_ENGINE_LITER, SELECTOR_ENGINE_CC, SELECTOR_ENGINE_CID, SELECTOR_ENGINE_CYLINDERS, SELECTOR_ENGINE_BLOCK_TYPE, SELECTOR_ENGINE_BORE_IN,
					SELECTOR_ENGINE_BORE_METRIC, SELECTOR_ENGINE_STROKE_IN, SELECTOR_ENGINE_STROKE_METRIC
				}},
			{ SELECTOR_FUEL_DELIVERY_CONFIG, new string[] {
					SELECTOR_FUEL_DELIVERY_TYPE, SELECTOR_FUEL_DELIVERY_SUB_TYPE, SELECTOR_FUEL_SYSTEM_CONTROL_TYPE,
					SELECTOR_FUEL_SYSTEM_DESIGN
				}},
			{ SELECTOR_SPRING_TYPE_CONFIG, new string[] {
					SELECTOR_FRONT_SPRING_TYPE, SELECTOR_REAR_SPRING_TYPE
				}},
			{ SELECTOR_STEERING_CONFIG, new string[] {
					SELECTOR_STEERING_SYSTEM, SELECTOR_STEERING_TYPE
				}},
			{ SELECTOR_TRANSMISSION, new string[] {
					SELECTOR_TRANSMISSION_BASE, SELECTOR_TRANSMISSION_MFR_CODE, SELECTOR_ELEC_CONTROLLED, SELECTOR_TRANSMISSION_MFR
				}},
			{ SELECTOR_TRANSMISSION_BASE, new string[] {
					SELECTOR_TRANSMISSION_NUM_SPEEDS, SELECTOR_TRANSMISSION_CONTROL_TYPE, SELECTOR_TRANSMISSION_TYPE
				}}
		};
		AcesSelector.TableColumn[] m_baseQualifiers = new AcesSelector.TableColumn[] { new AcesSelector.TableColumn(SELECTOR_BASE_VEHICLE, SELECTOR_YEAR),
			new AcesSelector.TableColumn(SELECTOR_BASE_VEHICLE, SELECTOR_MAKE), new AcesSelector.TableColumn(SELECTOR_BASE_VEHICLE, SELECTOR_MODEL),
			new AcesSelector.TableColumn(SELECTOR_VEHICLE, SELECTOR_SUBMODEL) };

		/// <summary>
		/// Batteries.Init registers SQLitePCL's native provider and has to run before any SQLite3
		/// call, including Open.
		/// </summary>
		public AcesSelector (string databaseFilepath)
		{
			SQLitePCL.Batteries.Init ();
			SQLite.SQLite3.Open (databaseFilepath, out db);
			m_dbOpen = true;
			m_selectionStrings = new Dictionary<string, string> ();
			m_selectionIDs = new Dictionary<string, int> ();
			// Seeds every selector with empty text and ID 0. Throughout the class, 0 means no
			// selection: GetHeaderIsComplete, GetPrequisite, IsJoinNeeded and CreateWhereString
			// all test for it. A real database ID of 0 therefore reads as unselected.
			foreach (string selector in m_selectorList) {
				m_selectionStrings.Add (selector, "");
				m_selectionIDs.Add (selector, 0);
			}
		}
		~AcesSelector() {
			// The finalizer closes the handle only if Dispose has not already done so.
			if (m_dbOpen)
				SQLite.SQLite3.Close (db);
		}
		public void Dispose() {
			if (m_dbOpen)
				SQLite.SQLite3.Close (db);
			// Clearing the flag keeps the finalizer from closing the same handle a second time.
			m_dbOpen = false;
		}

		public string[] GetHeaders() {
			return m_headerList;
		}

		public bool GetHeaderIsComplete(string header) {
			// A header is complete only when every one of its selectors has a non-zero ID; for
			// General that means Year, Make, Model and Sub Model are all set. An unknown header
			// throws KeyNotFoundException.
			foreach(string selector in m_selectorsInHeader[header]) {
				if (m_selectionIDs [selector] == 0)
					return false;
			}
			return true;
		}
		public void ClearHeader(string header) {
			// Resets only this header's selectors. Selections under other headers and
			// m_nextUserSelectorIndex stay as they are, so GetNextUserSelector does not go back to
			// the cleared selectors.
			foreach(string selector in m_selectorsInHeader[header]) {
				m_selectionIDs [selector] = 0;
				m_selectionStrings [selector] = "";
			}
		}
		public string GetHeaderPrerequisite(string header) {
			// Every header other than General depends on General being complete. General itself,
			// and any header once General is complete, gets null.
			if (!header.Equals (HEADER_GENERAL) && !GetHeaderIsComplete (HEADER_GENERAL))
				return HEADER_GENERAL;
			return null;
		}

		public string[] GetListOfSelectors(string header) {
			return m_selectorsInHeader [header];
		}
		public string GetSelectedValueForSelector(string selector) {
			// Returns the empty string for a selector not yet chosen.
			return m_selectionStrings [selector];
		}

		public void GetListOfOptionsForSelector(string selector, out List<int> idList, out List<string> valueList) {
			// Both lists are created fresh on every call, and idList[i] and valueList[i] describe
			// the same option.
			idList = new List<int>();
			valueList = new List<string>();
			QueryListOfOptions (selector, ref idList, ref valueList);
		}
		// Gets a comma seperated list with the user selection
		public string GetUserSelectionList() {
			// IDs are written in m_selectorList order, with 0 for each unselected selector. With
			// only Year ID 7 and Make ID 3 set, the string starts 7,3,0,0 and has one entry per
			// selector.
			System.Text.StringBuilder queryString = new System.Text.StringBuilder ();
			bool isFirst = true;
			foreach (string selector in m_selectorList) {
				if (isFirst)
					isFirst = false;
				else
					queryString.Append (",");
				queryString.Append (m_selectionIDs[selector]);
			}
			return queryString.ToString ();
		}
		// Takes a comma seperated list of database IDs and parses it to populate the selection lists.
		public void LoadUserSelectionList(string  userSelectionString) {
			// ToList forces int.Parse over every part before any selection changes. A non-numeric
			// or empty part throws FormatException and leaves the state untouched.
			List<int> idList = userSelectionString.Split (',').Select (int.Parse).ToList ();
			// IDs beyond the length of m_selectorList are ignored, and a shorter string leaves the
			// remaining selectors as they were. m_nextUserSelectorIndex is not changed.
			for (int i = 0; i < idList.Count && i < m_selectorList.Count; i++) {
				string selector = m_selectorList [i];
				m_selectionIDs [selector] = idList [i];
				// The display text is read back from the database for every loaded entry,
				// including those with ID 0. An ID with no matching row yields empty text.
				m_selectionStrings [selector] = GetDatabaseValue (selector, idList [i]);
			}
		}
		// Finds which selectors the core tables have been filtered down to.
		public void GetCoreSelectors(ref List<Dictionary<string, int>> idList) {
			// Rows are appended to the caller's list, which is not cleared first.
			CheckCoreTables (ref idList);
		}

		private string GetTableName(string selector) {
			// An alias, when present, is the name the joined table goes by in the query, so column
			// references have to use it instead of the physical table name.
			if (m_tableAliasList.ContainsKey (selector))
				return m_tableAliasList [selector];
			else
				return m_tableList [selector];
		}

		private void CheckCoreTables(ref List<Dictionary<string, int>> idList) {
			// The target Base Vehicle matches no branch below the root. Besides the always-joined
			// core tables, only branches holding a selection are joined, which is just enough for
			// the WHERE conditions to find their tables.
			string queryJoins = CreateJoinString (SELECTOR_BASE_VEHICLE, SELECTOR_BASE_VEHICLE);
			// Passing Base Vehicle excludes only that selector from the conditions, so every other
			// non-zero selection narrows the rows.
			string queryWhere = CreateWhereString (SELECTOR_BASE_VEHICLE);
			
			System.Text.StringBuilder queryBuilderColumns = new System.Text.StringBuilder ();
			bool isFirst = true;
			foreach(string table in m_coreTables){
				if(!isFirst)
					queryBuilderColumns.Append (", ");
				// Builds one qualified ID column per core table, such as [Vehicle].[VehicleID] and
				// [VehicleToBedConfig].[VehicleToBedConfigID]. m_tableList can be used directly
				// because no core table has an alias.
				queryBuilderColumns.Append("[" + m_tableList[table] + "].[" + m_columnIdList[table] + "]");
				isFirst = false;
			}
			
			string mainQuery = "SELECT DISTINCT " + queryBuilderColumns;

			// Base Vehicle is the root of the join tree, so it is the FROM table and every join
			// chains off it.
			string queryFrom = "FROM " + m_tableList [SELECTOR_BASE_VEHICLE];
			
			string queryString = mainQuery + queryFrom + queryJoins + queryWhere;
			// Each distinct combination of core IDs becomes one dictionary. Where a LEFT JOIN
			// found no link row, the column is NULL and ColumnInt reads it as 0.
			QueryConfigOptionsWithQuery (queryString, ref idList);
		}

		/// <summary>
		/// The display text of the current choice for each selector. SetSelection, ClearSelection,
		/// ClearHeader and LoadUserSelectionList keep it in step with m_selectionIDs.
		/// </summary>
		Dictionary<string, string> m_selectionStrings;
		/// <summary>
		/// The current database ID for each selector, 0 when unset. It drives completeness checks,
		/// join pruning and WHERE conditions.
		/// </summary>
		Dictionary<string, int> m_selectionIDs;
		/// <summary>
		/// Connection handle used by every query; the constructor opens it.
		/// </summary>
		SQLitePCL.sqlite3 db;
		/// <summary>
		/// Records whether db still has to be closed by Dispose or the finalizer.
		/// </summary>
		bool m_dbOpen;

		// Allows an optimized and more user friendly selection progression
		string[] m_userSelectors = new string[]{ SELECTOR_YEAR, SELECTOR_MAKE, SELECTOR_MODEL, SELECTOR_SUBMODEL,
			SELECTOR_ENGINE_LITER, SELECTOR_ENGINE_CYLINDERS, SELECTOR_VALVES, SELECTOR_ENGINE_BLOCK_TYPE,
			SELECTOR_ASPIRATION, SELECTOR_FUEL_TYPE, SELECTOR_CYLINDER_HEAD_TYPE, SELECTOR_ENGINE_VERSION,
			SELECTOR_ENGINE_DESIGNATION, SELECTOR_ENGINE_VIN, SELECTOR_ENGINE_MFR, SELECTOR_TRANSMISSION_CONTROL_TYPE,
			SELECTOR_TRANSMISSION_NUM_SPEEDS, SELECTOR_TRANSMISSION_MFR_CODE, SELECTOR_TRANSMISSION_MFR, SELECTOR_DRIVE_TYPE };
		
		/// <summary>
		/// Index into m_userSelectors of the next selector GetNextUserSelector will consider. Every
		/// entry before it has either been handed out or filled in automatically.
		/// </summary>
		int m_nextUserSelectorIndex = 0;
		public string GetNextUserSelector() {
			// Once past the last user selector there is nothing left to ask, so null is returned.
			if (m_nextUserSelectorIndex == m_userSelectors.Length)
				return null;
			string returnString = m_userSelectors [m_nextUserSelectorIndex];
			// The index advances before the option query, so a selector that gets filled in is
			// already behind the index when the recursive call runs.
			m_nextUserSelectorIndex++;
			List<int> optionIDs;
			List<string> optionValues;
			// Options are filtered by all current selections, so the count reflects what the
			// earlier choices still allow.
			GetListOfOptionsForSelector (returnString, out optionIDs, out optionValues);
			// A single option is selected automatically and the method moves on; zero options
			// still return the selector. For example, after Year, Make and Model are chosen, if
			// only one Sub Model fits it is set and Engine Liters is checked next. The recursion
			// goes no deeper than the number of remaining entries.
			if (optionIDs.Count == 1) {
				SetSelection (returnString, optionIDs [0], optionValues [0]);
				return GetNextUserSelector ();
			}
			return returnString;
		}
		public string GetPreviousUserSelector() {
			// At index 0 nothing has been handed out, and at index 1 only the first selector has,
			// so there is no earlier selector to return to.
			if (m_nextUserSelectorIndex == 0 || m_nextUserSelectorIndex == 1)
				return null;

			int selectionIndex = m_nextUserSelectorIndex - 1;
			// Clears the selector currently offered to the user, which is the last one handed out.
			ClearSelection (m_userSelectors [selectionIndex]);
			string retrunString = "";
			List<int> optionCount;
			// Steps back one selector at a time, clearing each and counting its options again now
			// that later choices are cleared. Selectors with a single option were filled in
			// automatically, so they are passed over until a real choice or the first selector is
			// reached. The returned selector is cleared too, so the user picks it again.
			do {
				selectionIndex--;
				retrunString = m_userSelectors [selectionIndex];
				ClearSelection (retrunString);
				optionCount = new List<int>();
				List<string> valueList = new List<string>();
				GetListOfOptionsForSelector (retrunString, out optionCount, out valueList);
			} while(optionCount.Count == 1 && selectionIndex != 0);

			// Example: at index 5, with Engine Liters offered and Sub Model filled in
			// automatically, entry 4 is cleared, then 3 (one option, continue), then 2. Model has
			// several options, so the loop stops there, the index becomes 3 and Model is returned.
			// The next GetNextUserSelector call then offers Sub Model.
			m_nextUserSelectorIndex = selectionIndex + 1;
			
			return retrunString;
		}
		public void SetSelection(string selector, int selectionId, string selectionValue){
			// Writes only when the ID changes, so repeating the same ID with different text keeps
			// the old text. Prerequisites and dependent selections are neither checked nor cleared
			// here.
			if (m_selectionIDs [selector] != selectionId) {
				m_selectionStrings [selector] = selectionValue;
				m_selectionIDs [selector] = selectionId;
			}
		}
		private void ClearSelection(string selector) {
			//Allow a selector to reset it's selection
			m_selectionStrings[selector] = "";
			m_selectionIDs[selector] = 0;
		}

		// Returns a selector that needs to be filled before this selector makes any sense
		public string GetPrequisite(string selector) {
			// Checks one level only: Sub Model reports Model when Model is unset, even if Year is
			// also unset. Following the chain further takes another call with the returned
			// selector.
			if (m_prerequisites.ContainsKey (selector)) {
				string prerequisite = m_prerequisites [selector];
				if (m_selectionIDs [prerequisite] == 0)
					return prerequisite;
			}
			return null;
		}

		public string GetSelectionForSelector(string selector) {
			// Gives the same result as GetSelectedValueForSelector.
			return m_selectionStrings [selector];
		}

		private string GetColumnIdForParentTable(string selector) {
			// Returns the linking column on the parent side of a join. It falls back to the
			// selector's own ID column when both sides share the name, as BedConfigID does in
			// VehicleToBedConfig and BedConfig.
			if (m_parentColumnIdList.ContainsKey (selector))
				return m_parentColumnIdList [selector];
			else
				return m_columnIdList [selector];
		}

		// A branch is joined only when it holds the queried selector, a selection or a core table: SQLite joins at most 64 tables
		private bool IsJoinNeeded(string selector, string target) {
			// A table is needed if it is the queried selector, a core table or currently selected.
			// For target Engine Liters, Vehicle To Engine Config is core, and Engine Config and
			// Engine Base are needed because a descendant is the target. Fuel Delivery Config is
			// joined only if one of its children is selected.
			if (selector.Equals (target) || m_coreTables.Contains (selector) || (m_selectionIDs.ContainsKey (selector) && m_selectionIDs [selector] != 0))
				return true;
			// Otherwise a table is still needed when any descendant is, so the parents named in a
			// child's ON clause stay in the query.
			if (m_tableChildren.ContainsKey (selector)) {
				foreach (string childTable in m_tableChildren[selector]) {
					if (IsJoinNeeded (childTable, target))
						return true;
				}
			}
			return false;
		}

		private string CreateJoinString(string selector, string target) {
			string queryString = "";
			// Create the left joins needed 
			if (m_joinDetailList.ContainsKey (selector)) {
				// Base Vehicle, the only selector without a join entry, writes no clause here and
				// only passes the walk on to its children.
				TableColumn parentTable = m_joinDetailList [selector];
				string selectorTable = m_tableList [selector];
				// The link column comes from ColumnSelector, not from the selector itself. Vehicle
				// links on BaseVehicleID, each link table on VehicleID, and Year on YearID.
				string selectorColumn = m_columnIdList [parentTable.ColumnSelector];
				string selectorTableName = GetTableName (selector);
				string tableAlias = "";
				if (m_tableAliasList.ContainsKey (selector))
					tableAlias = " AS " + m_tableAliasList [selector];
				// The parent side uses GetTableName, so a child of an aliased table would refer to
				// that alias.
				string parentTableName = GetTableName (parentTable.TableSelector);
				
				string parentColumn = GetColumnIdForParentTable(parentTable.ColumnSelector);
				
				// For Front Brake Type this joins [BrakeType] AS FrontBrakeType ON
				// [FrontBrakeType].[BrakeTypeID]=[BrakeConfig].[FrontBrakeTypeID]. The child is
				// named by its alias in the condition and the parent column comes from
				// GetColumnIdForParentTable.
				queryString = queryString + 
					" LEFT JOIN [" + selectorTable + "] " + tableAlias +
					" ON [" + selectorTableName + "].[" + selectorColumn +
						"]=[" + parentTableName + "].[" + parentColumn + "]";
			}
			// Recursive call for any children of this table
			if (m_tableChildren.ContainsKey (selector)) {
				// Children are written after their parent's clause because each child's ON
				// condition names the parent, which has to appear earlier in the join chain. A
				// child that is pruned takes its whole subtree with it.
				foreach (string childTable in m_tableChildren[selector]) {
					if (IsJoinNeeded (childTable, target))
						queryString += CreateJoinString (childTable, target);
				}
			}
			// The string is empty when the selector has no join entry and no child is needed.
			return queryString;
		}

		private string CreateWhereString(string selector) {
			string queryString = "";
			
			// Each non-zero selection other than the queried selector becomes one equality
			// condition. Leaving the queried selector out lets its list show every alternative the
			// other choices allow, not just the current one.
			foreach(System.Collections.Generic.KeyValuePair<string, int> pair in m_selectionIDs) {
				if (pair.Value != 0 && !pair.Key.Equals (selector)) {
					// The first condition opens the clause with WHERE; every later one is prefixed
					// with And.
					queryString += (queryString.Equals ("") ? " WHERE " : " And ");
					string tableName;
					// When the queried selector is Year, Make, Model or Vehicle,
					// QueryListOfOptions joins only that table's own subtree, so conditions are
					// written against BaseVehicle's columns. For example, querying Make with Year
					// ID 7 gives WHERE [BaseVehicle].[YearID]=7.
					if(Array.IndexOf(m_tableChildren [SELECTOR_BASE_VEHICLE], selector) != -1)
						tableName = m_tableList[SELECTOR_BASE_VEHICLE];
					else
						tableName = GetTableName(pair.Key);
					string columnId = m_columnIdList [pair.Key];
					queryString +="["+tableName+"].[" + columnId + "]=" + pair.Value;
				}
			}
			// If the queried selector is the only one set, the string is empty and the query
			// returns every row the joins reach.
			return queryString;
		}

		// Queries the database to get a single value
		private string GetDatabaseValue(string selector, int id) {
			
			// This is a single-table lookup, so the physical name from m_tableList is used without
			// an alias. For example, Front Brake Type ID 4 runs SELECT [BrakeType].[BrakeTypeName]
			// FROM BrakeType WHERE [BrakeTypeID]=4.
			string tableName = m_tableList[selector];
			string columnName = m_columnValueList [selector];
			string columnID = m_columnIdList [selector];
			
			string sqlQuery = "SELECT [" + tableName + "].[" + columnName + "] FROM " + tableName
				+ " WHERE [" + columnID + "]=" + id;
			
			SQLitePCL.sqlite3_stmt stmt = SQLite.SQLite3.Prepare2 (db, sqlQuery);
			// Only the first result row is stepped to, which is all this lookup reads.
			SQLite.SQLite3.Result result = SQLite.SQLite3.Step (stmt);
			String returnValue = "";
			// With no row, the result stays the empty string. Unlike QueryListOfOptions, the text
			// is not trimmed and Power Output gets no kilowatt suffix, so restored text can differ
			// from the option text shown before.
			if (result == SQLite.SQLite3.Result.Row)
				returnValue = SQLite.SQLite3.ColumnString(stmt, 0);
			// The statement is finalized whether or not a row was found.
			SQLite.SQLite3.Finalize (stmt);
			return returnValue;
		}
		
		private void QueryConfigOptionsWithQuery(string queryString, ref List<Dictionary<string, int>> idList) {

			// Each result row becomes one dictionary keyed by selector name.
			SQLitePCL.sqlite3_stmt stmt = SQLite.SQLite3.Prepare2 (db, queryString);
			SQLite.SQLite3.Result result = SQLite.SQLite3.Step (stmt);
			int id = 0;
			while (result == SQLite.SQLite3.Result.Row)
			{
				id++;
				Dictionary<string, int> dictionary = new Dictionary<string, int>();
				int columnCounter = 0;
				// The column loop ends when ColumnName returns null past the last column, so no
				// column count is needed.
				while (SQLite.SQLite3.ColumnName(stmt, columnCounter) != null) {
					string columnName = SQLite.SQLite3.ColumnName (stmt, columnCounter);
					// Maps a column name back to its selector. A name with no match stays as the
					// raw column name, and where several selectors share a name a later match
					// overwrites an earlier one. Each core column from CheckCoreTables appears
					// only once in m_columnIdList.
					foreach (KeyValuePair<string, string> pair in m_columnIdList) {
						if (pair.Value.Equals (columnName))
							columnName = pair.Key;
					}
					int columnID = SQLite.SQLite3.ColumnInt(stmt, columnCounter);
					// Add would throw if two columns mapped to the same key; the core columns all
					// map to different selectors.
					dictionary.Add(columnName, columnID);
					columnCounter++;
				}
				result = SQLite.SQLite3.Step (stmt);
				idList.Add (dictionary);
			}
			// The statement is finalized after the last row, and idList keeps every dictionary
			// already added.
			result = SQLite.SQLite3.Finalize (stmt);
		}

		// Gets a list of all selections for a selector
		private void QueryListOfOptions(string selector, ref List<int> idList, ref List<string> valueList) {

			// For base vehicle we dont need any joins because tables other than ymmsm cant be queried
			string selectorForJoins = (Array.IndexOf (m_tableChildren [SELECTOR_BASE_VEHICLE], selector) != -1) ? selector : SELECTOR_BASE_VEHICLE;
			// When the join walk starts at the selector itself, only its own clause and subtree
			// are written. When it starts at Base Vehicle, IsJoinNeeded keeps just the branches
			// that lead to the selector, a selection or a core table.
			string queryJoins = CreateJoinString (selectorForJoins, selector);
			// CreateWhereString applies the same Year, Make, Model, Vehicle test to decide whether
			// its conditions name BaseVehicle columns.
			string queryWhere = CreateWhereString (selector);

			// The name is alias-aware, so Rear Brake Type reads its columns from RearBrakeType
			// rather than the shared BrakeType table.
			string tableName = GetTableName(selector);
			string columnName = m_columnIdList [selector];
			// columnValue is both the displayed text and the sort key of the option list.
			string columnValue = m_columnValueList [selector];
			// This is VERY hacky, but I couldn't figure out a way to create an ( SELECT DISTINCT ... ) WHERE
			// statement in C# so I used this order by inside a select distinct because that is the furthest
			// inside SELECT DISTINCT that order by will allow
			
			string sqlQuery = "SELECT DISTINCT [" + tableName + "].[" + columnName + "]" +
				" ,[" + tableName + "].[" + columnValue + "]";
			
			// Power Output adds the kilowatt column as a third result, which is read back at index
			// 2 below.
			if (selector.Equals (SELECTOR_POWER_OUTPUT))
				sqlQuery += ", [" + tableName + "].["+ COLUMN_POWER_OUTPUT_KILLOWATT +"]";
			// For Engine Liters with only Year set, the query selects EngineLiterID and
			// EngineLiterName. It joins Year plus the chain Vehicle, Vehicle To Engine Config,
			// Engine Config and Engine Base, adds WHERE [Year].[YearID]=id, and orders by
			// EngineLiterName.
			sqlQuery += " FROM BaseVehicle" + queryJoins + queryWhere +
				" ORDER BY [" + tableName + "].[" + columnValue + "]";

			SQLitePCL.sqlite3_stmt stmt = SQLite.SQLite3.Prepare2 (db, sqlQuery);
			SQLite.SQLite3.Result result = SQLite.SQLite3.Step (stmt);
			while (result == SQLite.SQLite3.Result.Row)
			{
				// A LEFT JOIN can leave a vehicle with no row in the selector's table. Its NULL ID
				// reads as 0 through ColumnInt, and the null coalescing turns missing text into
				// the empty string, so such a row appears as an option with ID 0.
				int selectionID = SQLite.SQLite3.ColumnInt(stmt, 0);
				string stringValue = SQLite.SQLite3.ColumnString(stmt, 1) ?? "";
				idList.Add (selectionID);
				// Trimming happens before the Power Output suffix, so a horsepower value of 150
				// with 112 kilowatts becomes 150 hp 112 kw/h.
				stringValue = stringValue.Trim();
				if(selector.Equals(SELECTOR_POWER_OUTPUT))
					stringValue = stringValue + " hp " + SQLite.SQLite3.ColumnString(stmt, 2) + " kw/h";
				// valueList grows in step with idList, so index i in both lists describes one
				// option.
				valueList.Add (stringValue);
				
				result = SQLite.SQLite3.Step (stmt);
			}
			// The statement is finalized only after every row has been read.
			result = SQLite.SQLite3.Finalize (stmt);
		}
		/// <summary>
		/// The pair stored in m_joinDetailList: TableSelector is the parent table's selector, and
		/// ColumnSelector is the selector whose ID column links child to parent. CreateJoinString
		/// reads both to build one ON clause.
		/// </summary>
		class TableColumn {
			public TableColumn(string tableselector, string columnselector) {
				TableSelector = tableselector;
				ColumnSelector = columnselector;
			}
			public string TableSelector;
			public string ColumnSelector;
		}

	}
}
