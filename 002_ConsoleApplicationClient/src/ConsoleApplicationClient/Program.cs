/*
 * Calls the service's GetStatus operation once for customer "1" through the generated proxy,
 * prints the reply, then waits before exiting.
 */
using System;
using System.Linq;
using System.ServiceModel;

namespace ConsoleApplicationClient
{
    class Program
    {
        static void Main(string[] args)
        {
            // The parameterless proxy constructor reads its endpoint from the application
            // configuration.
            Workflow1Client myClient = new Workflow1Client();
            string status = myClient.GetStatus("1");

            Console.WriteLine("the status is from the status method is: {0}", status);

            Console.WriteLine("Press Enter to terminate the client.");
            // Console input is line-buffered, so this returns only after Enter.
            Console.Read();

        }
    }
}
