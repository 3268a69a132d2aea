using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Telsalia.Tests
{
    /// <summary>
    /// A real SOCKS4 and SOCKS5 proxy (Debian's dante-server) on loopback port 11080, which lets
    /// clients through to the stand-in server only.
    /// </summary>
    public class ProxyFixture : IDisposable
    {
        /// <summary>
        /// The proxy process is killed when the fixture is disposed.
        /// </summary>
        private readonly Process m_Proxy;

        public ProxyFixture()
        {
            string config = Path.Combine(Path.GetTempPath(), "telsalia-danted.conf");
            File.WriteAllText(config, "logoutput: stderr\ninternal: 127.0.0.1 port = 11080\nexternal: 127.0.0.1\n" +
                "clientmethod: none\nsocksmethod: none\nuser.privileged: root\nuser.unprivileged: nobody\n" +
                "client pass { from: 127.0.0.0/8 to: 0.0.0.0/0 }\n" +
                "socks pass { from: 127.0.0.0/8 to: 127.0.0.1/32 port = 6112 }\n" +
                "socks block { from: 0.0.0.0/0 to: 0.0.0.0/0 }\n");
            m_Proxy = Process.Start(new ProcessStartInfo("/usr/sbin/danted", "-f " + config) { UseShellExecute = false, RedirectStandardError = true });
            // There is no readiness check; this second is the only wait before the first test
            // connects.
            System.Threading.Thread.Sleep(1000);
        }

        public void Dispose()
        {
            m_Proxy.Kill();
        }
    }

    /// <summary>
    /// The collection starts the chat server, and these tests never run alongside the connection
    /// tests.
    /// </summary>
    [Collection("server")]
    public class ProxyTests : WithMainWindow, IClassFixture<ProxyFixture>
    {
        [Theory]
        [InlineData(0, "Kim", "[PROXY] [SOCKS5] Proxy reports connection success.")]
        [InlineData(1, "Lee", "[PROXY] [SOCKS4] Connected through the proxy.")]
        public void ProfileLogsOnAndChatsThroughTheProxy(int protocol, string name, string connected)
        {
            // The unproxied partner uses a channel named after the case, so the two cases never
            // share a channel.
            frmProfile other = ConnectionTests.Open(m_Main, "Mo" + name, "Server=127.0.0.1\nHomeChannel=" + name + "\n");
            frmProfile proxied = ConnectionTests.Open(m_Main, name, "Server=127.0.0.1\nHomeChannel=" + name + "\n[AdvConn]\nProxyUse=1\nProxyProtocol=" + protocol + "\nProxyServer=127.0.0.1\nProxyPort=11080\n");
            App.WaitFor(() => other.Channel.Users.Count == 2 && proxied.Channel.Users.Count == 2, "both in the channel");
            Assert.Contains(connected, proxied.RichTextBox.Text);
            proxied.PacketThread.AddQueue("hi through the proxy");
            App.WaitFor(() => other.RichTextBox.Text.Contains("<" + name + "> hi through the proxy"), "talk");
        }

        [Theory]
        [InlineData(0, "Nia")]
        [InlineData(1, "Oz")]
        public void AProxyThatRefusesShowsTheFailure(int protocol, string name)
        {
            frmProfile proxied = ConnectionTests.Open(m_Main, name, "Server=127.0.0.3\n[AdvConn]\nProxyUse=1\nProxyProtocol=" + protocol + "\nProxyServer=127.0.0.1\nProxyPort=11080\n");
            App.WaitFor(() => proxied.RichTextBox.Text.Contains("Proxy connection failed!"), "the failure");
        }
    }
}
