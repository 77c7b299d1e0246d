/*
 * Runs the built console programs as mono child processes, feeding standard input and reading all
 * of standard output. Tests that need a service open a ServiceHost for AccountService in the test
 * process for the length of one run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Text;
using Jalvodor.Wcf.Services;
using Xunit;

namespace Jalvodor.Tests
{
    /// <summary>
    /// Runs the built programs under mono; one class, so the tests take the port one after another.
    /// </summary>
    public class ProgramTests
    {
        private static string Run(string exe, string input, out int exitCode)
        {
            var startInfo = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            // Mono writes the console in the locale's encoding, so the child is told to use UTF-8.
            startInfo.EnvironmentVariables["LANG"] = "C.UTF-8";
            using (Process process = Process.Start(startInfo))
            {
                process.StandardInput.Write(input);
                // Closing stdin gives the child end of input, so its reads return instead of
                // waiting. Output is read to the end before WaitForExit, because a child that
                // fills the pipe would otherwise never exit.
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                exitCode = process.ExitCode;
                return output;
            }
        }

        private static string RunWhileTheServiceIsOpen(string exe, string input)
        {
            // The service is opened as the hosting program opens it, from the configuration.
            var host = new ServiceHost(typeof(AccountService));
            host.Open();
            try
            {
                return Run(exe, input, out _);
            }
            finally
            {
                // Closing in finally frees the port even when Run throws, so later tests can open
                // the service again.
                host.Close();
            }
        }

        [Fact]
        public void TestConsolePrintsAnEmptyLine()
        {
            Assert.Equal(Environment.NewLine, Run("Jalvodor.TestConsole.exe", "", out int exitCode));
            Assert.Equal(0, exitCode);
        }

        [Fact]
        public void ClientPrintsTheEmailsOfTheMembersItAsksFor()
        {
            string output = RunWhileTheServiceIsOpen("Jalvodor.Wcf.Client.exe", "\nlisi\n\n");
            Assert.Contains("zhangsan@mail.example", output);
            Assert.Contains("lisi@mail.example", output);
        }

        [Fact]
        public void ClientPrintsTheErrorWhenNoServiceRuns()
        {
            // With no host open, the client cannot reach the endpoint, and the exception's type
            // name must show up in what it prints.
            Assert.Contains("EndpointNotFoundException", Run("Jalvodor.Wcf.Client.exe", "\n\n", out _));
        }

        [Fact]
        public void HostingOpensTheServiceAndClosesItAfterAKey()
        {
            // The input "x" supplies the key the host waits for before it closes the service.
            string output = Run("Jalvodor.Wcf.Hosting.exe", "x", out int exitCode);
            Assert.Contains("监听地址：http://localhost:8731/AccountService", output);
            Assert.Contains("已成功关闭。", output);
            Assert.Equal(0, exitCode);
        }

        [Fact]
        public void HostingPrintsTheErrorWhenThePortIsTaken()
        {
            // The test process already holds the port, so the host's own Open fails; it must print
            // an exception and never its start-up message.
            string output = RunWhileTheServiceIsOpen("Jalvodor.Wcf.Hosting.exe", "");
            Assert.Contains("Exception", output);
            Assert.DoesNotContain("服务启动完毕", output);
        }
    }
}
