/*
 * SOAP client proxy for the token service's getClientInfo, with its endpoint from the WebStarToken
 * app setting, the same setting the stub server binds to.
 */
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace DrateVel.WebStarToken
{
    [WebServiceBinding(Name = "ClientWebServiceSoap", Namespace = "http://tempuri.org/")]
    public class ClientWebService : SoapHttpClientProtocol
    {
        public ClientWebService()
        {
            this.Url = ConfigurationSettings.AppSettings["WebStarToken"];
        }

        [SoapDocumentMethod("http://tempuri.org/getClientInfo", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public string getClientInfo(string keycode, string key)
        {
            // Sends keycode, then key, as arguments; in the tests the stub answers an unknown key
            // code with an empty string.
            object[] results = this.Invoke("getClientInfo", new object[] { keycode, key });
            return ((string)(results[0]));
        }
    }
}
