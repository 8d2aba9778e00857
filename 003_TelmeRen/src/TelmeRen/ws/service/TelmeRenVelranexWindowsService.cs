using System.Configuration;
using System.Reflection;
using System.ServiceModel;
using System.ServiceProcess;
using TelmeRen.Velranex.implementation;
using log4net;

namespace TelmeRen.ws.service
{
    /// <summary>
    /// The service run by the service control manager: it hosts the SOAP and the REST service
    /// classes, with the endpoints of the configuration file, while it runs.
    /// </summary>
    public class TelmeRenVelranexWindowsService : ServiceBase
    {
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private ServiceHost soapHost;
        private ServiceHost restHost;

        public TelmeRenVelranexWindowsService()
        {
            ServiceName = ConfigurationManager.AppSettings["ServiceName"];
        }

        protected override void OnStart(string[] args)
        {
            soapHost = new ServiceHost(typeof(TelmeRenVelranexInfoService));
            soapHost.Open();
            restHost = new ServiceHost(typeof(TelmeRenVelranexInfoServiceREST));
            restHost.Open();
            log.Info($"The service is ready");
        }

        protected override void OnStop()
        {
            if (soapHost != null)
            {
                soapHost.Close();
                soapHost = null;
            }
            if (restHost != null)
            {
                restHost.Close();
                restHost = null;
            }
            log.Info("The service is stopped");
        }
    }
}
