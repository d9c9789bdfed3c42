/*
 * Checks the persistence helpers: preferences for bools and times, binary and text files, float
 * and byte conversion, serialized records, and downloads from a file URL and a local HTTP server.
 * Restart rebuilds the scene, so values read afterwards must come from storage.
 */
using UnityEngine;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

public class PrefsFilesTests
{
	/// <summary>
	/// Serializable, with public fields, so MIO.Serialize can store and restore it.
	/// </summary>
	[Serializable] public class Rec { public int n; public string s; }

	static void Restart () { Host.NewScene(); Scene.Build(); Frame.Run(0.02f); }

	[Fact]
	public void BoolAndTimeSurviveARestart ()
	{
		Frame.Fresh();
		var t = new DateTime(2016, 3, 4, 5, 6, 7);
		MySys.Prefs_SetBool("On", true);
		MySys.Prefs_SetBool("Off", false);
		MySys.Prefs_SetTime("Time", t);
		// A stored string that is not a time, so reading it later must fall back to the default.
		PlayerPrefs.SetString("Bad", "yesterday");
		Restart();
		Assert.True(MySys.Prefs_GetBool("On", false));
		Assert.False(MySys.Prefs_GetBool("Off", true));
		Assert.True(MySys.Prefs_GetBool("None", true));
		Assert.Equal(t, MySys.Prefs_GetTime("Time", DateTime.MinValue));
		// never saved, or no time: the default
		Assert.Equal(t, MySys.Prefs_GetTime("None", t));
		Assert.Equal(t, MySys.Prefs_GetTime("Bad", t));
	}

	[Fact]
	public void FilesAndSerializeRoundTrip ()
	{
		Frame.Fresh();
		string d = Application.persistentDataPath + "/";
		// a shorter save replaces the whole file
		MIO.FileSaveBinary(d + "b", new byte[] { 1, 2, 3, 255 });
		// The shorter save must not leave the old bytes 3 and 255 behind.
		MIO.FileSaveBinary(d + "b", new byte[] { 9, 255 });
		Assert.Equal(new byte[] { 9, 255 }, MIO.FileLoadBinary(d + "b"));
		MIO.FileSaveText(d + "t", "long first line\nx");
		MIO.FileSaveText(d + "t", "a\nb€\rc");
		Assert.Equal("a\nb€\rc", MIO.FileLoadText(d + "t"));
		// The text splits on both the "\n" and the "\r", giving three tokens.
		Assert.Equal(new[] { "a", "b€", "c" }, MIO.OpenReadToken(d + "t", 0, false, false));
		Assert.Throws<FileNotFoundException>(() => MIO.FileLoadBinary(d + "none"));
		// floats to bytes and back; a trailing part float is dropped
		var b = MIO.ConvertFloatsToBytes(new[] { 1.5f, -2f });
		// Little-endian IEEE 754: 1.5f is 0x3FC00000 and -2f is 0xC0000000, each written lowest
		// byte first.
		Assert.Equal(new byte[] { 0, 0, 0xC0, 0x3F, 0, 0, 0, 0xC0 }, b);
		// Eleven bytes hold two whole floats plus three spare bytes.
		Array.Resize(ref b, 11);
		Assert.Equal(new[] { 1.5f, -2f }, MIO.ConvertBytesToFloats(b));
		MIO.Serialize.Save("Rec", new Rec { n = 7, s = "x" });
		Restart();
		var r = MIO.Serialize.Load<Rec>("Rec");
		Assert.Equal(7, r.n);
		Assert.Equal("x", r.s);
		Assert.Null(MIO.Serialize.Load<Rec>("None"));
	}

	[Fact]
	public void DownloadFromFileAndLocalServer ()
	{
		Frame.Fresh();
		string d = Application.persistentDataPath + "/";
		var png = new Texture2D(2, 3).EncodeToPNG();
		File.WriteAllBytes(d + "p.png", png);
		Assert.Equal(png, MIO.Download("file://" + d + "p.png").bytes);
		MIO.DownloadSave("file://" + d + "p.png", d + "q.png");
		Assert.Equal(png, File.ReadAllBytes(d + "q.png"));
		// a missing file ends with no bytes and an error
		var w = MIO.Download("file://" + d + "none.png");
		// A failed download still reports progress 1, meaning it has finished.
		Assert.Equal(1f, w.progress);
		Assert.Empty(w.bytes);
		Assert.NotNull(w.error);
		MIO.DownloadSave("file://" + d + "none.png", d + "q.png");	// the saved file stays
		Assert.Equal(png, File.ReadAllBytes(d + "q.png"));
		// one answer from a server on 127.0.0.1
		var srv = new TcpListener(IPAddress.Loopback, 0);
		srv.Start();
		// The server reads request lines up to the blank one, then sends a single response with
		// the PNG and closes.
		Task.Run(() => {
			using (var c = srv.AcceptTcpClient()) {
				var s = c.GetStream();
				var rd = new StreamReader(s);
				while (!string.IsNullOrEmpty(rd.ReadLine())) { }
				s.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + png.Length + "\r\nConnection: close\r\n\r\n"));
				s.Write(png);
			}
		});
		try {
			Texture2D tex;
			w = MIO.DownloadToTexture("http://127.0.0.1:" + ((IPEndPoint)srv.LocalEndpoint).Port + "/p.png", out tex);
			Assert.Null(w.error);
			Assert.Equal(2, tex.width);
			Assert.Equal(3, tex.height);
		} finally {
			// The listener is stopped even when an assertion fails.
			srv.Stop();
		}
	}
}
