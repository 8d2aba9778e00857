/*
 * Installs, uninstalls, starts and stops one Windows service identified by name. RunCommand looks
 * the command up in a table and calls the matching handler. Each handler first checks
 * IsServiceInstalled, so installing an installed service, or removing or starting a missing one,
 * does nothing. Install and uninstall run an AssemblyInstaller on the running executable. Start
 * and stop use ServiceController and then poll until the target status is reached. Most failures
 * are written to the Windows event log under the source "ServiceManager" and are not rethrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;

namespace TelmeRen.ws.service
{
    /// <summary>
    /// Unknown is the result when parsing fails. Application is handled by Program and has no
    /// handler entry, so RunCommand ignores both.
    /// </summary>
    public enum ServiceManagerCommand
    {
        Unknown,
        Application,
        Install,
        UnInstall,
        Start,
        Stop
    }
    public class ServiceManager
    {
        protected string _serviceName { get; set; }
        Dictionary<ServiceManagerCommand,Action<string>> _commands;

        public ServiceManager(string serviceName)
        {
            _serviceName = serviceName;
            InitializeCommands();
        }

        void InitializeCommands()
        {
            // Each handler takes a string argument that none of them read.
            _commands = new Dictionary<ServiceManagerCommand, Action<string>> {
                { ServiceManagerCommand.Install, InstallService },
                { ServiceManagerCommand.UnInstall, UninstallService },
                { ServiceManagerCommand.Start, StartService },
                { ServiceManagerCommand.Stop, StopService }
            };
        }

        public void RunCommand(ServiceManagerCommand command)
        {
            string dummy = "dummy";

            // Commands without an entry return silently.
            if (_commands.ContainsKey(command))
            {
                _commands[command](dummy);
            }
        }

        /// <summary>
        /// Reading Status queries the service control manager. ServiceController throws
        /// InvalidOperationException when no service has that name, which means not installed. Any
        /// other exception is logged and counted as installed.
        /// </summary>
        public virtual bool IsServiceInstalled()
        {
            using (ServiceController serviceController = new ServiceController(_serviceName))
            {
                try
                {
                    var dummy = serviceController.Status;
                }
                catch (InvalidOperationException)
                {
                    return false;
                }
                catch (Exception e)
                {
                    EventLog.WriteEntry("ServiceManager", e.ToString(), EventLogEntryType.Error);
                    return true;
                }
                return true;
            }
        }

        public bool IsServiceRunning()
        {
            using (ServiceController serviceController = new ServiceController(_serviceName))
            {
                if (!IsServiceInstalled())
                {
                    return false;
                }
                return (serviceController.Status == ServiceControllerStatus.Running);
            }
        }

        protected virtual void InstallService(string dummy)
        {
            if (IsServiceInstalled())
            {
                return;
            }

            try
            {
                // Becomes the CommandLine of the installer's new context.
                string[] commandLine = { "Test install" };
                IDictionary savedState = new Hashtable();
                savedState.Clear();
                AssemblyInstaller installer = GetAssemblyInstaller(commandLine);
                try
                {
                    // Commit runs only after Install succeeds, using the same savedState. On
                    // failure, Rollback uses that state to undo partial steps. The error is then
                    // logged, not rethrown, so Main sees no exception.
                    installer.Install(savedState);
                    installer.Commit(savedState);
                }
                catch (Exception e)
                {
                    installer.Rollback(savedState);
                    EventLog.WriteEntry("ServiceManager", e.ToString(), EventLogEntryType.Error);
                }
            }
            catch (Exception e)
            {
                // Catches failures from building the installer or from Rollback itself.
                EventLog.WriteEntry("ServiceManager", e.ToString(), EventLogEntryType.Error);
            }
        }

        AssemblyInstaller GetAssemblyInstaller(string[] commandLine)
        {
            AssemblyInstaller installer = new AssemblyInstaller();
            // The running executable's path comes from the process command line. For example,
            // "C:\app\App.vshost.exe" becomes "C:\app\App.exe", so the real program is installed.
            installer.Path = Environment.GetCommandLineArgs()[0];

            if (installer.Path.Contains(".vshost.exe"))
            {
                installer.Path = installer.Path.Replace(".vshost.exe", ".exe");
            }
            installer.CommandLine = commandLine;
            // Makes the installer build a fresh InstallContext from CommandLine.
            installer.UseNewContext = true;

            return installer;
        }

        protected virtual void UninstallService(string dummy)
        {
            if (!IsServiceInstalled())
            {
                return;
            }
            string[] commandLine = { "Test Uninstall" };
            IDictionary savedState = new Hashtable();
            savedState.Clear();
            AssemblyInstaller installer = GetAssemblyInstaller(commandLine);
            try
            {
                // Unlike install, nothing is rolled back here; a failure is only logged.
                installer.Uninstall(savedState);
            }
            catch (Exception e)
            {
                EventLog.WriteEntry("ServiceManager", e.ToString(), EventLogEntryType.Error);
            }
        }

        protected virtual void StartService(string dummy)
        {
            if (!IsServiceInstalled())
            {
                return;
            }
            using (ServiceController serviceController = new ServiceController(_serviceName))
            {
                try
                {
                    serviceController.Start();
                    // A timeout throws a plain Exception that the catch below does not match. It
                    // reaches Main and is logged through log4net instead of the event log.
                    WaitForStatusChange(serviceController, ServiceControllerStatus.Running);
                }
                catch (InvalidOperationException e)
                {
                    EventLog.WriteEntry("ServiceManager", e.ToString(), EventLogEntryType.Error);
                }
            }
        }

        protected virtual void StopService(string dummy)
        {
            if (!IsServiceInstalled())
            {
                return;
            }
            using (ServiceController serviceController = new ServiceController(_serviceName))
            {
                try
                {
                    // Any status other than Running, such as StartPending or Stopped, returns
                    // without sending a stop.
                    if (serviceController.Status != ServiceControllerStatus.Running)
                    {
                        return;
                    }
                    serviceController.Stop();
                    WaitForStatusChange(serviceController, ServiceControllerStatus.Stopped);
                }
                catch (InvalidOperationException e)
                {
                    EventLog.WriteEntry("ServiceManager", e.ToString(), EventLogEntryType.Error);
                }
            }
        }


        /// <summary>
        /// Polls at most 30 times, sleeping one second each time. Refresh is needed because
        /// ServiceController caches Status. For example, a service that reaches Running after 4.5
        /// seconds exits after five sleeps. If the status still differs after the loop, this method
        /// throws.
        /// </summary>
        private static void WaitForStatusChange(ServiceController serviceController, ServiceControllerStatus newStatus)
        {
            for (int i = 0; (serviceController.Status != newStatus) && (i < 30); i++)
            {
                Thread.Sleep(1000);
                serviceController.Refresh();
            }
            if (serviceController.Status != newStatus)
            {
                throw new Exception("Failed to change status of service. New Status: " + newStatus.ToString());
            }
        }
    }
}
