namespace Seagull.Services.PrintScheduler
{
    /// <summary>
    /// Print setup overrides sent with a document; unset values leave the document's own setup.
    /// </summary>
    public class PrintSetup
    {
        private bool _reloadTextDatabaseFields;

        public PrintSetup()
        {
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public PrintSetup(PrintSetup source)
        {
            Printer = source.Printer;
            CopiesPerSerialNumber = source.CopiesPerSerialNumber;
            SerialNumbers = source.SerialNumbers;
            RecordRange = source.RecordRange;
            StartingPosition = source.StartingPosition;
            _reloadTextDatabaseFields = source._reloadTextDatabaseFields;
            ReloadTextDatabasePropertyChanged = source.ReloadTextDatabasePropertyChanged;
        }

        /// <summary>
        /// The printer to print on; empty keeps the document's printer.
        /// </summary>
        public string Printer { get; set; }

        /// <summary>
        /// Identical copies of each serialized label.
        /// </summary>
        public int CopiesPerSerialNumber { get; set; }

        /// <summary>
        /// The number of serialized labels.
        /// </summary>
        public int SerialNumbers { get; set; }

        /// <summary>
        /// The database records to print, such as "1-5".
        /// </summary>
        public string RecordRange { get; set; }

        /// <summary>
        /// The label position on the sheet to start at.
        /// </summary>
        public int StartingPosition { get; set; }

        /// <summary>
        /// Whether text database fields are read again before printing; setting it marks it as
        /// changed, so the service applies it.
        /// </summary>
        public bool ReloadTextDatabaseFields
        {
            get { return _reloadTextDatabaseFields; }
            set
            {
                _reloadTextDatabaseFields = value;
                ReloadTextDatabasePropertyChanged = true;
            }
        }

        /// <summary>
        /// True once <see cref="ReloadTextDatabaseFields"/> has been set.
        /// </summary>
        public bool ReloadTextDatabasePropertyChanged { get; private set; }
    }
}
