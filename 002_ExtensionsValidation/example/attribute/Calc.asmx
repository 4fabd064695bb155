<%@ WebService Language="C#" Class="Calc" %>
using System.Web.Services;
using Thinktecture.Tools.Web.Services.Extensions;

// Adds two integers; the Validation attribute checks each request against Calc.xsd and the schemas of Calc.wsdl.
[WebService(Namespace = "http://example.org/calc")]
public class Calc : WebService
{
	[WebMethod]
	[Validation("http://example.org/calc", "Calc.xsd")]
	public int Add(int a, int b)
	{
		return a + b;
	}
}
