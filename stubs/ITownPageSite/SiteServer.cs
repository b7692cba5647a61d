// Stand-in for the business directory web site (host itp.ne.jp) and the dental fax lookup service,
// neither of which can be reached here. A small HTTP server on 127.0.0.1 that computes every page
// ITownPageParser reads from site-data.txt beside it; no page is stored whole. It answers requests
// in proxy form (GET http://host/path) and direct ones alike, so it can stand as the system proxy.
namespace ITownPageSite
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;

    public class SiteServer : IDisposable
    {
        /// <summary>
        /// The dental lookup protocol's shared secret: the fax field of a reply is encrypted with it.
        /// </summary>
        public const string ExtensionSecretKey = "<EXTENSION_SECRET_KEY>";

        private const int ItemsPerPage = 50;
        private const int LimitItemsPerSearch = 5000;
        private const string SearchQuery = "?sr=1&evdc=1&st=4&num=50";

        private readonly TcpListener listener;
        private readonly List<Node> genres = new List<Node>();
        private readonly List<Node> areas = new List<Node>();
        private readonly List<Shop> shops = new List<Shop>();
        private readonly Dictionary<string, string> pages = new Dictionary<string, string>();

        public SiteServer(string dataFile = null, int port = 0)
        {
            this.Load(dataFile ?? Path.Combine(Path.GetDirectoryName(typeof(SiteServer).Assembly.Location), "site-data.txt"));
            this.listener = new TcpListener(IPAddress.Loopback, port);
            this.listener.Start();
            this.Port = ((IPEndPoint)this.listener.LocalEndpoint).Port;
            new Thread(this.AcceptLoop) { IsBackground = true }.Start();
        }

        public int Port { get; }

        public string Url => $"http://127.0.0.1:{this.Port}/";

        public static void Main(string[] args)
        {
            using (var server = new SiteServer(null, args.Length > 0 ? int.Parse(args[0]) : 8080))
            {
                Console.WriteLine($"Directory site stand-in on {server.Url} (use it as the HTTP proxy). Enter stops it.");
                Console.ReadLine();
            }
        }

        public void Dispose()
        {
            this.listener.Stop();
        }

        private void Load(string dataFile)
        {
            foreach (var line in File.ReadAllLines(dataFile, Encoding.UTF8))
            {
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                var f = line.Split('\t').Select(v => v == "-" ? "" : v).ToArray();
                switch (f[0])
                {
                    case "genre":
                        this.genres.Add(new Node { Id = f[1], Name = f[2], Parent = f[3] });
                        break;
                    case "area":
                        this.areas.Add(new Node { Id = f[1], Name = f[2], Parent = f[3], Slug = f.Length > 4 ? f[4] : "" });
                        break;
                    case "shop":
                        this.shops.Add(new Shop { Id = f[1], Genre = f[2], Area = f[3], Name = f[4], Postal = f[5], Address = f[6], Tel = f[7], Url = f[8], EMail = f[9], Group = f[10], Fax = f[11] });
                        break;
                    case "bulk":
                        // count numbered shops of one genre in one area
                        for (int i = 1; i <= int.Parse(f[3]); i++)
                        {
                            this.shops.Add(new Shop { Id = $"{f[2]}{f[1]}{i}", Genre = f[1], Area = f[2], Name = $"{f[4]} {i}号店", Postal = "100-0000", Address = $"{f[4]} {i}番地", Tel = $"050-{f[2]}-{i:D4}", Url = "", EMail = "", Group = "", Fax = "" });
                        }
                        break;
                    case "page":
                        this.pages[f[1]] = f[2];
                        break;
                }
            }
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = this.listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => this.Handle(client));
            }
        }

        private void Handle(TcpClient client)
        {
            try
            {
                using (client)
                using (var stream = client.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    var target = reader.ReadLine().Split(' ')[1];
                    var host = "";
                    string header;
                    while (!string.IsNullOrEmpty(header = reader.ReadLine()))
                    {
                        if (header.StartsWith("Host:", StringComparison.OrdinalIgnoreCase))
                        {
                            host = header.Substring(5).Trim();
                        }
                    }
                    var uri = target.StartsWith("/") ? new Uri($"http://{host}{target}") : new Uri(target);
                    var body = this.Respond(uri);
                    var bytes = Encoding.UTF8.GetBytes(body ?? "Not Found");
                    var head = Encoding.ASCII.GetBytes($"HTTP/1.1 {(body == null ? "404 Not Found" : "200 OK")}\r\nContent-Type: text/html; charset=utf-8\r\nContent-Length: {bytes.Length}\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            catch (Exception)
            {
                // a client that went away
            }
        }

        /// <summary>
        /// The page for a request, or null for 404.
        /// </summary>
        private string Respond(Uri uri)
        {
            string text;
            if (this.pages.TryGetValue(uri.AbsoluteUri, out text))
            {
                return Html(Encode(text));
            }
            if (uri.Host != "itp.ne.jp" && !uri.IsLoopback)
            {
                // a homepage that the data does not hold
                return null;
            }
            var seg = uri.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (seg.Length == 0)
            {
                return this.TopPage();
            }
            if (seg.Length == 2 && seg[0] == "search")
            {
                return this.DentalReply(seg[1]);
            }
            if (seg.Length == 2 && seg[0] == "shop")
            {
                return this.ShopPage(this.shops.FirstOrDefault(s => s.Id == seg[1]));
            }
            if (seg.Length == 2 && seg[0] == "group")
            {
                // a group's listing carries no navigation count
                var members = this.shops.Where(s => s.Group == seg[1]).Select(s => new List<Shop> { s }).ToList();
                return members.Count == 0 ? null : this.SearchPage(members, 1, "", false);
            }
            var g = Array.IndexOf(seg, "genre_dir");
            if (g < 0)
            {
                var prefecture = this.FindArea(seg[0]);
                return prefecture == null ? null : Html($"<div class=\"area-all\"><a href=\"/{prefecture.Id}/genre_dir/\">{Encode(prefecture.Name)}すべて</a></div>");
            }
            if (g == 0)
            {
                return seg.Length > 1 ? this.GenrePage(seg[1]) : null;
            }
            var area = this.FindArea(seg[g - 1]);
            if (area == null)
            {
                return null;
            }
            if (g == seg.Length - 1)
            {
                return this.AreaPage(area);
            }
            var pg = Array.IndexOf(seg, "pg");
            return this.ShopSearchPage(string.Join("/", seg.Take(g)), area, seg[g + 1], pg > 0 ? int.Parse(seg[pg + 1]) : 1);
        }

        private string TopPage()
        {
            var body = new StringBuilder();
            foreach (var genre in this.genres.Where(n => n.Parent == "" || n.Parent == "*"))
            {
                var link = $"<a href=\"/genre_dir/{genre.Id}/\">{Encode(genre.Name)}</a>";
                body.Append(genre.Parent == "" ? link.Replace("<a ", "<a class=\"genrebtn\" ") : $"<div class=\"genre-item-small\">{link}</div>");
            }
            foreach (var prefecture in this.areas.Where(n => n.Parent == ""))
            {
                body.Append($"<div class=\"region-name\"><a href=\"/{prefecture.Slug}/\">{Encode(prefecture.Name)}</a></div>");
            }
            return Html(body.ToString());
        }

        private string GenrePage(string code)
        {
            var children = this.genres.Where(n => n.Parent == code).ToList();
            if (children.Count == 0)
            {
                return null;
            }
            // the sub-genres with their counts, then a link without a count back to the genre
            return Html(string.Concat(children.Select(child =>
                $"<a class=\"evfd\" href=\"#\" onclick=\"location.href='/genre_dir/{child.Id}/'; return false;\">{Encode(child.Name)}（{this.shops.Count(s => this.IsUnder(this.genres, s.Genre, child.Id))}）</a>"))
                + $"<a class=\"evfd\" href=\"#\" onclick=\"location.href='/genre_dir/{code}/'; return false;\">{Encode("このジャンルのお店を地域や駅から探すときは、下の一覧から地域を選んでください")}</a>");
        }

        private string AreaPage(Node area)
        {
            var ids = this.AreaIds(area);
            var links = new StringBuilder($"<a class=\"evfd\" href=\"/{ids}/genre_dir/\">{Encode(area.Name)}（{this.CountIn(area, this.shops)}）</a>");
            foreach (var child in this.areas.Where(n => n.Parent == area.Id))
            {
                links.Append($"<a class=\"evfd\" href=\"/{ids}/{child.Id}/genre_dir/\">{Encode(child.Name)}（{this.CountIn(child, this.shops)}）</a>");
            }
            return Html($"<div id=\"address_view\">{links}</div>");
        }

        private string ShopSearchPage(string areaPath, Node area, string genre, int page)
        {
            var matched = this.shops.Where(s => this.IsUnder(this.genres, s.Genre, genre) && this.IsUnder(this.areas, s.Area, area.Id)).ToList();
            // one entry a shop; the shops of a group share one entry that leads to their listing
            var entries = matched.Where(s => s.Group == "").Select(s => new List<Shop> { s })
                .Concat(matched.Where(s => s.Group != "").GroupBy(s => s.Group).Select(grp => grp.ToList()))
                .OrderBy(entry => matched.IndexOf(entry[0])).ToList();
            var narrower = "";
            if (entries.Count > LimitItemsPerSearch)
            {
                narrower = string.Concat(this.areas.Where(n => n.Parent == area.Id).Select(child => new { child, count = this.CountIn(child, matched) }).Where(c => c.count > 0)
                    .Select(c => $"<a class=\"evfd\" href=\"/{areaPath}/{c.child.Id}/genre_dir/{genre}/pg/1/{SearchQuery}\">{Encode(c.child.Name)}（{c.count}）</a>"))
                    + $"<a class=\"evfd\" href=\"/{areaPath}/genre_dir/{genre}/\">{Encode("検索結果が多いため、市区町村を選んで絞り込むとお店が見つけやすくなります")}</a>";
            }
            return this.SearchPage(entries, page, narrower);
        }

        private string SearchPage(List<List<Shop>> entries, int page, string narrower, bool withNav = true)
        {
            var shown = entries.Skip((page - 1) * ItemsPerPage).Take(ItemsPerPage).ToList();
            var first = shown.Count == 0 ? 0 : (page - 1) * ItemsPerPage + 1;
            var last = shown.Count == 0 ? 0 : (page - 1) * ItemsPerPage + shown.Count;
            var body = new StringBuilder(withNav ? $"<div class=\"bottomNav\"><span>{first}-{last}/{entries.Count}件</span></div>{narrower}" : narrower);
            foreach (var entry in shown)
            {
                if (entry.Count > 1)
                {
                    body.Append($"<article><h4><a href=\"/group/{entry[0].Group}/\">複数掲載あり</a></h4></article>");
                    continue;
                }
                var s = entry[0];
                body.Append($"<article><h4><a href=\"/shop/{s.Id}/\">{Encode(s.Name)}</a></h4>");
                body.Append($"<p><span>住所</span>〒{s.Postal}　{Encode(s.Address)}</p><p><span>TEL</span>{s.Tel}</p>");
                body.Append(s.Url == "" ? "" : $"<p><span>URL</span>{Encode(s.Url)}</p>");
                body.Append(s.EMail == "" ? "" : $"<p><span>EMAIL</span>{Encode(s.EMail)}</p>");
                body.Append("</article>");
            }
            return Html(body.ToString());
        }

        private string ShopPage(Shop s)
        {
            return s == null ? null : Html($"<h1>{Encode(s.Name)}</h1><p>〒{s.Postal} {Encode(s.Address)}</p><p>TEL {s.Tel}</p>{(s.Fax == "" ? "" : $"<p>FAX {s.Fax}</p>")}");
        }

        /// <summary>
        /// "digits,encrypted fax" for a known number with a fax; the digits alone otherwise.
        /// </summary>
        private string DentalReply(string digits)
        {
            var shop = this.shops.FirstOrDefault(s => s.Fax != "" && Regex.Replace(s.Tel, "[^0-9]", "") == digits);
            return shop == null ? digits : $"{digits},{Encrypt(shop.Fax, ExtensionSecretKey)}";
        }

        private Node FindArea(string idOrSlug)
        {
            return this.areas.FirstOrDefault(n => n.Id == idOrSlug || n.Slug == idOrSlug);
        }

        private string AreaIds(Node area)
        {
            var parent = this.areas.FirstOrDefault(n => n.Id == area.Parent);
            return parent == null ? area.Id : $"{this.AreaIds(parent)}/{area.Id}";
        }

        private int CountIn(Node area, IEnumerable<Shop> list)
        {
            return list.Count(s => this.IsUnder(this.areas, s.Area, area.Id));
        }

        private bool IsUnder(List<Node> tree, string id, string ancestor)
        {
            for (var node = tree.FirstOrDefault(n => n.Id == id); node != null; node = tree.FirstOrDefault(n => n.Id == node.Parent))
            {
                if (node.Id == ancestor)
                {
                    return true;
                }
            }
            return false;
        }

        private static string Encode(string text)
        {
            return WebUtility.HtmlEncode(text);
        }

        private static string Html(string body)
        {
            return $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"></head><body>{body}</body></html>";
        }

        /// <summary>
        /// The encryption the lookup's clients decrypt: AES with key and IV derived from the
        /// shared secret, Base64 encoded.
        /// </summary>
        private static string Encrypt(string text, string password)
        {
            using (var aes = new RijndaelManaged())
            {
                var derive = new Rfc2898DeriveBytes(password, Encoding.UTF8.GetBytes("saltは必ず8バイト以上"), 1000);
                aes.Key = derive.GetBytes(aes.KeySize / 8);
                aes.IV = derive.GetBytes(aes.BlockSize / 8);
                var bytes = Encoding.UTF8.GetBytes(text);
                using (var encryptor = aes.CreateEncryptor())
                {
                    return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
                }
            }
        }

        private class Node
        {
            public string Id;
            public string Name;
            public string Parent;
            public string Slug;
        }

        private class Shop
        {
            public string Id;
            public string Genre;
            public string Area;
            public string Name;
            public string Postal;
            public string Address;
            public string Tel;
            public string Url;
            public string EMail;
            public string Group;
            public string Fax;
        }
    }
}
