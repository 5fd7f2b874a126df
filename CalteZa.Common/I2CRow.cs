namespace CalteZa.Common
{
    /// <summary>
    /// One editable table row. Each string column is paired with a flag saying whether it may be
    /// edited, and every flag starts false, so all columns are editable until a caller marks them
    /// otherwise. Strings default to null until assigned.
    /// </summary>
    public class I2CRow
    {
        /// <summary>
        /// InstanceId has no read-only flag, unlike most of the other string columns.
        /// </summary>
        private string instanceId;
        private string description;
        private bool descriptionReadOnly;       // Helper to say whether this column is read-only or read-write
        /// <summary>
        /// Addresses and lengths are held as raw text, so no parsing or range check happens in this
        /// class.
        /// </summary>
        private string i2CAddress;
        private bool i2cAddressReadOnly;        // Helper to say whether this column is read-only or read-write
        private string i2cLength;
        private bool i2cLengthReadOnly;         // Helper to say whether this column is read-only or read-write
        private string processor;
        private bool processorReadOnly;         // Helper to say whether this column is read-only or read-write
        private string coefBlockStart;
        private bool coefBlockStartReadOnly;    // Helper to say whether this column is read-only or read-write
        private string coefBlockLength;
        private bool coefBlockLengthReadOnly;   // Helper to say whether this column is read-only or read-write
        private string dataBlockStart;
        private bool dataBlockStartReadOnly;    // Helper to say whether this column is read-only or read-write
        private string dataBlockLength;
        private bool dataBlockLengthReadOnly;   // Helper to say whether this column is read-only or read-write
        private string handlerFunction;
        private bool handlerFunctionReadOnly;   // Helper to say whether this column is read-only or read-write
        private string i2cBook;
        private bool i2cBookReadOnly;           // Helper to say whether this column is read-only or read-write
        private string i2cPage;
        private bool i2cPageReadOnly;           // Helper to say whether this column is read-only or read-write
        private string i2cRegister;
        private bool i2cRegisterReadOnly;       // Helper to say whether this column is read-only or read-write
        /// <summary>
        /// These two int members have no read-only flag and read as 0 until set.
        /// </summary>
        private int i2cInterface;
        private int symbolIndex;

        // Properties for each member object
        public string InstanceId
        {
            get { return instanceId; }
            set { instanceId = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Any text is accepted, including null or an empty string; unlike the I2CAddressTable
        /// indexer, nothing here throws.
        /// </summary>
        public string I2CAddress
        {
            get { return i2CAddress; }
            set { i2CAddress = value; }
        }

        public string I2CLength
        {
            get { return i2cLength; }
            set { i2cLength = value; }
        }

        public string Processor
        {
            get { return processor; }
            set { processor = value; }
        }

        /// <summary>
        /// Start and length values for each block are stored independently, so nothing here keeps a
        /// start and its length consistent with each other.
        /// </summary>
        public string CoefBlockStart
        {
            get { return coefBlockStart; }
            set { coefBlockStart = value; }
        }

        public string CoefBlockLength
        {
            get { return coefBlockLength; }
            set { coefBlockLength = value; }
        }

        public string DataBlockStart
        {
            get { return dataBlockStart; }
            set { dataBlockStart = value; }
        }

        public string DataBlockLength
        {
            get { return dataBlockLength; }
            set { dataBlockLength = value; }
        }

        public string HandlerFunction
        {
            get { return handlerFunction; }
            set { handlerFunction = value; }
        }

        /// <summary>
        /// Book, page and register are separate columns, each with its own read-only flag, so one
        /// can be locked while the others stay editable.
        /// </summary>
        public string I2CBook
        {
            get { return i2cBook; }
            set { i2cBook = value; }
        }

        public string I2CPage
        {
            get { return i2cPage; }
            set { i2cPage = value; }
        }

        public string I2CRegister
        {
            get { return i2cRegister; }
            set { i2cRegister = value; }
        }

        public int I2CInterface
        {
            get { return i2cInterface; }
            set { i2cInterface = value; }
        }

        public int SymbolIndex
        {
            get { return symbolIndex; }
            set { symbolIndex = value; }
        }

        /// <summary>
        /// The setters only store the flag and never block writes to the matching value property;
        /// any locking is up to callers.
        /// </summary>
        public bool DescriptionReadOnly
        {
            get { return descriptionReadOnly; }
            set { descriptionReadOnly = value; }
        }

        public bool I2CAddressReadOnly
        {
            get { return i2cAddressReadOnly; }
            set { i2cAddressReadOnly = value; }
        }
        
        public bool I2CLengthReadOnly
        {
            get { return i2cLengthReadOnly; }
            set { i2cLengthReadOnly = value; }
        }

        public bool ProcessorReadOnly
        {
            get { return processorReadOnly; }
            set { processorReadOnly = value; }
        }

        public bool CoefBlockStartReadOnly
        {
            get { return coefBlockStartReadOnly; }
            set { coefBlockStartReadOnly = value; }
        }

        public bool CoefBlockLengthReadOnly
        {
            get { return coefBlockLengthReadOnly; }
            set { coefBlockLengthReadOnly = value; }
        }

        public bool DataBlockStartReadOnly
        {
            get { return dataBlockStartReadOnly; }
            set { dataBlockStartReadOnly = value; }
        }
        
        public bool DataBlockLengthReadOnly
        {
            get { return dataBlockLengthReadOnly; }
            set { dataBlockLengthReadOnly = value; }
        }

        public bool HandlerFunctionReadOnly
        {
            get { return handlerFunctionReadOnly; }
            set { handlerFunctionReadOnly = value; }
        }

        public bool I2CBookReadOnly
        {
            get { return i2cBookReadOnly; }
            set { i2cBookReadOnly = value; }
        }

        public bool I2CPageReadOnly
        {
            get { return i2cPageReadOnly; }
            set { i2cPageReadOnly = value; }
        }

        public bool I2CRegisterReadOnly
        {
            get { return i2cRegisterReadOnly; }
            set { i2cRegisterReadOnly = value; }
        }
    }
}
