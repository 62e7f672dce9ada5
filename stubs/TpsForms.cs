// Stand-in for the teach pendant's controls (DRAVEVIO.Robotics.Tps.Windows.Forms): the Windows Forms
// button and text box as they are, and the pendant's touch list, which draws its own rows.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	public class Button : System.Windows.Forms.Button
	{
	}

	public class TextBox : System.Windows.Forms.TextBox
	{
	}

	/// <summary>
	/// A touch list of rows 32 pixels high, one column, drawn by itself.
	/// A click on a row selects it and raises ItemActivate; the mouse wheel scrolls it.
	/// </summary>
	public class ListView : Control
	{
		public const int RowHeight = 32;

		public ListView()
		{
			this.Items = new ItemCollection(this);
			this.BackColor = SystemColors.Window;
			this.DoubleBuffered = true;
			this.SetStyle(ControlStyles.ResizeRedraw, true);
		}

		public event EventHandler ItemActivate;

		public ItemCollection Items { get; private set; }

		public bool ShowSelection { get; set; }

		public bool SelectionEnabledOverScrollbuttons { get; set; }

		public View View { get; set; }

		public ListViewItem SelectedItem
		{
			get
			{
				return this.SelectedIndex < 0 ? null : this._selectedItem;
			}
		}

		public int SelectedIndex
		{
			get
			{
				return this._selectedItem == null ? -1 : this._selectedItem.Index;
			}
		}

		public ListViewItem TopItem
		{
			get
			{
				return this.Items.Count == 0 ? null : this.Items[this.TopItemIndex];
			}
		}

		/// <summary>
		/// The index of the row at the top; setting it scrolls that row to the top.
		/// </summary>
		public int TopItemIndex
		{
			get
			{
				return this._topItemIndex;
			}
			set
			{
				this._topItemIndex = Math.Max(0, Math.Min(value, this.Items.Count - 1));
				this.Invalidate();
			}
		}

		public int CurrentScrollIndex
		{
			get
			{
				return this.TopItemIndex;
			}
		}

		public void ScrollDown(int rows)
		{
			this.TopItemIndex += rows;
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			this.TopItemIndex -= e.Delta * SystemInformation.MouseWheelScrollLines / 120;
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			int index = this.TopItemIndex + e.Y / RowHeight;
			if(index < this.Items.Count)
			{
				this._selectedItem = this.Items[index];
				if(this.ItemActivate != null)
				{
					this.ItemActivate(this, EventArgs.Empty);
				}
				this.Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
			for(int i = this.TopItemIndex; i < this.Items.Count; i++)
			{
				Rectangle row = new Rectangle(0, (i - this.TopItemIndex) * RowHeight, this.Width, RowHeight);
				Color textColor = this.ForeColor;
				if(this.ShowSelection && i == this.SelectedIndex)
				{
					pe.Graphics.FillRectangle(SystemBrushes.Highlight, row);
					textColor = SystemColors.HighlightText;
				}
				TextRenderer.DrawText(pe.Graphics, this.Items[i].Text, this.Font, row, textColor,
					TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
			}
		}

		ListViewItem _selectedItem;
		int _topItemIndex;

		/// <summary>
		/// The rows; the list repaints when they change.
		/// </summary>
		public class ItemCollection : Collection<ListViewItem>
		{
			internal ItemCollection(ListView owner)
			{
				this._owner = owner;
			}

			protected override void InsertItem(int index, ListViewItem item)
			{
				base.InsertItem(index, item);
				item.Owner = this._owner;
				this._owner.Invalidate();
			}

			protected override void RemoveItem(int index)
			{
				this[index].Owner = null;
				base.RemoveItem(index);
				this._owner.Invalidate();
			}

			ListView _owner;
		}
	}

	public class ListViewItem
	{
		public ListViewItem(string text)
		{
			this.SubItems = new Collection<ListViewSubItem>();
			this.SubItems.Add(new ListViewSubItem());
			this.Text = text;
		}

		/// <summary>
		/// The item's own text, its first sub-item.
		/// </summary>
		public string Text
		{
			get
			{
				return this.SubItems[0].Text;
			}
			set
			{
				this.SubItems[0].Text = value;
			}
		}

		public Collection<ListViewSubItem> SubItems { get; private set; }

		public object Tag { get; set; }

		public int ImageIndex { get; set; }

		public int Index
		{
			get
			{
				return this.Owner == null ? -1 : this.Owner.Items.IndexOf(this);
			}
		}

		internal ListView Owner;
	}

	public class ListViewSubItem
	{
		public string Text { get; set; }
	}
}
