/*
 * Console start of the runtime stand-in: hosts one block and sends it the block calls its
 * arguments name, in order, then stops it.
 *   QuickStepRuntime <BlockType> [step ...]
 *   step: msg:PORT:COMMAND:DATA | check | catch
 */
using System;
using System.Text;

namespace VelreFen.QuickStep.Stubs.QuickStepRuntime
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: QuickStepRuntime <BlockType> [msg:PORT:COMMAND:DATA | check | catch ...]");
                return 2;
            }
            using (var runtime = new Runtime("inproc://quickstep-runtime", "inproc://quickstep-blockcall"))
            {
                runtime.Host(args[0], args[0] + "1");
                for (int i = 1; i < args.Length; i++)
                {
                    string[] step = args[i].Split(new[] { ':' }, 4);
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
                        default:
                            runtime.Print("Unknown step '" + args[i] + "'");
                            return 2;
                    }
                }
                runtime.Stop();
            }
            return 0;
        }
    }
}
