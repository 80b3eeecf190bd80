namespace SkyConnect
{
    /// <summary>
    /// Maps one control function to the events and values that drive it, in the mode given by
    /// FunctionMode.
    /// </summary>
    public class SkyFunction
    {
        /// <summary>
        /// Function ID
        /// </summary>
        public uint Id { get; set; }
        /// <summary>
        /// Function category
        /// </summary>
        public string Category { get; set; }
        /// <summary>
        /// Function name
        /// </summary>
        public string Function { get; set; }
        // Complex definitions
        /// <summary>
        /// Data Definition to update
        /// </summary>
        public DataDefinition DataDef { get; set; }
        /// <summary>
        /// Mode of function
        /// </summary>
        public SkyFunctionMode FunctionMode { get; set; }
        /// <summary>
        /// Used in combined definitions that not neet a variable to set
        /// </summary>
        public bool FakeFunction { get; set; } = false;
        // Event definitions
        /// <summary>
        /// Event ON name
        /// </summary>
        public string EventOn { get; set; }
        /// <summary>
        /// Event OFF name
        /// </summary>
        public string EventOff { get; set; }
        /// <summary>
        /// Event UP name
        /// </summary>
        public string EventUp { get; set; }
        /// <summary>
        /// Event DOWN name
        /// </summary>
        public string EventDown { get; set; }
        /// <summary>
        /// Event Toggle name
        /// </summary>
        public string EventToggle { get; set; }
        /// <summary>
        /// Event SET name
        /// </summary>
        public string EventSet { get; set; }
        // Values: Up to 5
        /// <summary>
        /// Value ON. Only for set mode
        /// </summary>
        public object ValueOn { get; set; }
        /// <summary>
        /// Value OFF. Only for set mode
        /// </summary>
        public object ValueOff { get; set; }
        /// <summary>
        /// Value Min.
        /// </summary>
        public object ValueMin { get; set; }
        /// <summary>
        /// Value Max.
        /// </summary>
        public object ValueMax { get; set; }
        /// <summary>
        /// Value Step.
        /// </summary>
        public object ValueStep { get; set; }

        // Events like set
        public string EventSync { get; set; }
        /// <summary>
        /// Pairs with EventSync to keep this function in line with another source.
        /// </summary>
        public string SyncFrom { get; set; }
    }
}
