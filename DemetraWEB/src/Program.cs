/*
 * Registers the XML and Excel series providers with the shared series factory. It then hosts
 * SAService as a REST service on a local HTTP address until ENTER is pressed.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Web;

namespace DemetraWEB
{
    class Program
    {
        static void Main(string[] args)
        {

            // The service methods look series up through this same factory instance, so the
            // providers are added before the host opens and any request arrives.
            CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.Add(CylaTec.Xml.XmlProvider.Instance);
            CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.Add(TSProviders.Excel.ExcelProvider.Instance);

            Type serviceType = typeof(SAService);
            // WebServiceHost adds the web HTTP behavior to its endpoints itself, so the endpoint
            // below needs only a WebHttpBinding. The empty relative address places it at this base
            // URI.
            WebServiceHost serviceHost = new WebServiceHost(serviceType, new Uri("http://localhost:8000/Demetra/"));

            try
            {

                // Add a service endpoint
                serviceHost.AddServiceEndpoint(typeof(ISAService), new WebHttpBinding(), "");
                // Start the service

                serviceHost.Open();
                using (var cf = new ChannelFactory<ISAService>(new WebHttpBinding(), "http://localhost:8000/Demetra/"))
                {
                    var webHttp = new WebHttpBehavior();
                    cf.Endpoint.Behaviors.Add(webHttp);
                    var v = cf.CreateChannel();
                }


                Console.WriteLine("Press <ENTER> to terminate");
                Console.ReadLine();
                serviceHost.Close();

            }
            catch (CommunicationException ce)
            {
                // A CommunicationException can leave the host faulted, and Close on a faulted host
                // throws, so Abort is used here.
                Console.WriteLine("An exception occurred: {0}", ce.Message);
                serviceHost.Abort();
            }
        }
    }
}
