// Stand-in for System.Management (WMI), a service of Windows that this machine does not have:
// Mono's own System.Management throws NotImplementedException at Connect. It answers the
// queries from wmi.txt in the current folder, the host folder that stands in for one server.
// There a line [ClassName] starts an instance, each line Property=Value sets a property, and a
// value {a,b,c} is a string array ({} an empty one). Names and compared values ignore case.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ConnectionOptions
    {
    }

    public class ManagementScope
    {
        public ManagementScope(string path, ConnectionOptions options)
        {
        }

        public void Connect()
        {
        }
    }

    public class ObjectQuery
    {
        internal string QueryString;

        public ObjectQuery(string query)
        {
            QueryString = query;
        }
    }

    public class ManagementObject
    {
        internal Dictionary<string, object> Properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        // A property that the instance lacks reads as null.
        public object this[string propertyName]
        {
            get
            {
                object value;
                Properties.TryGetValue(propertyName, out value);
                return value;
            }
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    public class ManagementObjectSearcher
    {
        private ObjectQuery query;

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.query = query;
        }

        // Takes "Select * From CLASS" and "Select * From CLASS Where PROPERTY = 'VALUE'".
        public ManagementObjectCollection Get()
        {
            Match m = Regex.Match(query.QueryString,
                @"^\s*Select\s+\*\s+From\s+(\w+)(?:\s+Where\s+(\w+)\s*=\s*'([^']*)')?\s*$", RegexOptions.IgnoreCase);
            if (m.Success == false)
                throw new ArgumentException("Invalid query: " + query.QueryString);

            ManagementObjectCollection collection = new ManagementObjectCollection();
            ManagementObject current = null;
            foreach (string sLine in File.ReadAllLines("wmi.txt"))
            {
                string sTmp = sLine.Trim();
                int iEquals = sTmp.IndexOf('=');
                if (sTmp.StartsWith("[") && sTmp.EndsWith("]"))
                {
                    current = new ManagementObject();
                    if (string.Equals(sTmp.Substring(1, sTmp.Length - 2), m.Groups[1].Value, StringComparison.OrdinalIgnoreCase))
                        collection.Add(current);
                }
                else if (current != null && iEquals > 0)
                {
                    string sName = sTmp.Substring(0, iEquals);
                    string sValue = sTmp.Substring(iEquals + 1);
                    if (sValue.StartsWith("{") && sValue.EndsWith("}"))
                        current.Properties[sName] = sValue.Length == 2 ? new string[0] : sValue.Substring(1, sValue.Length - 2).Split(',');
                    else
                        current.Properties[sName] = sValue;
                }
            }
            if (m.Groups[2].Success)
                collection.RemoveAll(o => string.Equals(o[m.Groups[2].Value] as string, m.Groups[3].Value,
                    StringComparison.OrdinalIgnoreCase) == false);
            return collection;
        }
    }
}
