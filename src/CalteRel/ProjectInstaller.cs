using System.ComponentModel;

namespace CalteRel
{
    [RunInstaller(true)]
    public partial class ProjectInstaller : System.Configuration.Install.Installer
    {
        /// <summary>
        /// The designer sets up the service to run as LocalSystem under the name CalteRel Service.
        /// </summary>
        public ProjectInstaller()
        {
            InitializeComponent();
        }
    }
}
