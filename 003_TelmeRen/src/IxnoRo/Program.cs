/*
 * Entry point that sets up log4net from the path in the log4netConfigPath app setting, then stops
 * with an error once the current time reaches config.usageDate. It then picks a mode. With no
 * arguments it runs as a Windows service. With exactly one known switch it either hosts the WCF
 * info service in the console or passes install, uninstall, start or stop to ServiceManager. Any
 * other input prints usage.
 */
using TelmeRen.Velranex.implementation;
using TelmeRen.ws.service;
using log4net.Config;
using log4net;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.ServiceProcess;

namespace IxnoRo
{
    class Program
    {
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Maps each accepted switch to a command. Keys match exactly and case-sensitively through
        /// the default comparer, so "-Console" prints usage. PrintUsage lists these keys, so a new
        /// entry is documented automatically.
        /// </summary>
        static Dictionary<string, ServiceManagerCommand> _commands = new Dictionary<string, ServiceManagerCommand>()
        {
            { "-console",ServiceManagerCommand.Application},
            { "-install",ServiceManagerCommand.Install},
            { "-uninstall",ServiceManagerCommand.UnInstall},
            { "-start",ServiceManagerCommand.Start},
            { "-stop",ServiceManagerCommand.Stop},
        };
        static void Main(string[] args)
        {
            // Logging must be configured first so that the license message and any caught
            // exception below are actually written.
            XmlConfigurator.Configure(new FileInfo(ConfigurationManager.AppSettings["log4netConfigPath"]));
            // The date check runs before any mode is chosen, so it blocks service, console and
            // management runs alike.
            if (DateTime.Now >= config.usageDate)
            {
                log.Error($"Unlicensed usage. Contact TelmeRen support");
                return;
            }

            try
            {
                // --> Windows Service Application
                if (args.Length == 0)
                {
                    // An empty argument list is the service launch path. ServiceBase.Run blocks
                    // until the service stops.
                    ServiceMain();
                    return;
                }

                if (!TryParseCommandLine(args, out var command))
                {
                    PrintUsage();
                    return;
                }
           

                // The name comes from the same ServiceName app setting that ProcessInstaller
                // registers, so lookups find the installed service. The manager is built even for
                // -console, where it goes unused.
                var service = new ServiceManager(ConfigurationManager.AppSettings["ServiceName"]);
            
                if (command == ServiceManagerCommand.Application)
                {
                    RunAsConsole();
                }
                else
                {
                    service.RunCommand(command);
                }
            }
            catch (Exception e)
            {
                // Also receives exceptions that ServiceManager lets through, such as the timeout
                // thrown by WaitForStatusChange.
                log.Error(e.ToString(),e);
            }
        }

        static void ServiceMain()
        {
            ServiceBase.Run(new TelmeRenVelranexWindowsService());
        }

        static bool TryParseCommandLine(string[] args,out ServiceManagerCommand command)
        {
            command = ServiceManagerCommand.Unknown;

            // Only one argument is accepted. Zero never reaches this method because Main handles
            // it first, so args[0] below always exists.
            if(args.Length > 1)
            {
                return false;
            }

            var arg = args[0];

            if (_commands.ContainsKey(arg))
            {
                command = _commands[arg];
                return true;
            }

            return false;
        }

        static void PrintUsage()
        {
           // ManifestModule.Name is the executable's file name, so with "App.exe" each line reads
           // " App.exe -console".
           string appName = Assembly.GetExecutingAssembly().ManifestModule.Name;
            log.Info("Usage");
            foreach (var key in _commands.Keys)
            {
               log.Info($" {appName} {key}");
            }
        }

        static void RunAsConsole()
        {
            // The using block closes the host when Enter is read. Endpoints come from the
            // application config.
            using (ServiceHost host = new ServiceHost(typeof(TelmeRenVelranexInfoService)))
            {
                host.Open();

                log.Info($"The service is ready");
                log.Info("Press <ENTER> to terminate service.");
                log.Info("");
                Console.ReadLine();

            }
        }
    }
}
