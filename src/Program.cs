/*
 * Builds a diagnostic report of the local machine from WMI, the WinNT directory provider, the
 * registry and the command-line tools omreport.exe and icenics.exe, printing it to the console
 * between START and END marker blocks. Main connects one WMI scope to root\cimv2 and reuses it for
 * every query. With a checkHWonly argument it runs only the storage and chassis health checks,
 * logs them to a fixed file through WriteToLog, and exits. Otherwise it prints sections separated
 * by a dash bar. The omreport path found at startup, together with the manufacturer and server
 * flags, decides which extra sections run. runCmd captures tool output as text, and the Dell*
 * helpers split that text on carriage returns and keep matching lines, or the values in front of
 * XML closing tags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management;
using System.IO;
using Microsoft.Win32;
using System.DirectoryServices;
using System.Diagnostics;
using System.Net.NetworkInformation;

//App is a diagnostic tool
namespace ICEREPORT
{
    /// <summary>
    /// Holds Main and static helpers only; there are no fields, so every value moves between
    /// methods as a parameter or a returned string.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Runs strictly top to bottom: connect to WMI, read the optional argument, locate
        /// omreport, print the computer section, then take either the short health-check branch,
        /// which exits, or the full report branch.
        /// </summary>
        static void Main(string[] args)
        {
            // The scope is connected once and shared by every ObjectQuery below; if Connect
            // throws, nothing catches it and the process ends before any marker is printed.
            ConnectionOptions options = new ConnectionOptions();
            ManagementScope scope = new ManagementScope(@"\\localhost\root\cimv2", options);
            scope.Connect();

            // Both flags start false; bIsDell is set by the computer-system query, and bIsServer
            // only by the OS query in the full report branch, so the health-check branch never
            // needs it.
            bool bIsDell = false;
            bool bIsServer = false;
            // Bytes are divided by 10^9, giving decimal gigabytes: a 500107862016-byte disk prints
            // as about 500.1079 GB, limited to float's roughly seven significant digits.
            float fDivider = 1000000000;
            int i;
            // sRetVals and sReturn are reused by the storage loops; sReturn must start empty,
            // because the vdisk loop prefixes every value with a comma and then strips the first
            // character.
            string sRetVals = "";
            string sReturn = "";//reuse this variable for return values

            string sDisks = "";
            string sHeadBar = "-----------------------------------------------";

            // All three hold megabytes, computed by integer division by 1,000,000, so fractions of
            // a megabyte are dropped.
            long lRam = 0;
            long lRamd = 0;
            long lTotalRam = 0;
            
            string sEOL = "\r\n";
            // The status block always says Success, because it is printed before any query runs
            // and nothing later changes it.
            string sStartEnd = "RBA START STATUS:" + sEOL + sEOL + "Success" + sEOL + sEOL + "RBA END STATUS:";
            string sDataStart = "RBA START DATA:";
            string sDataEnd = "RBA END DATA:";
            string sBehindFirewall = " no firewall passed";
            string sWmiClassSPname = "*** FAIL SophosGroup does NOT contain all-gallerel-support***";

            // Both flags are false here and nothing reassigns them, so the per-module memory lines
            // and the TCP registry block print only if these lines are changed.
            bool bDisplayReport = false;//If turned on the per-module memory lines are displayed in the report.
            bool bDellVerbose = false;//If turned on the TOE registry check is added to the report.

            //Added for CORE compatibility with CORELOADER
            string sCheckHWonly = "checkHWonly:on";
            // Set from the command-line argument below; when true, Main takes the health-check
            // branch and exits before the full report.
            bool bCheckHWonly = false;             
            string sOptionalCLIparam = "";
            // Passed as sHWfail to the chassis and storage helpers, which put it in front of every
            // component or drive failure line they add.
            string sDellStorageErrDetail = "FAIL(HW)";
            // Replaces a health result whose text lacks "ok"; the callers add the part that was
            // checked, for example "for drives".
            string sCouldnotDetermine = "Could-not-confirm-hw-health";
            string sCheckHWstatus = "";

            // Element 0 of the argument array is the program path itself, so any real argument
            // starts at index 1.
            string sMyName = System.Environment.GetCommandLineArgs()[0];
            string sOutFileName = sMyName + ".txt";
            // Absolute path; WriteToLog catches a missing folder or access error, prints it and
            // returns false, so logging failures never stop the check.
            string sHWhealthLog = @"c:\rs-pkgs\ice\Dell-HW-HealthLog.txt";
            //( O_o ) capture opt param and see if is for CORE 
            try
            {
                //when CORELOADER.exe calls icereport.exe checkhwonly will be passed.
                sOptionalCLIparam = System.Environment.GetCommandLineArgs()[1];
            }
            catch (Exception e)
            {
                //should always throw an error if run in command-prompt mode
            }
            
            // With no argument, reading index 1 throws and is caught, leaving the string empty.
            // Matching is case-insensitive and by substring, so "CheckHWOnly:ON" enables the
            // health-check mode. Any other non-empty argument becomes the firewall text instead,
            // e.g. "site-A" prints "Behind Firewall (Core): site-A".
            if (sOptionalCLIparam.ToLower().Contains(sCheckHWonly.ToLower()) == true)
            { 
                //preserve existing CORE checklist parameter.
                //This is so we can avoid checking cert at certain times.
                bCheckHWonly = true;
            }
            else
            {
                if (sOptionalCLIparam.Length > 0)
                    sBehindFirewall = sOptionalCLIparam;
                //here we are overloading the functionality of the checkhwonly command paraemter
                //to also accept a custom behind firewall string.
            }

            // "not-found" is a sentinel that later gates all omreport sections by exact string
            // comparison, so it must match the literal used in those checks.
            string sOmreportFilePath = "not-found";
            if (File.Exists(@"C:\Program Files\Dell\SysMgt\oma\bin\omreport.exe") == true)
            {
                sOmreportFilePath = @"C:\Program Files\Dell\SysMgt\oma\bin\omreport.exe";
            }
            // Checked after the Program Files path, so when both copies exist the x86 path wins.
            if (File.Exists(@"C:\Program Files (x86)\Dell\SysMgt\oma\bin\omreport.exe") == true)
            {
                sOmreportFilePath = @"C:\Program Files (x86)\Dell\SysMgt\oma\bin\omreport.exe";
            }

            // Printed before the START marker, so this debug line is outside the marked status and
            // data blocks.
            System.Console.WriteLine("DEBUG Info: Dell omreport.exe=" + sOmreportFilePath);

            System.Console.WriteLine(sStartEnd);
            System.Console.WriteLine(sEOL + sEOL + sDataStart + sEOL + sEOL);

            System.Console.WriteLine(sHeadBar);

            //query the windows WMI database
            ObjectQuery query = new ObjectQuery("Select * From Win32_ComputerSystem");
            // Each query returns a collection that is enumerated once; Win32_ComputerSystem
            // normally yields a single instance, so these lines usually print once.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
            ManagementObjectCollection collection = searcher.Get();
            foreach (ManagementObject result in collection)
            {
                try
                {
                    // A null Manufacturer makes ToString throw; the catch then skips the rest of
                    // this instance, including the firewall line and the total RAM value, which
                    // stays 0.
                    if (result["Manufacturer"].ToString().ToUpper().Contains("DELL") == true)
                    {
                        bIsDell = true;
                    }
                    // The name length is printed next to the name, e.g. "WORKGROUP\ [b]SRV01[/b]
                    // (length=5)"; [b] tags are kept as literal text in the output.
                    System.Console.WriteLine(result["Domain"] + "\\ [b]" + result["Name"] + "[/b]  (length="
                        + result["Name"].ToString().Length.ToString() + ") * "
                        + result["Manufacturer"] + " * " + result["Model"]);
                    // TotalPhysicalMemory is bytes; 17179869184 / 1000000 gives 17179 MB after
                    // integer division. This is memory visible to Windows, later compared with the
                    // summed module sizes.
                    lTotalRam = System.Convert.ToInt64(result["TotalPhysicalMemory"]) / 1000000;
                    System.Console.WriteLine("Behind Firewall (Core): " + sBehindFirewall);
                }
                catch (Exception e)
                {
                    // The {0} placeholder formats the whole exception, so message and stack trace
                    // go to the console.
                    System.Console.WriteLine("{0} Exception caught.", e);
                }//try-cath is here so can not break if some information can not be obtained.
            }
            System.Console.WriteLine(sHeadBar);

            //If we are CORE if so, we have already have gathered the relevant info
            if (bCheckHWonly == true)
            {
                // Append is false only on this first write, so each health-check run truncates the
                // log and it holds only the latest run's lines.
                WriteToLog(sHWhealthLog, "DellStatus: " + bIsDell, false);
                System.Console.WriteLine("DellStatus: " + bIsDell);
                
                WriteToLog(sHWhealthLog, "sOMReportFilePath: " + sOmreportFilePath, true);
                System.Console.WriteLine("sOMReportFilePath: " + sOmreportFilePath);

                // Only the manufacturer flag and the omreport path gate the checks here; the
                // server test used by the full report does not apply in this branch.
                if (bIsDell == true && sOmreportFilePath != "not-found")
                {
                    // The returned text is kept if it contains "ok" anywhere in any case;
                    // otherwise, including an empty result, it is replaced with the
                    // could-not-confirm message for drives.
                    sCheckHWstatus = DellStorageCheckHealth(sOmreportFilePath, sDellStorageErrDetail);
                    if (sCheckHWstatus.ToLower().Contains("ok") == false)
                        //courrently will default to FAIL if CheckHealth level is not "OK"
                        sCheckHWstatus = sCouldnotDetermine + " for drives";
                    
                    System.Console.WriteLine(sCheckHWstatus);
                    WriteToLog(sHWhealthLog, sCheckHWstatus, true);

                    //Dell Chassis Check health - will not check health if Omreport.exe is not found
                    sCheckHWstatus = DellChassisCheckHealth(sOmreportFilePath, sDellStorageErrDetail);
                    if (sCheckHWstatus.ToLower().Contains("ok") == false)
                    //courrently will default to FAIL if CheckHealth level is not "OK"
                        sCheckHWstatus = sCouldnotDetermine + " for chassis checks";
                    System.Console.WriteLine(sCheckHWstatus);
                    WriteToLog(sHWhealthLog, sCheckHWstatus, true);
                }

                // Covers the machine that reports the manufacturer but has no omreport binary at
                // either path, so the log still records why no health result exists.
                if (bIsDell == true && sOmreportFilePath == "not-found")
                {
                    System.Console.WriteLine(sCouldnotDetermine + " due to Omreport binary not found on dell");
                    WriteToLog(sHWhealthLog, sCouldnotDetermine + " due to Omreport binary not-found on dell", true);
                }

                // These three if-blocks are exclusive by their conditions, so exactly one outcome
                // line is written after the two header lines.
                if (bIsDell == false)
                {
                    System.Console.WriteLine("Server not Dell.");
                    WriteToLog(sHWhealthLog, "Server not-Dell.", true);
                }

                ////return CORE check and exit program here====================
                System.Console.WriteLine(sDataEnd);
                //this lets us debug when the method was called from corePowershell as opposed 
                //to command-line and adds pause from command-line calls.
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Console.ReadLine();
                //returnc without creating *.txt output file                
                System.Environment.Exit(0);//exit code zero success!
                //END CORE bloc-:---------------
            }
            else
            {
                //reporting for use by gallerel tech support - more verbose than below

                ObjectQuery OSquery = new ObjectQuery("Select * From Win32_OperatingSystem");
                // Each OS instance is tested; a Caption containing SERVER in any case sets
                // bIsServer, which the omreport report sections below also require.
                ManagementObjectSearcher OSsearcher = new ManagementObjectSearcher(scope, OSquery);
                ManagementObjectCollection OScollection = OSsearcher.Get();
                foreach (ManagementObject OSresult in OScollection)
                {
                    try
                    {
                        // bIsServer is set from a "SERVER" caption. Together with
                        // bIsDell, it gates all of the Dell report sections.
                        if (OSresult["Caption"].ToString().ToUpper().Contains("SERVER") == true)
                        {
                            bIsServer = true;
                        }
                        // IntPtr.Size reflects the bitness of this process, not of Windows, so a
                        // 32-bit build running on 64-bit Windows prints 32bit.
                        if (IntPtr.Size == 8)
                        {
                            System.Console.WriteLine(OSresult["Caption"] + " SP(" +
                                OSresult["ServicePackMajorVersion"] + ") 64bit");
                        }
                        else if (IntPtr.Size == 4)
                        {
                            System.Console.WriteLine(OSresult["Caption"] + " SP(" +
                                OSresult["ServicePackMajorVersion"] + ") 32bit");
                        }
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine("{0} Exception caught.", e);
                    }
                }
                System.Console.WriteLine(sHeadBar);

                ObjectQuery CPUquery = new ObjectQuery("Select * From Win32_Processor");
                // One line per Win32_Processor instance, with MaxClockSpeed in MHz. If formatting
                // fails, only a newline is written, so any partial line already written ends
                // cleanly.
                ManagementObjectSearcher CPUsearcher = new ManagementObjectSearcher(scope, CPUquery);
                ManagementObjectCollection CPUcollection = CPUsearcher.Get();
                foreach (ManagementObject CPUresult in CPUcollection)
                {
                    try
                    {
                        System.Console.Write(CPUresult["Name"] + "\t" + CPUresult["MaxClockSpeed"] + "\t"); //in one line without scroll
                        System.Console.Write("Cores=" + CPUresult["NumberOfCores"]);
                        System.Console.Write(Environment.NewLine);
                    }
                    catch (Exception e)
                    {
                        System.Console.Write(Environment.NewLine);
                    }
                }
                System.Console.WriteLine(sHeadBar);

                // All three omreport report sections repeat this gate: manufacturer match, a
                // server OS caption, and an omreport path that was found.
                if (bIsDell == true && bIsServer == true && sOmreportFilePath != "not-found")
                {
                    System.Console.WriteLine("** [b]Dell Processor Report[/b] **");
                    // The chassis processors text is filtered by DellProcessorReport down to name,
                    // brand, speed and count lines.
                    System.Console.WriteLine(DellProcessorReport(runCmd(sOmreportFilePath, " chassis processors")));
                }
                System.Console.WriteLine(sHeadBar);

                //http://msdn.microsoft.com/en-us/library/system.management.managementobjectsearcher.aspx
                ObjectQuery DRIVEquery = new ObjectQuery("Select * From Win32_LogicalDisk");
                ManagementObjectSearcher DRIVEsearcher = new ManagementObjectSearcher(scope, DRIVEquery);
                ManagementObjectCollection DRIVEcollection = DRIVEsearcher.Get();
                // Only instances whose DriveType is 3, local disks, are listed; network, removable
                // and optical drives are skipped without output.
                foreach (ManagementObject DRIVEresult in DRIVEcollection)
                {
                    try
                    {
                        if (DRIVEresult["drivetype"].ToString() == "3")
                        {
                            // Free and total space are parsed from the byte strings as long and
                            // divided by fDivider; a null value makes ToString throw, and the
                            // catch prints it and moves on to the next disk.
                            float fFreeSpace = System.Convert.ToInt64(DRIVEresult["freespace"].ToString()) / fDivider;
                            float fTotalSpace = System.Convert.ToInt64(DRIVEresult["size"].ToString()) / fDivider;
                            System.Console.WriteLine("Disk: " + DRIVEresult["DeviceID"]);
                            System.Console.WriteLine("Capacity: " + fTotalSpace.ToString() + " GB");
                            System.Console.WriteLine("Free: " + fFreeSpace.ToString() + " GB");
                        }
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine("{0} Exception caught.", e);
                    }
                }
                System.Console.WriteLine(sHeadBar);

                if (bIsDell == true && bIsServer == true && sOmreportFilePath != "not-found")
                {
                    //get dell controller
                    sDisks = DellStorageControllers(runCmd(sOmreportFilePath, " storage controller -fmt XML"));
                    string[] sControllers = sDisks.Split(',');

                    StringBuilder sDrives = new StringBuilder();
                    for (i = 0; i < sControllers.Length; i++)
                    {
                        sRetVals = DellVirtualDisks(runCmd(sOmreportFilePath, " storage vdisk controller=" +
                                sControllers[i] + " -fmt XML"));
                        sReturn = sReturn + "," + sRetVals;
                    }
                    sReturn = sReturn.Substring(1, sReturn.Length - 1);
                    // Vdisk numbers are pooled across controllers and de-duplicated: ",0,1,0"
                    // becomes "0,1,0" and then {0,1}. Every controller is then queried with every
                    // pooled vdisk number.
                    string[] sVirtualDisks = sReturn.Split(',').Distinct().ToArray();

                    int k;
                    for (k = 0; k < sControllers.Length; k++)
                    {
                        for (i = 0; i < sVirtualDisks.Length; i++)
                        {
                            // A controller/vdisk pair that has no disks returns XML with no
                            // DeviceID lines; DellPhysicalDisks then throws on its empty result,
                            // and the empty catch skips that pair without output.
                            sReturn = runCmd(sOmreportFilePath, " storage pdisk controller=" +
                                sControllers[k] + " vdisk=" +
                                sVirtualDisks[i] + " -fmt XML");

                            try
                            {
                                sRetVals = DellPhysicalDisks(sReturn);
                                sDisks = sDisks + "," + sRetVals;
                                // Each pair adds a four-line block: the path line, then status,
                                // product number and used-space lines, all keyed by the
                                // comma-joined disk IDs.
                                sDrives.AppendLine("\r\nStorage Controller(" + sControllers[k] + ") -> Virtual Disk(" +
                                    sVirtualDisks[i] + ") -> Disk(s)" + sRetVals);

                                // Replace works on the whole comma-joined status text, so every 2
                                // character becomes OK, e.g. "2,2" prints "OK,OK".
                                sDrives.AppendLine("---- Disk(s)" + sRetVals + " status= " +
                                    DellPhysicalDisksStatus(sReturn).Replace("2", "OK"));

                                sDrives.AppendLine("---- Disk(s)" + sRetVals + " product#= " +
                                    DellPhysicalDisksProductNum(sReturn).Replace(" ", ""));

                                sDrives.AppendLine("---- Disk(s)" + sRetVals + " capacity= " +
                                    DellPhysicalDisksCapacity(sReturn));
                            }
                            catch (Exception e)
                            {
                            }

                        }

                    }
                    // The RAID summary from the plain-text vdisk listing is printed first,
                    // followed by the per-pair drive blocks built above.
                    System.Console.WriteLine(Environment.NewLine + "** [b]Dell Storage Report[/b] **" +
                        "\r\n" + DellGetRAIDinfo(runCmd(sOmreportFilePath, " storage vdisk")) + Environment.NewLine +
                        sDrives);//this is the nicest version to date!
                }
                System.Console.WriteLine(sHeadBar);

                if (bIsDell == true && bIsServer == true && sOmreportFilePath != "not-found")
                {
                    System.Console.WriteLine("** [b]Dell Chassis Report[/b] **");
                    // Chassis lines that lack "ok" and "severity" also get a failure line prefixed
                    // with sDellStorageErrDetail, appended after the chassis lines.
                    System.Console.WriteLine(DellChassisReport(runCmd(sOmreportFilePath, " chassis"),
                    sDellStorageErrDetail));
                    System.Console.WriteLine(sHeadBar);
                }

                ObjectQuery MEMORYquery = new ObjectQuery("Select * From Win32_PhysicalMemory");
                ManagementObjectSearcher MEMORYsearcher = new ManagementObjectSearcher(scope, MEMORYquery);
                ManagementObjectCollection MEMORYcollection = MEMORYsearcher.Get();
                foreach (ManagementObject MEMORYresult in MEMORYcollection)
                {
                    try
                    {
                        // Capacity is bytes per module; two 8589934592-byte modules give 8589 MB
                        // each, so lRamd reaches 17178 MB.
                        lRam = System.Convert.ToInt64(MEMORYresult["Capacity"]) / 1000000;
                        lRamd = lRamd + lRam;
                        if (bDisplayReport == true)
                        {
                            System.Console.WriteLine(MEMORYresult["DeviceLocator"] + "\t" + lRam.ToString() + "MBs\t\t" +
                                lRamd.ToString() + "\t" + MEMORYresult["Description"]);
                        }
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine("{0} Exception caught.", e);
                    }
                }
                System.Console.WriteLine();
                System.Console.WriteLine("** [b]Generic WMI Memory Report[/b] **");
                // Installed RAM is the sum of module capacities; RAM windows uses is the
                // Win32_ComputerSystem figure captured earlier in this run.
                System.Console.WriteLine("RAM installed: \t\t" + lRamd.ToString() + "MB");
                System.Console.WriteLine("RAM windows uses : \t" + lTotalRam.ToString() + "MB");
                // The ratio is memory visible to Windows over installed module memory, times 100.
                // For example, 16000 of 16384 MB gives about 97.66. With no modules reported, as on
                // some virtual machines, it prints NULL.
                System.Console.WriteLine("RAM in use (%) \t\t" + (lRamd == 0 ? "NULL" : (System.Convert.ToDecimal(lTotalRam) /
                    System.Convert.ToDecimal(lRamd) * 100).ToString()));

                System.Console.WriteLine(sHeadBar);

                if (bIsDell == true && bIsServer == true && sOmreportFilePath != "not-found")
                {
                    System.Console.WriteLine("** [b]Dell Memory Report[/b] **");
                    // DellMemoryReport keeps only the installed-capacity values from the chassis
                    // memory text, including values that omreport wraps onto the following line.
                    System.Console.WriteLine(DellMemoryReport(runCmd(sOmreportFilePath, " chassis memory")));
                    System.Console.WriteLine(sHeadBar);
                }

                ObjectQuery PageFilequery = new ObjectQuery("Select * From Win32_PageFile");
                ManagementObjectSearcher PageFileSearcher = new ManagementObjectSearcher(scope, PageFilequery);
                ManagementObjectCollection PageFileCollection = PageFileSearcher.Get();
                // Each page file prints drive, initial size and maximum size; a missing property
                // prints as an empty field rather than throwing.
                foreach (ManagementObject PageFileResult in PageFileCollection)
                {
                    try
                    {
                        System.Console.WriteLine("PageFile Drive/Min/Max: " + PageFileResult["Drive"] + "/" +
                            PageFileResult["InitialSize"] + "/" + PageFileResult["MaximumSize"]);
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine("{0} Exception caught.", e);
                    }
                }
                System.Console.WriteLine(sHeadBar);

                //uses windows directory services
                //http://msdn.microsoft.com/en-us/library/system.directoryservices.directoryentry.getenumerator.aspx
                using (DirectoryEntry group = new DirectoryEntry("WinNT://" + System.Environment.MachineName + "/Administrators,group"))
                {
                    System.Console.WriteLine("[b]Members of local administrators group[/b]");
                    try
                    {
                        // Invoke("Members") returns the group's members as COM objects; each one
                        // is wrapped in its own DirectoryEntry and disposed after its line is
                        // printed.
                        foreach (object member in (IEnumerable)group.Invoke("Members"))
                        {
                            using (DirectoryEntry memberEntry = new DirectoryEntry(member))
                            {
                                System.Console.WriteLine(memberEntry.Path.Replace("WinNT://", "").Replace("/", "\\") +
                                    " (" + memberEntry.SchemaClassName + ")");
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine("{0} Exception caught.", e);
                    }
                }
                System.Console.WriteLine(sHeadBar);

                if (bDellVerbose == true)
                {
                    System.Console.WriteLine("[TOE Check]-HKLM\\System\\CurrentControlSet\\Services\\Tcpip\\Parameters");
                    string sKey = @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters";
                    try
                    {
                        // OpenSubKey is asked for write access although only reads follow. A
                        // missing value makes ToString throw, and the catch skips the remaining
                        // values.
                        System.Console.WriteLine("EnableRSS=" + Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                            sKey, true).GetValue("EnableRSS").ToString());
                        System.Console.WriteLine("EnableTCPA=" + Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                            sKey, true).GetValue("EnableTCPA").ToString());
                        System.Console.WriteLine("EnableTCPChimney=" + Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                            sKey, true).GetValue("EnableTCPChimney").ToString());
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine("{0} Exception caught.", e);
                    }
                    System.Console.WriteLine(sHeadBar);
                }

                // The tool's own START/END markers and every "Success" in its output are removed,
                // so its text does not add a second marked block to this report.
                if (File.Exists(@"C:\rs-pkgs\ice\icenics.exe") == true)
                {
                    System.Console.WriteLine("[b]Binding Order:[/b] \t" + runCmd(@"C:\rs-pkgs\ice\icenics.exe",
                        " /bo:show /q:on /srl:on").Replace("RBA START STATUS:", "").Replace("Success", "").Replace("RBA END STATUS:", "").Replace("RBA START DATA:", "").Replace("RBA END DATA:", "").Trim());
                }
                else
                {
                    System.Console.WriteLine("Binding Order: \\t Could not determine, could not find C:\\rs-pkgs\\ice\\icenics.exe ");
                }
                System.Console.WriteLine(sHeadBar);

                // Only adapter configurations with IP enabled are listed; each adapter's block
                // ends with the dash bar.
                ObjectQuery NICquery = new ObjectQuery("Select * From Win32_NetworkAdapterConfiguration Where IPenabled = 'True'");
                ManagementObjectSearcher NICSearcher = new ManagementObjectSearcher(scope, NICquery);
                ManagementObjectCollection NICcollection = NICSearcher.Get();
                foreach (ManagementObject NICresult in NICcollection)
                {
                    try
                    {
                        // The MAC address joins the configuration to Win32_NetworkAdapter for the
                        // connection name. The last instance with a non-null NetConnectionID wins,
                        // and "***" remains when none has one.
                        string sQuery = "Select * From Win32_NetworkAdapter Where MacAddress='" + NICresult["MacAddress"] + "'";
                        ManagementObjectSearcher searcher2 = new ManagementObjectSearcher(scope, new ObjectQuery(sQuery));
                        ManagementObjectCollection collection2 = searcher2.Get();
                        string sIffName = "***";
                        foreach (ManagementObject mo in collection2)
                        {
                            if (mo["NetConnectionID"] != null)
                            {
                                sIffName = (string)mo["NetConnectionID"];
                            }
                        }

                        System.Console.WriteLine("Name/Captn: \t[b]" + sIffName + "[/b]/" + NICresult["caption"]);
                        System.Console.WriteLine("NetBios: \t" + NICresult["TcpipNetbiosOptions"].ToString()
                            .Replace("0", "default").Replace("1", "enabled").Replace("2", "disabled"));
                        //Enable NetBIOS over TCP/IP: (Values may be Default: 0, Enabled: 1, or Disabled: 2)


                        System.Console.WriteLine("Reg.Adr.DNS: \t" + NICresult["FullDNSRegistrationEnabled"]);
                        System.Console.WriteLine("DHCP Enabled: \t" + NICresult["DhcpEnabled"]);
                        string sIP = "";
                        // IPv6 entries are recognised by a colon and prefixed "(IPv6)"; entries
                        // are joined with ", ". A null property makes Length throw, and the catch
                        // skips the rest of this adapter.
                        string[] sTmpVals = (string[])NICresult["IPAddress"];
                        for (i = 0; i < sTmpVals.Length; i++)
                        {
                            if (sTmpVals[i].Contains(":") == true) sTmpVals[i] = "(IPv6)" + sTmpVals[i];
                            if (i == 0)
                                sIP = sIP + sTmpVals[i];
                            else
                                sIP = sIP + ", " + sTmpVals[i];
                        }
                        System.Console.WriteLine("IP address: \t" + sIP);

                        string sNetMask = "";
                        // Entries without a dot are IPv6 prefix lengths and are wrapped, e.g. "64"
                        // becomes "MaximumSubnetsIPv6(64)"; dotted IPv4 masks pass through
                        // unchanged.
                        sTmpVals = (string[])NICresult["IPsubnet"];
                        for (i = 0; i < sTmpVals.Length; i++)
                        {
                            if (sTmpVals[i].Contains(".") == false)
                                sTmpVals[i] = "MaximumSubnetsIPv6(" + sTmpVals[i] + ")";
                            if (i == 0)
                                sNetMask = sNetMask + sTmpVals[i];
                            else
                                sNetMask = sNetMask + ", " + sTmpVals[i];
                        }

                        System.Console.WriteLine("SubnetMask: \t" + sNetMask);

                        System.Console.WriteLine("MAC: \t\t" + NICresult["MacAddress"]);

                        //DNS servers
                        string sDNSsvrs = "";
                        // Servers are joined with commas and the trailing one is cut; an empty
                        // array leaves an empty string, so Substring(0, -1) throws and the catch
                        // ends this adapter's block.
                        if (NICresult["DNSServerSearchOrder"] != null)
                        {
                            string[] sTmpVal = (string[])NICresult["DNSServerSearchOrder"];
                            for (i = 0; i < sTmpVal.Length; i++)
                            {
                                sDNSsvrs = sDNSsvrs + sTmpVal[i] + ",";
                            }
                            sDNSsvrs = sDNSsvrs.Substring(0, sDNSsvrs.Length - 1);
                            System.Console.WriteLine("DNS Svrs: \t" + sDNSsvrs);
                        }
                        else
                        {
                            System.Console.WriteLine("DNS Svrs: \t NULL");
                        }

                        //show the search list in the registry through C# - instead of route.
                        string sKey = @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters";
                        // SearchList is a machine-wide value under Tcpip\Parameters, so every
                        // adapter prints the same suffix list.
                        System.Console.WriteLine("DNS Suffix: \t" + Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                            sKey, true).GetValue("SearchList").ToString());
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine("{0} Exception caught.", e);
                    }
                    // This bar is outside the try, so it is printed even when an adapter's block
                    // stopped early on an exception.
                    System.Console.WriteLine(sHeadBar);

                }

                //finalize
                System.Console.WriteLine(sEOL + sEOL + sDataEnd);
                //this lets us debug when the method was called from corePowershell as opposed 
                //to command-line and adds pause from command-line calls.
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Console.ReadLine();
                }
            }
        }

        /// <summary>
        /// Runs a tool and returns its standard output as text, or "0" if Start or reading throws.
        /// A missing file returns a "Could not find" message instead. Either way the parsers find
        /// nothing to match and return little or nothing.
        /// </summary>
        public static string runCmd(string sCmdFilePath, string sArguments)
        {
            // "0" stays the result only when Start or the read throws, because otherwise the
            // captured output replaces it.
            string sResult = "0";
            if (File.Exists(sCmdFilePath) == true)
            {
                Process p = new Process();
                // Shell execute must be off for output redirection to work.
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.FileName = sCmdFilePath;
                p.StartInfo.Arguments = sArguments;
                try
                {
                    p.Start();
                    // Only stdout is read to the end. Stderr is not redirected, and the process is
                    // waited on here and disposed after the catch.
                    sResult = p.StandardOutput.ReadToEnd();
                    // Output is read to the end before waiting, so a tool that fills the pipe
                    // buffer cannot block while this method waits for it to exit.
                    p.WaitForExit();
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("{0} Exception caught.", e);
                }
                p.Dispose();
            }
            else
            {
                sResult = "Could not find " + sCmdFilePath + " continuing ";
            }
            return sResult;
        }//runCmd


        /// <summary>
        /// Splitting on '\r' leaves each later line starting with '\n', so appending matched lines
        /// as they are keeps their line breaks. A NAME line also adds a blank line to open a new
        /// processor record.
        /// </summary>
        public static string DellProcessorReport(string sInput)
        {
            string[] sTmpStrs = sInput.Split('\r');
            string sReturn = "";
            string sEOL = "\r\n";
            for (int i = 0; i < sTmpStrs.Length; i++)
            {
                //lines that contain name are new records.
                if (sTmpStrs[i].ToUpper().Contains("NAME") == true)
                {
                    sReturn = sReturn + sEOL;
                }
                // Matching is case-insensitive substring, so any line containing one of the four
                // words is kept.
                if (sTmpStrs[i].ToUpper().Contains("NAME") == true ||
                    sTmpStrs[i].ToUpper().Contains("BRAND") == true ||
                    sTmpStrs[i].ToUpper().Contains("SPEED") == true ||
                    sTmpStrs[i].ToUpper().Contains("COUNT") == true)
                {
                    sReturn = sReturn + sTmpStrs[i];
                }
            }
            return sReturn;
        }

        /// <summary>
        /// Keeps lines mentioning status, device name, capacity, layout or size; each STATUS line
        /// first gets a dash separator, so it opens a visual block.
        /// </summary>
        public static string DellDiskReport(string sInput)
        {
            string[] sTmpStrs = sInput.Split('\r');
            string sReturn = "";
            string sEOL = "\r\n";
            for (int i = 0; i < sTmpStrs.Length; i++)
            {
                //new record lines done in header for including horiz bar
                if (sTmpStrs[i].ToUpper().Contains("STATUS") == true)
                { sReturn = sReturn + sEOL + "------------------------------" + sEOL; }
                if (sTmpStrs[i].ToUpper().Contains("STATUS") == true ||
                    sTmpStrs[i].ToUpper().Contains("DEVICE NAME") == true ||
                    sTmpStrs[i].ToUpper().Contains("CAPACITY") == true ||
                    sTmpStrs[i].ToUpper().Contains("LAYOUT") == true ||
                    sTmpStrs[i].ToUpper().Contains("SIZE") == true)
                { sReturn = sReturn + sTmpStrs[i]; }
            }
            return sReturn;
        }


        /// <summary>
        /// Pulls the values from XML lines ending in a ControllerNum closing tag:
        /// "&lt;ControllerNum&gt;0&lt;/ControllerNum&gt;" is uppercased, the closing tag removed,
        /// and the text after the last '&gt;' kept, giving "0". Results are comma-joined.
        /// </summary>
        public static string DellStorageControllers(string sInput)
        {
            string[] sTmpStrs = sInput.Split('\r');
            string sReturn = "";
            string sEOL = "\r\n";
            for (int i = 0; i < sTmpStrs.Length; i++)
            {
                if (sTmpStrs[i].ToUpper().Contains("</CONTROLLERNUM>") == true)
                {
                    string sTmp = sTmpStrs[i].ToUpper();
                    sTmp = sTmp.Replace("</CONTROLLERNUM>", "");
                    // Because the closing tag is removed first, the last '>' is the opening tag's,
                    // and only the value follows; any leading '\n' from the split lies before that
                    // point and is dropped.
                    int iStrt = sTmp.LastIndexOf(">") + 1;
                    int iStop = sTmp.Length;
                    sReturn = sReturn + sTmp.Substring(iStrt, iStop - iStrt) + ",";
                }
            }
            // The trailing comma is cut only when the result is longer than one character, so a
            // single value "0," becomes "0".
            if (sReturn.Length > 1)
                return sReturn.Substring(0, sReturn.Length - 1);
            else
                return sReturn;
        }

        /// <summary>
        /// Same extraction as DellStorageControllers, but for LogicalDriveNum values, giving the
        /// vdisk numbers of one controller, e.g. "0,1".
        /// </summary>
        public static string DellVirtualDisks(string sInput)
        {
            string[] sTmpStrs = sInput.Split('\r');
            string sReturn = "";
            string sEOL = "\r\n";
            for (int i = 0; i < sTmpStrs.Length; i++)
            {
                if (sTmpStrs[i].ToUpper().Contains("</LOGICALDRIVENUM>") == true)
                {
                    string sTmp = sTmpStrs[i].ToUpper();
                    sTmp = sTmp.Replace("</LOGICALDRIVENUM>", "");
                    int iStrt = sTmp.LastIndexOf(">") + 1;
                    int iStop = sTmp.Length;
                    sReturn = sReturn + sTmp.Substring(iStrt, iStop - iStrt) + ",";
                }
            }
            if (sReturn.Length > 0)
                return sReturn.Substring(0, sReturn.Length - 1);
            else
                return sReturn;
        }

        /// <summary>
        /// Returns the comma-joined DeviceID values of one pdisk query. If none are found, the
        /// final Substring(0, -1) throws outside the try, and callers rely on their own catch to
        /// skip that controller/vdisk pair.
        /// </summary>
        public static string DellPhysicalDisks(string sInput)
        {
            string[] sTmpStrs = sInput.Split('\r');
            string sReturn = "";
            string sEOL = "\r\n";
            try
            {
                for (int i = 0; i < sTmpStrs.Length; i++)
                {
                    if (sTmpStrs[i].ToUpper().Contains("</DEVICEID>") == true)
                    {
                        string sTmp = sTmpStrs[i].ToUpper();
                        sTmp = sTmp.Replace("</DEVICEID>", "");
                        int iStrt = sTmp.LastIndexOf(">") + 1;
                        int iStop = sTmp.Length;
                        sReturn = sReturn + sTmp.Substring(iStrt, iStop - iStrt) + ",";
                    }
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("error is " + e + sEOL + " input string is " + sInput + sEOL
                    + " sReturn Value is " + sReturn);
            }
            return sReturn.Substring(0, sReturn.Length - 1);
        }


        /// <summary>
        /// Returns the ObjStatus codes in document order, comma-joined; like the other pdisk
        /// helpers it throws when no matching line exists.
        /// </summary>
        public static string DellPhysicalDisksStatus(string sInput)
        {
            string[] sTmpStrs = sInput.Split('\r');
            string sReturn = "";
            string sEOL = "\r\n";
            for (int i = 0; i < sTmpStrs.Length; i++)
            {
                if (sTmpStrs[i].ToUpper().Contains("</OBJSTATUS>") == true)
                {
                    string sTmp = sTmpStrs[i].ToUpper();
                    sTmp = sTmp.Replace("</OBJSTATUS>", "");
                    int iStrt = sTmp.LastIndexOf(">") + 1;
                    int iStop = sTmp.Length;
                    sReturn = sReturn + sTmp.Substring(iStrt, iStop - iStrt) + ",";
                }
            }
            return sReturn.Substring(0, sReturn.Length - 1);
        }

        /// <summary>
        /// Returns ProductID values in uppercase, comma-joined; callers then strip every space from
        /// the joined text.
        /// </summary>
        public static string DellPhysicalDisksProductNum(string sInput)
        {
            string[] sTmpStrs = sInput.Split('\r');
            string sReturn = "";
            string sEOL = "\r\n";
            for (int i = 0; i < sTmpStrs.Length; i++)
            {
                if (sTmpStrs[i].ToUpper().Contains("</PRODUCTID>") == true)
                {
                    string sTmp = sTmpStrs[i].ToUpper();
                    sTmp = sTmp.Replace("</PRODUCTID>", "");
                    int iStrt = sTmp.LastIndexOf(">") + 1;
                    int iStop = sTmp.Length;
                    sReturn = sReturn + sTmp.Substring(iStrt, iStop - iStrt) + ",";
                }
            }
            return sReturn.Substring(0, sReturn.Length - 1);
        }

        /// <summary>
        /// The value reported as capacity is read from the UsedSpace element, comma-joined per
        /// disk.
        /// </summary>
        public static string DellPhysicalDisksCapacity(string sInput)
        {
            string[] sTmpStrs = sInput.Split('\r');
            string sReturn = "";
            string sEOL = "\r\n";
            for (int i = 0; i < sTmpStrs.Length; i++)
            {
                if (sTmpStrs[i].ToUpper().Contains("</USEDSPACE>") == true)
                {
                    string sTmp = sTmpStrs[i].ToUpper();
                    sTmp = sTmp.Replace("</USEDSPACE>", "");
                    int iStrt = sTmp.LastIndexOf(">") + 1;
                    int iStop = sTmp.Length;
                    sReturn = sReturn + sTmp.Substring(iStrt, iStop - iStrt) + ",";
                }
            }
            return sReturn.Substring(0, sReturn.Length - 1);
        }

        /// <summary>
        /// Parses the plain-text vdisk listing. Lines containing "ID ", "LAYOUT ", "STATUS " or
        /// "SIZE " are kept, and lines mentioning STRIPE are dropped. Each kept line is reduced to
        /// its value, and an ID line starts a new "*Virtual Disk(n)" record.
        /// </summary>
        public static string DellGetRAIDinfo(string sInput)
        {
            string[] sTmpStrs = sInput.Split('\r');
            string sReturn = "";
            string sEOL = "\r\n";
            for (int i = 0; i < sTmpStrs.Length; i++)
            {
                if ((sTmpStrs[i].ToUpper().Contains("ID ") == true ||
                    sTmpStrs[i].ToUpper().Contains("LAYOUT ") == true ||
                    sTmpStrs[i].ToUpper().Contains("STATUS ") == true ||
                    sTmpStrs[i].ToUpper().Contains("SIZE ") == true) &&//add extra space to avoid overrun if layout-ids exists
                    sTmpStrs[i].ToUpper().IndexOf("STRIPE") < 0)/////also to avoid ID issue
                {
                    string sTmp = sTmpStrs[i].ToUpper();
                    // RAID is masked as RAI-D while ID and the labels, spaces and colons are
                    // removed, so "Layout : RAID-5" becomes "RAI-D-5" and then RAID-5 rather than
                    // losing its ID letters.
                    sTmp = sTmp.Replace("RAID", "RAI-D");//had to do this to protect the R in RAID for following lines
                    sTmp = sTmp.Replace("ID", "").Replace("LAYOUT", "").Replace(" ", "").Replace(":", "");
                    sTmp = sTmp.Replace("STATUS", "").Replace("SIZE", "");
                    sTmp = sTmp.Replace("RAI-D", "RAID");
                    // Plain-text lines contain no '>', so LastIndexOf returns -1, the start is 0,
                    // and the whole cleaned line is kept.
                    int iStrt = sTmp.LastIndexOf(">") + 1;
                    int iStop = sTmp.Length;
                    sTmp = sTmp.Substring(iStrt, iStop - iStrt);
                    sTmp = sTmp.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");

                    // "ID : 0" adds "*Virtual Disk(0)", "Status : Ok" adds " status=OK", and
                    // layout or size lines add their value after a space, so each record becomes
                    // one line.
                    if (sTmpStrs[i].ToUpper().Contains("ID ") == true)
                        sReturn = sReturn + "*Virtual Disk(" + sTmp + ")";

                    if (sTmpStrs[i].ToUpper().Contains("STATUS") == true)
                        sReturn = sReturn + " status=" + sTmp;

                    if (sTmpStrs[i].ToUpper().Contains("LAYOUT ") == true ||
                        sTmpStrs[i].ToUpper().Contains("SIZE") == true)
                        sReturn = sReturn + " " + sTmp;
                }
            }
            // Each '*' marks a record start and becomes a newline, so the text starts with a line
            // break and gives one line per virtual disk.
            return sReturn.Replace("*", System.Environment.NewLine);
        }

        /// <summary>
        /// Keeps every line that contains a colon, with no health evaluation.
        /// </summary>
        public static string DellChassisReportOLD(string sInput)
        {
            string[] sTmpStrs = sInput.Split('\r');
            string sReturn = "";
            string sEOL = "\r\n";
            for (int i = 0; i < sTmpStrs.Length; i++)
            {
                if (sTmpStrs[i].Contains(":") == true)
                {
                    sReturn = sReturn + sTmpStrs[i];
                }
            }
            return sReturn;
        }

        //this adds an optional healthcheck and confirm cli parameters
        public static string DellChassisReport(string sInput, string sHWfail)
        {
            // Keeps every line with a colon. A line lacking both "ok" and "severity" also adds a
            // failure note using the text after its first colon. For example, "Critical : Fans"
            // yields "FAIL(HW) Component  Fans did not report 'Ok'.". Notes follow all kept lines.
            string[] sTmpStrs = sInput.Split('\r');
            string sReturn = "";
            string sEOL = "\r\n";
            string sHealthRpt = "";
            for (int i = 0; i < sTmpStrs.Length; i++)
            {
                if (sTmpStrs[i].Contains(":") == true)
                {
                    if (sTmpStrs[i].ToLower().Contains("ok") == true ||
                        sTmpStrs[i].ToLower().Contains("severity") == true)
                    {
                        sReturn = sReturn + sTmpStrs[i];
                    }
                    else
                    {
                        //component did not report ok
                        sReturn = sReturn + sTmpStrs[i];
                        sHealthRpt = sHealthRpt + sEOL + sHWfail + " Component " +
                            sTmpStrs[i].Split(':')[1] + " did not report 'Ok'.";
                    }
                }
            }
            return sReturn + sHealthRpt;
        }

        /// <summary>
        /// Extracts the two installed-capacity figures from the chassis memory text. When a label
        /// line has no "mb", the figure is taken from the next line, with the "Value      :" prefix
        /// stripped.
        /// </summary>
        public static string DellMemoryReport(string sInput)
        {

            string[] sTmpStrs = sInput.Split('\r');
            string sReturn = "";
            string sEOL = "\r\n";
            bool bGetNext = false;
            bool bGetNext2 = false;
            for (int i = 0; i < sTmpStrs.Length; i++)
            {
                // These appends run before the current line is classified, so a flag set by the
                // previous label line is used exactly once and then cleared below.
                if (bGetNext2 == true) sReturn = sReturn + sEOL + "Total Memory Available to OS: \t" + sTmpStrs[i].Replace("Value      :", "");
                if (bGetNext == true) sReturn = sReturn + sEOL + "Total Memory Installed: \t" + sTmpStrs[i].Replace("Value      :", "");

                if (sTmpStrs[i].ToLower().Contains("total installed capacity") == true)
                {
                    // The longer "available to the os" label is tested first, because it also
                    // contains "total installed capacity" and would otherwise be reported as
                    // installed memory.
                    if (sTmpStrs[i].ToLower().Contains("total installed capacity available to the os") == true)
                    {
                        if (sTmpStrs[i].ToLower().Contains("mb") == true)
                        {
                            // Substring starts at the colon, so the printed value keeps a leading
                            // ':' from the source line.
                            sReturn = sReturn + sEOL + "Total Memory Available to OS: \t" + sTmpStrs[i].Substring(sTmpStrs[i].IndexOf(":"));
                            bGetNext2 = false;//done
                            bGetNext = false;//reset
                        }
                        else
                        {
                            bGetNext2 = true;
                            bGetNext = false;
                        }
                    }
                    else
                    {
                        if (sTmpStrs[i].ToLower().Contains("mb") == true)
                        {
                            sReturn = sReturn + sEOL + "Total Memory Installed: \t" + sTmpStrs[i].Substring(sTmpStrs[i].IndexOf(":"));
                            bGetNext2 = false;//done
                            bGetNext = false;//reset
                        }
                        else
                        {
                            bGetNext = true;
                            bGetNext2 = false;
                        }
                    }
                }
                else
                {
                    // Any line that is not a capacity label clears both flags, so a value is only
                    // ever taken from the line right after its label.
                    bGetNext = false;
                    bGetNext2 = false;
                }
            }
            return sReturn;
        }

        //wrapper for running Dell Chassis healthchecks for CORE
        public static string DellChassisCheckHealth(string sDellCheckHealthOmreportFilePath, string sHWfail)
        {
            // Runs omreport chassis and returns DellChassisReport's text; Main then keeps it only
            // if "ok" appears somewhere in it.
            return DellChassisReport(runCmd(sDellCheckHealthOmreportFilePath, " chassis"), sHWfail);
        }

        //wrapper for running Dell Storage healthchecks for CORE
        public static string DellStorageCheckHealth(string sDellCheckHealthOmreportFilePath, string sHWfail)
        {
            // Repeats the controller, vdisk and pdisk walk of the full report, but grades each
            // drive's status code. Code 2 becomes "ok"; any other code becomes "NotOk" and adds a
            // failure line. Returns only the drive blocks, with no RAID summary.
            string sReturn = "";
            string sDisks = "";
            string sRetVals = "";
            string sCRLF = "\r\n";

            sReturn = DellStorageControllers(runCmd(sDellCheckHealthOmreportFilePath, " storage controller -fmt XML"));
            string[] sControllers = sReturn.Split(',');
            StringBuilder sDrives = new StringBuilder();
            string sReturn2;
            for (int i = 0; i < sControllers.Length; i++)
            {
                sReturn2 = DellVirtualDisks(
                    runCmd(sDellCheckHealthOmreportFilePath, " storage vdisk controller=" + sControllers[i] + " -fmt XML"));
                sDisks = sDisks + "," + sReturn2;
            }

            // sDisks always starts with a comma because the controller loop runs at least once, so
            // dropping the first character is safe.
            sDisks = sDisks.Substring(1, sDisks.Length - 1);
            string[] sVirtualDisks = sDisks.Split(',').Distinct().ToArray();

            for (int k = 0; k < sControllers.Length; k++)
            {
                for (int j = 0; j < sVirtualDisks.Length; j++)
                {
                    sReturn2 = runCmd(sDellCheckHealthOmreportFilePath, " storage pdisk controller=" +
                        sControllers[k] + " vdisk=" + sVirtualDisks[j] + " -fmt XML");
                    try
                    {
                        sRetVals = "";
                        sRetVals = DellPhysicalDisks(sReturn2);
                        sDisks = sDisks + "," + sRetVals;
                        sDrives.AppendLine("\r\nStorage Controller(" + sControllers[k] + ") -> Virtual Disk(" +
                            sVirtualDisks[j] + ") -> Disk(s)" + sRetVals);

                        // The status codes are rewritten in place: "2,3" becomes "ok,3" and then
                        // "ok,NotOk", and a line reporting drive #1 with return code 3 is added.
                        sReturn = DellPhysicalDisksStatus(sReturn2);
                        string[] sDrivStat = sReturn.Split(',');
                        string sHealthRpt = "";
                        for (int i = 0; i < sDrivStat.Length; i++)
                        {
                            if (sDrivStat[i] == "2")
                                sReturn = sReturn.Replace(sDrivStat[i], "ok");
                            else
                            {
                                sReturn = sReturn.Replace(sDrivStat[i], "NotOk");
                                // The drive number is the position within this pair's DeviceID
                                // list, counting from 0, not the DeviceID itself.
                                sHealthRpt = sHealthRpt + sHWfail + " Drive #" + (i) + " is not healthy return code was " + sDrivStat[i] + sCRLF;
                            }
                        }

                        sDrives.AppendLine("---- Disk(s)" + sRetVals + " status= " + sReturn);
                        sDrives.AppendLine("---- Disk(s)" + sRetVals + " product#= " + DellPhysicalDisksProductNum(sReturn2).Replace(" ", ""));
                        sDrives.AppendLine("---- Disk(s)" + sRetVals + " capacity= " + DellPhysicalDisksCapacity(sReturn2));

                        // Failure lines follow the pair's block only when at least one drive was
                        // not code 2.
                        if (sHealthRpt.Length > 0)
                            sDrives.AppendLine(sHealthRpt);
                    }
                    catch (Exception e)
                    {

                    }

                }

            }
            // Pairs with no disks throw inside the try and are skipped by the empty catch, so the
            // result can be empty when nothing is found.
            return sDrives.ToString();

        }



        /*Below are Some General Purpose Utility functions*/
        public static bool WriteToLog(string sFileName, string sInputText, bool bAppend)
        {
            // Writes one line prefixed with the local time in the current culture's format;
            // bAppend false truncates the file first. Returns false after printing any exception.
            try
            {
                StreamWriter sw = new StreamWriter(sFileName, bAppend);
                sw.WriteLine(DateTime.Now.ToString() + " - " + sInputText);
                sw.Close();
            }
            catch (Exception e)
            {
                System.Console.WriteLine("{0} Exception caught.", e);
                return false;
            }
            return true;
        }

        public static void ShowInterfaceSpeedAndQueue()
        {
            // Lists every interface, including loopback and tunnels, printing Speed in bits per
            // second and the IPv4 output queue length.
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface ni in interfaces)
            {
                IPInterfaceProperties p = ni.GetIPProperties();
                IPv4InterfaceStatistics s = ni.GetIPv4Statistics();
                System.Console.WriteLine(ni.Description);
                System.Console.WriteLine("     Speed .................................: {0}", ni.Speed);
                System.Console.WriteLine("     Output queue length....................: {0}",
                    s.OutputQueueLength);
            }
        }

    }
}
