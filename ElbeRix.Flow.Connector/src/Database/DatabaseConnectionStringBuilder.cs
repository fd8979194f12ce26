/*
 * Builds a provider connection string from a database type, credentials, an instance string, a
 * pooling flag and an optional timeout, with one switch branch per database type. Most branches
 * read the instance string as a single server or data source name, or, when it holds a ';', as
 * segments that are either Key=Value settings or a bare data source name. Each branch has its own
 * list of accepted keys and handles unknown ones in its own way: the Oracle branches drop them,
 * MySQL passes them to its builder, and SQL Server and both DB2 branches throw. Whether arguments
 * are applied before or after parsing decides which value wins when both sources give one.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;

namespace ElbeRix.Flow.Connector.Database
{
    internal static class DatabaseConnectionStringBuilder
    {
        /// <summary>
        /// Every branch except the IFS ones calls a string method on instance, so a null instance
        /// throws NullReferenceException in those branches.
        /// </summary>
        public static string CreateConnectionString(DatabaseType type, string userId, string password, string instance, bool pool, int? connectionTimeout)
        {
            switch (type)
            {
                case DatabaseType.OracleDatabase:
                    {
                        // Settings are collected under their final OLE DB key names and joined at
                        // the end. Dictionary.Add throws ArgumentException on a repeated key, so
                        // an instance such as "a;Data Source=b", which names the data source
                        // twice, fails instead of picking one of the two.
                        Dictionary<string, object> settings = new Dictionary<string, object>();
                        settings.Add("Provider", "OraOLEDB.Oracle.1");
                        // Without a ';' the whole instance is the data source, so "orcl" takes
                        // this else path while "orcl;" is parsed and its empty trailing segment is
                        // skipped.
                        if (instance.IndexOf(';') != -1)
                        {
                            string[] parameters = instance.Split(';');
                            foreach (string param in parameters)
                            {
                                if (param.IndexOf('=') != -1)
                                {
                                    // values[1] always exists here because the segment holds at
                                    // least one '='.
                                    string[] values = param.Split('=');
                                    // Keys are trimmed and upper-cased, and their spaces and
                                    // underscores are removed, so "max_pool size", "Max Pool Size"
                                    // and "MAXPOOLSIZE" all reach the same case. A key that
                                    // matches no case is dropped without an error.
                                    switch(values[0].Trim().ToUpperInvariant().Replace(" ", "").Replace("_", ""))
                                    {
                                        case "DATASOURCE":
                                            settings.Add("Data Source", values[1]);
                                            break;
                                        case "CONNECTIONLIFETIME":
                                            int connectionlifetime;
                                            // continue moves the foreach on to the next segment,
                                            // so a value that is not an integer, such as "Min Pool
                                            // Size=ten", leaves that setting out instead of
                                            // failing.
                                            if (!int.TryParse(values[1], out connectionlifetime)) continue;
                                            settings.Add("Connection LifeTime", connectionlifetime);
                                            break;
                                        case "CONNECTIONTIMEOUT":
                                            int connectiontimeout;
                                            if (!int.TryParse(values[1], out connectiontimeout)) continue;
                                            settings.Add("Connection Timeout", connectiontimeout);
                                            break;
                                        case "DECRPOOLSIZE":
                                            int decrpoolsize;
                                            if (!int.TryParse(values[1], out decrpoolsize)) continue;
                                            settings.Add("Decr Pool Size", decrpoolsize);
                                            break;
                                        case "INCRPOOLSIZE":
                                            int incrpoolsize;
                                            if (!int.TryParse(values[1], out incrpoolsize)) continue;
                                            settings.Add("Incr Pool Size", incrpoolsize);
                                            break;
                                        case "MAXPOOLSIZE":
                                            int maxpoolsize;
                                            if (!int.TryParse(values[1], out maxpoolsize)) continue;
                                            settings.Add("Max Pool Size", maxpoolsize);
                                            break;
                                        case "MINPOOLSIZE":
                                            int minpoolsize;
                                            if (!int.TryParse(values[1], out minpoolsize)) continue;
                                            settings.Add("Min Pool Size", minpoolsize);
                                            break;
                                    }
                                }
                                else if (!string.IsNullOrWhiteSpace(param))
                                {
                                    // A segment without '=' is taken as the data source; an empty
                                    // segment from a trailing ';' is skipped.
                                    settings.Add("Data Source", param);
                                }
                            }
                        }
                        else
                        {
                            settings.Add("Data Source", instance);
                        }
                        settings.Add("User Id", userId);
                        // The password is wrapped in double quotes with inner quotes doubled, so a
                        // ';' in it cannot end the pair: ab"c;d is written as "ab""c;d".
                        settings.Add("Password", "\"" + password.Replace("\"", "\"\"") + "\"");
                        settings.Add("Workaround Oracle Bug 914652", true);
                        // Pooling is written only to switch it off; when pool is true the provider
                        // default applies.
                        if (!pool) settings.Add("Pooling", false);
                        // A Connection Timeout taken from the instance string takes precedence
                        // over the argument for this key. The argument is still written under the
                        // "connect timeout" key below, which no instance key fills.
                        if (connectionTimeout != null && !settings.ContainsKey("Connection Timeout"))
                        {
                            settings.Add("Connection Timeout", connectionTimeout.Value);
                        }
                        if (connectionTimeout != null && !settings.ContainsKey("connect timeout"))
                        {
                            settings.Add("connect timeout", connectionTimeout.Value);
                        }
                        // Each entry is written as Key=Value; through string.Format, so the result
                        // ends with ';', integers appear as their ToString text and the boolean
                        // flags appear as True or False.
                        return settings.Aggregate(new System.Text.StringBuilder(), (sb, setting) => sb.Append(string.Format("{0}={1};", setting.Key, setting.Value))).ToString();
                    }
                case DatabaseType.OracleDatabaseManaged:
                    {
                        // Unlike the OLE DB branch, a key given twice overwrites the builder
                        // property, so the last occurrence wins.
                        var builder = new Oracle.ManagedDataAccess.Client.OracleConnectionStringBuilder();
                        if (instance.IndexOf(';') != -1)
                        {
                            string[] parameters = instance.Split(';');
                            foreach (string param in parameters)
                            {
                                if (param.IndexOf('=') != -1)
                                {
                                    string[] values = param.Split('=');
                                    switch (values[0].Trim().ToUpperInvariant().Replace(" ", "").Replace("_", ""))
                                    {
                                        case "DATASOURCE":
                                            builder.DataSource = values[1];
                                            break;
                                        case "CONNECTIONLIFETIME":
                                            int connectionlifetime;
                                            if (!int.TryParse(values[1], out connectionlifetime)) continue;
                                            builder.ConnectionLifeTime = connectionlifetime;
                                            break;
                                        case "CONNECTIONTIMEOUT":
                                            int connectiontimeout;
                                            if (!int.TryParse(values[1], out connectiontimeout)) continue;
                                            builder.ConnectionTimeout = connectiontimeout;
                                            break;
                                        case "DECRPOOLSIZE":
                                            int decrpoolsize;
                                            if (!int.TryParse(values[1], out decrpoolsize)) continue;
                                            builder.DecrPoolSize = decrpoolsize;
                                            break;
                                        case "INCRPOOLSIZE":
                                            int incrpoolsize;
                                            if (!int.TryParse(values[1], out incrpoolsize)) continue;
                                            builder.IncrPoolSize = incrpoolsize;
                                            break;
                                        case "MAXPOOLSIZE":
                                            int maxpoolsize;
                                            if (!int.TryParse(values[1], out maxpoolsize)) continue;
                                            builder.MaxPoolSize = maxpoolsize;
                                            break;
                                        case "MINPOOLSIZE":
                                            int minpoolsize;
                                            if (!int.TryParse(values[1], out minpoolsize)) continue;
                                            builder.MinPoolSize = minpoolsize;
                                            break;
                                    }
                                }
                                else if (!string.IsNullOrWhiteSpace(param))
                                {
                                    // A bare segment and a Data Source key both set the same
                                    // property, and whichever comes later in the instance string
                                    // wins.
                                    builder.DataSource = param;
                                }
                            }
                        }
                        else
                        {
                            builder.DataSource = instance;
                        }
                        // A null userId throws here, before the password is set.
                        builder.UserID = userId ?? throw new Exception("Missing User ID for this connector/user configuration");
                        builder.Password = password;
                        if (!pool) builder.Pooling = false;
                        // The argument is applied after parsing, so in this branch it overrides a
                        // Connection Timeout from the instance string.
                        if (connectionTimeout != null)
                        {
                            builder.ConnectionTimeout = connectionTimeout.Value;
                        }
                        return builder.ConnectionString;
                    }
                case DatabaseType.MySql:
                    {
                        // Credentials and the timeout are set before the instance string is read,
                        // so UID and PWD entries in the instance override the userId and password
                        // arguments.
                        MySql.Data.MySqlClient.MySqlConnectionStringBuilder builder = new MySql.Data.MySqlClient.MySqlConnectionStringBuilder();
                        builder.Password = password;
                        builder.UserID = userId;
                        if (connectionTimeout != null)
                        {
                            builder.ConnectionTimeout = (uint)connectionTimeout.Value;
                        }
                        // The instance string is always split here, and segments without '=' are
                        // skipped, so a bare name such as "db1" sets nothing.
                        // "Server=db1;Database=app;Port=3307" sets three properties.
                        foreach (string parameter in instance.Split(';'))
                        {
                            if (parameter.Contains("="))
                            {
                                string[] splitted = parameter.Split('=');
                                // Unlike the Oracle branches, spaces and underscores inside the
                                // key are kept, so only exact names such as SERVER or UID reach
                                // the named cases.
                                switch (splitted[0].ToUpperInvariant().Trim())
                                {
                                    case "SERVER":
                                        builder.Server = splitted[1];
                                        break;
                                    case "DATABASE":
                                        builder.Database = splitted[1];
                                        break;
                                    case "PORT":
                                        // Convert.ToUInt32 throws FormatException for "abc" and
                                        // OverflowException for "-1".
                                        builder.Port = Convert.ToUInt32(splitted[1]);
                                        break;
                                    case "UID":
                                        builder.UserID = splitted[1];
                                        break;
                                    case "PWD":
                                        builder.Password = splitted[1];
                                        break;
                                    default:
                                        // Any other key is passed to the builder by its original
                                        // name, and a key the builder rejects is rethrown as a
                                        // plain Exception that names the key.
                                        try { builder.Add(splitted[0], splitted[1]); }
                                        catch { throw new Exception(string.Format("MySQL connection parameter '{0}' is not supported.", splitted[0])); }
                                        break;
                                }
                            }
                        }
                        return builder.ConnectionString;
                    }
                case DatabaseType.MicrosoftSqlServer:
                    {
                        System.Data.SqlClient.SqlConnectionStringBuilder builder = new System.Data.SqlClient.SqlConnectionStringBuilder();
                        // Multiple active result sets are switched on for every SQL Server
                        // connection string built here.
                        builder.MultipleActiveResultSets = true;
                        // Only an instance that contains a ';' is parsed; without one the whole
                        // text, for example "srv\inst", becomes the data source.
                        if (instance.Contains(";"))
                        {
                            foreach (string parameter in instance.Split(';'))
                            {
                                if (parameter.Contains("="))
                                {
                                    string[] splitted = parameter.Split('=');
                                    // Initial Catalog is the only key accepted, and any other
                                    // Key=Value segment, such as "Encrypt=true", throws. For
                                    // example, "srv;Initial Catalog=App" gives DataSource srv and
                                    // InitialCatalog App.
                                    if (splitted[0].ToUpperInvariant().Trim() == "INITIAL CATALOG")
                                    {
                                        builder.InitialCatalog = splitted[1];
                                    }
                                    else
                                    {
                                        throw new Exception(string.Format("SQL Server connection parameter '{0}' is not supported.", splitted[0]));
                                    }
                                }
                                else if (!string.IsNullOrWhiteSpace(parameter))
                                {
                                    // A bare segment is the data source; if there are several, the
                                    // last one wins.
                                    builder.DataSource = parameter;
                                }
                            }
                        }
                        else
                        {
                            builder.DataSource = instance;
                        }
                        builder.UserID = userId;
                        builder.Password = password;
                        // The timeout exists only as an argument in this branch; the instance
                        // string cannot carry it.
                        if (connectionTimeout != null)
                        {
                            builder.ConnectTimeout = connectionTimeout.Value;
                        }
                        if (!pool) builder.Pooling = false;
                        return builder.ConnectionString;
                    }
                case DatabaseType.IBMDB2iSeries:
                    {
                        IBM.Data.DB2.iSeries.iDB2ConnectionStringBuilder builder = new IBM.Data.DB2.iSeries.iDB2ConnectionStringBuilder();
                        // Leading and trailing ';' are trimmed first, so "host;" takes the
                        // single-value path and becomes the data source instead of being split.
                        instance = instance.Trim(';');
                        if (instance.Contains(";"))
                        {
                            foreach (var parameter in instance.Split(';'))
                            {
                                if (parameter.Contains("="))
                                {
                                    var splitted = parameter.Split('=');
                                    // Keys are trimmed and upper-cased but not otherwise changed,
                                    // so the spellings with a space, with an underscore and joined
                                    // together are listed as separate cases. Any other key throws.
                                    switch (splitted[0].ToUpperInvariant().Trim())
                                    {
                                        case "DATABASE":
                                            builder.Database = splitted[1];
                                            break;
                                        case "DATA SOURCE":
                                        case "DATA_SOURCE":
                                        case "DATASOURCE":
                                            builder.DataSource = splitted[1];
                                            break;
                                        case "DEFAULT COLLECTION":
                                        case "DEFAULT_COLLECTION":
                                        case "DEFAULTCOLLECTION":
                                            builder.DefaultCollection = splitted[1];
                                            break;
                                        default:
                                            throw new Exception(string.Format("IBM iSeries DB2 connection parameter '{0}' is not supported.", splitted[0]));
                                    }
                                }
                                else
                                {
                                    // A segment without '=' is trimmed and taken as the data
                                    // source, and a later one replaces an earlier one.
                                    builder.DataSource = parameter.Trim();
                                }
                            }
                        }
                        else if (!string.IsNullOrWhiteSpace(instance))
                        {
                            // An empty or white-space instance leaves the data source unset.
                            builder.DataSource = instance.Trim();
                        }
                        
                        // Credentials come only from the arguments because this branch accepts no
                        // key for them.
                        builder.UserID = userId;
                        builder.Password = password;

                        return builder.ToString();
                    }
                case DatabaseType.IBMDB2:
                    {
                        IBM.Data.DB2.Core.DB2ConnectionStringBuilder builder = new IBM.Data.DB2.Core.DB2ConnectionStringBuilder();
                        // Parsing follows the iSeries branch, except that data source keys and
                        // bare segments fill Server, and CURRENT SCHEMA is accepted in place of
                        // DEFAULT COLLECTION.
                        instance = instance.Trim(';');
                        if (instance.Contains(";"))
                        {
                            foreach (var parameter in instance.Split(';'))
                            {
                                if (parameter.Contains("="))
                                {
                                    var splitted = parameter.Split('=');
                                    switch (splitted[0].ToUpperInvariant().Trim())
                                    {
                                        case "DATABASE":
                                            builder.Database = splitted[1];
                                            break;
                                        case "DATA SOURCE":
                                        case "DATA_SOURCE":
                                        case "DATASOURCE":
                                            builder.Server = splitted[1];
                                            break;
                                        case "CURRENT SCHEMA":
                                        case "CURRENT_SCHEMA":
                                        case "CURRENTSCHEMA":
                                            builder.CurrentSchema = splitted[1];
                                            break;
                                        default:
                                            throw new Exception(string.Format("IBM iSeries DB2 connection parameter '{0}' is not supported.", splitted[0]));
                                    }
                                }
                                else
                                {
                                    builder.Server = parameter.Trim();
                                }
                            }
                        }
                        else if (!string.IsNullOrWhiteSpace(instance))
                        {
                            builder.Server = instance.Trim();
                        }

                        builder.UserID = userId;
                        builder.Password = password;

                        if (connectionTimeout != null)
                        {
                            // Connect_Timeout is filled only from the argument, since the instance
                            // keys above do not include a timeout.
                            builder.Connect_Timeout = connectionTimeout.Value;
                        }

                        return builder.ToString();
                    }
                case DatabaseType.IFS:
                case DatabaseType.IFS10:
                    {
                        // Server and user are written by plain formatting; the password is
                        // appended by the standard connection string rules, so it is quoted when it
                        // holds a ';', '=', a quote or white space, and is otherwise written as it is.
                        var connectionString = new StringBuilder(string.Format("server={0};User Id={1};", instance, userId));
                        DbConnectionStringBuilder.AppendKeyValuePair(connectionString, "Password", password);
                        // The closing ';' ends the password pair: server h, user u and password
                        // p;w give server=h;User Id=u;Password="p;w";.
                        return connectionString.Append(';').ToString();
                    }
                default:
                    // Any other DatabaseType value ends in ArgumentException.
                    throw new ArgumentException(string.Format("Unsupported database type '{0}'", type.GetType().Name));
            }
        }
    }
}
