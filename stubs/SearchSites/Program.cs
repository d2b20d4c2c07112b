// Stand-in for the Google Maps and Yelp search pages, which can't be reached here: an HTTP server on
// 127.0.0.1 that answers /maps/search/{words} in a Google-like layout and /search?find_desc={words} in a
// Yelp-like one, listing the businesses of businesses.txt whose line holds every search word.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace SearchSites
{
    /// <summary>
    /// Serves the pages from a background thread for the life of the process: Start loads
    /// businesses.txt past its first line, opens the listener and returns, while Main blocks
    /// forever on the port in its first argument. Each record is split on '|' into name, phone,
    /// address, rating and review count for the card templates.
    /// </summary>
    public static class Program
    {
        private const String GoogleCard = "<div role=\"article\" aria-label=\"{0}\"><div>{0}</div><span class=\"MW4etd\">{3}</span> " +
            "<span class=\"UY7F9\">({4:N0})</span><div class=\"W4Efsd\">{2}</div><span class=\"UsdlK\">{1}</span></div>";
        private const String YelpCard = "<li><div data-testid=\"serp-ia-card\"><h3><a href=\"#\">{0}</a></h3>" +
            "<div role=\"img\" aria-label=\"{3} star rating\"></div><span class=\"reviewCount\">{4} reviews</span>" +
            "<p data-testid=\"phone\">{1}</p><address>{2}</address></div></li>";

        public static void Main(String[] args)
        {
            Start(int.Parse(args[0]));
            Thread.Sleep(Timeout.Infinite);
        }

        public static void Start(int port)
        {
            var businesses = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "businesses.txt")).Skip(1).ToList();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    var path = context.Request.Url.AbsolutePath;
                    String card = null, query = null;
                    if (path.StartsWith("/maps/search/"))
                    {
                        card = GoogleCard;
                        query = Uri.UnescapeDataString(path.Substring("/maps/search/".Length));
                    }
                    else if (path == "/search")
                    {
                        card = YelpCard;
                        query = context.Request.QueryString["find_desc"] ?? String.Empty;
                    }

                    if (card == null)
                    {
                        context.Response.StatusCode = 404;
                    }
                    else
                    {
                        var words = query.Split(new[] { ' ', '+' }, StringSplitOptions.RemoveEmptyEntries);
                        var page = new StringBuilder("<html><body><div role=\"feed\"><ul>");
                        foreach (var business in businesses.Where(b => words.All(w => b.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0)))
                        {
                            var fields = business.Split('|').Select(f => (object)WebUtility.HtmlEncode(f)).ToArray();
                            fields[4] = int.Parse((String)fields[4]);
                            page.AppendFormat(CultureInfo.InvariantCulture, card, fields);
                        }
                        var bytes = Encoding.UTF8.GetBytes(page.Append("</ul></div></body></html>").ToString());
                        context.Response.ContentType = "text/html; charset=utf-8";
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    }
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }
    }
}
