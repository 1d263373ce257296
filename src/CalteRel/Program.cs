namespace CalteRel
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            System.ServiceProcess.ServiceBase[] ServicesToRun;
            ServicesToRun = new System.ServiceProcess.ServiceBase[]
            {
                new Service1()
            };
            System.ServiceProcess.ServiceBase.Run(ServicesToRun);
        }
    }
}
