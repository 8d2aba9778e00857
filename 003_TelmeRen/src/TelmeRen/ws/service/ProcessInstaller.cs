/*
 * Installer class marked with RunInstaller(true), so install tooling creates it and runs its child
 * installers. It registers one service that runs under the LocalSystem account. The service's
 * name, display name and description come from app settings.
 */
using System.Configuration;
using System.ServiceProcess;

namespace TelmeRen.ws.service
{
    [System.ComponentModel.RunInstaller(true)]
    public class ProcessInstaller : System.Configuration.Install.Installer
    {
        private ServiceProcessInstaller process;
        private ServiceInstaller serviceInstaller;
        private System.ComponentModel.IContainer components;

        public ProcessInstaller()
        {
            process = new ServiceProcessInstaller
            {
                Account = ServiceAccount.LocalSystem
            };

            serviceInstaller = new ServiceInstaller
            {
                ServiceName = ConfigurationManager.AppSettings["ServiceName"],
                DisplayName = ConfigurationManager.AppSettings["DisplayName"],
                Description = ConfigurationManager.AppSettings["Description"],
            };
            // The process installer supplies the account and the service installer supplies the
            // service entry. The install needs both.
            this.Installers.Add(process);
            this.Installers.Add(serviceInstaller);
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
            components = new System.ComponentModel.Container();
        }

    }
}
