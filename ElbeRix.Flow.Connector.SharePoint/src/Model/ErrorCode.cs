namespace ElbeRix.Flow.Connector.SharePoint.Model
{
    /// <summary>
    /// A class describing the ErrorCodes.
    /// </summary>
    public class ErrorCode
    {
        /// <summary>
        /// The generic code sits below the connector range.
        /// </summary>
        public const int GenericError = 1000; /// Generic Error
        public const string GenericErrorDescription = "Unspecified error."; /// Error for a unspecified error
        /// <summary>
        /// Connector-specific codes are ConnectorBaseNumber plus a small offset; for example,
        /// Unauthorized is 1000000 + 1.
        /// </summary>
        public const int ConnectorBaseNumber = 1000000; /// Connector Base number

        public const int Unauthorized = 1000001; /// Error code for unauthorized error
        public const string UnauthorizedDescription = "User is not authorized to perform operation."; /// Error for unauthorized operation description

        /// <summary>
        /// Only some codes have a description constant; these two have none.
        /// </summary>
        public const int FileNotCheckedOutByUser = 1000002; /// An error code for when a file is not checked out by a user
        public const int FileAlreadyCheckedOut = 1000003; /// An error code for when a file is already checked out

        public const int ItemDoesNotExist = 1000004; /// An error code for a non existing item
        public const string ItemDoesNotExistDescription = "Item with given id does not exist."; /// An error description for a non existing item

        public const int FileNotFound = 1000005; /// An error code for when a file is not found
        public const string FileNotFoundDescription = "File not found."; /// A description for not found file
    }
}
