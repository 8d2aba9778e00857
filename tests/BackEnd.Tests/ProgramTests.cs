/*
 * Runs the built IxnoRo.exe under Mono from its output folder and checks it over HTTP. Start
 * launches it with redirected input and output, and WaitForLine reads its log until a message
 * appears. Post then sends one request and returns only the status code. The hosts are shut down
 * by Enter or by SIGTERM.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>IxnoRo.exe run as a person runs it, from its output folder.</summary>
    public class ProgramTests
    {
        static string Bin
        {
            get
            {
                // The configuration is the name of the folder above the test's output folder, so
                // .../bin/Release/net48/ gives "Release". The loop then climbs to the first
                // ancestor holding 003_TelmeRen, giving .../003_TelmeRen/bin/Release/net48.
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                string configuration = dir.Parent.Name;
                while (!Directory.Exists(Path.Combine(dir.FullName, "003_TelmeRen"))) dir = dir.Parent;
                return Path.Combine(dir.FullName, "003_TelmeRen", "bin", configuration, "net48");
            }
        }

        static Process Start(string file, string args)
        {
            // Shell execution must be off for redirection to work. stdin is redirected so a test
            // can send Enter, and stdout so it can read the log.
            var info = new ProcessStartInfo(file, args)
            {
                WorkingDirectory = Bin,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            return Process.Start(info);
        }

        static void WaitForLine(Process process, string text)
        {
            var deadline = DateTime.Now.AddSeconds(60);
            string line;
            // Lines read here are consumed, so a second call resumes after the first match. The
            // method throws if output ends or the deadline passes before a match, and the deadline
            // is checked only as each line arrives.
            while ((line = process.StandardOutput.ReadLine()) != null && DateTime.Now < deadline)
            {
                if (line.Contains(text)) return;
            }
            throw new Exception("The program did not log: " + text);
        }

        static HttpStatusCode Post(string url, string contentType, string soapAction, string body)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = contentType;
            if (soapAction != null) request.Headers.Add("SOAPAction", soapAction);
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            using (var s = request.GetRequestStream()) s.Write(bytes, 0, bytes.Length);
            // Error statuses raise WebException. Catching the ones that carry a response lets
            // tests assert on 4xx or 5xx codes, while failures with no response still throw.
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse()) return response.StatusCode;
            }
            catch (WebException e) when (e.Response != null)
            {
                return ((HttpWebResponse)e.Response).StatusCode;
            }
        }

        const string Ns = "http://www.TelmeRen.com.schemas/TelmeRen/Velranex/Info/v1.1";

        [Fact]
        public void ConsoleHostAnswersSoapAndClosesOnEnter()
        {
            using (var process = Start("mono", "IxnoRo.exe -console"))
            {
                WaitForLine(process, "The service is ready");
                // The SOAPAction header is the quoted namespace, contract name and operation, and
                // the body's TestConnection element sits in the same namespace.
                var status = Post("http://localhost:8731/Velranex/Info/", "text/xml; charset=utf-8", "\"" + Ns + "/TelmeRenVelranexInfoService/TestConnection\"",
                    "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><TestConnection xmlns=\"" + Ns + "\"/></s:Body></s:Envelope>");
                Assert.Equal(HttpStatusCode.OK, status);
                process.StandardInput.WriteLine();
                Assert.True(process.WaitForExit(20000));
            }
        }

        [Fact]
        public void ServiceHostsSoapAndRestUntilStopped()
        {
            // A fresh lock file per run keeps this run's lock apart from any other run's.
            string lockFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".lock");
            using (var process = Start("mono-service", "--debug -l:" + lockFile + " IxnoRo.exe"))
            {
                WaitForLine(process, "The service is ready");
                Assert.Equal(HttpStatusCode.OK, Post("http://localhost:8732/Velranex/InfoREST/TestConnection", "application/json", null, "{}"));
                Process.Start("kill", "-TERM " + process.Id).WaitForExit();
                WaitForLine(process, "The service is stopped");
                Assert.True(process.WaitForExit(20000));
            }
        }

        [Fact]
        public void UnknownOrExtraArgumentsPrintUsage()
        {
            foreach (var args in new[] { "IxnoRo.exe -Install", "IxnoRo.exe -console -x" })
            {
                using (var process = Start("mono", args))
                {
                    // Reading to the end before WaitForExit keeps the child from blocking on a
                    // full output pipe.
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    Assert.Contains("Usage", output);
                    Assert.Contains(" IxnoRo.exe -uninstall", output);
                }
            }
        }
    }
}
