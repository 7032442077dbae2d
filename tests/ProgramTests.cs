/*
 * Runs the whole program as a separate process against a fresh copy of a host folder and checks
 * its console output and health log; the parser tests instead call Program's omreport parsers
 * directly on short strings. JobTests copies stubs/host into a unique temporary folder in its
 * constructor and deletes it in Dispose. Because xUnit builds a new instance for each test, every
 * test gets its own copy and may edit wmi.txt, omreport.txt or the log before calling Run. Run
 * starts sh on stubs/start with the host folder and an optional argument, then returns the
 * normalised output once the exit code is zero.
 */
using System;
using System.Diagnostics;
using System.IO;
using ICEREPORT;
using Xunit;

namespace ProgramTests
{
    // The jobs, through Program.exe as stubs/start runs it, each on its own copy of stubs/host.
    public class JobTests : IDisposable
    {
        /// <summary>
        /// Computed once for the type by climbing from the test binaries' folder, one parent at a
        /// time, until a folder holds stubs/start.
        /// </summary>
        static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);

        static string FindRoot(string dir)
        {
            return File.Exists(Path.Combine(dir, "stubs", "start")) ? dir : FindRoot(Path.GetDirectoryName(dir));
        }

        /// <summary>
        /// The "N" format gives 32 hex digits without dashes, so tests running at once never share
        /// a folder.
        /// </summary>
        readonly string host = Path.Combine(Path.GetTempPath(), "host-" + Guid.NewGuid().ToString("N"));

        public JobTests()
        {
            string source = Path.Combine(Root, "stubs", "host");
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                // Swapping the source prefix for the host path keeps each file's relative path.
                // The next line creates any subfolder that the recursive search reached.
                string target = host + file.Substring(source.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }

        public void Dispose()
        {
            Directory.Delete(host, true);
        }

        string Run(string argument)
        {
            // Each word is wrapped in double quotes so a path or firewall text with spaces stays
            // one argument. A null argument adds no third word, which the program treats as a full
            // report.
            ProcessStartInfo start = new ProcessStartInfo("sh", "\"" + Path.Combine(Root, "stubs", "start") + "\" \"" + host + "\""
                + (argument == null ? "" : " \"" + argument + "\""));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process p = Process.Start(start))
            {
                // Console lines end in LF under Mono, the omreport and icenics text in CR LF.
                string output = p.StandardOutput.ReadToEnd().Replace("\r\n", "\n");
                // The output is read to the end before waiting, so a full pipe cannot stall the
                // child while the test waits for it.
                p.WaitForExit();
                // Checking the exit code fails a crashed run even when its partial output matched.
                Assert.Equal(0, p.ExitCode);
                return output;
            }
        }

        /// <summary>
        /// Each string is asserted on its own, so a failure names the one that is missing.
        /// </summary>
        static void AssertContainsAll(string output, params string[] expected)
        {
            foreach (string s in expected)
                Assert.Contains(s, output);
        }

        [Fact]
        public void FullReportPrintsEachGeneralSection()
        {
            string output = Run(null);
            string machine = Environment.MachineName;
            // The member lines put the machine name before members written without a domain and
            // CORP before Domain Admins, following the DOMAIN/name rule of the group stub.
            AssertContainsAll(output, "RBA START STATUS:", "RBA START DATA:",
                "CORP\\ [b]DELLSRV01[/b]  (length=9) * Dell Inc. * PowerEdge R720",
                "Behind Firewall (Core):  no firewall passed",
                "Microsoft Windows Server 2012 R2 Standard SP(0) 64bit",
                "Intel(R) Xeon(R) CPU E5-2620 0 @ 2.00GHz\t2000\tCores=6",
                "Disk: C:\nCapacity: 299.4398 GB\nFree: 187.9048 GB",
                "RAM installed: \t\t17178MB", "RAM windows uses : \t17112MB", "RAM in use (%) \t\t99.6157",
                "PageFile Drive/Min/Max: c:/16384/16384",
                machine + "\\Administrator (User)\nCORP\\Domain Admins (Group)\n" + machine + "\\Backup Operators (Group)",
                "[b]Binding Order:[/b] \tBinding order:\n1. Production LAN\n2. Backup LAN",
                "Name/Captn: \t[b]Production LAN[/b]/[00000007] Broadcom BCM5720 NetXtreme Gigabit Ethernet\n",
                "NetBios: \tdefault", "Reg.Adr.DNS: \tTrue", "DHCP Enabled: \tFalse",
                "IP address: \t192.168.10.5, (IPv6)fe80::1c2d:3e4f:5a6b:7c8d",
                "SubnetMask: \t255.255.255.0, MaximumSubnetsIPv6(64)", "MAC: \t\t14:FE:B5:11:22:33",
                "DNS Svrs: \t192.168.10.2,192.168.10.3", "DNS Suffix: \tcorp.example.com,example.com",
                "RBA END DATA:");
            // Splitting on a string gives one more piece than it has matches, so subtracting one
            // counts them: exactly two.
            Assert.Equal(2, output.Split(new[] { "Cores=6" }, StringSplitOptions.None).Length - 1);
            Assert.DoesNotContain("Disk: D:", output);
            Assert.DoesNotContain("#2", output);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void FullReportOnADellServerPrintsTheDellSections()
        {
            string output = Run(null);
            AssertContainsAll(output, "** [b]Dell Processor Report[/b] **",
                "Connector Name    : CPU2\nProcessor Brand   : Intel(R) Xeon(R) CPU E5-2620 0 @ 2.00GHz",
                "** [b]Dell Storage Report[/b] **",
                "Virtual Disk(1) status=DEGRADED RAID-5 1,117.25GB(1199638102016BYTES)",
                "Storage Controller(0) -> Virtual Disk(1) -> Disk(s)2,3,4\n---- Disk(s)2,3,4 status= OK,4,OK\n"
                    + "---- Disk(s)2,3,4 product#= ST600MM0006,ST600MM0006,ST600MM0006\n"
                    + "---- Disk(s)2,3,4 capacity= 599550590976,599550590976,599550590976",
                "** [b]Dell Chassis Report[/b] **", "FAIL(HW) Component  Power Supplies did not report 'Ok'.",
                "** [b]Dell Memory Report[/b] **", "Total Memory Installed: \t: 16384  MB",
                "Total Memory Available to OS: \t\n 16047  MB");
        }

        [Fact]
        public void FullReportWithNoMemoryModulesStillFinishes()
        {
            string wmi = Path.Combine(host, "wmi.txt");
            // Renaming the header leaves no section whose name equals Win32_PhysicalMemory, and
            // the WMI stub adds only matching sections. The memory query therefore returns
            // nothing, and the report must show 0MB and NULL yet still reach its end marker.
            File.WriteAllText(wmi, File.ReadAllText(wmi).Replace("[Win32_PhysicalMemory]", "[Win32_PhysicalMemoryArray]"));
            string output = Run(null);
            AssertContainsAll(output, "RAM installed: \t\t0MB", "RAM in use (%) \t\tNULL\n", "RBA END DATA:");
        }

        [Fact]
        public void AnyOtherArgumentIsTheBehindFirewallText()
        {
            string output = Run("behind the DMZ firewall");
            Assert.Contains("Behind Firewall (Core): behind the DMZ firewall\n", output);
            Assert.DoesNotContain("no firewall passed", output);
            // The full Dell report still runs when the argument is only firewall text.
            Assert.Contains("** [b]Dell Storage Report[/b] **", output);
        }

        [Fact]
        public void HealthCheckPrintsAndLogsStorageAndChassisHealth()
        {
            // On Unix a backslash is no separator, so this is one file named
            // c:\rs-pkgs\ice\Dell-HW-HealthLog.txt directly in the host folder. A line is written
            // first so the later check shows the run replaces the log rather than appending to it.
            string log = Path.Combine(host, @"c:\rs-pkgs\ice\Dell-HW-HealthLog.txt");
            File.WriteAllText(log, "a line from the run before\n");
            // This switch and the lower-case one without a slash in later tests both select the
            // health check.
            string output = Run("/CheckHWOnly:ON");
            string[] expected = { "DellStatus: True", @"sOMReportFilePath: C:\Program Files\Dell\SysMgt\oma\bin\omreport.exe",
                "---- Disk(s)2,3,4 status= ok,NotOk,ok", "FAIL(HW) Drive #1 is not healthy return code was 4",
                "FAIL(HW) Component  Power Supplies did not report 'Ok'." };
            AssertContainsAll(output, expected);
            // Nothing may follow the end marker in health-check mode.
            Assert.EndsWith("RBA END DATA:\n", output);
            Assert.DoesNotContain("Dell Processor Report", output);
            string logText = File.ReadAllText(log);
            AssertContainsAll(logText, expected);
            Assert.DoesNotContain("the run before", logText);
        }

        [Fact]
        public void HealthCheckOnADellWithoutOmreportCannotConfirm()
        {
            File.Delete(Path.Combine(host, "omreport.txt"));
            string output = Run("checkHWonly:on");
            AssertContainsAll(output, "sOMReportFilePath: not-found",
                "Could-not-confirm-hw-health due to Omreport binary not found on dell");
            // Without omreport there is nothing to fail, so no FAIL(HW) line may appear.
            Assert.DoesNotContain("FAIL(HW)", output);
        }

        [Fact]
        public void HealthCheckWithNoOkFromOmreportCannotConfirm()
        {
            // An empty omreport text holds no "Ok" at all, so both the drive check and the chassis
            // check must report that they could not confirm.
            File.WriteAllText(Path.Combine(host, "omreport.txt"), "");
            string output = Run("checkHWonly:on");
            Assert.Contains("Could-not-confirm-hw-health for drives\nCould-not-confirm-hw-health for chassis checks\n", output);
        }

        [Fact]
        public void HealthCheckOnAnotherMakerSaysNotDell()
        {
            string wmi = Path.Combine(host, "wmi.txt");
            // Only the Manufacturer value changes, so every other section still parses as before.
            File.WriteAllText(wmi, File.ReadAllText(wmi).Replace("Manufacturer=Dell Inc.", "Manufacturer=HP"));
            string output = Run("checkHWonly:on");
            AssertContainsAll(output, "DellStatus: False", "Server not Dell.");
            Assert.DoesNotContain("FAIL(HW)", output);
            // The log wording has a hyphen, "not-Dell", unlike the console line.
            Assert.Contains("Server not-Dell.", File.ReadAllText(Path.Combine(host, @"c:\rs-pkgs\ice\Dell-HW-HealthLog.txt")));
        }
    }

    // The omreport parsing rules whose output the Dell sections show.
    public class ParserTests
    {
        [Fact]
        public void RaidInfoKeepsRaidThroughTheLabelStrippingAndPutsEachVirtualDiskOnItsOwnLine()
        {
            // Two ID blocks give two lines, each led by Environment.NewLine, with the status
            // upper-cased. The Stripe Element Size line leaves no trace in the result.
            string report = Program.DellGetRAIDinfo("ID          : 0\r\nStatus      : Ok\r\nLayout      : RAID-10\r\n"
                + "Stripe Element Size : 64 KB\r\nID          : 1\r\nStatus      : Failed\r\nLayout      : RAID-0\r\n");
            Assert.Equal(Environment.NewLine + "Virtual Disk(0) status=OK RAID-10" + Environment.NewLine
                + "Virtual Disk(1) status=FAILED RAID-0", report);
        }

        [Fact]
        public void MemoryReportTakesAValueOnItsLineOrFromTheNextLine()
        {
            // The first label has no value after its colon, so the value comes from the next line
            // as "\t\n 8192  MB". The second carries its value on the same line, giving "\t: 8000
            // MB", and the "Value : 1 MB" line after it is not used.
            string report = Program.DellMemoryReport("Attributes : Total Installed Capacity\r\nValue      : 8192  MB\r\n"
                + "Total Installed Capacity Available to the OS : 8000  MB\r\nValue      : 1  MB\r\n");
            Assert.Equal("\r\nTotal Memory Installed: \t\n 8192  MB\r\nTotal Memory Available to OS: \t: 8000  MB", report);
        }

        [Fact]
        public void ChassisReportAddsAFailLineForEachComponentNotOk()
        {
            // The lines before "Main System Chassis" come back joined by LF, and that line itself
            // is dropped. Fans is Ok and gets no FAIL line; Voltages and Batteries each get one
            // after the CR LF, using the given prefix.
            string report = Program.DellChassisReport("SEVERITY : COMPONENT\r\nOk : Fans\r\nNon-Critical : Voltages\r\n"
                + "Critical : Batteries\r\nMain System Chassis\r\n", "FAIL(HW)");
            Assert.Equal("SEVERITY : COMPONENT\nOk : Fans\nNon-Critical : Voltages\nCritical : Batteries"
                + "\r\nFAIL(HW) Component  Voltages did not report 'Ok'.\r\nFAIL(HW) Component  Batteries did not report 'Ok'.", report);
        }
    }
}
