// Stand-in engine (see WebBrowser.cs): the DOM of a page parsed by HtmlAgilityPack, as Mono's
// HtmlDocument and HtmlElement read it. Tag names are upper case and getAttribute answers
// "true"/"false" for checked and selected and the chosen value for a select, as Internet
// Explorer gives them. Members that nothing calls throw NotSupportedException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
	static class Dom
	{
		// an attribute's text, "" when it is missing
		public static string Attr(HtmlNode n, string name)
		{
			return WebUtility.HtmlDecode(n.GetAttributeValue(name, ""));
		}

		// the value a select sends: its selected option, else its first; null without options
		public static string SelectedValue(HtmlNode select)
		{
			List<HtmlNode> options = select.Descendants("option").ToList();
			// The first option that has selected wins, and with none the first option wins even if
			// it is disabled. A browser's single select keeps the last option marked selected, and
			// otherwise takes the first enabled option.
			HtmlNode o = options.FirstOrDefault(x => x.Attributes["selected"] != null) ?? options.FirstOrDefault();
			if (o == null)
				return null;
			return o.Attributes["value"] != null ? Attr(o, "value") : WebUtility.HtmlDecode(o.InnerText);
		}
	}

	abstract class Node : INode
	{
		public abstract INode Parent { get; }
		public abstract IDocument Owner { get; }
		public abstract NodeType Type { get; }
		public abstract void AttachEventHandler(string eventName, EventHandler handler);

		public void AttachEventHandler(string eventName, Delegate handler) { AttachEventHandler(eventName, (EventHandler)handler); }

		public INode AppendChild(INode child) { throw new NotSupportedException(); }
		public void DetachEventHandler(string eventName, Delegate handler) { throw new NotSupportedException(); }
		public void DetachEventHandler(string eventName, EventHandler handler) { throw new NotSupportedException(); }
		public void FireEvent(string eventName) { throw new NotSupportedException(); }
		public INode InsertBefore(INode newChild, INode refChild) { throw new NotSupportedException(); }
		public INode RemoveChild(INode child) { throw new NotSupportedException(); }
		public INode ReplaceChild(INode newChild, INode oldChild) { throw new NotSupportedException(); }
		public IntPtr AccessibleObject { get { throw new NotSupportedException(); } }
		public IAttributeCollection Attributes { get { throw new NotSupportedException(); } }
		public INodeList ChildNodes { get { throw new NotSupportedException(); } }
		public INode FirstChild { get { throw new NotSupportedException(); } }
		public INode LastChild { get { throw new NotSupportedException(); } }
		public string LocalName { get { throw new NotSupportedException(); } }
		public INode Next { get { throw new NotSupportedException(); } }
		public INode Previous { get { throw new NotSupportedException(); } }
		public string Value { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

#pragma warning disable 67
		public event NodeEventHandler Click;
		public event NodeEventHandler DoubleClick;
		public event NodeEventHandler KeyDown;
		public event NodeEventHandler KeyPress;
		public event NodeEventHandler KeyUp;
		public event NodeEventHandler MouseDown;
		public event NodeEventHandler MouseEnter;
		public event NodeEventHandler MouseLeave;
		public event NodeEventHandler MouseMove;
		public event NodeEventHandler MouseOver;
		public event NodeEventHandler MouseUp;
		public event NodeEventHandler OnBlur;
		public event NodeEventHandler OnFocus;
#pragma warning restore 67
	}

	class Document : Node, IDocument
	{
		readonly WebBrowser browser;
		readonly HtmlDocument html;
		readonly HtmlNode bound;
		public readonly string Source;
		public readonly Encoding Encoding;

		public Document(WebBrowser browser, string url, string source, Encoding encoding)
		{
			this.browser = browser;
			Url = url;
			Source = source;
			Encoding = encoding;
			html = new HtmlDocument();
			html.LoadHtml(source);
			// a document always has its root element, as a browser's has
			if (html.DocumentNode.Element("html") == null)
				html.LoadHtml("<html>" + source + "</html>");
		}

		// the document as seen from one of its elements (HtmlElement.InvokeMember goes through it)
		Document(Document page, HtmlNode bound)
		{
			browser = page.browser;
			html = page.html;
			Url = page.Url;
			Source = page.Source;
			Encoding = page.Encoding;
			this.bound = bound;
		}

		internal Document For(HtmlNode element)
		{
			return new Document(this, element);
		}

		internal void Load(string text)
		{
			browser.LoadText(text);
		}

		public string Url { get; private set; }
		public IElement DocumentElement { get { return Element.Of(this, html.DocumentNode.Element("html")); } }
		public IElement Body { get { return Element.Of(this, html.DocumentNode.Descendants("body").FirstOrDefault()); } }
		public IElement GetElementById(string id) { return Element.Of(this, html.GetElementbyId(id)); }
		/// <summary>
		/// HtmlAgilityPack's Descendants matches a literal name, so "*" finds nothing here. A DOM's
		/// getElementsByTagName("*") gives every element.
		/// </summary>
		public IElementCollection GetElementsByTagName(string tag) { return new ElementCollection(this, html.DocumentNode.Descendants(tag.ToLowerInvariant())); }

		public string Title
		{
			get
			{
				HtmlNode t = html.DocumentNode.Descendants("title").FirstOrDefault();
				return t == null ? "" : WebUtility.HtmlDecode(t.InnerText);
			}
			set { throw new NotSupportedException(); }
		}

		// No script runs. HtmlElement.InvokeMember("submit") on a form and ("click") on a submit
		// button reach here as "eval ('submit()');" and "eval ('click()');" from the element's view.
		public string InvokeScript(string script)
		{
			Match m = Regex.Match(script, "^eval \\('(\\w+)\\(\\)'\\);$");
			if (bound == null || !m.Success)
				return null;
			string type = Dom.Attr(bound, "type").ToLowerInvariant();
			if (m.Groups[1].Value == "submit" && bound.Name == "form")
				browser.Submit(this, bound, null);
			else if (m.Groups[1].Value == "click" && (bound.Name == "button" || (bound.Name == "input" && (type == "submit" || type == "image"))))
			{
				HtmlNode form = bound.Ancestors("form").FirstOrDefault();
				if (form != null)
					browser.Submit(this, form, bound);
			}
			return null;
		}

		public override bool Equals(object obj)
		{
			Document d = obj as Document;
			return d != null && d.html == html;
		}

		public override int GetHashCode() { return html.GetHashCode(); }
		public override INode Parent { get { return null; } }
		public override IDocument Owner { get { return this; } }
		public override NodeType Type { get { return NodeType.Document; } }
		public override void AttachEventHandler(string eventName, EventHandler handler) { throw new NotSupportedException(); }

		public IAttribute CreateAttribute(string name) { throw new NotSupportedException(); }
		public IElement CreateElement(string tagName) { throw new NotSupportedException(); }
		public IElement GetElement(int x, int y) { throw new NotSupportedException(); }
		public void Write(string text) { throw new NotSupportedException(); }
		public IElement Active { get { throw new NotSupportedException(); } }
		public string ActiveLinkColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		public IElementCollection Anchors { get { throw new NotSupportedException(); } }
		public IElementCollection Applets { get { throw new NotSupportedException(); } }
		public string BackColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		public string Background { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		public string Charset { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		public string Cookie { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		public IDocumentType DocType { get { throw new NotSupportedException(); } }
		public string Domain { get { throw new NotSupportedException(); } }
		public string ForeColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		public IElementCollection Forms { get { throw new NotSupportedException(); } }
		public IElementCollection Images { get { throw new NotSupportedException(); } }
		public IDOMImplementation Implementation { get { throw new NotSupportedException(); } }
		public string LinkColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		public IElementCollection Links { get { throw new NotSupportedException(); } }
		public IStylesheetList Stylesheets { get { throw new NotSupportedException(); } }
		public string VisitedLinkColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		public IWindow Window { get { throw new NotSupportedException(); } }
#pragma warning disable 67
		public event EventHandler LoadStopped;
#pragma warning restore 67
	}

	class Element : Node, IElement
	{
		readonly Document owner;
		readonly HtmlNode node;

		Element(Document owner, HtmlNode node)
		{
			this.owner = owner;
			this.node = node;
		}

		public static Element Of(Document owner, HtmlNode node)
		{
			return node == null ? null : new Element(owner, node);
		}

		bool IsRoot { get { return node.ParentNode != null && node.ParentNode.NodeType == HtmlNodeType.Document; } }

		public string TagName { get { return node.Name.ToUpperInvariant(); } }
		/// <summary>
		/// The html element's Parent is null here, where a DOM gives the document as its parent.
		/// </summary>
		public override INode Parent { get { return IsRoot ? null : Of(owner, node.ParentNode); } }
		/// <summary>
		/// Each call makes a new Document bound to this element, unlike a browser's single shared
		/// document. Equals compares the parsed page, so two of these documents are equal though
		/// they are not the same object.
		/// </summary>
		public override IDocument Owner { get { return owner.For(node); } }
		public override NodeType Type { get { return NodeType.Element; } }
		public IElementCollection Children { get { return new ElementCollection(owner, node.ChildNodes.Where(n => n.NodeType == HtmlNodeType.Element)); } }
		public IElementCollection GetElementsByTagName(string tag) { return new ElementCollection(owner, node.Descendants(tag.ToLowerInvariant())); }

		public string GetAttribute(string name)
		{
			name = name.ToLowerInvariant();
			if (name == "checked" || name == "selected")
				return node.Attributes[name] != null ? "true" : "false";
			if (name == "value" && node.Name == "select")
				return Dom.SelectedValue(node) ?? "";
			return Dom.Attr(node, name);
		}

		public void SetAttribute(string name, string value)
		{
			node.SetAttributeValue(name, WebUtility.HtmlEncode(value));
		}

		public string InnerText
		{
			get { return WebUtility.HtmlDecode(node.InnerText); }
			set { node.InnerHtml = WebUtility.HtmlEncode(value); }
		}

		public string InnerHTML
		{
			get { return node.InnerHtml; }
			set { node.InnerHtml = value; }
		}

		// The root's is the document's text, as IE's DocumentText answers; setting it loads a new
		// document (Mono's WebBrowser.DocumentText).
		public string OuterHTML
		{
			get { return IsRoot ? owner.Source : node.OuterHtml; }
			set
			{
				if (!IsRoot)
					throw new NotSupportedException();
				owner.Load(value);
			}
		}

		public string Style
		{
			get { return Dom.Attr(node, "style"); }
			set { SetAttribute("style", value); }
		}

		// no script or user event fires here
		public override void AttachEventHandler(string eventName, EventHandler handler) { }

		public override bool Equals(object obj)
		{
			Element e = obj as Element;
			return e != null && e.node == node;
		}

		public override int GetHashCode() { return node.GetHashCode(); }

		public IElement AppendChild(IElement child) { throw new NotSupportedException(); }
		public void Blur() { throw new NotSupportedException(); }
		public void Focus() { throw new NotSupportedException(); }
		public bool HasAttribute(string name) { throw new NotSupportedException(); }
		public void ScrollIntoView(bool alignWithTop) { throw new NotSupportedException(); }
		public IElementCollection All { get { throw new NotSupportedException(); } }
		public int ClientHeight { get { throw new NotSupportedException(); } }
		public int ClientWidth { get { throw new NotSupportedException(); } }
		public System.IO.Stream ContentStream { get { throw new NotSupportedException(); } }
		public bool Disabled { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		public int OffsetHeight { get { throw new NotSupportedException(); } }
		public int OffsetLeft { get { throw new NotSupportedException(); } }
		public IElement OffsetParent { get { throw new NotSupportedException(); } }
		public int OffsetTop { get { throw new NotSupportedException(); } }
		public int OffsetWidth { get { throw new NotSupportedException(); } }
		public string OuterText { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		public int ScrollHeight { get { throw new NotSupportedException(); } }
		public int ScrollLeft { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		public int ScrollTop { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		public int ScrollWidth { get { throw new NotSupportedException(); } }
		public int TabIndex { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
	}

	// Mono's HtmlElementCollection only enumerates it.
	class ElementCollection : CollectionBase, IElementCollection
	{
		public ElementCollection(Document owner, IEnumerable<HtmlNode> nodes)
		{
			foreach (HtmlNode n in nodes)
				InnerList.Add(Element.Of(owner, n));
		}

		INode INodeList.this[int index] { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		IElement IElementCollection.this[int index] { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
	}
}
