// Stand-in for the vendor's software-update server, which can't be reached from here. It publishes
// the releases it is given as the product-info feed that SoftwareUpdateClient downloads and parses:
//   mono UpdateServer.exe [--port 8731] --release ID:TEXTID:INDEX:VERSION:YYYY-MM-DD[:TITLE] ...
// Every GET answers the feed; a product's latest update is the release with the highest index.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace UpdateServer
{
	public class Release
	{
		public int ProductId, Index;
		public string TextId, Version, Title;
		public DateTime Date;

		public static Release Parse(string text)
		{
			string[] p = text.Split(':');
			return new Release
			{
				ProductId = int.Parse(p[0]), TextId = p[1], Index = int.Parse(p[2]), Version = p[3],
				Date = DateTime.Parse(p[4], System.Globalization.CultureInfo.InvariantCulture), Title = p.Length > 5 ? p[5] : p[3]
			};
		}
	}

	public class Server : IDisposable
	{
		private readonly HttpListener _listener = new HttpListener();
		private readonly List<Release> _releases;

		public Server(int port, IEnumerable<Release> releases)
		{
			_releases = releases.ToList();
			Url = $"http://127.0.0.1:{port}/";
			_listener.Prefixes.Add(Url);
			_listener.Start();
			_listener.BeginGetContext(OnRequest, null);
		}

		public string Url { get; }

		public XDocument Feed()
		{
			return new XDocument(new XElement("products", _releases.GroupBy(r => r.ProductId).Select(g =>
				new XElement("product", new XAttribute("numericId", g.Key), new XAttribute("textId", g.First().TextId),
					new XAttribute("latestUpdateId", g.Max(r => r.Index)),
					g.Select(r => new XElement("update", new XAttribute("index", r.Index), new XAttribute("version", r.Version),
						new XAttribute("title", r.Title), new XAttribute("releasedate", r.Date.ToString("yyyy-MM-dd")),
						new XElement("Description", r.Title)))))));
		}

		private void OnRequest(IAsyncResult ar)
		{
			HttpListenerContext context;
			try
			{
				context = _listener.EndGetContext(ar);
				_listener.BeginGetContext(OnRequest, null);
			}
			catch (Exception)
			{
				return;
			}
			byte[] body = Encoding.UTF8.GetBytes(Feed().ToString());
			context.Response.ContentType = "text/xml";
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		public void Dispose()
		{
			_listener.Close();
		}

		public static void Main(string[] args)
		{
			int port = 8731;
			List<Release> releases = new List<Release>();
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
				else if (args[i] == "--release") releases.Add(Release.Parse(args[i + 1]));
			}
			using (Server server = new Server(port, releases))
			{
				Console.WriteLine($"Update feed with {releases.Count} release(s) at {server.Url}");
				System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
			}
		}
	}
}
