/*
 * SOAP client proxy for getClientInfoDJY, whose endpoint is read from the WebStarQGCQ app setting
 * when it is constructed.
 */
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace DrateVel.WebStarQGCQ
{
    [WebServiceBinding(Name = "ClientWebServiceSoap", Namespace = "http://tempuri.org/")]
    public class ClientWebService : SoapHttpClientProtocol
    {
        public ClientWebService()
        {
            this.Url = ConfigurationSettings.AppSettings["WebStarQGCQ"];
        }

        [SoapDocumentMethod("http://tempuri.org/getClientInfoDJY", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public string getClientInfoDJY(string token, string sid)
        {
            // The name given to Invoke must match this C# method carrying the SoapDocumentMethod
            // attribute; results[0] is the string result.
            object[] results = this.Invoke("getClientInfoDJY", new object[] { token, sid });
            return ((string)(results[0]));
        }
    }
}
