/*
 * Looks up module names for a set of vehicle attribute IDs in a SQLite table. The caller passes
 * dictionaries that map attribute names to IDs. CreateQuery groups the distinct IDs under each
 * known name and builds a SELECT DISTINCT on the Modules column, with one filter clause per
 * non-empty group. GetModuleList runs that query, splits each comma-separated Modules value and
 * collects unique names in first-seen order. The connection opened in the constructor is shared by
 * every query and is closed by Dispose, or by the finalizer if Dispose is never called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using SQLitePCL;

namespace aces_browser
{
    public class VehicleToModule : IDisposable
    {
        private static string TABLE_NAME = "_VEHICLE_MODULE_LIST_";

        /// <summary>
        /// Each column holds the ID of one vehicle attribute, and the query treats a NULL in it as
        /// matching any requested ID.
        /// </summary>
        private static string COLUMN_VEHICLE_ID = "VehicleId";
        private static string COLUMN_VEHICLE_TO_BED_CONFIG_ID = "VehicleToBedConfigId";
        private static string COLUMN_VEHICLE_TO_BODY_STYLE_CONFIG_ID = "VehicleToBodyStyleConfigId";
        private static string COLUMN_VEHICLE_TO_BRAKE_CONFIG_ID = "VehicleToBrakeConfigId";
        private static string COLUMN_VEHICLE_TO_DRIVE_TYPE_ID = "VehicleToDriveTypeId";
        private static string COLUMN_VEHICLE_TO_ENGINE_CONFIG_ID = "VehicleToEngineConfigId";
        private static string COLUMN_VEHICLE_TO_MFR_BODY_CODE_ID = "VehicleToMfrBodyCodeId";
        private static string COLUMN_VEHICLE_TO_SPRING_TYPE_ID = "VehicleToSpringTypeId";
        private static string COLUMN_VEHICLE_TO_STEERING_CONFIG_ID = "VehicleToSteeringConfigId";
        private static string COLUMN_VEHICLE_TO_TRANSMISSION_ID = "VehicleToTransmissionId";
        private static string COLUMN_VEHICLE_TO_WHEEL_BASE_ID = "VehicleToWheelbaseId";

        private static string COLUMN_MODULES = "Modules";
        private static string COLUMN_VEHICLE_VARS = "VehicleVars";
        private static string COLUMN_COMMENTS = "Comments";

        /// <summary>
        /// Native connection handle, valid from the constructor until Dispose or finalization
        /// closes it.
        /// </summary>
        private sqlite3 m_db;

        public VehicleToModule(string databaseFilepath)
        {
            SQLite.SQLite3.Open(databaseFilepath, out m_db);
        }

        ~VehicleToModule()
        {
            SQLite3.Close(m_db);
        }

        public void Dispose()
        {
            SQLite3.Close(m_db);
            // With finalization suppressed, the finalizer cannot close the already closed handle a
            // second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Builds a comma-separated list: "" with 5 gives "5", then "5" with 7 gives "5,7". A null
        /// idString throws on Equals.
        /// </summary>
        private string AddIdToString(string idString, int newId)
        {
            if (!(idString.Equals("")))
            {
                idString = idString + ",";              
            }
            idString = idString + newId;
            return idString;
        }
        private string CreateQuery(List<Dictionary<String, int>> vehicleIdList)
        {
            // These keys decide which input names are accepted, and each list collects the IDs
            // requested for that attribute.
            Dictionary<string, List<int>> vehicleToIdDictionary = new Dictionary<string, List<int>>();
            vehicleToIdDictionary.Add("Vehicle", new List<int>());
            vehicleToIdDictionary.Add("Vehicle To Bed Config", new List<int>());
            vehicleToIdDictionary.Add("Vehicle To Body Style Config", new List<int>());
            vehicleToIdDictionary.Add("Vehicle To Brake Config", new List<int>());
            vehicleToIdDictionary.Add("Vehicle To Drive Type", new List<int>());
            vehicleToIdDictionary.Add("Vehicle To Engine Config", new List<int>());
            vehicleToIdDictionary.Add("Vehicle To Manufacturer Body Code", new List<int>());
            vehicleToIdDictionary.Add("Vehicle To Spring Type Config", new List<int>());
            vehicleToIdDictionary.Add("Vehicle To Steering Config", new List<int>());
            vehicleToIdDictionary.Add("Vehicle To Transmission", new List<int>());
            vehicleToIdDictionary.Add("Vehicle To Wheelbase", new List<int>());

            // Uses the same keys as vehicleToIdDictionary, so every accepted name resolves to a
            // column.
            Dictionary<string, string> tableToColumn = new Dictionary<string, string>();
            tableToColumn.Add("Vehicle", COLUMN_VEHICLE_ID);
            tableToColumn.Add("Vehicle To Bed Config", COLUMN_VEHICLE_TO_BED_CONFIG_ID);
            tableToColumn.Add("Vehicle To Body Style Config", COLUMN_VEHICLE_TO_BODY_STYLE_CONFIG_ID);
            tableToColumn.Add("Vehicle To Brake Config", COLUMN_VEHICLE_TO_BRAKE_CONFIG_ID);
            tableToColumn.Add("Vehicle To Drive Type", COLUMN_VEHICLE_TO_DRIVE_TYPE_ID);
            tableToColumn.Add("Vehicle To Engine Config", COLUMN_VEHICLE_TO_ENGINE_CONFIG_ID);
            tableToColumn.Add("Vehicle To Manufacturer Body Code", COLUMN_VEHICLE_TO_MFR_BODY_CODE_ID);
            tableToColumn.Add("Vehicle To Spring Type Config", COLUMN_VEHICLE_TO_SPRING_TYPE_ID);
            tableToColumn.Add("Vehicle To Steering Config", COLUMN_VEHICLE_TO_STEERING_CONFIG_ID);
            tableToColumn.Add("Vehicle To Transmission", COLUMN_VEHICLE_TO_TRANSMISSION_ID);
            tableToColumn.Add("Vehicle To Wheelbase", COLUMN_VEHICLE_TO_WHEEL_BASE_ID);

            foreach (Dictionary<string, int> dict in vehicleIdList)
            {
                foreach (KeyValuePair<string, int> entry in dict)
                {
                    // Names not in the table are skipped and repeated IDs are dropped, so each
                    // list holds distinct IDs in first-seen order.
                    if (vehicleToIdDictionary.ContainsKey(entry.Key) && !(vehicleToIdDictionary[entry.Key].Contains(entry.Value)))
                    {
                        vehicleToIdDictionary[entry.Key].Add(entry.Value);
                    }
                }
            }

            string query = "SELECT DISTINCT " + COLUMN_MODULES + " FROM " + TABLE_NAME + " WHERE ";
            int idCount = 0;

            // Groups are joined with AND, and within a group a row matches if its column is one of
            // the IDs or NULL. For example, [{"Vehicle":5},{"Vehicle":7,"Vehicle To Drive
            // Type":2}] yields the clauses (VehicleId IN (5,7) OR VehicleId IS NULL) and
            // (VehicleToDriveTypeId IN (2) OR VehicleToDriveTypeId IS NULL).
            foreach (KeyValuePair<string, List<int>> entry in vehicleToIdDictionary)
            {
                if (entry.Value.Count != 0)
                {
                    if (idCount != 0)
                    {
                        query += " AND ";
                    }
                    String values = String.Join(",", entry.Value.ToArray());
                    query = query + "(" + tableToColumn[entry.Key] + " IN (" + values + ")" + " OR " + tableToColumn[entry.Key] + " IS NULL" + ")";
                    idCount++;
                }
            }
            // With no IDs at all, the query ends "WHERE 1", so it matches every row and an empty
            // or unrecognised input returns all modules.
            return idCount == 0 ? query + "1" : query;
        }

        public List<string> GetModuleList(List<Dictionary<string, int>> vehicleIdList)
        {
            string query = CreateQuery(vehicleIdList);
            var statement = SQLite3.Prepare2(m_db, query);

            var result = SQLite3.Step(statement);
            List<string> modules = new List<string>();

            while (result == SQLite3.Result.Row)
            {
                // Each row's Modules text is split on commas without trimming, and names already
                // collected are skipped. Rows "A,B" and "B,C" give [A, B, C].
                string[] results = SQLite3.ColumnString(statement, 0).Split(',');
                for (int i = 0; i < results.Length; i++)
                {
                    if (!modules.Contains(results[i]))
                    {
                        modules.Add(results[i]);
                    }
                }
                result = SQLite3.Step(statement);
            }
            // Releases the prepared statement, which has to happen before the connection is
            // closed.
            result = SQLite3.Finalize(statement);
            return modules;
        }
    }
}
