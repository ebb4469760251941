using System;
using System.Windows.Forms;
using ELDENIA.Arena3D.Design;
using ELDENIA.Arena3D.Design.Layout;

namespace ELDENIA.Arena.UI.Visualization
{
	/// <summary>
	/// In-memory copy of a stored layout control (undo snapshots, drag and clipboard data). Two copies are equal
	/// when type, index, name and property bag are equal, so a drop can tell whether the source still holds the
	/// dragged control unchanged.
	/// </summary>
	[Serializable]
	public class ControlLayout : IControl
	{
		public string Type { get; set; }

		public int Index { get; set; }

		public string Name { get; set; }

		public string PropertyBag { get; set; }

		public override bool Equals(object obj)
		{
			ControlLayout other = obj as ControlLayout;
			return (other != null) && (other.Type == Type) && (other.Index == Index) &&
				(other.Name == Name) && (other.PropertyBag == PropertyBag);
		}

		public override int GetHashCode()
		{
			return (Type ?? "").GetHashCode() ^ Index ^ (Name ?? "").GetHashCode() ^ (PropertyBag ?? "").GetHashCode();
		}
	}

	/// <summary>
	/// In-memory copy of a stored layout panel: holds nothing, one <see cref="ControlLayout"/> or one
	/// <see cref="ContainerLayout"/>; setting a component replaces the previous one.
	/// </summary>
	[Serializable]
	public class PanelLayout : IPanel
	{
		private object m_component;

		public object Component
		{
			get { return m_component; }
		}

		public IContainer SetComponentContainer()
		{
			ContainerLayout container = new ContainerLayout();
			m_component = container;
			return container;
		}

		public IControl SetComponentControl()
		{
			ControlLayout control = new ControlLayout();
			m_component = control;
			return control;
		}
	}

	/// <summary>
	/// In-memory copy of a stored split: ratio, orientation and the two panels (null while empty).
	/// </summary>
	[Serializable]
	public class ContainerLayout : IContainer
	{
		private PanelLayout m_panel1;
		private PanelLayout m_panel2;

		public double DistanceRatio { get; set; }

		public Orientation Orientation { get; set; }

		public IPanel Panel1
		{
			get { return m_panel1; }
		}

		public IPanel Panel2
		{
			get { return m_panel2; }
		}

		public IPanel SetPanel1Panel()
		{
			m_panel1 = new PanelLayout();
			return m_panel1;
		}

		public IPanel SetPanel2Panel()
		{
			m_panel2 = new PanelLayout();
			return m_panel2;
		}
	}
}
