/*
 * Converts System.Net cookie collections to and from two forms. The first is a table that is read
 * row by row through a TableTrinket provider. The second is an XML tree with a "Cookies" root and
 * one "Cookie" element per cookie, whose child elements hold its properties. Serialize and
 * Deserialize wrap the XML form as a string, so Deserialize reads Serialize's output back through
 * XElement.Parse and FromXElement. The table path blocks on the async reader calls, so every
 * method here is synchronous.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.WebSubmit.Extensions
{
#nullable enable
    using System;

    public static class CookieCollectionEx
    {
        /// <summary>
        /// Wraps the given collection in a new CookieProvider on each call.
        /// </summary>
        public static CookieProvider ToTrinketProvider(this CookieCollection cookieJar)
        {
            return new CookieProvider(cookieJar);
        }

        public static CookieCollection FromRecordSetTrinket(TableTrinket cookieJar)
        {
            CookieCollection retVal = new CookieCollection();

            // Runs the async GetReader on the thread pool and blocks on it;
            // GetAwaiter().GetResult() rethrows the original exception instead of an
            // AggregateException.
            ITableTrinketReader reader = Task.Run(async () => { return await cookieJar.Provider.GetReader(); }).GetAwaiter().GetResult();

            // Each Read is blocked on the same way, and the loop stops when Read returns false, so
            // an empty table yields an empty collection.
            while (Task.Run(async () => { return await reader.Read(); }).GetAwaiter().GetResult())
            {
                // Boolean and Expires columns are unboxed from ToNativeType, so a column holding
                // another type throws InvalidCastException. An empty CommentUri gives null rather
                // than a Uri. Version is unboxed as Decimal and then truncated to Int32, so 1m
                // becomes 1 and 1.9m also becomes 1.
                retVal.Add(new Cookie
                {
                    Comment = reader["Comment"].ToString(),
                    CommentUri = reader["CommentUri"].ToString() == string.Empty ? null : new Uri(reader["CommentUri"].ToString()),
                    Discard = (Boolean)reader["Discard"].ToNativeType(),
                    Domain = reader["Domain"].ToString(),
                    Expired = (Boolean)reader["Expired"].ToNativeType(),
                    Expires = (DateTime)reader["Expires"].ToNativeType(),
                    HttpOnly = (Boolean)reader["HttpOnly"].ToNativeType(),
                    Name = reader["Name"].ToString(),
                    Path = reader["Path"].ToString(),
                    Port = reader["Port"].ToString(),
                    Secure = (Boolean)reader["Secure"].ToNativeType(),
                    Value = reader["Value"].ToString(),
                    Version = (Int32)((Decimal)reader["Version"].ToNativeType())
                });
            }

            return retVal;
        }

        public static XElement ToXElement(this CookieCollection cookieJar)
        {
            XElement retVal = new XElement("Cookies");

            foreach (Cookie cookie in cookieJar)
            {
                // Values are added as XElement content, so booleans become "true" or "false" and
                // Expires is written in XML date format; these are the forms that Boolean.Parse
                // and the DateTime cast in FromXElement accept.
                retVal.Add(new XElement("Cookie",
                    new XElement("Comment", cookie.Comment),
                    new XElement("CommentUri", cookie.CommentUri is null ? String.Empty : cookie.CommentUri.AbsoluteUri),
                    new XElement("Discard", cookie.Discard),
                    new XElement("Domain", cookie.Domain),
                    new XElement("Expired", cookie.Expired),
                    new XElement("Expires", cookie.Expires),
                    new XElement("HttpOnly", cookie.HttpOnly),
                    new XElement("Name", cookie.Name),
                    new XElement("Path", cookie.Path),
                    new XElement("Port", cookie.Port),
                    new XElement("Secure", cookie.Secure),
                    new XElement("TimeStamp", cookie.TimeStamp),
                    new XElement("Value", cookie.Value),
                    new XElement("Version", cookie.Version)
                    )
                    );
            }

            return retVal;
        }

        public static CookieCollection FromXElement(XElement cookieJar)
        {
            CookieCollection retVal = new CookieCollection();

            // Only the local name is compared, so a namespaced "Cookies" root is still accepted.
            if (cookieJar.Name.LocalName != "Cookies")
            {
                throw new Exception(String.Format("Unable to deserialize XML serialized cookies, expected 'Cookies' root node, got '{0}'", cookieJar.Name.LocalName));
            }

            // Only direct "Cookie" children in no namespace are read, and any other element is
            // ignored.
            foreach (XElement cookieEl in cookieJar.Elements("Cookie"))
            {
                // Each property is set only when its element exists, so a missing element leaves
                // the Cookie default in place. A malformed boolean, date or integer throws
                // FormatException.
                Cookie cookie = new Cookie();

                if (cookieEl.Element("Comment") != null)
                {
                    cookie.Comment = cookieEl.Element("Comment").Value;
                }

                if (cookieEl.Element("CommentUri") != null && cookieEl.Element("CommentUri").Value != String.Empty)
                {
                    cookie.CommentUri = new Uri(cookieEl.Element("CommentUri").Value);
                }

                if (cookieEl.Element("Discard") != null)
                {
                    cookie.Discard = Boolean.Parse(cookieEl.Element("Discard").Value);
                }

                if (cookieEl.Element("Domain") != null)
                {
                    cookie.Domain = cookieEl.Element("Domain").Value;
                }

                if (cookieEl.Element("Expired") != null)
                {
                    cookie.Expired = Boolean.Parse(cookieEl.Element("Expired").Value);
                }

                if (cookieEl.Element("Expires") != null)
                {
                    cookie.Expires = (DateTime)cookieEl.Element("Expires");
                }

                if (cookieEl.Element("HttpOnly") != null)
                {
                    cookie.HttpOnly = Boolean.Parse(cookieEl.Element("HttpOnly").Value);
                }

                if (cookieEl.Element("Name") != null)
                {
                    cookie.Name = cookieEl.Element("Name").Value;
                }

                if (cookieEl.Element("Path") != null)
                {
                    cookie.Path = cookieEl.Element("Path").Value;
                }

                if (cookieEl.Element("Port") != null)
                {
                    cookie.Port = cookieEl.Element("Port").Value;
                }

                if (cookieEl.Element("Secure") != null)
                {
                    cookie.Secure = Boolean.Parse(cookieEl.Element("Secure").Value);
                }

                if (cookieEl.Element("Value") != null)
                {
                    cookie.Value = cookieEl.Element("Value").Value;
                }

                if (cookieEl.Element("Version") != null)
                {
                    // TimeStamp is written by ToXElement but not read here, because
                    // Cookie.TimeStamp has no setter.
                    cookie.Version = Int32.Parse(cookieEl.Element("Version").Value);
                }

                retVal.Add(cookie);
            }

            return retVal;
        }

        public static object Serialize(this CookieCollection cookieJar)
        {
            return ToXElement(cookieJar).ToString();
        }

        public static CookieCollection Deserialize(object serializedCookieJar)
        {
            // Any object whose ToString yields the XML is accepted; a null argument fails on the
            // ToString call.
            return FromXElement(XElement.Parse(serializedCookieJar.ToString()));
        }
    }
}
