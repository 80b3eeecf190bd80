/*
 * Defines two SimConnect descriptor classes: DataDefinition, which carries one data item's request
 * settings with defaults and keeps received values in Values, and EventDefinition, an id and name
 * pair with one uint payload. DataValue turns only the first received value into text.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using static SkyConnect.SkyConnector;
using Microsoft.FlightSimulator.SimConnect;
using Microsoft.AspNetCore.Html;
using System.Collections.Concurrent;

namespace SkyConnect
{
    public class DataDefinition
    {
        public uint Id { get; set; }
        public string Name { get; set; }
        public string Units { get; set; }
        public uint ObjectId { get; set; }
        
        // Field for object type definition from String
        public string ObjectType { get; set; } = "int";

        public SIMCONNECT_DATATYPE DataType { get; set; } = SIMCONNECT_DATATYPE.INT32;
        public bool Settable { get; set; }
        public SIMCONNECT_PERIOD Period { get; set; } = SIMCONNECT_PERIOD.SIM_FRAME;
        public uint PeriodInterval { get; set; } = 10;
        public SIMCONNECT_DATA_REQUEST_FLAG RequestFlag { get; set; } = SIMCONNECT_DATA_REQUEST_FLAG.CHANGED;
        public string DataRef { get; set; }
        public double Multiplier { get; set; } = 1;
        // Dynamic object for data in request data
        public object[] Values { get; set; }
        public int Size { get; set; }

        public string DataValue
        {
            get
            {
                // With Values null or empty the getter returns an empty string rather than
                // throwing.
                if (Values != null && Values.Length > 0)
                {
                    // ToLower makes the match case-insensitive, so "String" or "STRING" also take
                    // the StringStruct branch; any other ObjectType uses ToString, so a boxed 42
                    // gives "42".
                    if (ObjectType.ToLower() == "string")
                        return ((StringStruct)Values[0]).value;
                    else
                        return Values[0].ToString();
                }
                else
                    return "";
            }
            
        }
    }

    public class EventDefinition
    {
        public uint Id { get; set; }
        public string Name { get; set; }
        public uint dwData { get; set; }
    }
}
