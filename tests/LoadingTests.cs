/*
 * Exercises the PML loaders where they can fail. One test deletes art files from a copy of the
 * samples and checks that the load logs each failure and still finishes. The other serves the
 * sample folder from a local HttpListener and gives its address to GameManager.OnReceivePath,
 * first with a config address that does not exist and then with the right one.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NewKeJian.Manager;
using UnityEngine;
using Xunit;

/// <summary>The loaders (GameManager, ResourcesManager) on files that fail and over http.</summary>
public class LoadingTests : EngineTest
{
    [Fact]
    public void MissingArtFile_IsLoggedAndTheLoadGoesOn()
    {
        string pml = CopyOfSamples("pml");
        File.Delete(Path.Combine(pml, "ModelArtRes/anim1/Sound/click.wav"));
        File.Delete(Path.Combine(pml, "UIArtRes/ButtonImages/kp0.png"));
        Host.Start("pml", pml);
        Engine.Run(1f);
        Assert.Contains("Error: Load Sound Error: ", Log);
        Assert.Contains("Error: 读取UI图片错误： ", Log);
        Assert.NotNull(Find("Actor/Model").GetComponent<CyriZo.Player.BaseAvatar>());
        // Only the button whose image file was deleted is left without a sprite. The model, the
        // other button and the idle clip load as usual.
        Assert.Null(Find<UnityEngine.UI.Image>("Button_0").sprite);
        Assert.NotNull(Find<UnityEngine.UI.Image>("Button_1").sprite);
        Assert.Equal("idle", ClipName("Actor/Model"));
    }

    [Fact]
    public void Courseware_LoadsOverHttp()
    {
        // Binding a TcpListener to port 0 lets the OS pick a free port, which is released again
        // for the HttpListener to take.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string url = "http://localhost:" + port + "/";
        using (HttpListener server = new HttpListener())
        {
            server.Prefixes.Add(url);
            server.Start();
            // The background thread serves each request path from the PML samples with 200, or
            // with 404 when the file does not exist. GetContext throws HttpListenerException once
            // the listener is stopped at the end of the using block, and that ends the loop.
            new Thread(() =>
            {
                while (server.IsListening)
                {
                    HttpListenerContext context;
                    try { context = server.GetContext(); }
                    catch (HttpListenerException) { return; }
                    string file = Path.Combine(Samples("pml"), context.Request.Url.AbsolutePath.TrimStart('/'));
                    context.Response.StatusCode = File.Exists(file) ? 200 : 404;
                    if (File.Exists(file)) context.Response.OutputStream.Write(File.ReadAllBytes(file));
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();

            Engine.LoadScene(Path.Combine(Host.Root(), "example", "pml.scene.json"));
            GameManager._Instance.Init_UI();
            // The config address points at a missing file, so the served 404 must appear in the
            // logged error before the real address is tried.
            GameManager._Instance.OnReceivePath(url.TrimEnd('/'), url + "missing");
            Engine.Run(1f);
            Assert.Contains("Error: 读取课件配置文件错误： 404", Log);
            GameManager._Instance.OnReceivePath(url.TrimEnd('/'), url.TrimEnd('/'));
            Engine.Run(1f);
        }
        // These checks run after the server is disposed, so they only see what the load fetched in
        // the second above.
        Assert.Equal(8, Find<UnityEngine.UI.Image>("Button_0").sprite.texture.width);
        Assert.Equal(2f, Find<AudioSource>("Actor/BGM").clip.length, 2);
        Assert.Equal("idle", ClipName("Actor/Model"));
    }
}
