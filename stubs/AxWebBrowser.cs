// STAND-IN for the COM web browser control (AxSHDocVw.AxWebBrowser, its BeforeNavigate2 event and
// mshtml.IHTMLDocument2), which Mono does not have. A plain Control (an AxHost throws when shown
// under Mono) that shows the page written to it as text with clickable links, without a script
// engine. Hidden (display:none) blocks are left out until a script that switches style.display
// runs. A link to an address raises BeforeNavigate2 with the address as a browser normalizes it
// (scheme and host lower-cased, a trailing "/"); a "javascript:F(args)" link runs F from the page's
// own <script> when F sets location.href, or shows/hides the hidden blocks when F switches their
// display. Nothing is loaded from the network; target="_blank" links are left to the desktop.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace mshtml
{
	public interface IHTMLDocument2
	{
		void write(params object[] psarray);
		void close();
	}
}

namespace AxSHDocVw
{
	public delegate void DWebBrowserEvents2_BeforeNavigate2EventHandler(object sender, DWebBrowserEvents2_BeforeNavigate2Event e);

	public class DWebBrowserEvents2_BeforeNavigate2Event
	{
		public object uRL;
		public bool cancel;

		public DWebBrowserEvents2_BeforeNavigate2Event(object uRL)
		{
			this.uRL = uRL;
		}
	}

	public class AxWebBrowser : Control, ISupportInitialize
	{
		private class Segment
		{
			public string Text, Href, Target;
			public int Block = -1;	// index of the hidden block holding it, -1 when always shown
		}

		private class Page : mshtml.IHTMLDocument2
		{
			private AxWebBrowser owner;
			private StringBuilder text = new StringBuilder();
			private bool closed = true;

			public Page(AxWebBrowser owner) { this.owner = owner; }

			public void write(params object[] psarray)
			{
				if(closed) text.Length = 0;
				closed = false;
				foreach(object o in psarray) text.Append(o);
			}

			public void close()
			{
				closed = true;
				owner.Show(text.ToString());
			}
		}

		private Panel scroller = new Panel();
		private LinkLabel view = new LinkLabel();
		private Page document;
		private ArrayList segments = new ArrayList();
		private string script = string.Empty;
		private bool blocksShown;

		public event DWebBrowserEvents2_BeforeNavigate2EventHandler BeforeNavigate2;

		public AxWebBrowser()
		{
			document = new Page(this);
			scroller.Dock = DockStyle.Fill;
			scroller.AutoScroll = true;
			scroller.BackColor = Color.White;
			scroller.Controls.Add(view);
			Controls.Add(scroller);
		}

		public AxHost.State OcxState { get { return null; } set { } }

		public object Document { get { return document; } }

		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		public void Navigate(string url)
		{
			url = Normalize(url);
			DWebBrowserEvents2_BeforeNavigate2Event e = new DWebBrowserEvents2_BeforeNavigate2Event(url);
			if(BeforeNavigate2 != null) BeforeNavigate2(this, e);
			if(e.cancel) return;
			if(url.StartsWith("about:")) Show(url.Substring(6));
			// any other address would be loaded from the network: the page stays as it is
		}

		private static string Normalize(string url)
		{
			int s = url.IndexOf("://");
			if(s < 0) return url;
			int h = url.IndexOfAny(new char[]{'/', '?', '#'}, s + 3);
			string host = h < 0 ? url.Substring(s + 3) : url.Substring(s + 3, h - s - 3);
			string rest = h < 0 ? "/" : url.Substring(h);
			return url.Substring(0, s).ToLower() + "://" + host.ToLower() + rest;
		}

		private void view_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Segment link = (Segment)e.Link.LinkData;
			if(link.Target == "_blank") return;
			if(!link.Href.StartsWith("javascript:"))
			{
				Navigate(link.Href);
				return;
			}
			DWebBrowserEvents2_BeforeNavigate2Event ev = new DWebBrowserEvents2_BeforeNavigate2Event(link.Href);
			if(BeforeNavigate2 != null) BeforeNavigate2(this, ev);
			if(!ev.cancel) Run(link.Href.Substring(11));
		}

		// Runs "F(args)" as the page's script defines F.
		private void Run(string call)
		{
			Match c = Regex.Match(call, @"^\s*(\w+)\s*\((.*)\)\s*;?\s*$");
			if(!c.Success) return;
			Match f = Regex.Match(script, @"function\s+" + c.Groups[1].Value + @"\s*\(([^)]*)\)\s*\{");
			if(!f.Success) return;
			int depth = 1, end = f.Index + f.Length;
			while(end < script.Length && depth > 0)
			{
				if(script[end] == '{') depth++;
				if(script[end] == '}') depth--;
				end++;
			}
			string body = script.Substring(f.Index + f.Length, end - f.Index - f.Length - 1);
			string[] names = f.Groups[1].Value.Split(',');
			string[] values = c.Groups[2].Value.Split(',');
			Match href = Regex.Match(body, @"location\.href\s*=\s*([^;}]+)");
			if(href.Success)
			{
				StringBuilder url = new StringBuilder();
				foreach(string part in href.Groups[1].Value.Split('+'))
				{
					string p = part.Trim();
					if(p.Length >= 2 && (p[0] == '\'' || p[0] == '"')) url.Append(p.Substring(1, p.Length - 2));
					else for(int i = 0; i < names.Length && i < values.Length; i++)
						if(names[i].Trim() == p) url.Append(values[i].Trim().Trim('\'', '"'));
				}
				Navigate(url.ToString());
			}
			else if(body.IndexOf(".style.display") >= 0)
			{
				blocksShown = !blocksShown;
				Render();
			}
		}

		// Reads the page into text segments, links and hidden blocks.
		private void Show(string html)
		{
			segments.Clear();
			script = string.Empty;
			blocksShown = false;
			Stack spans = new Stack();	// true for a span that opens a hidden block
			string href = null, target = null;
			int block = -1, blocks = 0, skip = 0;
			StringBuilder text = new StringBuilder();
			foreach(Match m in Regex.Matches(html, @"<(/?)(\w+)([^>]*)>|[^<]+|<"))
			{
				if(m.Index < skip) continue;
				if(!m.Groups[2].Success)
				{
					text.Append(Regex.Replace(m.Value, @"\s+", " "));
					continue;
				}
				string tag = m.Groups[2].Value.ToLower();
				bool close = m.Groups[1].Value == "/";
				string attrs = m.Groups[3].Value;
				if(!close && (tag == "script" || tag == "style" || tag == "title"))
				{
					int e = html.IndexOf("</" + tag, m.Index + m.Length, StringComparison.OrdinalIgnoreCase);
					if(e < 0) e = html.Length;
					if(tag == "script") script += html.Substring(m.Index + m.Length, e - m.Index - m.Length);
					skip = e;
					continue;
				}
				Add(text, href, target, block);
				switch(tag)
				{
					case "br": Add(new StringBuilder("\n"), null, null, block); break;
					case "li": NewLine(block); Add(new StringBuilder("   \u2022 "), null, null, block); break;
					case "h4": case "h5": case "center": case "blockquote": case "ul": case "dir": case "p": case "div":
						NewLine(block); break;
					case "a":
						href = close ? null : Attr(attrs, "href");
						target = close ? null : Attr(attrs, "target");
						break;
					case "span":
						if(close)
						{
							if(spans.Count > 0 && (bool)spans.Pop()) block = -1;
						}
						else
						{
							bool hidden = block < 0 && Regex.IsMatch(Attr(attrs, "style") + "", @"display\s*:\s*none");
							if(hidden) block = blocks++;
							spans.Push(hidden);
						}
						break;
				}
			}
			Add(text, href, target, block);
			Render();
		}

		private static string Attr(string attrs, string name)
		{
			Match m = Regex.Match(attrs, @"\b" + name + @"\s*=\s*(""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);
			if(!m.Success) return null;
			return m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value;
		}

		private void Add(StringBuilder text, string href, string target, int block)
		{
			if(text.Length == 0) return;
			Segment s = new Segment();
			s.Text = text.ToString().Replace("&nbsp;", "\u00a0").Replace("&lt;", "<").Replace("&gt;", ">")
				.Replace("&quot;", "\"").Replace("&amp;", "&");
			s.Href = href;
			s.Target = target;
			s.Block = block;
			segments.Add(s);
			text.Length = 0;
		}

		// A line break that a block element starts or ends: several in a row give one.
		private void NewLine(int block)
		{
			Add(new StringBuilder("\r"), null, null, block);
		}

		private void Render()
		{
			StringBuilder text = new StringBuilder();
			ArrayList links = new ArrayList();
			foreach(Segment s in segments)
			{
				if(s.Block >= 0 && !blocksShown) continue;
				string t = s.Text;
				if(t == "\r")
				{
					if(text.Length == 0 || text[text.Length - 1] == '\n') continue;
					t = "\n";
				}
				if(s.Href != null) links.Add(new object[]{text.Length, t.Length, s});
				text.Append(t);
			}
			// Each page gets a new label: Mono's LinkLabel keeps the index of its clicked piece and
			// throws on losing focus once its text has fewer pieces.
			LinkLabel old = view;
			view = new LinkLabel();
			view.UseMnemonic = false;
			view.Location = new Point(4, 4);
			view.Text = text.ToString();
			view.Links.Clear();
			foreach(object[] l in links) view.Links.Add((int)l[0], (int)l[1], l[2]);
			view.LinkClicked += new LinkLabelLinkClickedEventHandler(view_LinkClicked);
			FitView();
			scroller.Controls.Add(view);
			scroller.Controls.SetChildIndex(view, 0);
			if(old.ContainsFocus) view.Focus();
			scroller.Controls.Remove(old);
			old.Dispose();
		}

		// The page is as wide as the control and as high as its wrapped text; the panel scrolls it.
		private void FitView()
		{
			int width = Math.Max(ClientSize.Width - 8 - SystemInformation.VerticalScrollBarWidth, 50);
			Size textSize = TextRenderer.MeasureText(view.Text, view.Font, new Size(width, int.MaxValue), TextFormatFlags.WordBreak);
			view.Size = new Size(width, textSize.Height + view.Font.Height);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			FitView();
		}
	}
}
