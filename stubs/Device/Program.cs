// The device as a program: starts the app (a deep link may be given as the first argument or in
// JOBSEEKER_DEEP_LINK) and keeps its UI thread running until Ctrl+C or until standard input closes.
using System;
using System.Threading;

namespace JobseekerDevice
{
    static class Program
    {
        static void Main(string[] args)
        {
            var phone = Phone.Start(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("JOBSEEKER_DEEP_LINK"));
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            new Thread(() =>
            {
                while (Console.In.ReadLine() != null)
                {
                }
                stop.Set();
            }) { IsBackground = true }.Start();
            stop.Wait();
            phone.Stop();
        }
    }
}
