/*
 * SOAP 1.1 client proxy for getClientInfo; its endpoint comes from the WebStar12371 app setting at
 * construction.
 */
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace DrateVel.WebStar12371
{
    [WebServiceBinding(Name = "PartyManagementSoap", Namespace = "http://tempuri.org/")]
    public class PartyManagement : SoapHttpClientProtocol
    {
        public PartyManagement()
        {
            this.Url = ConfigurationSettings.AppSettings["WebStar12371"];
        }

        [SoapDocumentMethod("http://tempuri.org/getClientInfo", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public string getClientInfo(string token, string sid)
        {
            // Invoke sends token and sid as the call's arguments in this order, and results[0] is
            // the string answer.
            object[] results = this.Invoke("getClientInfo", new object[] { token, sid });
            return ((string)(results[0]));
        }
    }
}
