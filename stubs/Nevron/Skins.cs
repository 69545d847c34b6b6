// Stand-in for the commercial Nevron UI skins (namespace Nevron.UI.WinForm.Controls): a skin is read from
// an XML resource "<SkinName>.NevronSkin.xml" of the assembly it names, e.g.
// <Skin><Frame CaptionHeight="24" CaptionFont="Tahoma, 8.25pt" /></Skin>; it only carries the frame
// appearance that the callers read.
using System;
using System.Drawing;
using System.Reflection;
using System.Xml;

namespace Nevron.UI.WinForm.Controls
{
	public enum SkinResourceType { ResourceFile }

	public class NSkinResource
	{
		public SkinResourceType ResourceType { get; set; }
		public string AssemblyName { get; set; }
		public string SkinName { get; set; }
	}

	public class NSkin
	{
		NFrameAppearance m_frame;
		public string Name { get; private set; }

		/// <summary>Reads the skin resource; false when it can't be found or read.</summary>
		public bool Load(NSkinResource resource)
		{
			try
			{
				var asm = Assembly.Load(resource.AssemblyName);
				using (var stream = asm.GetManifestResourceStream(resource.SkinName + ".NevronSkin.xml"))
				{
					if (stream == null) return false;
					var doc = new XmlDocument();
					doc.Load(stream);
					var frame = (XmlElement)doc.DocumentElement.SelectSingleNode("Frame");
					m_frame = new NFrameAppearance();
					if (frame != null)
					{
						if (frame.HasAttribute("CaptionHeight")) m_frame.CaptionHeight = int.Parse(frame.GetAttribute("CaptionHeight"));
						if (frame.HasAttribute("CaptionFont")) m_frame.CaptionFont = (Font)new FontConverter().ConvertFromInvariantString(frame.GetAttribute("CaptionFont"));
					}
					Name = resource.SkinName;
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		public void Copy(NSkin skin)
		{
			Name = skin.Name;
			m_frame = skin.m_frame == null ? null : new NFrameAppearance { CaptionFont = skin.m_frame.CaptionFont, CaptionHeight = skin.m_frame.CaptionHeight };
		}

		public NFrameAppearance GetFrameAppearance() { return m_frame; }
	}

	public class NSkinManager
	{
		public static NSkinManager Instance { get; } = new NSkinManager();
		public NSkin Skin { get; set; }
	}
}
