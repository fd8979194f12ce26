/*
 * Settings bag for a database connection; DisplayName relabels properties in property-grid style
 * editors, and PasswordPropertyText asks such editors to mask the password.
 */
using System.ComponentModel;
using ElbeRix.Flow.Connector.BarTender.Contracts;
namespace ElbeRix.Flow.Connector.BarTender.Model
{
    class DatabaseConnection
    {
        public string Name { get; set; }

        [DisplayName("User ID")]
        public string UserID { get; set; }

        [PasswordPropertyText]
        public string Password { get; set; }

        [DisplayName("SQL Statement")]
        public string SQLStatement { get; set; }
        
        [DisplayName("File name")]
        public string FileName { get; set; }
        
        public string Server { get; set; }
    }
}
