/*
 * Builds, sends and reads the HTTP requests of the web submit connector. Post and Get each call
 * BuildRequest, which creates an HttpWebRequest, copies configured headers, and attaches
 * credentials and cookies. It also url-encodes mapped input through UrlEncodeTrinket and
 * AddToOutput into a POST body or a GET query. Post and Get then run the request synchronously and
 * turn the response, or the response carried by a WebException, into a record through
 * BuildResponse. Authenticate follows the same path with no input and without reading the body,
 * while MapInputData, ParseHeaders and ClearStringLiterals stand on their own for reshaping
 * records and reading header strings.
 */
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Connector.WebSubmit.Extensions;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.WebSubmit
{
    public class WebSubmitHelper
    {

		#region RESTful Data Source Executor Helper Methods

		/// <summary>
		/// Sends the mapped input as a form-urlencoded body. BuildRequest has already written that
		/// body when it returns, so only the response remains to be read here.
		/// </summary>
		public async static Task<RecordTrinket> Post(string url, RecordTrinket data, Encoding encoding, NetworkCredential credentials, WebHeaderCollection headers, CookieCollection cookieJar, IEnumerable<Mapping> mappings)
        {
			HttpWebRequest request = await BuildRequest("POST", "application/x-www-form-urlencoded", new Uri(url), data, encoding, credentials, headers, cookieJar, mappings);
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        // The body is decoded by StreamReader's default UTF-8 handling rather than
                        // by the configured encoding; a null stream yields an empty Contents
                        // string.
                        return BuildResponse(response, responseStream == null
                            ? StringTrinket.Create("")
                            : StringTrinket.Create(new StreamReader(responseStream).ReadToEnd()));
                    }
                }
            }
            catch (WebException ex)
            {
                // A failure with no response, such as a connection error, propagates. One that
                // carries a response, for example HTTP 404 or 500, is returned as an ordinary
                // result with that status.
                if (ex.Response == null)
                    throw;
                // DIRTY: A WebException may indeed indicate an error, but still carry response
                using (HttpWebResponse errorResponse = (HttpWebResponse)ex.Response)
                {
                    // The error body is not read, so Contents is empty for such responses.
                    return BuildResponse(errorResponse, StringTrinket.Create(""));
                }
            }
        }

        /// <summary>
        /// Follows the same flow as Post, except that the mapped input travels in the query string
        /// and there is no request body.
        /// </summary>
        public async static Task<RecordTrinket> Get(string url, RecordTrinket data, Encoding encoding, NetworkCredential credentials, WebHeaderCollection headers, CookieCollection cookieJar, IEnumerable<Mapping> mappings)
        {
			HttpWebRequest request = await BuildRequest("GET", null, new Uri(url), data, encoding, credentials, headers, cookieJar, mappings);
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        return BuildResponse(response, responseStream == null
                            ? StringTrinket.Create("")
                            : StringTrinket.Create(new StreamReader(responseStream).ReadToEnd()));
                    }
                }
            }
            catch (WebException ex)
            {
                if (ex.Response == null)
                    throw;
                // DIRTY: A WebException may indeed indicate an error, but still carry response
                using (HttpWebResponse errorResponse = (HttpWebResponse)ex.Response)
                {
                    return BuildResponse(errorResponse, StringTrinket.Create(""));
                }
            }
        }

		/// <summary>
		/// Both branches apply headers, credentials and cookies the same way. They differ in where
		/// the encoded input goes and in ordering: GET must encode first because the query is part
		/// of the URI handed to WebRequest.Create.
		/// </summary>
		internal async static Task<HttpWebRequest> BuildRequest(string method, string contentType, Uri uri, RecordTrinket data, Encoding encoding, NetworkCredential credentials, WebHeaderCollection headers, CookieCollection cookieJar, IEnumerable<Mapping> mappings)
        {
			StringBuilder sb = new StringBuilder();
			switch (method)
			{
				case "POST":
					{
						string output;
						HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
						request.Method = method;
						// A null encoding falls back to UTF-8, both for percent-encoding the
						// values and for turning the body into bytes.
						encoding = encoding ?? Encoding.UTF8;

						if (credentials != null)
						{
							request.PreAuthenticate = true;
							// Credentials are registered only for the Basic scheme on this URI.
							// With PreAuthenticate set, later matching requests can send the
							// Authorization header without first being challenged.
							request.Credentials = new CredentialCache { { uri, "Basic", credentials } };
						}

						if (headers != null)
						{
							foreach (String header in headers.AllKeys)
							{
								// Each configured name is matched case-insensitively against
								// HttpRequestHeader after its dashes are dropped. For example,
								// "Content-Type" becomes ContentType and goes to
								// request.ContentType, while "X-Api-Key" has no member and is
								// added under its own name.
								HttpRequestHeader httpHeader;
								// A name that is no HttpRequestHeader member, once dashes are
								// removed, is added under its own name.
								if (!Enum.TryParse<HttpRequestHeader>(header.Replace("-", ""), true, out httpHeader))
								{
									request.Headers.Add(header, headers[header]);
									continue;
								}
								// Connection and Cookie entries are dropped without notice. Accept
								// and Content-Type go to their properties because HttpWebRequest
								// rejects them in its Headers collection.
								switch (httpHeader)
								{
									case HttpRequestHeader.Connection:
										// The Connection request header cannot be set because it is managed by the system.
										continue;
									case HttpRequestHeader.Cookie:
										// The Cookie request header cannot be set using the Headers property. Use the CookieContainer property to add cookies to the request.
										continue;
									case HttpRequestHeader.Accept:
										request.Accept = headers[httpHeader];
										continue;
									case HttpRequestHeader.ContentType:
										request.ContentType = headers[httpHeader];
										continue;
									default:
										break;
								}
								if (httpHeader == HttpRequestHeader.UserAgent)
								{
									// The User-Agent request header cannot be set using the Headers property. To set the User-Agent header, use the UserAgent property.
									request.UserAgent = headers[httpHeader];
									continue;
								}
								request.Headers.Add(httpHeader, headers[httpHeader]);
							}
						}

						// The jar's cookies are copied into a fresh container. Having a container
						// also lets the response's Cookies collection fill in.
						if (cookieJar != null)
						{
							CookieContainer container = new CookieContainer();
							container.Add(cookieJar);
							request.CookieContainer = container;
						}

						// This runs after the header loop, so for POST the fixed form content type
						// replaces any Content-Type header from the configuration.
						if (contentType != null)
						{
							request.ContentType = contentType;
						}

						// Stays empty when data is null, which gives ContentLength 0 and leaves
						// the request stream unopened.
						byte[] content = new byte[] { };

						if (data != null)
						{
							await UrlEncodeTrinket(data, sb, encoding, (mappings ?? new List<Mapping>()).ToList());
							output = sb.ToString();
							content = encoding.GetBytes(output);
						}
						// ContentLength has to be set before GetRequestStream is called.
						request.ContentLength = content.Length;
						if (content.Length > 0)
						{
							using (Stream requestStream = request.GetRequestStream())
							{
								requestStream.Write(content, 0, content.Length);
							}
						}
						return request;
					}
				case "GET":
					{
						if (encoding == null)
						{
							encoding = Encoding.UTF8;
						}
						// Data can be null here only when mappings is empty, as in Authenticate,
						// because the loop then never reads it.
						await UrlEncodeTrinket(data, sb, encoding, (mappings ?? new List<Mapping>()).ToList());
						string postString = sb.ToString();
						UriBuilder builder = new UriBuilder(uri);
						builder.Query = postString;

						HttpWebRequest request = (HttpWebRequest)WebRequest.Create(builder.Uri);
						request.Method = method;	//GET
						if (credentials != null)
						{
							request.PreAuthenticate = true;
							request.Credentials = new CredentialCache { { uri, "Basic", credentials } };
						}

						if (headers != null)
						{
							foreach (String header in headers.AllKeys)
							{
								HttpRequestHeader httpHeader;
								if (!Enum.TryParse<HttpRequestHeader>(header.Replace("-", ""), true, out httpHeader))
								{
									request.Headers.Add(header, headers[header]);
									continue;
								}
								switch (httpHeader)
								{
									case HttpRequestHeader.Connection:
										// The Connection request header cannot be set because it is managed by the system.
										continue;
									case HttpRequestHeader.Cookie:
										// The Cookie request header cannot be set using the Headers property. Use the CookieContainer property to add cookies to the request.
										continue;
									case HttpRequestHeader.Accept:
										request.Accept = headers[httpHeader];
										continue;
									case HttpRequestHeader.ContentType:
										request.ContentType = headers[httpHeader];
										continue;
									default:
										break;
								}
								if (httpHeader == HttpRequestHeader.UserAgent)
								{
									// The User-Agent request header cannot be set using the Headers property. To set the User-Agent header, use the UserAgent property.
									request.UserAgent = headers[httpHeader];
									continue;
								}
								request.Headers.Add(httpHeader, headers[httpHeader]);
							}
						}

						if (cookieJar != null)
						{
							CookieContainer container = new CookieContainer();
							container.Add(cookieJar);
							request.CookieContainer = container;
						}
						return request;
					}
				default:
					// Only upper-case "POST" and "GET" are built.
					throw new Exception(string.Format("Unknown request method: {0}", method));
			}
		}

		/// <summary>
		/// Fills exactly the ten field names that GetOutputVariable declares. A field added here
		/// has to be added there too, or the workflow's output variable will not describe it.
		/// </summary>
		internal static RecordTrinket BuildResponse(HttpWebResponse response, Trinket content)
        {
            return new RecordTrinket(new Dictionary<string, Trinket>
                                         {
                                             { "StatusCode", StringTrinket.Create(response.StatusCode.ToString()) },
                                             { "StatusDescription", StringTrinket.Create(response.StatusDescription) },
                                             { "CharacterSet", StringTrinket.Create(response.CharacterSet) },
                                             { "ContentEncoding", StringTrinket.Create(response.ContentEncoding) },
                                             { "ContentType", StringTrinket.Create(response.ContentType) },
                                             { "ContentLength", NumericTrinket.Create(response.ContentLength) },
                                             { "LastModified", new DateTimeTrinket(response.LastModified) },
                                             { "Headers", StringTrinket.Create(response.Headers.Serialize().ToString()) },
                                             { "Cookies", StringTrinket.Create(response.Cookies.Serialize().ToString()) },
                                             { "Contents", content }
                                         });
        }

		/// <summary>
		/// Appends every mapping's fields to sb in mapping order; AddToOutput decides where the
		/// "&amp;" separators go.
		/// </summary>
		private async static Task UrlEncodeTrinket(RecordTrinket data, StringBuilder sb, Encoding encoding, IList<Mapping> mappings)
		{
			foreach (Mapping mapping in mappings)
			{
				VariableUsage usage = mapping.VariableReference;

				// Any mapping that is not a RecordSetMapping is cast to SimpleMapping, so any
				// other subtype throws InvalidCastException.
				if (mapping is RecordSetMapping)
				{
					var recordSetMapping = (RecordSetMapping)mapping;

					if (!data.ContainsKey(usage.RootName))
						throw new Exception(string.Format("Recordset {0} not found in input.", usage.RootName));

					// The input value is cast to TableTrinket. Every row emits every field
					// mapping, so two rows under a field mapping name→Name give "name=A&name=B".
					using (ITableTrinketReader reader = await ((TableTrinket)data[usage.RootName]).GetReader())
					{
						while (await reader.Read())
						{
							foreach (var name in recordSetMapping.FieldMappings)
							{
								AddToOutput(sb, name.Key, reader[name.Value].ToString(), encoding);
							}
						}
					}
				}
				else
				{
					// Simple values are looked up by the full reference string, matching the
					// parameter names from GetParameterTemplates, while record sets are looked up
					// by root name.
					AddToOutput(sb, ((SimpleMapping)mapping).FormField, data[usage.ToString()].ToString(), encoding);
				}
			}
		}

		private static void AddToOutput(StringBuilder sb, string name, string value, Encoding encoding)
		{
			// Only the value is url-encoded; the name is written as it is. For example, name "q"
			// with value "a b&c" appends "q=a+b%26c", preceded by "&" unless sb is still empty.
			if (sb.Length > 0)
				sb.Append("&");
			sb.Append(string.Format("{0}={1}", name, HttpUtility.UrlEncode(value, encoding)));
		}

		#endregion

		#region Authentication Executor Helper method

		/// <summary>
		/// Checks credentials against a URI with a bare GET that sends no input, uses the caller's
		/// headers and does not read the body.
		/// </summary>
		public async static Task<RecordTrinket> Authenticate(Uri uri, string userName, string password, WebHeaderCollection headers)
		{
			// An empty CookieCollection rather than null gives the request a CookieContainer, so
			// cookies the server sets show up in the Cookies field.
			HttpWebRequest request = await BuildRequest("GET", null, uri, null, null, new NetworkCredential(userName, password), headers, new CookieCollection(), null);
			try
			{
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					return BuildResponse(response, StringTrinket.Empty);
				}
			}
			catch (WebException ex)
			{
				if (ex.Response == null)
					throw;
				// DIRTY: A WebException may indeed indicate an error, but still carry response
				using (HttpWebResponse errorResponse = (HttpWebResponse)ex.Response)
				{
					return BuildResponse(errorResponse, StringTrinket.Empty);
				}
			}
		}
		#endregion

		#region Common Helper methods

		/// <summary>
		/// Describes the record that Post, Get and Authenticate return.
		/// </summary>
		public static RecordVariable GetOutputVariable(string name)
		{
			return new RecordVariable(name, new[] {
					"StatusCode", "StatusDescription", 
					"CharacterSet", "ContentEncoding", 
					"ContentType", "ContentLength", 
					"LastModified", "Headers",
					"Cookies", "Contents"
				}
			);
		}


		/// <summary>
		/// Removes all unmapped variables from a record. Record fields can be remapped in the process.
		/// </summary>
		/// <param name="inputMappingsEl">Input mapping element.</param>
		/// <param name="data">Record data.</param>
		/// <returns></returns>
		public static Trinket MapInputData(XElement inputMappingsEl, Trinket data)
		{
			// Input that is not a record passes through unchanged.
			RecordTrinket inputRecord = data as RecordTrinket;
			if (inputRecord == null)
				return data;

			// Only mapped fields end up here, so with no inputMappings element the result is an
			// empty record.
			Dictionary<string, Trinket> rebuildTrinket = new Dictionary<string, Trinket>();
			if (inputMappingsEl != null)
			{
				// Mapping elements lacking a source or a target attribute are ignored, and a
				// repeated source makes ToDictionary throw ArgumentException.
				Dictionary<string, string> mappings = (from el in inputMappingsEl.Elements(inputMappingsEl.Name.Namespace + "mapping")
													   where el.Attribute("source") != null && el.Attribute("target") != null
													   select new 
													   { 
														   name = el.Attribute("source").Value, 
														   value = el.Attribute("target").Value 
													   }).ToDictionary(el => el.name, el => el.value);

				// Top-level fields are copied directly: source "Name" with target "FullName"
				// copies inputRecord["Name"] to "FullName".
				foreach (var mapping in mappings.Where(m => !m.Key.Contains('.'))) // copy map regular fields
				{
					rebuildTrinket.Add(mapping.Value, inputRecord[mapping.Key]);
				}
				
				Dictionary<string, List<KeyValuePair<string, string>>> multiMap = new Dictionary<string, List<KeyValuePair<string, string>>>();
				// Dotted sources are grouped by set name: "Order.Id"→"OrderId" and
				// "Order.Total"→"Sum" become multiMap["Order"] = [(Id, OrderId), (Total, Sum)].
				foreach (var mapping in mappings.Where(m => m.Key.Contains('.')))
				{
					string[] keyParts = mapping.Key.Split('.');
					string setName = keyParts[0];
					// Only the first two parts are used, so "a.b.c" reads field b of a.
					string setProp = keyParts[1];
					if (!multiMap.ContainsKey(setName))
						multiMap.Add(setName, new List<KeyValuePair<string, string>>());
					multiMap[setName].Add(new KeyValuePair<string, string>(setProp, mapping.Value));
				}
				foreach (var map in multiMap) // map child fields
				{
					// A set that is not a RecordTrinket is skipped together with all of its
					// mappings.
					RecordTrinket set = inputRecord[map.Key] as RecordTrinket;
					if (set != null)
					{
						foreach (KeyValuePair<string, string> item in map.Value)
						{
							// A target already used, whether by a top-level or by another child
							// mapping, makes Add throw ArgumentException.
							rebuildTrinket.Add(item.Value, set[item.Key]);

						}
					}
				}
			}
			return new RecordTrinket(rebuildTrinket);
		}

		#endregion

		#region Utility Methods

		/// <summary>
		/// Splits a "name=value;name=value" string into a collection. Semicolons inside double
		/// quotes do not split, and whitespace around names is kept. For example, a=1;b="x;y"
		/// yields a→1 and b→x;y.
		/// </summary>
		internal static NameValueCollection ParseHeaders(string headers)
		{
			NameValueCollection result = new NameValueCollection();
			// Matching runs on a copy with quoted text blanked to spaces, but each Substring reads
			// the original at the same index. This works because ClearStringLiterals keeps the
			// length, and the appended ";" closes the last entry.
			foreach (string[] keyValue in from Match match in Regex.Matches(ClearStringLiterals(headers + (headers.EndsWith(";") ? "" : ";")), "(.*?);")
										  select headers.Substring(match.Groups[1].Index, match.Groups[1].Length).Split(new[] { '=' }, 2))
			{
				// An entry with no '=' throws IndexOutOfRange; text after the first '=' is kept
				// as the value.
				result.Add(keyValue[0], keyValue[1].Trim('"'));
			}
			return result;
		}

		internal static string ClearStringLiterals(string code)
		{
			// Splitting on '"' puts quoted text at the odd indices. Those parts become spaces of
			// equal length, and all parts are rejoined with '"'. For example, x"ab"y gives x"  "y,
			// which has the same length.
			return (from part in code.Split('"').Select((s, i) => i % 2 == 0 ? s : new string(' ', s.Length)) select part).Aggregate((sum, next) => string.Format("{0}{1}{2}", sum, '"', next));
		}
		#endregion
	}
}
