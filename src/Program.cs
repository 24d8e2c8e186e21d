/*
 * Runs fsutil's sectorinfo query on the volume named by the first command-line argument and reads
 * three sector sizes from its first three output lines. Each value is the text after the line's
 * last space, parsed as a long into l_SectorBytes in read order and then copied into the three
 * named fields. Any size above 4096 exits with -1, a missing or unparsable line with -2, and no
 * argument with -3. Otherwise Main returns with the default exit code 0.
 */
using System;
using System.Diagnostics;

namespace _4KDiskSectorCheck
{
    class Program
    {

        /* Exit codes
         *  0: Success
         * -1: a sector size is larger than 4096 bytes
         * -2: error while checking for disk type
         * -3: no path given */

        static int _result = 0;

        static long l_ByteSettore = 0;
        static long l_ByteSettoreAtomicita = 0;
        static long l_ByteSettorePerformance = 0;
        static long[] l_SectorBytes = new long[3];
        static void Main(string[] Args) {
            
            if (Args != null && Args.Length > 0) {
                    string l_sPath = Args[0];
                #region controllo formato settore disco
                // Quotes are stripped and trailing backslashes trimmed before the path is quoted
                // again, so C:\ becomes the argument fsinfo sectorinfo "C:".
                string l_sCommand = "fsinfo sectorinfo \"" + l_sPath.Replace("\"", "").TrimEnd('\\') + "\"";
                ProcessStartInfo cmdsi = new ProcessStartInfo("fsutil", l_sCommand);
                // Reading StandardOutput requires redirection, and redirection requires
                // UseShellExecute to be false.
                cmdsi.RedirectStandardOutput = true;
                cmdsi.UseShellExecute = false;
                cmdsi.CreateNoWindow = true;
                Process p = new Process();
                p.StartInfo = cmdsi;
                p.Start();
                string l_sDataString = p.StandardOutput.ReadLine();
                if (!String.IsNullOrEmpty(l_sDataString)) {
                    // Exactly three lines are consumed, matching the three slots of l_SectorBytes.
                    for (int i = 0; i <= 2; i++) {
                        // A missing line, or one with no text after its last space, ends the
                        // process with -2.
                        if (!String.IsNullOrEmpty(l_sDataString?.Substring(l_sDataString.LastIndexOf(" ") + 1))) {
                            try
                            {
                                // The text after the last space is parsed, so a line ending in ":
                                // 512" yields 512; a non-numeric tail throws and is handled by the
                                // catch.
                                l_SectorBytes[i] = Convert.ToInt64(l_sDataString.Substring(l_sDataString.LastIndexOf(" ") + 1).Trim());
                                // The next line is read only after a successful parse, so the null
                                // check on the next pass catches a line that is missing.
                                l_sDataString = p.StandardOutput.ReadLine();
                                _result = 0;
                            }
                            catch (Exception)
                            {
                                _result = -2;
                                System.Environment.ExitCode = -2;
                                System.Environment.Exit(-2);
                            }
                        }
                        else {
                            _result = -2;
                            System.Environment.ExitCode = -2;
                            System.Environment.Exit(-2);
                        }
                    }
                    // Execution reaches this point only when all three passes parsed, since every
                    // failure in the loop exits the process first.
                    if (_result == 0) {
                            l_ByteSettore = l_SectorBytes[0];
                            l_ByteSettoreAtomicita = l_SectorBytes[1];
                            l_ByteSettorePerformance = l_SectorBytes[2];
                            #region Controllo settore logico
                            // The first of the three values found above 4096 exits with -1, and
                            // any later values are not examined.
                            if (l_ByteSettore > 4096)
                            {
                                _result = -1;
                                System.Environment.ExitCode = -1;
                                System.Environment.Exit(-1);
                            }

                            #endregion

                            #region Controllo settore di atomicita
                            if (l_ByteSettoreAtomicita > 4096)
                            {
                                _result = -1;
                                System.Environment.ExitCode = -1;
                                System.Environment.Exit(-1);
                            }

                            #endregion
                            #region Controllo settore di performance
                            if (l_ByteSettorePerformance > 4096)
                            {
                                _result = -1;
                                System.Environment.ExitCode = -1;
                                System.Environment.Exit(-1);
                            }

                            #endregion

                        }
                    }
                    else {
                        // No output, or an empty first line, does not parse either.
                        _result = -2;
                        System.Environment.ExitCode = -2;
                        System.Environment.Exit(-2);
                    }
                }
                else {
                // A null or empty Args array gives exit code -3.
                _result = -3;
                System.Environment.ExitCode = -3;
                System.Environment.Exit(-3);
                #endregion
            }
        }
    }
}
