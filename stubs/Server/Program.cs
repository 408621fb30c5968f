// Stand-in for the product's configuration service (IConfiguration) and file-transfer service
// (IFileTransferService), WCF over HTTPS, which cannot be had here. Kestrel answers their SOAP
// calls from a data file and a folder of files, and serves that folder over plain HTTP too.
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

string Arg(string name, string fallback)
{
    var i = Array.IndexOf(args, name);
    return i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;
}

var filesDir = Path.GetFullPath(Arg("--files", Path.Combine(AppContext.BaseDirectory, "files")));
var data = XElement.Load(Arg("--data", Path.Combine(AppContext.BaseDirectory, "configuration.xml")));
var certDir = Arg("--certdir", AppContext.BaseDirectory);
const int httpsPort = 44321, httpPort = 44322;
Directory.CreateDirectory(filesDir);

var builder = WebApplication.CreateSlimBuilder();
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.WebHost.ConfigureKestrel(k =>
{
    k.ListenLocalhost(httpsPort, l => l.UseHttps(Certificate.LoadOrCreate(certDir)));
    k.ListenLocalhost(httpPort);
});
var app = builder.Build();

app.MapPost("/Configuration.svc", async (HttpContext c) =>
    await Soap.Reply(c, Soap.Envelope(await Soap.ReadBody(c)), new ConfigurationService(data).Answer));
app.MapPost("/FileTransferService.svc", async (HttpContext c) =>
{
    var body = await Soap.ReadBody(c);
    await Soap.Reply(c, Soap.Envelope(body), new FileTransferService(filesDir, body).Answer);
});
app.MapGet("/{**path}", (string path) =>
{
    var file = Path.GetFullPath(Path.Combine(filesDir, path ?? ""));
    return file.StartsWith(filesDir) && File.Exists(file)
        ? Results.File(file, "application/octet-stream") : Results.NotFound();
}).RequireHost($"*:{httpPort}");

app.Lifetime.ApplicationStarted.Register(() => Console.WriteLine(
    $"Server listening on https://localhost:{httpsPort}/ and http://localhost:{httpPort}/ (files: {filesDir})"));
app.Run();

/// <summary>Reads SOAP 1.1 requests (plain or MTOM) and writes replies in the same encoding.</summary>
static class Soap
{
    public static readonly XNamespace Env = "http://schemas.xmlsoap.org/soap/envelope/";
    public static readonly XNamespace Tempuri = "http://tempuri.org/";
    public static readonly XNamespace DataNs = "http://schemas.datacontract.org/2004/07/Pririnia.FileTransferService.Data";
    public static readonly XNamespace Arrays = "http://schemas.microsoft.com/2003/10/Serialization/Arrays";

    public static async Task<byte[]> ReadBody(HttpContext c)
    {
        var ms = new MemoryStream();
        await c.Request.Body.CopyToAsync(ms);
        return ms.ToArray();
    }

    /// <summary>Finds the envelope wherever it is in the body; Mono puts MIME headers before it.</summary>
    public static XElement Envelope(byte[] body)
    {
        var text = Encoding.UTF8.GetString(body);
        var m = Regex.Match(text, @"<(\w+:)?Envelope[\s>].*?</(\w+:)?Envelope>", RegexOptions.Singleline);
        return XElement.Parse(m.Value);
    }

    /// <summary>
    /// Calls the operation named by the body's first element and writes its result element (or a
    /// FileTransferFault FileNotFound fault) back, as multipart/related when the request was MTOM.
    /// </summary>
    public static async Task Reply(HttpContext c, XElement envelope, Func<XElement, object> answer)
    {
        // The operation is chosen by the body's first element. The SOAPAction header, which a WCF
        // service dispatches on, is ignored.
        var request = envelope.Element(Env + "Body")!.Elements().First();
        var op = request.Name.LocalName;
        XElement body;
        try
        {
            body = new XElement(Tempuri + (op + "Response"), answer(request));
        }
        catch (FileNotFoundException f)
        {
            // Only a missing file becomes a SOAP fault here, whereas WCF turns other service
            // exceptions into faults as well.
            c.Response.StatusCode = 500;
            body = new XElement(Env + "Fault",
                new XElement("faultcode", "s:Client"),
                new XElement("faultstring", f.Message),
                new XElement("detail", new XElement(DataNs + "FileTransferFault",
                    new XElement(DataNs + "Type", "FileNotFound"))));
        }
        var xml = new XElement(Env + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Env),
            new XElement(Env + "Body", body)).ToString(SaveOptions.DisableFormatting);
        var mtom = c.Request.ContentType?.Contains("multipart/related") == true;
        var boundary = "uuid:" + Guid.NewGuid();
        c.Response.ContentType = mtom
            ? $"multipart/related; type=\"application/xop+xml\"; start=\"<http://tempuri.org/0>\"; boundary=\"{boundary}\"; start-info=\"text/xml\""
            : "text/xml; charset=utf-8";
        var reply = Encoding.UTF8.GetBytes(!mtom ? xml : $"--{boundary}\r\nContent-ID: <http://tempuri.org/0>\r\n" +
            "Content-Transfer-Encoding: 8bit\r\nContent-Type: application/xop+xml;charset=utf-8;type=\"text/xml\"\r\n\r\n" +
            $"{xml}\r\n--{boundary}--\r\n");
        // Sent whole with its length rather than chunked.
        c.Response.ContentLength = reply.Length;
        await c.Response.Body.WriteAsync(reply);
    }

    /// <summary>MD5 of the bytes as uppercase hex, as the client's FileUtils.GetHash.</summary>
    public static string Hash(ReadOnlySpan<byte> bytes) => Convert.ToHexString(MD5.HashData(bytes));
}

/// <summary>IConfiguration answered from the data file.</summary>
class ConfigurationService(XElement data)
{
    public object Answer(XElement request)
    {
        string P(string name) => (string)request.Element(Soap.Tempuri + name);
        var instance = data.Elements("instance").FirstOrDefault(i => (string)i.Attribute("name") == P("instanceName"))
            ?? new XElement("instance");
        string S(string name) => (string)instance.Attribute(name) ?? "";
        bool B(string name) => (bool?)instance.Attribute(name) ?? false;
        var op = request.Name.LocalName;
        // An unknown operation throws, and the exception is not turned into a SOAP fault, unlike
        // WCF, which replies to an unknown action with an ActionNotSupported fault.
        object result = op switch
        {
            "GetAplicationServerIPAddress" => S("applicationServer"),
            "GetFileTransferServiceAddress" => (string)data.Attribute("fileTransferServiceAddress"),
            "IsInstanceInstalled" => B("installed"),
            "GetClientUpdateFilePath" => S("clientUpdateFilePath"),
            "GetClientPatchFilePath" => string.Format(S("clientPatchFilePath"), P("clientVersion"), P("executableMd5Hash")),
            "GetDistributionPackagePath" => S("distributionPackagePath"),
            "CheckCorrectVersion" => instance.Elements("supportedVersion").Any(v => v.Value == P("version")),
            "IsUpdating" => B("updating"),
            "IsInstanceActive" => B("active"),
            "IsTerminalUpdateEnabled" => B("terminalUpdateEnabled"),
            "GetBackupApplicationServers" => new object[] { new XAttribute(XNamespace.Xmlns + "a", Soap.Arrays),
                data.Elements("backupApplicationServer").Select(s => new XElement(Soap.Arrays + "string", s.Value)) },
            "GetNovinkyProVerze" => instance.Elements("news").Select(_ => new XElement(NewsNs + "NovinkaProVerziFlat")),
            _ => throw new InvalidOperationException("Unknown operation " + op),
        };
        return new XElement(Soap.Tempuri + (op + "Result"), result is bool b ? b.ToString().ToLowerInvariant() : result);
    }

    static readonly XNamespace NewsNs = "http://schemas.datacontract.org/2004/07/Pririnia.Central.Service.Client";
}

/// <summary>IFileTransferService over the files folder.</summary>
class FileTransferService(string filesDir, byte[] body)
{
    public object Answer(XElement request)
    {
        var op = request.Name.LocalName;
        string P(string name) => (string)request.Element(Soap.Tempuri + name);
        if (op == "UploadFile")
        {
            Upload(request.Element(Soap.Tempuri + "file"));
            return null;
        }
        var path = Path.Combine(filesDir, P("ireSyncFilePath").Replace('\\', '/'));
        if (!File.Exists(path))
            throw new FileNotFoundException("Soubor " + P("ireSyncFilePath") + " na serveru není.");
        var bytes = File.ReadAllBytes(path);
        var result = new XElement(Soap.Tempuri + (op + "Result"));
        switch (op)
        {
            case "GetFileStream": result.Value = Convert.ToBase64String(bytes); break;
            case "GetFileSize": result.Value = bytes.Length.ToString(); break;
            case "GetIreSyncFileInfo": result.Add(new XElement(Soap.DataNs + "Hash", Soap.Hash(bytes))); break;
            case "GetPartialFileHash":
                result.Value = Soap.Hash(bytes.AsSpan(0, Math.Min(int.Parse(P("length")), bytes.Length))); break;
            case "GetFileChunk":
                var offset = Math.Min(int.Parse(P("offset")), bytes.Length);
                var chunk = bytes.AsSpan(offset, Math.Min(int.Parse(P("chunkSize")), bytes.Length - offset));
                result.Add(new XElement(Soap.DataNs + "Data", Convert.ToBase64String(chunk)),
                    new XElement(Soap.DataNs + "Hash", Soap.Hash(chunk)));
                break;
            default: throw new InvalidOperationException("Unknown operation " + op);
        }
        return result;
    }

    /// <summary>Stores an UploadableFile stream: a BinaryWriter string with the path, then the bytes.</summary>
    void Upload(XElement file)
    {
        var reader = new BinaryReader(new MemoryStream(Content(file)));
        var path = Path.Combine(filesDir, reader.ReadString().Replace('\\', '/'));
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        using var output = File.Create(path);
        reader.BaseStream.CopyTo(output);
    }

    /// <summary>
    /// The element's bytes: inline base64, or the MIME part its xop:Include names (Mono sends the
    /// stream as a binary part and the boundary only in the MIME headers inside the body).
    /// </summary>
    byte[] Content(XElement element)
    {
        var include = element.Elements().FirstOrDefault();
        if (include == null) return Convert.FromBase64String(element.Value);
        var boundary = Regex.Match(Encoding.UTF8.GetString(body), "boundary=\"?([^\";\r\n]+)").Groups[1].Value;
        var span = body.AsSpan();
        var start = span.IndexOf(Encoding.UTF8.GetBytes("Content-ID: <" + ((string)include.Attribute("href"))[4..] + ">"));
        start += span[start..].IndexOf("\r\n\r\n"u8) + 4;
        return span[start..][..span[start..].IndexOf(Encoding.UTF8.GetBytes("\r\n--" + boundary))].ToArray();
    }
}

/// <summary>The self-made localhost certificate: cert.pfx (with key) and cert.pem (for cert-sync).</summary>
static class Certificate
{
    public static X509Certificate2 LoadOrCreate(string dir)
    {
        var pfx = Path.Combine(dir, "cert.pfx");
        if (!File.Exists(pfx) || !File.Exists(Path.Combine(dir, "cert.pem")))
        {
            using var key = RSA.Create(2048);
            var req = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var san = new SubjectAlternativeNameBuilder();
            san.AddDnsName("localhost");
            san.AddIpAddress(IPAddress.Loopback);
            req.CertificateExtensions.Add(san.Build());
            req.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension([new Oid("1.3.6.1.5.5.7.3.1")], false));
            using var cert = req.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(5));
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(pfx, cert.Export(X509ContentType.Pfx));
            File.WriteAllText(Path.Combine(dir, "cert.pem"), cert.ExportCertificatePem());
        }
        return X509CertificateLoader.LoadPkcs12FromFile(pfx, null);
    }
}
