<%@ WebService Language="C#" Class="Calc" %>
using System.Web.Services;

// Adds two integers; the ValidationExtension registered in web.config checks each request against the schemas of Calc.wsdl.
[WebService(Namespace = "http://example.org/calc")]
public class Calc : WebService
{
	[WebMethod]
	public int Add(int a, int b)
	{
		return a + b;
	}
}
