/*
 * Posts SOAP Add requests to local services on three ports and checks what comes back: a correct
 * call returns the sum, malformed bodies get a soap:Client fault whose text starts with
 * "Validation error:", and port 18083 reports a metadata loading error. Post wraps the given Add
 * content in an envelope and returns the response body even for error replies, and FaultText
 * extracts the fault message from it.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

// Posts SOAP messages to the example services that tests/run.sh serves.
public class ValidationTests
{
    const string Valid = "<a>2</a><b>3</b>";

    static string Post(int port, string addContent)
    {
        var body = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
            + "<Add xmlns=\"http://example.org/calc\">" + addContent + "</Add></soap:Body></soap:Envelope>";
        using (var client = new WebClient())
        {
            client.Headers["Content-Type"] = "text/xml; charset=utf-8";
            client.Headers["SOAPAction"] = "\"http://example.org/calc/Add\"";
            // SOAP faults arrive with an error status, which makes UploadString throw, so the
            // fault body is read from the exception's response.
            try { return client.UploadString("http://127.0.0.1:" + port + "/Calc.asmx", body); }
            catch (WebException e) { return new System.IO.StreamReader(e.Response.GetResponseStream()).ReadToEnd(); }
        }
    }

    // Mono writes the fault's exception type before its message.
    static string FaultText(string response)
    {
        // Group 2 is the text after the optional prefix; when nothing matches it is empty, and
        // StartsWith then fails.
        return Regex.Match(response, "<faultstring>(System.Web.Services.Protocols.SoapException: )?([^\n<]*)").Groups[2].Value;
    }

    [Theory]
    [InlineData(18081)] // [Validation] on the web method
    [InlineData(18082)] // registered in web.config
    public void ValidMessageReachesTheMethodAndInvalidOnesGetAClientFault(int port)
    {
        // Valid sends a=2 and b=3, so 2 + 3 gives 5.
        Assert.Contains("<AddResult>5</AddResult>", Post(port, Valid));

        var wrongType = Post(port, "<a>two</a><b>3</b>");
        Assert.Contains("<faultcode>soap:Client</faultcode>", wrongType);
        Assert.StartsWith("Validation error:", FaultText(wrongType));

        var unknownElement = Post(port, Valid + "<c>4</c>");
        Assert.Contains("<faultcode>soap:Client</faultcode>", unknownElement);
        Assert.StartsWith("Validation error:", FaultText(unknownElement));
        Assert.Contains("'c'", unknownElement);
    }

    [Fact]
    public void MissingWsdlSettingAnswersWithTheMetadataLoadingError()
    {
        var response = Post(18083, Valid);
        Assert.Contains("MetadataLoadingException: An error occured while trying to load validation schemas.", response);
        Assert.DoesNotContain("<AddResult>", response);
    }
}
