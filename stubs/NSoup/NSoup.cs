// Stand-in for the NSoup HTML library, which no package registry serves here. It holds only the
// members that ITownPageParser calls: NSoupClient.Connect(url).Get() fetches a page over
// HttpWebRequest (so the system proxy setting applies) and parses it with AngleSharp; Document,
// Element and Elements wrap AngleSharp's DOM with Select(css), Attr, Text and Remove.
namespace NSoup
{
    using System.IO;
    using System.Net;
    using System.Text;
    using AngleSharp.Html.Parser;
    using NSoup.Nodes;

    public static class NSoupClient
    {
        public static Connection Connect(string url)
        {
            return new Connection(url);
        }
    }

    public class Connection
    {
        private readonly string url;

        public Connection(string url)
        {
            this.url = url;
        }

        /// <summary>
        /// Fetches and parses the page. A failed fetch or a status other than 2xx throws.
        /// </summary>
        public Document Get()
        {
            var request = (HttpWebRequest)WebRequest.Create(this.url);
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                var status = (int)response.StatusCode;
                if (status < 200 || status > 299)
                {
                    throw new WebException($"HTTP {status}: {this.url}");
                }
                var charset = string.IsNullOrEmpty(response.CharacterSet) ? "utf-8" : response.CharacterSet;
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(charset)))
                {
                    return new Document(new HtmlParser().ParseDocument(reader.ReadToEnd()).DocumentElement);
                }
            }
        }
    }
}

namespace NSoup.Nodes
{
    using System.Linq;
    using System.Text.RegularExpressions;
    using NSoup.Select;

    public class Element
    {
        internal readonly AngleSharp.Dom.IElement Node;

        public Element(AngleSharp.Dom.IElement node)
        {
            this.Node = node;
        }

        public Elements Select(string cssQuery)
        {
            return new Elements(this.Node.QuerySelectorAll(cssQuery).Select(node => new Element(node)));
        }

        /// <summary>
        /// The attribute's value, or an empty string when it is absent.
        /// </summary>
        public string Attr(string attributeKey)
        {
            return this.Node.GetAttribute(attributeKey) ?? "";
        }

        /// <summary>
        /// The text of the element and its children, white space collapsed and trimmed.
        /// </summary>
        public string Text()
        {
            return Regex.Replace(this.Node.TextContent, @"\s+", " ").Trim();
        }

        public override bool Equals(object obj)
        {
            return obj is Element other && other.Node == this.Node;
        }

        public override int GetHashCode()
        {
            return this.Node.GetHashCode();
        }
    }

    public class Document : Element
    {
        public Document(AngleSharp.Dom.IElement root) : base(root)
        {
        }
    }
}

namespace NSoup.Select
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using NSoup.Nodes;

    public class Elements : IEnumerable<Element>
    {
        private readonly List<Element> elements;

        public Elements(IEnumerable<Element> elements)
        {
            this.elements = elements.ToList();
        }

        /// <summary>
        /// The texts of all the elements, joined by a space.
        /// </summary>
        public string Text
        {
            get { return string.Join(" ", this.elements.Select(element => element.Text()).Where(text => text.Length > 0)); }
        }

        /// <summary>
        /// Takes the elements out of their document.
        /// </summary>
        public Elements Remove()
        {
            foreach (var element in this.elements)
            {
                element.Node.Remove();
            }
            return this;
        }

        public IEnumerator<Element> GetEnumerator()
        {
            return this.elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
