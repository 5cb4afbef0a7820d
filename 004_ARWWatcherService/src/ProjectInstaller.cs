/*
 * Registers the service as ARWWatcherService, running under LocalSystem. The AssemblyInstaller in
 * ArwWatcherServiceController finds this class through RunInstaller(true) and runs both of its
 * child installers.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace ARWWatcherService
{
    using System.Configuration.Install;
    using System.ServiceProcess;

    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private IContainer components;
        private ServiceProcessInstaller serviceProcessInstaller;
        private ServiceInstaller serviceInstaller;

        public ProjectInstaller()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.serviceProcessInstaller = new ServiceProcessInstaller();
            this.serviceInstaller = new ServiceInstaller();
            this.serviceProcessInstaller.Account = ServiceAccount.LocalSystem;
            this.serviceProcessInstaller.Password = null;
            this.serviceProcessInstaller.Username = null;
            this.serviceInstaller.ServiceName = "ARWWatcherService";
            Installers.AddRange(new System.Configuration.Install.Installer[] {
        this.serviceProcessInstaller,
        this.serviceInstaller});
        }
    }

}
