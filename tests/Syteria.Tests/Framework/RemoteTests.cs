/*
 * Tests the proxies ServiceFactory builds for interfaces marked with the mapping attributes, end
 * to end against a local HttpListener. The constructor takes a free loopback port, starts the
 * listener with a background accept loop, writes a temporary config with that host and a 2000
 * timeout, and calls SyteriaBootstrapper.Start, so the proxies send to this listener. Answer
 * echoes the method, path, query, token and Accept-Encoding headers, content type and body back as
 * JSON, letting each test read what the proxy actually sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Syteria.Framework.Config;
using Syteria.Framework.Factory;
using Syteria.Framework.Remote;
using Syteria.Framework.Remote.Annotation;
using Syteria.Framework.Service.Annotation;
using Xunit;

namespace Syteria.Tests.Framework
{
    /// <summary>
    /// Answer fills and serializes these fields and the proxy parses them back; GetAsDictionary
    /// relies on the JSON keys being exactly these field names.
    /// </summary>
    public class Echo
    {
        public string Method, Path, Query, Token, Encoding, ContentType, Body;
    }

    /// <summary>
    /// A route is this base path plus the method's RouteName: get becomes /api/Test/get.
    /// </summary>
    [HttpMapping("", "/api/Test")]
    public interface ITestRemote
    {
        /// <summary>
        /// Parameters go into the query string under their ParamMapping names, and HeaderMapping
        /// adds Accept-Encoding: UTF-8 to this request.
        /// </summary>
        [GetMapping(RouteName = "get")]
        [HeaderMapping("Accept-Encoding", "UTF-8")]
        ResponseEntity<Echo> Get([ParamMapping("name")] string name, [ParamMapping("count")] int count, [ParamMapping("rate")] double rate);

        /// <summary>
        /// Same route as Get but with no parameters; the echo is parsed by this method's own return
        /// type.
        /// </summary>
        [GetMappingAttribute(RouteName = "get")]
        ResponseEntity<Dictionary<string, string>> GetAsDictionary();

        /// <summary>
        /// Sent as a form body; a null flag is left out of it.
        /// </summary>
        [PostMapping(RouteName = "post")]
        ResponseEntity<Echo> Post([ParamMapping("name")] string name, [ParamMapping("flag")] bool? flag);

        /// <summary>
        /// With this ContentType the argument object is sent as a JSON body.
        /// </summary>
        [PostMapping(RouteName = "json", ContentType = "application/json")]
        ResponseEntity<Echo> Json(Echo echo);

        /// <summary>
        /// The true argument marks imgSrcFile as a file path sent as a multipart file part; a null
        /// path leaves the part out.
        /// </summary>
        [PostMapping(RouteName = "file")]
        ResponseEntity<Echo> Upload([ParamMapping("imgSrcFile", true)] string imgSrcFile, [ParamMapping("title")] string title);

        [GetMapping(RouteName = "slow")]
        ResponseEntity<Echo> Slow();

        [GetMapping(RouteName = "fail")]
        ResponseEntity<Echo> Fail();
    }

    public interface ITestService
    {
        ITestRemote Remote { get; }
    }

    /// <summary>
    /// The attribute registers TestService for ITestService, and ServiceFactory builds it by
    /// passing the ITestRemote proxy to its constructor.
    /// </summary>
    [Service(typeof(ITestService))]
    public class TestService : ITestService
    {
        public ITestRemote Remote { get; private set; }

        public TestService(ITestRemote remote)
        {
            Remote = remote;
        }
    }

    /// <summary>
    /// 远程接口经ServiceFactory的代理，请求测试自己起的本机HttpListener
    /// </summary>
    [Collection("Remote")]
    public class RemoteTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        /// <summary>
        /// xUnit creates this class once per test, so every test gets its own listener and port and
        /// runs SyteriaBootstrapper.Start again.
        /// </summary>
        public RemoteTests()
        {
            // Port 0 lets the system pick a free port; the probe is stopped so HttpListener can
            // bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();

            string config = Path.GetTempFileName();
            // The 2000 timeout lies below the 4000 ms that the slow route sleeps.
            File.WriteAllText(config, "<syteria><remote hostName=\"http://127.0.0.1:" + port + "\" timeout=\"2000\"/></syteria>");
            SyteriaBootstrapper.Start(config);
        }

        public void Dispose()
        {
            // Closing makes GetContext throw, which ends the Serve loop.
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch (Exception) { return; }
                // Each request is answered on a pool thread, so the slow route does not hold up
                // the accept loop.
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var echo = new Echo
            {
                Method = request.HttpMethod, Path = request.Url.AbsolutePath, Query = request.Url.Query,
                Token = request.Headers["token"], Encoding = request.Headers["Accept-Encoding"],
                ContentType = request.ContentType, Body = new StreamReader(request.InputStream).ReadToEnd()
            };
            if (echo.Path.EndsWith("slow")) Thread.Sleep(4000);
            if (echo.Path.EndsWith("fail")) context.Response.StatusCode = 500;
            // Writing to a request the client has already given up on can throw; the catch keeps
            // that from becoming an unhandled exception on a pool thread, which would end the
            // process.
            try
            {
                var data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(echo));
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }
            catch (Exception) { }
        }

        [Fact]
        public void RequestsCarryRouteParametersAndHeaders()
        {
            // Adding the same header name again replaces its value, so requests carry token abc.
            RemoteHeader.AddGlobalHeader("token", "old");
            RemoteHeader.AddGlobalHeader("token", "abc");
            var remote = ServiceFactory.GetSerivce<ITestRemote>();

            // The space becomes + and each Chinese character becomes its UTF-8 percent escapes, as
            // the expected query shows.
            var get = remote.Get("张 三", 3, 1.5);
            Assert.Equal(HttpStatusCode.OK, get.HttpStatusCode);
            Assert.Equal("GET /api/Test/get ?name=%E5%BC%A0+%E4%B8%89&count=3&rate=1.5 abc UTF-8",
                string.Join(" ", get.Body.Method, get.Body.Path, get.Body.Query, get.Body.Token, get.Body.Encoding));
            // 同一路径的另一方法，结果按它自己的返回类型解析
            Assert.Equal("/api/Test/get", remote.GetAsDictionary().Body["Path"]);

            // An & inside a value is escaped as %26, and the null flag is absent from the body.
            var post = remote.Post("a&b", null).Body;
            Assert.Equal("POST application/x-www-form-urlencoded name=a%26b abc", string.Join(" ", post.Method, post.ContentType, post.Body, post.Token));

            var json = remote.Json(new Echo { Path = "x" }).Body;
            Assert.Equal("application/json", json.ContentType);
            Assert.Equal("x", JsonConvert.DeserializeObject<Echo>(json.Body).Path);

            string file = Path.GetTempFileName();
            File.WriteAllText(file, "IMAGE");
            // The file part carries the file's name, not its full path, followed by its contents.
            var upload = remote.Upload(file, "t").Body;
            Assert.StartsWith("multipart/form-data", upload.ContentType);
            Assert.Contains("name=\"title\"\r\n\r\nt\r\n", upload.Body);
            Assert.Contains("name=\"imgSrcFile\"; filename=\"" + Path.GetFileName(file) + "\"", upload.Body);
            Assert.Contains("IMAGE", upload.Body);
            Assert.DoesNotContain("imgSrcFile", remote.Upload(null, "t").Body.Body);
        }

        [Fact]
        public void TimeoutAndFailureGiveTheirCodesWithoutBody()
        {
            var remote = ServiceFactory.GetSerivce<ITestRemote>();
            // A timeout gives RequestTimeout, and a 500 from the server comes back as
            // ExpectationFailed; both leave Body null, even though the fail route wrote an echo.
            var slow = remote.Slow();
            Assert.Equal(HttpStatusCode.RequestTimeout, slow.HttpStatusCode);
            Assert.Null(slow.Body);
            var fail = remote.Fail();
            Assert.Equal(HttpStatusCode.ExpectationFailed, fail.HttpStatusCode);
            Assert.Null(fail.Body);
        }

        [Fact]
        public void ServicesAreFoundAndBuiltWithTheirRemotes()
        {
            var service = ServiceFactory.GetSerivce<ITestService>();
            Assert.IsType<TestService>(service);
            // Asking by interface or by class gives the same instance, and its Remote is the same
            // proxy handed out for ITestRemote.
            Assert.Same(service, ServiceFactory.GetSerivce<TestService>());
            Assert.Same(ServiceFactory.GetSerivce<ITestRemote>(), service.Remote);
            Assert.Equal("/api/Test/post", service.Remote.Post("n", true).Body.Path);
        }
    }
}
