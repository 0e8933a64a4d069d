/*
 * Console start of the runtime stand-in: hosts one block and sends it the block calls its
 * arguments name, in order, then stops it. A step that fails is printed and the next step runs;
 * the exit code is 1 when any step failed.
 *   QuickStepRuntime <BlockType> [step ...]
 *   step: msg:PORT:COMMAND:DATA | check | catch | pathloss:PATH:DB
 */
using System;
using System.Globalization;
using System.Text;

namespace VelreFen.QuickStep.Stubs.QuickStepRuntime
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: QuickStepRuntime <BlockType> [msg:PORT:COMMAND:DATA | check | catch | pathloss:PATH:DB ...]");
                return 2;
            }
            using (var runtime = new Runtime("inproc://quickstep-runtime", "inproc://quickstep-blockcall"))
            {
                runtime.Host(args[0], args[0] + "1");
                bool failed = false;
                for (int i = 1; i < args.Length; i++)
                {
                    string[] step = args[i].Split(new[] { ':' }, 4);
                    try
                    {
                        switch (step[0])
                        {
                            case "msg":
                                runtime.Print("MessageArrived replied: " + runtime.SendMessage(step[1], step[2], step.Length > 3 ? step[3] : ""));
                                break;
                            case "check":
                                byte[] check = runtime.CheckBlock();
                                runtime.Print("CheckBlock reply: code " + BitConverter.ToInt32(check, 0) + ", '" + Encoding.ASCII.GetString(check, 4, check.Length - 4).TrimEnd('\0') + "'");
                                break;
                            case "catch":
                                runtime.Catch();
                                break;
                            case "pathloss":
                                runtime.PathLosses[step[1]] = double.Parse(step[2], CultureInfo.InvariantCulture);
                                runtime.Print("Path loss for " + step[1] + " = " + step[2] + " dB");
                                break;
                            default:
                                runtime.Print("Unknown step '" + args[i] + "'");
                                return 2;
                        }
                    }
                    catch (Exception e)
                    {
                        runtime.Print("Step '" + args[i] + "' failed: " + e.Message);
                        failed = true;
                    }
                }
                runtime.Stop();
                return failed ? 1 : 0;
            }
        }
    }
}
