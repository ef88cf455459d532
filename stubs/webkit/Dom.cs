// The page tree of the stand-in browser engine (see WebBrowser.cs): elements with their attributes,
// parsed from the page's HTML, and the click and double-click events that bubble up through it.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    /// <summary>
    /// Holds only elements as children, never text or comment nodes, unlike a real browser's DOM.
    /// </summary>
    public class Node : INode
    {
        internal Node parent;
        internal List<Element> children = new List<Element>();
        internal Document owner;

        public event NodeEventHandler Click, DoubleClick, KeyDown, KeyPress, KeyUp, MouseDown, MouseEnter, MouseLeave, MouseMove, MouseOver, MouseUp, OnFocus, OnBlur;

        /// <summary>Runs the element's handlers of the event, then those of each ancestor.</summary>
        public void FireEvent(string eventName)
        {
            // Only onclick and ondblclick are taken here, and any other event name throws
            // NotSupportedException, whereas a real engine dispatches other DOM events such as key
            // events too.
            if (eventName != "onclick" && eventName != "ondblclick") throw WebBrowser.No();
            owner.pointerElement = this as Element;
            for (Node node = this; node != null; node = node.parent)
            {
                NodeEventHandler handler = eventName == "onclick" ? node.Click : node.DoubleClick;
                if (handler != null) handler(node, new NodeEventArgs(this));
            }
        }

        public INode Parent { get { return parent; } }
        public IDocument Owner { get { return owner; } }
        public virtual NodeType Type { get { return NodeType.Element; } }

        /// <summary>
        /// Tree edits, attribute writes, text, focus and layout members throw NotSupportedException
        /// in this stub, where a real engine's DOM carries them out.
        /// </summary>
        public INode InsertBefore(INode newChild, INode refChild) { throw WebBrowser.No(); }
        public INode ReplaceChild(INode newChild, INode oldChild) { throw WebBrowser.No(); }
        public INode RemoveChild(INode child) { throw WebBrowser.No(); }
        public INode AppendChild(INode child) { throw WebBrowser.No(); }
        public void AttachEventHandler(string eventName, EventHandler handler) { throw WebBrowser.No(); }
        public void DetachEventHandler(string eventName, EventHandler handler) { throw WebBrowser.No(); }
        public void AttachEventHandler(string eventName, Delegate handler) { throw WebBrowser.No(); }
        public void DetachEventHandler(string eventName, Delegate handler) { throw WebBrowser.No(); }
        public IAttributeCollection Attributes { get { throw WebBrowser.No(); } }
        public INodeList ChildNodes { get { throw WebBrowser.No(); } }
        public INode FirstChild { get { throw WebBrowser.No(); } }
        public INode LastChild { get { throw WebBrowser.No(); } }
        public string LocalName { get { throw WebBrowser.No(); } }
        public INode Next { get { throw WebBrowser.No(); } }
        public INode Previous { get { throw WebBrowser.No(); } }
        public string Value { get { throw WebBrowser.No(); } set { throw WebBrowser.No(); } }
        public IntPtr AccessibleObject { get { throw WebBrowser.No(); } }

        internal Element Find(Predicate<Element> match)
        {
            foreach (Element child in children)
            {
                Element found = match(child) ? child : child.Find(match);
                if (found != null) return found;
            }
            return null;
        }
    }

    public class Element : Node, IElement
    {
        readonly string tagName;
        internal Dictionary<string, string> attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal Element(string tagName)
        {
            this.tagName = tagName.ToUpperInvariant();
        }

        public string TagName { get { return tagName; } }

        /// <summary>An attribute's value, or "" when the element has none.</summary>
        public string GetAttribute(string name)
        {
            string value;
            return attributes.TryGetValue(name, out value) ? value : "";
        }

        public bool HasAttribute(string name) { return attributes.ContainsKey(name); }

        public IElement AppendChild(IElement child) { throw WebBrowser.No(); }
        public void Blur() { throw WebBrowser.No(); }
        public void Focus() { throw WebBrowser.No(); }
        public IElementCollection GetElementsByTagName(string id) { throw WebBrowser.No(); }
        public void ScrollIntoView(bool alignWithTop) { throw WebBrowser.No(); }
        public void SetAttribute(string name, string value) { throw WebBrowser.No(); }
        public IElementCollection All { get { throw WebBrowser.No(); } }
        public IElementCollection Children { get { throw WebBrowser.No(); } }
        public int ClientWidth { get { throw WebBrowser.No(); } }
        public int ClientHeight { get { throw WebBrowser.No(); } }
        public int ScrollHeight { get { throw WebBrowser.No(); } }
        public int ScrollWidth { get { throw WebBrowser.No(); } }
        public int ScrollLeft { get { throw WebBrowser.No(); } set { throw WebBrowser.No(); } }
        public int ScrollTop { get { throw WebBrowser.No(); } set { throw WebBrowser.No(); } }
        public int OffsetHeight { get { throw WebBrowser.No(); } }
        public int OffsetWidth { get { throw WebBrowser.No(); } }
        public int OffsetLeft { get { throw WebBrowser.No(); } }
        public int OffsetTop { get { throw WebBrowser.No(); } }
        public IElement OffsetParent { get { throw WebBrowser.No(); } }
        public string InnerText { get { throw WebBrowser.No(); } set { throw WebBrowser.No(); } }
        public string InnerHTML { get { throw WebBrowser.No(); } set { throw WebBrowser.No(); } }
        public string OuterText { get { throw WebBrowser.No(); } set { throw WebBrowser.No(); } }
        public string OuterHTML { get { throw WebBrowser.No(); } set { throw WebBrowser.No(); } }
        public string Style { get { throw WebBrowser.No(); } set { throw WebBrowser.No(); } }
        public int TabIndex { get { throw WebBrowser.No(); } set { throw WebBrowser.No(); } }
        public bool Disabled { get { throw WebBrowser.No(); } set { throw WebBrowser.No(); } }
        public System.IO.Stream ContentStream { get { throw WebBrowser.No(); } }
    }

    public class Document : Node, IDocument
    {
        static readonly Regex Tag = new Regex(@"<(/?)([A-Za-z][A-Za-z0-9]*)([^>]*)>|<!--.*?-->", RegexOptions.Singleline);
        static readonly Regex Attribute = new Regex(@"([^\s=/]+)(?:\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+)))?");
        static readonly HashSet<string> VoidTags = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "area", "base", "br", "col", "embed", "hr", "img", "input", "link", "meta", "param", "source", "wbr" };

        readonly string url;
        internal Element pointerElement;

        /// <summary>Builds the tree of the page's elements: an end tag closes the latest open element of its name.</summary>
        internal Document(string url, string html)
        {
            this.url = url;
            owner = this;
            List<Node> open = new List<Node> { this };
            // Regex-matched tags are enough here: text and script content are dropped, and a stray
            // or misnested end tag just closes back to the latest open element of its name. A
            // browser's HTML parser instead repairs the page by its full rules.
            foreach (Match tag in Tag.Matches(html))
            {
                if (!tag.Groups[2].Success) continue;
                string name = tag.Groups[2].Value;
                if (tag.Groups[1].Value == "/")
                {
                    int i = open.FindLastIndex(n => n is Element && ((Element)n).TagName == name.ToUpperInvariant());
                    if (i > 0) open.RemoveRange(i, open.Count - i);
                    continue;
                }
                Node top = open[open.Count - 1];
                Element element = new Element(name) { parent = top, owner = this };
                foreach (Match attribute in Attribute.Matches(tag.Groups[3].Value))
                {
                    string value = attribute.Groups[2].Success ? attribute.Groups[2].Value : attribute.Groups[3].Success ? attribute.Groups[3].Value : attribute.Groups[4].Value;
                    element.attributes[attribute.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(value);
                }
                top.children.Add(element);
                if (!VoidTags.Contains(name) && !tag.Groups[3].Value.EndsWith("/")) open.Add(element);
            }
        }

        public override NodeType Type { get { return NodeType.Document; } }
        public string Url { get { return url; } }
        /// <summary>
        /// Gives the first top-level element, which a real HTML DOM would always supply as the html
        /// element even when the page omits it.
        /// </summary>
        public IElement DocumentElement { get { return children.Count > 0 ? children[0] : null; } }

        public IElement GetElementById(string id)
        {
            return Find(e => e.attributes.ContainsKey("id") && e.attributes["id"] == id);
        }

        /// <summary>With no layout, the element at any point is the one of the latest pointer event.</summary>
        public IElement GetElement(int x, int y)
        {
            // Gives the element of the latest FireEvent whatever x and y are, where a real engine
            // hit-tests the laid-out page at that point.
            return pointerElement;
        }

        public event EventHandler LoadStopped;

        public IAttribute CreateAttribute(string name) { throw WebBrowser.No(); }
        public IElement CreateElement(string tagName) { throw WebBrowser.No(); }
        public IElementCollection GetElementsByTagName(string id) { throw WebBrowser.No(); }
        public void Write(string text) { throw WebBrowser.No(); }
        public string InvokeScript(string script) { throw WebBrowser.No(); }
        public IElement Active { get { throw WebBrowser.No(); } }
        public string ActiveLinkColor { get { throw WebBrowser.No(); } set { throw WebBrowser.No(); } }
        public IElementCollection Anchors { get { throw WebBrowser.No(); } }
        public IElementCollection Applets { get { throw WebBrowser.No(); } }
        public string Background { get { throw WebBrowser.No(); } set { throw WebBrowser.No(); } }
        public string BackColor { get { throw WebBrowser.No(); } set { throw WebBrowser.No(); } }
        public IElement Body { get { throw WebBrowser.No(); } }
        public string Charset { get { throw WebBrowser.No(); } set { throw WebBrowser.No(); } }
        public string Cookie { get { throw WebBrowser.No(); } set { throw WebBrowser.No(); } }
        public IDocumentType DocType { get { throw WebBrowser.No(); } }
        public string Domain { get { throw WebBrowser.No(); } }
        public string ForeColor { get { throw WebBrowser.No(); } set { throw WebBrowser.No(); } }
        public IElementCollection Forms { get { throw WebBrowser.No(); } }
        public IElementCollection Images { get { throw WebBrowser.No(); } }
        public IDOMImplementation Implementation { get { throw WebBrowser.No(); } }
        public string LinkColor { get { throw WebBrowser.No(); } set { throw WebBrowser.No(); } }
        public IElementCollection Links { get { throw WebBrowser.No(); } }
        public IStylesheetList Stylesheets { get { throw WebBrowser.No(); } }
        public string Title { get { throw WebBrowser.No(); } set { throw WebBrowser.No(); } }
        public string VisitedLinkColor { get { throw WebBrowser.No(); } set { throw WebBrowser.No(); } }
        public IWindow Window { get { throw WebBrowser.No(); } }
    }
}
