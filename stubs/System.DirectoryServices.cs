// Stand-in for System.DirectoryServices on the ADSI WinNT provider, the local account database
// of Windows that this machine does not have: Mono's own DirectoryEntry.Invoke throws
// NotImplementedException. Groups come from the file "group" in the current folder, the host
// folder that stands in for one server, in /etc/group form: name:x:gid:member,member.
// A member written DOMAIN/name lives in DOMAIN, a plain one on the host; a member that has a
// line of its own is a Group, any other a User.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.DirectoryServices
{
    public class DirectoryEntry : IDisposable
    {
        public string Path { get; private set; }
        public string SchemaClassName { get; private set; }

        public DirectoryEntry(string path)
        {
            Path = path;
        }

        // A member that Invoke("Members") gave.
        public DirectoryEntry(object adsObject)
        {
            Path = ((DirectoryEntry)adsObject).Path;
            SchemaClassName = ((DirectoryEntry)adsObject).SchemaClassName;
        }

        // For WinNT://HOST/NAME,group, "Members" gives the members on NAME's line.
        public object Invoke(string methodName, params object[] args)
        {
            if (methodName != "Members")
                throw new NotSupportedException(methodName);
            string[] sParts = Path.Replace("WinNT://", "").Split('/', ',');
            string sHost = sParts[0];
            string sGroup = sParts[1];
            string[][] groups = File.ReadAllLines("group").Select(l => l.Split(':')).Where(f => f.Length > 3).ToArray();

            List<DirectoryEntry> members = new List<DirectoryEntry>();
            foreach (string[] fields in groups.Where(f => string.Equals(f[0], sGroup, StringComparison.OrdinalIgnoreCase)))
            {
                foreach (string sMember in fields[3].Split(',').Where(s => s.Trim().Length > 0))
                {
                    DirectoryEntry member = new DirectoryEntry("WinNT://" + (sMember.Contains("/") ? "" : sHost + "/") + sMember);
                    member.SchemaClassName = groups.Any(f => string.Equals(f[0], sMember, StringComparison.OrdinalIgnoreCase)) ? "Group" : "User";
                    members.Add(member);
                }
            }
            return members;
        }

        public void Dispose()
        {
        }
    }
}
